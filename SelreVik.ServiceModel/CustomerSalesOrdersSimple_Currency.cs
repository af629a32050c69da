/*
 * Defines the GET request for simplified, currency-aware customer sales orders and its response.
 * One request serves three routes: no placeholders, a page number or a document number. Page and
 * AcCusSalesOrderMID are each null unless their route or a query value supplies them.
 */
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2021-10-12

    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerSalesOrders/Currency/simple", "GET")]
    [Route("/CustomerSalesOrders/Currency/simple/page/{Page}", "GET", Summary = ("Get records by given a page number"), Notes = ("Each page consists of 20 records"))]
    [Route("/CustomerSalesOrders/Currency/simple/SalesOrder/{AcCusSalesOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be return if found."))]
    public class CustomerSalesOrdersSimple_Currency : IReturn<CustomerSalesOrdersSimple_Currency_Response>
    {
        public int? Page { get; set; }
        public string AcCusSalesOrderMID { get; set; }

    }
    public class CustomerSalesOrdersSimple_Currency_Response : IHasResponseStatus
    {

        /// <summary>
        /// Starting with an empty list means a query with no matches serializes as an empty array
        /// rather than null.
        /// </summary>
        public CustomerSalesOrdersSimple_Currency_Response()
        {
            ResponseStatus = new ResponseStatus();
            SalesOrders = new List<CustomerSalesOrderSimple_Currency>();
        }

        public List<CustomerSalesOrderSimple_Currency> SalesOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion

}
