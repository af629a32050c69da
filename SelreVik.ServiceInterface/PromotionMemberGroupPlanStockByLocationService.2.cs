/*
 * Runs one stored procedure that lists member-group promotion plans for a single stock item and
 * unit of measure at a location, and returns its rows unchanged with no paging.
 */
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class PromotionMemberGroupPlanStockByLocationService : Service
    {
        [RequiredPermission("PromotionMemberGroupPlanStockByLocation-Enquiry.GET")]
        public PromotionMemberGroupPlanStockByLocationResponse Get(PromotionMemberGroupPlanStockByLocation request)
        {
            // Stays null, and is returned as null, unless the location, stock and UOM IDs are all
            // supplied; in that case the procedure is not called.
            List<pfapi70030GetPromotionMemberGroupPlanStockByLocation> pfapi70030GetPromotionMemberGroupPlanStockByLocation_Page = null;

            if (request.AcLocationID != null && request.AcStockID != null && request.AcStockUOMID != null)
            {

                // The anonymous object's properties bind by name to the three placeholders, which
                // are passed to the procedure in the order location, stock, UOM.
                pfapi70030GetPromotionMemberGroupPlanStockByLocation_Page = Db.SqlList<pfapi70030GetPromotionMemberGroupPlanStockByLocation>("EXEC dbo.pfapi70030GetPromotionMemberGroupPlanStockByLocation @AcLocationID, @AcStockID, @AcStockUOMID",
                    new
                    {
                        AcLocationID = request.AcLocationID,
                        AcStockID = request.AcStockID,
                        AcStockUOMID = request.AcStockUOMID
                    }
                );
            }

            var response = new PromotionMemberGroupPlanStockByLocationResponse
            {
                PromotionMemberGroupPlanStockByLocation = pfapi70030GetPromotionMemberGroupPlanStockByLocation_Page,
            };

            return response;                
        }
    }
}
