/*
 * Defines a ServiceStack GET contract that lists outstanding sales orders for one customer,
 * together with its response and a FluentValidation validator. Results can be filtered by an
 * optional document date range and are paged. Only AcCustomerID is required; the date and paging
 * fields are nullable, so a caller may leave them out. The response constructor fills in an empty
 * list, zero counts and a ResponseStatus, so a result with no matches still returns those non-null
 * values.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{

    #region Request & Response

    [Api("Customer Sales Order Outstanding Listing")]
    [Tag("Customer Module - Enquiry")]
    [Route("/CustomerSalesOrderOutstandingListing", "GET", Summary = "Get all outstanding Sales Order documents for the given customer", Notes = "All outstanding Sales Order documents would be return if found.")]
    public class CustomerSalesOrderOutstandingListing : IReturn<CustomerSalesOrderOutstandingListingResponse>
    {
        [ApiMember(Description = "Customer ID.", IsRequired = true)]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Document Date From")]
        public DateTime? DateFrom { get; set; }

        [ApiMember(Description = "Document Date To")]
        public DateTime? DateTo { get; set; }

        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    public class CustomerSalesOrderOutstandingListingResponse : IHasResponseStatus
    {
        public CustomerSalesOrderOutstandingListingResponse()
        {
            ResponseStatus = new ResponseStatus();
            CustomerSalesOrderOutstandingListing = new List<Types.pfapi71660GetCustomerSalesOrderOutstandingListing>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        /// <summary>
        /// Each entry uses the pfapi71660GetCustomerSalesOrderOutstandingListing type from the
        /// Types namespace.
        /// </summary>
        [DataMember]
        public List<Types.pfapi71660GetCustomerSalesOrderOutstandingListing> CustomerSalesOrderOutstandingListing { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// With 45 matching records and 20 per page, page 3 gives TotalRecords 45 and
        /// TotalRecordsInPage 5.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
    #endregion

    #region Validators
    public class CustomerSalesOrderOutstandingListingValidator : AbstractValidator<CustomerSalesOrderOutstandingListing>
    {
        public CustomerSalesOrderOutstandingListingValidator()
        {
            // NotEmpty rejects a null, empty or whitespace-only ID with error code
            // MissingRequiredParameter.
            RuleFor(x => x.AcCustomerID).NotEmpty().WithErrorCode("MissingRequiredParameter").WithMessage("AcCustomerID is required.");
        }
    }
    #endregion
}
