/*
 * Defines the GET request for simplified customer quotations and its response. Three routes bind
 * nothing, a page number or a single document number into the same request. Whichever of Page and
 * AcCusQuotationMID its route does not fill stays null unless sent as a query value.
 */
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2022-08-04

    [Api("Customer Quotation API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerQuotations/simple", "GET")]
    [Route("/CustomerQuotations/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerQuotations/simple/Quotation/{AcCusQuotationMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerQuotationsSimple : IReturn<CustomerQuotationsSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcCusQuotationMID { get; set; }

    }
    public class CustomerQuotationsSimpleResponse : IHasResponseStatus
    {

        public CustomerQuotationsSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            Quotations = new List<CustomerQuotationSimple>();
        }

        public List<CustomerQuotationSimple> Quotations { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
        /// <summary>
        /// Results and Total are not set by the constructor, so they stay null and 0 unless the
        /// service fills them. Quotations starts as an empty list.
        /// </summary>
        public List<CustomerQuotationSimple> Results { get; set; }
        public long Total { get; set; }
    }

    #endregion
}
