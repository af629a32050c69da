/*
 * Returns bill payment method setup rows, either those matching one ID or all rows sorted by
 * description. The whole table is loaded and the page is cut in memory, and the reply gives the
 * full count and the count on this page.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class BillPaymentMethodsService : Service
    {
        private int RecordPerPage = 20;

        [RequiredPermission("BillPaymentMethod-Setup.GET")]
        public BillPaymentMethodsResponse Get(BillPaymentMethods request)
        {
            // A null RecordsPerPage keeps the field's current value, which starts at 20.
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);
            int totalRecords = 0;
            int totalRecordsInPage = 0;
            List<AcBillPaymentMethod> RecData = new List<AcBillPaymentMethod>();
            List<AcBillPaymentMethod> RecHeader = new List<AcBillPaymentMethod>();

            if (request.AcBillPaymentMethodID != null)
            {
                // The filter on ID runs in memory after every row has been read.
                RecHeader = Db.Select<AcBillPaymentMethod>().Where(o => o.AcBillPaymentMethodID == request.AcBillPaymentMethodID).ToList();
            }
            else
            {
                RecHeader = Db.Select<AcBillPaymentMethod>().OrderBy(p => p.AcBillPaymentMethodDesc).ToList();
            }

            if (RecHeader.Count > 0)
            {
                // Page defaults to 1; for example, Page 2 with 10 per page skips 10 rows and takes
                // the next 10.
                RecData.AddRange(RecHeader.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                totalRecords = RecHeader.Count;
                totalRecordsInPage = RecData.Count;
            }

            // An empty page, including a page number past the end, gives a response with no list
            // and no totals.
            if (RecData.Count == 0)
                return new BillPaymentMethodsResponse();
            else
                return new BillPaymentMethodsResponse
                {
                    BillPaymentMethods = RecData,
                    TotalRecords = totalRecords,
                    TotalRecordsInPage = totalRecordsInPage
                };
        }
    }
}
