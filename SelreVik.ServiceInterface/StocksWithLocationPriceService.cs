/*
 * Serves an authenticated GET, needing the Stock-Setup.GET permission, that lists AcStockLocation
 * price rows for one location changed on or after an edit date, optionally narrowed to one stock.
 * It builds the SQL with a StringBuilder, runs it with named parameters, then pages the full
 * result in memory using the request's PageNumber and RecordsPerPage. An empty page produces a
 * response with no list set.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using System.Transactions;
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
    public class StocksWithLocationPriceService : Service
    {

        [RequiredPermission("Stock-Setup.GET")]
        public StocksWithLocationPriceResponse Get(StocksWithLocationPrice request)
        {



            // Filled by one of the two queries below; both end in ToList, so it is not null at the
            // count check.
            List<ServiceModel.Types.AcStockLocation> acStockLocations = null;


            string paramLocation = request.AcLocationID;
            // Default lower bound for EditDate, so without a date the filter keeps rows edited on
            // or after 1899-01-01.
            DateTime paramEditDate = new DateTime(1899, 1, 1);

            if (request.EditDate.HasValue)
            {

                paramEditDate = request.EditDate.Value;

            }

            string paramAcStockID = string.Empty;
            if (request.AcStockID != null)
            {

                paramAcStockID = request.AcStockID;


            }




            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            strSql.AppendLine("SELECT a.* ");

            strSql.AppendLine("FROM AcStockLocation a");
            // The location filter is added unconditionally, so every query is limited to the
            // requested location.
            strSql.AppendLine("WHERE a.AcLocationID = @strAcLocationID ");
            strSql.AppendLine(" AND a.EditDate >= @EditDate");

            // The stock filter and its parameter are added only for a non-empty stock ID; the two
            // query calls below match this choice.
            if (paramAcStockID != "")
            {
                strSql.AppendLine(" AND a.AcStockID = @strAcStockID");
            }


            strSql.AppendLine("ORDER BY a.AcStockID, a.AcStockUOMID");




            Db.SetCommandTimeout(120);// 2 minutes in time outs.





            // Paging uses the request values with no defaults: PageNumber 2 and RecordsPerPage 50
            // skip 50 rows and return rows 51 to 100, and RecordsPerPage 0 returns none.
            if (paramAcStockID == "")
            {
                acStockLocations = Db.SqlList<ServiceModel.Types.AcStockLocation>(strSql.ToString(), new
                {
                    strAcLocationID = paramLocation,
                    EditDate = paramEditDate

                }).Skip((request.PageNumber - 1) * request.RecordsPerPage).Take(request.RecordsPerPage).ToList();



            }
            else
            {
                // Same query with the stock ID clause, so this parameter object also carries
                // strAcStockID.
                acStockLocations = Db.SqlList<ServiceModel.Types.AcStockLocation>(strSql.ToString(), new
                {
                    strAcLocationID = paramLocation,
                    EditDate = paramEditDate,
                    strAcStockID = paramAcStockID

                }).Skip((request.PageNumber - 1) * request.RecordsPerPage).Take(request.RecordsPerPage).ToList();



            }


            // Both no match and a page past the end give a response with no list set.
            if (acStockLocations.Count == 0)
            {
                return new StocksWithLocationPriceResponse();



            }
            else
            {
                return new StocksWithLocationPriceResponse { StocksWithLocationPrice = acStockLocations };
            }


        }//end public






    }//end class

}
