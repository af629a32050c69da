/*
 * Returns one page of AcSupUDGroup records to authenticated callers that hold the
 * SupplierUDGroup-Setup.GET permission. It loads either the row matching AcSupUDGroupID or every
 * row sorted by AcSupUDGroupDesc, then cuts the page out in memory. The response carries that page
 * along with the full match count and the page's row count.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceInterface.lib;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SupplierUDGroupsService : Service
    {
        /// <summary>
        /// Default page size of 20; Get overwrites it with RecordsPerPage whenever the request
        /// supplies one.
        /// </summary>
        int RecordPerPage = 20;

        #region List Setup

        /// <summary>
        /// GET a record
        /// </summary>
        [RequiredPermission("SupplierUDGroup-Setup.GET")]
        public SupplierUDGroupsResponse Get(SupplierUDGroups request)
        {

            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int totalRecords = 0;
            int TotalRecordsInPage = 0;

            List<AcSupUDGroup> SuputilitydefitionList = new List<AcSupUDGroup>();
            List<AcSupUDGroup> recordList = new List<AcSupUDGroup>();

            if (request.AcSupUDGroupID != null)
            {
                recordList = Db.Select<AcSupUDGroup>().Where(o => o.AcSupUDGroupID == request.AcSupUDGroupID).ToList();
            }
            else
            {
                recordList = Db.Select<AcSupUDGroup>().OrderBy(p => p.AcSupUDGroupDesc).ToList();
            }



            if (recordList.Count > 0)
            {
                // Page defaults to 1; with 20 per page, Page 3 skips 40 rows and takes rows 41 to
                // 60.
                SuputilitydefitionList.AddRange(recordList
                        .Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage)
                    .Take(RecordPerPage).ToList());
                totalRecords = recordList.Count;
                TotalRecordsInPage = SuputilitydefitionList.Count;
            }


            // An empty page, including a Page beyond the last one, returns a response with no list
            // and no totals set.
            if (SuputilitydefitionList.Count == 0)
            {
                return new SupplierUDGroupsResponse {  };
            }

            return new SupplierUDGroupsResponse {  SupplierUDGroups = SuputilitydefitionList, TotalRecords = totalRecords, TotalRecordsInPage = TotalRecordsInPage };
           
        }
        #endregion

    }


}
