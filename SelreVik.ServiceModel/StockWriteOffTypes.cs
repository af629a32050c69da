/*
 * Defines the paged lookup contract for stock write-off type records. A request asks for a page, a
 * page size, or one record by ID. The response returns the matching records with a count for the
 * whole result and a count for the current page.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Stock Write-Off Types API")]
    [Tag("Stock Module")]
    [Route("/StockWriteOffTypes", "GET")]
    [Route("/StockWriteOffTypes/page/{Page}", "GET", Summary = "Get records by given a page number",
        Notes = ("Each page consists of 20 records"))]
    [Route("/StockWriteOffTypes/AcStockWriteOffTypeID/{AcStockWriteOffTypeID}", "GET",
        Summary = "Get records for given ID", Notes = (""))]
    public class StockWriteOffTypes : IReturn<StockWriteOffTypesResponse>
    {
        [ApiMember(Description = ("Page Number. Default 1."))]
        public int? Page { get; set; }

        /// <summary>
        /// No route template contains this size, so it can only come from the query string; the
        /// description gives 20 when it is omitted.
        /// </summary>
        [ApiMember(Description = ("Records Per Page. Default 20 Records."))]
        public int? RecordsPerPage { get; set; }

        public string AcStockWriteOffTypeID { get; set; }
    }

    public class StockWriteOffTypesResponse : IHasResponseStatus
    {
        /// <summary>
        /// The counts start at zero and the list starts empty, so a response that is never filled
        /// still reports no records.
        /// </summary>
        public StockWriteOffTypesResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockWriteOffTypes = new List<AcStockWriteOffType>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember] public List<AcStockWriteOffType> StockWriteOffTypes { get; set; }

        [DataMember] public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = ("Total records in all pages."))]
        public int TotalRecords { get; set; }

        [ApiMember(Description = ("Total records in current page."))]
        public int TotalRecordsInPage { get; set; }
    }
}
