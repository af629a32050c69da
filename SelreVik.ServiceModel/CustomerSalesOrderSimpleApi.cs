/*
 * Declares a GET request for simple customer sales orders and its response. Which route matched
 * shows only through which request property is set.
 */
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module")]
    [Route("/CustomerSalesOrders/simple", "GET")]
    [Route("/CustomerSalesOrders/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerSalesOrders/simple/SalesOrder/{AcCusSalesOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerSalesOrdersSimple : IReturn<CustomerSalesOrdersSimpleResponse>
    {
        /// <summary>
        /// Only the page route binds this. For example, /CustomerSalesOrders/simple/page/3 gives 3,
        /// and the other two routes leave it null.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusSalesOrderMID { get; set; }
    }

    public class CustomerSalesOrdersSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list starts empty, so a lookup that finds nothing still serializes an empty array.
        /// </summary>
        public CustomerSalesOrdersSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.SalesOrders = new List<CustomerSalesOrderSimple>();
        }

        public List<CustomerSalesOrderSimple> SalesOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
}
