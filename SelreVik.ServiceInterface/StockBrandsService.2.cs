/*
 * Lists stock brands for authenticated callers holding the setup GET permission: either the brand
 * matching a given ID or all brands ordered by description. All rows are fetched, then filtered
 * and paged in memory.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack.OrmLite;
using ServiceStack;
using ServiceStack.Text;
using ServiceStack.Configuration;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Login;
namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockBrandsService : Service
    {
        private int RecordPerPage = 20;
        [RequiredPermission("StockBrand-Setup.GET")]
        public SelreVik.ServiceModel.StockBrandsResponse Get(SelreVik.ServiceModel.StockBrands request)
        {
            // A missing RecordsPerPage keeps the current field value, initially 20; a value of 0
            // makes every page empty.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int TotalRecords = 0; int TotalRecordsInPage = 0;
            var response = new List<SelreVik.ServiceModel.Types.AcStockBrand>();
            List<SelreVik.ServiceModel.Types.AcStockBrand> coll = new List<SelreVik.ServiceModel.Types.AcStockBrand>();
            if (request.AcStockBrandID != null)
            {
                // Where runs on the loaded list, not in the SQL query.
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockBrand>().Where(o => o.AcStockBrandID == request.AcStockBrandID).ToList();
            }
            else
            {
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockBrand>().OrderBy(p => p.AcStockBrandDesc).ToList();
            }
            if (coll.Count > 0)
            {
                // Skip((page - 1) * size): page 2 at 20 per page skips 20 and takes rows 21 to 40;
                // a page of 0 or less skips nothing.
                response.AddRange(coll.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                TotalRecords = coll.Count;
                TotalRecordsInPage = response.Count;
            }
            // In this case TotalRecords is not sent back, even if the table has rows.
            if (response.Count == 0)
            {
                return new SelreVik.ServiceModel.StockBrandsResponse() { };
            }
            else
            {
                return new SelreVik.ServiceModel.StockBrandsResponse() { StockBrands = response, TotalRecords = TotalRecords, TotalRecordsInPage = TotalRecordsInPage };
            }
        }
    }
}
