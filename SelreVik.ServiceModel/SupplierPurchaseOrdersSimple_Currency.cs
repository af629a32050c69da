/*
 * Defines the request and response shapes for supplier purchase orders with currency: reading them
 * through five GET routes, creating one, cancelling one and re-creating one. Every GET route binds
 * to SupplierPurchaseOrdersSimple_Currency, and which properties are set depends on the route that
 * matched. A handler therefore has to tell the queries apart by which of Page, the document number
 * or a date pair is non-null. The three POST requests carry a document number, a whole order or
 * both, and each response returns one SupplierPurchaseOrderSimple_Currency beside a
 * ResponseStatus.
 */
using ServiceStack;
using System.Runtime.Serialization;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Purchase Order API")]
    [Route("/SupplierPurchaseOrders/Currency/simple", "GET")]
    [Route("/SupplierPurchaseOrders/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierPurchaseOrders/Currency/simple/PurchaseOrder/{AcSupPurchaseOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierPurchaseOrders/Currency/simple/PurchaseOrder/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/SupplierPurchaseOrders/Currency/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    
    [Tag("Supplier Module - Transaction")]

    public class SupplierPurchaseOrdersSimple_Currency : IReturn<SupplierPurchaseOrdersSimple_Currency_Response>
    {
        public int? Page { get; set; }
        /// <summary>
        /// The PurchaseOrder routes differ by segment count: one segment after PurchaseOrder fills
        /// this property, while two segments fill fromDate and toDate instead.
        /// </summary>
        public string AcSupPurchaseOrderMID { get; set; }
        /// <summary>
        /// Kept as a string, so this DTO does not check the yyyy-MM-dd format named in the route
        /// notes; parsing is left to whoever reads it.
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        /// <summary>
        /// Filled only by the EditDate route and, like fromDate and toDate, stored unparsed.
        /// </summary>
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class SupplierPurchaseOrdersSimple_Currency_Response : IHasResponseStatus
    {
        public SupplierPurchaseOrdersSimple_Currency_Response()
        {
            ResponseStatus = new ResponseStatus();
            // Starts empty so a query with no matches returns an empty list instead of null.
            PurchaseOrders = new List<SupplierPurchaseOrderSimple_Currency>();
        }

        public List<SupplierPurchaseOrderSimple_Currency> PurchaseOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Purchase Order API")]
    [Route("/SupplierPurchaseOrders/Currency/simple", Verbs = "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupPurchaseOrderMID is a primary key")]
    
    [Tag("Supplier Module - Transaction")]
    public class CreateSupplierPurchaseOrderSimple_Currency
    {
        /// <summary>
        /// The whole order is posted in the body; the route notes name AcSupPurchaseOrderMID as its
        /// primary key.
        /// </summary>
        public SupplierPurchaseOrderSimple_Currency SupplierPurchaseOrder { get; set; }
    }

    public class CreateSupplierPurchaseOrderSimple_Currency_Response
    {
        public CreateSupplierPurchaseOrderSimple_Currency_Response()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierPurchaseOrderSimple_Currency SupplierPurchaseOrder { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Purchase Order API")]
    [Route("/SupplierPurchaseOrders/Currency/simple/cancel/{AcSupPurchaseOrderMID}", Verbs = "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    
    [Tag("Supplier Module - Transaction")]

    public class CancelSupplierPurchaseOrderSimple_Currency
    {
        /// <summary>
        /// Only the document number is sent; according to the route summary, the cancellation voids
        /// every item quantity rather than taking an order body.
        /// </summary>
        public string AcSupPurchaseOrderMID { get; set; }
    }

    public class CancelSupplierPurchaseOrderSimple_Currency_Response
    {
        public CancelSupplierPurchaseOrderSimple_Currency_Response()
        {
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierPurchaseOrderSimple_Currency SupplierPurchaseOrder { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Purchase Order API")]
    [Route("/SupplierPurchaseOrders/Currency/simple/recreate/{AcSupPurchaseOrderMID}", Verbs = "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupPurchaseOrderMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    
    [Tag("Supplier Module - Transaction")]

    public class ReCreateSupplierPurchaseOrderSimple_Currency
    {
        public string AcSupPurchaseOrderMID { get; set; }
        /// <summary>
        /// Replacement order sent in the body, while AcSupPurchaseOrderMID still comes from the
        /// path segment.
        /// </summary>
        public SupplierPurchaseOrderSimple_Currency SupplierPurchaseOrder { get; set; }
    }

    public class ReCreateSupplierPurchaseOrderSimple_Currency_Response
    {
        public ReCreateSupplierPurchaseOrderSimple_Currency_Response()
        {
            // Pre-built so the returned order is never null unless a caller replaces it.
            SupplierPurchaseOrder = new SupplierPurchaseOrderSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public SupplierPurchaseOrderSimple_Currency SupplierPurchaseOrder { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
