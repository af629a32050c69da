/*
 * Describes a GET request that lists a customer's outstanding documents, and the paged response
 * returned for it. The customer ID comes from the route path. Currency, company and paging values
 * arrive as optional query values and stay null when omitted. The response starts with an empty
 * list and zero counts, which the service fills in.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region TIME: 2022-08-18

    [Api("Customer Outstanding Document Listing API")]
    [Tag("Customer Module - Enquiry")]
    [Route("/CustomerOutstandingDocumentListing/AcCustomerID/{AcCustomerID}", "GET", Summary = "Get all outstanding documents for the given customer", Notes = "All outstanding documents would be return if found.")]
    public class CustomerOutstandingDocumentListing : IReturn<CustomerOutstandingDocumentListingResponse>
    {
        [ApiMember(Description = "Customer ID.", IsRequired = true)]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Currency ID. By default system captured the customer's currency's transactions.", IsRequired = false)]
        public string AcCurrencyID { get; set; }

        [ApiMember(Description = "Company ID. System Company ID. Please provide to avoid assumption. If not provided, by default system will capture first record of Company Setup (AcCompany).", IsRequired = false)]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// Nullable, so the service can tell an omitted page from an explicit value and apply its
        /// own default.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        [ApiMember(Description = "Records Per Page. Default 99999 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    public class CustomerOutstandingDocumentListingResponse : IHasResponseStatus
    {

        /// <summary>
        /// Pre-creating the list and status means a response with no matches serializes an empty
        /// list and zero counts rather than nulls.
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

        /// <summary>
        /// TotalRecords counts across all pages, while TotalRecordsInPage counts only the current
        /// slice. For example, with 45 matches at 20 per page, page 3 would carry 45 and 5.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion

}
