/*
 * Paged result for POSMenus. The constructor starts with an empty list, a blank status and zero
 * counts. TotalRecords counts matches over all pages and TotalRecordsInPage counts those in
 * POSMenus. For example, 45 matches at 20 per page give 45 and, on page 3, 5.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    public class POSMenusResponse : IHasResponseStatus
    {
        public POSMenusResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.POSMenus = new List<POSMenu>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<POSMenu> POSMenus { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
