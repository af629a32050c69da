/*
 * Defines the GET request for simplified sales orders in the GST/SGP variant, and its response.
 * Three routes share the request, binding no value, a page number or a document number from the
 * path. Unbound members stay null unless sent in the query string.
 */
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2021-11-03

    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction (GST/SGP)")]
    [Route("/CustomerSalesOrders/GST/SGP/simple", "GET")]
    [Route("/CustomerSalesOrders/GST/SGP/simple/page/{Page}", "GET", Summary = ("Get records by given a page number"), Notes = ("Each page consists of 20 records"))]
    [Route("/CustomerSalesOrders/GST/SGP/simple/SalesOrder/{AcCusSalesOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be return if found."))]
    public class CustomerSalesOrdersSimple_GST_SGP : IReturn<CustomerSalesOrdersSimple_GST_SGP_Response>
    {
        public int? Page { get; set; }
        public string AcCusSalesOrderMID { get; set; }

    }
    public class CustomerSalesOrdersSimple_GST_SGP_Response : IHasResponseStatus
    {

        public CustomerSalesOrdersSimple_GST_SGP_Response()
        {
            ResponseStatus = new ResponseStatus();
            // The list starts empty, so an unmatched query returns an empty array rather than
            // null.
            SalesOrders = new List<CustomerSalesOrderSimple_GST_SGP>();
        }

        public List<CustomerSalesOrderSimple_GST_SGP> SalesOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion
}
