/*
 * Stores one campaign applied to an order as a row of AcJallaFenOrderCampaign, tied to its order
 * by AcJallaFenOrderMId and OrderId. Numeric columns are nullable, so the FreeItem columns can
 * stay null for a campaign with no free item, and the applied item IDs fit into one string column.
 */
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel
{
    [Alias("AcJallaFenOrderCampaign")]
    public class JallaFenOrderCampaign
    {
        public string AcJallaFenOrderCampaignId { get; set; }
        public string AcJallaFenOrderMId { get; set; }
        public string OrderId { get; set; }
        public string CampaignId { get; set; }
        public string CampaignName { get; set; }
        public string CampaignNameForMex { get; set; }
        public string CampaignLevel { get; set; }
        public string CampaignType { get; set; }
        public int? UsageCount { get; set; }

        public decimal? MexFundedRatio { get; set; }
        public decimal? DeductedAmount { get; set; }
        public string DeductedPart { get; set; }
        public string AppliedItemIDsArray { get; set; }
        public string FreeItemid { get; set; }
        public string FreeItemname { get; set; }
        public int? FreeItemquantity { get; set; }
        public decimal? FreeItemprice { get; set; }
    }
}
