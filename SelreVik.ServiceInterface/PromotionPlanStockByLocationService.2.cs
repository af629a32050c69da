/*
 * Looks up promotion plans for stock at a location through one stored procedure that supports two
 * search modes, chosen by which request fields are filled. Two Y/N flags tell the procedure which
 * mode is active. The same six parameters are sent in both branches, so the call signature never
 * changes.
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
    public class PromotionPlanStockByLocationService : Service
    {
        [RequiredPermission("PromotionPlanStockByLocation-Enquiry.GET ")]
        public PromotionPlanStockByLocationResponse Get(PromotionPlanStockByLocation request)
        {
            List<pfapi70020GetPromotionPlanStockByLocation> pfapi70020GetPromotionPlanStockByLocation_Page = null;

            // Both flags start as N; if neither branch matches, the procedure is not run and a
            // null list is returned.
            var strIsSearchByStockID = "N";
            var strIsSearchByStockArticleNo = "N";

            // Search by StockID and StockUOMID
            if (request.AcLocationID != null && request.AcStockID != null && request.AcStockUOMID != null)
            {
                // Stock-ID mode takes priority whenever the location, stock and UOM IDs are all
                // present, even if an article number is also given; the article number is then
                // sent as an empty string.
                strIsSearchByStockID = "Y";
                strIsSearchByStockArticleNo = "N";
                var strStockArticleNo = "";

                pfapi70020GetPromotionPlanStockByLocation_Page = Db.SqlList<pfapi70020GetPromotionPlanStockByLocation>("EXEC dbo.pfapi70020GetPromotionPlanStockByLocation @AcLocationID, @strIsSearchByStockID, @AcStockID, @AcStockUOMID, @strIsSearchByStockArticleNo, @strStockArticleNo",
                    new
                    {
                        AcLocationID = request.AcLocationID,
                        strIsSearchByStockID = strIsSearchByStockID,
                        AcStockID = request.AcStockID,
                        AcStockUOMID = request.AcStockUOMID,
                        strIsSearchByStockArticleNo = strIsSearchByStockArticleNo,
                        strStockArticleNo = strStockArticleNo
                    }
                );
            }
            else if (request.AcLocationID != null && request.StockArticleNo != null)
            {

                // Article-number mode needs only the location and the article number. AcStockID
                // and AcStockUOMID are still passed as received, possibly null, with the stock-ID
                // flag set to N.
                strIsSearchByStockID = "N";
                strIsSearchByStockArticleNo = "Y";
                var strStockArticleNo = request.StockArticleNo;

                pfapi70020GetPromotionPlanStockByLocation_Page = Db.SqlList<pfapi70020GetPromotionPlanStockByLocation>("EXEC dbo.pfapi70020GetPromotionPlanStockByLocation @AcLocationID, @strIsSearchByStockID, @AcStockID, @AcStockUOMID, @strIsSearchByStockArticleNo, @strStockArticleNo",
                    new
                    {
                        AcLocationID = request.AcLocationID,
                        strIsSearchByStockID = strIsSearchByStockID,
                        AcStockID = request.AcStockID,
                        AcStockUOMID = request.AcStockUOMID,
                        strIsSearchByStockArticleNo = strIsSearchByStockArticleNo,
                        strStockArticleNo = strStockArticleNo
                    }
                );
            }

            var response = new PromotionPlanStockByLocationResponse
            {
                PromotionPlanStockByLocation = pfapi70020GetPromotionPlanStockByLocation_Page,
            };

            return response;
        }

    }
}
