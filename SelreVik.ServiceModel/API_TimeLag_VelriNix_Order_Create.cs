/*
 * Declares the JSON shapes of an incoming order and the four tables it is stored in.
 * AcVelriNixOrderM holds the header, AcVelriNixOrderItem holds one row per ordered item,
 * AcVelriNixOrderItemModifier holds one row per chosen modifier, and AcVelriNixOrderCampaign holds
 * one row per campaign. Wire amounts are long or int, while table amounts are decimal. Several
 * wire bools and doubles land in string columns, such as AllowChange and the receiver coordinates.
 * The nested VelriNixReceiver, with its address and coordinates, has matching flat Receiver*
 * columns on the header.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel
{
    /* --- JSON Model ---*/

    public class VelriNixFeatureFlag
    {
        /// <summary>
        /// These values are stored in the FeatureFlag* columns of AcVelriNixOrderM. The bool
        /// isMexEditOrder becomes a string there.
        /// </summary>
        public string orderAcceptedType { get; set; }
        public string orderType { get; set; }
        public bool isMexEditOrder { get; set; }
    }


    public class VelriNixOrderItem
    {
        public string id { get; set; }
        public string grabItemID { get; set; }
        /// <summary>
        /// Quantity is an int, while price and tax are long here, and VelriNixOrderModifier uses
        /// int for all three.
        /// </summary>
        public int quantity { get; set; }
        public long price { get; set; }
        public long tax { get; set; }

        public string specifications { get; set; }

        /// <summary>
        /// This is optional, and no column of AcVelriNixOrderItem holds any of its fields.
        /// </summary>
        public VelriNixOutOfStockInstruction outOfStockInstruction { get; set; }

        public List<VelriNixOrderModifier> modifiers { get; set; }

    }

    public class VelriNixOutOfStockInstruction
    {
        public string title { get; set; }

        public string instructionType { get; set; }

        /// <summary>
        /// A single replacement pair sits beside the replacementItems list, so readers have to
        /// handle either form or both.
        /// </summary>
        public string replacementItemID { get; set; }

        public string replacementGrabItemID { get; set; }

        public List<VelriNixReplacementItem> replacementItems { get; set; }
    }

    public class VelriNixReplacementItem
    {
        public string replacementItemID { get; set; }

        public string replacementGrabItemID { get; set; }

        public int quantity { get; set; }

    }

    /// <summary>
    /// There is no nested list here, so nesting stops one level under an item.
    /// </summary>
    public class VelriNixOrderModifier
    {
        public string id { get; set; }
        public int price { get; set; }
        public int tax { get; set; }
        public int quantity { get; set; }
    }

    public class VelriNixOrderCampaign
    {
        public string id { get; set; }

        public string name { get; set; }

        public string campaignNameForMex { get; set; }

        public string level { get; set; }

        public string type { get; set; }

        public int usageCount { get; set; }

        /// <summary>
        /// int on the wire but decimal? in AcVelriNixOrderCampaign.
        /// </summary>
        public int mexFundedRatio { get; set; }
        public int deductedAmount { get; set; }
        public string deductedPart { get; set; }

        /// <summary>
        /// This is a list of IDs, while AcVelriNixOrderCampaign keeps one AppliedItemIDsArray
        /// string, so the list has to be joined or serialized to fit.
        /// </summary>
        public List<string> appliedItemIDs { get; set; }

        /// <summary>
        /// Optional. The FreeItem* columns in AcVelriNixOrderCampaign are nullable, so an order
        /// without a free item can be stored.
        /// </summary>
        public VelriNixFreeItem freeItem { get; set; }
    }

    public class VelriNixFreeItem
    {
        public string id { get; set; }
        public string name { get; set; }
        public int quantity { get; set; }
        public long price { get; set; }
    }

    /// <summary>
    /// No table declared here has promo columns.
    /// </summary>
    public class VelriNixPromo
    {
        public string code { get; set; }

        public string description { get; set; }

        public string name { get; set; }

        public int promoAmount { get; set; }

        public int mexFundedRatio { get; set; }

        public int mexFundedAmount { get; set; }

        public int targetedPrice { get; set; }

        public int promoAmountInMin { get; set; }


    }

    /// <summary>
    /// Ten long amounts arrive here, and the header has decimal columns for eight of them, with
    /// none for smallOrderFee or total.
    /// </summary>
    public class VelriNixOrderPrice
    {
        public long subtotal { get; set; }

        public long tax { get; set; }

        public long merchantChargeFee { get; set; }

        public long grabFundPromo { get; set; }

        public long merchantFundPromo { get; set; }

        public long basketPromo { get; set; }

        public long deliveryFee { get; set; }

        public long smallOrderFee { get; set; }

        public long eaterPayment { get; set; }

        public long total { get; set; }
    }


    public class VelriNixReceiver
    {
        public string name { get; set; }
        /// <summary>
        /// Phones is one string, not a list.
        /// </summary>
        public string phones { get; set; }
        public VelriNixAddress address { get; set; }

        /// <summary>
        /// No Receiver* column on the header holds the virtual contact.
        /// </summary>
        public VelriNixVirtualContact virtualContact { get; set; }
    }

    public class VelriNixAddress
    {
        public string unitNumber { get; set; }

        public string deliveryInstruction { get; set; }

        public string poiSource { get; set; }

        public string poiID { get; set; }

        public string address { get; set; }

        public string postcode { get; set; }

        public VelriNixCoordinate coordinates { get; set; }

    }

    /// <summary>
    /// These are doubles, but the header keeps them in string columns, so the chosen formatting
    /// decides how much precision is kept.
    /// </summary>
    public class VelriNixCoordinate
    {
        public double latitude { get; set; }

        public double longitude { get; set; }
    }

    public class VelriNixVirtualContact
    {
        public string phoneNumber { get; set; }

        public string PIN { get; set; }

        public string expiredAt { get; set; }

        public string status { get; set; }

    }


    public class VelriNixOrderReadyEstimation
    {
        /// <summary>
        /// This is a bool, while AllowChange on the header is a string.
        /// </summary>
        public bool allowChange { get; set; }

        /// <summary>
        /// Times arrive as text and are held as nullable DateTime in AcVelriNixOrderM, so each must
        /// be parsed. A missing value can stay null.
        /// </summary>
        public string estimatedOrderReadyTime { get; set; }

        public string maxOrderReadyTime { get; set; }

        public string newOrderReadyTime { get; set; }

    }

    /* --- Database Model ---*/

    [Alias("AcVelriNixOrderM")]
    public class AcVelriNixOrderM
    {
        /// <summary>
        /// Header row for one order. AcVelriNixOrderItem, AcVelriNixOrderItemModifier and
        /// AcVelriNixOrderCampaign rows point back to it through AcVelriNixOrderMId and also repeat
        /// OrderId, so both must agree.
        /// </summary>
        [PrimaryKey]
        public string AcVelriNixOrderMId { get; set; }

        /// <summary>
        /// OrderId is a plain column beside the string key, and nothing here makes it unique.
        /// </summary>
        public string OrderId { get; set; }

        public string ShortOrderNumber { get; set; }

        public string MerchantID { get; set; }

        public string PartnerMerchantID { get; set; }

        public string PaymentType { get; set; }

        public string OrderStatus { get; set; }

        /// <summary>
        /// OrderTime is the only non-nullable time on the header, so it always holds a value,
        /// DateTime.MinValue if none is set. The other times may stay null.
        /// </summary>
        public DateTime OrderTime { get; set; }

        public DateTime? SubmitTime { get; set; }

        public DateTime? CompleteTime { get; set; }


        public DateTime? ScheduledTime { get; set; }

        public string CurrencyCode { get; set; }

        public string CurrencySymbol { get; set; }

        /// <summary>
        /// If the amounts are kept in minor units, exponent 2 reads a Subtotal of 1250 as 12.50.
        /// </summary>
        public int CurrencyExponent { get; set; }

        public string FeatureFlagOrderAcceptType { get; set; }

        public string FeatureFlagOrderType { get; set; }

        public string FeatureFlagIsMexEditOrder { get; set; }

        /// <summary>
        /// These decimal columns are fed from the long amounts in VelriNixOrderPrice, with
        /// CurrencyExponent stored beside them. Keep every amount column on one scale.
        /// </summary>
        public decimal Subtotal { get; set; }

        public decimal Tax { get; set; }

        public decimal MerchantChargeFee { get; set; }

        public decimal GrabFundPromo { get; set; }

        public decimal MerchantFundPromo { get; set; }

        public decimal BasketPromo { get; set; }


        public decimal DeliveryFee { get; set; }


        public decimal EaterPayment { get; set; }


        public string ReceiverName { get; set; }

        public string ReceiverPhones { get; set; }

        public string ReceiverUnitNumber { get; set; }

        public string ReceiverDeliveryInstruction { get; set; }

        public string ReceiverPoiSource { get; set; }

        public string ReceiverPoiID { get; set; }

        public string ReceiverAddress { get; set; }

        public string ReceiverPostcode { get; set; }

        public string ReceiverLatitude { get; set; }

        public string ReceiverLongitude { get; set; }

        public string AllowChange { get; set; }

        public DateTime? EstimatedOrderReadyTime { get; set; }

        public DateTime? MaxOrderReadyTime { get; set; }

        public DateTime? NewOrderReadyTime { get; set; }

        public string MembershipID { get; set; }

        public string Message { get; set; }

        public string GrabOrderState { get; set; }

        public int PrintCount { get; set; }

        public DateTime? CreateDate { get; set; }

        public string CreateBy { get; set; }

        public DateTime? EditDate { get; set; }

        public string EditBy { get; set; }

        /// <summary>
        /// Nullable here, while AcVelriNixMenuSyncState.Stamp is not.
        /// </summary>
        public int? Stamp { get; set; }

        public string JsonRequest { get; set; }

        /// <summary>
        /// These are free text, with no fixed set of values here.
        /// </summary>
        public string SubmitToPosStatus { get; set; }

        public string POSResponseMessage { get; set; }
    }

    [Alias("AcVelriNixOrderItem")]
    public class AcVelriNixOrderItem
    {
        [PrimaryKey]
        public string AcVelriNixOrderItemId { get; set; }

        public string AcVelriNixOrderMId { get; set; }

        public string OrderId { get; set; }

        public string AcVelriNixItemID { get; set; }

        public string VelriNixItemID { get; set; }

        public string AcStockID { get; set; }

        public string AcStockUOMID { get; set; }

        /// <summary>
        /// ItemNo also appears on each AcVelriNixOrderItemModifier row.
        /// </summary>
        public int ItemNo { get; set; }

        public string ItemStatus { get; set; }

        /// <summary>
        /// OriQuantity sits beside Quantity, so the two can differ on the same row.
        /// </summary>
        public int OriQuantity { get; set; }

        public int Quantity { get; set; }

        public decimal Price { get; set; }

        public decimal Tax { get; set; }

        public string Specifications { get; set; }
    }

    [Alias("AcVelriNixOrderItemModifier")]
    public class AcVelriNixOrderItemModifier
    {
        [PrimaryKey]
        public string AcVelriNixOrderItemModifierId { get; set; }

        public string AcVelriNixOrderMId { get; set; }
        public string OrderId { get; set; }

        /// <summary>
        /// This names the parent item row directly, so the repeated ItemNo must point at that same
        /// row.
        /// </summary>
        public string AcVelriNixOrderItemId { get; set; }


        public int ItemNo { get; set; }

        public string AcVelriNixModifierItemId { get; set; }

        /// <summary>
        /// VelriNixOrderModifier carries only id, price, tax and quantity, so stock and UOM IDs
        /// have to come from outside the wire modifier.
        /// </summary>
        public string AcStockID { get; set; }

        public string AcStockUOMID { get; set; }


        public int Quantity { get; set; }

        public decimal Price { get; set; }

        public decimal Tax { get; set; }

    }


    [Alias("AcVelriNixOrderCampaign")]
    public class AcVelriNixOrderCampaign
    {
        [PrimaryKey]
        public string AcVelriNixOrderCampaignId { get; set; }
        public string AcVelriNixOrderMId { get; set; }

        public string OrderId { get; set; }


        public string CampaignId { get; set; }

        public string CampaignName { get; set; }

        public string CampaignNameForMex { get; set; }

        public string CampaignLevel { get; set; }

        public string CampaignType { get; set; }

        /// <summary>
        /// These columns are nullable, while the matching wire campaign fields are non-nullable
        /// ints, so a stored row can hold a null that a wire value never has.
        /// </summary>
        public int? UsageCount { get; set; }

        public decimal? MexFundedRatio { get; set; }

        public decimal? DeductedAmount { get; set; }

        public string DeductedPart { get; set; }
        public string AppliedItemIDsArray { get; set; }

        public string FreeItemid { get; set; }

        public string FreeItemname { get; set; }

        public int? FreeItemquantity { get; set; }

        /// <summary>
        /// This is decimal?, while VelriNixFreeItem.price is long.
        /// </summary>
        public decimal? FreeItemprice { get; set; }


    }


}
