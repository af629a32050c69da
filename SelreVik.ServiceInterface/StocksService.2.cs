/*
 * Returns paged stock records from the company stock view. Each record carries a point-of-sale
 * price for the requested location and an image as base64 text. ConstructSQLAndExecute adds only
 * the filters present in the request (edit dates, stock IDs, barcode, article number) to a fixed
 * SQL query, binds their values as parameters and returns every matching row. Get then takes one
 * page of that list in memory and blanks the images unless IsReturnImage is set.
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
    public class StocksService : Service
    {
        int RecordPerPage = 20;

        [RequiredPermission("Stock-Setup.GET")]
        public StocksResponse Get(Stocks request)
        {

            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int iTotalRecords = 0;
            int iTotalRecordsInPage = 0;
            
            List<Acvw_AcStockCompany> result = new List<Acvw_AcStockCompany>();
            List<Acvw_AcStockCompany> rows = new List<Acvw_AcStockCompany>();

            // Raises this connection's command timeout to 600 seconds before the query runs.
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 600);

            // A null location becomes an empty string, so the price subquery still has a bound
            // value. It then matches only rows with an empty location ID; otherwise ISNULL yields
            // 0.00.
            string strAcLocationID = (request.AcLocationID!=null) ? request.AcLocationID: string.Empty;

            rows = ConstructSQLAndExecute(request, strAcLocationID);
       
            if (rows.Count > 0)
            {
                // Page defaults to 1. For example, Page 2 with 20 per page skips 20 rows and takes
                // the next 20. TotalRecords counts every row the query returned.
                result.AddRange(rows.Skip(((request.Page.GetValueOrDefault(1)) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                iTotalRecords   = rows.Count;
                iTotalRecordsInPage = result.Count;
            }

            // Images are cleared only after paging, so SQL still fetches and converts them for
            // every matching row.
            if (!request.IsReturnImage)
            {
                result.ForEach(stock => stock.ImageDisplayBase64 = string.Empty);
           }

            if (result == null)
            {
                return new StocksResponse();
            }
            else
            {

                return new StocksResponse
                {
                    Stocks              = result,
                    TotalRecords        = iTotalRecords,
                    TotalRecordsInPage  = iTotalRecordsInPage
                };
            }

        }

        /// <summary>
        /// Builds the WHERE text from the request and runs the query. Stock ID, barcode and article
        /// number values are bound only when their clause is added. The location and three date
        /// parameters are always bound, and unused dates keep wide defaults.
        /// </summary>
        private List<Acvw_AcStockCompany> ConstructSQLAndExecute(Stocks request, string strAcLocationID)
        {
            // The XML cast turns the binary image column into base64 text inside SQL, and a
            // missing image gives an empty string. WHERE 1=1 lets every added filter begin with
            // AND. @WHERE_STATEMENT is a text marker replaced before execution, not a bound
            // parameter.
            string query = @"
SELECT a.*

    ,ISNULL( (SELECT TOP 1 x.StockPosPrice FROM AcStockLocation x WHERE x.AcCompanyID = a.AcCompanyID AND x.AcStockID = a.AcStockID AND x.AcStockUOMID = a.AcStockUOMID AND x.AcLocationID = @strAcLocationID) ,0.00) AS StockPosPrice

    , ISNULL(cast('' as xml).value(
	'xs:base64Binary(sql:column(""img.ImageDisplay""))', 'varchar(max)'
	),'') AS ImageDisplayBase64

FROM Acvw_AcStockCompany a
LEFT JOIN AcStockPOSImage img
ON img.AcStockID = a.AcStockID 
AND img.AcStockUOMID = a.AcStockUOMID 
AND img.AcCompanyID = a.AcCompanyID 

    WHERE 1=1
    @WHERE_STATEMENT
    ORDER BY a.StockDescription1
";
            StringBuilder sbWhereStatement = new StringBuilder();
            Dictionary<string, object> sqlParams = new Dictionary<string, object>();

            // Both EditDate and SearchEditDateFrom filter on a.EditDate with >=, so when both are
            // given the later date decides.
            DateTime dtFrom = new DateTime(1899, 1, 1);
            if (request.EditDate != null)
            {
                dtFrom = request.EditDate.Value;
                sbWhereStatement.AppendLine(" AND a.EditDate >= @editDate");
            }

            DateTime dtSearchFrom = new DateTime(1899, 1, 1);
            if (request.SearchEditDateFrom != null)
            {
                dtSearchFrom = request.SearchEditDateFrom.Value;
                sbWhereStatement.AppendLine(" AND a.EditDate >= @searchEditDateFrom");
            }


            DateTime dtSearchTo = new DateTime(3000, 1, 1);
            if (request.SearchEditDateTo != null)
            {
                // Moves the end date to the last millisecond of that day. For example, 5 March at
                // 10:00 becomes 5 March 23:59:59.999, so rows edited later that day are kept.
                dtSearchTo = request.SearchEditDateTo.Value.Date.
                                            AddHours(23).
                                            AddMinutes(59).
                                            AddSeconds(59).
                                            AddMilliseconds(999);



                sbWhereStatement.AppendLine(" AND a.EditDate <= @searchEditDateTo");
            }

            bool isSearchStockID = false;

            // The single AcStockID and the AcStockIDList are merged into one list. Duplicates are
            // not removed.
            List<string> stockList = new List<string>();
            if (request.AcStockID!=null)
            {
                stockList.Add(request.AcStockID);
            }
            if (request.AcStockIDList != null)
            {
                stockList.AddRange(request.AcStockIDList);
            }

            if(stockList.Count > 0)
            {
                List<string> stockParamNames = new List<string>();
                // Each ID gets its own numbered parameter. For example, two IDs produce "AND
                // a.AcStockID IN (@stockID0,@stockID1)" with values bound under stockID0 and
                // stockID1.
                for (int idx = 0; idx < stockList.Count; idx++)
                {
                    string paramName = "stockID" + idx;
                    stockParamNames.Add("@" + paramName);
                    sqlParams[paramName] = stockList[idx];
                }
                sbWhereStatement.AppendLine(" AND a.AcStockID IN (" + string.Join(",", stockParamNames) + ") ");

                isSearchStockID = true;
            }

            string bc = request.StockBarcode;
            // The barcode filter is skipped whenever any stock ID was given. The article number
            // filter below applies alongside either one.
            if (!string.IsNullOrWhiteSpace(bc) && !isSearchStockID)
            {
                sbWhereStatement.AppendLine(" AND a.StockBarcode = @stockBarcode ");
                sqlParams["stockBarcode"] = bc;
            }

            string sw = request.StockArticleNo;
            if (!string.IsNullOrWhiteSpace(sw))
            {
                sbWhereStatement.AppendLine(" AND a.StockArticleNo = @stockArticleNo ");
                sqlParams["stockArticleNo"] = sw;
            }


            // A plain text replace puts the collected clauses, or nothing, in place of the marker.
            string strQuery = query.Replace("@WHERE_STATEMENT", sbWhereStatement.ToString());

            sqlParams["strAcLocationID"] = strAcLocationID;
            sqlParams["editDate"] = dtFrom;
            sqlParams["searchEditDateFrom"] = dtSearchFrom;
            sqlParams["searchEditDateTo"] = dtSearchTo;

            return Db.SqlList<Acvw_AcStockCompany>(strQuery, sqlParams);
        }
    }
}
