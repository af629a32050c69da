/*
 * Serves an authenticated GET for stock receive types that needs the StockReceiveType-Setup.GET
 * permission. It loads either the rows matching the requested ID or every row sorted by
 * description, then cuts one page from that list in memory. The response carries the page's rows,
 * the full match count and the page's row count, or is left empty when the page has no rows.
 */
using System.Collections.Generic;

using System.Linq;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;

using System.Windows.Forms;


using ServiceStack;
using System.ServiceModel;
using System.ServiceModel.Web;

using SelreVik.ServiceModel;
using SelreVik.ServiceInterface;


using System.Net.Http;

using ServiceStack.Web;
using ServiceStack.OrmLite;

using SmartAccLibrary;

using System.Runtime.Serialization.Json;

using Microsoft.VisualBasic.CompilerServices;


namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockReceiveTypesService : Service
    {
        /// <summary>
        /// Page size used when the request gives none; Get overwrites it with the request's
        /// RecordsPerPage for the rest of the call.
        /// </summary>
        private int RecordPerPage = 20;

        [RequiredPermission("StockReceiveType-Setup.GET")]
        public StockReceiveTypesResponse Get(StockReceiveTypes request)
        {


            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;


            int intCountTotalRecords = 0;
            int intCountTotalPages = 0;


            List<ServiceModel.Types.AcStockReceiveType> results = new List<ServiceModel.Types.AcStockReceiveType>();
            List<ServiceModel.Types.AcStockReceiveType> tempStockReceiveTypes = new List<ServiceModel.Types.AcStockReceiveType>();


            if (request.AcStockReceiveTypeID != null)
            {


                // Select<T>() loads the whole table and the ID filter runs in memory with LINQ, so
                // this branch is unsorted; an ID matching no row leads to an empty response.
                tempStockReceiveTypes = Db
                    .Select<ServiceModel.Types.AcStockReceiveType>()
                    .Where(o => o.AcStockReceiveTypeID == request.AcStockReceiveTypeID).ToList()
                    ;



            }
            else
            {
                tempStockReceiveTypes = Db.Select<ServiceModel.Types.AcStockReceiveType>()
                    .OrderBy(p => p.AcStockReceiveTypeDesc).ToList();

            }


            if (tempStockReceiveTypes.Count > 0)
            {



                // Page is 1-based and defaults to 1: page 3 with 20 per page skips 40 rows and
                // takes rows 41 to 60, while a page past the end takes nothing.
                results.AddRange(
                tempStockReceiveTypes.Skip(((request.Page ?? 1) - 1) *
                                    RecordPerPage).Take(RecordPerPage).ToList()
                );

                intCountTotalRecords = tempStockReceiveTypes.Count;
                // Holds the number of rows on this page, not a page count; it is sent as
                // TotalRecordsInPage.
                intCountTotalPages = results.Count;

            }



            // Both no match and a page past the end land here, giving a response with no list and
            // no totals set.
            if (results.Count == 0)
            {
                return new StockReceiveTypesResponse();



            }
            else
            {
                return new StockReceiveTypesResponse { StockReceiveTypes = results, TotalRecords = intCountTotalRecords, TotalRecordsInPage = intCountTotalPages };
            }




        }//end public






    }//end class

}
