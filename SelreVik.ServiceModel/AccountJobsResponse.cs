/*
 * Returns a page of job records with the total across all pages and the count on this page; the
 * constructor starts the list empty, creates the status and sets both counts to zero, so nothing
 * serializes as null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    public class AccountJobsResponse : IHasResponseStatus
    {
        public AccountJobsResponse()
        {
            ResponseStatus = new ResponseStatus();
            AccountJobs = new List<AcAccountJob>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcAccountJob> AccountJobs { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
