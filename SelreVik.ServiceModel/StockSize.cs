/*
 * Declares the ServiceStack GET request for stock sizes and its paged response. The three routes
 * share one request type and fill either nothing, Page, or AcStockSizeID from the path.
 * RecordsPerPage has no route segment and arrives only through the query string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region AcStockSize
    //Type : GET AcStockSize

    [Api("Stock Sizes API")]
    [Tag("Stock Module")]
    [Route("/StockSizes", "GET")]
    [Route("/StockSizes/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockSizes/AcStockSizeID/{AcStockSizeID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockSizes : IReturn<StockSizesResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        /// <summary>
        /// Filled only by the AcStockSizeID route; null on the list and page routes.
        /// </summary>
        public string AcStockSizeID { get; set; }
    }


    public class StockSizesResponse : IHasResponseStatus
    {
        public StockSizesResponse()
        {
            ResponseStatus = new ResponseStatus();
            // Starts empty with both counts at 0, so a search with no matches still returns a list
            // and zero totals.
            this.StockSizes = new List<AcStockSize>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcStockSize> StockSizes { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
    #endregion
}
