/*
 * A listing record for one stock line in a promotion plan that extends the fields of
 * pfapi70020GetPromotionPlanStockByLocation with start and end dates, a numeric priority, a
 * timeline label and the last change date of the stock's registration. The fields the two types
 * share have the same names and types, so values can be copied between them by property name. The
 * four record IDs come last here instead of first. Every member is an auto-property with no logic,
 * so dates, priority and timeline are taken exactly as supplied and are never worked out from one
 * another.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    public class pfapi70040GetPromotionPlanStockByLocationListing
    {
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promtion Campaign Reference Number")]
        public string AcPromotionPlanRefNo { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promtion Campaign Description")]
        public string AcPromotionPlanDesc { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset start is DateTime.MinValue rather than null; by
        /// the ApiMember texts the start is inclusive and the end exclusive, so a one-day promotion
        /// has an end date one day after its start.
        /// </summary>
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Effective Date. Promotion starting from this date.")]
        public DateTime SchPromoStartDate { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion End Date. No more promotion on this date.")]
        public DateTime SchPromoEndDate { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Plan Type: SCHEDULED/ADHOC")]
        public string PromotionPlanType { get; set; }
        /// <summary>
        /// Int32 defaults to 0, which is neither documented value; nothing in the class links this
        /// number to PromotionPlanType, so a caller cannot assume an ADHOC row carries 1.
        /// </summary>
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Priority: ADHOC = 1, SCHEDULED = 2")]
        public Int32 PromotionPriority { get; set; }
        /// <summary>
        /// This is free text; ONGOING and UPCOMING are the documented values, and they are not
        /// derived here from the start and end dates.
        /// </summary>
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Timeline: ONGOING; UPCOMING")]
        public string PromotionTimeline { get; set; }
        /// <summary>
        /// This date records changes to the stock's registration in the campaign, which is separate
        /// from the plan's own dates; like them, it is MinValue when unset.
        /// </summary>
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Indicate the last changed date of stock which registered to promotion campaign.")]
        public DateTime EditDateStock { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Scheduled/Adhoc Activity Description")]
        public string AcPromotionPlanSchPromoMDesc { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Scheduled/Adhoc Batch Reference Number")]
        public string AcPromotionPlanSchPromoMBatchRefNo { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Scheduled/Adhoc Batch Description")]
        public string AcPromotionPlanSchPromoMBatchDesc { get; set; }
        /// <summary>
        /// This flag is held as text rather than a bool and is not validated.
        /// </summary>
        [DataMember]
        public string SchPromoIsAllDayEvent { get; set; }
        [DataMember]
        public string AcStockID { get; set; }
        [DataMember]
        public string AcStockUOMID { get; set; }
        [DataMember]
        public string StockArticleNo { get; set; }
        [DataMember]
        public string AcStockColorID { get; set; }
        [DataMember]
        public string AcStockColorDesc { get; set; }
        [DataMember]
        public string AcStockSizeID { get; set; }
        [DataMember]
        public string AcStockSizeDesc { get; set; }
        /// <summary>
        /// The price tiers are decimals that arrive as 0 when unset, the same as a real zero price.
        /// </summary>
        [DataMember]
        public decimal StockPrice1 { get; set; }
        [DataMember]
        public decimal StockPrice2 { get; set; }
        [DataMember]
        public decimal StockPrice3 { get; set; }
        [DataMember]
        public decimal StockPrice4 { get; set; }
        [DataMember]
        public decimal StockPrice5 { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Selling Price at POS")]
        public decimal POSPrice { get; set; }
        /// <summary>
        /// Non-member and member pricing are separate pairs; neither promotion price is computed
        /// here from POSPrice and its discount, so each is taken as supplied.
        /// </summary>
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Discount Amount for Non-Member")]
        public decimal DiscountAmount { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Price for Non-Member")]
        public decimal POSPromoPrice { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Discount Amount for Member")]
        public decimal DiscountAmountForMember { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Price for Member")]
        public decimal PosPromoMemberPrice { get; set; }
        /// <summary>
        /// These record IDs have the same names as the first four members of
        /// pfapi70020GetPromotionPlanStockByLocation but sit after the pricing in this class; as
        /// strings they are null when unset.
        /// </summary>
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Campaign Record ID")]
        public string AcPromotionPlanID { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Campaign's Scheduled/Adhoc's Record ID")]
        public string AcPromotionPlanSchPromoMID { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Campaign's Schedule/Adhoc's Batch Record ID")]
        public string AcPromotionPlanSchPromoMBatchID { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Campaign's Schedule/Adhoc's Batch's Stocks Record ID")]
        public string AcPromotionPlanSchStockID { get; set; }
    }
}
