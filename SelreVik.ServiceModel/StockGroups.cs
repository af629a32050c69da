/*
 * Stock group GET request and response, with the same shape as the brand and category pairs. The
 * request takes nullable paging inputs and an optional group ID from the ID route. The response
 * holds the group list and two totals.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;


namespace SelreVik.ServiceModel
{
    [Api("Stock Groups API")]
    [Tag("Stock Module")]
    [Route("/StockGroups", "GET")]
    [Route("/StockGroups/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockGroups/AcStockGroupID/{AcStockGroupID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockGroups : IReturn<StockGroupsResponse>
    {
        /// <summary>
        /// Page is nullable, so an omitted page is null rather than 0. The page route fills it from
        /// the path; for example, /StockGroups/page/2 gives 2.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        public string AcStockGroupID { get; set; }
    }

    public class StockGroupsResponse : IHasResponseStatus
    {
        /// <summary>
        /// Every member starts non-null or zero, so the service fills in only what it finds.
        /// </summary>
        public StockGroupsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockGroups = new List<AcStockGroup>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcStockGroup> StockGroups { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }


        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
