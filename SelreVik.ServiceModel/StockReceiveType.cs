/*
 * Declares the ServiceStack GET request for stock receive types and its paged response. One
 * request type covers three routes and fills either nothing, Page, or AcStockReceiveTypeID from
 * the path. RecordsPerPage has no route segment, so a client supplies it through the query string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region AcStockReceiveType
    //Type : GET AcStockReceiveType

    [Api("Stock Receive Types API")]
    [Tag("Stock Module")]
    [Route("/StockReceiveTypes", "GET")]
    [Route("/StockReceiveTypes/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockReceiveTypes/AcStockReceiveTypeID/{AcStockReceiveTypeID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockReceiveTypes : IReturn<StockReceiveTypesResponse>
    {
        /// <summary>
        /// Nullable, so a request without a page value can be told apart from one that sent a
        /// number.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        public string AcStockReceiveTypeID { get; set; }
    }


    public class StockReceiveTypesResponse : IHasResponseStatus
    {
        public StockReceiveTypesResponse()
        {
            // All members are set here, with both counts at 0, so an empty result serializes as an
            // empty list with zero totals.
            ResponseStatus = new ResponseStatus();
            this.StockReceiveTypes = new List<AcStockReceiveType>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcStockReceiveType> StockReceiveTypes { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
    #endregion
}
