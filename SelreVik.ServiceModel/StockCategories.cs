/*
 * Declares the stock category GET request, which returns the list, one page or a single ID, along
 * with a response carrying a page of categories and two counts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;


namespace SelreVik.ServiceModel
{
    [Api("Stock Category API")]
    [Tag("Stock Module")]
    [Route("/StockCategories", "GET")]
    [Route("/StockCategories/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockCategories/AcStockCategoryID/{AcStockCategoryID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockCategories : IReturn<StockCategoriesResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        /// <summary>
        /// On the ID route this is bound from the path, otherwise from the query string. It is null
        /// when absent.
        /// </summary>
        public string AcStockCategoryID { get; set; }

    }

    public class StockCategoriesResponse : IHasResponseStatus
    {
        /// <summary>
        /// The constructor presets an empty list, an empty status and zero counts, so a response
        /// with no categories still has every field present.
        /// </summary>
        public StockCategoriesResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockCategories = new List<AcStockCategory>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcStockCategory> StockCategories { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }


        /// <summary>
        /// At 20 per page, 41 categories give TotalRecords 41 and TotalRecordsInPage 20 on pages 1
        /// and 2, then 1 on page 3.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }

}
