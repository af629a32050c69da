/*
 * GET request and response DTOs for stock adjustments: all of them, one page, or one adjustment by
 * document number. Which request field is set depends on the route that matched. The response
 * returns adjustments as a list that starts empty, plus a ResponseStatus where ServiceStack places
 * error details.
 */
using System.Collections.Generic;
using System.Web;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    // request class

    [Api("Stock Adjustment API")]
    [Tag("Stock Module - Transaction")]
    [Route("/StockAdjustments/simple", Verbs = "GET")]
    [Route("/StockAdjustments/simple/page/{Page}",
        Verbs = "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records"
        )]
    [Route("/StockAdjustments/simple/StockAdjustment/{AcStockAdjustmentMID}",
        Verbs = "GET",
        Summary = "Get a record by given a Document Number",
        Notes = "Header and Detail record would be return if found."
    )]
    public class StockAdjustmentsSimple : IReturn<StockAdjustmentsSimpleResponse>
    {
        /// <summary>
        /// Filled only by the /page/{Page} route. Otherwise it is null, and the request has no
        /// page-size field.
        /// </summary>
        public int? Page { set; get; }
        /// <summary>
        /// Set by the /StockAdjustment/{AcStockAdjustmentMID} route. The route notes promise header
        /// and detail for a found record.
        /// </summary>
        public string AcStockAdjustmentMID { get; set; }
    }

    //response

    public class StockAdjustmentsSimpleResponse : IHasResponseStatus
    {
        public StockAdjustmentsSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            // The list is serialized under the property name exactly as spelled, and it starts
            // empty, so no matches gives an empty array.
            StockAdustments = new List<StockAdjustmentSimple>();
        }

        public List<StockAdjustmentSimple> StockAdustments { set; get; }
        public ResponseStatus ResponseStatus { get; set; }
    }

}
