/*
 * Declares the ServiceStack contracts for supplier purchase orders in four families. One is a
 * deprecated full-order list and create. The other three are "simple" families (plain, GST/SGP,
 * and GST/SGP with currency), each offering list, create, cancel and re-create. Route templates
 * bind URL segments to request properties of the same name; any property not named in a template
 * can only arrive through the query string or the body. Each request pairs with a response whose
 * constructor creates the order payload and ResponseStatus up front, except
 * CreateSupplierPurchaseOrderResponse, whose properties start null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Deprecated reader. The bare route leaves both Page and AcSupPurchaseOrderMID null, while
    /// each of the other two routes sets exactly one of them. That is the only thing that separates
    /// the three calls once the request reaches a handler.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/SupplierPurchaseOrders", "GET", Notes = "Deprecated")]
    [Route("/SupplierPurchaseOrders/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Deprecated. Each page consists of 20 records")]
    [Route("/SupplierPurchaseOrders/PurchaseOrder/{AcSupPurchaseOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Deprecated. Header and Detail record would be return if found.")]
    public class SupplierPurchaseOrders : IReturn<SupplierPurchaseOrdersResponse>
    {
        public int? Page { get; set; }
        public string AcSupPurchaseOrderMID { get; set; }
    }

    /// <summary>
    /// The list starts empty and ResponseStatus starts as a new object. IHasResponseStatus lets
    /// ServiceStack put error details into ResponseStatus when a request fails.
    /// </summary>
    public class SupplierPurchaseOrdersResponse : IHasResponseStatus
    {
        public SupplierPurchaseOrdersResponse()
        {
            ResponseStatus = new ResponseStatus();
            PurchaseOrders = new List<SupplierPurchaseOrder>();
        }
        public List<SupplierPurchaseOrder> PurchaseOrders { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }


    /// <summary>
    /// Deprecated create that takes the full SupplierPurchaseOrder from the body. It declares no
    /// IReturn&lt;T&gt;, so a typed client names the response type itself.
    /// </summary>
    [Api("Supplier Purchase Orders API")]
    [Tag("Supplier Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/SupplierPurchaseOrders", "POST", Summary = "Create a record for Sales Order", Notes = "Deprecated. AcSupPurchaseOrderMID is a primary key")]
    public class CreateSupplierPurchaseOrder
    {
        public SupplierPurchaseOrder SupplierPurchaseOrder { get; set; }
    }


    /// <summary>
    /// Unlike every other response in this file, it has no constructor, so SupplierPurchaseOrder
    /// and ResponseStatus stay null until a handler assigns them. Code that reads them must allow
    /// for null.
    /// </summary>
    public class CreateSupplierPurchaseOrderResponse
    {
        [DataMember]
        public SupplierPurchaseOrder SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Same five-route pattern as the simple invoices. One segment after PurchaseOrder binds the
    /// document number, two segments bind fromDate and toDate, and the EditDate pair binds
    /// fromEditDate and toEditDate. For example, ".../EditDate/X/Y" sets fromEditDate "X" and
    /// toEditDate "Y" and leaves every other property at its default.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierPurchaseOrders/simple", "GET")]
    [Route("/SupplierPurchaseOrders/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierPurchaseOrders/simple/PurchaseOrder/{AcSupPurchaseOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierPurchaseOrders/simple/PurchaseOrder/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/SupplierPurchaseOrders/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class SupplierPurchaseOrdersSimple : IReturn<SupplierPurchaseOrdersSimpleResponse>
    {
        /// <summary>
        /// Nullable, so a request without a page number carries null rather than 0.
        /// </summary>
        public int? Page { get; set; }
        public string AcSupPurchaseOrderMID { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }

    }

    /// <summary>
    /// The list starts empty and the status starts as a new object, so a handler that finds no
    /// orders still returns an empty list rather than null.
    /// </summary>
    public class SupplierPurchaseOrdersSimpleResponse : IHasResponseStatus
    {
        public SupplierPurchaseOrdersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            PurchaseOrders = new List<SupplierPurchaseOrderSimple>();
        }
        public List<SupplierPurchaseOrderSimple> PurchaseOrders { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Simple create. The body carries one SupplierPurchaseOrderSimple, and this contract does not
    /// check whether its document number is already in use.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierPurchaseOrders/simple", "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupPurchaseOrderMID is a primary key")]
    public class CreateSupplierPurchaseOrderSimple
    {
        public SupplierPurchaseOrderSimple SupplierPurchaseOrder { get; set; }
    }

    /// <summary>
    /// The order and status are created up front, so a handler that only sets a few fields still
    /// returns a non-null order object.
    /// </summary>
    public class CreateSupplierPurchaseOrderSimpleResponse
    {
        public CreateSupplierPurchaseOrderSimpleResponse()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }


    /// <summary>
    /// Cancel request. The document number in the path is its only input, so the POST needs no body
    /// content.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierPurchaseOrders/simple/cancel/{AcSupPurchaseOrderMID}", "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]

    public class CancelSupplierPurchaseOrderSimple
    {
        public string AcSupPurchaseOrderMID { get; set; }
    }

    /// <summary>
    /// The returned order starts as an empty object, so even if a handler never assigns it, callers
    /// receive an object rather than null.
    /// </summary>
    public class CancelSupplierPurchaseOrderSimpleResponse
    {
        public CancelSupplierPurchaseOrderSimpleResponse()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }


    /// <summary>
    /// Re-create request with two inputs: the document number comes from the path and the
    /// replacement order comes from the body.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierPurchaseOrders/simple/recreate/{AcSupPurchaseOrderMID}", "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class ReCreateSupplierPurchaseOrderSimple
    {
        public string AcSupPurchaseOrderMID { get; set; }

        /// <summary>
        /// This is separate from AcSupPurchaseOrderMID, so nothing in this class ties the path
        /// number to any number inside this order.
        /// </summary>
        public SupplierPurchaseOrderSimple SupplierPurchaseOrder { get; set; }
    }

    /// <summary>
    /// The order and status are created up front, as in the other simple responses.
    /// </summary>
    public class ReCreateSupplierPurchaseOrderSimpleResponse
    {
        public ReCreateSupplierPurchaseOrderSimpleResponse()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }


    /// <summary>
    /// GST/SGP list with the same five routes. It adds filter properties that no route names, so on
    /// a GET they can only come from the query string. For example,
    /// ".../GST/SGP/simple/page/2?SupplierID=S1&amp;Unmatched=true" sets Page to 2, SupplierID to
    /// "S1" and Unmatched to true.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple", "GET")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple/PurchaseOrder/{AcSupPurchaseOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple/PurchaseOrder/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class SupplierPurchaseOrdersSimple_GST_SGP : IReturn<SupplierPurchaseOrdersSimple_GST_SGP_Response>
    {
        public int? Page { get; set; }
        public string AcSupPurchaseOrderMID { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }

        /// <summary>
        /// These filters sit alongside the route-bound ones (DateFrom/DateTo beside
        /// fromDate/toDate, EditDateFrom/EditDateTo beside fromEditDate/toEditDate) but are
        /// separate properties that bind independently. The bool filters default to false when
        /// omitted, so "not given" and "false" arrive as the same value.
        /// </summary>
        public string Cancelled { get; set; }
        public bool CheckEditDateFromTo { get; set; }
        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string EditDateFrom { get; set; }
        public string EditDateTo { get; set; }
        public bool HasRemark { get; set; }
        public string PurchaseOrderNo { get; set; }
        public string PurchaseOrderNoCompareType { get; set; }
        public string SupplierID { get; set; }
        public bool Unmatched { get; set; }
    }

    /// <summary>
    /// Carries two collections. PurchaseOrders starts empty, but SuppliersPurchaseOrder is not set
    /// by the constructor.
    /// </summary>
    public class SupplierPurchaseOrdersSimple_GST_SGP_Response : IHasResponseStatus
    {
        public SupplierPurchaseOrdersSimple_GST_SGP_Response()
        {
            ResponseStatus = new ResponseStatus();
            PurchaseOrders = new List<SupplierPurchaseOrderSimple_GST_SGP>();
        }
        public List<SupplierPurchaseOrderSimple_GST_SGP> PurchaseOrders { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
        /// <summary>
        /// Null unless a handler assigns it, because the constructor initialises only
        /// PurchaseOrders and ResponseStatus.
        /// </summary>
        public IEnumerable<SupplierPurchaseOrderSimple_GST_SGP> SuppliersPurchaseOrder { get; set; }
    }

    /// <summary>
    /// GST/SGP create. The body carries one SupplierPurchaseOrderSimple_GST_SGP, and there is no
    /// IReturn&lt;T&gt;, so typed clients name the response type themselves.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple", "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupPurchaseOrderMID is a primary key")]
    public class CreateSupplierPurchaseOrderSimple_GST_SGP
    {
        public SupplierPurchaseOrderSimple_GST_SGP SupplierPurchaseOrder { get; set; }
    }

    /// <summary>
    /// The order and status are created up front, so callers never see null for a response built by
    /// this constructor.
    /// </summary>
    public class CreateSupplierPurchaseOrderSimple_GST_SGP_Response
    {
        public CreateSupplierPurchaseOrderSimple_GST_SGP_Response()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple_GST_SGP SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }


    /// <summary>
    /// GST/SGP cancel. It uses the same path-only input as the plain simple cancel, but returns the
    /// GST/SGP order type.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple/cancel/{AcSupPurchaseOrderMID}", "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]

    public class CancelSupplierPurchaseOrderSimple_GST_SGP
    {
        public string AcSupPurchaseOrderMID { get; set; }
    }

    /// <summary>
    /// The returned order starts as an empty GST/SGP object until a handler replaces it.
    /// </summary>
    public class CancelSupplierPurchaseOrderSimple_GST_SGP_Response
    {
        public CancelSupplierPurchaseOrderSimple_GST_SGP_Response()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple_GST_SGP SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// GST/SGP re-create. The document number comes from the path and the replacement order from
    /// the body, and this class does not require them to match.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple/recreate/{AcSupPurchaseOrderMID}", "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class ReCreateSupplierPurchaseOrderSimple_GST_SGP
    {
        public string AcSupPurchaseOrderMID { get; set; }

        public SupplierPurchaseOrderSimple_GST_SGP SupplierPurchaseOrder { get; set; }
    }

    /// <summary>
    /// The order and status are created up front, as in the other GST/SGP responses.
    /// </summary>
    public class ReCreateSupplierPurchaseOrderSimple_GST_SGP_Response
    {
        public ReCreateSupplierPurchaseOrderSimple_GST_SGP_Response()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple_GST_SGP SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }


    /// <summary>
    /// Currency variant of the GST/SGP list, with the same five routes under /Currency. Its extra
    /// filters are reachable only through the query string, and every one of them is a string,
    /// amounts included. For example, "?DocumentAmountFrom=100&amp;DocumentAmountTo=500" binds the
    /// strings "100" and "500"; any numeric comparison has to happen outside this class.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple", "GET")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple/PurchaseOrder/{AcSupPurchaseOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple/PurchaseOrder/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class SupplierPurchaseOrdersSimple_GST_SGP_Currency : IReturn<SupplierPurchaseOrdersSimple_GST_SGP_Currency_Response>
    {
        public int? Page { get; set; }
        public string AcSupPurchaseOrderMID { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }

        /// <summary>
        /// AcSupplierID through MatchingStatus are query-only filters. Any of them left out stays
        /// null, which is how a handler can tell an omitted filter from one that was given.
        /// </summary>
        public string AcSupplierID { get; set; }
        public string DocumentAmountFrom { get; set; }
        public string DocumentAmountTo { get; set; }
        public string DocumentDateFrom { get; set; }
        public string DocumentDateTo { get; set; }
        public string DocumentNumberFrom { get; set; }
        public string DocumentNumberTo { get; set; }
        public string EditDateFrom { get; set; }
        public string EditDateTo { get; set; }
        public string ExtraRemark1 { get; set; }
        public string ExtraRemark2 { get; set; }
        public string ExtraRemark3 { get; set; }
        public string ExtraRemark4 { get; set; }
        public string MatchingStatus { get; set; }
    }

    /// <summary>
    /// The list starts empty so a list call with no matches still returns an empty list. Unlike the
    /// plain GST/SGP response, there is no second collection.
    /// </summary>
    public class SupplierPurchaseOrdersSimple_GST_SGP_Currency_Response : IHasResponseStatus
    {
        public SupplierPurchaseOrdersSimple_GST_SGP_Currency_Response()
        {
            ResponseStatus = new ResponseStatus();
            PurchaseOrders = new List<SupplierPurchaseOrderSimple_GST_SGP_Currency>();
        }
        public List<SupplierPurchaseOrderSimple_GST_SGP_Currency> PurchaseOrders { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Currency create. The body carries one SupplierPurchaseOrderSimple_GST_SGP_Currency, and
    /// there is no IReturn&lt;T&gt;.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple", "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupPurchaseOrderMID is a primary key")]
    public class CreateSupplierPurchaseOrderSimple_GST_SGP_Currency
    {
        public SupplierPurchaseOrderSimple_GST_SGP_Currency SupplierPurchaseOrder { get; set; }
    }

    /// <summary>
    /// The order and status are created up front.
    /// </summary>
    public class CreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response
    {
        public CreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple_GST_SGP_Currency SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }


    /// <summary>
    /// Currency cancel. The document number in the path is its only input.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple/cancel/{AcSupPurchaseOrderMID}", "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]

    public class CancelSupplierPurchaseOrderSimple_GST_SGP_Currency
    {
        public string AcSupPurchaseOrderMID { get; set; }
    }

    /// <summary>
    /// The returned order starts as an empty currency-variant object until a handler replaces it.
    /// </summary>
    public class CancelSupplierPurchaseOrderSimple_GST_SGP_Currency_Response
    {
        public CancelSupplierPurchaseOrderSimple_GST_SGP_Currency_Response()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple_GST_SGP_Currency SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Currency re-create. The document number comes from the path and the replacement order from
    /// the body, as separate properties.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple/recreate/{AcSupPurchaseOrderMID}", "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]

    public class ReCreateSupplierPurchaseOrderSimple_GST_SGP_Currency
    {
        public string AcSupPurchaseOrderMID { get; set; }

        public SupplierPurchaseOrderSimple_GST_SGP_Currency SupplierPurchaseOrder { get; set; }
    }

    /// <summary>
    /// The order and status are created up front, matching the other re-create responses.
    /// </summary>
    public class ReCreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response
    {
        public ReCreateSupplierPurchaseOrderSimple_GST_SGP_Currency_Response()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple_GST_SGP_Currency SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
