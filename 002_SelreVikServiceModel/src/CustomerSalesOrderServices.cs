using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// One request type handles the list, page and single-document routes; unmatched fields stay
    /// null.
    /// </summary>
    [Api("Customer Sales Order API")]
    [Tag("Customer Module")]
    [Route("/CustomerSalesOrders", "GET")]
    [Route("/CustomerSalesOrders/page/{Page}", "GET", 
        Notes = "Each page consists of 20 records", Summary = "Get records by given a page number")]
    [Route("/CustomerSalesOrders/SalesOrder/{AcCusSalesOrderMID}", "GET",
        Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]

    public class CustomerSalesOrders : IReturn<CustomerSalesOrdersResponse>
    {
        /// <summary>
        /// Null on the bare list route; 20 records per page by the notes.
        /// </summary>
        public int? Page { get; set; }
        /// <summary>
        /// Document number; the header and its details are returned when found.
        /// </summary>
        public string AcCusSalesOrderMID { get; set; }
    }

    public class CustomerSalesOrdersResponse : IHasResponseStatus
    {
        /// <summary>
        /// Empty by default so a miss returns an empty list.
        /// </summary>
        public CustomerSalesOrdersResponse()
        {
            ResponseStatus = new ResponseStatus();
            SalesOrders = new List<CustomerSalesOrder>();
        }
        public List<CustomerSalesOrder> SalesOrders { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// The POST shares /CustomerSalesOrders with the GETs and is split by verb.
    /// </summary>
    [Api("Customer Sales Orders API")]
    [Tag("Customer Module")]
    [Route("/CustomerSalesOrders", Verbs = "POST", Notes = "AcCusSalesOrderMID is a primary key", Summary = "Create a record for Sales Order")]
    public class CreateCustomerSalesOrder
    {
        public CustomerSalesOrder CustomerSalesOrder { get; set; }
    }

    /// <summary>
    /// No constructor, so both members are null until the service sets them.
    /// </summary>
    public class CreateCustomerSalesOrderResponse
    {
        [DataMember]
        public CustomerSalesOrder CustomerSalesOrder { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    //Others
    [Route("/query/customersalesorderheaders")]
    public class QueryCustomerSalesOrderHeaders : QueryDb<AcCusSalesOrderM>
    {

    }

    /// <summary>
    /// The query paths here are lowercase, unlike other modules; path matching may depend on case
    /// handling.
    /// </summary>
    [Route("/query/customersalesorderdetails")]
    public class QueryCustomerSalesOrderDetails : QueryDb<AcCusSalesOrderD>
    {

    }
}
