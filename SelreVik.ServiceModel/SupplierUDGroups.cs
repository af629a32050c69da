/*
 * Defines the GET contract for supplier user-defined groups. The routes list all groups, page
 * through them, or fetch one by AcSupUDGroupID. The response adds totals from which a client can
 * work out the page count.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier User Define Group API")]
    [Tag("Supplier Module")]
    [Route("/SupplierUDGroups", "GET")]
    [Route("/SupplierUDGroups/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierUDGroups/AcSupUDGroupID/{AcSupUDGroupID}", "GET", Summary = "Get records for given ID", Notes = "")]

    public class SupplierUDGroups : IReturn<SupplierUDGroupsResponse>
    {
        /// <summary>
        /// Null on routes without {Page}; the description says the default is 1.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        /// <summary>
        /// An absent value means 20 rows, matching the route notes; no route binds it, so it can
        /// only come from the query string or body.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
        /// <summary>
        /// Set only by the /AcSupUDGroupID/{AcSupUDGroupID} route.
        /// </summary>
        public string AcSupUDGroupID { get; set; }

    }

    public class SupplierUDGroupsResponse : IHasResponseStatus
    {
        /// <summary>
        /// The counts start at zero and the list empty, so an untouched reply reads as no groups.
        /// </summary>
        public SupplierUDGroupsResponse()
        {
            ResponseStatus = new ResponseStatus();
            SupplierUDGroups = new List<AcSupUDGroup>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;

        }

        [DataMember]
        public List<AcSupUDGroup> SupplierUDGroups { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        /// <summary>
        /// For example, TotalRecords 41 at 20 per page gives 3 pages, and the last has
        /// TotalRecordsInPage 1.
        /// </summary>
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
