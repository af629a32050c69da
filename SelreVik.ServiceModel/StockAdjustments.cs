/*
 * Declares the simple stock adjustment endpoints. A GET returns adjustments either paged or by
 * document number. A POST creates one adjustment from a posted StockAdjustmentSimple and returns
 * it. Both responses create their members in the constructor, so neither starts with nulls, and
 * both carry a ResponseStatus.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Stock Adjustment API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockAdjustments/simple", "GET")]
    [Route("/StockAdjustments/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/StockAdjustments/simple/StockAdjustment/{AcStockAdjustmentMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class StockAdjustmentsSimple : IReturn<StockAdjustmentsSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcStockAdjustmentMID { get; set; }
    }

    public class StockAdjustmentsSimpleResponse : IHasResponseStatus
    {
        public StockAdjustmentsSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.StockAdustments = new List<StockAdjustmentSimple>();
        }

        /// <summary>
        /// This property name, spelling included, is the key clients see in the response.
        /// </summary>
        public List<StockAdjustmentSimple> StockAdustments { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Stock Adjustment API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockAdjustments/simple", Verbs = "POST", Summary = "Create a record for Stock Adjustment", Notes = "AcStockAdjustmentMID is a primary key")]
    public class CreateStockAdjustmentSimple
    {
        public StockAdjustmentSimple StockAdjustment { get; set; }
    }

    public class CreateStockAdjustmentSimpleResponse
    {
        public CreateStockAdjustmentSimpleResponse()
        {
            this.StockAdjustment = new ServiceModel.Types.StockAdjustmentSimple();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public StockAdjustmentSimple StockAdjustment { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
