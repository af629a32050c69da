/*
 * Answers authenticated GET requests for stock adjustment types, returning one type by ID or all
 * types sorted by description. Each call reads every row, filters or sorts in memory with LINQ,
 * then slices one page and reports counts.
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
    public class StockAdjustmentTypesService : Service
    {
        private int RecordPerPage = 20;
        /// <summary>
        /// Callers need an authenticated session plus this permission before the method runs.
        /// </summary>
        [RequiredPermission("StockAdjustmentType-Setup.GET")]
        public SelreVik.ServiceModel.StockAdjustmentTypesResponse Get(SelreVik.ServiceModel.StockAdjustmentTypes request)
        {
            // A supplied RecordsPerPage overrides the default of 20 and stays stored in this
            // field.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int TotalRecords = 0; int TotalRecordsInPage = 0;
            var response = new List<SelreVik.ServiceModel.Types.AcStockAdjustmentType>();
            List<SelreVik.ServiceModel.Types.AcStockAdjustmentType> coll = new List<SelreVik.ServiceModel.Types.AcStockAdjustmentType>();
            if (request.AcStockAdjustmentTypeID != null)
            {
                // The ID match is applied in memory after all rows are loaded, and the result is
                // not sorted.
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockAdjustmentType>().Where(o => o.AcStockAdjustmentTypeID == request.AcStockAdjustmentTypeID).ToList();
            }
            else
            {
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockAdjustmentType>().OrderBy(p => p.AcStockAdjustmentTypeDesc).ToList();
            }
            if (coll.Count > 0)
            {
                // Page defaults to 1: page 3 at 20 per page skips 40 and takes rows 41 to 60, so
                // 45 rows yield 5.
                response.AddRange(coll.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                TotalRecords = coll.Count;
                TotalRecordsInPage = response.Count;
            }
            // No rows, or a page past the end, returns a response with no list and zero counts.
            if (response.Count == 0)
            {
                return new SelreVik.ServiceModel.StockAdjustmentTypesResponse() { };
            }
            else
            {
                return new SelreVik.ServiceModel.StockAdjustmentTypesResponse() { StockAdjustmentTypes = response, TotalRecords = TotalRecords, TotalRecordsInPage = TotalRecordsInPage };
            }
        }
    }
}
