/*
 * Returns stock categories to authenticated users with the category setup permission, one by ID or
 * all sorted by description, split into pages. The table is read whole, and sorting, filtering and
 * paging happen in memory before the response DTO is filled.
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
    public class StockCategoriesService : Service
    {
        private int RecordPerPage = 20;
        [RequiredPermission("StockCategory-Setup.GET")]
        public SelreVik.ServiceModel.StockCategoriesResponse Get(SelreVik.ServiceModel.StockCategories request)
        {
            // The per-page size falls back to the field, which starts at 20.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int TotalRecords = 0; int TotalRecordsInPage = 0;
            var response = new List<SelreVik.ServiceModel.Types.AcStockCategory>();
            List<SelreVik.ServiceModel.Types.AcStockCategory> coll = new List<SelreVik.ServiceModel.Types.AcStockCategory>();
            // A null ID means list everything; any other value returns only rows with that ID.
            if (request.AcStockCategoryID != null)
            {
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockCategory>().Where(o => o.AcStockCategoryID == request.AcStockCategoryID).ToList();
            }
            else
            {
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockCategory>().OrderBy(p => p.AcStockCategoryDesc).ToList();
            }
            if (coll.Count > 0)
            {
                // With 50 categories and 20 per page, page 3 skips 40 and holds 10 rows;
                // TotalRecords is 50 and TotalRecordsInPage is 10.
                response.AddRange(coll.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                TotalRecords = coll.Count;
                TotalRecordsInPage = response.Count;
            }
            // An empty page returns a default response with no list and zero counts.
            if (response.Count == 0)
            {
                return new SelreVik.ServiceModel.StockCategoriesResponse() { };
            }
            else
            {
                return new SelreVik.ServiceModel.StockCategoriesResponse() { StockCategories = response, TotalRecords = TotalRecords, TotalRecordsInPage = TotalRecordsInPage };
            }
        }
    }
}
