/*
 * Defines a read-only endpoint for AcSupUDGroup records that follows the same shape as the
 * customer group endpoint. The request has optional Page and RecordsPerPage values and an
 * AcSupUDGroupID filter bound from its own route. The response carries the list plus total and
 * per-page counts.
 */
using System.Collections.Generic;

using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel
{
    #region Supplier User Define Group

    [Api("Supplier User Define Group API")]
    [Tag("Supplier Module")]
    [Route("/SupplierUDGroups", "GET")]
    [Route("/SupplierUDGroups/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierUDGroups/AcSupUDGroupID/{AcSupUDGroupID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class SupplierUDGroups : IReturn<SupplierUDGroupsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        /// <summary>
        /// No route template has a placeholder for this, so it can only arrive as a query value, as
        /// in /SupplierUDGroups/page/2?RecordsPerPage=50.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
        public string AcSupUDGroupID { get; set; }
    }

    public class SupplierUDGroupsResponse : IHasResponseStatus
    {
        public SupplierUDGroupsResponse()
        {
           // Starting from an empty list and zero counts keeps the body of an empty lookup
           // well-formed: [] with 0 and 0.
           ResponseStatus  = new ResponseStatus();
           SupplierUDGroups = new List<AcSupUDGroup>();
           this.TotalRecords = 0;
           this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcSupUDGroup> SupplierUDGroups { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }


    #endregion
}
