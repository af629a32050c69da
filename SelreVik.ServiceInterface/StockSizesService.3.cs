/*
 * Serves stock sizes as one page. It loads every row, then either filters to the requested ID or
 * orders by description. It then cuts the requested page out of that list in memory. The response
 * carries the page, the pre-paging total and the page's own count.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Data;
using ServiceStack.Logging;
using Microsoft.VisualBasic;
using SmartAccLibrary;
using Types = SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockSizesService : Service
    {
        /// <summary>
        /// Fallback page size of 20, replaced for this instance whenever the request supplies
        /// RecordsPerPage.
        /// </summary>
        int RecordPerPage = 20;

        [RequiredPermission("StockSize-Setup.GET")]
        public StockSizesResponse Get(StockSizes request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int totalcounts = 0;
            int countsinpage = 0;
            List<Types.AcStockSize> objlist = new List<Types.AcStockSize>();
            List<Types.AcStockSize> templist = new List<Types.AcStockSize>();

            if (request.AcStockSizeID != null)
            {
                // The whole table is fetched before this Where, so the ID comparison is done in
                // memory.
                templist = Db.Select<Types.AcStockSize>().Where(o => o.AcStockSizeID == request.AcStockSizeID).ToList();
            }
            else
            {
                templist = Db.Select<Types.AcStockSize>().OrderBy(p => p.AcStockSizeDesc).ToList();
            }

            if (templist.Count > 0)
            {
                // With no Page given, page 1 is used. Page 2 at 20 per page skips 20 and takes up
                // to 20, so rows 21 to 40 of the list.
                objlist.AddRange(
                    templist.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage)
                            .Take(RecordPerPage).ToList());

                totalcounts = templist.Count;
                countsinpage = objlist.Count;
            }

            // No rows on this page gives a bare response without totals, even when other pages
            // hold rows.
            if (objlist.Count == 0)
                return new StockSizesResponse();

            else
                return new StockSizesResponse
                {
                    StockSizes = objlist,
                    TotalRecords = totalcounts,
                    TotalRecordsInPage = countsinpage
                };
        }
    }
}
