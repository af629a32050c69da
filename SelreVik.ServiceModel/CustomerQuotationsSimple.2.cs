/*
 * Defines the GET contract for customer quotations. The routes list all quotations, return one
 * page, or fetch one by AcCusQuotationMID with its header and detail. The response holds the
 * quotations and a status.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Quotation API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerQuotations/simple", "GET")]
    [Route("/CustomerQuotations/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerQuotations/simple/Quotation/{AcCusQuotationMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class CustomerQuotationsSimple : IReturn<CustomerQuotationsSimpleResponse>
    {
        /// <summary>
        /// Null unless the call came through /page/{Page}.
        /// </summary>
        public int? Page { get; set; }
        public string AcCusQuotationMID { get; set; }
    }

    public class CustomerQuotationsSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list starts empty, so a document number that matches nothing yields an empty list,
        /// not null.
        /// </summary>
        public CustomerQuotationsSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            Quotations = new List<CustomerQuotationSimple>();
        }

        public List<CustomerQuotationSimple> Quotations { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

}
