/*
 * GET request and paged response for stock price books. The routes select everything, a page, one
 * price book by ID, or those changed since an edit date. AcStockID and RecordsPerPage have no
 * route, so they arrive only as query or body values. The response returns the price books with
 * the total match count and the count on the current page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    // request class

    [Api("Stock Price Book API")]
    [Tag("Stock Module - Enquiry")]
    [Route("/StockPriceBooks", Verbs = "GET")]
    [Route("/StockPriceBooks/page/{Page}",
        Verbs = "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records"
    )]
    [Route("/StockPriceBooks/AcStockPriceBookMID/{AcStockPriceBookMID}",
            Verbs = "GET",
            Summary = "Get record for given Stock Price Book ID",
            Notes = ""
    )]
    [Route("/StockPriceBooks/EditDate/{EditDate}",
           Verbs = "GET",
           Summary = "Get records that since last changed for a given date.",
           Notes = "Each page consinsts of 20 records."
    )]

    public class StockPriceBooks : IReturn<StockPriceBooksResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { set; get; }
        /// <summary>
        /// Nullable with no default here, so leaving it out gives null, and the 20-record default
        /// has to be applied elsewhere.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { set; get; }
        [ApiMember(Description = "Stock Price Book ID")]
        public string AcStockPriceBookMID { set; get; }
        /// <summary>
        /// The description says this filters inside a given price book, so on its own it narrows
        /// nothing without AcStockPriceBookMID.
        /// </summary>
        [ApiMember(Description = "Stock ID. Filter in a given Stock Price Book ID")]
        public string AcStockID { set; get; }
        /// <summary>
        /// The /EditDate/{EditDate} route gives the path text for ServiceStack to parse into a
        /// DateTime, in the YYYY-MM-DD form the description states. Text that does not parse fails
        /// binding.
        /// </summary>
        [ApiMember(Description = "Edit Date. YYYY-MM-DD.")]
        public DateTime? EditDate { set; get; }
    }

    //response
    public class StockPriceBooksResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starts with an empty list and zero counts, so a response with no matches is still
        /// complete.
        /// </summary>
        public StockPriceBooksResponse()
        {
            ResponseStatus = new ResponseStatus();
            StockPriceBooks = new List<StockPriceBook>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<StockPriceBook> StockPriceBooks { set; get; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { set; get; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { set; get; }
    }
}
