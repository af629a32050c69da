/*
 * Request and response DTOs for a ServiceStack POST that creates a stock adjustment from a
 * StockAdjustmentSimple sent in the body. The response pairs the adjustment with a ResponseStatus,
 * and its constructor creates both up front.
 */
using System.Runtime.Serialization;
using System.Web;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Stock Adjustment API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockAdjustments/simple",
            Verbs = "POST",
            Summary = "Create a record for Stock Adjustment",
            Notes = "AcStockAdjustmentMID is a primary key"
        )]
    public class CreateStockAdjustmentSimple
    {
        public StockAdjustmentSimple StockAdjustment { get; set; }
    }

    public class CreateStockAdjustmentSimpleResponse
    {
        /// <summary>
        /// Both start as fresh objects, so a response returned before the handler assigns anything
        /// still serializes an empty adjustment and status, not nulls.
        /// </summary>
        public CreateStockAdjustmentSimpleResponse()
        {
            StockAdjustment = new StockAdjustmentSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public StockAdjustmentSimple StockAdjustment { set; get; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
