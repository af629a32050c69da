/*
 * Declares one GET request with three routes for stock balance quantities per location. It selects
 * by article number, by stock and unit, or by edit date alone. The response starts with an empty
 * Stocks list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Stocks With Location Balance Quatity API")]
    [Tag("Stock Module")]
    [Route("/StocksWithLocationBalance/StockArticleNo/{StockArticleNo}", "GET", 
        Summary = "Get all stocks record's location balance quantity by given the corresponding Article Number",
        Notes = "All colors and sizes of the stock would be presented if found for the given Article Number. Pass in list of AcLocationID (Optional). Pass in EditDate if only want to return for those info and quantity changed since the given date.")]
    [Route("/StocksWithLocationBalance/StockID/{AcStockID}/{AcStockUOMID}", "GET", 
        Summary = "Get specific stock record's location balance quantity",
        Notes = "Stock's location balance quantity would be return if found. Pass in list of AcLocationID (Optional). Pass in EditDate if only want to return for those info and quantity changed since the given date.")]
    [Route("/StocksWithLocationBalance/{EditDate}", "GET", 
        Summary = "Get specific stock record's location balance quantity",
        Notes = "Stock's location balance quantity would be return if found. Pass in list of AcLocationID (Optional). Pass in EditDate (Compulsory) if only want to return for those info and quantity changed since the given date. Default return 20 records per page. Not recommended due to tentative very long query time needed.")]
    public class StocksWithLocationBalance : IReturn<StocksWithLocationBalanceResponse>
    {
        public string StockArticleNo { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// No path segment binds this. It can only arrive outside the path, such as in the query
        /// string, and it stays null when omitted.
        /// </summary>
        public string[] AcLocationID { get; set; }
        /// <summary>
        /// This is non-nullable. On the two routes that do not bind it, it stays DateTime.MinValue
        /// unless passed separately; for example, /StocksWithLocationBalance/StockID/S1/U1 leaves
        /// it at MinValue.
        /// </summary>
        public DateTime EditDate { get; set; }
        /// <summary>
        /// No route binds Page, so it is null unless sent outside the path.
        /// </summary>
        public int? Page { get; set; }
    }

    public class StocksWithLocationBalanceResponse : IHasResponseStatus
    {
        /// <summary>
        /// A non-null Stocks list lets an empty match serialize as an empty array.
        /// </summary>
        public StocksWithLocationBalanceResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Stocks = new List<pfapi70050GetStockWithLocationBalanceListing>();
        }
        [DataMember]
        public List<pfapi70050GetStockWithLocationBalanceListing> Stocks { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }


}
