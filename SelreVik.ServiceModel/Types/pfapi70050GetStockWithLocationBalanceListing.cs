/*
 * A flat listing record for one stock item with its master data, covering descriptions, barcode,
 * article number, five price tiers, and brand, group, category, colour, size and three
 * user-defined group classifications. It also carries the stock's edit date, its balance across
 * the company, the balance at one location, and a list of serial-number balance details. Every
 * member is a plain auto-property, so the class only carries values and does no arithmetic or
 * checking. ApiMember is used here without IsRequired, which is false by default in ServiceStack,
 * so every field is shown as optional in the generated metadata.
 */
namespace SelreVik.ServiceModel.Types
{
    using System.Collections.Generic;
    using System;
    using System.Runtime.Serialization;
    using ServiceStack;

    public class pfapi70050GetStockWithLocationBalanceListing
    {
        [DataMember]
        [ApiMember(Description = "Stock ID")]
        public string AcStockID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock UOM ID")]
        public string AcStockUOMID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Description 1")]
        public string StockDescription1 { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Description 2")]
        public string StockDescription2 { get; set; }
        [DataMember]
        [ApiMember(Description = "Barcode")]
        public string StockBarcode { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Article No")]
        public string StockArticleNo { get; set; }
        /// <summary>
        /// Each price tier is a decimal that arrives as 0 when never set, so an unset tier cannot
        /// be told apart from a real zero price.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Stock Price 1")]
        public decimal StockPrice1 { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Price 2")]
        public decimal StockPrice2 { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Price 3")]
        public decimal StockPrice3 { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Price 4")]
        public decimal StockPrice4 { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Price 5")]
        public decimal StockPrice5 { get; set; }
        /// <summary>
        /// The classification IDs come first, and their descriptions follow later in the same
        /// order, so each ID here pairs with the property of the same stem ending in Desc.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Stock Brand ID")]
        public string AcStockBrandID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Group ID")]
        public string AcStockGroupID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Category ID")]
        public string AcStockCategoryID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Color ID")]
        public string AcStockColorID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Size ID")]
        public string AcStockSizeID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock User Define Group 1 ID")]
        public string AcStockUDGroup1ID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock User Define Group 2 ID")]
        public string AcStockUDGroup2ID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock User Define Group 3 ID")]
        public string AcStockUDGroup3ID { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Brand Description")]
        public string AcStockBrandDesc { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Group Description")]
        public string AcStockGroupDesc { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Category Description")]
        public string AcStockCategoryDesc { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Color Description")]
        public string AcStockColorDesc { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock Size Description")]
        public string AcStockSizeDesc { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock User Define Group 1 Description")]
        public string AcStockUDGroup1Desc { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock User Define Group 2 Description")]
        public string AcStockUDGroup2Desc { get; set; }
        [DataMember]
        [ApiMember(Description = "Stock User Define Group 3 Description")]
        public string AcStockUDGroup3Desc { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset edit date arrives as DateTime.MinValue rather than
        /// null.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Stock Edit Date")]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// By the ApiMember texts, this figure covers all locations while
        /// StockBalanceQuantityLocation covers AcLocationID only; with 10 units here and 5
        /// elsewhere, the row would carry 15 and 10. Nothing here checks how the two figures
        /// relate.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Company Balance Quantity (All Locations)")]
        public decimal StockBalanceQuantityCompany { get; set; }
        [DataMember]
        [ApiMember(Description = "Location ID")]
        public string AcLocationID { get; set; }
        [DataMember]
        [ApiMember(Description = "Location Description")]
        public string AcLocationDesc { get; set; }
        /// <summary>
        /// Quantities are decimals, so fractional balances are allowed and an unset balance reads
        /// as 0.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Location Balance Quantity")]
        public decimal StockBalanceQuantityLocation { get; set; }
        /// <summary>
        /// Unlike every other member, this has no DataMember or ApiMember attribute, so it gets no
        /// description in the generated metadata; the list is null unless assigned, so readers must
        /// handle both null and empty.
        /// </summary>
        public List<AcStockSerialBalanceLocation> SerialNumberDetails { get; set; }
    }
}
