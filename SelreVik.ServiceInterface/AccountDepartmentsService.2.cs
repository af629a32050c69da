/*
 * Lists account departments for an authenticated caller who holds the GET permission. It either
 * filters by ID or sorts every row by description, then cuts the requested page in memory and
 * reports both the full match count and the size of that page.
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

    public class AccountDepartmentsService : Service
    {
        /// <summary>
        /// Default page size, replaced per request when RecordsPerPage is supplied.
        /// </summary>
        int RecordPerPage = 20;

        [RequiredPermission("AccountDepartment-Setup.GET")]
        public AccountDepartmentsResponse Get(AccountDepartments request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            var TotalRecords = 0;
            var TotalRecordsInPage = 0;

            List<ServiceModel.Types.AcAccountDepartment> rs = new List<ServiceModel.Types.AcAccountDepartment>();

            List<ServiceModel.Types.AcAccountDepartment> rs2 = new List<ServiceModel.Types.AcAccountDepartment>();

            if (request.AcAccountDepartmentID != null)
            {
                // The whole table is loaded before the ID filter runs in memory.
                rs2 = Db.Select<ServiceModel.Types.AcAccountDepartment>().Where(o => o.AcAccountDepartmentID == request.AcAccountDepartmentID).ToList();
            }
            else
            {
                rs2 = Db.Select<ServiceModel.Types.AcAccountDepartment>().OrderBy(p => p.AcAccountDepartmentDesc).ToList();
            }

            if (rs2.Count > 0)
            {
                // Page 2 at 20 per page skips 20 rows. Page 0 gives a negative skip, which LINQ
                // treats as 0. A page size of 0 takes nothing.
                rs.AddRange(rs2.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                // TotalRecords counts all matches, not only this page.
                TotalRecords = rs2.Count;
                TotalRecordsInPage = rs.Count;
            }

            // An empty page returns a bare response with no list and no totals.
            if (rs.Count == 0)
            {
                return new AccountDepartmentsResponse();
            }

            return new AccountDepartmentsResponse
            {
                AccountDepartments = rs,
                TotalRecords = TotalRecords,
                TotalRecordsInPage = TotalRecordsInPage

            };
        }

    }
}
