/*
 * Serves authenticated, permission-checked requests for stock write-off types, returning either
 * the one matching an ID or all of them sorted by description. The result is then paged in memory
 * and returned with its total and in-page counts.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockWriteOffTypesService : Service
    {
        private int RecordPerPage = 20;
        [RequiredPermission("StockWriteOffType-Setup.GET")]
        public StockWriteOffTypesResponse Get(StockWriteOffTypes request)
        {
            // A page size given in the request replaces the field's value; otherwise the current
            // value, starting at 20, is kept.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int RecordInPage = 0;
            int TotalRecord = 0;
            var items = new List<AcStockWriteOffType>();
            var tmpitems = new List<AcStockWriteOffType>();
            if (request.AcStockWriteOffTypeID != null)
            {
                // Every row is selected, then filtered in memory by ID.
                tmpitems = Db.Select<AcStockWriteOffType>().Where(o => o.AcStockWriteOffTypeID == request.AcStockWriteOffTypeID).ToList();
            }
            else
            {
                tmpitems = Db.Select<AcStockWriteOffType>().OrderBy(p => p.AcStockWriteOffTypeDesc).ToList();
            }
            if (tmpitems.Count > 0)
            {
                // Page defaults to 1; for example, page 3 with 20 per page skips 40 rows and takes
                // up to 20.
                items.AddRange(tmpitems.Skip(((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                TotalRecord = tmpitems.Count;
                RecordInPage = items.Count;
            }
            // No matches, or a page past the end, gives a response with no list or counts set.
            if (items.Count == 0) return new StockWriteOffTypesResponse();
            return new StockWriteOffTypesResponse
            {
                StockWriteOffTypes = items,
                TotalRecords = TotalRecord,
                TotalRecordsInPage = RecordInPage
            };
        }
    }
}
