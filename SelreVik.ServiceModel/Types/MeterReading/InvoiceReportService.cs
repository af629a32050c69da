/*
 * Declares two GET endpoints that page through invoices: the full list, filtered by contract, date
 * range and status, and the PendingReview subset, filtered by contract and flag date. Both return
 * an InvoiceListResponse wrapped in ApiResponse. Filters arrive as plain strings and paging values
 * as nullable ints, and nothing here parses them or applies the default page size of 50 and the
 * cap of 200 that the route notes describe.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types.CustomerInvoice;

namespace SelreVik.ServiceModel.Types.MeterReading
{
    [Route("/api/invoices", "GET",
        Summary = "Paginated invoice list (excludes Voided unless status=Voided)",
        Notes    = "Filters: contractNo, fromDate, toDate, status. Pagination default 50, max 200.")]
    public class GetInvoices : IReturn<ApiResponse<InvoiceListResponse>>
    {
        [DataMember] public string contractNo { get; set; }
        [DataMember] public string fromDate { get; set; }
        [DataMember] public string toDate { get; set; }
        [DataMember] public string status { get; set; }
        [DataMember] public int?    page { get; set; }
        [DataMember] public int?    pageSize { get; set; }
    }

    [Route("/api/invoices/pending-review", "GET",
        Summary = "Invoices flagged PendingReview by an amendment (EP-03)",
        Notes    = "Filters: contractNo, flagDate. Pagination default 50, max 200.")]
    public class GetPendingReviewInvoices : IReturn<ApiResponse<InvoiceListResponse>>
    {
        [DataMember] public string contractNo { get; set; }
        [DataMember] public string flagDate { get; set; }
        [DataMember] public int?    page { get; set; }
        [DataMember] public int?    pageSize { get; set; }
    }

    [DataContract]
    public class InvoiceListResponse
    {
        public InvoiceListResponse()
        {
            // Because the constructor starts the list empty, code that adds invoices never meets a
            // null list, and a result with no matches still has a list to send.
            invoices = new List<AcCusInvoiceMSimple>();
        }

        [DataMember] public List<AcCusInvoiceMSimple> invoices { get; set; }
        [DataMember] public int totalRecords { get; set; }
        [DataMember] public int totalPages { get; set; }
        [DataMember] public int page { get; set; }
        [DataMember] public int pageSize { get; set; }
        /// <summary>
        /// The next page is nullable so that a response can report that no next page exists. For
        /// example, 120 records at a page size of 50 make 3 pages, and page 3 has no page after it.
        /// </summary>
        [DataMember] public int? nextPage { get; set; }
    }
}
