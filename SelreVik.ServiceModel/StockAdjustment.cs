/*
 * Declares ServiceStack DTOs for RFID stock adjustments: a GET request served by three routes, and
 * a POST request that creates one adjustment. The POST body uses the StockAdjustmentRFIDPOSTSimple
 * shape, while both the list response and the create response return StockAdjustmentRFIDGETSimple,
 * so what a client sends and what it gets back are different types. Responses build their members
 * in the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Stock Adjustments with simple RFID data
    /// <summary>
    /// Three GET forms: all records, one 20-record page, or one document found by
    /// AcRFIDCyrivelStockAdjustmentMID.
    /// </summary>
    [Api("Stock Adjustment API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockAdjustmentsRFID/simple", "GET")]
    [Route("/StockAdjustmentsRFID/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockAdjustmentsRFID/simple/StockAdjustment/{AcRFIDCyrivelStockAdjustmentMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class StockAdjustmentsRFIDSimple : IReturn<StockAdjustmentsRFIDSimpleResponse>
    {
        /// <summary>
        /// Null on the bare /simple route; set from the path only on the page route.
        /// </summary>
        public int? Page { get; set; }

        /// <summary>
        /// Filled only by the document-number route and left null by the other two GET routes.
        /// </summary>
        public string AcRFIDCyrivelStockAdjustmentMID { get; set; }
    }

    public class StockAdjustmentsRFIDSimpleResponse : IHasResponseStatus
    {
        public StockAdjustmentsRFIDSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            StockAdustments = new List<StockAdjustmentRFIDGETSimple>();
        }

        public List<StockAdjustmentRFIDGETSimple> StockAdustments { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Stock Adjustment API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockAdjustmentsRFID/simple", "POST", Summary = "Create a record for Stock Adjustment", Notes = "AcRFIDCyrivelStockAdjustmentMID is a primary key")]
    public class CreateStockAdjustmentRFIDSimple
    {
        public StockAdjustmentRFIDPOSTSimple StockAdjustment { get; set; }
    }

    public class CreateStockAdjustmentRFIDSimpleResponse
    {
        public CreateStockAdjustmentRFIDSimpleResponse()
        {
            // This holds the GET shape rather than the posted POST shape, so the created record is
            // reported in the same form the GET routes use.
            StockAdjustment = new StockAdjustmentRFIDGETSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public StockAdjustmentRFIDGETSimple StockAdjustment { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion


}
