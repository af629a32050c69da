/*
 * Serves stock receive types to authenticated callers with the StockReceiveType-Setup.GET
 * permission. It returns either the rows for one ID or every type ordered by description. The
 * whole result is loaded first and then cut to one page in memory, so TotalRecords counts the full
 * list while the returned list holds only one page.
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
    public class StockReceiveTypesService : Service
    {
        int RecordPerPage = 20;

        [RequiredPermission("StockReceiveType-Setup.GET")]
        public StockReceiveTypesResponse Get(StockReceiveTypes request)
        {

            // A null RecordsPerPage falls back to the field's starting value of 20, and the chosen
            // size is written back to the field.
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int iTotalRecords = 0;
            int iTotalRecordsInPage = 0;
            
            List<AcStockReceiveType> result = new List<AcStockReceiveType>();
            List<AcStockReceiveType> rows = new List<AcStockReceiveType>();

            if (request.AcStockReceiveTypeID != null)
            {
                rows = Db.Select<AcStockReceiveType>().Where(o => o.AcStockReceiveTypeID == request.AcStockReceiveTypeID).ToList();

            }
            else
            {
                rows = Db.Select<AcStockReceiveType>().OrderBy(p => p.AcStockReceiveTypeDesc).ToList();
            }

            if (rows.Count > 0)
            {
                // Page defaults to 1. For example, Page 3 with 20 per page skips 40 rows and
                // returns rows 41 to 60. A page past the end gives an empty slice.
                result.AddRange(rows.Skip(((request.Page.GetValueOrDefault(1)) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                iTotalRecords   = rows.Count;
                iTotalRecordsInPage = result.Count;
            }


            // An empty page, whether there are no rows or the page is out of range, returns a bare
            // response without the list or totals set.
            if (result.Count == 0)
            {
                return new StockReceiveTypesResponse();
            }
            else
            {

                return new StockReceiveTypesResponse
                {
                    StockReceiveTypes    = result,
                    TotalRecords        = iTotalRecords,
                    TotalRecordsInPage  = iTotalRecordsInPage
                };
            }

        }
    }
}
