/*
 * GET request and paged response for POS menus. The routes bind the page, the menu ID or the
 * location ID, while RecordsPerPage, AcCompanyID and IsReturnImage can come only from the query
 * string or body. The response returns the page of menus with two counts, so clients can tell the
 * size of the whole result from the slice they received.
 */
using System.Collections.Generic;
using System.Web;
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    // request class

    [Api("POS Menu API")]
    [Tag("POS Management Module - Enquiry")]
    [Route("/POSMenus", Verbs = "GET")]
    [Route("/POSMenus/page/{Page}",
        Verbs = "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records"
    )]
    [Route("/POSMenus/AcPOSMenuID/{AcPOSMenuID}",
           Verbs = "GET",
           Summary = "Get record for given POS Menu ID",
           Notes = ""
    )]
    [Route("/POSMenus/AcLocationID/{AcLocationID}",
           Verbs = "GET",
           Summary = "Get all menus for given Location ID",
           Notes = ""
    )]
    public class POSMenus : IReturn<POSMenusResponse>
    {
        /// <summary>
        /// No default is set in this class, so an omitted page arrives as null, and the stated
        /// default of 1 has to be applied where the request is handled.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { set; get; }
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { set; get; }
        [ApiMember(Description = "POS Menu ID")]
        public string AcPOSMenuID { set; get; }
        /// <summary>
        /// Also bound by the /AcLocationID/{AcLocationID} route. Null means no location filter.
        /// AcCompanyID, just below, has no route, so it filters only when sent as a query value.
        /// </summary>
        [ApiMember(Description = "Location ID to retrieve POS Menu. Return all menus included unassigned location menus if not specified.")]
        public string AcLocationID { set; get; }
        [ApiMember(Description = "Company ID to retrieve POS Menu. Return all menus if AcCompanyID is not specified.")]
        public string AcCompanyID { set; get; }
        /// <summary>
        /// A plain bool, so leaving it out yields false, which matches the stated default.
        /// </summary>
        [ApiMember(Description = "Indicate whether to return image. Default: False")]
        public bool IsReturnImage { set; get; }
    }

    //response
    public class POSMenusResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starts as an empty page: no menus and both counts at zero, so a query with no matches
        /// still serializes a list and counts.
        /// </summary>
        public POSMenusResponse()
        {
            ResponseStatus = new ResponseStatus();
            POSMenus = new List<POSMenu>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<POSMenu> POSMenus { set; get; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// With 45 matches and 20 per page, TotalRecords is 45 on every page, while
        /// TotalRecordsInPage is 20, 20 and then 5, which gives ceil(45/20) = 3 pages.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { set; get; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { set; get; }
    }
}
