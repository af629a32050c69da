/*
 * Serves authenticated GET requests for customer groups. It loads either the groups matching a
 * requested ID or all groups ordered by description, then cuts one page from them in memory. The
 * total count comes from the whole loaded list.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel.Types;
using System.Data.SqlClient;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CustomerGroupsService : Service
    {
        /// <summary>
        /// Default page size; Get replaces it with the request's value whenever one is given.
        /// </summary>
        int RecordPerPage = 20;

        #region --Get--
        [RequiredPermission("CustomerGroup-Setup.GET")]
        public CustomerGroupsResponse Get(CustomerGroups request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);

            int iRecordsTotal = 0;
            int iRecordsCurrentPage = 0;
            var results = new List<SelreVik.ServiceModel.Types.AcCusGroup>();

            List<SelreVik.ServiceModel.Types.AcCusGroup> allCustomerGroups = new List<SelreVik.ServiceModel.Types.AcCusGroup>();

            if (request.AcCusGroupID != null)
            {
                // All rows are selected first and then filtered by ID in memory.
                allCustomerGroups = Db.Select<SelreVik.ServiceModel.Types.AcCusGroup>()
                                     .Where(o => o.AcCusGroupID == request.AcCusGroupID).ToList();
            }
            else
            {
                allCustomerGroups = Db.Select<SelreVik.ServiceModel.Types.AcCusGroup>().OrderBy(p => p.AcCusGroupDesc).ToList();
            }

            if (allCustomerGroups.Count > 0)
            {

                // Pages are 1-based: page 3 with 20 per page skips 40 and returns records 41 to
                // 60.
                results.AddRange(allCustomerGroups
                                     .Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage)
                                     .Take(RecordPerPage).ToList());
                iRecordsTotal = allCustomerGroups.Count;
                iRecordsCurrentPage = results.Count;
            }

            // An empty page, including one past the end, returns a response with no totals set.
            if (results.Count == 0)
            {
                return new CustomerGroupsResponse();
            }

            return new CustomerGroupsResponse
            {
                CustomerGroups = results,
                TotalRecords = iRecordsTotal,
                TotalRecordsInPage = iRecordsCurrentPage
            };
        }
        #endregion
    }
}
