/*
 * Response for member-group promotion prices. The constructor sets an empty result list and a
 * blank ResponseStatus, so no matching promotion serializes as an empty array, not null.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    public class PromotionMemberGroupPlanStockByLocationResponse : IHasResponseStatus
    {
        public PromotionMemberGroupPlanStockByLocationResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.PromotionMemberGroupPlanStockByLocation = new List<pfapi70030GetPromotionMemberGroupPlanStockByLocation>();
        }

        [DataMember]
        public List<pfapi70030GetPromotionMemberGroupPlanStockByLocation> PromotionMemberGroupPlanStockByLocation { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
