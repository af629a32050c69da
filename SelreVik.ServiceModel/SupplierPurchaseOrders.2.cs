/*
 * Declares the deprecated ServiceStack contracts for listing, fetching and creating supplier
 * purchase orders, mirroring the supplier invoice contracts. A GET request binds Page or
 * AcSupPurchaseOrderMID from the route path and returns SupplierPurchaseOrdersResponse. That
 * response exposes its list of SupplierPurchaseOrder items under the name SalesOrders. A POST
 * wraps one SupplierPurchaseOrder in CreateSupplierPurchaseOrder.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/SupplierPurchaseOrders", "GET", Notes = "Deprecated")]
    [Route("/SupplierPurchaseOrders/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Deprecated. Each page consists of 20 records")]
    [Route("/SupplierPurchaseOrders/SalesOrder/{AcSupPurchaseOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Deprecated. Header and Detail record would be return if found.")]
    public class SupplierPurchaseOrders : IReturn<SupplierPurchaseOrdersResponse>
    {
        /// <summary>
        /// Null on the plain list route; GET /SupplierPurchaseOrders/page/2 sets it to 2.
        /// </summary>
        public int? Page { get; set; }
        public string AcSupPurchaseOrderMID { get; set; }
    }

    /// <summary>
    /// Get sales order response
    /// </summary>
    public class SupplierPurchaseOrdersResponse : IHasResponseStatus
    {
        public SupplierPurchaseOrdersResponse()
        {
            ResponseStatus = new ResponseStatus();
            // Starting with an empty list lets handlers add items directly, and a reply with no
            // matches still carries a list object.
            SalesOrders = new List<SupplierPurchaseOrder>();
        }

        public List<SupplierPurchaseOrder> SalesOrders { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customer Sales Orders API")]
    [Tag("Customer Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/SupplierPurchaseOrders", Verbs = "POST", Summary = "Create a record for Sales Order", Notes = "Deprecated. AcSupPurchaseOrderMID is a primary key")]
    public class CreateSupplierPurchaseOrder
    {
        public SupplierPurchaseOrder SupplierPurchaseOrder { get; set; }
    }

    /// <summary>
    /// Create Supplier Purchase Order response
    /// </summary>
    public class CreateSupplierPurchaseOrderResponse
    {
        /// <summary>
        /// No constructor is declared in this class, so both members stay null until a handler
        /// assigns them, unlike the supplier invoice create response.
        /// </summary>
        [DataMember]
        public SupplierPurchaseOrder SupplierPurchaseOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
