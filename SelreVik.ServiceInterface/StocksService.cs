/*
 * Serves an authenticated stock listing GET that needs the Stock-Setup.GET permission, reading
 * from Acvw_AcStockCompany joined to a per-location price and an optional image. Get sets a long
 * command timeout, calls ConstructSQLAndExecute to build and run one SQL query from the request's
 * filters, then pages the full result in memory. ConstructSQLAndExecute splices optional AND
 * clauses into a fixed query template and passes dates and the location as named parameters. After
 * paging, Get blanks the base64 image on every returned row unless the request asks for images.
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
    public class StocksService : Service
    {
        /// <summary>
        /// Default page size; Get replaces it with the request's RecordsPerPage when that is set.
        /// </summary>
        private int RecordPerPage = 20;

        [RequiredPermission("Stock-Setup.GET")]
        public StocksResponse Get(Stocks request)
        {
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;

            int intCountTotalRecords = 0;
            int intCountTotalPages = 0;

            // Sets a 600-second timeout on this connection before the query runs, since the whole
            // filtered list is loaded before paging.
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 600);

            List<ServiceModel.Types.Acvw_AcStockCompany> results = new List<ServiceModel.Types.Acvw_AcStockCompany>();
            List<ServiceModel.Types.Acvw_AcStockCompany> tempStocks = new List<ServiceModel.Types.Acvw_AcStockCompany>();

            // A missing location becomes an empty string, so the price lookup in the query
            // compares against an empty location ID.
            string requestAcLocationID = request.AcLocationID != null ? request.AcLocationID : string.Empty;


            string[] requestAcStockIDList = new string[] { "" };

            if (request.AcStockIDList != null)
            {
                requestAcStockIDList = request.AcStockIDList;
            }



            // Returns every matching row ordered by StockDescription1; paging happens afterwards
            // in memory.
            tempStocks = ConstructSQLAndExecute(request, requestAcLocationID);



            if (tempStocks.Count > 0)
            {

                // Page is 1-based and defaults to 1: page 4 at 20 per page skips 60 rows and takes
                // rows 61 to 80.
                results.AddRange(
                tempStocks.Skip(((request.Page ?? 1) - 1) *
                                    RecordPerPage).Take(RecordPerPage).ToList()
                );

                intCountTotalRecords = tempStocks.Count;
                // Number of rows on the returned page, sent as TotalRecordsInPage.
                intCountTotalPages = results.Count;

            }










            // Images are cleared after paging, so only rows on this page are touched and the query
            // still reads and encodes every image.
            bool isReturnImage = request.IsReturnImage;
            if (isReturnImage == false)
            {

                results.ForEach(result => result.ImageDisplayBase64 = string.Empty);
            }


            if (results == null)
            {

                return new StocksResponse();



            }
            else
            {

                return new StocksResponse { Stocks = results, TotalRecords = intCountTotalRecords, TotalRecordsInPage = intCountTotalPages }; ;


            }



        }//end public



        /// <summary>
        /// Builds the query text from the request's filters and runs it with the location and date
        /// values as parameters, returning all matching rows.
        /// </summary>
        private List<ServiceModel.Types.Acvw_AcStockCompany> ConstructSQLAndExecute(Stocks request, string strAcLocationID)

        {




            List<ServiceModel.Types.Acvw_AcStockCompany> acvw_AcStockCompanys = new List<ServiceModel.Types.Acvw_AcStockCompany>();





            // StockPosPrice takes the first matching AcStockLocation price for the location or
            // 0.00 when none exists; the LEFT JOIN keeps stocks with no image, and the XML base64
            // cast turns the image bytes into text, '' when absent. WHERE 1=1 lets each added
            // filter begin with AND.
            string strSQL = @"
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








            System.Text.StringBuilder strSQLAndWhereStatement = new StringBuilder();



            // All four date values are passed as parameters even when their clause is not added;
            // these defaults only matter when the clause is present.
            var defaultDate = new DateTime(1899, 1, 1);

            if (request.EditDate.HasValue)
            {

                defaultDate = request.EditDate.Value;

                strSQLAndWhereStatement.AppendLine(" AND a.EditDate >= @editDate");

            }

            var searchEditDateFrom = new DateTime(1899, 1, 1);

            if (request.SearchEditDateFrom.HasValue)
            {

                searchEditDateFrom = request.SearchEditDateFrom.Value;
                strSQLAndWhereStatement.AppendLine(" AND a.EditDate >= @searchEditDateFrom");

            }

            var searchEditDateTo = new DateTime(3000, 1, 1);

            if (request.SearchEditDateTo.HasValue)
            {

                // Extends the end date to the last millisecond of that day, so an end of 5 March
                // matches edits up to 23:59:59.999 on 5 March.
                searchEditDateTo = request.SearchEditDateTo.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999);
                strSQLAndWhereStatement.AppendLine(" AND a.EditDate <= @searchEditDateTo");

            }








            bool isDuplicated = false;


            List<string> TempAcStockIDList = new List<string>();


            if (request.AcStockID != null) TempAcStockIDList.Add(request.AcStockID);
            if (request.AcStockIDList != null) TempAcStockIDList.AddRange(request.AcStockIDList);


            if (TempAcStockIDList.Count > 0)
            {

                // Each ID is prefixed with "','", so IDs A and B give "','A','B" and the clause
                // reads IN ('','A','B'), which also lists an empty string.
                string strTempAcStockList = TempAcStockIDList.Aggregate(string.Empty, (str1, str2) => str1 + "','" + OrmLiteUtils.SqlParam(str2));

                strSQLAndWhereStatement.AppendLine(" AND a.AcStockID IN ('" + strTempAcStockList + "') ");

                isDuplicated = true;

            }

            var TempAcStockBarcode = request.StockBarcode;
            // The barcode filter applies only when no stock ID filter was added; any ID given
            // suppresses it.
            if (!string.IsNullOrWhiteSpace(TempAcStockBarcode) && !isDuplicated) strSQLAndWhereStatement.AppendLine(" AND a.StockBarcode = '" + OrmLiteUtils.SqlParam(TempAcStockBarcode) + "' ");



            var TempAcStockArticleNo = request.StockArticleNo;
            if (!string.IsNullOrWhiteSpace(TempAcStockArticleNo))
            {


                strSQLAndWhereStatement.AppendLine(" AND a.StockArticleNo = '" + OrmLiteUtils.SqlParam(TempAcStockArticleNo) + "' ");

            }





            // @WHERE_STATEMENT is a text placeholder, not a parameter: it is replaced with the
            // gathered AND clauses, or with nothing when no filter was given.
            strSQL = strSQL.Replace("@WHERE_STATEMENT", strSQLAndWhereStatement.ToString());


            // The anonymous object supplies the named parameters used in the template and in the
            // added date clauses.
            acvw_AcStockCompanys = Db.SqlList<ServiceModel.Types.Acvw_AcStockCompany>(strSQL, new { strAcLocationID = strAcLocationID, editDate = defaultDate, searchEditDateFrom = searchEditDateFrom, searchEditDateTo = searchEditDateTo });



            return acvw_AcStockCompanys;


        }







    }//end class

}
