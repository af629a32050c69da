/*
 * Returns stock receive types one page at a time. It reads the table, then either keeps only the
 * requested ID or sorts every row by description. It then slices that list in memory by page
 * number and page size. The rows go back with the count before slicing and the count in the slice.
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
    public class StockReceiveTypesService : Service
    {
        /// <summary>
        /// Default page size. Each request that sets RecordsPerPage overwrites it for this service
        /// instance.
        /// </summary>
        int RecordPerPage = 20;

        [RequiredPermission("StockReceiveType-Setup.GET")]
        public StockReceiveTypesResponse Get(StockReceiveTypes request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int totalcounts = 0;
            int countsinpage = 0;
            List<Types.AcStockReceiveType> objlist = new List<Types.AcStockReceiveType>();
            List<Types.AcStockReceiveType> templist = new List<Types.AcStockReceiveType>();

            if (request.AcStockReceiveTypeID != null)
            {
                // Db.Select reads every row first, so this ID match runs in memory, not in SQL.
                templist = Db.Select<Types.AcStockReceiveType>().Where(o => o.AcStockReceiveTypeID == request.AcStockReceiveTypeID).ToList();
            }
            else
            {
                templist = Db.Select<Types.AcStockReceiveType>().OrderBy(p => p.AcStockReceiveTypeDesc).ToList();
            }

            if (templist.Count > 0)
            {
                // Page defaults to 1. For page 3 at 20 per page, 40 rows are skipped and up to 20
                // taken, so a page past the end yields nothing.
                objlist.AddRange(
                    templist.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage)
                            .Take(RecordPerPage).ToList());

                totalcounts = templist.Count;
                countsinpage = objlist.Count;
            }

            // An empty slice, including a page past the last one, returns a response with no
            // fields set, so TotalRecords is not reported then.
            if (objlist.Count == 0)
                return new StockReceiveTypesResponse();

            else
                return new StockReceiveTypesResponse
                {
                    StockReceiveTypes = objlist,
                    TotalRecords = totalcounts,
                    TotalRecordsInPage = countsinpage
                };
        }
    }
}
