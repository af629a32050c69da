/*
 * Request DTOs for a ServiceStack service, declaring the order-status and order-submission POST
 * webhooks and a menu lookup over GET. Each class is bound to its path and verb by its Route
 * attribute. IReturn names the response type, so typed ServiceStack clients know what a call
 * returns. The Api and Tag attributes only feed the generated metadata and docs. The incoming JSON
 * is deserialized into these properties by name, so a property rename changes which JSON key fills
 * it.
 */
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// The POST body for this route fills the properties below, and the service handler receives
    /// the filled object. A key missing from the body leaves its property at its default value.
    /// </summary>
    [Route("/UpdateOrderStatus", "POST")]
    [Api("Update Order Status Webhook")]
    [Tag("Order Status")]
    public class UpdateOrderStatusRequest : IReturn<UpdateOrderStatusResponse>
    {
        public string merchantID { get; set; }
        public string orderID { get; set; }
        public string state { get; set; }
        /// <summary>
        /// Nullable, so a body without this key leaves it null rather than 0, and a handler can
        /// tell a missing value from a zero.
        /// </summary>
        public int? driverETA { get; set; }
        public string code { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// The nested classes mirror the nested objects and arrays of the submitted JSON, so the whole
    /// order arrives as one object tree in a single request.
    /// </summary>
    [Route("/JallaFenSubmitOrder", "POST")]
    [Api("Submit Order Webhook")]
    [Tag("Order")]
    public class SubmitOrderRequest : IReturn<SubmitOrderResponse>
    {
        public string orderID { get; set; }
        public string shortOrderNumber { get; set; }
        public string merchantID { get; set; }
        public string partnerMerchantID { get; set; }
        public string paymentType { get; set; }
        public bool cutlery { get; set; }
        /// <summary>
        /// These timestamps stay as raw strings and are not parsed here, so any check of their
        /// format or time zone falls to the code that reads them.
        /// </summary>
        public string orderTime { get; set; }
        public string submitTime { get; set; }
        public string completeTime { get; set; }
        public string scheduledTime { get; set; }
        public string orderState { get; set; }
        /// <summary>
        /// A nested object that the body omits stays null, so readers must check before going into
        /// it.
        /// </summary>
        public Currency currency { get; set; }
        public FeatureFlags featureFlags { get; set; }
        /// <summary>
        /// An omitted array leaves the list null, not empty, so loops over items, campaigns or
        /// promos need a null check.
        /// </summary>
        public List<OrderItem> items { get; set; }
        public List<Campaign> campaigns { get; set; }
        public List<Promo> promos { get; set; }
        public Price price { get; set; }
        public DineIn dineIn { get; set; }
        public Receiver receiver { get; set; }
        public OrderReadyEstimation orderReadyEstimation { get; set; }
        public string membershipID { get; set; }

        public class Currency
        {
            public string code { get; set; }
            public string symbol { get; set; }
            public int exponent { get; set; }
        }

        public class FeatureFlags
        {
            public string orderAcceptedType { get; set; }
            public string orderType { get; set; }
            public bool isMexEditOrder { get; set; }
        }

        public class OrderItem
        {
            public string id { get; set; }
            public string grabItemID { get; set; }
            public int quantity { get; set; }
            /// <summary>
            /// Money amounts use decimal, which holds base-10 values without the binary rounding
            /// that double or float would add.
            /// </summary>
            public decimal price { get; set; }
            public decimal tax { get; set; }
            public string specifications { get; set; }
            public List<Modifier> modifiers { get; set; }
        }

        public class Modifier
        {
            public string id { get; set; }
            public decimal price { get; set; }
            public decimal tax { get; set; }
            public int quantity { get; set; }
        }

        public class Campaign
        {
            public string id { get; set; }
            public string name { get; set; }
            public string CampaignNameForMex { get; set; }
            public string level { get; set; }
            public string type { get; set; }
            public int usageCount { get; set; }
            public decimal mexFundedRatio { get; set; }
            public decimal deductedAmount { get; set; }
            public string deductedPart { get; set; }
            public List<string> appliedItemIDs { get; set; }
            public OrderFreeItem freeItem { get; set; }

            public class OrderFreeItem
            {
                public string id { get; set; }
                public string name { get; set; }
                public int quantity { get; set; }
                public decimal price { get; set; }
            }
        }

        public class Promo
        {
            public string code { get; set; }
            public string description { get; set; }
            public string name { get; set; }
            public decimal promoAmount { get; set; }
        }

        public class Price
        {
            /// <summary>
            /// All the order totals are separate decimals, and nothing in this class checks them
            /// against each other or against the item prices.
            /// </summary>
            public decimal subtotal { get; set; }
            public decimal tax { get; set; }
            public decimal merchantChargeFee { get; set; }
            public decimal grabFundPromo { get; set; }
            public decimal merchantFundPromo { get; set; }
            public decimal basketPromo { get; set; }
            public decimal deliveryFee { get; set; }
            public decimal eaterPayment { get; set; }
        }

        public class DineIn
        {
            public string tableID { get; set; }
            public int eaterCount { get; set; }
        }

        public class Receiver
        {
            public string name { get; set; }
            public string phones { get; set; }
            public ReceiverAddresses address { get; set; }
        }

        public class ReceiverAddresses
        {
            public string unitNumber { get; set; }
            public string deliveryInstruction { get; set; }
            public string address { get; set; }
            public string postcode { get; set; }
            public string poiSource { get; set; }
            public string poiID { get; set; }
            public Coordinates coordinates { get; set; }
        }

        public class Coordinates
        {
            /// <summary>
            /// Coordinates use double rather than decimal, since they are not summed like money.
            /// </summary>
            public double latitude { get; set; }
            public double longitude { get; set; }
        }

        public class OrderReadyEstimation
        {
            public bool allowChange { get; set; }
            public string estimatedOrderReadyTime { get; set; }
            public string maxOrderReadyTime { get; set; }
            public string newOrderReadyTime { get; set; }
        }
    }

    /// <summary>
    /// This is a GET route, so ServiceStack fills the two properties from the query string rather
    /// than from a body.
    /// </summary>
    [Route("/GrabGetMenu", "GET")]
    [Api("JallaFen Get Menu API")]
    [Tag("Utility Module")]
    public class GrabGetMenuRequest : IReturn<GrabGetMenuResponse>
    {
        public string merchantID { get; set; }
        public string partnerMerchantID { get; set; }
    }
   
}
