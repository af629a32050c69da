/*
 * Defines two ServiceStack OrmLite row models for the same serial-number detail table of customer
 * invoices, since both carry the same Alias. AcCusInvoiceDSerial holds the whole row, including
 * audit and match-document fields. AcCusInvoiceDSerialSimple reads or writes only the serial
 * columns, tied to their invoice line. The ApiMember attributes only describe each field for
 * service metadata; the column types OrmLite uses come from the C# property types.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
    /// <summary>
    /// The Alias fixes the table name, so renaming the class does not change which table it maps
    /// to.
    /// </summary>
    [Alias("AcCusInvoiceDSerial")]
    public class AcCusInvoiceDSerial
    {
        /// <summary>
        /// Nothing in this class generates the key, so every caller must set this string before
        /// inserting.
        /// </summary>
        [PrimaryKey]
        [Required]
        [DataMember]
        [ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true)]
        public string AcCusInvoiceDSerialID { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Customer Invoice Number", IsRequired = true)]
        [DataMember]
        [Required]
        public string AcCusInvoiceMID { get; set; }
        /// <summary>
        /// Together with AcCusInvoiceMID this picks out one invoice line, so one line may own
        /// several serial rows.
        /// </summary>
        [ApiMember(DataType = "INTEGER", Description = "Item Number (Referred to AcCusInvoiceD.ItemNo)", IsRequired = true)]
        [DataMember]
        [Required]
        public int ItemNo { get; set; }
        /// <summary>
        /// Being decimal with two places, a row can be ordered between two others, e.g. 1.50 sorts
        /// between 1 and 2.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence. Default 0.", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Serial Number", IsRequired = true)]
        [DataMember]
        public string StockSerialNumber { get; set; }
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = false)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 2", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        [ApiMember(DataType = "INT", Description = "Item Quantity. Always 1.", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// DateTime is not nullable here, so an unset value is stored as DateTime.MinValue rather
        /// than null.
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// An int left unset is 0.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
        /// <summary>
        /// Kept as a one-character string, so the Y/N values are not checked by the type.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "Match Is Active (Y/N)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Type", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Number", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }
        /// <summary>
        /// An int cannot be null, so when no match document is given this stays 0.
        /// </summary>
        [ApiMember(DataType = "INTEGER", Description = "Match Document Item Number", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }
    }

    /// <summary>
    /// Same table as AcCusInvoiceDSerial, but only the columns listed below are read or written
    /// through this type.
    /// </summary>
    [Alias("AcCusInvoiceDSerial")]
    public class AcCusInvoiceDSerialSimple
    {
        /// <summary>
        /// This and ItemNo both reference AcCusInvoiceDSimple, so together they tie each serial row
        /// to one invoice line.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Customer Invoice Number", IsRequired = false)]
        [DataMember]
        [Required]
        [ForeignKey(typeof(AcCusInvoiceDSimple))]
        public string AcCusInvoiceMID { get; set; }
        [ApiMember(DataType = "INTEGER", Description = "Item Number (Referred to AcCusInvoiceD.ItemNo)", IsRequired = false)]
        [DataMember]
        [Required]
        [ForeignKey(typeof(AcCusInvoiceDSimple))]
        public int ItemNo { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock ID", IsRequired = false)]
        [DataMember]
        public string AcStockID { get; set; }
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = false)]
        [DataMember]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// The only field here that ApiMember marks as required.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Serial Number", IsRequired = true)]
        [DataMember]
        public string StockSerialNumber { get; set; }

        [ApiMember(DataType = "INT", Description = "Item Quantity. Always 1.", IsRequired = false)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

    }

}
