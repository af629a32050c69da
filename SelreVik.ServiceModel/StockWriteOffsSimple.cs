/*
 * Declares the contracts for listing or fetching simplified stock write-off documents and for
 * creating one. A GET binds either a page number or a document number from its path. The POST
 * takes a single write-off record, and the create response returns a record with a status. Each
 * response builds its list or record and its status in the constructor, so they start non-null.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Stock Write-Off API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockWriteOffs/simple", "GET")]
    [Route("/StockWriteOffs/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = ("Each page consists of 20 records"))]
    [Route("/StockWriteOffs/simple/StockWriteOff/{AcStockWriteOffMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be return if found."))]
    public class StockWriteOffsSimple : IReturn<StockWriteOffsSimpleResponse>
    {
        public int? Page { get; set; }
        /// <summary>
        /// Bound from the document-number route or from the query string; otherwise null.
        /// </summary>
        public string AcStockWriteOffMID { get; set; }
    }

    public class StockWriteOffsSimpleResponse : IHasResponseStatus
    {
        public StockWriteOffsSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockWriteOffs = new List<StockWriteOffSimple>();
        }
        public List<StockWriteOffSimple> StockWriteOffs { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Stock WriteOff API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockWriteOffs/simple", Verbs = "POST", Summary = ("Create a record for Stock WriteOff"), Notes = ("AcStockWriteOffMID is a primary key"))]
    public class CreateStockWriteOffSimple
    {
        public StockWriteOffSimple StockWriteOff { get; set; }
    }

    public class CreateStockWriteOffSimpleResponse
    {
        public CreateStockWriteOffSimpleResponse()
        {
            // The record starts as an empty instance, so the create response has an object to fill
            // rather than a null.
            this.StockWriteOff = new StockWriteOffSimple();
            this.ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public StockWriteOffSimple StockWriteOff { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
