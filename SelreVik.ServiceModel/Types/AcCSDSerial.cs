/*
 * Maps a serial-numbered stock unit sold on a cash sales detail line onto the full AcCSDSerial
 * table, with company, remark, audit and match columns. AcCSDSerialSimple maps the same table with
 * a narrower set of properties, so both types read and write the same rows, and a column change
 * affects both. The class only holds data and checks nothing itself.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcCSDSerial")]
    public class AcCSDSerial
    {
        /// <summary>
        /// A string key without AutoIncrement, so the database does not generate it; each new row
        /// needs a unique value of at most 40 characters from the caller.
        /// </summary>
        [PrimaryKey, Required, DataMember, ApiMember(DataType = "NVARCHAR(40)", Description = "Primary Key", IsRequired = true)]
        public string AcCSDSerialID { get; set; }
        /// <summary>
        /// Together with ItemNo this points at the parent AcCSD detail line; in this type the link
        /// rests only on matching values, since no ForeignKey attribute is declared.
        /// </summary>
        [Required, DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Cash Sales Number", IsRequired = true)]
        public string DocumentNo { get; set; }

        [Required, DataMember, ApiMember(DataType = "INTEGER", Description = "Item Number (Referred to AcCSD.ItemNo)", IsRequired = true)]
        public int ItemNo { get; set; }
        /// <summary>
        /// Decimal sequence for display order; an unset value is 0, matching the stated default.
        /// </summary>
        [DataMember, ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence. Default 0.", IsRequired = true)]
        public decimal ItemDisplaySeq { get; set; }

        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        public string AcCompanyID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Stock ID", IsRequired = true)]
        public string AcStockID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        public string AcStockUOMID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Serial Number", IsRequired = true)]
        public string StockSerialNumber { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = false)]
        public string ItemRemark1 { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 2", IsRequired = false)]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Each row stands for one serial number, so the quantity stays 1 per its description.
        /// </summary>
        [DataMember, ApiMember(DataType = "INT", Description = "Item Quantity. Always 1.", IsRequired = true)]
        public decimal ItemQuantity { get; set; }

        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        public string CreateBy { get; set; }
        [DataMember, ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        public DateTime CreateDate { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        public string EditBy { get; set; }
        [DataMember, ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        public DateTime EditDate { get; set; }
        [DataMember, ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        public int Stamp { get; set; }
        /// <summary>
        /// One-character Y/N flag; the three match fields that follow identify the other document
        /// line this serial is matched to.
        /// </summary>
        [DataMember, ApiMember(DataType = "NVARCHAR(1)", Description = "Match Is Active (Y/N)", IsRequired = true)]
        public string MatchIsActive { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Type", IsRequired = false)]
        public string MatchType { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Number", IsRequired = false)]
        public string MatchDocumentNo { get; set; }
        /// <summary>
        /// Non-nullable, so a serial with no match still holds 0 here, while MatchType and
        /// MatchDocumentNo can be null.
        /// </summary>
        [DataMember, ApiMember(DataType = "INTEGER", Description = "Match Document Item Number", IsRequired = true)]
        public int MatchItemNo { get; set; }

    }
}
