/*
 * Defines a read-only endpoint for AcCusGroup records. The request takes optional paging and an
 * AcCusGroupID, and the response returns the matching list with two record counts. The counts let
 * a client work out the page count: 45 total at 20 per page gives three pages, the last holding 5.
 */
using System.Collections.Generic;

using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel
{
    #region Customer Group

    [Api("Customer Groups API")]
    [Tag("Customer Module")]
    [Route("/CustomerGroups", "GET")]
    [Route("/CustomerGroups/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/CustomerGroups/AcCusGroupID/{AcCusGroupID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class CustomerGroups : IReturn<CustomerGroupsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        /// <summary>
        /// No route template has a placeholder for this, so it can only arrive as a query value.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        public string AcCusGroupID { get; set; }
    }

    public class CustomerGroupsResponse : IHasResponseStatus
    {
        public CustomerGroupsResponse()
        {
           // The list and counts start empty or zero, so an empty lookup still returns [] with
           // zeros.
           ResponseStatus  = new ResponseStatus();
           CustomerGroups = new List<AcCusGroup>();
           this.TotalRecords = 0;
           this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcCusGroup> CustomerGroups { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }


    #endregion
}
