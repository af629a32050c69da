/*
 * Answers authenticated supplier-group queries that need the SupplierGroup-Setup.GET permission.
 * It reads every AcSupGroup row through OrmLite, keeps either the one matching ID or all rows
 * sorted by description, and then cuts one page out in memory. The response carries that page with
 * the total and per-page counts.
 */
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.OrmLite;

using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Data;
using ServiceStack.Web;
using System.Linq;
using ServiceStack.Auth;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SupplierGroupsService : Service
    {
        /// <summary>
        /// Default page size of 20; Get overwrites this field whenever the request supplies
        /// RecordsPerPage.
        /// </summary>
        private int RecordPerPage = 20;
        [RequiredPermission("SupplierGroup-Setup.GET")]
        public SupplierGroupsResponse Get(SupplierGroups request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);
            int totalRecords = 0; int totalPageRecords = 0;
            List<AcSupGroup> lstResult = new List<AcSupGroup>();
            List<AcSupGroup> lstResultFilter = new List<AcSupGroup>();
            if (request.AcSupGroupID != null)
            {
                lstResultFilter = Db.Select<AcSupGroup>().Where(o => (o.AcSupGroupID == request.AcSupGroupID)).ToList();
            }
            else
            {
                lstResultFilter = Db.Select<AcSupGroup>().OrderBy(p => p.AcSupGroupDesc).ToList();
            }
            if (lstResultFilter.Count > 0)
            {
                //Page------
                lstResult.AddRange(lstResultFilter.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                totalRecords = lstResultFilter.Count; totalPageRecords = lstResult.Count;
            }
            // When nothing matches or the page lies past the end, the response has no list and
            // zero counts.
            if (lstResult.Count == 0) return new SupplierGroupsResponse();
            return new SupplierGroupsResponse { SupplierGroups = lstResult, TotalRecords = totalRecords, TotalRecordsInPage = totalPageRecords };
        }
    }
}
