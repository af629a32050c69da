/*
 * Returns one page of stock write-off types to authenticated callers holding the read permission.
 * Get loads the rows, narrows them to one ID or sorts them by description, then slices the
 * requested page in memory and reports both counts.
 */
using ServiceStack;
using Funq;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;
using ServiceStack.Configuration;
using ServiceStack.OrmLite;
using System.Collections.Generic;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockWriteOffTypesService : Service
    {
        /// <summary>
        /// Default page size, which Get overwrites with the request's value when one is sent.
        /// </summary>
        int RecordPerPage = 20;

        [RequiredPermission("StockWriteOffType-Setup.GET")]
        public StockWriteOffTypesResponse Get(SelreVik.ServiceModel.StockWriteOffTypes request)
        {
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int totalRecords = 0;
            int totalRecordsInPage = 0;

            var result = new List<AcStockWriteOffType>();
            var result2 = new List<AcStockWriteOffType>();
            if (request.AcStockWriteOffTypeID != null)
            {
                // Reads every row, then keeps those matching the ID in memory, without the
                // description ordering.
                result2 = Db.Select<AcStockWriteOffType>().Where(o => o.AcStockWriteOffTypeID == request.AcStockWriteOffTypeID).ToList();
            }
            else
            {
                result2 = Db.Select<AcStockWriteOffType>().OrderBy(p => p.AcStockWriteOffTypeDesc).ToList();
            }
            if (result2.Count > 0)
            {
                // Page is one-based and defaults to 1, so with 20 per page, page 3 skips 40 rows
                // and takes rows 41 to 60.
                result.AddRange(result2.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage)
                    .ToList());
                totalRecords = result2.Count;
                totalRecordsInPage = result.Count;
            }

            // A page past the last row, or no rows at all, yields a response with no totals set.
            if (result.Count == 0)
            {
                return new StockWriteOffTypesResponse();
            }

            return new StockWriteOffTypesResponse { StockWriteOffTypes = result, TotalRecords = totalRecords, TotalRecordsInPage = totalRecordsInPage };
        }
    }
}
