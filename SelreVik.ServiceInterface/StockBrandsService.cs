/*
 * Returns stock brands page by page to authenticated callers holding the brand GET permission.
 * Every row is loaded, then either filtered to one ID or sorted by description, and the chosen
 * page is sliced from that list in memory along with its counts.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [ServiceStack.Authenticate]
    public class StockBrandsService : Service
    {
        private int RecordPerPage = 20;

        [RequiredPermission("StockBrand-Setup.GET")]
        public StockBrandsResponse Get(StockBrands request)
        {
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int totalRecords = 0;
            int recordsInPage = 0;
            List<AcStockBrand> AcStockBrandData = new List<AcStockBrand>();
            List<AcStockBrand> AcStockBrand = new List<AcStockBrand>();
            // Both branches read the whole table first; the ID filter and the sort run on the
            // loaded list, and only the unfiltered list is ordered by description.
            if (request.AcStockBrandID != null)
                AcStockBrand = Db.Select<AcStockBrand>().Where(o => o.AcStockBrandID == request.AcStockBrandID).ToList();
            else
                AcStockBrand = Db.Select<AcStockBrand>().OrderBy(p => p.AcStockBrandDesc).ToList();
            if (AcStockBrand.Count > 0)
            {
                AcStockBrandData.AddRange(AcStockBrand.Skip(((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                totalRecords = AcStockBrand.Count;
                recordsInPage = AcStockBrandData.Count;
            }

            // A page past the end, a page size of zero or an unknown ID all end here with a fresh
            // response whose list and totals are left unset.
            if (AcStockBrandData.Count == 0) return new StockBrandsResponse();
            var response = new StockBrandsResponse { StockBrands = AcStockBrandData, TotalRecords = totalRecords, TotalRecordsInPage = recordsInPage };
            return response;
        }
    }
}
