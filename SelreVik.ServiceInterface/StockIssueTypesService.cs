/*
 * Serves a paged list of stock issue types to authenticated callers. The table is read in full, or
 * filtered to one ID, and sorted by description when unfiltered. It is then sliced in memory by
 * page number and page size. The response carries the page's rows, the full match count and the
 * count on the page, or is left empty when the page has no rows.
 */
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.OrmLite;
using System.Collections.Generic;
using System.Linq;
using Types = SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockIssueTypesService : Service
    {
        /// <summary>
        /// Default page size of 20. Get overwrites it with the request's RecordsPerPage when one is
        /// supplied, so the field holds the size used by the last call on this instance.
        /// </summary>
        private int RecordPerPage = 20;

        [RequiredPermission("StockIssueType-Setup.GET")]
        public StockIssueTypesResponse Get(StockIssueTypes request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int intTotalRecordsInPage = 0;
            int intTotalRecords = 0;

            var result = new List<Types.AcStockIssueType>();

            List<Types.AcStockIssueType> getData = new List<Types.AcStockIssueType>();            

            // When an ID is given, the whole table is still selected and then filtered in memory,
            // giving zero or more rows with no ordering applied.
            if (request.AcStockIssueTypeID != null)
            {
                getData = Db.Select<Types.AcStockIssueType>().Where(o => o.AcStockIssueTypeID == request.AcStockIssueTypeID).ToList();
            }
            else
            {
                getData = Db.Select<Types.AcStockIssueType>().OrderBy(p => p.AcStockIssueTypeDesc).ToList();
            }

            if (getData.Count > 0)
            {
                // Skips (page − 1) × size rows, with page defaulting to 1: page 3 at size 20 skips
                // 40 and takes rows 41–60. A page of 0 or less gives a negative skip, which LINQ
                // treats as zero, so the first page comes back.
                result.AddRange(getData.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                intTotalRecords = getData.Count;
                intTotalRecordsInPage = result.Count;
            }

            // A page past the end yields no rows, and the response then omits both totals, the
            // same as a query with no matches.
            if (result.Count == 0) return new StockIssueTypesResponse();

            return new StockIssueTypesResponse { StockIssueTypes = result, TotalRecords = intTotalRecords, TotalRecordsInPage = intTotalRecordsInPage };
        }
    }
}
