/*
 * Defines the GET request for customer sales orders and its response, both tagged as deprecated.
 * The five routes select all orders, a page, one document number, a document-date range or an
 * edit-date range, and each fills its own properties from the path. Dates are bound as plain
 * strings, so parsing the yyyy-MM-dd format is left to the service.
 */
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2020-08-10

    [Api("Customer Sales Order API")]
    [Tag("Customer Module - Transaction")]
    [Tag("Deprecated Services")]
    [Route("/CustomerSalesOrders", "GET", Notes = "Deprecated")]
    [Route("/CustomerSalesOrders/page/{Page}", "GET", Summary = ("Get records by given a page number"), Notes = ("Deprecated. Each page consists of 20 records"))]
    [Route("/CustomerSalesOrders/SalesOrder/{AcCusSalesOrderMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Deprecated. Header and Detail record would be return if found."))]
    [Route("/CustomerSalesOrders/DocumentDate/{fromDocumentDate}/{toDocumentDate}", "GET", Summary = ("Get a record by given a Document Date"), Notes = ("Date format yyyy-MM-dd "))]
    [Route("/CustomerSalesOrders/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = ("Get a record by given a Edit Date"), Notes = ("Date format yyyy-MM-dd "))]

    public class CustomerSalesOrders : IReturn<CustomerSalesOrdersResponse>
    {
        public int? Page { get; set; }
        public string AcCusSalesOrderMID { get; set; }
        public string fromDocumentDate { get; set; }
        public string toDocumentDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
        /// <summary>
        /// Key appears in no route template, so it can only arrive through the query string or the
        /// body. The response also carries a Key.
        /// </summary>
        public string Key { get; set; }
    }
    public class CustomerSalesOrdersResponse : IHasResponseStatus
    {

        public CustomerSalesOrdersResponse()
        {
            ResponseStatus = new ResponseStatus();
            SalesOrders = new List<CustomerSalesOrder>();
        }

        public List<CustomerSalesOrder> SalesOrders { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
        /// <summary>
        /// Days and RecordCounts have no constructor value, so they read 0 unless the service sets
        /// them.
        /// </summary>
        public int Days { get; set; }
        public string Key { get; set; }
        public int RecordCounts { get; set; }
    }

    #endregion
}
