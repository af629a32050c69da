/*
 * Request and response contracts for reading account departments over GET, either as a paged list
 * or by a single AcAccountDepartmentID. The response holds the matching rows, a total across all
 * pages and a count for the current page.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    #region Request

    [Api("Account Department API")]
    [Tag("Accounting Module")]
    [Route("/AccountDepartments", "GET")]
    [Route("/AccountDepartments/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/AccountDepartments/AcAccountDepartmentID/{AcAccountDepartmentID}", "GET", Summary = "Get records for given ID", Notes = "")]

    public class AccountDepartments : IReturn<AccountDepartmentsResponse> // IReturn<> => interface type, return type used for proxies, returns=>expect to be
    {
        /// <summary>
        /// Nullable, so an omitted page stays null; applying the default of 1 from the description
        /// is left to the service.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")] 
        public int? RecordsPerPage { get; set; } 
        
        /// <summary>
        /// Bound from the path on the ID route, and from the query string on the other two routes.
        /// </summary>
        public string AcAccountDepartmentID { get; set; }
    }
    #endregion

    #region Response objects

    public class AccountDepartmentsResponse : IHasResponseStatus
    {
       
        /// <summary>
        /// Every member starts filled, so an empty result serialises as an empty list with zero
        /// totals instead of nulls.
        /// </summary>
        public AccountDepartmentsResponse()
        {
            ResponseStatus = new ResponseStatus();
            this.AccountDepartments = new List<SelreVik.ServiceModel.Types.AcAccountDepartment>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }
        [DataMember]
        public List<SelreVik.ServiceModel.Types.AcAccountDepartment> AccountDepartments { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }

    #endregion
}
