/*
 * GET request and paged response for POS modifier groups, listed whole, by page, or by one group
 * ID. The response returns the group list with the total match count and the count on the current
 * page, and its constructor starts all three empty or at zero.
 */
using System.Collections.Generic;
using System.Web;
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    // request class

    [Api("POS Modifier Group API")]
    [Tag("POS Management Module - Enquiry")]
    [Route("/POSModifierGroups", Verbs = "GET")]
    [Route("/POSModifierGroups/page/{Page}",
        Verbs = "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records"
    )]
    [Route("/POSModifierGroups/AcPOSModifierGroupID/{AcPOSModifierGroupID}",
           Verbs = "GET",
           Summary = "Get record for given POS Modifier Group ID",
           Notes = ""
    )]
    public class POSModifierGroups : IReturn<POSModifierGroupsResponse>
    {
        /// <summary>
        /// Nullable and without a default here, so the /page/{Page} route fills it and the other
        /// routes leave it null.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { set; get; }
        /// <summary>
        /// No route binds this, so it comes only from the query string or body. When absent it
        /// stays null, and the 20-record default applies.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { set; get; }
        [ApiMember(Description = "POS Modifier Group ID")]
        public string AcPOSModifierGroupID { set; get; }
    }

    //response
    public class POSModifierGroupsResponse : IHasResponseStatus
    {
        /// <summary>
        /// Zero counts and an empty list mean a response with no matches is still well formed.
        /// </summary>
        public POSModifierGroupsResponse()
        {
            ResponseStatus = new ResponseStatus();
            POSModifierGroups = new List<POSModifierGroup>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<POSModifierGroup> POSModifierGroups { set; get; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { set; get; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { set; get; }
    }
}
