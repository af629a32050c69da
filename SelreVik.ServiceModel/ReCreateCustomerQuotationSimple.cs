/*
 * Defines the POST contract that rebuilds an existing customer quotation. The document number
 * comes from the path and the replacement content from the body. The response returns the
 * resulting quotation with a status, and the route notes say a matched quotation is rejected.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Quotation API")]
    [Tag("Customer Module - Transaction")]

    [Route("/CustomerQuotations/simple/recreate/{AcCusQuotationMID}", Verbs = "POST", Summary = "Re-Create Customer Quotation.", Notes = "AcCusQuotationMID is a document number. Request would be rejected if the Quotation being processed (matched).")]

    public class ReCreateCustomerQuotationSimple
    {
        public string AcCusQuotationMID { get; set; }
        /// <summary>
        /// The body part of the request; it is bound separately from the path value above.
        /// </summary>
        public CustomerQuotationSimple CustomerQuotation { get; set; }
    }

    public class ReCreateCustomerQuotationSimpleResponse
    {
        /// <summary>
        /// Both members start non-null, so the reply is complete even when only the status is set.
        /// </summary>
        public ReCreateCustomerQuotationSimpleResponse()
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
