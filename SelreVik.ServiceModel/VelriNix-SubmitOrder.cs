using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Same order fields as JallaFenOrder without cutlery and dineIn, using VelriNix-prefixed
    /// nested types.
    /// </summary>
    [Api("VelriNix Submit Order API")]
    [Tag("VelriNix Module")]
    [Route("/velrinix/orders", "POST")]
    public class VelriNixSubmitOrderRequest : IReturn<VelriNixSubmitOrderResponse>
    {
        [DataMember]
        public string orderID { get; set; }
        [DataMember]
        public string shortOrderNumber { get; set; }
        [DataMember]
        public string merchantID { get; set; }
        [DataMember]
        public string partnerMerchantID { get; set; }

        [DataMember]
        public string paymentType { get; set; }
        /// <summary>
        /// ISO 8601 text as in JallaFenOrder; nothing parses it at binding, so a malformed value
        /// only fails where it is converted.
        /// </summary>
        [DataMember]
        public string orderTime { get; set; }
        [DataMember]
        public string submitTime { get; set; }
        [DataMember]
        public string completeTime { get; set; }
        [DataMember]
        public string scheduledTime { get; set; }
        [DataMember]
        public string orderState { get; set; }

        [DataMember]
        public VelriNixCurrency currency { get; set; }
        [DataMember]
        public VelriNixFeatureFlag featureFlags { get; set; }
        [DataMember]
        public List<VelriNixOrderItem> items { get; set; }
        [DataMember]
        public List<VelriNixOrderCampaign> campaigns { get; set; }
        [DataMember]
        public List<VelriNixPromo> promos { get; set; }
        [DataMember]
        public VelriNixOrderPrice price { get; set; }
        [DataMember]
        public VelriNixReceiver receiver { get; set; }
        [DataMember]
        public VelriNixOrderReadyEstimation orderReadyEstimation { get; set; }
        [DataMember]
        public string membershipID { get; set; }
    }

    /// <summary>
    /// Same orderID, status and message shape as SubmitOrderResponse.
    /// </summary>
    public class VelriNixSubmitOrderResponse
    {
        // only orderID, status, message are required. 
        [DataMember]
        public string orderID { get; set; }

        // SUCCESS / PENDING / ERROR
        [DataMember]
        public string status { get; set; }
        [DataMember]
        public string message { get; set; }
    }
}
