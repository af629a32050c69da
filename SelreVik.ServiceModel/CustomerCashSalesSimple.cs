/*
 * Defines the GET contract for customer cash sales. The routes list all sales, return one page,
 * fetch one document with its header, detail and payment parts, or filter by a document-date or
 * edit-date range. Each route binds only its own path segments, so the properties a call leaves
 * null show which lookup it used.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Cash Sales API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerCashSales/simple", "GET")]
    [Route("/CustomerCashSales/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerCashSales/simple/CashSale/{DocumentNo}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header, Detail and Payment record would be return if found.")]
    [Route("/CustomerCashSales/simple/DocumentDate/{fromDocumentDate}/{toDocumentDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/CustomerCashSales/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerCashSalesSimple : IReturn<CustomerCashSalesSimpleResponse>
    {
        public int? Page { get; set; }
        public string DocumentNo { get; set; }
        /// <summary>
        /// Kept as strings, so the yyyy-MM-dd format in the route notes is not checked when the
        /// path is bound; each range needs both its from and to segments.
        /// </summary>
        public string fromDocumentDate { get; set; }
        public string toDocumentDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class CustomerCashSalesSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list starts empty, so a search that finds nothing returns an empty list rather than
        /// null.
        /// </summary>
        public CustomerCashSalesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            CashSales = new List<CustomerCashSaleSimple>();
        }

        public List<CustomerCashSaleSimple> CashSales { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
}
