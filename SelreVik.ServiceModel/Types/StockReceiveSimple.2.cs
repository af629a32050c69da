/*
 * Request shape for a stock receive: a header and its detail lines, with the list starting empty
 * so lines can be added straight away.
 */
namespace SelreVik.ServiceModel.Types
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class StockReceiveSimple
    {
        public StockReceiveSimple()
        {
            this.DocumentDetails = new List<AcStockReceiveDSimple>();
        }

        [DataMember]
        public AcStockReceiveMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockReceiveDSimple> DocumentDetails { get; set; }
    }
}
