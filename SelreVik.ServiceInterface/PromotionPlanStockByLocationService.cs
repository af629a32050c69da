/*
 * Looks up promotion plans for stock at a location through one stored procedure that has two
 * search modes chosen by Y/N flags. A full stock ID plus UOM ID takes priority, and the article
 * number is used only when either of those is missing. With no location, or with neither
 * identifier complete, no query runs and the response list is null.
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
    public class PromotionPlanStockByLocationService : Service
    {
        [RequiredPermission("PromotionPlanStockByLocation-Enquiry.GET ")]
        //Service for return list of PromotionPlanStockByLocation
        public PromotionPlanStockByLocationResponse Get(PromotionPlanStockByLocation request)
        {
            List<pfapi70020GetPromotionPlanStockByLocation> result = null;
            // Both flags start as N. Each branch then sets exactly one flag to Y and the other to
            // N.
            string strIsSearchByStockID = "N";
            string strIsSearchByStockArticleNo = "N";
            if (request.AcLocationID != null && request.AcStockID != null && request.AcStockUOMID != null)
            {
                strIsSearchByStockID = "Y";
                strIsSearchByStockArticleNo = "N";
                // The stock ID search sends the article number as an empty string.
                string strStockArticleNo = "";
                result = Db.SqlList<pfapi70020GetPromotionPlanStockByLocation>("EXEC dbo.pfapi70020GetPromotionPlanStockByLocation @AcLocationID, @strIsSearchByStockID, @AcStockID, @AcStockUOMID, @strIsSearchByStockArticleNo, @strStockArticleNo", new { @AcLocationID = request.AcLocationID, @strIsSearchByStockID = strIsSearchByStockID, @AcStockID = request.AcStockID, @AcStockUOMID = request.AcStockUOMID, @strIsSearchByStockArticleNo = strIsSearchByStockArticleNo, @strStockArticleNo = strStockArticleNo });


            }
            else if (request.AcLocationID != null && request.StockArticleNo != null)
            {
                strIsSearchByStockID = "N";
                strIsSearchByStockArticleNo = "Y";
                string strStockArticleNo = request.StockArticleNo;
                // AcStockID and AcStockUOMID still come from the request here and may be null or
                // only partly set. They are sent alongside the N stock ID flag.
                result = Db.SqlList<pfapi70020GetPromotionPlanStockByLocation>("EXEC dbo.pfapi70020GetPromotionPlanStockByLocation @AcLocationID, @strIsSearchByStockID, @AcStockID, @AcStockUOMID, @strIsSearchByStockArticleNo, @strStockArticleNo", new { @AcLocationID = request.AcLocationID, @strIsSearchByStockID = strIsSearchByStockID, @AcStockID = request.AcStockID, @AcStockUOMID = request.AcStockUOMID, @strIsSearchByStockArticleNo = strIsSearchByStockArticleNo, @strStockArticleNo = strStockArticleNo });

            }
            return new PromotionPlanStockByLocationResponse { PromotionPlanStockByLocation = result };
        }
    }
}
