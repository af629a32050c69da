/*
 * Declares a GET request for customer cash sales records in a subsidiary company database, and the
 * paged response returned for it. The route a call matches decides which fields are filled: Page
 * alone, a document date range, an edit date range, a location, or a location with a document
 * number. Fields that are not in the matched route stay null.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types.SubsidiaryCompany;

namespace SelreVik.ServiceModel
{
    #region "Sub Company POS Customer Cash Sales"
    /***************************** Sub Company POS Customer Cash Sales DTO ******************************/
    /// <summary>
    /// To get the customer cash sales record from subsidiary company database by fields.
    /// To get the customer cash sales record from subsidiary company database by document number and location.
    /// </summary>
    /// <returns>(SubCompCustomerCashSalesSimpleResponse) Type</returns>
    [RouteAttribute("/SubCompCustomerCashSales/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 1000 records")]
    [RouteAttribute("/SubCompCustomerCashSales/simple/DocumentDate/{fromDocumentDate}/{toDocumentDate}/{Page}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd HH:mm:ss")]
    [RouteAttribute("/SubCompCustomerCashSales/simple/EditDate/{fromEditDate}/{toEditDate}/{Page}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd HH:mm:ss")]
    [RouteAttribute("/SubCompCustomerCashSales/simple/Location/{locationID}/{Page}", "GET", Summary = "Get records by the given location", Notes = "Location ID based on the cash sales")]
    [RouteAttribute("/SubCompCustomerCashSales/simple/CashSale/{locationID}/{DocumentNo}", "GET", Summary = "Get a record by given the document number and location", Notes = "Header, Detail and Payment record would be return if found.")]
    [ApiAttribute("Sub Company Customer Cash Sales API")]
    [TagAttribute("Sub Company Customer Module - Transaction")]
    public class SubCompCustomerCashSalesSimple : IReturn<SubCompCustomerCashSalesSimpleResponse>
    {

        /// <summary>
        /// Page is nullable, so a route without {Page}, such as the document number lookup, leaves
        /// it null.
        /// </summary>
        public int? Page { get; set; }

        public string DocumentNo { get; set; }

        /// <summary>
        /// Dates arrive as strings in the yyyy-MM-dd HH:mm:ss form given in the route notes, so
        /// they have to be parsed.
        /// </summary>
        public string fromDocumentDate { get; set; }

        public string toDocumentDate { get; set; }

        public string fromEditDate { get; set; }

        public string toEditDate { get; set; }

        public string locationID { get; set; }
    }


    public class SubCompCustomerCashSalesSimpleResponse : IHasResponseStatus
    {

        /// <summary>
        /// Starting with an empty list and both page values set to "1" means a reply with no rows
        /// still reads as page 1 of 1.
        /// </summary>
        public SubCompCustomerCashSalesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            CashSales = new List<SubCompCustomerCashSaleSimple>();
            Page = "1";
            LastPage = "1";
        }

        public List<SubCompCustomerCashSaleSimple> CashSales { get; set; }

        public ResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// Page and LastPage are strings here, while the request's Page is an int?.
        /// </summary>
        public string Page { get; set; }

        public string LastPage { get; set; }
    }
    #endregion "Sub Company POS Customer Cash Sales"
}
