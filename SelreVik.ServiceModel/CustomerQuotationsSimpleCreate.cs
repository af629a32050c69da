/*
 * Defines the POST request that creates a simplified customer quotation from a record in the body,
 * and the response that returns a quotation with a status.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    #region TIME: 2022-08-04 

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
        /// Both members start as new, empty objects, so callers can read them without null checks
        /// unless the service replaces them.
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

    #endregion

}
