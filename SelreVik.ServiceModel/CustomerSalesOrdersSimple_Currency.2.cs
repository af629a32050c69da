/*
 * Defines the GET request for customer sales orders in a currency. The routes list all orders,
 * return one page, or fetch one order by AcCusSalesOrderMID with its header and detail. IReturn
 * names the response type for typed clients.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/Currency/simple", "GET")]
    [Route("/CustomerSalesOrders/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerSalesOrders/Currency/simple/SalesOrder/{AcCusSalesOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerSalesOrdersSimple_Currency : IReturn<CustomerSalesOrdersSimple_Currency_Response>
    {
        /// <summary>
        /// Null unless the /page/{Page} route was used.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusSalesOrderMID { get; set; }
    }
}
