/*
 * Looks up promotion member-group plan data for one stock and unit at a location by running a
 * stored procedure, for authenticated callers only.
 */
using System.Collections.Generic;
using ServiceStack.OrmLite;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
  [Authenticate]
  public class PromotionMemberGroupPlanStockByLocationServiceService:Service
  {
    public PromotionMemberGroupPlanStockByLocationResponse Get(PromotionMemberGroupPlanStockByLocation request)
    {
      List<pfapi70030GetPromotionMemberGroupPlanStockByLocation> results = null;

      // All three ids are required. If any is missing, the procedure is not run and the response
      // carries a null list.
      if (request.AcLocationID != null && request.AcStockID != null && request.AcStockUOMID != null)
      {
        // The procedure's parameters are bound by name from the anonymous object.
        results = Db.SqlList<pfapi70030GetPromotionMemberGroupPlanStockByLocation>("EXEC dbo.pfapi70030GetPromotionMemberGroupPlanStockByLocation @AcLocationID, @AcStockID, @AcStockUOMID", new { AcLocationID = request.AcLocationID, AcStockID = request.AcStockID, AcStockUOMID = request.AcStockUOMID });
      }


      return new PromotionMemberGroupPlanStockByLocationResponse
      {
        PromotionMemberGroupPlanStockByLocation = results,
      };

    }


  }

}
