/*
 * GET contract that takes an AcCustomerID from the path and returns that customer's purchase
 * history as a list, together with a response status.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Request Objects

    #region GET

    [Api("Customer Purchase History API")]
    [Tag("Customer Module - Enquiry")]
    [Route("/Customers/PurchaseHistoryPOS/{AcCustomerID}", "GET", Summary = "Get purchase history records for a given Customer ID", Notes = "Purchase history included all databases (if configured any) Cash Sales")]
    public class CustomerPurchasesHistoryPOS : IReturn<CustomerPurchasesHistoryPOSResponse>
    {
        /// <summary>
        /// Filled from the only placeholder of the only route, so a request through that route
        /// carries a value here.
        /// </summary>
        public string AcCustomerID { get; set; }
    }

    #endregion
    #endregion

    #region Response Objects

    #region GET

    public class CustomerPurchasesHistoryPOSResponse : IHasResponseStatus
    {
        public CustomerPurchasesHistoryPOSResponse()
        {
            // Both members start non-null, so a customer with no history yields an empty list
            // rather than null.
            ResponseStatus = new ResponseStatus();
            CustomerPurchaseHistoryPOS = new List<CustomerPurchaseHistoryPOS>();
        }

        [DataMember]
        public List<CustomerPurchaseHistoryPOS> CustomerPurchaseHistoryPOS { get; set; }


        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }        
    }
    #endregion

    #endregion
}
