/*
 * Declares the GET request for account jobs on three routes: all records, one page, or a single
 * job ID taken from the path.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [Api("Account Job API")]
    [Tag("Accounting Module")]
    [Route("/AccountJobs", "GET")]
    [Route("/AccountJobs/page/{Page}", "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/AccountJobs/AcAccountJobID/{AcAccountJobID}", "GET",
        Summary = "Get records for given ID",
        Notes = "")]
    public class AccountJobs : IReturn<AccountJobsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        /// <summary>
        /// Only the ID route fills this from the path; on the others it stays null unless it is
        /// sent as a query parameter.
        /// </summary>
        public string AcAccountJobID { get; set; }
    }
}
