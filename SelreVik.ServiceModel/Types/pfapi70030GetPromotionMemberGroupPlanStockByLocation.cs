/*
 * A flat record for one stock line inside a member-group promotion plan, its activity and its
 * batch, with five stock price tiers plus a POS price and one discount and promotion price pair.
 * Compared with pfapi70020GetPromotionPlanStockByLocation, it has no article number, colour or
 * size fields and no separate member price pair. Every member is a plain auto-property marked for
 * serialization, so nothing is derived or validated in the class.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    public class pfapi70030GetPromotionMemberGroupPlanStockByLocation
    {
        /// <summary>
        /// The four string IDs link the row to its plan, activity, batch and stock entry, and stay
        /// null when the producer leaves them unset.
        /// </summary>
        [DataMember]
        public string AcPromotionMemberGroupPlanID { get; set; }
        [DataMember]
        public string AcPromotionMemberGroupPlanSchPromoMID { get; set; }
        [DataMember]
        public string AcPromotionMemberGroupPlanSchPromoMBatchID { get; set; }
        [DataMember]
        public string AcPromotionMemberGroupPlanSchStockID { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promtion Campaign Reference Number")]
        public string AcPromotionMemberGroupPlanRefNo { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promtion Campaign Description")]
        public string AcPromotionMemberGroupPlanDesc { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Scheduled/Adhoc Activity Description")]
        public string AcPromotionMemberGroupPlanSchPromoMDesc { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Scheduled/Adhoc Batch Reference Number")]
        public string AcPromotionMemberGroupPlanSchPromoMBatchRefNo { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Scheduled/Adhoc Batch Description")]
        public string AcPromotionMemberGroupPlanSchPromoMBatchDesc { get; set; }
        /// <summary>
        /// This flag is held as text, not as a bool, and its value is not checked here.
        /// </summary>
        [DataMember]
        public string SchPromoIsAllDayEvent { get; set; }
        [DataMember]
        public string AcStockID { get; set; }
        [DataMember]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// All prices are decimals that default to 0, so a receiver cannot tell an unset price from
        /// a zero one.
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
        public decimal POSPrice { get; set; }
        /// <summary>
        /// This discount and promotion price pair is the only one in the class; no member-specific
        /// amounts exist here.
        /// </summary>
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Discounted Amount")]
        public decimal DiscountAmount { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Price")]
        public decimal POSPromoPrice { get; set; }
        /// <summary>
        /// The ApiMember text lists SCHEDULED and ADHOC as the expected values, but any string is
        /// accepted.
        /// </summary>
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Plan Type: SCHEDULED/ADHOC")]
        public string PromotionPlanType { get; set; }
    }
}
