using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Page is nullable so the plain route leaves it null, unlike page 0 from a path. The notes put
    /// 20 records on a page, so page 2 holds records 21 to 40.
    /// </summary>
    [Api("Stock Brands API")]
    [Tag("Stock Module")]
    [Route("/StockBrands", "GET")]
    [Route("/StockBrands/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockBrands/AcStockBrandID/{AcStockBrandID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockBrands : IReturn<StockBrandsResponse>
    {
        /// <summary>
        /// Only the route used fills its field; the other stays null.
        /// </summary>
        public int? Page { get; set; }
        public string AcStockBrandID { get; set; }
    }

    [DataContract]
    public class StockBrandsResponse : IHasResponseStatus
    {
        public StockBrandsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockBrands = new List<AcStockBrand>();
        }
        [DataMember]
        public List<AcStockBrand> StockBrands { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// AutoQuery over AcStockBrand for filters beyond the fixed routes.
    /// </summary>
    [Route("/query/StockBrands")]
    public class QueryStockBrands : QueryDb<AcStockBrand>
    {
    }
}
