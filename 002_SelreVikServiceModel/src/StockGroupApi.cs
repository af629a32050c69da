using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Page is nullable, so the plain route leaves it null. The notes put 20 records on a page, so
    /// page 2 holds records 21 to 40.
    /// </summary>
    [Api("Stock Groups API")]
    [Tag("Stock Module")]
    [Route("/StockGroups", "GET")]
    [Route("/StockGroups/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockGroups/AcStockGroupID/{AcStockGroupID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockGroups : IReturn<StockGroupsResponse>
    {
        /// <summary>
        /// Only the route used fills its field; the other stays null.
        /// </summary>
        public int? Page { get; set; }
        public string AcStockGroupID { get; set; }
    }

    [DataContract]
    public class StockGroupsResponse : IHasResponseStatus
    {
        public StockGroupsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockGroups = new List<AcStockGroup>();
        }
        [DataMember]
        public List<AcStockGroup> StockGroups { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>
    /// AutoQuery over AcStockGroup for filters beyond the fixed routes.
    /// </summary>
    [Route("/query/StockGroups")]
    public class QueryStockGroups : QueryDb<AcStockGroup>
    {
    }
}
