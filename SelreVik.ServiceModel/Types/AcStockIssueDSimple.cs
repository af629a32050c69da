using System;
using ServiceStack.DataAnnotations;
using ServiceStack;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    // This class represent required information move to stock issue detail.
    // You should not add all fields from detail table as it will lead to same coding for the API caller.
    [Alias("AcStockIssueD")] //Specify Class is a database table
    [DataContract]
    public class AcStockIssueDSimple
    {
        /// <summary>
        /// Detail Record Number
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockIssueDID { get; set; }
        /// <summary>
        /// Stock Issue Document Number
        /// </summary>
        [ApiMember(Description = "Stock Issue Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockIssueMID { get; set; }
        /// <summary>
        /// Item Number
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 ItemNo { get; set; }
        // Stock ID
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }
        /// <summary>
        /// Stock UOM ID
        /// </summary>
        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Item Quantity. Always input value in positive value even if this is for Non-Sale Qty Deduct. ( Obsoleted )
        /// </summary>
        [ApiMember(Description = "Item Quantity. Always positive input expected.", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Item Remark 1
        /// </summary>
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
    }
}
