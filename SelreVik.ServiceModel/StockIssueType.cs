/*
 * Declares the ServiceStack GET request for stock issue types and its paged response. The three
 * routes share one request type and fill either no path value, a Page, or an AcStockIssueTypeID.
 * RecordsPerPage has no route segment, so it can only come from the query string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region AcStockIssueType
    //Type : GET AcStockIssueType

    [Api("Stock Issue Types API")]
    [Tag("Stock Module")]
    [Route("/StockIssueTypes", "GET")]
    [Route("/StockIssueTypes/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockIssueTypes/AcStockIssueTypeID/{AcStockIssueTypeID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockIssueTypes : IReturn<StockIssueTypesResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        /// <summary>
        /// Set only by the AcStockIssueTypeID route; its summary speaks of records, so the response
        /// still carries a list.
        /// </summary>
        public string AcStockIssueTypeID { get; set; }
    }


    public class StockIssueTypesResponse : IHasResponseStatus
    {
        public StockIssueTypesResponse()
        {
            // Every member is set here, with both counts at 0, so a response with no matches has
            // an empty list and zero totals.
            ResponseStatus = new ResponseStatus();
            this.StockIssueTypes = new List<AcStockIssueType>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcStockIssueType> StockIssueTypes { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
    #endregion
}
