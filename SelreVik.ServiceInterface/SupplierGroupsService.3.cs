/*
 * Returns supplier groups one page at a time to authenticated callers holding the GET permission.
 * It loads either the rows matching a requested ID or every row ordered by description, then pages
 * that list in memory and reports the full count alongside the page.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SupplierGroupsService : Service
    {
        /// <summary>
        /// Starts at 20; Get replaces it with the request's RecordsPerPage whenever one is sent.
        /// </summary>
        private int RecordPerPage = 20;

        [RequiredPermission("SupplierGroup-Setup.GET")]
        public SupplierGroupsResponse Get(SupplierGroups request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            var totalRecords = 0;
            var totalRecordsInPage = 0;
            var results = new List<AcSupGroup>();
            var qryResults = new List<AcSupGroup>();

            if (request.AcSupGroupID != null)
            {
                qryResults = Db.Select<AcSupGroup>().Where(o => o.AcSupGroupID == request.AcSupGroupID).ToList();
            }
            else
            {
                qryResults = Db.Select<AcSupGroup>().OrderBy(p => p.AcSupGroupDesc).ToList();
            }

            if (qryResults.Count > 0)
            {
                // Page defaults to 1, so page 3 at 20 per page skips 40 rows and takes up to 20.
                results.AddRange(qryResults.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                totalRecords = qryResults.Count;
                totalRecordsInPage = results.Count;
            }

            // A page past the end leaves results empty, so the response then carries no totals
            // either.
            if (results.Count == 0)
            {
                return new SupplierGroupsResponse();
            }

            return new SupplierGroupsResponse { SupplierGroups = results, TotalRecords = totalRecords, TotalRecordsInPage = totalRecordsInPage };
        }

    }


}
