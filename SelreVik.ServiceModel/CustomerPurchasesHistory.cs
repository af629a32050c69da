/*
 * Defines the GET request for a customer's purchase history, its response, and a FluentValidation
 * rule for the request. Two routes share the request: one binds only the customer ID, and the
 * other also binds a starting date from the path. The validator rejects a request without a
 * customer ID, using the error code MissingRequiredParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2022-01-07 

    [Api("Customer Purchase History API")]
    [Tag("Customer Module - Enquiry")]
    [Route("/Customers/{AcCustomerID}/PurchaseHistory", "GET", Summary = "Get purchase history records for a given Customer ID", Notes = "Purchase history included: Cash Sales, Invoice, Credit Note, Debit Note")]
    [Route("/Customers/{AcCustomerID}/{FromDate}/PurchaseHistory", "GET", Summary = "Get purchase history from given date records for a given Customer ID", Notes = "Purchase history included: Cash Sales, Invoice, Credit Note, Debit Note")]
    public class CustomerPurchasesHistory : IReturn<CustomerPurchasesHistoryResponse>
    {
        public string AcCustomerID { get; set; }
        /// <summary>
        /// Non-nullable, so on the route without {FromDate} it stays DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime FromDate { get; set; }
    }

    public class CustomerPurchasesHistoryResponse : IHasResponseStatus
    {

        /// <summary>
        /// The history list starts empty, so a customer with no matching documents gets an empty
        /// array rather than null unless the service replaces it.
        /// </summary>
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

    #endregion

    #region Request Validator 

    public class CustomerPurchasesHistoryValidator : AbstractValidator<CustomerPurchasesHistory>
    {
        public CustomerPurchasesHistoryValidator()
        {
            // NotEmpty fails for null, empty and whitespace-only IDs.
            RuleFor(x => x.AcCustomerID).NotEmpty().WithErrorCode("MissingRequiredParameter").WithMessage("AcCustomerID is required.");
        }
    }

    #endregion

}
