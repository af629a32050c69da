/*
 * Paged result for POSModifierGroups. The constructor starts with an empty list, a blank status
 * and zero counts. TotalRecords spans all pages and TotalRecordsInPage counts only the list
 * returned. For example, 25 groups at 20 per page give 25 and, on page 2, 5.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    public class POSModifierGroupsResponse : IHasResponseStatus
    {
        public POSModifierGroupsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.POSModifierGroups = new List<POSModifierGroup>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<POSModifierGroup> POSModifierGroups { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
