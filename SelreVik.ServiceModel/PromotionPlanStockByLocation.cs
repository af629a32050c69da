/*
 * GET request for stock promotion prices with two routes. The first fills location, stock and UOM
 * IDs. The second fills location and article number, leaving the stock and UOM IDs null unless
 * given in the query string.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Promotion API")]
    [TagAttribute(Name = "Promotion Module")]
    [Route("/Promotion/Stock/{AcLocationID}/{AcStockID}/{AcStockUOMID}", "GET", Summary = "Get Stock Promotion Price by given Location, StockID, Stock UOM ID")]
    [Route("/Promotion/Stock/StockArticleNo/{AcLocationID}/{StockArticleNo}", "GET", Summary = "Get Stock Promotion Price by given Location, Stock Article Number")]
    public class PromotionPlanStockByLocation : IReturn<PromotionPlanStockByLocationResponse>
    {
        public string AcLocationID { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
        public string StockArticleNo { get; set; }
    }
}
