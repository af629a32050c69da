/*
 * Requests purchase history for one customer, whose ID is the only path segment of the only route;
 * the request has no paging or date filters.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [Api("Customer Purchase History API")]
    [Tag("Customer Module - Enquiry")]
    [Route("/Customers/PurchaseHistoryPOS/{AcCustomerID}", "GET",
        Summary = "Get purchase history records for a given Customer ID",
        Notes = "Purchase history included all databases (if configured any) Cash Sales")]
    public class CustomerPurchasesHistoryPOS : IReturn<CustomerPurchasesHistoryPOSResponse>
    {
        public string AcCustomerID { get; set; }
    }
}
