using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Each route fills just one of Page, EditDate or AcStockID, and the others stay null. A stock
    /// ID may return several rows when the stock has several units of measure.
    /// </summary>
    [Api("Stocks API")]
    [Tag("Stock Module")]
    [Route("/Stocks", "GET")]
    [Route("/Stocks/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/Stocks/EditDate/{EditDate}", "GET", Summary = "Get records that since last changed for a given date. Each page consinsts of 20 records.")]
    [Route("/Stocks/StockID/{AcStockID}", "GET", Summary = "Get records for given stock ID", Notes = "Multiple records could be returned for multi-uom stocks")]
    public class Stocks : IReturn<StocksResponse>
    {
        public int? Page { get; set; }
        /// <summary>
        /// Nullable, so "no date filter" is null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? EditDate { get; set; }
        public string AcStockID { get; set; }
    }

    [DataContract]
    public class StocksResponse : IHasResponseStatus
    {
        public StocksResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            // Starts empty, so a stock ID with no match returns an empty list.
            this.Stocks = new List<Acvw_AcStockCompany>();
        }
        [DataMember]
        public List<Acvw_AcStockCompany> Stocks { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/Stocks")]
    public class QueryStocks : QueryDb<Acvw_AcStockCompany>
    {
    }
}
