/*
 * Returns location price rows from AcStockLocation for one location that were edited on or after a
 * given date, optionally limited to one stock. The SQL text is assembled with a StringBuilder, and
 * the stock ID clause and its parameter are added together. The full result is read and then paged
 * in memory using the request's PageNumber and RecordsPerPage.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Text;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StocksWithLocationPriceService : Service
    {

        [RequiredPermission("Stock-Setup.GET")]
        public StocksWithLocationPriceResponse Get(StocksWithLocationPrice request)
        {
            List<AcStockLocation> result = null;

            string strAcLocationID = request.AcLocationID;

            // Without EditDate the 1 Jan 1899 floor keeps every row whose edit date is later than
            // that.
            DateTime lastEditDate = new DateTime(1899, 1, 1);
            if (request.EditDate != null)
            {
                lastEditDate = request.EditDate.Value;
            }

            string strStockID = string.Empty;
            if (request.AcStockID != null)
            {
                strStockID = request.AcStockID;
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT a.* ");
            sb.AppendLine("FROM AcStockLocation a");
            sb.AppendLine("WHERE a.AcLocationID = @strAcLocationID ");
            sb.AppendLine(" AND a.EditDate >= @EditDate");
            // The clause and its binding must stay in step: only the second call below binds
            // @strAcStockID, and it is used only when this clause is present.
            if (strStockID != "")
            {
                sb.AppendLine(" AND a.AcStockID = @strAcStockID");
            }
            sb.AppendLine("ORDER BY a.AcStockID, a.AcStockUOMID");

            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 120);

            if (strStockID == "")
            {
                // PageNumber and RecordsPerPage are used as given, with no fallback. For example,
                // page 2 with 50 per page skips 50 rows and takes 50.
                result = Db.SqlList<AcStockLocation>(
                                                    sb.ToString(),
                                                    new
                                                    {
                                                        strAcLocationID = strAcLocationID,
                                                        EditDate = lastEditDate
                                                    }
                                                ).Skip((request.PageNumber - 1) * request.RecordsPerPage).Take(request.RecordsPerPage).ToList();
            }
            else
            {
                result = Db.SqlList<AcStockLocation>(
                                                    sb.ToString(),
                                                    new
                                                    {
                                                        strAcLocationID = strAcLocationID,
                                                        EditDate = lastEditDate,
                                                        strAcStockID = strStockID
                                                    }
                                            ).Skip((request.PageNumber - 1) * request.RecordsPerPage).Take(request.RecordsPerPage).ToList();
            }



            // An empty page, from no matches or a page past the end, returns a bare response
            // without the list.
            if (result.Count == 0)
                return new StocksWithLocationPriceResponse();


            return new StocksWithLocationPriceResponse
            {
                StocksWithLocationPrice = result
            };
        }


    }
}
