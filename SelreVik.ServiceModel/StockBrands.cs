/*
 * Declares the stock brand GET request and its response. Paging arrives as Page and
 * RecordsPerPage, both null when not sent, and the ID route narrows the result to one brand. The
 * response returns the page of brands with the grand total and the count in this page.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Stock Brands API")]
    [Tag("Stock Module")]
    [Route("/StockBrands", "GET")]
    [Route("/StockBrands/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockBrands/AcStockBrandID/{AcStockBrandID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockBrands : IReturn<StockBrandsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        public string AcStockBrandID { get; set; }
    }

    public class StockBrandsResponse : IHasResponseStatus
    {
        /// <summary>
        /// The empty list and status are created up front and both counts start at zero, so an
        /// empty result serializes as [] with zero totals.
        /// </summary>
        public StockBrandsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockBrands = new List<AcStockBrand>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;

        }

        [DataMember]
        public List<AcStockBrand> StockBrands { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }


        /// <summary>
        /// TotalRecords counts all matches across pages, while TotalRecordsInPage counts only the
        /// list returned. For example, 45 matches at 20 per page give 45 overall and 5 in page 3.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }



    }

}
