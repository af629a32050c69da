/*
 * Declares ServiceStack DTOs for simple stock receives: a GET request served by three routes, and
 * a POST request that creates one receive. StockReceiveSimple is the one type used for the posted
 * body, each list entry and the create result. Responses build their members in the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Stock Receives
    [Api("Stock Receive API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockReceives/simple", "GET")]
    [Route("/StockReceives/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockReceives/simple/StockReceive/{AcStockReceiveMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class StockReceivesSimple : IReturn<StockReceivesSimpleResponse>
    {
        /// <summary>
        /// Null on the bare /StockReceives/simple route; set from the path on the page route.
        /// </summary>
        public int? Page { get; set; }

        /// <summary>
        /// Set only by the document-number route; null on the other two.
        /// </summary>
        public string AcStockReceiveMID { get; set; }
    }


    public class StockReceivesSimpleResponse : IHasResponseStatus
    {
        public StockReceivesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            // Starts empty, so a result with no matches serializes as an empty list rather than
            // null, unless the handler replaces it.
            StockReceive = new List<StockReceiveSimple>();
        }

        public List<StockReceiveSimple> StockReceive { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Stock Receive API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockReceives/simple", "POST", Summary = "Create a record for Stock Receive", Notes = "AcStockReceiveMID is a primary key")]
    public class CreateStockReceiveSimple
    {
        public StockReceiveSimple StockReceive { get; set; }
    }

    public class CreateStockReceiveSimpleResponse
    {
        public CreateStockReceiveSimpleResponse()
        {
            StockReceive = new StockReceiveSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public StockReceiveSimple StockReceive { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion


}
