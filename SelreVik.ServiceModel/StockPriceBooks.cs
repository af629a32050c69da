/*
 * Declares the price book GET request and its paged response. Besides paging, a caller can ask for
 * one book by its ID, filter that book to one stock with AcStockID, or ask for books changed since
 * EditDate. The response carries the StockPriceBook list with the overall and per-page counts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;


namespace SelreVik.ServiceModel
{
    [Api("Stock Price Book API")]
    [Tag("Stock Module - Enquiry")]
    [Route("/StockPriceBooks", "GET")]
    [Route("/StockPriceBooks/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockPriceBooks/AcStockPriceBookMID/{AcStockPriceBookMID}", "GET", Summary = "Get record for given Stock Price Book ID", Notes = "")]
    [Route("/StockPriceBooks/EditDate/{EditDate}", "GET", Summary = "Get records that since last changed for a given date.", Notes = "Each page consinsts of 20 records.")]
    public class StockPriceBooks : IReturn<StockPriceBooksResponse>
    {
        /// <summary>
        /// The EditDate route parses its path segment into the DateTime? property below, so the
        /// segment must be in a form DateTime parsing accepts, such as YYYY-MM-DD.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        [ApiMember(Description = "Stock Price Book ID")]
        public string AcStockPriceBookMID { get; set; }

        /// <summary>
        /// No route names this property, so it arrives only through the query string, for example
        /// /StockPriceBooks/AcStockPriceBookMID/X?AcStockID=Y.
        /// </summary>
        [ApiMember(Description = "Stock ID. Filter in a given Stock Price Book ID")]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Edit Date. YYYY-MM-DD.")]
        public DateTime? EditDate { get; set; }
    }

    public class StockPriceBooksResponse : IHasResponseStatus
    {
        /// <summary>
        /// The response starts empty with zero counts, so nothing is null when no book matches.
        /// </summary>
        public StockPriceBooksResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockPriceBooks = new List<StockPriceBook>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<StockPriceBook> StockPriceBooks { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }


        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }

}
