/*
 * Runs a stored procedure that returns promotion member group plans for one stock item, unit of
 * measure and location, for authenticated GET requests.
 */
namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel;
    using SelreVik.ServiceModel.Types;
    using global::ServiceStack;
    using System.Collections.Generic;

    [global::ServiceStack.Authenticate]
    public class PromotionMemberGroupPlanStockByLocationService : Service
    {

        [global::ServiceStack.RequiredPermission("PromotionMemberGroupPlanStockByLocation-Enquiry.GET")]
        public PromotionMemberGroupPlanStockByLocationResponse Get(PromotionMemberGroupPlanStockByLocation request)
        {
            List<pfapi70030GetPromotionMemberGroupPlanStockByLocation> resultList = null;
            // All three IDs are required; if any is missing the procedure is not run and the
            // response carries a null list rather than an empty one.
            if (request.AcLocationID != null && request.AcStockID != null && request.AcStockUOMID != null)
            {
                resultList = Db.SqlList<pfapi70030GetPromotionMemberGroupPlanStockByLocation>("EXEC dbo.pfapi70030GetPromotionMemberGroupPlanStockByLocation @AcLocationID, @AcStockID, @AcStockUOMID",
                    new { AcLocationID = request.AcLocationID, AcStockID = request.AcStockID, AcStockUOMID = request.AcStockUOMID });
            }

            return new PromotionMemberGroupPlanStockByLocationResponse()
            {
                PromotionMemberGroupPlanStockByLocation = resultList
            };
        }


    }
}
