/*
 * Response for stock promotion prices. The constructor sets an empty result list and a blank
 * ResponseStatus, so no matching promotion serializes as an empty array, not null.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    public class PromotionPlanStockByLocationResponse : IHasResponseStatus
    {
        public PromotionPlanStockByLocationResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.PromotionPlanStockByLocation = new List<pfapi70020GetPromotionPlanStockByLocation>();
        }

        [DataMember]
        public List<pfapi70020GetPromotionPlanStockByLocation> PromotionPlanStockByLocation { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
