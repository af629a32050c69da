/*
 * Serves stock sizes to authenticated callers with the StockSize-Setup.GET permission. It returns
 * either one size by ID or all sizes ordered by description. The full result is paged in memory,
 * so the totals describe the whole list and the returned list is one page of it.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockSizesService : Service
    {
        int RecordPerPage = 20;

        [RequiredPermission("StockSize-Setup.GET")]
        public StockSizesResponse Get(StockSizes request)
        {

            // A null RecordsPerPage keeps the field's default of 20, and the field is overwritten
            // with the size in use.
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int iTotalRecords = 0;
            int iTotalRecordsInPage = 0;
            
            List<AcStockSize> result = new List<AcStockSize>();
            List<AcStockSize> rows = new List<AcStockSize>();

            if (request.AcStockSizeID != null)
            {
                rows = Db.Select<AcStockSize>().Where(o => o.AcStockSizeID == request.AcStockSizeID).ToList();

            }
            else
            {
                rows = Db.Select<AcStockSize>().OrderBy(p => p.AcStockSizeDesc).ToList();
            }

            if (rows.Count > 0)
            {
                // Page defaults to 1 and skips (Page - 1) times the page size. With 20 per page,
                // Page 2 returns rows 21 to 40.
                result.AddRange(rows.Skip(((request.Page.GetValueOrDefault(1)) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                iTotalRecords   = rows.Count;
                iTotalRecordsInPage = result.Count;
            }


            // No rows, or a page beyond the last, gives a bare response with no list or totals
            // set.
            if (result.Count == 0)
            {
                return new StockSizesResponse();
            }
            else
            {

                return new StockSizesResponse
                {
                    StockSizes    = result,
                    TotalRecords        = iTotalRecords,
                    TotalRecordsInPage  = iTotalRecordsInPage
                };
            }

        }
    }
}
