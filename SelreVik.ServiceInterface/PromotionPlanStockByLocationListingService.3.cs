/*
 * Lists promotion plan stock for one location from a stored procedure, filtered by a last-update
 * date and paged in memory after the full result is read.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack.OrmLite;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
  [Authenticate]
  public class PromotionPlanStockByLocationListingService:Service
  {
    public PromotionPlanStockByLocationListingResponse Get(PromotionPlanStockByLocationListing request)
    {
      List<pfapi70040GetPromotionPlanStockByLocationListing> results = null;

      if (request.AcLocationID != null)
      {
        Db.SetCommandTimeout(120);

        // Paging counts PageNumber from 1, so page 3 with 50 per page skips 100 rows and takes 50.
        // Page 0 or less skips nothing, since Skip treats a negative count as zero.
        results = Db.SqlList<pfapi70040GetPromotionPlanStockByLocationListing>("EXEC dbo.pfapi70040GetPromotionPlanStockByLocationListing @AcLocationID, @LastUpdateDate", new { AcLocationID = request.AcLocationID, LastUpdateDate = request.EditDateStock }).Skip((request.PageNumber - 1) * request.RecordsPerPage).Take(request.RecordsPerPage).ToList();
      }


      return new PromotionPlanStockByLocationListingResponse
      {
        PromotionPlanStockByLocationListing = results,
      };

    }


  }

}
