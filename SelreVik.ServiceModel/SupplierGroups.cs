/*
 * Defines the paged lookup contract for supplier group records. A request picks a page, a page
 * size or a single group ID. The response returns the groups along with a total across all pages
 * and the count on the current page.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Supplier Groups API")]
    [Tag("Supplier Module")]
    [Route("/SupplierGroups", "GET")]
    [Route("/SupplierGroups/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = ("Each page consists of 20 records"))]
    [Route("/SupplierGroups/AcSupGroupID/{AcSupGroupID}", "GET",
        Summary = "Get records for given ID", Notes = (""))]
    public class SupplierGroups : IReturn<SupplierGroupsResponse>
    {
        [ApiMember(Description = ("Page Number. Default 1."))]
        public int? Page { get; set; }

        /// <summary>
        /// No route template names this size, so it can only be passed in the query string; the
        /// description gives 20 when it is omitted.
        /// </summary>
        [ApiMember(Description = ("Records Per Page. Default 20 Records."))]
        public int? RecordsPerPage { get; set; }

        public string AcSupGroupID { get; set; }
    }

    public class SupplierGroupsResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both counts start at zero alongside an empty list, so an unfilled response reads as an
        /// empty result.
        /// </summary>
        public SupplierGroupsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.SupplierGroups = new List<AcSupGroup>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember] public List<AcSupGroup> SupplierGroups { get; set; }

        [DataMember] public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = ("Total records in all pages."))]
        public int TotalRecords { get; set; }

        [ApiMember(Description = ("Total records in current page."))]
        public int TotalRecordsInPage { get; set; }
    }
}
