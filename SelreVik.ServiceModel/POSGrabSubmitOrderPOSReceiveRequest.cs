/*
 * Groups one order row with its item, modifier and campaign rows so that a whole order can be
 * passed as one object.
 */
using System.Collections.Generic;

namespace SelreVik.ServiceModel
{
    public class POSGrabSubmitOrderPOSReceiveRequest
    {
        public AcJallaFenOrderM Order { get; set; }
        public List<JallaFenOrderItem> Items { get; set; }
        public List<JallaFenOrderItemModifier> Modifiers { get; set; }
        public List<JallaFenOrderCampaign> Campaigns { get; set; }
    }
}
