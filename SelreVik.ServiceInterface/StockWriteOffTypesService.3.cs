/*
 * Serves authenticated, permission-checked reads of stock write-off types: it loads the rows
 * through OrmLite, either narrows them to one ID or sorts them by description, then pages the list
 * in memory.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockWriteOffTypesService : Service   
    {
        /// <summary>
        /// Default page size; Get overwrites it with the request's value when one is given.
        /// </summary>
        private int RecordPerPage = 20;

        [RequiredPermission("StockWriteOffType-Setup.GET")]
        public StockWriteOffTypesResponse Get(StockWriteOffTypes request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int TotalRecords = 0;
            int TotalRecordsInPage = 0;

            List<AcStockWriteOffType> destTypes = new List<AcStockWriteOffType>();
            List<AcStockWriteOffType> StockWriteOffTypes = new List<AcStockWriteOffType>();

            if (request.AcStockWriteOffTypeID != null)
            {
                // Select loads every row, so the ID filter runs in memory, not in SQL.
                StockWriteOffTypes = Db.Select<AcStockWriteOffType>().Where(o => o.AcStockWriteOffTypeID == request.AcStockWriteOffTypeID).ToList() ;
            }
            else
            {
                StockWriteOffTypes = Db.Select<AcStockWriteOffType>().OrderBy(p => p.AcStockWriteOffTypeDesc).ToList();
            }


            if (StockWriteOffTypes.Count > 0)
            {
                // Page defaults to 1; page 3 at 20 per page skips 40 rows and takes the next 20.
                destTypes.AddRange(
                    StockWriteOffTypes.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList()
                );

                // Counts the whole list, not just this page.
                TotalRecords = StockWriteOffTypes.Count();
                TotalRecordsInPage = destTypes.Count();
            }


            // No rows, or a page past the end, returns a response with nothing set.
            if (destTypes.Count == 0)
                return new StockWriteOffTypesResponse();

            return new StockWriteOffTypesResponse
            {
                StockWriteOffTypes = destTypes,
                TotalRecords = TotalRecords,
                TotalRecordsInPage = TotalRecordsInPage
            };


        }

    }
}
