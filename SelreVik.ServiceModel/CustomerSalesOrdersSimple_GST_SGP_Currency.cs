/*
 * Defines the ServiceStack request and response contracts for listing, creating and re-creating
 * customer sales orders under the GST/SGP/Currency route path. The GET request DTO is bound by
 * property name, so Page and AcCusSalesOrderMID come from the path on their own routes, and every
 * other property stays null unless the caller supplies it. Each response builds its order list or
 * order object, plus a ResponseStatus, in its constructor, so callers can read them without null
 * checks. Create and re-create both carry the order in a nested CustomerSalesOrder property.
 * Re-create also takes the target document number from the URL.
 */
using System;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Lookup is either by page of 20 records or by document number. The GST/SGP/Currency path
    /// keeps these routes apart from other sales order variants.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple", "GET")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/SalesOrder/{AcCusSalesOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerSalesOrdersSimple_GST_SGP_Currency : IReturn<CustomerSalesOrdersSimple_GST_SGP_Currency_Response>
    {
        /// <summary>
        /// Nullable so the unpaged routes leave it unset instead of reading as page 0.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// Filled from the path on the SalesOrder route. On the other two GET routes ServiceStack
        /// can still bind it from the query string, because request DTO properties are matched by
        /// name.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
        /// <summary>
        /// Identifier fields are plain strings with no validation attributes in this class, so any
        /// text the caller sends is accepted at binding time.
        /// </summary>
        public string AcAccountDepartmentID { get; set; }
        public string AcAccountJobID { get; set; }
        public string AcCompanyID { get; set; }
        public string AcCurrencyID { get; set; }
        public string AcCustomerID { get; set; }
        public string AcLocationID { get; set; }
        public string AcSalesmanID { get; set; }
        public string AcTermID { get; set; }
        public string AccountNoDiscount { get; set; }
        public string AccountNoGST { get; set; }
        public string AccountNoTax { get; set; }
        public string AccountNoTrade { get; set; }
        public string ClosedByUser { get; set; }
        /// <summary>
        /// Dates come as separate nullable From and To bounds, so a caller can give just one end.
        /// For example, sending only ClosedDateFrom leaves ClosedDateTo null.
        /// </summary>
        public DateTime? ClosedDateFrom { get; set; }
        public DateTime? ClosedDateTo { get; set; }
        public string ClosedIsActive { get; set; }
        public string CountryID { get; set; }
        public string CreateBy { get; set; }
        public DateTime? CreateDateFrom { get; set; }
        public DateTime? CreateDateTo { get; set; }
        /// <summary>
        /// CurrencyRate has no From/To pair, unlike most amounts below, so it can only be given as
        /// a single value.
        /// </summary>
        public decimal? CurrencyRate { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public decimal? DocumentCentBalance { get; set; }
        public DateTime? DocumentDateFrom { get; set; }
        public DateTime? DocumentDateTo { get; set; }
        public decimal? DocumentDiscountAmount { get; set; }
        public string DocumentDiscountType { get; set; }
        /// <summary>
        /// Amount bounds use decimal? so money values bind without binary floating-point rounding
        /// and stay null when absent.
        /// </summary>
        public decimal? DocumentFinalAmountFrom { get; set; }
        public decimal? DocumentFinalAmountTo { get; set; }
        /// <summary>
        /// Some totals appear both as single values (WithGST/WithoutGST) and as From/To pairs. Each
        /// is a separate property, bound independently of the others.
        /// </summary>
        public decimal? DocumentItemDiscountAmountWithGST { get; set; }
        public decimal? DocumentItemDiscountAmountWithoutGST { get; set; }
        public decimal? DocumentItemDiscountAmountWithoutGSTFrom { get; set; }
        public decimal? DocumentItemDiscountAmountWithoutGSTTo { get; set; }
        public decimal? DocumentItemDiscountTotalFrom { get; set; }
        public decimal? DocumentItemDiscountTotalTo { get; set; }
        public decimal? DocumentItemGSTAmount { get; set; }
        public decimal? DocumentItemGSTAmountFrom { get; set; }
        public decimal? DocumentItemGSTAmountTo { get; set; }
        public decimal? DocumentItemGrossTotalFrom { get; set; }
        public decimal? DocumentItemGrossTotalTo { get; set; }
        public decimal? DocumentItemGrossTotalWithGST { get; set; }
        public decimal? DocumentItemGrossTotalWithoutGST { get; set; }
        public decimal? DocumentItemGrossTotalWithoutGSTFrom { get; set; }
        public decimal? DocumentItemGrossTotalWithoutGSTTo { get; set; }
        public decimal? DocumentItemLocalGSTAmount { get; set; }
        public decimal? DocumentItemTotalPriceFrom { get; set; }
        public decimal? DocumentItemTotalPriceTo { get; set; }
        public decimal? DocumentItemTotalPriceWithGST { get; set; }
        public decimal? DocumentItemTotalPriceWithoutGST { get; set; }
        public decimal? DocumentItemTotalPriceWithoutGSTFrom { get; set; }
        public decimal? DocumentItemTotalPriceWithoutGSTTo { get; set; }
        /// <summary>
        /// The Local-prefixed members form a parallel set of nullable values and ranges. Nothing in
        /// this class derives them from the non-Local members.
        /// </summary>
        public decimal? DocumentLocalCentBalance { get; set; }
        public decimal? DocumentLocalDiscountAmount { get; set; }
        public decimal? DocumentLocalFinalAmountFrom { get; set; }
        public decimal? DocumentLocalFinalAmountTo { get; set; }
        public decimal? DocumentLocalItemDiscountTotalFrom { get; set; }
        public decimal? DocumentLocalItemDiscountTotalTo { get; set; }
        public decimal? DocumentLocalItemDiscountTotalWithGST { get; set; }
        public decimal? DocumentLocalItemDiscountTotalWithoutGST { get; set; }
        public decimal? DocumentLocalItemDiscountTotalWithoutGSTFrom { get; set; }
        public decimal? DocumentLocalItemDiscountTotalWithoutGSTTo { get; set; }
        public decimal? DocumentLocalItemGrossTotalFrom { get; set; }
        public decimal? DocumentLocalItemGrossTotalTo { get; set; }
        public decimal? DocumentLocalItemGrossTotalWithGST { get; set; }
        public decimal? DocumentLocalItemGrossTotalWithoutGST { get; set; }
        public decimal? DocumentLocalItemGrossTotalWithoutGSTFrom { get; set; }
        public decimal? DocumentLocalItemGrossTotalWithoutGSTTo { get; set; }
        public decimal? DocumentLocalItemTotalPriceFrom { get; set; }
        public decimal? DocumentLocalItemTotalPriceTo { get; set; }
        public decimal? DocumentLocalItemTotalPriceWithoutGSTFrom { get; set; }
        public decimal? DocumentLocalItemTotalPriceWithoutGSTTo { get; set; }
        public decimal? DocumentLocalNetAmountFrom { get; set; }
        public decimal? DocumentLocalNetAmountTo { get; set; }
        public decimal? DocumentNetAmountFrom { get; set; }
        public decimal? DocumentNetAmountTo { get; set; }
        public string DocumentNote { get; set; }
        public string DocumentYourReference { get; set; }
        public string EditBy { get; set; }
        public DateTime? EditDateFrom { get; set; }
        public DateTime? EditDateTo { get; set; }
        public string ExportDeclarationNumber { get; set; }
        public string ExtraRemark1 { get; set; }
        public string ExtraRemark2 { get; set; }
        public string ExtraRemark3 { get; set; }
        public string ExtraRemark4 { get; set; }
        /// <summary>
        /// A second document-date range, separate from DocumentDateFrom/To above; both pairs can be
        /// supplied in one request.
        /// </summary>
        public DateTime? FromDocumentDateFrom { get; set; }
        public DateTime? FromDocumentDateTo { get; set; }
        /// <summary>
        /// Flag-like fields such as IsCancel and IsEnableGST are typed as string, not bool, so the
        /// caller's text is kept as sent instead of being parsed to true or false.
        /// </summary>
        public string IsCancel { get; set; }
        public string IsDepositTransaction { get; set; }
        public string IsEnableGST { get; set; }
        public string IsEnableSLT { get; set; }
        public string IsEnableSVT { get; set; }
        public string IsRoundCent { get; set; }
        public decimal? ItemGrossTotalWithoutGSTFrom { get; set; }
        public decimal? ItemGrossTotalWithoutGSTTo { get; set; }
        public decimal? ItemLocalGSTAmountFrom { get; set; }
        public decimal? ItemLocalGSTAmountTo { get; set; }
        public DateTime? LSTExemptionDateFrom { get; set; }
        public DateTime? LSTExemptionDateTo { get; set; }
        /// <summary>
        /// ReCalculate is a string flag, while its companion ReCalculateIncludeDate is a single
        /// DateTime? rather than a range.
        /// </summary>
        public string ReCalculate { get; set; }
        public DateTime? ReCalculateIncludeDate { get; set; }
        public string RefDocumentNo { get; set; }
        public string SSTExemptionCertNumber { get; set; }
        public string ShipToAddress1 { get; set; }
        public string ShipToAddress2 { get; set; }
        public string ShipToAddress3 { get; set; }
        public string ShipToAddress4 { get; set; }
        public string ShipToAttention { get; set; }
        public string ShipToContact1 { get; set; }
        public string ShipToContact2 { get; set; }
        public string ShipToFax { get; set; }
        public string ShipToPhone1 { get; set; }
        public string ShipToPhone2 { get; set; }
        public string ShipToRemark { get; set; }
        public string ShipToShipVia { get; set; }
        public string ShowCusItemCode { get; set; }
        public string ShowCusItemDescription { get; set; }
        /// <summary>
        /// Stamp and Page are the only int? properties on this request; Stamp stays null when not
        /// sent.
        /// </summary>
        public int? Stamp { get; set; }
        public string StatusFlag { get; set; }
        /// <summary>
        /// The request ends with two decimal From/To ranges, one for match amount and one for match
        /// quantity.
        /// </summary>
        public decimal? TotalMatchAmountFrom { get; set; }
        public decimal? TotalMatchAmountTo { get; set; }
        public decimal? TotalMatchQuantityFrom { get; set; }
        public decimal? TotalMatchQuantityTo { get; set; }
    }

    /// <summary>
    /// Implementing IHasResponseStatus lets ServiceStack place error details in ResponseStatus when
    /// the service throws, so failures still come back in this response shape.
    /// </summary>
    public class CustomerSalesOrdersSimple_GST_SGP_Currency_Response : IHasResponseStatus
    {
        /// <summary>
        /// SalesOrders starts empty, so a lookup with no matches yields an empty list, not null.
        /// </summary>
        public CustomerSalesOrdersSimple_GST_SGP_Currency_Response()
        {
            // Created up front so that a successful reply also carries a non-null ResponseStatus,
            // not only an error reply.
            ResponseStatus = new ServiceStack.ResponseStatus();
            SalesOrders = new List<CustomerSalesOrderSimple_GST_SGP_Currency>();
        }

        /// <summary>
        /// Uses the same order model as the create and re-create DTOs, so one type serves both
        /// reading and writing.
        /// </summary>
        public List<CustomerSalesOrderSimple_GST_SGP_Currency> SalesOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
        /// <summary>
        /// Has the same element type as SalesOrders, but the constructor does not create it, so it
        /// stays null unless something assigns it.
        /// </summary>
        public List<CustomerSalesOrderSimple_GST_SGP_Currency> CustomerSalesOrders { get; set; }
    }

    /// <summary>
    /// POST on the same path as the list GET, separated only by verb. Without IReturn, typed
    /// clients must state the response type.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple", "POST", Summary = "Create a record for Customer SalesOrder (GST/SGP)", Notes = "AcCusSalesOrderMID is a primary key")]
    public class CreateCustomerSalesOrderSimple_GST_SGP_Currency
    {
        /// <summary>
        /// This is the only member of the create request, so all order data travels inside this
        /// nested object in the POST body rather than as top-level fields.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }
    }

    /// <summary>
    /// Unlike the list response, it does not implement IHasResponseStatus, though it exposes a
    /// ResponseStatus property of the same type.
    /// </summary>
    public class CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response
    {
        /// <summary>
        /// Both members exist from construction, so an error response still has an order object and
        /// a status.
        /// </summary>
        public CreateCustomerSalesOrderSimple_GST_SGP_Currency_Response()
        {
            // The default order is an empty instance, so a non-null CustomerSalesOrder does not by
            // itself show that a record was saved.
            CustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Re-create takes the order to replace from the path, so the document number does not have to
    /// be repeated inside the body.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/Currency/simple/recreate/{AcCusSalesOrderMID}", "POST", Summary = "Re-Create Customer Sales Order (GST/SGP).", Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched).")]
    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Currency
    {
        /// <summary>
        /// Bound from the {AcCusSalesOrderMID} path segment, so it names the order being replaced
        /// separately from whatever the body contains.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
        /// <summary>
        /// The replacement order content is read from the request body.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }
    }

    /// <summary>
    /// Mirrors the create response member for member, so clients can read both replies the same
    /// way.
    /// </summary>
    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response
    {
        /// <summary>
        /// Both members exist from construction, so a rejected re-create still returns an order
        /// object alongside the status.
        /// </summary>
        public ReCreateCustomerSalesOrderSimple_GST_SGP_Currency_Response()
        {
            // Built with the model's parameterless constructor, so its fields hold only the
            // defaults that the model type gives them until the service fills them.
            CustomerSalesOrder = new CustomerSalesOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ServiceStack.ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP_Currency CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
