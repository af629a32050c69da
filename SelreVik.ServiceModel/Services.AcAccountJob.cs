/*
 * GET contracts for account jobs, fetched as a page or by one AcAccountJobID. The response returns
 * the rows with a grand total and a per-page count.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    #region Request

    [Api("Account Job API")]
    [Tag("Accounting Module")]
    [Route("/AccountJobs", "GET")]
    [Route("/AccountJobs/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/AccountJobs/AcAccountJobID/{AcAccountJobID}", "GET", Summary = "Get records for given ID", Notes = "")]

    public class AccountJobs : IReturn<AccountJobsResponse> // IReturn<> => interface type, return type used for proxies, returns=>expect to be
    {
        /// <summary>
        /// Left null when omitted; the default page of 1 and the 20-record page size come from the
        /// service, not from this DTO.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")] 
        public int? RecordsPerPage { get; set; } 
        
        /// <summary>
        /// Filled from the path only by the AcAccountJobID route; on the list and page routes it
        /// can still arrive in the query string.
        /// </summary>
        public string AcAccountJobID { get; set; }
    }
    #endregion

    #region Response objects

    public class AccountJobsResponse : IHasResponseStatus
    {
       
        /// <summary>
        /// Starting with an empty list and zero counts means a query with no matches still returns
        /// a well-formed body.
        /// </summary>
        public AccountJobsResponse()
        {
            ResponseStatus = new ResponseStatus();
            this.AccountJobs = new List<SelreVik.ServiceModel.Types.AcAccountJob>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }
        [DataMember]
        public List<SelreVik.ServiceModel.Types.AcAccountJob> AccountJobs { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }

    #endregion
}
