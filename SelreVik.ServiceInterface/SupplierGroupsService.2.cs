/*
 * Serves authenticated callers who hold the GET permission a page of supplier groups: either the
 * groups matching one ID, or all groups sorted by description. Rows are read from the database and
 * then paged in memory.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SupplierGroupsService : Service
    {
		/// <summary>
		/// Default page size. The request's RecordsPerPage replaces it when given.
		/// </summary>
		int RecordPerPage = 20;
        #region Supplier Groups
        [RequiredPermission("SupplierGroup-Setup.GET")]
        public SupplierGroupsResponse Get(SupplierGroups request)
        {

            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int totalCount = 0;
            int totalCountInPage = 0;

            var acSupGroup = new List<AcSupGroup>();
            var filteredSupGroup = new List<AcSupGroup>();

            if (request.AcSupGroupID != null)
            {
                filteredSupGroup = Db.Select<AcSupGroup>()
                    .Where(o => o.AcSupGroupID == request.AcSupGroupID).ToList();
                    }
            else
            {
                filteredSupGroup = Db.Select<AcSupGroup>().OrderBy(p=>p.AcSupGroupDesc).ToList();
            }
            if (filteredSupGroup.Count > 0)
            {
                // A missing Page counts as 1. For example, Page 3 with 20 per page skips 40 rows
                // and takes up to 20.
                acSupGroup.AddRange(filteredSupGroup
                    .Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage)
                    .Take(RecordPerPage).ToList());
                totalCount = filteredSupGroup.Count;
                totalCountInPage = acSupGroup.Count;
            }
            // When nothing matches, or the page is past the end, SupplierGroups and both totals
            // are left unset.
            if (acSupGroup.Count == 0)
            {

                return new SupplierGroupsResponse { };
            }
            return new SupplierGroupsResponse { SupplierGroups = acSupGroup, TotalRecords = totalCount, TotalRecordsInPage = totalCountInPage };
        }
        #endregion
    }
}
