/*
 * Answers an authenticated GET for stock sizes that needs the StockSize-Setup.GET permission. It
 * reads either the rows matching the requested ID or all rows ordered by description, and pages
 * that list in memory. The response holds the page, the full row count and the page's row count,
 * or nothing when the page is empty.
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
    public class StockSizesService : Service
    {
        /// <summary>
        /// Default page size; a RecordsPerPage value on the request replaces it at the start of
        /// Get.
        /// </summary>
        private int RecordPerPage = 20;

        [RequiredPermission("StockSize-Setup.GET")]
        public StockSizesResponse Get(StockSizes request)
        {
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;

            int intCountTotalRecords = 0;
            int intCountTotalPages = 0;


            List<ServiceModel.Types.AcStockSize> results = new List<ServiceModel.Types.AcStockSize>();
            List<ServiceModel.Types.AcStockSize> tempStockSizes = new List<ServiceModel.Types.AcStockSize>();

            if (request.AcStockSizeID != null)
            {
                // The full table is read and then filtered in memory by ID, so no sort order is
                // applied in this branch.
                tempStockSizes = Db.Select<ServiceModel.Types.AcStockSize>()
                    .Where(o => o.AcStockSizeID == request.AcStockSizeID).ToList();


            }
            else
            {
                tempStockSizes = Db.Select<ServiceModel.Types.AcStockSize>()
                    .OrderBy(p => p.AcStockSizeDesc).ToList();

            }


            if (tempStockSizes.Count > 0)
            {


                // Skips (Page - 1) pages of RecordPerPage rows, with Page defaulting to 1: page 2
                // at 20 per page returns rows 21 to 40.
                results.AddRange(

                 tempStockSizes.Skip(((request.Page ?? 1) - 1) *
                                    RecordPerPage).Take(RecordPerPage).ToList()

                );

                intCountTotalRecords = tempStockSizes.Count;
                // Row count of the returned page only, reported as TotalRecordsInPage next to the
                // full total.
                intCountTotalPages = results.Count;

            }



            // An empty page yields a bare response, so callers see no list and zero totals rather
            // than an empty list.
            if (results.Count == 0)
            {
                return new StockSizesResponse();



            }
            else
            {
                return new StockSizesResponse { StockSizes = results, TotalRecords = intCountTotalRecords, TotalRecordsInPage = intCountTotalPages };
            }


        }//end public




    }//end class

}
