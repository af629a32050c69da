/*
 * Lists account jobs for an authenticated caller who holds the GET permission. It either filters
 * by ID or sorts every row by description, then slices the requested page in memory and returns
 * that page with the total and per-page counts.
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

    public class AccountJobsService : Service
    {
        /// <summary>
        /// Starting page size, overwritten from RecordsPerPage when the request carries one.
        /// </summary>
        int RecordPerPage = 20;

        [RequiredPermission("AccountJob-Setup.GET")]
        public AccountJobsResponse Get(AccountJobs request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            var TotalRecords = 0;
            var TotalRecordsInPage = 0;

            List<ServiceModel.Types.AcAccountJob> rs = new List<ServiceModel.Types.AcAccountJob>();

            List<ServiceModel.Types.AcAccountJob> rs2 = new List<ServiceModel.Types.AcAccountJob>();

            if (request.AcAccountJobID != null)
            {
                // Every row is fetched first and the ID match is applied in memory.
                rs2 = Db.Select<ServiceModel.Types.AcAccountJob>().Where(o => o.AcAccountJobID == request.AcAccountJobID).ToList();
            }
            else
            {
                rs2 = Db.Select<ServiceModel.Types.AcAccountJob>().OrderBy(p => p.AcAccountJobDesc).ToList();
            }

            if (rs2.Count > 0)
            {
                // With a page size of 10, page 3 skips 20 rows and takes up to 10. A page below 1
                // behaves like page 1, since a negative skip counts as 0.
                rs.AddRange(rs2.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                // The total reflects every match, while TotalRecordsInPage is the sliced count.
                TotalRecords = rs2.Count;
                TotalRecordsInPage = rs.Count;
            }

            // Covers an empty table, an unknown ID, or a page beyond the last, and leaves all
            // response fields unset.
            if (rs.Count == 0)
            {
                return new AccountJobsResponse();
            }

            return new AccountJobsResponse
            {
                AccountJobs = rs,
                TotalRecords = TotalRecords,
                TotalRecordsInPage = TotalRecordsInPage

            };
        }

    }
}
