/*
 * Declares ServiceStack DTOs for simple stock takes: a GET request served by three routes, and a
 * POST request that creates one stock take. StockTakeSimple is the one type used for the posted
 * body, the list entries and the create result. Responses create their members in the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
   #region Stock Take
    [Api("Stock Take API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTakes/simple", "GET")]
    [Route("/StockTakes/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockTakes/simple/StockTake/{AcStockTakeMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class StockTakesSimple : IReturn<StockTakesSimpleResponse>
    {
        /// <summary>
        /// Null on the bare list route; set from the path on the page route.
        /// </summary>
        public int? Page { get; set; }

        public string AcStockTakeMID { get; set; }
    }


    public class StockTakesSimpleResponse : IHasResponseStatus
    {
        public StockTakesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            // The list of StockTakeSimple entries is named StockAdustments, and clients read it
            // under that name in the serialized response.
            StockAdustments = new List<StockTakeSimple>();
        }

        public List<StockTakeSimple> StockAdustments { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Stock Take API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTakes/simple", "POST", Summary = "Create a record for Stock Take", Notes = "AcStockTakeMID is a primary key")]
    public class CreateStockTakeSimple
    {
        public StockTakeSimple StockTake { get; set; }
    }

    public class CreateStockTakeSimpleResponse
    {
        public CreateStockTakeSimpleResponse()
        {
            // Non-null from construction, so the handler can fill StockTake directly.
            StockTake = new StockTakeSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public StockTakeSimple StockTake { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

   
}
