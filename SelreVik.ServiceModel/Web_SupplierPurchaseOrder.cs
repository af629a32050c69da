/*
 * Declares ServiceStack DTOs for supplier purchase orders in three parallel families: the plain
 * one, a GST_SGP one under /GST/SGP/, and a GST_SGP_Currency one under /GST/SGP/Currency/. Each
 * family has the same four operations. A GET query DTO is bound from path segments and linked by
 * IReturn to a list response. A POST create wraps one order, and a POST cancel is keyed only by
 * document number. A POST recreate takes the document number from the path and a full order from
 * the body. The families differ only in route prefix and in the order model they carry, so a field
 * added to one family's DTO does not reach the others unless it is added there too.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using ServiceStack;

namespace SelreVik.ServiceModel
{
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
        /// This is nullable so that routes without {Page} leave it null instead of 0. The page size
        /// stated in the route notes is not set anywhere in these types; the handler decides it.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// This is filled by /PurchaseOrder/{AcSupPurchaseOrderMID}. That route and
        /// /PurchaseOrder/{fromDate}/{toDate} share a prefix, so the segment count after
        /// PurchaseOrder decides the binding: one segment sets this property, two set the date
        /// pair.
        /// </summary>
        public string AcSupPurchaseOrderMID { get; set; }
        /// <summary>
        /// The dates stay strings, so the yyyy-MM-dd format in the notes is enforced only if the
        /// handler parses them. A request on one route leaves the other routes' properties null,
        /// which the handler can use to tell which filter was asked for.
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }


    public class SupplierPurchaseOrdersSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Pre-creating ResponseStatus and the list means a handler can append results directly. A
        /// query matching nothing then serializes an empty PurchaseOrders list rather than null,
        /// unless the handler swaps the list out.
        /// </summary>
        public SupplierPurchaseOrdersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            PurchaseOrders = new List<SupplierPurchaseOrderSimple>();
        }

        public List<SupplierPurchaseOrderSimple> PurchaseOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// Unlike the query DTO, this one has no IReturn, so a typed ServiceStack client must be given
    /// CreateSupplierPurchaseOrderSimpleResponse explicitly when posting it.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierPurchaseOrders/simple", "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupPurchaseOrderMID is a primary key")]
    public class CreateSupplierPurchaseOrderSimple
    {
        public SupplierPurchaseOrderSimple SupplierPurchaseOrder { get; set; }
    }


    public class CreateSupplierPurchaseOrderSimpleResponse
    {
        /// <summary>
        /// The reply starts with an empty order object and a status, so a fresh reply serializes an
        /// order object instead of null even if the handler never assigns one.
        /// </summary>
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
    /// Only the document number is carried, and it comes from the path. The DTO has no other
    /// property, so anything else sent in a body has nothing to bind to.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierPurchaseOrders/simple/cancel/{AcSupPurchaseOrderMID}", "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class CancelSupplierPurchaseOrderSimple
    {
        public string AcSupPurchaseOrderMID { get; set; }
    }

    public class CancelSupplierPurchaseOrderSimpleResponse
    {
        public CancelSupplierPurchaseOrderSimpleResponse()
        {
            // As with the create reply, the order object starts empty rather than null.
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierPurchaseOrders/simple/recreate/{AcSupPurchaseOrderMID}", "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class ReCreateSupplierPurchaseOrderSimple
    {
        /// <summary>
        /// This is bound from the {AcSupPurchaseOrderMID} path segment, while SupplierPurchaseOrder
        /// comes from the request body. Both arrive on the same POST, and how the two are
        /// reconciled is up to the handler.
        /// </summary>
        public string AcSupPurchaseOrderMID { get; set; }

        public SupplierPurchaseOrderSimple SupplierPurchaseOrder { get; set; }
    }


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
    /// This has the same shape as SupplierPurchaseOrdersSimple, but it sits under the /GST/SGP/
    /// routes with its own tag, so API docs list it in a separate group. Its reply list holds
    /// SupplierPurchaseOrderSimple_GST_SGP items.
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
        /// <summary>
        /// The binding rules match the plain query: this stays null without a {Page} segment, and
        /// the document-number and date routes are told apart by segment count.
        /// </summary>
        public int? Page { get; set; }
        public string AcSupPurchaseOrderMID { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierPurchaseOrdersSimple_GST_SGP_Response : IHasResponseStatus
    {
        public SupplierPurchaseOrdersSimple_GST_SGP_Response()
        {
            ResponseStatus = new ResponseStatus();
            // The empty list means a no-match query returns an empty PurchaseOrders list unless
            // the handler replaces it.
            PurchaseOrders = new List<SupplierPurchaseOrderSimple_GST_SGP>();
        }

        public List<SupplierPurchaseOrderSimple_GST_SGP> PurchaseOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// As with the plain create, no IReturn is declared, so typed clients must name
    /// CreateSupplierPurchaseOrderSimple_GST_SGP_Response themselves.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple", "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupPurchaseOrderMID is a primary key")]
    public class CreateSupplierPurchaseOrderSimple_GST_SGP
    {
        public SupplierPurchaseOrderSimple_GST_SGP SupplierPurchaseOrder { get; set; }
    }


    public class CreateSupplierPurchaseOrderSimple_GST_SGP_Response
    {
        public CreateSupplierPurchaseOrderSimple_GST_SGP_Response()
        {
            // The reply's order object starts empty so it serializes as an object, not null.
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_GST_SGP();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierPurchaseOrderSimple_GST_SGP SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple/cancel/{AcSupPurchaseOrderMID}", "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class CancelSupplierPurchaseOrderSimple_GST_SGP
    {
        /// <summary>
        /// As in the plain cancel, this document number is the only input, taken from the path.
        /// </summary>
        public string AcSupPurchaseOrderMID { get; set; }
    }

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

    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/simple/recreate/{AcSupPurchaseOrderMID}", "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class ReCreateSupplierPurchaseOrderSimple_GST_SGP
    {
        /// <summary>
        /// The path supplies this document number, and the body supplies the full
        /// SupplierPurchaseOrderSimple_GST_SGP.
        /// </summary>
        public string AcSupPurchaseOrderMID { get; set; }

        public SupplierPurchaseOrderSimple_GST_SGP SupplierPurchaseOrder { get; set; }
    }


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
    /// This third family's /GST/SGP/Currency/ routes reuse the GST/SGP tag, so docs group it with
    /// the GST_SGP family. Its list items are SupplierPurchaseOrderSimple_GST_SGP_Currency.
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
        /// <summary>
        /// This follows the same rules as the other query DTOs: null without {Page}, string dates,
        /// and segment count choosing between the document-number and date routes.
        /// </summary>
        public int? Page { get; set; }
        public string AcSupPurchaseOrderMID { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierPurchaseOrdersSimple_GST_SGP_Currency_Response : IHasResponseStatus
    {
        public SupplierPurchaseOrdersSimple_GST_SGP_Currency_Response()
        {
            ResponseStatus = new ResponseStatus();
            // This starts empty for the same reason as the other query replies: a no-match result
            // serializes as an empty list.
            PurchaseOrders = new List<SupplierPurchaseOrderSimple_GST_SGP_Currency>();
        }

        public List<SupplierPurchaseOrderSimple_GST_SGP_Currency> PurchaseOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// No IReturn is declared here either, so typed clients must name the Currency create response
    /// type when posting.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple", "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupPurchaseOrderMID is a primary key")]
    public class CreateSupplierPurchaseOrderSimple_GST_SGP_Currency
    {
        public SupplierPurchaseOrderSimple_GST_SGP_Currency SupplierPurchaseOrder { get; set; }
    }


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

    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple/cancel/{AcSupPurchaseOrderMID}", "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class CancelSupplierPurchaseOrderSimple_GST_SGP_Currency
    {
        /// <summary>
        /// This is the only input to the Currency cancel and is bound from the path.
        /// </summary>
        public string AcSupPurchaseOrderMID { get; set; }
    }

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

    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction (GST/SGP)")]
    [Route("/SupplierPurchaseOrders/GST/SGP/Currency/simple/recreate/{AcSupPurchaseOrderMID}", "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class ReCreateSupplierPurchaseOrderSimple_GST_SGP_Currency
    {
        /// <summary>
        /// The document number comes from the path and the
        /// SupplierPurchaseOrderSimple_GST_SGP_Currency comes from the body, as in the other two
        /// recreate DTOs.
        /// </summary>
        public string AcSupPurchaseOrderMID { get; set; }

        public SupplierPurchaseOrderSimple_GST_SGP_Currency SupplierPurchaseOrder { get; set; }
    }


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
