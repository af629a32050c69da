/*
 * Declares ServiceStack DTOs for simple stock transfers: a GET request served by five routes, and
 * a POST request that creates one transfer. The route that matched decides which request
 * properties are set: none, Page, AcStockTransferMID, a document-date pair, or an edit-date pair.
 * StockTransferSimple is used for the posted body, the list items and the create result.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Stock Transfers
    [Api("Stock Transfer API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTransfers/simple", "GET")]
    [Route("/StockTransfers/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockTransfers/simple/StockTransfer/{AcStockTransferMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/StockTransfers/simple/DocumentDate/{fromDocumentDate}/{toDocumentDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/StockTransfers/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class StockTransfersSimple : IReturn<StockTransfersSimpleResponse>
    {
        /// <summary>
        /// Null unless the page route matched.
        /// </summary>
        public int? Page { get; set; }

        public string AcStockTransferMID { get; set; }

        /// <summary>
        /// Kept as strings, so the path text reaches the handler unparsed and any format check
        /// falls to the handler. Each date route has two segments, so it always fills both ends of
        /// its pair together.
        /// </summary>
        public string fromDocumentDate { get; set; }
        public string toDocumentDate { get; set; }
        /// <summary>
        /// Filled only by the EditDate route; the DocumentDate pair stays null then, and the
        /// reverse holds as well.
        /// </summary>
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }
    }


    public class StockTransfersSimpleResponse : IHasResponseStatus
    {
        public StockTransfersSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            // Starts empty, so a date range with no matches serializes as an empty list unless the
            // handler replaces it.
            StockTransfers = new List<StockTransferSimple>();
        }

        public List<StockTransferSimple> StockTransfers { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Stock Transfer API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockTransfers/simple", "POST", Summary = "Create a record for Stock Transfer", Notes = "AcStockTransferMID is a primary key")]
    public class CreateStockTransferSimple
    {
        public StockTransferSimple StockTransfer { get; set; }
    }

    public class CreateStockTransferSimpleResponse
    {
        public CreateStockTransferSimpleResponse()
        {
            StockTransfer = new StockTransferSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public StockTransferSimple StockTransfer { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion


}
