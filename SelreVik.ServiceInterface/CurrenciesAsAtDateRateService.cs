/*
 * Returns currency rates as at a date by calling a stored procedure, then pages the rows in
 * memory. Request fields are first normalised into the procedure's three parameters: a currency
 * ID, a date and a Y/N filter flag. The response gives the page plus the full and per-page counts.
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
            PageCount = request.RecordsPerPage.GetValueOrDefault(PageCount);
            int totalRecords = 0;
            int totalRecordsInPage = 0;
            List<pfapi70100GetCurrencyAsAtDateRate> recData = new List<pfapi70100GetCurrencyAsAtDateRate>();
            // The flag defaults to "Y"; any non-null value other than exactly "Y" becomes "N", so
            // "y" also maps to "N".
            String strIsFilterByCurrency = "Y";
            // A null currency ID is sent to the procedure as an empty string.
            String strAcCurrencyID = "";
            DateTime AT = DateTime.Today;

            if (request.IsFilterByCurrencyID!=null)
            {
                if (request.IsFilterByCurrencyID.Equals("Y"))
                {
                    strIsFilterByCurrency = "Y";
                } else
                {
                    strIsFilterByCurrency = "N";
                }
            }
            if (request.AcCurrencyID!=null)
            {
                strAcCurrencyID = request.AcCurrencyID;
            }
            // An unset AsAtDate is DateTime's default 0001-01-01, and comparing only the yyyyMMdd
            // form treats any time on that day as unset, so today's date is used instead.
            if (request.AsAtDate.ToString("yyyyMMdd").Equals("00010101"))
            {
               AT = DateTime.Today;
            } else
            {
                AT = request.AsAtDate;
            }

            Db.SetCommandTimeout(120); //set to 120 seconds for this command

            List<pfapi70100GetCurrencyAsAtDateRate> recHeader = new List<pfapi70100GetCurrencyAsAtDateRate>();
           
                // The anonymous object's property names bind to the @-named parameters in the EXEC
                // text.
                recHeader = Db.SqlList<pfapi70100GetCurrencyAsAtDateRate>("EXEC dbo.pfapi70100GetCurrencyAsAtDateRate @strAcCurrencyID, @AsAtDate, @strIsFilterByCurrency", new
                {
                    strAcCurrencyID = strAcCurrencyID,
                    AsAtDate = AT,
                    strIsFilterByCurrency = strIsFilterByCurrency
                }).ToList<pfapi70100GetCurrencyAsAtDateRate>();

            // When the procedure returns no rows, Currencies is an empty list and both totals stay
            // 0.
            if (recHeader.Count > 0)
            {
                // Page defaults to 1; with 20 per page, page 2 skips 20 rows and takes the next
                // 20.
                recData.AddRange(recHeader.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());

                totalRecords = recHeader.Count;
                totalRecordsInPage = recData.Count;
            }

            if (recData == null)
            {
                return new CurrenciesAsAtDateRateResponse();
            }
            else
                return new CurrenciesAsAtDateRateResponse
                {
                    Currencies = recData,
                    TotalRecords = totalRecords,
                    TotalRecordsInPage = totalRecordsInPage
                };
        }
    }
}
