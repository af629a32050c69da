/*
 * Defines the POST contract that cancels a customer quotation named by its document number in the
 * URL. The response echoes the quotation back with a status. Per the route notes, item quantities
 * are voided, and a quotation already matched is rejected.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Quotation API")]
    [Tag("Customer Module - Transaction")]

    [Route("/CustomerQuotations/simple/cancel/{AcCusQuotationMID}", Verbs = "POST", Summary = "Cancel Customer Quotation by void all item quantity.", Notes = "AcCusQuotationMID is a document number. Request would be rejected if the Quotation being processed (matched).")]

    public class CancelCustomerQuotationSimple
    {
        /// <summary>
        /// Bound from the {AcCusQuotationMID} path segment; the request carries no other field.
        /// </summary>
        public string AcCusQuotationMID { get; set; }
    }

    public class CancelCustomerQuotationSimpleResponse
    {
        /// <summary>
        /// Both members start as fresh instances, so a handler can fill them in place without null
        /// checks.
        /// </summary>
        public CancelCustomerQuotationSimpleResponse()
        {
            CustomerQuotation = new CustomerQuotationSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public CustomerQuotationSimple CustomerQuotation { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
