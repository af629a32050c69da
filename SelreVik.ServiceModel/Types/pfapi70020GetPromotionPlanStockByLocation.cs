/*
 * A flat data-transfer record for one stock line within a promotion plan, its scheduled or ad hoc
 * activity and batch, carrying identifiers, descriptions, colour and size details, five stock
 * price tiers, and separate non-member and member POS promotion prices. It has no behaviour: every
 * member is an auto-property marked with DataMember, and some also carry ServiceStack ApiMember
 * text that only describes the field in the generated API metadata. Nothing is computed or
 * validated, so each value arrives exactly as the producer set it.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    public class pfapi70020GetPromotionPlanStockByLocation
    {
        /// <summary>
        /// These four record IDs tie the row to the plan, its activity, the activity's batch and
        /// the stock entry within that batch; as strings, any that are never set stay null.
        /// </summary>
        [DataMember]
        public string AcPromotionPlanID { get; set; }
        [DataMember]
        public string AcPromotionPlanSchPromoMID { get; set; }
        [DataMember]
        public string AcPromotionPlanSchPromoMBatchID { get; set; }
        [DataMember]
        public string AcPromotionPlanSchStockID { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promtion Campaign Reference Number")]
        public string AcPromotionPlanRefNo { get; set; }
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promtion Campaign Description")]
        public string AcPromotionPlanDesc { get; set; }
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
        /// This is text rather than a bool, so callers must compare its value themselves; nothing
        /// here restricts what it contains.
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
        /// Decimal is a value type, so a price that is never assigned is sent as 0 and cannot be
        /// told apart from a genuine zero price.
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
        /// Non-member and member pricing come as separate discount and price pairs; the class
        /// computes nothing, so any relation between POSPrice, the discount and the promotion price
        /// is whatever the producer supplied.
        /// </summary>
        [DataMember]
        public decimal DiscountAmount { get; set; }
        [DataMember]
        public decimal POSPromoPrice { get; set; }
        [DataMember]
        public decimal DiscountAmountForMember { get; set; }
        [DataMember]
        public decimal PosPromoMemberPrice { get; set; }
        /// <summary>
        /// This is a plain string with no check here; the ApiMember text names SCHEDULED and ADHOC
        /// as the expected values.
        /// </summary>
        [DataMember]
        [ApiMember(IsRequired = false, Description = "Promotion Plan Type: SCHEDULED/ADHOC")]
        public string PromotionPlanType { get; set; }
    }
}
