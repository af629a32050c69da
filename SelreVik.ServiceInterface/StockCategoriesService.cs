/*
 * Lists stock categories for authenticated callers with the category GET permission, one page at a
 * time. Get loads all categories, narrows them to a single ID or sorts them by description, slices
 * out the requested page and reports how many rows matched in all and how many the page holds.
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
    public class StockCategoriesService : Service
    {
        private int RecordPerPage = 20;

        [RequiredPermission("StockCategory-Setup.GET")]
        public StockCategoriesResponse Get(StockCategories request)
        {
            // This value drives both the skip and the take below, so a request's page size shifts
            // where every page starts.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int totalRecords = 0;
            int recordsInPage = 0;
            List<AcStockCategory> AcStockCategoryData = new List<AcStockCategory>();
            List<AcStockCategory> AcStockCategory = new List<AcStockCategory>();
            if (request.AcStockCategoryID != null)
                AcStockCategory = Db.Select<AcStockCategory>().Where(o => o.AcStockCategoryID == request.AcStockCategoryID).ToList();
            else
                AcStockCategory = Db.Select<AcStockCategory>().OrderBy(p => p.AcStockCategoryDesc).ToList();
            if (AcStockCategory.Count > 0)
            {
                AcStockCategoryData.AddRange(AcStockCategory.Skip(((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                // This total counts every matching row before paging, so with 45 rows at 20 per
                // page only pages 1 to 3 return data.
                totalRecords = AcStockCategory.Count;
                recordsInPage = AcStockCategoryData.Count;
            }

            // An empty slice is answered with a bare response rather than one carrying zero
            // counts.
            if (AcStockCategoryData.Count == 0) return new StockCategoriesResponse();
            var response = new StockCategoriesResponse { StockCategories = AcStockCategoryData, TotalRecords = totalRecords, TotalRecordsInPage = recordsInPage };
            return response;
        }
    }
}
