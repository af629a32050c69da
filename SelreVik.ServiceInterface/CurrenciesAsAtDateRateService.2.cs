/*
 * Runs the stored procedure dbo.pfapi70100GetCurrencyAsAtDateRate with a currency ID, an as-at
 * date and a Y/N currency-filter flag. It pages the full result in memory and returns one page
 * with the total row count and the count on that page. Missing request values are replaced by
 * defaults before the call.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CurrenciesAsAtDateRateService : Service
    {
        private int PageCount = 20;

        [RequiredPermission("CurrenciesAsAtDateRate-Enquiry.GET")]
        public CurrenciesAsAtDateRateResponse Get(CurrenciesAsAtDateRate request)
        {
            // When RecordsPerPage is given it replaces the page size held in this field; otherwise
            // the field's current value is kept.
            PageCount = request.RecordsPerPage ?? PageCount;
            int TotalRecords = 0;
            int TotalRecordsInPage = 0;
            var ReturnList = new List<pfapi70100GetCurrencyAsAtDateRate>();
            string strIsFilterByCurrency = "Y";
            string strAcCurrencyID = "";
            DateTime AsAtDate = System.DateTime.Today;

            // Null keeps the default "Y"; any other value except an exact, case-sensitive "Y"
            // becomes "N".
            if (request.IsFilterByCurrencyID != null)
            {
                if (request.IsFilterByCurrencyID.Equals("Y"))
                {
                    strIsFilterByCurrency = "Y";
                }
                else
                {
                    strIsFilterByCurrency = "N";
                }
            }

            if (request.AcCurrencyID != null)
            {
                strAcCurrencyID = request.AcCurrencyID;
            }

            // An unset DateTime formats as 00010101, so it is treated as absent and today's date
            // is used.
            if (request.AsAtDate.ToString("yyyyMMdd").Equals("00010101"))
            {
                AsAtDate = System.DateTime.Today;
            }
            else
            {
                AsAtDate = request.AsAtDate;
            }

            // Timeout is in seconds.
            Db.SetCommandTimeout(120);

            var List1 = new List<pfapi70100GetCurrencyAsAtDateRate>();

            List1 = Db.SqlList<pfapi70100GetCurrencyAsAtDateRate>("EXEC dbo.pfapi70100GetCurrencyAsAtDateRate @strAcCurrencyID, @AsAtDate, @strIsFilterByCurrency", new
            {
                strAcCurrencyID = strAcCurrencyID,
                AsAtDate = AsAtDate,
                strIsFilterByCurrency = strIsFilterByCurrency
            }).ToList();

            // With no rows, the list stays empty and both counts stay zero.
            if (List1.Count > 0)
            {
                // Page 2 with 50 records per page skips 50 rows and takes up to 50.
                ReturnList.AddRange(List1.Skip(((request.Page ?? 1) - 1) * PageCount).Take(PageCount).ToList());
                TotalRecords = List1.Count;
                TotalRecordsInPage = ReturnList.Count;
            }

            return new CurrenciesAsAtDateRateResponse
            {
                Currencies = ReturnList,
                TotalRecords = TotalRecords,
                TotalRecordsInPage = TotalRecordsInPage
            };
        }
    }
}
