/*
 * Defines the POST request that re-creates a simplified customer quotation, and its response. The
 * document number comes from the route path, while the replacement quotation record travels in the
 * request body.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    #region TIME: 2022-08-04 

    [Api("Customer Quotation API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerQuotations/simple/recreate/{AcCusQuotationMID}", Verbs = "POST", Summary = "Re-Create Customer Quotation.", Notes = "AcCusQuotationMID is a document number. Request would be rejected if the Quotation being processed (matched).")]
    public class ReCreateCustomerQuotationSimple
    {
        public string AcCusQuotationMID { get; set; }
        /// <summary>
        /// Nested record from the body. The route fills only the top-level AcCusQuotationMID, not
        /// any field inside this record.
        /// </summary>
        public CustomerQuotationSimple CustomerQuotation { get; set; }
    }


    public class ReCreateCustomerQuotationSimpleResponse
    {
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

    #endregion

}
