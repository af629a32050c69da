using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// One line of a stock write-off, linked to its header only through AcStockWriteOffMID, with no
    /// foreign-key attribute, so OrmLite will not enforce that the header exists. The key
    /// AcStockWriteOffDID is NVARCHAR(40), wide enough for a GUID string of 36 characters. ItemNo
    /// is an int while ItemDisplaySeq is NUMERIC(18,2), so lines can be ordered between existing
    /// ones, for example 1.50 between 1 and 2. The descriptions of ItemUnitPrice and ItemUnitCost
    /// are swapped against the property names, so go by the property name when filling them. Unit
    /// values and quantity keep four decimals but the totals keep two, so a total is rounded. For
    /// example, unit cost 1.2345 times quantity 3.0000 gives 3.7035, stored as 3.70. ItemRemark2 is
    /// documented as rich text yet limited to NVARCHAR(20). ItemRemark1 is required even though it
    /// is NVARCHAR(MAX). Stamp is sent as 0.
    /// </summary>
    [DataContract]
    public class AcStockWriteOffD
    {
        #region properties
        /// <summary>
        /// Record ID. Recommend use GUID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockWriteOffDID { get; set; }
        /// <summary>
        /// Stock Write-Off Document Number
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Write-Off Document Number", IsRequired = true)]
        [DataMember]
        public string AcStockWriteOffMID { get; set; }
        /// <summary>
        /// Item Number
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        /// <summary>
        /// Item Display Sequence
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }
        /// <summary>
        /// Company ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }
        /// <summary>
        /// Stock ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }
        /// <summary>
        /// Stock UOM ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Item Unit Cost
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Cost", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }
        /// <summary>
        /// Item Unit Price
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitCost { get; set; }
        /// <summary>
        /// Item Quantity
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Item Total Cost. [(Unit Cost x Quantity)]
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Cost. [(Unit Cost x Quantity)]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalCost { get; set; }
        /// <summary>
        /// Item Total Price. [(Unit Price x Quantity)]
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Price. [(Unit Price x Quantity)]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }
        /// <summary>
        /// Item Remark 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// Item Remark 2. RichText format
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Item Remark 2. RichText format", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }
        /// <summary>
        /// Create By
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }
        /// <summary>
        /// Create Date
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Edit By
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }
        /// <summary>
        /// Edit Date
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// Record Stamp. Set to 0
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
        /// <summary>
        /// Stock Barcode
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Barcode", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }
        /// <summary>
        /// Item Remark 3
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 3", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }
        #endregion
    }
}
