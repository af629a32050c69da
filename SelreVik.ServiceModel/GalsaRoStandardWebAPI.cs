// Grab GetPartnerAccessToken
[ServiceStack.Api("JallaFen Get Partner Access Token")]
[ServiceStack.Tag("JallaFen Module")]
[ServiceStack.Route("/JallaFen/oauth/token", "POST")]
public class JallaFenGetPartnerAccessToken : ServiceStack.IReturn<JallaFenOAuthTokenResponse>
{
    /// <summary>
    /// client_id and the other snake_case properties keep the OAuth 2.0 token-request parameter
    /// names, so they serialize under those exact keys without mapping attributes. These two types
    /// sit outside the SelreVik.ServiceModel namespace block, whose using directives don't reach
    /// them, which is why their attributes spell out ServiceStack in full.
    /// </summary>
    public string client_id { get; set; }
    public string client_secret { get; set; }
    public string grant_type { get; set; }
    /// <summary>
    /// scope is optional in an OAuth 2.0 token request, so it can stay null when the caller sends
    /// none.
    /// </summary>
    public string scope { get; set; }
}

/// <summary>
/// Typed result of the token route, with the three fields of an OAuth 2.0 token response. It has no
/// ResponseStatus member, unlike the module responses in the namespace below.
/// </summary>
public class JallaFenOAuthTokenResponse
{
    /// <summary>
    /// access_token is the bearer value itself, and token_type says how it is presented on later
    /// calls.
    /// </summary>
    public string access_token { get; set; }
    public string token_type { get; set; }
    /// <summary>
    /// expires_in counts seconds from issue, so a token is usable until the issue time plus this
    /// value. For example, 3600 gives one hour.
    /// </summary>
    public int expires_in { get; set; }
}

