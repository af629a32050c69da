/*
 * Returns one stock-balance record for a location and stock unit by running a stored procedure
 * with a raised timeout. The boolean search flag is turned into "Y" or "N" for the procedure.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using System.Linq;
using SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceInterface;

[Authenticate]
public class SubCompStockBalanceLocationService : Service
{
    [RequiredPermission("SubCompStockBalanceLocationEnquiry-Enquiry.GET")]
    public SubCompStockBalanceLocationResponse Get(SubCompStockBalanceLocation request)
    {
        pfapi50010SubCompStockBalanceLocation record = new();
        // The procedure takes this flag as a "Y"/"N" string rather than a boolean.
        var strIsSearchByAcStockCompanyID = (request.IsSearchByAcStockCompanyID) ? "Y" : "N";

        // Set on the connection before the call so that it applies to the procedure below.
        Db.SetCommandTimeout(120); // 120s timeout
        // The request thread waits on .Result, and FirstOrDefault leaves Result null when no row
        // matches.
        record = Db.SqlListAsync<pfapi50010SubCompStockBalanceLocation>("EXEC pfapi50010SubCompStockBalanceLocation @AcLocationID, @strIsSearchByAcStockCompanyID, @AcStockID, @AcStockUOMID, @AcStockCompanyID", new
        {
            AcLocationID = request.AcLocationID,
            strIsSearchByAcStockCompanyID = strIsSearchByAcStockCompanyID,
            AcStockID = request.AcStockID,
            AcStockUOMID = request.AcStockUOMID,
            AcStockCompanyID = request.AcStockCompanyID
        }).Result.FirstOrDefault();

        return new SubCompStockBalanceLocationResponse
        {
            Result = record
        };
    }
}
