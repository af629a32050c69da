using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Page is nullable, so the plain route leaves it null and not 0. The notes put 20 records on a
    /// page, so page 3 holds records 41 to 60.
    /// </summary>
    [Api("Stock Category API")]
    [Tag("Stock Module")]
    [Route("/StockCategories", "GET")]
    [Route("/StockCategories/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockCategories/AcStockCategoryID/{AcStockCategoryID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockCategories : IReturn<StockCategoriesResponse>
    {
        /// <summary>
        /// Only the route used fills its field; the other stays null.
        /// </summary>
        public int? Page { get; set; }
        public string AcStockCategoryID { get; set; }
    }

    [DataContract]
    public class StockCategoriesResponse : IHasResponseStatus
    {
        public StockCategoriesResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockCategories = new List<AcStockCategory>();
        }
        [DataMember]
        public List<AcStockCategory> StockCategories { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// AutoQuery over AcStockCategory for filters beyond the fixed routes.
    /// </summary>
    [Route("/query/StockCategories")]
    public class QueryStockCategories : QueryDb<AcStockCategory>
    {
    }
}
