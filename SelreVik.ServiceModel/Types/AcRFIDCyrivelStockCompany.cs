/*
 * Records one RFID-tagged unit of stock for a company. It holds the stock and unit of measure, the
 * tag serial number, a status string, a quantity balance, a POS sellable flag and audit fields.
 * [DataContract] together with [DataMember] on each property limits serialization to the marked
 * members, and OrmLite keys the row on AcRFIDCyrivelStockCompanyID.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public partial class AcRFIDCyrivelStockCompany
    {
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Adjustment Document Number", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcRFIDCyrivelStockCompanyID { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }
        
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }
 
        /// <summary>
        /// The serial number is an ordinary column, not a key, so nothing in this class stops two
        /// rows from holding the same serial.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(60)", Description = "RFID Serial Number", IsRequired = true)]
        [DataMember]
        public string RFIDSerialNumber { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "RFID Status", IsRequired = true)]
        [DataMember]
        public string RFIDStatus { get; set; }

        /// <summary>
        /// Nullable despite IsRequired being true, so a row can hold no balance at all as well as
        /// 0. Code that reads it must handle null.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "RFID Quantity Balance", IsRequired = true)]
        [DataMember]
        public int? RFIDQuantityBalance { get; set; }

        /// <summary>
        /// A one-character flag kept as a string. Its accepted values are decided elsewhere.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "IsPosSellable", IsRequired = true)]
        [DataMember]
        public string IsPosSellable { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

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
        /// An unassigned int is 0, so a new instance already has the documented stamp value.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
    }

}
