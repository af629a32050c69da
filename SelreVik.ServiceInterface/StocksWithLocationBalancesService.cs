/*
 * Serves an authenticated GET, needing the StocksWithLocationBalances-Enquiry.GET permission, that
 * lists stock balances by location through the pfapi70050GetStockWithLocationBalanceListing stored
 * procedure. Request fields are turned into "Y"/"N" search flags plus values, with 1899-01-01
 * standing in for unused dates. With no location or a single location, the procedure is called
 * twice: once with IsCountOnly "Y" for the total, then, if that is above zero, once for the
 * requested page. With several locations, the procedure runs once per location without paging
 * arguments and the merged rows are paged in memory. When serial numbers are requested, each
 * returned row is then filled by GetSerialNumberDetails.
 */
using System;
using System.Collections.Generic;

using System.Linq;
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
    public class StocksWithLocationBalancesService : Service
    {
        /// <summary>
        /// Default page size, replaced by the request's RecordsPerPage when given and passed to the
        /// procedure as PageSize.
        /// </summary>
        private int PageCount = 20;


        [RequiredPermission("StocksWithLocationBalances-Enquiry.GET")]
        public StocksWithLocationBalanceResponse Get(StocksWithLocationBalance request)
        {

            PageCount = request.RecordsPerPage ?? PageCount;



            int intCountTotalRecords = 0;
            int intCountTotalPages = 0;
            List<ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing> pfapi70050GetStockWithLocationBalanceListings = new List<ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing>();
            // These flags are sent as "Y" or "N" strings telling the procedure which filters to
            // apply; the matching value parameters are ignored when a flag is "N".
            string isSearchByStockArticleNo = "N";
            string isSearchByStockID = "N";
            string isSearchByLocation = "N";
            string isSearchIncludeSerialNumber = "N";

            string paramStockArticleNo = "";
            string paramAcStockID = "";
            string paramAcStockUOMID = "";
            // Stays empty and is sent as strAcCompanyID on every call.
            string paramAcSupplierID = "";
            // Location value passed when no location is requested, together with
            // isSearchByLocation "N".
            string strLocationIDForAll = "ALL";
            string isSearchByEditDate = "N";
            DateTime paramEditDate = new DateTime(1899, 1, 1);//date time minimum value is 1/1/1753 
                                                              //00:00:00




            string isSearchByEditDateRange = "N";
            DateTime EditDateFrom = new DateTime(1899, 1, 1);
            DateTime EditDateTo = new DateTime(1899, 1, 1);



            if (request.StockArticleNo != null)
            {
                isSearchByStockArticleNo = "Y";
                paramStockArticleNo = request.StockArticleNo;
            }

            if (request.AcStockID != null)
            {
                isSearchByStockID = "Y";
                paramAcStockID = request.AcStockID;
                // The UOM is taken only together with a stock ID; without a stock ID it stays
                // empty.
                paramAcStockUOMID = request.AcStockUOMID;
            }

            string[] paramAcLocationID;
            if (request.AcLocationID != null)
            {
                isSearchByLocation = "Y";
                paramAcLocationID = request.AcLocationID;

            }
            else
            {
                // Placeholder array; the null-location branch below uses "ALL" instead, so this
                // value is not sent.
                paramAcLocationID = new string[1] { "" };
            }

            // Only an exact "Y" enables serial number lookup; any other value, including "y",
            // leaves it off.
            if (request.IncludeSerialNumber != null)
            {
                if (request.IncludeSerialNumber == "Y")
                {
                    isSearchIncludeSerialNumber = "Y";
                }
                else
                {
                    isSearchIncludeSerialNumber = "N";
                }


            }

            // EditDate is not nullable, so an unset value is DateTime.MinValue, which formats as
            // 00010101 and is treated as no date filter.
            if (request.EditDate.ToString("yyyyMMdd").Equals("00010101"))
            {
                isSearchByEditDate = "N";
                paramEditDate = new DateTime(1899, 1, 1);
            }
            else
            {
                isSearchByEditDate = "Y";
                paramEditDate = request.EditDate;
            }



            // The range filter needs both ends; with only one given, neither bound is used and the
            // flag stays "N".
            if (request.SearchEditDateFrom == null || request.SearchEditDateTo == null)
            {
                isSearchByEditDateRange = "N";
                EditDateFrom = new DateTime(1899, 1, 1);
                EditDateTo = new DateTime(1899, 1, 1);


            }
            else
            {
                isSearchByEditDateRange = "Y";
                EditDateFrom = request.SearchEditDateFrom.Value.Date;
                // The end of the range covers that whole day: a To date of 10 June becomes 10 June
                // 23:59:59.999, while From is cut to midnight.
                EditDateTo = request.SearchEditDateTo.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999);

            }




            Db.SetCommandTimeout(120);// 2 minutes in time outs.
            List<ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing> tempStocksWithLocationBalance = new List<ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing>();

            // 1-based page number, used either as the procedure's PageNumber or for in-memory
            // paging across locations.
            int intPageNumberForLoop = request.Page ?? 1;


            // No location requested: the procedure searches all locations and pages on the server.
            if (request.AcLocationID == null)
            {



                // Count call: PageNumber and PageSize are null and IsCountOnly is "Y", and the
                // single value returned is the total number of matching rows.
                intCountTotalRecords = Db.SqlScalar<int>(
                @"EXEC dbo.pfapi70050GetStockWithLocationBalanceListing @strIsSearchByStockArticleNo, @strStockArticleNo, @strIsSearchByStockID, @strAcStockID, @strAcStockUOMID, @strAcCompanyID, @strIsSearchByLocation, @strLocationIDForAll, @strIsSearchByEditDateFrom, @EditDate, @strIsSearchByEditDateRange, @EditDateFrom, @EditDateTo, @PageNumber, @PageSize, @IsCountOnly"
                , new
                {
                    strIsSearchByStockArticleNo = isSearchByStockArticleNo,
                    strStockArticleNo = paramStockArticleNo,
                    strIsSearchByStockID = isSearchByStockID,
                    strAcStockID = paramAcStockID,
                    strAcStockUOMID = paramAcStockUOMID,
                    strAcCompanyID = paramAcSupplierID,
                    strIsSearchByLocation = isSearchByLocation,
                    strLocationIDForAll = strLocationIDForAll,
                    strIsSearchByEditDateFrom = isSearchByEditDate,
                    EditDate = paramEditDate,
                    strIsSearchByEditDateRange = isSearchByEditDateRange,
                    EditDateFrom = EditDateFrom,
                    EditDateTo = EditDateTo,
                    PageNumber = (int?)null,
                    PageSize = (int?)null,
                    IsCountOnly = "Y"

                });


                // The page query is skipped when the count is zero, leaving an empty list and zero
                // totals.
                if (intCountTotalRecords > 0)
                {


                    // Same filters with IsCountOnly "N" plus the page number and size, so the
                    // procedure returns only the rows of the requested page.
                    pfapi70050GetStockWithLocationBalanceListings = Db.SqlList<ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing>(
                @"EXEC dbo.pfapi70050GetStockWithLocationBalanceListing @strIsSearchByStockArticleNo, @strStockArticleNo, @strIsSearchByStockID, @strAcStockID, @strAcStockUOMID, @strAcCompanyID, @strIsSearchByLocation, @strLocationIDForAll, @strIsSearchByEditDateFrom, @EditDate, @strIsSearchByEditDateRange, @EditDateFrom, @EditDateTo, @PageNumber, @PageSize, @IsCountOnly"
                , new
                {
                    strIsSearchByStockArticleNo = isSearchByStockArticleNo,
                    strStockArticleNo = paramStockArticleNo,
                    strIsSearchByStockID = isSearchByStockID,
                    strAcStockID = paramAcStockID,
                    strAcStockUOMID = paramAcStockUOMID,
                    strAcCompanyID = paramAcSupplierID,
                    strIsSearchByLocation = isSearchByLocation,
                    strLocationIDForAll = strLocationIDForAll,
                    strIsSearchByEditDateFrom = isSearchByEditDate,
                    EditDate = paramEditDate,
                    strIsSearchByEditDateRange = isSearchByEditDateRange,
                    EditDateFrom = EditDateFrom,
                    EditDateTo = EditDateTo,
                    PageNumber = intPageNumberForLoop,
                    PageSize = PageCount,
                    IsCountOnly = "N"

                });








                    pfapi70050GetStockWithLocationBalanceListings = pfapi70050GetStockWithLocationBalanceListings.ToList();
                    // Row count on the returned page, reported as TotalRecordsInPage.
                    intCountTotalPages = pfapi70050GetStockWithLocationBalanceListings.Count;
                }


            }
            else if (paramAcLocationID.Length == 1)
            {
                // Single location: the same count-then-page sequence as above, with this location
                // sent in place of "ALL".
                string acLocationItem = paramAcLocationID[0];


                intCountTotalRecords = Db.SqlScalar<int>(
                @"EXEC dbo.pfapi70050GetStockWithLocationBalanceListing @strIsSearchByStockArticleNo, @strStockArticleNo, @strIsSearchByStockID, @strAcStockID, @strAcStockUOMID, @strAcCompanyID, @strIsSearchByLocation, @paramLocationID, @strIsSearchByEditDateFrom, @EditDate, @strIsSearchByEditDateRange, @EditDateFrom, @EditDateTo, @PageNumber, @PageSize, @IsCountOnly"
                , new
                {
                    strIsSearchByStockArticleNo = isSearchByStockArticleNo,
                    strStockArticleNo = paramStockArticleNo,
                    strIsSearchByStockID = isSearchByStockID,
                    strAcStockID = paramAcStockID,
                    strAcStockUOMID = paramAcStockUOMID,
                    strAcCompanyID = paramAcSupplierID,
                    strIsSearchByLocation = isSearchByLocation,
                    paramLocationID = acLocationItem,
                    strIsSearchByEditDateFrom = isSearchByEditDate,
                    EditDate = paramEditDate,
                    strIsSearchByEditDateRange = isSearchByEditDateRange,
                    EditDateFrom = EditDateFrom,
                    EditDateTo = EditDateTo,
                    PageNumber = (int?)null,
                    PageSize = (int?)null,
                    IsCountOnly = "Y"

                });


                // A zero count skips the page query, so the response has no rows.
                if (intCountTotalRecords > 0)
                {

                    pfapi70050GetStockWithLocationBalanceListings = Db.SqlList<ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing>(
                 @"EXEC dbo.pfapi70050GetStockWithLocationBalanceListing @strIsSearchByStockArticleNo, @strStockArticleNo, @strIsSearchByStockID, @strAcStockID, @strAcStockUOMID, @strAcCompanyID, @strIsSearchByLocation, @paramLocationID, @strIsSearchByEditDateFrom, @EditDate, @strIsSearchByEditDateRange, @EditDateFrom, @EditDateTo, @PageNumber, @PageSize, @IsCountOnly"
                 , new
                 {
                     strIsSearchByStockArticleNo = isSearchByStockArticleNo,
                     strStockArticleNo = paramStockArticleNo,
                     strIsSearchByStockID = isSearchByStockID,
                     strAcStockID = paramAcStockID,
                     strAcStockUOMID = paramAcStockUOMID,
                     strAcCompanyID = paramAcSupplierID,
                     strIsSearchByLocation = isSearchByLocation,
                     paramLocationID = acLocationItem,
                     strIsSearchByEditDateFrom = isSearchByEditDate,
                     EditDate = paramEditDate,
                     strIsSearchByEditDateRange = isSearchByEditDateRange,
                     EditDateFrom = EditDateFrom,
                     EditDateTo = EditDateTo,
                     PageNumber = intPageNumberForLoop,
                     PageSize = PageCount,
                     IsCountOnly = "N"

                 });




                    pfapi70050GetStockWithLocationBalanceListings = pfapi70050GetStockWithLocationBalanceListings.ToList();
                    intCountTotalPages = pfapi70050GetStockWithLocationBalanceListings.Count;
                }



            }
            else
            {


                // Several locations, or an empty array: one call per location; an empty array runs
                // no call and returns nothing.
                foreach (string acLocationItem in paramAcLocationID)
                {

                    List<ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing> tempPfapi70050GetStockWithLocationBalanceListing = new List<ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing>();


                    // This call passes only the thirteen filter arguments, without PageNumber,
                    // PageSize or IsCountOnly, and the rows of every location are gathered before
                    // paging.
                    tempPfapi70050GetStockWithLocationBalanceListing = Db.SqlList<ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing>(
                     @"EXEC dbo.pfapi70050GetStockWithLocationBalanceListing @strIsSearchByStockArticleNo, @strStockArticleNo, @strIsSearchByStockID, @strAcStockID, @strAcStockUOMID, @strAcCompanyID, @strIsSearchByLocation, @paramLocationID, @strIsSearchByEditDateFrom, @EditDate, @strIsSearchByEditDateRange, @EditDateFrom, @EditDateTo"
                     , new
                     {
                         strIsSearchByStockArticleNo = isSearchByStockArticleNo,
                         strStockArticleNo = paramStockArticleNo,
                         strIsSearchByStockID = isSearchByStockID,
                         strAcStockID = paramAcStockID,
                         strAcStockUOMID = paramAcStockUOMID,
                         strAcCompanyID = paramAcSupplierID,
                         strIsSearchByLocation = isSearchByLocation,
                         paramLocationID = acLocationItem,
                         strIsSearchByEditDateFrom = isSearchByEditDate,
                         EditDate = paramEditDate,
                         strIsSearchByEditDateRange = isSearchByEditDateRange,
                         EditDateFrom = EditDateFrom,
                         EditDateTo = EditDateTo


                     }
                     );



                    // A null result from one location is skipped so the other locations' rows are
                    // still merged.
                    if (tempPfapi70050GetStockWithLocationBalanceListing != null)
                    {
                        tempStocksWithLocationBalance.AddRange(tempPfapi70050GetStockWithLocationBalanceListing);
                    }

                }




                if (tempStocksWithLocationBalance.Count > 0)
                {

                    // Pages the merged list in memory: with 3 locations giving 30 rows each and 20
                    // per page, page 2 returns merged rows 21 to 40.
                    pfapi70050GetStockWithLocationBalanceListings.AddRange(
                     tempStocksWithLocationBalance.Skip((intPageNumberForLoop - 1) *
                                         PageCount).Take(PageCount).ToList()
                     );

                    // The total here is the merged row count across all requested locations, not a
                    // procedure count.
                    intCountTotalRecords = tempStocksWithLocationBalance.Count;
                    intCountTotalPages = pfapi70050GetStockWithLocationBalanceListings.Count;


                }
            }




            // Runs after paging, so serial numbers are fetched only for rows on the returned page,
            // one query per row.
            if (isSearchIncludeSerialNumber == "Y")
            {
                foreach (ServiceModel.Types.pfapi70050GetStockWithLocationBalanceListing row in pfapi70050GetStockWithLocationBalanceListings)
                {
                    row.SerialNumberDetails = GetSerialNumberDetails(row.AcStockID, row.AcStockUOMID, row.AcLocationID);
                }
            }



            // Unlike the sibling services, this returns the list and totals even when the page is
            // empty.
            return new StocksWithLocationBalanceResponse { Stocks = pfapi70050GetStockWithLocationBalanceListings, TotalRecords = intCountTotalRecords, TotalRecordsInPage = intCountTotalPages };


        }//end public





        /// <summary>
        /// Lists the serial balance rows for one stock, UOM and location, ordered by serial number.
        /// </summary>
        private List<ServiceModel.Types.AcStockSerialBalanceLocation> GetSerialNumberDetails(string paramStockID, string paramUOMID, string paramLocationID)
        {




            // All three keys are passed as parameters; a row with a null key gets no serial rows
            // from the equality match.
            return Db.SqlList<ServiceModel.Types.AcStockSerialBalanceLocation>(@"SELECT * FROM AcStockSerialBalanceLocation WHERE AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID AND AcLocationID = @AcLocationID ORDER BY StockSerialNumber"
            , new
            {
                AcStockID = paramStockID,
                AcStockUOMID = paramUOMID,
                AcLocationID = paramLocationID
            });



        }





    }//end class

}
