/*
 * Declares the ServiceStack GET request for stock colors and its response. One request type serves
 * three routes: all records, one page by number, or the records for one AcStockColorID, and the
 * path decides which property is set. RecordsPerPage can only arrive as a query parameter, because
 * no route has a segment for it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region AcStockColor
    //Type : GET AcStockColor

    [Api("Stock Colors API")]
    [Tag("Stock Module")]
    [Route("/StockColors", "GET")]
    [Route("/StockColors/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockColors/AcStockColorID/{AcStockColorID}", "GET", Summary = "Get records for given ID", Notes = "")]
    public class StockColors : IReturn<StockColorsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        /// <summary>
        /// Set only by the AcStockColorID route; null on the list and page routes.
        /// </summary>
        public string AcStockColorID { get; set; }
    }


    public class StockColorsResponse : IHasResponseStatus
    {
        /// <summary>
        /// TotalRecords and TotalRecordsInPage are set to 0 explicitly, the int default, so an
        /// empty result reports 0 in both.
        /// </summary>
        public StockColorsResponse()
        {
            ResponseStatus = new ResponseStatus();
            this.StockColors = new List<AcStockColor>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcStockColor> StockColors { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }

        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
    #endregion
}
