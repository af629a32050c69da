/*
 * Defines the POST contract that creates one customer quotation from a CustomerQuotationSimple
 * body. The response returns the created quotation with a status.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Quotation API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerQuotations/simple", Verbs = "POST", Summary = "Create a record for Customer Quotation", Notes = "AcCusQuotationMID is a primary key")]
    public class CreateCustomerQuotationSimple
    {
        public CustomerQuotationSimple CustomerQuotation { get; set; }
    }

    public class CreateCustomerQuotationSimpleResponse
    {
        /// <summary>
        /// Both members start non-null, so a handler writes into them directly without creating
        /// them first.
        /// </summary>
        public CreateCustomerQuotationSimpleResponse()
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
