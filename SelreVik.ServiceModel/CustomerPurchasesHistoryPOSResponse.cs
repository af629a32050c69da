/*
 * Carries the purchase history rows for the requested customer along with a status; the
 * constructor creates both, so an empty history serializes as an empty list, not as null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    public class CustomerPurchasesHistoryPOSResponse : IHasResponseStatus
    {
        public CustomerPurchasesHistoryPOSResponse()
        {
            ResponseStatus = new ResponseStatus();
            CustomerPurchaseHistoryPOS = new List<CustomerPurchaseHistoryPOS>();
        }

        [DataMember]
        public List<CustomerPurchaseHistoryPOS> CustomerPurchaseHistoryPOS { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
