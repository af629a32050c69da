/*
 * Defines the PUT contract on the velrinix route for an order-state update and its reply, with
 * every property marked [DataMember].
 */
using ServiceStack;
using System.Runtime.Serialization;
using ApiResult = ServiceStack.ApiResult<string>;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Same fields as JallaFenPushOrderState plus partnerMerchantID, on a separate route.
    /// </summary>
    [Api("Grab Update Order Status Webhook")]
    [Tag("Grab Mawrt Module")]
    [Route("/velrinix/order/state", "PUT")]
    public class VelriNixPushOrderStateRequest : IReturn<VelriNixPushOrderStateResponse>
    {
        [DataMember] public string merchantID { get; set; }
        /// <summary>
        /// An extra identifier next to merchantID, as in JallaFenOrder and
        /// VelriNixSubmitOrderRequest.
        /// </summary>
        [DataMember] public string partnerMerchantID { get; set; }
        [DataMember] public string orderID { get; set; }
        [DataMember] public string state { get; set; }

        /// <summary>
        /// Nullable, so an update sent without a driver ETA binds as null rather than 0.
        /// </summary>
        [DataMember] public int? driverETA { get; set; }
        [DataMember] public string code { get; set; }
        [DataMember] public string message { get; set; }
    }

    /// <summary>
    /// Has the same orderID, status and message shape as UpdateOrderStatusResponse and
    /// VelriNixSubmitOrderResponse.
    /// </summary>
    public class VelriNixPushOrderStateResponse
    {
        [DataMember] public string orderID { get; set; }
        [DataMember] public string status { get; set; }
        [DataMember] public string message { get; set; }        
    }
}
