/*
 * Returns a paged listing of promotion plan stock for one location, filtered by a last-update
 * date, for authenticated and permitted callers. The full procedure result is paged in memory.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.Logging;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    //Service decorated with Authenticate attribute
    [Authenticate]
    public class PromotionPlanStockByLocationListingService : Service
    {
        [RequiredPermission("PromotionPlanStockByLocationListing-Enquiry.GET")]
        //Service for return list of PromotionPlanStockByLocationListing
        public PromotionPlanStockByLocationListingResponse Get(PromotionPlanStockByLocationListing request)
        {
            List<pfapi70040GetPromotionPlanStockByLocationListing> result = null;
            // Unless both location and EditDateStock are given, no query runs and the response
            // list is null.
            if (request.AcLocationID != null && request.EditDateStock!=null)
            {
                Db.SetCommandTimeout(120);

                // EditDateStock is sent as @LastUpdateDate. PageNumber is 1-based, so PageNumber 2
                // with RecordsPerPage 50 skips 50 rows and takes the next 50.
                result = Db.SqlList<pfapi70040GetPromotionPlanStockByLocationListing>("EXEC dbo.pfapi70040GetPromotionPlanStockByLocationListing @AcLocationID, @LastUpdateDate", new { @AcLocationID = request.AcLocationID, @LastUpdateDate = request.EditDateStock }).Skip((request.PageNumber - 1) * request.RecordsPerPage).Take(request.RecordsPerPage).ToList();

            }
            return new PromotionPlanStockByLocationListingResponse { PromotionPlanStockByLocationListing = result };
        }
    }
}
