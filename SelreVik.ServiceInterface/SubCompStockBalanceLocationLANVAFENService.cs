/*
 * Serves a GET stock-balance enquiry by location by passing the request's filters to
 * pfapi50011SubCompStockBalanceLocationLANVAFEN as named parameters. Null text filters become
 * empty strings and the two search switches are sent as Y or N, so every parameter always carries
 * a value. The response holds all returned rows and also the first row on its own.
 */
using System;
using System.Data;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SubCompStockBalanceLocationLANVAFENService : Service
    {

        [RequiredPermission("SubCompStockBalanceLocationLANVAFENEnquiry-Enquiry.GET")]
        public SubCompStockBalanceLocationLANVAFENResponse Get(SubCompStockBalanceLocationLANVAFEN request)
        {

            // The article-number switch depends on whether StockArticleNo has text; e.g. null or
            // empty sends N, while the article number itself is still sent as an empty string.
            var isSearchByAcStockCompanyID = request.IsSearchByAcStockCompanyID ? "Y" : "N";
            var isSearchByStockArticleNo = string.IsNullOrEmpty(request.StockArticleNo) ? "N" : "Y";

            // Gives the procedure up to 120 seconds on this connection.
            OrmLiteConfig.SetCommandTimeout(Db, 120);

            // Each parameter name carries a p prefix, and the EXEC text binds every procedure
            // argument @X to @pX by name, so the order of this array does not have to follow the
            // procedure's argument order.
            IDbDataParameter[] parameters = {

            Db.CreateParam("pAcLocationID", request.AcLocationID ?? string.Empty, DbType.String),
            Db.CreateParam("pIsSearchByAcStockCompanyID", isSearchByAcStockCompanyID, DbType.String),
            Db.CreateParam("pAcStockID", request.AcStockID ?? string.Empty, DbType.String),
            Db.CreateParam("pAcStockUOMID", request.AcStockUOMID ?? string.Empty, DbType.String),
            Db.CreateParam("pAcStockCompanyID", request.AcStockCompanyID ?? string.Empty, DbType.String),
            Db.CreateParam("pAcStockCompanyIDList", request.AcStockCompanyIDList ?? string.Empty, DbType.String),
            Db.CreateParam("pAcStockIDList", request.AcStockIDList ?? string.Empty, DbType.String),
            Db.CreateParam("pAcStockUOMIDList", request.AcStockUOMIDList ?? string.Empty, DbType.String),
            Db.CreateParam("pIsSearchByStockArticleNo", isSearchByStockArticleNo, DbType.String),
            Db.CreateParam("pStockArticleNo", request.StockArticleNo ?? string.Empty, DbType.String)
            };

            var results = Db.SqlList<pfapi50011SubCompStockBalanceLocationLANVAFEN>("EXEC pfapi50011SubCompStockBalanceLocationLANVAFEN  @AcLocationID = @pAcLocationID,@IsSearchByAcStockCompanyID = @pIsSearchByAcStockCompanyID,@AcStockID = @pAcStockID,@AcStockUOMID = @pAcStockUOMID,@AcStockCompanyID = @pAcStockCompanyID,@AcStockCompanyIDList = @pAcStockCompanyIDList,@AcStockIDList = @pAcStockIDList,@AcStockUOMIDList = @pAcStockUOMIDList,@IsSearchByStockArticleNo = @pIsSearchByStockArticleNo,@StockArticleNo = @pStockArticleNo", parameters);

            // Result is null when the procedure returns no rows.
            return new SubCompStockBalanceLocationLANVAFENResponse 
            {
                Results = results,
                Result = results.FirstOrDefault()
            };
        }

    }
    
}
