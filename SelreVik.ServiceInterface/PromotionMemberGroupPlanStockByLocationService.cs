/*
 * Returns member-group promotion plans for one stock unit at one location, for authenticated
 * callers holding the enquiry permission. The stored procedure runs only when location, stock and
 * UOM IDs are all present.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;

namespace SelreVik.ServiceInterface
{
    //Service decorated with Authenticate attribute
    [Authenticate]
    public class PromotionMemberGroupPlanStockByLocationService : Service
    {
        [RequiredPermission("PromotionMemberGroupPlanStockByLocation-Enquiry.GET")]
        //Service for return list of PromotionMemberGroupPlanStockByLocation
        public PromotionMemberGroupPlanStockByLocationResponse Get(PromotionMemberGroupPlanStockByLocation request)
        {
            // This stays null when any of the three IDs is missing, so the response then carries a
            // null list instead of an empty one.
            List<pfapi70030GetPromotionMemberGroupPlanStockByLocation> result = null;
            if (request.AcLocationID != null && request.AcStockID != null && request.AcStockUOMID != null)
            {
                result = Db.SqlList<pfapi70030GetPromotionMemberGroupPlanStockByLocation>("EXEC dbo.pfapi70030GetPromotionMemberGroupPlanStockByLocation @AcLocationID, @AcStockID, @AcStockUOMID", new { @AcLocationID = request.AcLocationID, @AcStockID = request.AcStockID, @AcStockUOMID = request.AcStockUOMID });


            }
            return new PromotionMemberGroupPlanStockByLocationResponse { PromotionMemberGroupPlanStockByLocation = result };
        }
    }
}
