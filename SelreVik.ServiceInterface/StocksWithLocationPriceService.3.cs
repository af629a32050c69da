/*
 * Returns one page of stock-location rows for a single location, edited on or after a cut-off
 * date, optionally narrowed to one stock. It builds parameterised SQL and raises the command
 * timeout before running it. It then pages the full result in memory. No totals are returned, only
 * the page.
 */
using ServiceStack;
using SelreVik.ServiceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using Types = SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StocksWithLocationPriceService : Service
    {
        [RequiredPermission("Stock-Setup.GET")]
        public StocksWithLocationPriceResponse Get(StocksWithLocationPrice request)
        {

            List<Types.AcStockLocation> objlist = null;

            string locationid = request.AcLocationID;
            // Without EditDate an early fixed date is used, so the date clause stays in the SQL
            // and only rows edited before it drop out.
            DateTime dtEdit = new DateTime(1899, 01, 01);
            if (request.EditDate.HasValue)
            {
                dtEdit = request.EditDate.Value;
            }
            // An empty stockid means no stock filter. It decides both whether the extra clause is
            // added and which parameter object is passed.
            string stockid = string.Empty;
            if (request.AcStockID != null)
            {
                stockid = request.AcStockID;
            }
            
            // Prepare Sql
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("SELECT a.* ");
            strSql.AppendLine("FROM AcStockLocation a");
            strSql.AppendLine("WHERE a.AcLocationID = @strAcLocationID ");
            strSql.AppendLine(" AND a.EditDate >= @EditDate");
            // Added only when a stock ID was given, matching the later call that supplies
            // @strAcStockID.
            if (stockid != "")
            {
                strSql.AppendLine(" AND a.AcStockID = @strAcStockID");
            }
            strSql.AppendLine("ORDER BY a.AcStockID, a.AcStockUOMID");

            // Sets a 120-second command timeout on this connection before the query runs.
            OrmLiteConfig.SetCommandTimeout(Db, 120);

            if (stockid == "")
            {
                var templist = Db.SqlList<Types.AcStockLocation>(strSql.ToString(), new { strAcLocationID = locationid, EditDate = dtEdit });
                // PageNumber and RecordsPerPage are used as given, with no defaults. Page 2 at 50
                // per page skips 50 rows and takes up to 50.
                objlist = templist.Skip((request.PageNumber - 1) * request.RecordsPerPage)
                                    .Take(request.RecordsPerPage).ToList();
            }
            else
            {
                var templist = Db.SqlList<Types.AcStockLocation>(strSql.ToString(), new { strAcLocationID = locationid, EditDate = dtEdit, strAcStockID = stockid });
                objlist = templist.Skip((request.PageNumber - 1) * request.RecordsPerPage)
                                    .Take(request.RecordsPerPage).ToList(); ;
            }


            // An empty page returns a response with no rows set.
            if (objlist.Count == 0)
                return new StocksWithLocationPriceResponse();

            else
                return new StocksWithLocationPriceResponse { StocksWithLocationPrice = objlist };
        }
    }
}
