/*
 * Pairs a stock transit header with its detail lines; the constructor starts the detail list
 * empty, so lines can be added at once.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace SelreVik.ServiceModel.Types
{
    public class StockTransitSimple
    {
        public StockTransitSimple()
        {
            DocumentDetails = new List<AcStockTransitDSimple>();
        }

        [DataMember]
        public AcStockTransitMSimple DocumentHeader { get; set; }
        [DataMember]
        public List<AcStockTransitDSimple> DocumentDetails { get; set; }
    }
}
