/*
 * Maps one serial-number row of the AcCusInvoiceDSerial table for OrmLite, with ApiMember
 * descriptions for the API metadata. Each row attaches one stock serial number to a customer
 * invoice line, found through AcCusInvoiceMID plus ItemNo. A row may also record a matched line of
 * another document through MatchType, MatchDocumentNo and MatchItemNo. AcCusInvoiceDSerialSimple
 * maps the same table with a subset of these columns.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcCusInvoiceDSerial")]
    public class AcCusInvoiceDSerial
    {
        /// <summary>
        /// Required makes the column NOT NULL in tables that OrmLite creates; together with ItemNo,
        /// it names the owning invoice detail line.
        /// </summary>
        [ApiMember(Description = "Customer Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Required]
        [DataMember]
        public string AcCusInvoiceMID { get; set; }

        [ApiMember(Description = "Item Number (Referred to AcCusInvoiceD.ItemNo)", DataType = "INTEGER", IsRequired = true)]
        [Required]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        [Required]
        public string AcCusInvoiceDSerialID { get; set; }

        /// <summary>
        /// An unassigned decimal is 0, which already matches the stated default.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence. Default 0.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Serial Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string StockSerialNumber { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Each row stands for one serial, so the value is 1 per row; the number of units on a line
        /// equals the number of its rows.
        /// </summary>
        [ApiMember(Description = "Item Quantity. Always 1.", DataType = "INT", IsRequired = true)]
        [DataMember]

        public decimal ItemQuantity { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// Non-nullable, so both audit dates hold DateTime.MinValue unless they are assigned.
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Left unassigned, an int is 0, which is already the stated value.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// A single-character string holding Y or N, not a bool.
        /// </summary>
        [ApiMember(Description = "Match Is Active (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Non-nullable, so it reads 0 when the optional match fields are empty.
        /// </summary>
        [ApiMember(Description = "Match Document Item Number", DataType = "INTEGER", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }
    }
}
