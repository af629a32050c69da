/*
 * Fetches the promotion-plan stock listing for one location through a stored procedure, passing a
 * last-update date, and returns one page of it. Paging is done in memory after all rows are read.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class PromotionPlanStockByLocationListingService : Service
    {
        [RequiredPermission("PromotionPlanStockByLocationListing-Enquiry.GET")]
        public PromotionPlanStockByLocationListingResponse Get(PromotionPlanStockByLocationListing request)
        {
            List<pfapi70040GetPromotionPlanStockByLocationListing> pfapi70040GetPromotionPlanStockByLocationListing_Page = null;

            // Without a location ID the procedure is skipped and the listing is returned as null.
            if (request.AcLocationID != null)
            {
                // EditDateStock is passed to the procedure as its @LastUpdateDate parameter.
                var lastUpdateDate = request.EditDateStock;

                OrmLiteConfig.SetCommandTimeout(Db, 120);

                // PageNumber 2 with RecordsPerPage 50 skips 50 rows and takes 50. A PageNumber of
                // 1 or below skips nothing, and a RecordsPerPage of 0 yields an empty list.
                pfapi70040GetPromotionPlanStockByLocationListing_Page =
                    Db.SqlList<pfapi70040GetPromotionPlanStockByLocationListing>(
                    "EXEC dbo.pfapi70040GetPromotionPlanStockByLocationListing @AcLocationID, @LastUpdateDate",
                    new
                                                             {
                                request.AcLocationID,
                                LastUpdateDate = lastUpdateDate
                            }).Skip((request.PageNumber - 1) * request.RecordsPerPage).Take(request.RecordsPerPage).ToList();
            }

            var response = new PromotionPlanStockByLocationListingResponse()
            {
                PromotionPlanStockByLocationListing = pfapi70040GetPromotionPlanStockByLocationListing_Page,
            };

            return response;
        }
    }
}
