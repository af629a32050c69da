/*
 * GET request for member-group promotion prices. All three values come from path segments of its
 * single route, so a request matches only when location, stock and UOM IDs are all in the path.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Promotion API")]
    [TagAttribute(Name = "Promotion Module")]
    [Route("/Promotion/MemberGroup/{AcLocationID}/{AcStockID}/{AcStockUOMID}", "GET", Summary = "Get Member Group Stock Promotion Price by given Location, StockID, Stock UOM ID")]
    public class PromotionMemberGroupPlanStockByLocation : IReturn<PromotionMemberGroupPlanStockByLocationResponse>
    {
        public string AcLocationID { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
    }
}
