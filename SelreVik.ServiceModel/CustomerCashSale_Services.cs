/*
 * Defines the simple customer cash sale endpoints under /CustomerCashSales/simple. GET requests
 * select records by page, by document number, by document-date range or by edit-date range, and a
 * POST creates one CustomerCashSaleSimple. Each route template binds its placeholders to the
 * property of the same name. The handler fills the response's CashSales list and ResponseStatus.
 */
using System.Collections.Generic;

using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    #region Customer Cash Sales (Simple)
    //Get record(s)
    [Api("Customer Cash Sales API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerCashSales/simple", "GET")]
    [Route("/CustomerCashSales/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerCashSales/simple/CashSale/{DocumentNo}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header, Detail and Payment record would be return if found.")]
    [Route("/CustomerCashSales/simple/DocumentDate/{fromDocumentDate}/{toDocumentDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/CustomerCashSales/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class CustomerCashSalesSimple : IReturn<CustomerCashSalesSimpleResponse>
    {
        /// <summary>
        /// Set by /page/{Page}. On the other routes it stays null unless given as a query value.
        /// </summary>
        public int? Page { get; set; }

        public string DocumentNo { get; set; }

        /// <summary>
        /// The dates stay as strings in the yyyy-MM-dd form named in the route Notes, and nothing
        /// here parses or validates them. Both bounds sit in one template, so a date route matches
        /// only when the from and to segments are both present.
        /// </summary>
        public string fromDocumentDate { get; set; }

        public string toDocumentDate { get; set; }

        public string fromEditDate { get; set; }

        public string toEditDate { get; set; }

    }

    public class CustomerCashSalesSimpleResponse : IHasResponseStatus
    {
        public CustomerCashSalesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            CashSales = new List<CustomerCashSaleSimple>();
        }

        public List<CustomerCashSaleSimple> CashSales { get; set; }


        public ResponseStatus ResponseStatus { get; set; }
    }

    //Insert Record

    [Api("Customer Cash Sales API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerCashSales/simple", Verbs = "POST", Summary = "Create a record for Customer Cash Sales", Notes = "DocumentNo is a primary key")]
    public class CreateCustomerCashSaleSimple
    {
        public CustomerCashSaleSimple CustomerCashSale { get; set; }
    }

    public class CreateCustomerCashSaleSimpleResponse
    {
        /// <summary>
        /// Both members start non-null, so a caller can read them without a null check even when
        /// nothing was set.
        /// </summary>
        public CreateCustomerCashSaleSimpleResponse()
        {
            CustomerCashSale = new CustomerCashSaleSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerCashSaleSimple CustomerCashSale { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion
}
