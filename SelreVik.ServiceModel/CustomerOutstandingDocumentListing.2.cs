/*
 * Defines the GET contract that lists every outstanding document for one customer, with optional
 * currency, company and paging filters. The response reports the current page's rows and the total
 * across all pages. The customer comes from the path; the route has no slots for the other
 * filters, so they arrive through the query string or body.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [Api("Customer Outstanding Document Listing API")]
    [Tag("Customer Module - Enquiry")]
    [Route("/CustomerOutstandingDocumentListing/AcCustomerID/{AcCustomerID}", "GET", Summary = "Get all outstanding documents for the given customer", Notes = "All outstanding documents would be return if found.")]
    public class CustomerOutstandingDocumentListing : IReturn<CustomerOutstandingDocumentListingResponse>
    {
        [ApiMember(Description = "Customer ID.", IsRequired = true)]
        public string AcCustomerID { get; set; }

        /// <summary>
        /// When left null, the description says the customer's own currency is used.
        /// </summary>
        [ApiMember(Description = "Currency ID. By default system captured the customer's currency's transactions.", IsRequired = false)]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// When left null, the description says the first AcCompany record is assumed, which can
        /// pick the wrong company where several exist.
        /// </summary>
        [ApiMember(Description = "Company ID. System Company ID. Please provide to avoid assumption. If not provided, by default system will capture first record of Company Setup (AcCompany).", IsRequired = false)]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// Nullable so an absent value can fall back to page 1; with RecordsPerPage also absent,
        /// page 1 of 99999 rows is implied.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 99999 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    public class CustomerOutstandingDocumentListingResponse : IHasResponseStatus
    {
        /// <summary>
        /// The counts start at 0 and the list empty, so a reply the handler leaves untouched reads
        /// as no outstanding documents.
        /// </summary>
        public CustomerOutstandingDocumentListingResponse()
        {
            ResponseStatus = new ResponseStatus();
            CustomerOutstandingDocumentListing = new List<pfapi70060GetCustomerOutstandingDocumentListing>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;

        }

        [DataMember]
        public List<pfapi70060GetCustomerOutstandingDocumentListing> CustomerOutstandingDocumentListing { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        /// <summary>
        /// For example, with 45 rows at 20 per page, page 3 has TotalRecordsInPage 5 while
        /// TotalRecords stays 45.
        /// </summary>
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
