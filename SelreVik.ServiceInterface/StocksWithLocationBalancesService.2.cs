/*
 * Returns paged stock balances per location from the pfapi70050GetStockWithLocationBalanceListing
 * stored procedure, with optional serial number details. Request fields are turned into Y/N flags
 * plus values for the procedure's thirteen parameters. Without a location list the procedure runs
 * once with the location value "ALL"; otherwise it runs once per requested location and the
 * results are concatenated. Paging happens in memory on the combined list, and
 * GetSerialNumberDetails then runs one query per row of the returned page when serial numbers are
 * requested.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using SmartAccLibrary.BusinessLogic;




namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StocksWithLocationBalancesService : Service
    {
        /// <summary>
        /// Holds the records per page, 20 unless the request supplies RecordsPerPage.
        /// </summary>
        int PageCount = 20;
       
        [RequiredPermission("StocksWithLocationBalances-Enquiry.GET")]
        public StocksWithLocationBalanceResponse Get(StocksWithLocationBalance request)
        {

            PageCount = request.RecordsPerPage.GetValueOrDefault(PageCount);
            
            int iTotalRecords = 0;
            int iTotalRecordsInPage = 0;

            List<pfapi70050GetStockWithLocationBalanceListing> result = new List<pfapi70050GetStockWithLocationBalanceListing>();

            #region Decision For SQ Params

            //1)    @strIsSearchByStockArticleNo
            //2)    @strStockArticleNo
            //3)    @strIsSearchByStockID 
            //4)    @strAcStockID
            //5)    @strAcStockUOMID
            //6)    @strAcCompanyID
            //7)    @strIsSearchByLocation
            //8)    @strLocationIDForAll
            //9)    @strIsSearchByEditDateFrom
            //10)   @EditDate
            //11)   @strIsSearchByEditDateRange
            //12)   @EditDateFrom
            //13)   @EditDateTo


            string strIsSearchByStockArticleNo = "N";
            // Each Y/N flag travels with the value beside it. While a flag stays N, its value is
            // still sent with the default set here, such as an empty string or 1 Jan 1899.
            string strIsSearchByStockID = "N";
            string strIsSearchByLocation = "N";
            // This flag is not sent to the procedure. It only decides whether serial details are
            // loaded for the page after paging.
            string strIncludeSerialNumber = "N";

            string strStockArticleNo = "";
            string strAcStockID = "";
            string strAcStockUOMID = "";
            string[] paramLocationID;
            // No request field sets the company ID, so it is always sent as an empty string.
            string strAcCompanyID = "";

            // "ALL" is the location value sent on the single call made when no location list is
            // given.
            string strLocationIDForAll = "ALL";

            string strIsSearchByEditDateFrom = "N";
            DateTime EditDate = new DateTime(1899, 1, 1);

            string strIsSearchByEditDateRange = "N";
            DateTime EditDateFrom = new DateTime(1899, 1, 1);
            DateTime EditDateTo = new DateTime(1899, 1, 1);

            if (request.StockArticleNo != null)
            {
                strIsSearchByStockArticleNo = "Y";
                strStockArticleNo = request.StockArticleNo;
            }

            // AcStockUOMID is read only together with AcStockID. A UOM given without a stock ID is
            // not passed on.
            if (request.AcStockID != null)
            {
                strIsSearchByStockID = "Y";
                strAcStockID = request.AcStockID;
                strAcStockUOMID = request.AcStockUOMID;

            }

            if (request.AcLocationID != null)
            {
                strIsSearchByLocation = "Y";
                paramLocationID = request.AcLocationID;

            }
            else
            {
                // A one-element placeholder keeps paramLocationID assigned for the compiler. The
                // per-location loop runs only when AcLocationID is not null, so no query uses this
                // array.
                paramLocationID = new string[] { "" };
            }


            // Only the exact text "Y" switches serial details on. Values such as "y" or "Yes"
            // leave them off.
            if (request.IncludeSerialNumber != null && request.IncludeSerialNumber == "Y")
            {
                strIncludeSerialNumber = "Y";
            }
            else
            {
                strIncludeSerialNumber = "N";
            }

            // EditDate is formatted as a plain DateTime. Its default, 1 Jan of year 1, formats as
            // "00010101" and means no date was supplied. Any other date turns on the from-date
            // filter with that value.
            if (request.EditDate.ToString("yyyyMMdd").Equals("00010101"))
            {
                strIsSearchByEditDateFrom = "N";
                EditDate = new DateTime(1899, 1, 1);
            }
            else
            {
                strIsSearchByEditDateFrom = "Y";
                EditDate = request.EditDate; //each Stock inquiry
            }

            // The range filter needs both ends. If either end is missing, both dates stay at 1 Jan
            // 1899 and the flag stays N. Otherwise From is cut to midnight and To is moved to
            // 23:59:59.999, so 1 to 3 March covers 1 March 00:00 through 3 March 23:59:59.999.
            if (request.SearchEditDateFrom == null || request.SearchEditDateTo == null)
            {
                strIsSearchByEditDateRange = "N";
                EditDateFrom = new DateTime(1899, 1, 1);
                EditDateTo = new DateTime(1899, 1, 1);
            }
            else
            {
                strIsSearchByEditDateRange = "Y";
                EditDateFrom = request.SearchEditDateFrom.Value.Date;
                EditDateTo = request.SearchEditDateTo.Value.Date.
                                            AddHours(23).
                                            AddMinutes(59).
                                            AddSeconds(59).
                                            AddMilliseconds(999);
            }

            // Sets this connection's command timeout to 120 seconds for the procedure calls and
            // any serial lookups.
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 120);

            List<pfapi70050GetStockWithLocationBalanceListing> recs = new List<pfapi70050GetStockWithLocationBalanceListing>();

            // With no location list, one call is made with the location flag N and the value
            // "ALL".
            if (request.AcLocationID == null)
            {
                recs = Db.SqlList<pfapi70050GetStockWithLocationBalanceListing>(
                                                            "EXEC dbo.pfapi70050GetStockWithLocationBalanceListing @strIsSearchByStockArticleNo, @strStockArticleNo, @strIsSearchByStockID, @strAcStockID, @strAcStockUOMID, @strAcCompanyID, @strIsSearchByLocation, @strLocationIDForAll, @strIsSearchByEditDateFrom, @EditDate, @strIsSearchByEditDateRange, @EditDateFrom, @EditDateTo",
                                                            new
                                                            {
                                                                strIsSearchByStockArticleNo = strIsSearchByStockArticleNo,
                                                                strStockArticleNo = strStockArticleNo,
                                                                strIsSearchByStockID = strIsSearchByStockID,
                                                                strAcStockID = strAcStockID,
                                                                strAcStockUOMID = strAcStockUOMID,
                                                                strAcCompanyID = strAcCompanyID,
                                                                strIsSearchByLocation = strIsSearchByLocation,
                                                                strLocationIDForAll = strLocationIDForAll,
                                                                strIsSearchByEditDateFrom = strIsSearchByEditDateFrom,
                                                                EditDate = EditDate,
                                                                strIsSearchByEditDateRange = strIsSearchByEditDateRange,
                                                                EditDateFrom = EditDateFrom,
                                                                EditDateTo = EditDateTo
                                                            }
                                                        );

                if (recs.Count > 0)
                {
                    // Page defaults to 1. With 20 per page, Page 3 skips 40 rows and keeps up to
                    // 20. The totals describe the full procedure result.
                    result.AddRange(recs.Skip(((request.Page.GetValueOrDefault(1)) - 1) * PageCount).Take(PageCount).ToList());

                    iTotalRecords = recs.Count;
                    iTotalRecordsInPage = result.Count;
                }
            }
            else
            {
                // With a location list, the procedure runs once per ID with the location flag Y.
                // Results are appended in the order the IDs are given, so pages follow that order.
                // A repeated ID repeats its rows, and an empty array leaves recs empty.
                foreach (string paramItem in paramLocationID)
                {
                    List<pfapi70050GetStockWithLocationBalanceListing> LocationRecs = new List<pfapi70050GetStockWithLocationBalanceListing>();

                    LocationRecs = Db.SqlList<pfapi70050GetStockWithLocationBalanceListing>(
                                                                               "EXEC dbo.pfapi70050GetStockWithLocationBalanceListing @strIsSearchByStockArticleNo, @strStockArticleNo, @strIsSearchByStockID, @strAcStockID, @strAcStockUOMID, @strAcCompanyID, @strIsSearchByLocation, @paramLocationID, @strIsSearchByEditDateFrom, @EditDate, @strIsSearchByEditDateRange, @EditDateFrom, @EditDateTo",
                                                                               new
                                                                               {
                                                                                   strIsSearchByStockArticleNo = strIsSearchByStockArticleNo,
                                                                                   strStockArticleNo = strStockArticleNo,
                                                                                   strIsSearchByStockID = strIsSearchByStockID,
                                                                                   strAcStockID = strAcStockID,
                                                                                   strAcStockUOMID = strAcStockUOMID,
                                                                                   strAcCompanyID = strAcCompanyID,
                                                                                   strIsSearchByLocation = strIsSearchByLocation,
                                                                                   paramLocationID = paramItem,
                                                                                   strIsSearchByEditDateFrom = strIsSearchByEditDateFrom,
                                                                                   EditDate = EditDate,
                                                                                   strIsSearchByEditDateRange = strIsSearchByEditDateRange,
                                                                                   EditDateFrom = EditDateFrom,
                                                                                   EditDateTo = EditDateTo
                                                                               }
                                                                           );
                    // A null result from a call is skipped, and the remaining locations still run.
                    if (LocationRecs != null)
                        recs.AddRange(LocationRecs);
                }

                if (recs.Count > 0)
                {
                    // Paging spans the concatenated rows, so one page can mix locations and
                    // TotalRecords counts rows from every location.
                    result.AddRange(recs.Skip(((request.Page.GetValueOrDefault(1)) - 1) * PageCount).Take(PageCount).ToList());

                    iTotalRecords = recs.Count;
                    iTotalRecordsInPage = result.Count;
                }
            }

            // Serial details are loaded only for rows on the returned page. Each row costs one
            // extra query keyed by its own stock, UOM and location.
            if (strIncludeSerialNumber == "Y")

            {
                foreach (var item in result)
                {
                    item.SerialNumberDetails = GetSerialNumberDetails(item.AcStockID,item.AcStockUOMID, item.AcLocationID);
                }
            }
            #endregion
            // The response always carries the list and totals, even when the page is empty and
            // both totals are zero.
            return new StocksWithLocationBalanceResponse
            {
                Stocks = result,
                TotalRecords = iTotalRecords,
                TotalRecordsInPage = iTotalRecordsInPage
            };
        }

        /// <summary>
        /// Reads serial balance rows that match the stock, UOM and location exactly, ordered by
        /// serial number. An unmatched row gets an empty list.
        /// </summary>
        private List<AcStockSerialBalanceLocation> GetSerialNumberDetails(string paramStockID, string paramUOMID, string paramLocationID)
        {
          return Db.SqlList<AcStockSerialBalanceLocation>("SELECT * FROM AcStockSerialBalanceLocation WHERE AcStockID = @AcStockID AND AcStockUOMID = @AcStockUOMID AND AcLocationID = @AcLocationID ORDER BY StockSerialNumber",
                                                                                                    new
                                                                                                    {
                                                                                                        AcStockID = paramStockID,
                                                                                                        AcStockUOMID = paramUOMID,
                                                                                                        AcLocationID = paramLocationID
                                                                                                    });
        }


    }
}
