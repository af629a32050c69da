/*
 * Declares the request for a customer's purchase history and the response that carries it. The
 * customer ID is always taken from the path, and a second route also takes a start date. The
 * response holds a list of CustomerPurchaseHistory entries alongside a ResponseStatus.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Both routes bind AcCustomerID from the path. Only the second binds FromDate, for example
    /// /Customers/C001/2020-01-31/PurchaseHistory.
    /// </summary>
    [Api("Customer Purchase History API")]
    [Tag("Customer Module")]
    [Route("/Customers/{AcCustomerID}/PurchaseHistory", "GET", 
        Summary = "Get purchase history records for a given Customer ID", 
        Notes = "Purchase history included: Cash Sales, Invoice, Credit Note, Debit Note")]
    [Route("/Customers/{AcCustomerID}/{FromDate}/PurchaseHistory", "GET",
        Summary = "Get purchase history from given date records for a given Customer ID",
        Notes = "Purchase history included: Cash Sales, Invoice, Credit Note, Debit Note")]

    public class CustomerPurchasesHistory : IReturn<CustomerPurchasesHistoryResponse>
    { 
        public string AcCustomerID { get; set; }

        /// <summary>
        /// The type is non-nullable, so on the first route it keeps default(DateTime), which is
        /// DateTime.MinValue, unless a value is supplied another way.
        /// </summary>
        public DateTime FromDate { get; set; }
    }

    public class CustomerPurchasesHistoryResponse : IHasResponseStatus
    {
        public CustomerPurchasesHistoryResponse()
        {
            ResponseStatus = new ResponseStatus();
            CustomerPurchaseHistory = new List<CustomerPurchaseHistory>();
        }
        [DataMember]
        public List<CustomerPurchaseHistory> CustomerPurchaseHistory { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
