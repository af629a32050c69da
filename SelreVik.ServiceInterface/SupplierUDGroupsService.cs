/*
 * Returns supplier user-defined group rows to authenticated callers that hold the GET permission.
 * It returns either the row matching a requested ID or all rows sorted by description, and slices
 * the result into one page.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;


namespace SelreVik.ServiceInterface
{
    #region SupplierUDGroupsService

    [Authenticate]
    public class SupplierUDGroupsService : Service
    {

        private int RecordPerPage = 20;

        [RequiredPermission("SupplierUDGroup-Setup.GET")]
        public SupplierUDGroupsResponse Get(SupplierUDGroups request)
        {

            // A page size supplied by the caller replaces the default of 20 on this instance
            // before paging uses it.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;


            int total = 0;
            int countFiltered = 0;

            List<AcSupUDGroup> supplierUDGroup = new List<AcSupUDGroup>();
            List<AcSupUDGroup> groups = new List<AcSupUDGroup>();

            if (request.AcSupUDGroupID != null)
            {
                // Select<AcSupUDGroup>() loads every row, so the ID filter, like the sort below,
                // runs in memory afterwards.
                groups = Db.Select<AcSupUDGroup>().Where(o => o.AcSupUDGroupID == request.AcSupUDGroupID).ToList();
            }
            else
            {
                groups = Db.Select<AcSupUDGroup>().OrderBy(p => p.AcSupUDGroupDesc).ToList();
            }

            if (groups.Count > 0)
            {
                // Pages start at 1 and default to 1, so page 3 at 20 per page skips 40 rows and
                // takes up to 20.
                supplierUDGroup.AddRange(groups.Skip(((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                total = groups.Count;
                countFiltered = supplierUDGroup.Count;
            }

            // An empty page, including any page past the last, gives a bare response with no list
            // and no totals set.
            if (supplierUDGroup.Count == 0)
                return new SupplierUDGroupsResponse();
            else
                return new SupplierUDGroupsResponse { SupplierUDGroups = supplierUDGroup, TotalRecords = total, TotalRecordsInPage = countFiltered };
        }


    }

    #endregion


}
