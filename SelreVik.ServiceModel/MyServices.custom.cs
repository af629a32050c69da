/*
 * ServiceStack request and response DTOs for customer sales orders, customer lookups, an external
 * stock-availability request, a greeting endpoint, POS menus and modifier groups, and promotion
 * price lookups. Route attributes bind URL path segments to same-named request properties, and
 * IReturn<T> ties each request to the response type typed clients expect. Most response
 * constructors create their lists and nested objects up front, so service code can fill or append
 * to them without null checks. The stock-availability response is filled through a small builder
 * that writes result codes into a header created by the response constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.DataAnnotations;
using SelreVik.ServiceModel.Types;

#region Customer Sales Order
//GST
namespace SelreVik.ServiceModel
{

    #region Customer Sales Order (GST SGP)
    /// <summary>
    /// Returned after creating a GST/SGP simple sales order; the constructor pre-creates both
    /// members so the property is non-null even when a service only fills ResponseStatus on error.
    /// </summary>
    public class CreateCustomerSalesOrderSimple_GST_SGP_Response
    {
        public CreateCustomerSalesOrderSimple_GST_SGP_Response()
        {
            CustomerSalesOrder = new Types.CustomerSalesOrderSimple_GST_SGP();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; } //Where Exceptions get auto-serialized
    }
    #endregion

    #region Customer Sales Order (GST SGP) Re-Create
    

    /// <summary>
    /// Same shape as the create response, used for the re-create endpoint; the constructor
    /// pre-creates the order and status objects for the same reason.
    /// </summary>
    public class ReCreateCustomerSalesOrderSimple_GST_SGP_Response
    {
        public ReCreateCustomerSalesOrderSimple_GST_SGP_Response()
        {
            CustomerSalesOrder = new Types.CustomerSalesOrderSimple_GST_SGP();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSalesOrderSimple_GST_SGP CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; } //Where Exceptions get auto-serialized
    }

    /// <summary>
    /// Request to rebuild an existing sales order; no IReturn is declared here, so this class does
    /// not link the request to a response type.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/simple/recreate/{AcCusSalesOrderMID}", "POST", Summary = "Re-Create Customer Sales Order (GST/SGP).", Notes = "AcCusSalesOrderMID is a document number. Request would be rejected if the sales order being processed (matched).")]
    public class ReCreateCustomerSalesOrderSimple_GST_SGP
    {
        /// <summary>
        /// Filled from the {AcCusSalesOrderMID} path segment of the POST route.
        /// </summary>
        public String AcCusSalesOrderMID { get; set; }
        /// <summary>
        /// Not part of the route, so it arrives in the POST body.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP CustomerSalesOrder { get; set; }
    }
    #endregion
}
#endregion

#region Customer List
namespace SelreVik.ServiceModel
{
    //Customer
    [Api("Customers API")]
    [Tag("Customer Module")]
    [Route("/Customers/simple", "GET")]
    [Route("/Customers/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Customers/simple/EditDate/{EditDate}", "GET")]
    [Route("/Customers/simple/CustomerID/{AcCustomerID}", "GET")]
    [Route("/Customers/simple/MobileNo/{MobileNo}", "GET")]
    public class CustomersSimple : IReturn<CustomersSimpleResponse>
    {
        /// <summary>
        /// Each route binds at most one of these four properties from its path; properties not in
        /// the matched route stay null unless sent another way, e.g. in the query string.
        /// </summary>
        public int? Page { get; set; }
        public DateTime? EditDate { get; set; }
        public String AcCustomerID { get; set; }
        public String MobileNo { get; set; }
    }

    /// <summary>
    /// With [DataContract] on the class, serialization is limited to the members marked
    /// [DataMember].
    /// </summary>
    [DataContract]
    public class CustomersSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starts with an empty customer list, so a lookup with no matches returns an empty list
        /// rather than null.
        /// </summary>
        public CustomersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            Customers = new List<AcCustomerSimple>();
        }

        [DataMember]
        public List<AcCustomerSimple> Customers { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; } //Where Exceptions get auto-serialized
    }
}

namespace SelreVik.ServiceModel
{

    public class CreateCustomerSimpleResponse
    {
        public CreateCustomerSimpleResponse()
        {
            Customer = new CustomerSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerSimple Customer { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; } //Where Exceptions get auto-serialized
    }
}
#endregion

#region Customer UD Groups
namespace SelreVik.ServiceModel
{
}
#endregion

#region Customer UD Groups Create
namespace SelreVik.ServiceModel
{
}
#endregion

#region Quavilor OMS - Request Available Stock API
namespace SelreVik.ServiceModel
{
    /// <summary>
    /// The route names no verb, so ServiceStack matches it for any HTTP method; the payload nests a
    /// common header, a request header and an item array under available_req.
    /// </summary>
    [Api("Quavilor OMS Request Available Stock API")]
    [Route("/V2/QuavilorOMSReqAvaiStock")]
    public class QuavilorOMSReqAvaiStockV2 : IReturn<QuavilorOMSReqAvaiStockV2Response>
    {
        public class Available_Req
        {
            public Common_Header common_header { get; set; }
            public Available_Req_Header available_req_header { get; set; }
            public Available_Req_Items available_req_items { get; set; }
        }

        public class Common_Header
        {
            public string message_id { get; set; }
            public string send_system { get; set; }
            public string send_date { get; set; }
            public string send_time { get; set; }
            public string in_company { get; set; }
            public string send_code { get; set; }
        }

        public class Available_Req_Header
        {
            public string confirm_flag { get; set; }
            public string online_store_id { get; set; }
            public string po_no { get; set; }
        }

        public class Available_Req_Items
        {
            /// <summary>
            /// An array that is null when the caller sends no items; nothing here creates it.
            /// </summary>
            public Available_Req_Item[] available_req_item { get; set; }
        }

        public class Available_Req_Item
        {
            public string plant { get; set; }
            public string storage_location { get; set; }
            public string model_code { get; set; }
            /// <summary>
            /// The quantity is kept as text, and nothing in this class parses or checks it.
            /// </summary>
            public string request_quantity { get; set; }
        }

        public Available_Req available_req { get; set; }
    }

    /// <summary>
    /// Mirrors the request nesting under available_res; IsSuccess is a separate flag beside the
    /// header's result_code.
    /// </summary>
    public class QuavilorOMSReqAvaiStockV2Response : IHasResponseStatus
    {
        public QuavilorOMSReqAvaiStockV2Response()
        {
            // Only the header is created, with empty strings for its three fields, so readers get
            // "" rather than null; available_res_items and ResponseStatus are left null.
            available_res = new Available_Res()
            {
                available_res_header = new Available_Res_Header()
                {
                    reservation_no = string.Empty,
                    result_code = string.Empty,
                    result_message = string.Empty
                }
            };                
        }
        public class Available_Res
        {
            public Available_Res_Header available_res_header { get; set; }
            public Available_Res_Items available_res_items { get; set; }
        }

        public class Available_Res_Header
        {
            public string result_message { get; set; }
            public string reservation_no { get; set; }
            public string result_code { get; set; }
        }

        public class Available_Res_Items
        {
            public Available_Res_Item[] available_res_item { get; set; }
        }

        /// <summary>
        /// Holds the same four fields as the request item, so service code can echo items back
        /// field by field.
        /// </summary>
        public class Available_Res_Item
        {
            public string plant { get; set; }
            public string storage_location { get; set; }
            public string model_code { get; set; }
            public string request_quantity { get; set; }
        }

        public Available_Res available_res { get; set; }
        /// <summary>
        /// False on a new response; in this file only SetReserveSuccessCode sets it to true.
        /// </summary>
        public bool IsSuccess { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Fluent builder: each Set method writes into one held response and returns the builder, so
    /// calls can be chained, and Build hands back that same object, not a copy.
    /// </summary>
    public class QuavilorOMSReqAvaiStockV2Response_Builder
    {
        /// <summary>
        /// Written to result_code on success, e.g. SetReserveSuccessCode("R1") leaves result_code
        /// "00", result_message "Reservation OK" and reservation_no "R1".
        /// </summary>
        private const string RESULTCODE_SUCCESS = "00";
        /// <summary>
        /// The field initializer's response already has available_res and its header, which the Set
        /// methods write through.
        /// </summary>
        private QuavilorOMSReqAvaiStockV2Response _V2Response = new QuavilorOMSReqAvaiStockV2Response();

        public QuavilorOMSReqAvaiStockV2Response_Builder()
        {
        }

        /// <summary>
        /// The field initializer's instance is replaced by the passed response. The caller must
        /// pass a non-null response whose available_res and available_res_header are non-null, or
        /// the Set methods throw NullReferenceException.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response_Builder(QuavilorOMSReqAvaiStockV2Response v2Response) : this()
        {
            _V2Response = v2Response;
        }

        /// <summary>
        /// Writes only the code and message; reservation_no and IsSuccess keep their current
        /// values, so on a fresh response IsSuccess stays false.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response_Builder SetErrorResultCodeMessage(string result_code, string result_message, 
            QuavilorOMSReqAvaiStockV2Response.Available_Res_Items ResponseItems = null)
        {
            _V2Response.available_res.available_res_header.result_code = result_code;
            _V2Response.available_res.available_res_header.result_message = result_message;
            // Passing null keeps any items already set rather than clearing them.
            if (ResponseItems != null) { _V2Response.available_res.available_res_items = ResponseItems; }

            return this;
        }

        /// <summary>
        /// Sets the fixed success code and message, records the reservation number, and marks the
        /// response successful.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response_Builder SetReserveSuccessCode(string reservation_no, 
            QuavilorOMSReqAvaiStockV2Response.Available_Res_Items ResponseItems = null)
        {
            _V2Response.available_res.available_res_header.result_code = RESULTCODE_SUCCESS;
            _V2Response.available_res.available_res_header.result_message = "Reservation OK";
            _V2Response.available_res.available_res_header.reservation_no = reservation_no;
            // Same rule as the error path: null leaves existing items untouched.
            if (ResponseItems != null)
            {
                _V2Response.available_res.available_res_items = ResponseItems;
            }
            _V2Response.IsSuccess = true;

            return this;
        }

        /// <summary>
        /// Returns the same instance held by the builder, so later Set calls on this builder also
        /// change a response already built.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response Build()
        {
            return _V2Response;
        }
    }
}
#endregion

#region Hello World
namespace SelreVik.ServiceModel
{
    //Hello World
    [Tag("Utility Module")]
    [Route("/hello/{Name}")]
    public class Hello : IReturn<HelloResponse>
    {
        /// <summary>
        /// Bound from the {Name} path segment; the route names no verb, so any HTTP method matches.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Has no ResponseStatus property, unlike the other responses here.
    /// </summary>
    public class HelloResponse
    {
        public string Result { get; set; }
    }

}
#endregion

#region Location
namespace SelreVik.ServiceModel
{
}
#endregion

#region Member Ethnic
namespace SelreVik.ServiceModel
{
}
#endregion

#region Member Ethnic Create
namespace SelreVik.ServiceModel
{
}
#endregion

#region Member Income
namespace SelreVik.ServiceModel
{
}
#endregion

#region Member Income Create
namespace SelreVik.ServiceModel
{
}
#endregion

#region Member Occupation
namespace SelreVik.ServiceModel
{
}
#endregion

#region Member Occupation Create
namespace SelreVik.ServiceModel
{
}
#endregion

#region POS Menu
namespace SelreVik.ServiceModel
{

    /// <summary>
    /// The constructor starts with an empty list and both counts at zero; the zero assignments
    /// repeat the int defaults.
    /// </summary>
    public class POSMenusResponse : IHasResponseStatus
    {
        public POSMenusResponse()
        {
            ResponseStatus = new ResponseStatus();
            POSMenus = new List<POSMenu>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;

        }

        [DataMember]
        public List<POSMenu> POSMenus { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; } //Where Exceptions get auto-serialized

        /// <summary>
        /// Counts every match across all pages, while TotalRecordsInPage counts only this page. For
        /// example, 45 matches with 5 on the last page gives 45 and 5 when that page is returned.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
#endregion

#region POS Modifier Group
namespace SelreVik.ServiceModel
{

    /// <summary>
    /// Same paging shape as POSMenusResponse, holding modifier groups instead of menus.
    /// </summary>
    public class POSModifierGroupsResponse : IHasResponseStatus
    {
        public POSModifierGroupsResponse()
        {
            ResponseStatus = new ResponseStatus();
            POSModifierGroups = new List<POSModifierGroup>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;

        }

        [DataMember]
        public List<POSModifierGroup> POSModifierGroups { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; } //Where Exceptions get auto-serialized

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
#endregion

#region PF365 Promotion
namespace SelreVik.ServiceModel
{
    //Select Stock in Promotion Campaign Plan by Location, StockID, StockUOMID
    [Api("Promotion API")]
    [Tag("Promotion Module")]
    [Route("/Promotion/MemberGroup/{AcLocationID}/{AcStockID}/{AcStockUOMID}", "GET", Summary = "Get Member Group Stock Promotion Price by given Location, StockID, Stock UOM ID")]
    public class PromotionMemberGroupPlanStockByLocation : IReturn<PromotionMemberGroupPlanStockByLocationResponse>
    {
        /// <summary>
        /// All three values come from the GET route's path segments.
        /// </summary>
        public String AcLocationID { get; set; }
        public String AcStockID { get; set; }
        public String AcStockUOMID { get; set; }
    }

    /// <summary>
    /// The list starts empty, so a lookup with no promotion match returns an empty list.
    /// </summary>
    public class PromotionMemberGroupPlanStockByLocationResponse : IHasResponseStatus
    {
        public PromotionMemberGroupPlanStockByLocationResponse()
        {
            ResponseStatus = new ResponseStatus();
            PromotionMemberGroupPlanStockByLocation = new List<pfapi70030GetPromotionMemberGroupPlanStockByLocation>();
        }

        [DataMember]
        public List<pfapi70030GetPromotionMemberGroupPlanStockByLocation> PromotionMemberGroupPlanStockByLocation { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; } //Where Exceptions get auto-serialized
    }

    //Select Stock in Promotion Campaign Plan by Location, StockID, StockUOMID
    [Api("Promotion API")]
    [Tag("Promotion Module")]
    [Route("/Promotion/Stock/{AcLocationID}/{AcStockID}/{AcStockUOMID}", "GET", Summary = "Get Stock Promotion Price by given Location, StockID, Stock UOM ID")]
    [Route("/Promotion/Stock/StockArticleNo/{AcLocationID}/{StockArticleNo}", "GET", Summary = "Get Stock Promotion Price by given Location, Stock Article Number")]
    public class PromotionPlanStockByLocation : IReturn<PromotionPlanStockByLocationResponse>
    {
        /// <summary>
        /// The two routes fill different properties: the first binds AcStockID and AcStockUOMID,
        /// the second binds StockArticleNo. Both bind AcLocationID, and the properties not in the
        /// matched route stay null.
        /// </summary>
        public String AcLocationID { get; set; }
        public String AcStockID { get; set; }
        public String AcStockUOMID { get; set; }
        public String StockArticleNo { get; set; }
    }

    /// <summary>
    /// The list starts empty, as with the member group response.
    /// </summary>
    public class PromotionPlanStockByLocationResponse : IHasResponseStatus
    {
        public PromotionPlanStockByLocationResponse()
        {
            ResponseStatus = new ResponseStatus();
            PromotionPlanStockByLocation = new List<pfapi70020GetPromotionPlanStockByLocation>();
        }

        [DataMember]
        public List<pfapi70020GetPromotionPlanStockByLocation> PromotionPlanStockByLocation { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; } //Where Exceptions get auto-serialized
    }

    //Select All Stock in Promotion Campaign Plan by Location
    [Api("Promotion API")]
    [Tag("Promotion Module")]
    [Route("/Promotion/Listing/Stock/{AcLocationID}/{EditDateStock}/{PageNumber}/{RecordsPerPage}", "GET", Summary = "Get Stock Promotion Price by given Location, Last Changed Date of Stock Registered to promotion campaign")]
    public class PromotionPlanStockByLocationListing : IReturn<PromotionPlanStockByLocationListingResponse>
    {
        /// <summary>
        /// These defaults apply when the request is built in code or sent without these values; the
        /// listing route's {PageNumber} and {RecordsPerPage} segments overwrite them.
        /// </summary>
        public PromotionPlanStockByLocationListing()
        {
            PageNumber = 1;
            RecordsPerPage = 100;
        }

        public String AcLocationID { get; set; }
        /// <summary>
        /// Non-nullable, so it is DateTime.MinValue when no value is bound.
        /// </summary>
        public DateTime EditDateStock { get; set; }
        /// <summary>
        /// The default is 1, so a request object built in code without setting it asks for the
        /// first page.
        /// </summary>
        public int PageNumber { get; set; }
        public int RecordsPerPage { get; set; }
    }

    /// <summary>
    /// The list starts empty, so a page past the last match comes back as an empty list with a
    /// default ResponseStatus.
    /// </summary>
    public class PromotionPlanStockByLocationListingResponse : IHasResponseStatus
    {
        public PromotionPlanStockByLocationListingResponse()
        {
            ResponseStatus = new ResponseStatus();
            PromotionPlanStockByLocationListing = new List<pfapi70040GetPromotionPlanStockByLocationListing>();
        }

        [DataMember]
        public List<pfapi70040GetPromotionPlanStockByLocationListing> PromotionPlanStockByLocationListing { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; } //Where Exceptions get auto-serialized
    }
}
#endregion
