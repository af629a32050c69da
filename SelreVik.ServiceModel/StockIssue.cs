/*
 * Declares ServiceStack DTOs for simple stock issues: a GET request served by three routes, and a
 * POST request that creates one issue. The single StockIssueSimple type serves as the posted body,
 * each list entry and the create result. Each response builds its members in the constructor, so
 * handlers can fill them in place.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Stock Issues
    [Api("Stock Issue API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockIssues/simple", "GET")]
    [Route("/StockIssues/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockIssues/simple/StockIssue/{AcStockIssueMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class StockIssuesSimple : IReturn<StockIssuesSimpleResponse>
    {
        /// <summary>
        /// Null on the bare /StockIssues/simple route; set from the path only on the page route.
        /// </summary>
        public int? Page { get; set; }

        /// <summary>
        /// Set only by the document-number route; null on the other two.
        /// </summary>
        public string AcStockIssueMID { get; set; }
    }


    public class StockIssuesSimpleResponse : IHasResponseStatus
    {
        public StockIssuesSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            StockIssues = new List<StockIssueSimple>();
        }

        public List<StockIssueSimple> StockIssues { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Stock Issue API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockIssues/simple", "POST", Summary = "Create a record for Stock Issue", Notes = "AcStockIssueMID is a primary key")]
    public class CreateStockIssueSimple
    {
        public StockIssueSimple StockIssue { get; set; }
    }

    public class CreateStockIssueSimpleResponse
    {
        public CreateStockIssueSimpleResponse()
        {
            // Non-null from construction, so the response serializes an object here even if the
            // handler never sets it.
            StockIssue = new StockIssueSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public StockIssueSimple StockIssue { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion


}
