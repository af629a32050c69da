/*
 * Describes the GET endpoints that list stock adjustment types, either all of them, one page at a
 * time, or filtered by AcStockAdjustmentTypeID, and the paged response returned for them. Path
 * segments fill Page or the ID, and IReturn binds the request to StockAdjustmentTypesResponse for
 * typed clients.
 */
using ServiceStack;
using System.Runtime.Serialization;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    [Api("Stock Adjustment Types API")]
    [Route("/StockAdjustmentTypes", "GET")]
    [Route("/StockAdjustmentTypes/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockAdjustmentTypes/AcStockAdjustmentTypeID/{AcStockAdjustmentTypeID}", "GET", Summary = "Get records for given ID", Notes = "")]
    
    [Tag("Stock Module")]

    public class StockAdjustmentTypes : IReturn<StockAdjustmentTypesResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        
        /// <summary>
        /// Appears in no route template, so it can only be supplied as a query-string or body
        /// value; when it is null, the stated default of 20 is not applied here.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
        public string AcStockAdjustmentTypeID { get; set; }

    }

    public class StockAdjustmentTypesResponse : IHasResponseStatus
    {
        public StockAdjustmentTypesResponse()
        {
            ResponseStatus = new ResponseStatus();
            // Starts as an empty list so a response with no rows never carries a null collection.
            this.StockAdjustmentTypes = new List<AcStockAdjustmentType>();
            TotalRecords = 0;
            TotalRecordsInPage = 0;
        }

        [DataMember]
        public List<AcStockAdjustmentType> StockAdjustmentTypes { get; set; }
        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
        
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
}
