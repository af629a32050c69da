/*
 * Defines the PUT webhook body that reports a state change for an order, identified by merchantID
 * and orderID, and its reply of orderID, status and message. driverETA is a nullable int, so an
 * update sent without it binds as null rather than 0.
 */
using ServiceStack;
using ApiResult = ServiceStack.ApiResult<string>;

namespace SelreVik.ServiceModel
{
    [Api("Grab Update Order Status Webhook")]
    [Tag("JallaFen Module")]
    [Route("/JallaFen/order/state", "PUT")]
    public class JallaFenPushOrderState : IReturn<UpdateOrderStatusResponse>
    {
        public string merchantID { get; set; }
        public string orderID { get; set; }
        public string state { get; set; }

        // Optional
        public int? driverETA { get; set; }
        public string code { get; set; }
        public string message { get; set; }
    }

    public class UpdateOrderStatusResponse
    {
        // only orderID, status, message are required. 
        public string orderID { get; set; }
        public string status { get; set; }
        public string message { get; set; }
    }
}
