using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// One request type serves three GET routes; whichever path segments are present fill Page or
    /// AcCusDeliveryOrderMID, and the others stay null.
    /// </summary>
    [Api("Customer Delivery Orders API")]
    [Tag("Customer Module")]
    [Route("/CustomerDeliveryOrders", "GET")]
    [Route("/CustomerDeliveryOrders/page/{Page}", "GET", 
        Notes = "Each page consists of 20 records", Summary = "Get records by given a page number")]
    [Route("/CustomerDeliveryOrders/DeliveryOrder/{AcCusDeliveryOrderMID}", "GET",
        Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]

    public class CustomerDeliveryOrders : IReturn<CustomerDeliveryOrdersResponse>
    {
        /// <summary>
        /// Nullable so the plain list route can be told apart from a page request; the route notes
        /// give 20 records per page.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// Document number taken from the path; when set, the route notes promise the header
        /// together with its detail lines.
        /// </summary>
        public string AcCusDeliveryOrderMID { get; set; }
    }

    public class CustomerDeliveryOrdersResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list starts empty, so a missing document or a page past the end returns an empty
        /// list, not null.
        /// </summary>
        public CustomerDeliveryOrdersResponse()
        {
            ResponseStatus = new ResponseStatus();
            DeliveryOrders = new List<CustomerDeliveryOrder>();
        }
        public List<CustomerDeliveryOrder> DeliveryOrders { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// POST and GET share /CustomerDeliveryOrders and ServiceStack routes by verb; the route notes
    /// name AcCusDeliveryOrderMID as the primary key.
    /// </summary>
    [Api("Customer Delivery Orders API")]
    [Tag("Customer Module")]
    [Route("/CustomerDeliveryOrders", Verbs = "POST", Notes = "AcCusDeliveryOrderMID is a primary key", Summary = "Create a record for Delivery Order")]
    public class CreateCustomerDeliveryOrder
    {
        public CustomerDeliveryOrder CustomerDeliveryOrder { get; set; }
    }

    /// <summary>
    /// With no constructor both properties default to null, unlike
    /// CreateCustomerDeliveryOrderSimpleResponse, which fills them in.
    /// </summary>
    public class CreateCustomerDeliveryOrderResponse
    {
        [DataMember]
        public CustomerDeliveryOrder CustomerDeliveryOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    //Others
    [Route("/query/CustomerDeliveryOrderHeaders")]
    public class QueryCustomerDeliveryOrderHeaders : QueryDb<AcCusDeliveryOrderM>
    {

    }

    /// <summary>
    /// Header and detail tables are exposed as separate AutoQuery endpoints, so a client joins them
    /// itself by document number.
    /// </summary>
    [Route("/query/CustomerDeliveryOrderDetails")]
    public class QueryCustomerDeliveryOrderDetails : QueryDb<AcCusDeliveryOrderD>
    {

    }

    /// <summary>
    /// Same route shape as CustomerDeliveryOrders under a /simple prefix, returning the simple
    /// header and detail types instead.
    /// </summary>
    [Api("Customer Delivery Order API")]
    [Tag("Customer Module")]
    [Route("/CustomerDeliveryOrders/simple", "GET")]
    [Route("/CustomerDeliveryOrders/simple/page/{Page}", "GET",
        Notes = "Each page consists of 20 records", Summary = "Get records by given a page number")]
    [Route("/CustomerDeliveryOrders/simple/DeliveryOrder/{AcCusDeliveryOrderMID}", "GET",
        Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]

    public class CustomerDeliveryOrdersSimple : IReturn<CustomerDeliveryOrdersSimpleResponse>
    {
        /// <summary>
        /// Null on the plain /simple route; set from the path on the page route.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusDeliveryOrderMID { get; set; }
    }

    public class CustomerDeliveryOrdersSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starts empty, so an unmatched lookup still returns a list and a status.
        /// </summary>
        public CustomerDeliveryOrdersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            DeliveryOrders = new List<CustomerDeliveryOrderSimple>();
        }
        public List<CustomerDeliveryOrderSimple> DeliveryOrders { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// The POST sits on the same /simple path as the GET and is told apart by verb.
    /// </summary>
    [Api("Customer Delivery Order API")]
    [Tag("Customer Module")]
    [Route("/CustomerDeliveryOrders/simple", Verbs = "POST", Notes = "AcCusDeliveryOrderMID is a primary key", Summary = "Create a record for Customer Delivery Order")]
    public class CreateCustomerDeliveryOrderSimple
    {
        public CustomerDeliveryOrderSimple CustomerDeliveryOrder { get; set; }
    }

    public class CreateCustomerDeliveryOrderSimpleResponse
    {
        /// <summary>
        /// Prefilled with an empty order and status, so a failed create still returns non-null
        /// objects.
        /// </summary>
        public CreateCustomerDeliveryOrderSimpleResponse()
        {
            CustomerDeliveryOrder = new CustomerDeliveryOrderSimple();
            ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public CustomerDeliveryOrderSimple CustomerDeliveryOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    //Others
    [Route("/query/CustomerDeliveryOrderSimpleHeaders")]
    public class QueryCustomerDeliveryOrderSimpleHeaders : QueryDb<AcCusDeliveryOrderMSimple>
    {

    }

    /// <summary>
    /// AutoQuery over the simple detail rows; pair it with the simple header query to rebuild a
    /// document.
    /// </summary>
    [Route("/query/CustomerDeliveryOrderSimpleDetails")]
    public class QueryCustomerDeliveryOrderSimpleDetails : QueryDb<AcCusDeliveryOrderDSimple>
    {

    }
}
