/*
 * GET request for POS menus with four routes: all, by page, by menu ID and by location ID.
 * ServiceStack binds whichever path segment a route has into the same-named property. The other
 * properties can still come from the query string, so one request type serves every route.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "POS Menu API")]
    [TagAttribute(Name = "POS Management Module - Enquiry")]
    [Route("/POSMenus", "GET")]
    [Route("/POSMenus/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/POSMenus/AcPOSMenuID/{AcPOSMenuID}", "GET", Summary = "Get record for given POS Menu ID")]
    [Route("/POSMenus/AcLocationID/{AcLocationID}", "GET", Summary = "Get all menus for given Location ID")]
    public class POSMenus : IReturn<POSMenusResponse>
    {
        /// <summary>
        /// Nullable, so an absent page can be told apart from a given one. The stated default
        /// applies when it is null.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        [ApiMember(Description = "POS Menu ID")]
        public string AcPOSMenuID { get; set; }

        /// <summary>
        /// When null, the description says menus for every location are returned, including menus
        /// not assigned to one.
        /// </summary>
        [ApiMember(Description = "Location ID to retrieve POS Menu. Return all menus included unassigned location menus if not specified.")]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "Company ID to retrieve POS Menu. Return all menus if AcCompanyID is not specified.")]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// A plain bool, so an omitted value binds as false.
        /// </summary>
        [ApiMember(Description = "Indicate whether to return image. Default: False")]
        public bool IsReturnImage { get; set; }
    }
}
