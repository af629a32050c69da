/*
 * Defines a GET request for simple customer sales orders with four routes: all, by page, by
 * document number, or by an edit-date range. Each route binds only its own path segments, so the
 * other properties stay null. The request does not say how to choose among them when several are
 * set. The response constructor sets an empty SalesOrders list and a ResponseStatus.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/simple", "GET")]
    [Route("/CustomerSalesOrders/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerSalesOrders/simple/SalesOrder/{AcCusSalesOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/CustomerSalesOrders/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get records by given Edit Date range", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerSalesOrdersSimple : IReturn<CustomerSalesOrdersSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcCusSalesOrderMID { get; set; }
        /// <summary>
        /// The dates are kept as strings. Only the route Notes state the yyyy-MM-dd format, and
        /// nothing in this type parses or checks it. For example, /EditDate/2020-01-01/2020-01-31
        /// sets both values.
        /// </summary>
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class CustomerSalesOrdersSimpleResponse : IHasResponseStatus
    {
        public CustomerSalesOrdersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            SalesOrders = new List<CustomerSalesOrderSimple>();
        }

        public List<CustomerSalesOrderSimple> SalesOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
}
