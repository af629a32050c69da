/*
 * Declares the GET request for account departments on three routes: the full set, one page, or one
 * department ID, where each route fills only the property named in its path.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [Api("Account Department API")]
    [Tag("Accounting Module")]
    [Route("/AccountDepartments", "GET")]
    [Route("/AccountDepartments/page/{Page}", "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/AccountDepartments/AcAccountDepartmentID/{AcAccountDepartmentID}", "GET",
        Summary = "Get records for given ID",
        Notes = "")]
    public class AccountDepartments : IReturn<AccountDepartmentsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        /// <summary>
        /// Only the ID route fills this from the path; on the other routes it stays null unless the
        /// query string sets it.
        /// </summary>
        public string AcAccountDepartmentID { get; set; }
    }
}
