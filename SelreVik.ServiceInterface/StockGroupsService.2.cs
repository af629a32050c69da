/*
 * Gives authenticated callers with the group setup permission the stock groups, a single one by ID
 * or all ordered by description, one page at a time. Every row is selected, then filtered or
 * ordered and paged in memory.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack.OrmLite;
using ServiceStack;
using ServiceStack.Text;
using ServiceStack.Configuration;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Login;
namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockGroupsService : Service
    {
        private int RecordPerPage = 20;
        [RequiredPermission("StockGroup-Setup.GET")]
        public SelreVik.ServiceModel.StockGroupsResponse Get(SelreVik.ServiceModel.StockGroups request)
        {
            // RecordsPerPage from the request wins over the default of 20.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int TotalRecords = 0; int TotalRecordsInPage = 0;
            var response = new List<SelreVik.ServiceModel.Types.AcStockGroup>();
            List<SelreVik.ServiceModel.Types.AcStockGroup> coll = new List<SelreVik.ServiceModel.Types.AcStockGroup>();
            if (request.AcStockGroupID != null)
            {
                // Rows with this ID are kept in the order Db.Select returned them.
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockGroup>().Where(o => o.AcStockGroupID == request.AcStockGroupID).ToList();
            }
            else
            {
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockGroup>().OrderBy(p => p.AcStockGroupDesc).ToList();
            }
            if (coll.Count > 0)
            {
                // Page 4 at 10 per page skips 30 and takes rows 31 to 40; with 35 groups it holds
                // 5.
                response.AddRange(coll.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                TotalRecords = coll.Count;
                TotalRecordsInPage = response.Count;
            }
            // A page beyond the last row is indistinguishable from an empty table: no list and
            // zero totals.
            if (response.Count == 0)
            {
                return new SelreVik.ServiceModel.StockGroupsResponse() { };
            }
            else
            {
                return new SelreVik.ServiceModel.StockGroupsResponse() { StockGroups = response, TotalRecords = TotalRecords, TotalRecordsInPage = TotalRecordsInPage };
            }
        }
    }
}
