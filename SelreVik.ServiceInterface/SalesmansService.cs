/*
 * Answers authenticated salesman queries by loading matching records, filtered by ID when one is
 * given and otherwise sorted by name, then returning one page of them with the total and in-page
 * counts.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SalesmansService : Service
    {
        private System.Int32 RecordPerPage = 20;

        [RequiredPermission("Salesman-Setup.GET")]
        public SalesmansResponse Get(Salesmans request)
        {
            // Falls back to 20 rows per page when the request gives no size; the chosen value is
            // stored in the field.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int fullRecordInCurentPage = 0;
            int totalRecordInCurentPage = 0;
            List<AcSalesman> lstAcSalesmanInCurrentPage = new List<AcSalesman>();
            List<AcSalesman> lstAcSalesman = new List<AcSalesman>();

            if (request.AcSalesmanID != null)
            {
                lstAcSalesman = Db.Select<AcSalesman>().Where(o => o.AcSalesmanID == request.AcSalesmanID).ToList();
            }
            else
                lstAcSalesman = Db.Select<AcSalesman>().OrderBy(p => p.AcSalesmanName).ToList();
            if (lstAcSalesman.Count > 0)
            {
                // Page defaults to 1; with page 3 and 20 per page, rows 41 to 60 are taken.
                lstAcSalesmanInCurrentPage.AddRange(lstAcSalesman.Skip(((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                // Counts every matched row, not just this page.
                fullRecordInCurentPage = lstAcSalesman.Count;
                totalRecordInCurentPage = lstAcSalesmanInCurrentPage.Count;
            }

            // No matches, or a page past the end, yields an empty response without totals.
            if (lstAcSalesmanInCurrentPage.Count == 0)
                return new SalesmansResponse();
            else
                return new SalesmansResponse { Salesmans = lstAcSalesmanInCurrentPage, TotalRecords = fullRecordInCurentPage, TotalRecordsInPage = totalRecordInCurentPage };
        }
    }
}
