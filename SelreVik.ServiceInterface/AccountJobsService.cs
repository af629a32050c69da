/*
 * Returns account job setup rows, either those matching one ID or all rows sorted by description.
 * The full result is loaded first and then paged in memory, and the response reports the total
 * count along with the count on the page.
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
    public class AccountJobsService : Service
    {
        private int RecordPerPage = 20;
        [RequiredPermission("AccountJob-Setup.GET")]
        public AccountJobsResponse Get(AccountJobs request)
        {
            // Page size comes from the request, or else from the field's current value, which
            // starts at 20.
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);
            int totalRecords = 0;
            int totalRecordsInPage = 0;
            List<AcAccountJob> RecData = new List<AcAccountJob>();
            List<AcAccountJob> RecHeader = new List<AcAccountJob>();

            if (request.AcAccountJobID != null)
            {
                // Db.Select loads the whole table, and the ID filter then runs in memory on the
                // list.
                RecHeader = Db.Select<AcAccountJob>().Where(o => o.AcAccountJobID == request.AcAccountJobID).ToList();
            }
            else
            {
                RecHeader = Db.Select<AcAccountJob>().OrderBy(p => p.AcAccountJobDesc).ToList();
            }

            if (RecHeader.Count > 0)
            {
                // Page defaults to 1; with 45 rows, page 2 skips 20 and takes 20, and page 3 gets
                // the last 5 with TotalRecords 45.
                RecData.AddRange(RecHeader.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                totalRecords = RecHeader.Count;
                totalRecordsInPage = RecData.Count;
            }

            // A page past the end, or an unmatched ID, returns an empty response with no totals.
            if (RecData.Count == 0)
                return new AccountJobsResponse();
            else
                return new AccountJobsResponse
                {
                    AccountJobs = RecData,
                    TotalRecords = totalRecords,
                    TotalRecordsInPage = totalRecordsInPage
                };
        }
    }
}
