using System;

using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Per-company item master, one row per AcStockCompanyID. AcCompanyID with AcStockID and
    /// AcStockUOMID name the item, but the key does not enforce that pair as unique. There are no
    /// ApiMember attributes, so these fields carry no API documentation. There is no DataContract
    /// on the class either, so every public property is serialized, not only those marked
    /// DataMember. StockIsActive is a string flag, not a bool. StockRootUomCost and
    /// StockReferenceCost are only meaningful when the matching setting is Y; otherwise they read
    /// as 0.
    /// </summary>
    public class AcStockCompany
    {
        /// <summary>
        /// Stock Company ID [PK]
        /// </summary>
        [PrimaryKey]
        [DataMember]
        public string AcStockCompanyID { get; set; }
        /// <summary>
        /// Company ID
        /// </summary>
        [DataMember]
        public string AcCompanyID { get; set; }
        /// <summary>
        /// Stock ID
        /// </summary>
        [DataMember]
        public string AcStockID { get; set; }
        /// <summary>
        /// Stock UOM ID
        /// </summary> 
        [DataMember]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Stock Description 1
        /// </summary>
        [DataMember]
        public string StockDescription1 { get; set; }
        /// <summary>
        /// Stock Description 2
        /// </summary>
        [DataMember]
        public string StockDescription2 { get; set; }
        /// <summary>
        /// Stock Cost
        /// </summary>
        [DataMember]
        public decimal StockCost { get; set; }
        /// <summary>
        /// Stock Price 1
        /// </summary>
        [DataMember]
        public decimal StockPrice1 { get; set; }
        /// <summary>
        /// Stock Price 2
        /// </summary>
        [DataMember]
        public decimal StockPrice2 { get; set; }
        /// <summary>
        /// Stock Price 3
        /// </summary>
        [DataMember]
        public decimal StockPrice3 { get; set; }
        /// <summary>
        /// Stock Price 4
        /// </summary>
        [DataMember]
        public decimal StockPrice4 { get; set; }
        /// <summary>
        /// Stock Price 5
        /// </summary>
        [DataMember]
        public decimal StockPrice5 { get; set; }
        /// <summary>
        /// Stock Barcode
        /// </summary>
        [DataMember]
        public string StockBarcode { get; set; }
        /// <summary>
        ///    Stock Brand ID
        /// </summary>
        [DataMember]
        public string AcStockBrandID { get; set; }
        /// <summary>
        ///    Stock Category ID
        /// </summary>
        [DataMember]
        public string AcStockCategoryID { get; set; }
        /// <summary>
        ///    Stock Group ID
        /// </summary>
        [DataMember]
        public string AcStockGroupID { get; set; }
        /// <summary>
        /// Before [AcStockUDGDropDown1ID]
        /// </summary>
        [DataMember]
        public string AcStockUDGroup1ID { get; set; }
        /// <summary>
        /// Before [AcStockUDGDropDown2ID]
        /// </summary>
        [DataMember]
        public string AcStockUDGroup2ID { get; set; }
        /// <summary>
        /// Before [AcStockUDGDropDown3ID]
        /// </summary>
        [DataMember]
        public string AcStockUDGroup3ID { get; set; }
        /// <summary>
        /// Stock Is Active
        /// </summary>
        [DataMember]
        public string StockIsActive { get; set; }
        /// <summary>
        /// Stock Note
        /// </summary>
        [DataMember]
        public string StockNotes { get; set; }
        /// <summary>
        /// Record Stamp
        /// </summary>
        [DataMember]
        public Int32 Stamp { get; set; }
        /// <summary>
        /// Stock Article No
        /// </summary>
        [DataMember]
        public string StockArticleNo { get; set; }
        /// <summary>
        /// Stock UOM ID -Base
        /// </summary>
        [DataMember]
        public string AcStockUOMIDBaseID { get; set; }
        /// <summary>
        /// Stock Root UOM Cost. To open this feature, Param ShowRootUOMCosting value should be Y
        /// </summary>
        [DataMember]
        public decimal StockRootUomCost { get; set; }
        /// <summary>
        /// Stock Reference Cost. To open this feature, Param ShowReferenceCosting value should be Y
        /// </summary>
        [DataMember]
        public decimal StockReferenceCost { get; set; }
        /// <summary>
        ///    Stock Type ID
        /// </summary>
        [DataMember]
        public string AcStockTypeID { get; set; }
        /// <summary>
        ///    Stock Extra Remark 1
        /// </summary>
        [DataMember]
        public string StockExtraRemark1 { get; set; }
        /// <summary>
        /// Extra remark 2 for the item. It has no summary, unlike remark 1.
        /// </summary>
        [DataMember]
        public string StockExtraRemark2 { get; set; }
        /// <summary>
        /// Extra remark 3 for the item.
        /// </summary>
        [DataMember]
        public string StockExtraRemark3 { get; set; }
        /// <summary>
        /// Extra remark 4 for the item.
        /// </summary>
        [DataMember]
        public string StockExtraRemark4 { get; set; }
    }
}
