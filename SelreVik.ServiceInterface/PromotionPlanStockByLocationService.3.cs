/*
 * Fetches promotion plan data for stock at a location through one stored procedure that runs in
 * one of two modes, chosen from the request and signalled by Y/N flags. Lookup by stock id and
 * unit wins when both are given with the location. Otherwise an article number with the location
 * is used. With neither, the procedure is not run and the response holds a null list.
 */
using System.Collections.Generic;
using ServiceStack.OrmLite;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
  [Authenticate]
  public class PromotionPlanStockByLocationService:Service
  {
    public PromotionPlanStockByLocationResponse Get(PromotionPlanStockByLocation request)
    {
      List<pfapi70020GetPromotionPlanStockByLocation> results = null;

      string strIsSearchByStockID = "N";
      string strIsSearchByStockArticleNo = "N";

      if (request.AcLocationID != null && request.AcStockID != null && request.AcStockUOMID != null)
      {
        strIsSearchByStockID = "Y";
        strIsSearchByStockArticleNo = "N";
        string strStockArticleNo = "";
        // The procedure takes all six parameters in both modes, so the unused article number is
        // sent as an empty string.
        results = Db.SqlList<pfapi70020GetPromotionPlanStockByLocation>("EXEC dbo.pfapi70020GetPromotionPlanStockByLocation @AcLocationID, @strIsSearchByStockID, @AcStockID, @AcStockUOMID, @strIsSearchByStockArticleNo, @strStockArticleNo", new { AcLocationID = request.AcLocationID, strIsSearchByStockID = strIsSearchByStockID, AcStockID = request.AcStockID, AcStockUOMID = request.AcStockUOMID, strIsSearchByStockArticleNo = strIsSearchByStockArticleNo, strStockArticleNo = strStockArticleNo });
      }
      else if(request.AcLocationID != null && request.StockArticleNo != null)
      {
        strIsSearchByStockID = "N";
        strIsSearchByStockArticleNo = "Y";
        string strStockArticleNo = request.StockArticleNo;
        // The stock id and unit are still passed here as the request holds them, which may be
        // null.
        results = Db.SqlList<pfapi70020GetPromotionPlanStockByLocation>("EXEC dbo.pfapi70020GetPromotionPlanStockByLocation @AcLocationID, @strIsSearchByStockID, @AcStockID, @AcStockUOMID, @strIsSearchByStockArticleNo, @strStockArticleNo", new { AcLocationID = request.AcLocationID, strIsSearchByStockID = strIsSearchByStockID, AcStockID = request.AcStockID, AcStockUOMID = request.AcStockUOMID, strIsSearchByStockArticleNo = strIsSearchByStockArticleNo, strStockArticleNo = strStockArticleNo });
      }

      return new PromotionPlanStockByLocationResponse
      {
        PromotionPlanStockByLocation = results,
      };

    }


  }

}
