/*
 * Holds an order header as a ServiceStack data row, with column groups matching the nested parts
 * of JallaFenOrder: currency, feature flags, price, dine-in, receiver and ready-time estimate. The
 * request's bool flags become string columns here, and its ISO 8601 time strings become DateTime
 * columns. Whatever fills this row must therefore convert them, and a time string that does not
 * parse cannot be stored as it is. POSGrabSubmitOrderPOSReceiveRequest carries one of these rows
 * next to its item, modifier and campaign rows.
 */
using System;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// One row per received order. Nested request objects are flattened into prefixed columns, and
    /// item, modifier and campaign rows refer back through AcJallaFenOrderMId.
    /// </summary>
    [Alias("AcJallaFenOrderM")]
    public class AcJallaFenOrderM
    {
        /// <summary>
        /// String key, separate from OrderId, which keeps the sender's own order ID; child rows
        /// carry both values.
        /// </summary>
        public string AcJallaFenOrderMId { get; set; }
        public string OrderId { get; set; }
        public string ShortOrderNumber { get; set; }
        public string MerchantID { get; set; }
        public string PartnerMerchantID { get; set; }
        public string PaymentType { get; set; }
        public string OrderStatus { get; set; }
        public string GrabOrderState { get; set; }
        /// <summary>
        /// String here although JallaFenOrder.cutlery is a bool, so the stored text depends on how
        /// that bool was converted.
        /// </summary>
        public string Cutlery { get; set; }
        public DateTime OrderTime { get; set; }
        public DateTime? SubmitTime { get; set; }
        public DateTime? CompleteTime { get; set; }
        public DateTime? ScheduledTime { get; set; }

        // Currency{}
        public string CurrencyCode { get; set; }
        public string CurrencySymbol { get; set; }
        public int CurrencyExponent { get; set; }

        // FeatureFlags{}
        public string FeatureFlagOrderAcceptType { get; set; }
        public string FeatureFlagOrderType { get; set; }
        public string FeatureFlagIsMexEditOrder { get; set; }

        // Price{}
        public decimal Subtotal { get; set; }
        public decimal Tax { get; set; }
        public decimal MerchantChargeFee { get; set; }
        public decimal GrabFundPromo { get; set; }
        public decimal MerchantFundPromo { get; set; }
        public decimal BasketPromo { get; set; }
        public decimal DeliveryFee { get; set; }
        public decimal EaterPayment { get; set; }

        // DineIn{}
        public string DineInTableId { get; set; }
        public int DineInEaterCount { get; set; }

        // Receiver{}
        public string ReceiverName { get; set; }
        public string ReceiverPhones { get; set; }
        public string ReceiverAddress { get; set; }
        public string ReceiverPostcode { get; set; }
        /// <summary>
        /// Text columns, while JallaFenOrder.Coordinates holds latitude and longitude as double, so
        /// the numbers are stored in string form.
        /// </summary>
        public string ReceiverLatitude { get; set; }
        public string ReceiverLongitude { get; set; }
        public string ReceiverUnitNumber { get; set; }
        public string ReceiverDeliveryInstruction { get; set; }
        public string ReceiverPoiSource { get; set; }
        public string ReceiverPoiID { get; set; }

        // OrderReadyEstimation
        public string AllowChange { get; set; }

        /// <summary>
        /// Nullable DateTime columns for the request's ISO 8601 ready-time strings; AllowChange
        /// above is a string column for the request's bool allowChange.
        /// </summary>
        public DateTime? EstimatedOrderReadyTime { get; set; }
        public DateTime? MaxOrderReadyTime { get; set; }
        public DateTime? NewOrderReadyTime { get; set; }

        // other
        public string MembershipID { get; set; }
        public string Message { get; set; }

        public string JsonRequest { get; set; }

        public string SubmitToPosStatus { get; set; }
        public DateTime? CreateDate { get; set; }
        public string CreateBy { get; set; }
        public DateTime? EditDate { get; set; }
        public string EditBy { get; set; }
        public int? Stamp { get; set; }
    }
}
