/*
 * Serves a read-only, paged list of stock adjustment types to authenticated callers holding the
 * GET permission. Get reads the whole table, keeps only one ID when asked or else sorts by
 * description, then cuts the requested page out in memory and returns it with the overall count
 * and the page's count.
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
    public class StockAdjustmentTypesService : Service
    {
        private int RecordPerPage = 20;

        [RequiredPermission("StockAdjustmentType-Setup.GET")]
        public StockAdjustmentTypesResponse Get(StockAdjustmentTypes request)
        {
            // The request's page size replaces the field's value; when it is omitted, the field's
            // current value stays, which is 20 on a fresh instance.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int totalRecords = 0;
            int recordsInPage = 0;
            List<AcStockAdjustmentType> AcStockAdjustmentTypeData = new List<AcStockAdjustmentType>();
            List<AcStockAdjustmentType> AcStockAdjustmentType = new List<AcStockAdjustmentType>();
            if (request.AcStockAdjustmentTypeID != null)            
                AcStockAdjustmentType = Db.Select<AcStockAdjustmentType>().Where(o => o.AcStockAdjustmentTypeID == request.AcStockAdjustmentTypeID).ToList();                        
            else
                AcStockAdjustmentType = Db.Select<AcStockAdjustmentType>().OrderBy(p => p.AcStockAdjustmentTypeDesc).ToList();
            if (AcStockAdjustmentType.Count > 0)
            {
                // Page 3 at 20 per page skips 40 rows and takes rows 41 to 60; a missing page
                // counts as 1, and page 0 or less gives a non-positive skip, which LINQ treats as
                // skipping nothing.
                AcStockAdjustmentTypeData.AddRange(AcStockAdjustmentType.Skip(((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                totalRecords = AcStockAdjustmentType.Count;
                recordsInPage = AcStockAdjustmentTypeData.Count;
            }

            if (AcStockAdjustmentTypeData.Count == 0) return new StockAdjustmentTypesResponse();
            var response = new StockAdjustmentTypesResponse { StockAdjustmentTypes = AcStockAdjustmentTypeData, TotalRecords = totalRecords, TotalRecordsInPage = recordsInPage };
            return response;
        }
    }
}
