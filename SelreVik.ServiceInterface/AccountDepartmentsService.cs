/*
 * Returns account department rows for one ID, or all of them sorted by description, paged in
 * memory. Every matching row is loaded, then Skip/Take picks the requested page, and the response
 * carries the full match count plus the count on the page.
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
    public class AccountDepartmentsService : Service
    {
        private int RecordPerPage = 20;

        [RequiredPermissionAttribute("AccountDepartment-Setup.GET")]
        public AccountDepartmentsResponse Get(AccountDepartments request)
        {
            // Page size comes from the request when given, otherwise 20. For example, page 3 with
            // 20 per page skips 40 rows and takes up to 20.
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);
            var TotalRecords = 0; var TotalRecordsInPage = 0;
            var AccountDepartments = new List<AcAccountDepartment>();

            var q = new List<AcAccountDepartment>();
            if (request.AcAccountDepartmentID != null)
                q = Db.Select<AcAccountDepartment>().Where(o => o.AcAccountDepartmentID == request.AcAccountDepartmentID).ToList();
            else
                q = Db.Select<AcAccountDepartment>().OrderBy(p => p.AcAccountDepartmentDesc).ToList();
            if (q.Count > 0)
            {
                AccountDepartments.AddRange(q
                    .Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage)
                    .Take(RecordPerPage).ToList());

                TotalRecords = q.Count;
                TotalRecordsInPage = AccountDepartments.Count;
            }

            // An empty page, including a page past the end, returns a response with no list and
            // zero counts.
            if (AccountDepartments.Count == 0) return new AccountDepartmentsResponse { };
            else return new AccountDepartmentsResponse { AccountDepartments = AccountDepartments, TotalRecords = TotalRecords, TotalRecordsInPage = TotalRecordsInPage };
        }
    }
}
