/*
 * Describes one serial-number record for a supplier invoice line, mapped by the Alias attribute to
 * the AcSupInvoiceDSerial table. It has no logic. A record ties one stock serial number to a
 * detail line by repeating that line's invoice number and ItemNo. It also carries the company,
 * stock and UOM IDs, audit fields and matching fields. A narrower class elsewhere maps to the same
 * table name.
 */
namespace SelreVik.ServiceModel.Types.SupplierInvoice
{
    using System;
    using System.Runtime.Serialization;

    using ServiceStack.DataAnnotations;
    using ServiceStack;
    using ServiceStack.ServiceHost;
    using ServiceStack.ServiceInterface;
    using ServiceStack.Validation;

    /// <summary>
    /// Alias fixes the table name regardless of the class name. AcSupInvoiceDSerialSimple uses the
    /// same alias, so both classes address the same rows.
    /// </summary>
    [Alias("AcSupInvoiceDSerial")]
    public class AcSupInvoiceDSerial
    {
        /// <summary>
        /// PrimaryKey and Required come from ServiceStack's data annotations; Required asks for a
        /// non-null column.
        /// </summary>
        [PrimaryKey]
        [Required]
        [DataMember]
        [ApiMember(Description = "Primary Key", IsRequired = true, DataType = "NVARCHAR(40)")]
        public string AcSupInvoiceDSerialID { get; set; }

        [Required]
        [DataMember]
        [ApiMember(Description = "Supplier Invoice Number", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcSupInvoiceMID { get; set; }

        /// <summary>
        /// For a serial to belong to a line, this must equal the ItemNo of the AcSupInvoiceD row
        /// with the same AcSupInvoiceMID. Nothing in this type enforces that link.
        /// </summary>
        [Required]
        [DataMember]
        [ApiMember(Description = "Item Number (Referred to AcSupInvoiceD.ItemNo)", IsRequired = true, DataType = "INTEGER")]
        public int ItemNo { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Display Sequence. Default 0.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemDisplaySeq { get; set; }

        [DataMember]
        [ApiMember(Description = "Company ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcCompanyID { get; set; }

        [DataMember]
        [ApiMember(Description = "Stock ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcStockID { get; set; }

        [DataMember]
        [ApiMember(Description = "Stock UOM ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcStockUOMID { get; set; }

        [DataMember]
        [ApiMember(Description = "Stock Serial Number", IsRequired = true, DataType = "NVARCHAR(40)")]
        public string StockSerialNumber { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Remark 1", IsRequired = false, DataType = "NVARCHAR(MAX)")]
        public string ItemRemark1 { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Remark 2", IsRequired = false, DataType = "NVARCHAR(MAX)")]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Documented as always 1, so each record stands for a single unit carrying its own serial
        /// number.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Quantity. Always 1.", IsRequired = true, DataType = "INT")]
        public decimal ItemQuantity { get; set; }

        [DataMember]
        [ApiMember(Description = "Create By", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string CreateBy { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so CreateDate and EditDate hold DateTime.MinValue when left
        /// unset.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Create Date", IsRequired = true, DataType = "DATETIME")]
        public DateTime CreateDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Edit By", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string EditBy { get; set; }

        [DataMember]
        [ApiMember(Description = "Create Date", IsRequired = true, DataType = "DATETIME")]
        public DateTime EditDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Record Stamp. Always 0", IsRequired = true, DataType = "INT")]
        public int Stamp { get; set; }

        /// <summary>
        /// A plain string flag; no check limits it to Y or N.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Match Is Active (Y/N)", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string MatchIsActive { get; set; }

        [DataMember]
        [ApiMember(Description = "Match Document Type", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string MatchType { get; set; }

        [DataMember]
        [ApiMember(Description = "Match Document Number", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string MatchDocumentNo { get; set; }

        [DataMember]
        [ApiMember(Description = "Match Document Item Number", IsRequired = true, DataType = "INTEGER")]
        public int MatchItemNo { get; set; }
    }
}