namespace SelreVik.ServiceModel
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using ServiceStack;
    using ServiceStack.DataAnnotations;
    using SelreVik.ServiceModel.Types;

    #region Account Module

    #region AccountDepartments

    /// <summary>
    /// Three GET routes share this DTO. ServiceStack fills Page or AcAccountDepartmentID from the
    /// path segment with the same name, and any other property from the query string, so the fields
    /// that are set are all that tells the routes apart. For example, GET
    /// /AccountDepartments/page/3 yields Page = 3 and AcAccountDepartmentID null.
    /// </summary>
    [Api("Account Department API")]
    [Tag("Accounting Module")]
    [Route("/AccountDepartments", "GET")]
    [Route("/AccountDepartments/page/{Page}", "GET", Summary = @"Get records by given a page number", Notes = @"Each page consists of 20 records")]
    [Route("/AccountDepartments/AcAccountDepartmentID/{AcAccountDepartmentID}", "GET", Summary = @"Get records for given ID", Notes = @"")]

    public class AccountDepartments : IReturn<AccountDepartmentsResponse>
    {
        /// <summary>
        /// Page stays null when omitted. The default of 1 in the description is not applied by this
        /// DTO.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        /// <summary>
        /// RecordsPerPage can be added as a query value on any of the three routes, as in
        /// /AccountDepartments/page/2?RecordsPerPage=50. The 20-record note on the route gives only
        /// the default.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        /// <summary>
        /// Held as a string, the ID path segment is taken as sent, leading zeros included.
        /// </summary>
        public string AcAccountDepartmentID { get; set; }
    }

    /// <summary>
    /// IHasResponseStatus makes ResponseStatus the member where ServiceStack reports an error for
    /// this response type, so callers read failures there rather than from the list.
    /// </summary>
    public class AccountDepartmentsResponse : IHasResponseStatus
    {
        /// <summary>
        /// The constructor sets every member, so a response with no matches serializes as an empty
        /// list with both counts at 0 rather than as nulls.
        /// </summary>
        public AccountDepartmentsResponse()
        {
            ResponseStatus = new ResponseStatus();
            AccountDepartments = new List<AcAccountDepartment>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        /// <summary>
        /// TotalRecords spans all pages, while TotalRecordsInPage counts only what
        /// AccountDepartments holds. For example, 45 rows at 20 per page give 45 and, on page 3, 5.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }

        [DataMember]
        public List<AcAccountDepartment> AccountDepartments { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion AccountDepartments

    #region AccountJobs

    /// <summary>
    /// AccountJobs follows AccountDepartments route for route, with AcAccountJobID as the lookup
    /// segment and AccountJobsResponse as its typed result.
    /// </summary>
    [Api("Account Job API")]
    [Tag("Accounting Module")]
    [Route("/AccountJobs", "GET")]
    [Route("/AccountJobs/page/{Page}", "GET", Summary = @"Get records by given a page number", Notes = @"Each page consists of 20 records")]
    [Route("/AccountJobs/AcAccountJobID/{AcAccountJobID}", "GET", Summary = @"Get records for given ID", Notes = @"")]

    public class AccountJobs : IReturn<AccountJobsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        public string AcAccountJobID { get; set; }
    }

    public class AccountJobsResponse : IHasResponseStatus
    {
        /// <summary>
        /// As with AccountDepartmentsResponse, the constructor starts with an empty AccountJobs
        /// list and zero counts, so nothing serializes as null.
        /// </summary>
        public AccountJobsResponse()
        {
            ResponseStatus = new ResponseStatus();
            AccountJobs = new List<AcAccountJob>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }

        [DataMember]
        public List<AcAccountJob> AccountJobs { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion AccountJobs

    #endregion Account Module

    #region Utility Module

    /// <summary>
    /// Only GET routes are declared here. The POST on the same /ALROVIKSalesRecons/simple path is
    /// bound to CreateALROVIKSalesReconSimple, so ServiceStack picks the DTO by HTTP verb.
    /// </summary>
    [Api("ALROVIK Sales Recon API")]
    [Tag("Utility Module")]
    [Route("/ALROVIKSalesRecons/simple", "GET")]
    [Route("/ALROVIKSalesRecons/simple/page/{Page}", "GET", Summary = @"Get records by given a page number", Notes = @"Each page consists of 20 records")]

    public class ALROVIKSalesReconsSimple : IReturn<ALROVIKSalesReconsSimpleResponse>
    {
        /// <summary>
        /// This request has no RecordsPerPage member, so the caller can't set a page size through
        /// it.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// No route has an {AcALROVIKSalesReconID} segment, so this ID can arrive only as a query
        /// value.
        /// </summary>
        public string AcALROVIKSalesReconID { get; set; }
    }

    /// <summary>
    /// Unlike the paged responses above, this one carries only the list and the status, with no
    /// total counts.
    /// </summary>
    public class ALROVIKSalesReconsSimpleResponse : IHasResponseStatus
    {
        public ALROVIKSalesReconsSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            ALROVIKSalesRecons = new List<ALROVIKSalesReconSimple>();
        }
        public List<ALROVIKSalesReconSimple> ALROVIKSalesRecons { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// This create DTO does not implement IReturn, so typed clients must name the response type
    /// themselves. ServiceStack pairs it with CreateALROVIKSalesReconSimpleResponse by the
    /// Response-suffix naming convention.
    /// </summary>
    [Api("ALROVIK Sales Recon API")]
    [Tag("Utility Module")]
    [Route("/ALROVIKSalesRecons/simple", Verbs = "POST", Summary = @"Create a record for ALROVIK Sales Recon", Notes = @"AcALROVIKSalesReconID is a primary key")]

    public class CreateALROVIKSalesReconSimple
    {
        /// <summary>
        /// The whole record travels nested under the ALROVIKSalesRecon key of the POST body.
        /// </summary>
        public ALROVIKSalesReconSimple ALROVIKSalesRecon { get; set; }
    }

    public class CreateALROVIKSalesReconSimpleResponse
    {
        public CreateALROVIKSalesReconSimpleResponse()
        {
            // The record is pre-created so a caller reading ALROVIKSalesRecon after a failure gets an
            // empty object, not null.
            ALROVIKSalesRecon = new ALROVIKSalesReconSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public ALROVIKSalesReconSimple ALROVIKSalesRecon { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion

    #region Common Module

    #region Enquiry

    /// <summary>
    /// The rate rows come back in CurrenciesAsAtDateRateResponse.Currencies as
    /// pfapi70100GetCurrencyAsAtDateRate items, paged the same way as the account listings.
    /// </summary>
    [Api("Currencies with as at date rate (Bank Buy and Bank Sell) API")]
    [Tag("Common Module - Enquiry")]
    [Route("/CurrenciesAsAtDateRate/CurrencyID/{AcCurrencyID}", "GET", Summary = @"Get currency as at date rate.", Notes = @"All currencies would be return with as at date rate if IsFilterByCurrencyID = N. Pass in AsAtDate to get the as at date currency rate.")]
    public class CurrenciesAsAtDateRate : IReturn<CurrenciesAsAtDateRateResponse>
    {
        [ApiMember]
        [ApiMember(Description = "Currency ID")]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// IsFilterByCurrencyID is a Y/N string, not a bool, so any other text also binds
        /// unchanged.
        /// </summary>
        [ApiMember]
        [ApiMember(Description = "Is Filter by Currency ID (Y/N). Default to Y. If N, system will return all currencies ID as at date rate. If Y, system will return given currency ID as at date rate.")]
        public string IsFilterByCurrencyID { get; set; }

        /// <summary>
        /// Because AsAtDate is a non-nullable DateTime, an omitted value binds as
        /// DateTime.MinValue, not null.
        /// </summary>
        [ApiMember(Description = "As At Date. YYYY-MM-DD. System will use today's date if without provide value.")]
        public DateTime AsAtDate { get; set; }

        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    public class CurrenciesAsAtDateRateResponse : IHasResponseStatus
    {
        /// <summary>
        /// The constructor sets every member, so an empty result serializes as an empty Currencies
        /// list with counts of 0.
        /// </summary>
        public CurrenciesAsAtDateRateResponse()
        {
            ResponseStatus = new ResponseStatus();
            Currencies = new List<pfapi70100GetCurrencyAsAtDateRate>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }

        [DataMember]
        public List<pfapi70100GetCurrencyAsAtDateRate> Currencies { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

    }

    #endregion

    #endregion

    #region Customer Module

    #region Transaction

    /// <summary>
    /// Four GET routes share one DTO. The EditDate route binds both yyyy-MM-dd path segments into
    /// fromEditDate and toEditDate and leaves Page and AcCusDebitNoteMID null, while the DebitNote
    /// route sets only AcCusDebitNoteMID.
    /// </summary>
    [Api("Customer Debit Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerDebitNotes/simple", "GET")]
    [Route("/CustomerDebitNotes/simple/page/{Page}", "GET", Summary = @"Get records by given a page number", Notes = @"Each page consists of 20 records")]
    [Route("/CustomerDebitNotes/simple/DebitNote/{AcCusDebitNoteMID}", "GET", Summary = @"Get a record by given a Document Number", Notes = @"Header and Detail record would be return if found.")]
    [Route("/CustomerDebitNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = @"Get records by given Edit Date range", Notes = @"Date format yyyy-MM-dd ")]

    public class CustomerDebitNotesSimple : IReturn<CustomerDebitNotesSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcCusDebitNoteMID { get; set; }
        /// <summary>
        /// Both edit dates are nullable, so routes without a date range leave them null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? fromEditDate { get; set; }
        public DateTime? toEditDate { get; set; }
    }

    /// <summary>
    /// DebitNotes uses CustomerDebitNoteSimple, the same type the create DTO posts, and the
    /// response has no paging totals.
    /// </summary>
    public class CustomerDebitNotesSimpleResponse : IHasResponseStatus
    {
        public CustomerDebitNotesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            DebitNotes = new List<CustomerDebitNoteSimple>();
        }
        public List<CustomerDebitNoteSimple> DebitNotes { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Like the sales recon create DTO, this POST shares its path with the GET routes and has no
    /// IReturn marker. It pairs with CreateCustomerDebitNoteSimpleResponse by name.
    /// </summary>
    [Api("Customer Debit Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerDebitNotes/simple", Verbs = "POST", Summary = @"Create a record for Customer Debit Note", Notes = @"AcCusDebitNoteMID is a primary key")]

    public class CreateCustomerDebitNoteSimple
    {
        /// <summary>
        /// AcCusDebitNoteMID inside this object is the primary key named in the route note. The
        /// same property name is the lookup segment of the DebitNote GET route.
        /// </summary>
        public CustomerDebitNoteSimple CustomerDebitNote { get; set; }
    }

    public class CreateCustomerDebitNoteSimpleResponse
    {
        /// <summary>
        /// The constructor fills both members before any handler runs, so the serialized response
        /// has a CustomerDebitNote object and a ResponseStatus unless they are replaced with null.
        /// </summary>
        public CreateCustomerDebitNoteSimpleResponse()
        {
            CustomerDebitNote = new CustomerDebitNoteSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerDebitNoteSimple CustomerDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion Transaction

    #region Enquiry

    /// <summary>
    /// The single route takes AcCustomerID from the path. The request has no paging fields and the
    /// response has no totals.
    /// </summary>
    [Api("Customer Purchase History API")]
    [Tag("Customer Module - Enquiry")]
    [Route("/Customers/PurchaseHistoryPOS/{AcCustomerID}", "GET", Summary = "Get purchase history records for a given Customer ID", Notes = "Purchase history included all databases (if configured any) Cash Sales")]
    public class CustomerPurchasesHistoryPOS : IReturn<CustomerPurchasesHistoryPOSResponse>
    {
        public string AcCustomerID { get; set; }
    }

    public class CustomerPurchasesHistoryPOSResponse : IHasResponseStatus
    {
        public CustomerPurchasesHistoryPOSResponse()
        {
            ResponseStatus = new ResponseStatus();
            CustomerPurchaseHistoryPOS = new List<CustomerPurchaseHistoryPOS>();
        }

        [DataMember]
        public List<CustomerPurchaseHistoryPOS> CustomerPurchaseHistoryPOS { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion Enquiry

    #region Listing

    /// <summary>
    /// The route has no path variables, so every field, the required AcCustomerID included, comes
    /// from the query string, as in
    /// /CustomerSalesOrderOutstandingListing?AcCustomerID=...&amp;Page=2.
    /// </summary>
    [Api("Customer Sales Order Outstanding Listing")]
    [Tag("Customer Module - Enquiry")]
    [Route("/CustomerSalesOrderOutstandingListing", "GET", Summary = @"Get all outstanding Sales Order documents for the given customer", Notes = @"All outstanding Sales Order documents would be return if found.")]
    public class CustomerSalesOrderOutstandingListing : IReturn<CustomerSalesOrderOutstandingListingResponse>
    {
        /// <summary>
        /// IsRequired only marks the field in the API metadata. The attribute does no validation,
        /// so a request without AcCustomerID still binds, with the value null.
        /// </summary>
        [ApiMember(Description = "Customer ID.", IsRequired = true)]
        public string AcCustomerID { get; set; }

        /// <summary>
        /// DateFrom and DateTo are nullable, so either bound can be omitted and stays null.
        /// </summary>
        [ApiMember(Description = "Document Date From")]
        public DateTime? DateFrom { get; set; }

        [ApiMember(Description = "Document Date To")]
        public DateTime? DateTo { get; set; }

        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    public class CustomerSalesOrderOutstandingListingResponse : IHasResponseStatus
    {
        /// <summary>
        /// The constructor sets every member, so a customer with nothing outstanding gets an empty
        /// list and zero counts rather than nulls.
        /// </summary>
        public CustomerSalesOrderOutstandingListingResponse()
        {
            ResponseStatus = new ResponseStatus();
            CustomerSalesOrderOutstandingListing = new List<pfapi71660GetCustomerSalesOrderOutstandingListing>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }

        [DataMember]
        public List<pfapi71660GetCustomerSalesOrderOutstandingListing> CustomerSalesOrderOutstandingListing { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion Listing

    #endregion Customer Module

    #region JallaFen Module   

    // Grab GetUpdateOrderStatus
    [Api("Grab Update Order Status Webhook")]
    [Tag("JallaFen Module")]
    [Route("/JallaFen/order/state", "PUT")]
    public class JallaFenPushOrderState : IReturn<UpdateOrderStatusResponse>
    {
        /// <summary>
        /// This is the body of a PUT to /JallaFen/order/state. The camelCase property names are the
        /// JSON keys bound from the request body.
        /// </summary>
        public string merchantID { get; set; }
        public string orderID { get; set; }
        public string state { get; set; }
        /// <summary>
        /// driverETA is nullable, so a state update sent without an ETA binds as null instead of 0.
        /// </summary>
        public int? driverETA { get; set; }
        public string code { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// UpdateOrderStatusResponse has its own status and message strings and no ResponseStatus
    /// member, so it does not use the IHasResponseStatus error channel of the module responses.
    /// </summary>
    public class UpdateOrderStatusResponse
    {
        public string orderID { get; set; }
        public string status { get; set; }
        public string message { get; set; }
    }

    // Grab GetSubmitOrder
    [Api("Grab Submit Order Webhook")]
    [Tag("JallaFen Module")]
    [Route("/JallaFen/orders", "POST")]
    public class JallaFenOrder : IReturn<SubmitOrderResponse>
    {
        /// <summary>
        /// JallaFenOrder is the POST body for /JallaFen/orders. Nested objects bind from nested
        /// JSON, and any object or list left out of the body stays null, so code that reads items,
        /// campaigns, promos, price, dineIn or receiver must check for null first.
        /// </summary>
        public string orderID { get; set; }
        public string shortOrderNumber { get; set; }
        public string merchantID { get; set; }
        public string partnerMerchantID { get; set; }
        public string paymentType { get; set; }
        /// <summary>
        /// cutlery is a bool here, but the Cutlery column of AcJallaFenOrderM is a string, so
        /// storing it needs a conversion. isMexEditOrder and allowChange go to string columns in
        /// the same way.
        /// </summary>
        public bool cutlery { get; set; }
        /// <summary>
        /// All four times arrive as strings and must be parsed into the DateTime columns of
        /// AcJallaFenOrderM. OrderTime is the only non-nullable one there, so a missing or
        /// unparsable orderTime has no null to fall back to.
        /// </summary>
        public string orderTime { get; set; }
        public string submitTime { get; set; }
        public string completeTime { get; set; }
        public string scheduledTime { get; set; }
        public string orderState { get; set; }
        /// <summary>
        /// Currency here is the nested JallaFenOrder.Currency class, not any other Currency type.
        /// Code outside this class must qualify the name.
        /// </summary>
        public Currency currency { get; set; }
        /// <summary>
        /// featureFlags lines up with the three FeatureFlag columns of the header row.
        /// </summary>
        public FeatureFlags featureFlags { get; set; }
        /// <summary>
        /// Each OrderItem lines up with an AcJallaFenOrderItem row, and each of its modifiers with
        /// an AcJallaFenOrderItemModifier row.
        /// </summary>
        public List<OrderItem> items { get; set; }
        public List<Campaign> campaigns { get; set; }
        public List<Promo> promos { get; set; }
        public Price price { get; set; }
        public DineIn dineIn { get; set; }
        public Receiver receiver { get; set; }
        public OrderReadyEstimation orderReadyEstimation { get; set; }
        public string membershipID { get; set; }

        #region Submit Order Webhook Nested Classes
        /// <summary>
        /// The three values line up with CurrencyCode, CurrencySymbol and CurrencyExponent on the
        /// header row.
        /// </summary>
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
            /// <summary>
            /// quantity is an int, matching Quantity on the item row. price and tax are decimal, so
            /// amounts keep exact decimal digits.
            /// </summary>
            public int quantity { get; set; }
            public decimal price { get; set; }
            public decimal tax { get; set; }
            public string specifications { get; set; }
            /// <summary>
            /// Modifiers are nested under their item, so once flattened into rows each modifier
            /// must carry its item's AcJallaFenOrderItemId to keep that link.
            /// </summary>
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
            /// <summary>
            /// usageCount, mexFundedRatio and deductedAmount are non-nullable here, so a campaign
            /// without them binds as 0, while the matching JallaFenOrderCampaign columns can also
            /// hold null.
            /// </summary>
            public int usageCount { get; set; }
            public decimal mexFundedRatio { get; set; }
            public decimal deductedAmount { get; set; }
            public string deductedPart { get; set; }
            /// <summary>
            /// appliedItemIDs is a list, but the AppliedItemIDsArray column is one string, so the
            /// IDs must be combined into a single value before they are stored.
            /// </summary>
            public List<string> appliedItemIDs { get; set; }
            /// <summary>
            /// This is null when the campaign gives no free item. The FreeItem columns of
            /// JallaFenOrderCampaign are nullable to allow for that.
            /// </summary>
            public OrderFreeItem freeItem { get; set; }

            /// <summary>
            /// The four fields line up with the FreeItemid, FreeItemname, FreeItemquantity and
            /// FreeItemprice columns of the campaign row.
            /// </summary>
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
        /// The eight decimals line up one to one with Subtotal through EaterPayment on the header
        /// row.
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

        /// <summary>
        /// tableID and eaterCount line up with DineInTableId and DineInEaterCount on the header
        /// row.
        /// </summary>
        public class DineIn
        {
            public string tableID { get; set; }
            public int eaterCount { get; set; }
        }

        public class Receiver
        {
            public string name { get; set; }
            /// <summary>
            /// This is held as a string here, as in the ReceiverPhones column, so leading zeros and
            /// plus signs are kept.
            /// </summary>
            public string phones { get; set; }
            public ReceiverAddresses address { get; set; }
        }

        /// <summary>
        /// These fields flatten into the Receiver columns of the header row. The street text is at
        /// receiver.address.address, one level below the receiver's own name and phones.
        /// </summary>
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

        /// <summary>
        /// latitude and longitude are doubles here, but ReceiverLatitude and ReceiverLongitude are
        /// strings, so the conversion to text decides the precision that is stored.
        /// </summary>
        public class Coordinates
        {
            public double latitude { get; set; }
            public double longitude { get; set; }
        }

        /// <summary>
        /// The three time strings must be parsed, like the order times, into the nullable
        /// EstimatedOrderReadyTime, MaxOrderReadyTime and NewOrderReadyTime columns, while
        /// allowChange goes to the string AllowChange column.
        /// </summary>
        public class OrderReadyEstimation
        {
            public bool allowChange { get; set; }
            public string estimatedOrderReadyTime { get; set; }
            public string maxOrderReadyTime { get; set; }
            public string newOrderReadyTime { get; set; }
        }
        #endregion 
    }

    /// <summary>
    /// Has the same three string members as UpdateOrderStatusResponse and likewise no
    /// ResponseStatus.
    /// </summary>
    public class SubmitOrderResponse
    {
        public string orderID { get; set; }
        public string status { get; set; }
        public string message { get; set; }
    }

    #region Data Class

    /// <summary>
    /// Alias gives the OrmLite table name. Here it matches the class name, while the item, modifier
    /// and campaign classes below use aliases that differ from their class names, so queries on
    /// them go to the Ac-prefixed tables.
    /// </summary>
    [Alias("AcJallaFenOrderM")]
    public class AcJallaFenOrderM
    {
        #region Header

        /// <summary>
        /// AcJallaFenOrderMId is the header key held by the item, modifier and campaign rows.
        /// OrderId matches the request's orderID.
        /// </summary>
        public string AcJallaFenOrderMId { get; set; }
        public string OrderId { get; set; }
        public string ShortOrderNumber { get; set; }
        public string MerchantID { get; set; }
        public string PartnerMerchantID { get; set; }
        public string PaymentType { get; set; }
        public string OrderStatus { get; set; }
        public string GrabOrderState { get; set; }
        public string Cutlery { get; set; }
        public DateTime OrderTime { get; set; }
        public DateTime? SubmitTime { get; set; }
        public DateTime? CompleteTime { get; set; }
        public DateTime? ScheduledTime { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencySymbol { get; set; }
        public int CurrencyExponent { get; set; }
        public string FeatureFlagOrderAcceptType { get; set; }
        public string FeatureFlagOrderType { get; set; }
        public string FeatureFlagIsMexEditOrder { get; set; }
        public decimal Subtotal { get; set; }
        public decimal Tax { get; set; }
        public decimal MerchantChargeFee { get; set; }
        public decimal GrabFundPromo { get; set; }
        public decimal MerchantFundPromo { get; set; }
        public decimal BasketPromo { get; set; }
        public decimal DeliveryFee { get; set; }
        public decimal EaterPayment { get; set; }
        public string DineInTableId { get; set; }
        public int DineInEaterCount { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverPhones { get; set; }
        public string ReceiverAddress { get; set; }
        public string ReceiverPostcode { get; set; }
        public string ReceiverLatitude { get; set; }
        public string ReceiverLongitude { get; set; }
        public string ReceiverUnitNumber { get; set; }
        public string ReceiverDeliveryInstruction { get; set; }
        public string ReceiverPoiSource { get; set; }
        public string ReceiverPoiID { get; set; }
        public string AllowChange { get; set; }
        public DateTime? EstimatedOrderReadyTime { get; set; }
        public DateTime? MaxOrderReadyTime { get; set; }
        public DateTime? NewOrderReadyTime { get; set; }
        public string MembershipID { get; set; }
        public string Message { get; set; }
        public string JsonRequest { get; set; }
        public DateTime? CreateDate { get; set; }
        public string CreateBy { get; set; }
        public DateTime? EditDate { get; set; }
        public string EditBy { get; set; }
        public int? Stamp { get; set; }

        #endregion Header
    }

    [Alias("AcJallaFenOrderItem")]
    public class JallaFenOrderItem
    {
        #region Header

        public string AcJallaFenOrderItemId { get; set; }
        /// <summary>
        /// This links each item row to its AcJallaFenOrderMId header. OrderId repeats the external
        /// order key for lookup without a join.
        /// </summary>
        public string AcJallaFenOrderMId { get; set; }
        public string OrderId { get; set; }
        public string AcJallaFenItemID { get; set; }
        public string JallaFenItemID { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
        public int Quantity { get; set; }
        public int OriQuantity { get; set; }
        public int ItemNo { get; set; }
        public decimal Price { get; set; }
        public decimal Tax { get; set; }
        public string Specifications { get; set; }

        #endregion Header
    }

    /// <summary>
    /// The row is stored in AcJallaFenOrderItemModifier, not in a table named after the class.
    /// </summary>
    [Alias("AcJallaFenOrderItemModifier")]
    public class JallaFenOrderItemModifier
    {
        #region Header

        public string AcJallaFenOrderItemModifierId { get; set; }
        /// <summary>
        /// Each modifier row holds both its item key and its header key, so it can be fetched by
        /// either one without going through the other table.
        /// </summary>
        public string AcJallaFenOrderItemId { get; set; }
        public string AcJallaFenOrderMId { get; set; }
        public int ItemNo { get; set; }
        public string OrderId { get; set; }
        public string AcJallaFenModifierItemId { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal Tax { get; set; }

        #endregion Header
    }

    /// <summary>
    /// One row per campaign in the request. It is keyed to its header by AcJallaFenOrderMId and
    /// stored in AcJallaFenOrderCampaign.
    /// </summary>
    [Alias("AcJallaFenOrderCampaign")]
    public class JallaFenOrderCampaign
    {
        #region Header

        public string AcJallaFenOrderCampaignId { get; set; }
        public string AcJallaFenOrderMId { get; set; }
        public string OrderId { get; set; }
        public string CampaignId { get; set; }
        public string CampaignName { get; set; }
        public string CampaignNameForMex { get; set; }
        public string CampaignLevel { get; set; }
        public string CampaignType { get; set; }
        public int? UsageCount { get; set; }
        public decimal? MexFundedRatio { get; set; }
        public decimal? DeductedAmount { get; set; }
        public string DeductedPart { get; set; }
        public string AppliedItemIDsArray { get; set; }
        public string FreeItemid { get; set; }
        public string FreeItemname { get; set; }
        public int? FreeItemquantity { get; set; }
        public decimal? FreeItemprice { get; set; }

        #endregion Header
    }

    #endregion Data Class

    #endregion JallaFen Module

}
