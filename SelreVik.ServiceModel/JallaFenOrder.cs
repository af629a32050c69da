/*
 * Defines the POST webhook body for a submitted order and the reply sent back. Nested classes
 * mirror the incoming JSON in camel case. Declaring Currency and Modifier inside JallaFenOrder
 * keeps them apart from the menu types of the same names in this namespace, which use a different
 * price type. Money arrives as decimal and times as ISO 8601 strings. AcJallaFenOrderM,
 * JallaFenOrderItem, JallaFenOrderItemModifier and JallaFenOrderCampaign hold the same data as
 * rows, with nested parts flattened into prefixed columns.
 */
using ServiceStack;
using System.Collections.Generic;

namespace SelreVik.ServiceModel
{
    [Api("Grab Submit Order Webhook")]
    [Tag("JallaFen Module")]
    [Route("/JallaFen/orders", "POST")]
    public class JallaFenOrder : IReturn<SubmitOrderResponse>    
    {
        public string orderID { get; set; }
        public string shortOrderNumber { get; set; }
        public string merchantID { get; set; }
        public string partnerMerchantID { get; set; }

        // Optional
        // CASH,OVO,GRABPAY
        public string paymentType { get; set; }

        // Optional
        public bool cutlery { get; set; }

        // ISO8601
        public string orderTime { get; set; }
        /// <summary>
        /// Times stay raw strings here; AcJallaFenOrderM keeps OrderTime as a non-nullable DateTime
        /// and the rest as nullable, so only orderTime must convert to a value when stored.
        /// </summary>
        public string submitTime { get; set; }
        public string completeTime { get; set; }
        public string scheduledTime { get; set; }

        // SCH,PND,ACK,RDG,ASP,OFD,CPD,CXD
        public string orderState { get; set; }

        public Currency currency { get; set; }
        public FeatureFlags featureFlags { get; set; }
        /// <summary>
        /// These lists have no initializer, so each one is null when its key is missing and must be
        /// checked before looping over it.
        /// </summary>
        public List<OrderItem> items { get; set; }
        public List<Campaign> campaigns { get; set; }
        public List<Promo> promos { get; set; }

        /// <summary>
        /// Nested objects are null when absent, so reading price.subtotal or receiver.address needs
        /// a null check first.
        /// </summary>
        public Price price { get; set; }
        public DineIn dineIn { get; set; }
        public Receiver receiver { get; set; }
        public OrderReadyEstimation orderReadyEstimation { get; set; }

        // Optional
        public string membershipID { get; set; }

        #region Custom Class 
        /// <summary>
        /// This nested Currency hides the namespace-level Currency inside JallaFenOrder. An
        /// exponent of 2 means two decimal places, e.g. 1250 minor units is 12.50.
        /// </summary>
        public class Currency
        {
            // E.g. MYR
            public string code { get; set; }

            // E.g. RM
            public string symbol { get; set; }

            // E.g. 2
            public int exponent { get; set; }
        }

        public class FeatureFlags
        {
            // Note: 
            // AUTO 
            // MANUAL

            // Optional IF orderState is PND
            public string orderAcceptedType { get; set; }

            // Note: FOOD(Food Only), FM(Food+Mart), MART(Mart Only)
            public string orderType { get; set; }

            // Flag for VelriNix
            // Optional
            public bool isMexEditOrder { get; set; }
        }

        public class OrderItem
        {
            public string id { get; set; }
            public string grabItemID { get; set; }
            /// <summary>
            /// quantity is a whole count, while price and tax are decimal amounts;
            /// JallaFenOrderItem keeps the same types and adds an OriQuantity column.
            /// </summary>
            public int quantity { get; set; }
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

            /// <summary>
            /// The only property here in PascalCase; JallaFenOrderCampaign has a column with the
            /// same name.
            /// </summary>
            public string CampaignNameForMex { get; set; }
            public string level { get; set; }

            // 1. PROMO
            // 2. BXGY1
            public string type { get; set; }
            public int usageCount { get; set; } 

            public decimal mexFundedRatio { get; set; }
            public decimal deductedAmount { get; set; }
            public string deductedPart { get; set; }
            /// <summary>
            /// A list of IDs, while JallaFenOrderCampaign stores them in the single string
            /// AppliedItemIDsArray, so they must be joined or serialized on the way in.
            /// </summary>
            public List<string> appliedItemIDs { get; set; }
            /// <summary>
            /// Null for a campaign with no free item; its fields correspond to the nullable
            /// FreeItem columns of JallaFenOrderCampaign.
            /// </summary>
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

        /// <summary>
        /// AcJallaFenOrderM has a matching decimal column for each field here, from Subtotal to
        /// EaterPayment.
        /// </summary>
        public class Price
        {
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
            /// <summary>
            /// Stored as DineInTableId and DineInEaterCount; eaterCount is 0 when it is not sent.
            /// </summary>
            public string tableID { get; set; }

            // Number of person consume the food 
            public int eaterCount { get; set; }
        }

        /// <summary>
        /// Flattened into Receiver* columns on AcJallaFenOrderM, where phones is held as a string.
        /// </summary>
        public class Receiver
        {
            public string name { get; set; }
            public string phones { get; set; }
            /// <summary>
            /// Flattened, together with its coordinates, into ReceiverAddress, ReceiverPostcode,
            /// ReceiverLatitude and the other Receiver columns of AcJallaFenOrderM.
            /// </summary>
            public ReceiverAddresses address { get; set; }
        }

        public class ReceiverAddresses
        {
            // Optional
            public string unitNumber { get; set; }

            // Optional
            public string deliveryInstruction { get; set; }
            public string address { get; set; }
            public string postcode { get; set; }

            // GPS | OTP 
            public string poiSource { get; set; }
            public string poiID { get; set; }

            // Receiver Coordinate
            public Coordinates coordinates { get; set; }
        }

        public class Coordinates
        {
            /// <summary>
            /// Declared as double, so a missing coordinate binds as 0 rather than null, and 0 is a
            /// real position.
            /// </summary>
            public double latitude { get; set; }
            public double longitude { get; set; }
        }

        public class OrderReadyEstimation
        {
            /// <summary>
            /// A bool here, stored in the string column AllowChange; like cutlery and
            /// isMexEditOrder, an omitted value binds as false and cannot be told apart from an
            /// explicit false.
            /// </summary>
            public bool allowChange { get; set; }

            // ISO8601
            public string estimatedOrderReadyTime { get; set; }
            public string maxOrderReadyTime { get; set; }

            /// <summary>
            /// Uses the same ISO 8601 format as the two fields above.
            /// </summary>
            public string newOrderReadyTime { get; set; }
        }
        #endregion
    }

    public class SubmitOrderResponse
    {
        // only orderID, status, message are required. 
        public string orderID { get; set; }

        // SUCCESS / PENDING / ERROR
        public string status { get; set; }
        public string message { get; set; }
    }
}
