/*
 * Serves a paged list of customer groups to signed-in callers who hold the GET permission. Get
 * loads either the groups matching AcCusGroupID or every group sorted by description, reading the
 * whole result into memory before cutting out one page. The page size comes from the RecordPerPage
 * field, which Get first overwrites with the request's RecordsPerPage when one is given. The page
 * is returned with the total match count and the count on the page. An empty page gives a response
 * with no list and no counts set.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.OrmLite.SqlServer;
using System.Data.SqlTypes;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;


namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class CustomerGroupsService : Service
    {
        #region Search / Pagination
        /// <summary>
        /// Besides sign-in, the caller must hold this permission; otherwise the request is rejected
        /// before the method runs.
        /// </summary>
        [RequiredPermission("CustomerGroup-Setup.GET")]
        public CustomerGroupsResponse Get(CustomerGroups request)
        {
            // A null RecordsPerPage keeps the default of 20. A value of 0 makes Take return
            // nothing, so the response comes back empty.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            // Both counts stay 0 unless the search returned at least one row.
            int iTotalRecords = 0, iTotalRecordsInPage = 0;
            // Holds only the rows of the requested page.
            List<AcCusGroup> CustomerGroups = new List<AcCusGroup>();
            // Holds every matching row, because paging is done in memory after the full read.
            List<AcCusGroup> lstSearchCustomerGroups = new List<AcCusGroup>();

            // Search from ID
            if (request.AcCusGroupID != null)
            {
                // Get the records of the customer group.
                lstSearchCustomerGroups = Db.Select<AcCusGroup>().Where(o => o.AcCusGroupID == request.AcCusGroupID).ToList();
            }
            // Normal Search
            else
            {   // Get all records of the customer groups.
                // Sorting by description keeps page boundaries consistent between requests.
                lstSearchCustomerGroups = Db.Select<AcCusGroup>().OrderBy(p => p.AcCusGroupDesc).ToList();
            }

            // Get the list of page
            if (lstSearchCustomerGroups.Count > 0)
            {
                // Page defaults to 1. For example, page 3 at 20 per page skips 40 rows and returns
                // rows 41 to 60. A page of 0 or below gives a negative skip, which LINQ treats as
                // zero, so it returns the first page.
                CustomerGroups.AddRange(lstSearchCustomerGroups.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());

                // The total counts every match, not just the rows on this page.
                iTotalRecords = lstSearchCustomerGroups.Count;
                // For example, 45 matches at 20 per page on page 3 give a total of 45 and 5 in the
                // page.
                iTotalRecordsInPage = CustomerGroups.Count;
            }

            // No record
            if (CustomerGroups.Count == 0) return new CustomerGroupsResponse();

            // Return modified
            return new CustomerGroupsResponse()
            {
                CustomerGroups = CustomerGroups,
                TotalRecords = iTotalRecords,
                TotalRecordsInPage = iTotalRecordsInPage
            };
        }
        #endregion

        /// <summary>
        /// Default page size that Get reads. Get overwrites it whenever the request supplies
        /// RecordsPerPage.
        /// </summary>
        int RecordPerPage = 20;

        /// <summary>
        /// Needs no setup of its own, because Db comes from the ServiceStack Service base class.
        /// </summary>
        public CustomerGroupsService()
        {
        }
    }
}
