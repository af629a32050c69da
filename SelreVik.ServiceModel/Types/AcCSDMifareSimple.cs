/*
 * Maps one MIFARE card transaction attached to a cash sales detail line onto the AcCSDMifare table
 * through ServiceStack OrmLite attributes, and describes each field for the API metadata through
 * ApiMember. The class only holds data and computes or checks nothing, so the attribute rules are
 * enforced only by whatever reads them. A row points at its detail line through DocumentNo and
 * ItemNo, and AcCSDSimple exposes these rows as a reference list.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The alias maps this class to the AcCSDMifare table, so the type name need not match the
    /// table name.
    /// </summary>
    [Alias("AcCSDMifare")]
    public class AcCSDMifareSimple
    {
        /// <summary>
        /// AutoIncrement lets the database generate this key on insert, so callers do not choose
        /// it; as a non-nullable Int64 it holds 0 on a fresh instance.
        /// </summary>
        [PrimaryKey, Required, DataMember, AutoIncrement, ApiMember(DataType = "BIGINT", Description = "Primary Key", IsRequired = true)]
        public Int64 AcCSDMifareID { get; set; }
        [Required, DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Cash Sales Number", IsRequired = true)]
        public string DocumentNo { get; set; }

        [DataMember, Required, ApiMember(Description = "Item Number (Referred to AcCSD.ItemNo)", DataType = "INTEGER", IsRequired = true)]
        public Int32 ItemNo { get; set; }
        [DataMember, Required, ApiMember(Description = "Record ID", DataType = "BIGINT", IsRequired = true)]
        public Int64 RecordID { get; set; }
        /// <summary>
        /// Free text limited to ten characters; the description names four values, but nothing here
        /// rejects any other value.
        /// </summary>
        [Required, DataMember, ApiMember(DataType = "NVARCHAR(10)", Description = "Transaction Type. Activate; Redeem; Refund; TopUp", IsRequired = true)]
        public string TrxType { get; set; }

        [Required, DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "MIFARE Card ID", IsRequired = true)]
        public string AcMifareCardID { get; set; }
        /// <summary>
        /// Non-nullable, so an instance whose date is never set carries DateTime.MinValue rather
        /// than null; the same holds for the other DateTime fields.
        /// </summary>
        [DataMember, Required, ApiMember(DataType = "DATETIME", Description = "Activate Date", IsRequired = true)]
        public DateTime MifareActivateDate { get; set; }
        [DataMember, Required, ApiMember(DataType = "INT", Description = "Activate Number of Days", IsRequired = true)]
        public int MifareActivateNoOfDay { get; set; }
        [DataMember, Required, ApiMember(DataType = "INT", Description = "Number of Entrance", IsRequired = true)]
        public int MifareNoOfEntrance { get; set; }
        [DataMember, Required, ApiMember(DataType = "NUMERIC(18,2)", Description = "Open Credit Amount", IsRequired = true)]
        public decimal MifareOpenCredit { get; set; }
        [DataMember, Required, ApiMember(DataType = "NUMERIC(18,2)", Description = "Credit Amount", IsRequired = true)]
        public decimal MifareCredit { get; set; }
        [DataMember, Required, ApiMember(DataType = "NUMERIC(18,2)", Description = "Credit Balance Amount", IsRequired = true)]
        public decimal MifareCreditBalance { get; set; }
        [Required, DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        public string CreateBy { get; set; }
        [DataMember, Required, ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        public DateTime CreateDate { get; set; }
        [Required, DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        public string EditBy { get; set; }
        [DataMember, Required, ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// Kept at 0 per its description; nothing in this class sets or enforces that value.
        /// </summary>
        [DataMember, Required, ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        public int Stamp { get; set; }
    }
}
