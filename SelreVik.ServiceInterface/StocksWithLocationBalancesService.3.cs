/*
 * Serves a paged listing of stock records with their location balances by running one stored
 * procedure through OrmLite. The Get handler turns each optional request field into a "Y"/"N"
 * search flag plus a value. It then calls the procedure either once with the location argument
 * "ALL" or once for each requested location ID, joining the results. Paging is done in memory
 * after the database returns the full result, 20 rows per page.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    public class StocksWithLocationBalancesService : Service
    {
        /// <summary>
        /// Page size: page n skips (n-1)*20 rows, so page 3 returns rows 41 to 60 of the combined
        /// result.
        /// </summary>
        private const int PageCount = 20;
        public StocksWithLocationBalanceResponse Get(StocksWithLocationBalance request)
        {
            List<pfapi70050GetStockWithLocationBalanceListing> _stocks = new List<pfapi70050GetStockWithLocationBalanceListing>();


            string _strIsSearchByStockArticleNo = "N";
            string _strIsSearchByStockID = "N";
            string _strIsSearchByLocation = "N";
            string _strStockArticleNo = "";
            string _strAcStockID = "";
            // The UOM ID is filled only when AcStockID is given; otherwise the procedure receives
            // an empty string even if the request has a UOM.
            string _strAcStockUOMID = "";
            // Never assigned from the request, so the procedure always receives an empty company
            // ID.
            string _strAcCompanyID = "";
            string[] _strLocationIDs;
            string _strLocationIDForAll = "ALL";
            string _strIsSearchByEditDate = "N";
            // Date sent whenever the edit-date filter is off.
            DateTime _EditDate = new DateTime(1899, 1, 1);

            if (request.StockArticleNo != null)
            {
                _strIsSearchByStockArticleNo = "Y";
                _strStockArticleNo = request.StockArticleNo;
            }

            if (request.AcStockID != null)
            {
                _strIsSearchByStockID = "Y";
                _strAcStockID = request.AcStockID;
                _strAcStockUOMID = request.AcStockUOMID;

            }

            if (request.AcLocationID != null)
            {
                _strIsSearchByLocation = "Y";
                _strLocationIDs = request.AcLocationID;

            }
            else
            {
                _strLocationIDs = new string[1];
                _strLocationIDs[0] = "";

            }

            // An EditDate left unset is DateTime.MinValue, which formats as 00010101; that turns
            // the edit-date filter off and sends the 1899 date instead.
            if (request.EditDate.ToString("yyyyMMdd").Equals("00010101"))
            {
                _strIsSearchByEditDate = "N";
                _EditDate = new DateTime(1899, 1, 1);
            }
            else
            {
                _strIsSearchByEditDate = "Y";
                _EditDate = request.EditDate;
            }

            // Sets a command timeout of 120 seconds on the connection before the procedure calls.
            OrmLiteConfig.SetCommandTimeout(Db, 120);
            // With no location IDs, one call is made with "ALL" and the location flag left at "N".
            if (request.AcLocationID == null)
            {
                // A null Page counts as page 1; Page 0 gives a negative skip, which LINQ treats as
                // zero, so it returns the same rows as page 1.
                _stocks = Db.SqlList<pfapi70050GetStockWithLocationBalanceListing>("EXEC dbo.pfapi70050GetStockWithLocationBalanceListing @strIsSearchByStockArticleNo, @strStockArticleNo, @strIsSearchByStockID, @strAcStockID, @strAcStockUOMID, @strAcCompanyID, @strIsSearchByLocation, @strLocationIDForAll, @strIsSearchByEditDateFrom, @EditDate", new { strIsSearchByStockArticleNo = _strIsSearchByStockArticleNo, strStockArticleNo = _strStockArticleNo, strIsSearchByStockID = _strIsSearchByStockID, strAcStockID = _strAcStockID, strAcStockUOMID = _strAcStockUOMID, strAcCompanyID = _strAcCompanyID, strIsSearchByLocation = _strIsSearchByLocation, strLocationIDForAll = _strLocationIDForAll, strIsSearchByEditDateFrom = _strIsSearchByEditDate, EditDate = _EditDate }).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
            }
            else
            {
                var _tmpStockListing = new List<pfapi70050GetStockWithLocationBalanceListing>();
                // Each location gets its own call, and the results are appended in array order, so
                // pages can span locations. With 15 rows from the first location and 10 from the
                // second, page 2 returns the second location's last five rows.
                foreach (string _strLocationID in _strLocationIDs)
                {
                    List<pfapi70050GetStockWithLocationBalanceListing> _tmpStockListingOB = new List<pfapi70050GetStockWithLocationBalanceListing>();
                    _tmpStockListingOB = Db.SqlList<pfapi70050GetStockWithLocationBalanceListing>("EXEC dbo.pfapi70050GetStockWithLocationBalanceListing @strIsSearchByStockArticleNo, @strStockArticleNo, @strIsSearchByStockID, @strAcStockID, @strAcStockUOMID, @strAcCompanyID, @strIsSearchByLocation, @paramLocationID, @strIsSearchByEditDateFrom, @EditDate", new { strIsSearchByStockArticleNo = _strIsSearchByStockArticleNo, strStockArticleNo = _strStockArticleNo, strIsSearchByStockID = _strIsSearchByStockID, strAcStockID = _strAcStockID, strAcStockUOMID = _strAcStockUOMID, strAcCompanyID = _strAcCompanyID, strIsSearchByLocation = _strIsSearchByLocation, paramLocationID = _strLocationID, strIsSearchByEditDateFrom = _strIsSearchByEditDate, EditDate = _EditDate });
                    if (_tmpStockListingOB != null)
                        _tmpStockListing.AddRange(_tmpStockListingOB);
                }

                // If every call returned nothing, _stocks stays an empty list and is not null.
                if (_tmpStockListing.Count > 0)
                    _stocks.AddRange(_tmpStockListing.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());
            }



            if (_stocks == null)
            {
                return new StocksWithLocationBalanceResponse();
            }

            // Stocks holds at most PageCount rows.
            return new StocksWithLocationBalanceResponse
            {
                Stocks = _stocks
            };
        }
    }
}
