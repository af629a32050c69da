/*
 * Defines the request and response contracts for reading and creating simplified stock transit
 * documents over HTTP. Several GET route shapes bind into one set of nullable properties, so each
 * call fills only what its path or query string carries and the rest stay null. The list response
 * wraps records plus a status. The POST request carries one record, and its response returns a
 * record and a status. No logic runs here: the types only shape what is bound and serialized.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Stock Transit API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTransits/simple", "GET")]
    [Route("/StockTransits/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = ("Each page consists of 20 records"))]
    [Route("/StockTransits/simple/IsOutstanding/{IsOutstanding}", "GET", Summary = "Get records by given a outstanding filter", Notes = ("Default will return all document"))]
    [Route("/StockTransits/simple/StockTransit/{AcStockTransitMID}", "GET", Summary = "Get a record by given a Document Number", Notes = ("Header and Detail record would be return if found."))]
    [Route("/StockTransits/simple/DocumentDate/{fromDocumentDate}/{toDocumentDate}", "GET", Summary = "Get a record by given a Document Date", Notes = ("Date format yyyy-MM-dd "))]
    [Route("/StockTransits/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = ("Date format yyyy-MM-dd "))]
    public class StockTransitsSimple : IReturn<StockTransitsSimpleResponse>
    {
        /// <summary>
        /// Null when neither the route nor the query gives a page; the route notes describe 20
        /// records per page.
        /// </summary>
        public int? Page { get; set; }
        public string AcStockTransitMID { get; set; }
        public string IsOutstanding { get; set; }
        /// <summary>
        /// The date bounds stay as raw strings in the yyyy-MM-dd form the route notes give. Nothing
        /// in this type parses or checks them, so an unparseable value passes through unchanged.
        /// </summary>
        public string fromDocumentDate { get; set; }
        public string toDocumentDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }

    public class StockTransitsSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both members start non-null, so a response with no matching records serializes an empty
        /// list rather than null.
        /// </summary>
        public StockTransitsSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockTransit = new List<StockTransitSimple>();
        }
        public List<StockTransitSimple> StockTransit { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Stock Transit API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTransits/simple", Verbs = "POST", Summary = ("Create a record for Stock Transit"), Notes = ("AcStockTransitMID is a primary key"))]
    public class CreateStockTransitSimple
    {
        /// <summary>
        /// Carries the one record to create; the POST route notes name AcStockTransitMID as its
        /// primary key.
        /// </summary>
        public StockTransitSimple StockTransit { get; set; }
    }

    public class CreateStockTransitSimpleResponse
    {
        public CreateStockTransitSimpleResponse()
        {
            this.StockTransit = new StockTransitSimple();
            this.ResponseStatus = new ResponseStatus();
        }
        [DataMember]
        public StockTransitSimple StockTransit { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
