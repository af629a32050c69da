/*
 * Returns a page of stock groups to authenticated callers holding the group GET permission. The
 * method loads the full table, selects one group by ID or sorts all groups by description, then
 * slices the requested page in memory and returns it with both counts.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [ServiceStack.Authenticate]
    public class StockGroupsService : Service
    {
        private int RecordPerPage = 20;

        [RequiredPermission("StockGroup-Setup.GET")]
        public StockGroupsResponse Get(StockGroups request)
        {
            // The page size is stored in the instance field rather than a local, so the value set
            // here is the one later read by Skip and Take.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int totalRecords = 0;
            int recordsInPage = 0;
            List<AcStockGroup> AcStockGroupData = new List<AcStockGroup>();
            List<AcStockGroup> AcStockGroup = new List<AcStockGroup>();
            if (request.AcStockGroupID != null)
                AcStockGroup = Db.Select<AcStockGroup>().Where(o => o.AcStockGroupID == request.AcStockGroupID).ToList();
            else
                AcStockGroup = Db.Select<AcStockGroup>().OrderBy(p => p.AcStockGroupDesc).ToList();
            if (AcStockGroup.Count > 0)
            {
                // The page number defaults to 1; page 2 at 20 per page skips 20 rows, and a page
                // beyond the last yields an empty slice.
                AcStockGroupData.AddRange(AcStockGroup.Skip(((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                totalRecords = AcStockGroup.Count;
                recordsInPage = AcStockGroupData.Count;
            }

            // An empty slice returns a fresh response with no list or totals set, even when the
            // table itself has rows.
            if (AcStockGroupData.Count == 0) return new StockGroupsResponse();
            var response = new StockGroupsResponse { StockGroups = AcStockGroupData, TotalRecords = totalRecords, TotalRecordsInPage = recordsInPage };
            return response;
        }
    }
}
