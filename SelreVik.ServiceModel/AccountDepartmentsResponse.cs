/*
 * Carries one page of department records back with a status and two counts; the constructor sets
 * every member, so an empty result serializes as an empty list with zero counts rather than as
 * nulls.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    public class AccountDepartmentsResponse : IHasResponseStatus
    {
        public AccountDepartmentsResponse()
        {
            ResponseStatus = new ResponseStatus();
            AccountDepartments = new List<AcAccountDepartment>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcAccountDepartment> AccountDepartments { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
