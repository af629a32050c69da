/*
 * Result of the purchase-order request. The constructor sets the three strings to empty so none
 * starts null, while ResponseStatus starts null.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    public class SDSPurchaseOrderCreationResponse : IHasResponseStatus
    {
        public SDSPurchaseOrderCreationResponse()
        {
            resultCode = string.Empty;
            message = string.Empty;
            errorCode = string.Empty;
        }

        public string resultCode { get; set; }
        public string message { get; set; }
        public string errorCode { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }
}
