/*
 * Defines the POST request that cancels a simplified customer quotation by its document number,
 * and the response that returns the affected quotation with a status. The document number is bound
 * from the route path, which is the request's only member.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    #region TIME: 2022-08-04

    [Api("Customer Quotation API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerQuotations/simple/cancel/{AcCusQuotationMID}", Verbs = "POST", Summary = "Cancel Customer Quotation by void all item quantity.", Notes = "AcCusQuotationMID is a document number. Request would be rejected if the Quotation being processed (matched).")]
    public class CancelCustomerQuotationSimple
    {
        public string AcCusQuotationMID { get; set; }
    }


    public class CancelCustomerQuotationSimpleResponse
    {
        /// <summary>
        /// Starts with an empty quotation and status, so neither is null when the response is
        /// serialized unless the service replaces it.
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

    #endregion

}
