/*
 * Lists bill payment methods for an authenticated caller who holds the GET permission. Rows are
 * fetched in full, filtered by ID or ordered by description, and a single page is taken in memory,
 * with the full match count and the page's own count returned alongside it.
 */
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using ServiceStack;
using ServiceModel = SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using System.Data;
namespace SelreVik.ServiceInterface
{
    [Authenticate]

    public class BillPaymentMethodsService : Service
    {
        /// <summary>
        /// Page size used when the request leaves RecordsPerPage null.
        /// </summary>
        int RecordPerPage = 20;

        [RequiredPermission("BillPaymentMethod-Setup.GET")]
        public BillPaymentMethodsResponse Get(BillPaymentMethods request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            var TotalRecords = 0;
            var TotalRecordsInPage = 0;

            List<ServiceModel.Types.AcBillPaymentMethod> rs = new List<ServiceModel.Types.AcBillPaymentMethod>();

            List<ServiceModel.Types.AcBillPaymentMethod> rs2 = new List<ServiceModel.Types.AcBillPaymentMethod>();

            if (request.AcBillPaymentMethodID != null)
            {
                // The table is read in full and the ID comparison happens in memory.
                rs2 = Db.Select<ServiceModel.Types.AcBillPaymentMethod>().Where(o => o.AcBillPaymentMethodID == request.AcBillPaymentMethodID).ToList();
            }
            else
            {
                // Ordering by description also happens after loading, not in SQL.
                rs2 = Db.Select<ServiceModel.Types.AcBillPaymentMethod>().OrderBy(p => p.AcBillPaymentMethodDesc).ToList();
            }

            if (rs2.Count > 0)
            {
                // For 45 matches at 20 per page, page 3 skips 40 and returns 5. A negative skip
                // from page 0 acts as 0, and a page size of 0 yields no rows.
                rs.AddRange(rs2.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                // TotalRecords lets a caller work out the page count, such as 45 rows giving 3
                // pages of 20.
                TotalRecords = rs2.Count;
                TotalRecordsInPage = rs.Count;
            }

            // With nothing on the page, the list and both counts stay unset.
            if (rs.Count == 0)
            {
                return new BillPaymentMethodsResponse();
            }

            return new BillPaymentMethodsResponse
            {
                BillPaymentMethods = rs,
                TotalRecords = TotalRecords,
                TotalRecordsInPage = TotalRecordsInPage

            };
        }

    }
}
