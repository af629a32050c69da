/*
 * Request body for a simple stock receipt, pairing one header with a list of detail rows.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    using ServiceStack;


    public class StockReceiveSimple
    {
        public StockReceiveSimple()
        {
            // Starting with an empty list keeps DocumentDetails non-null on a new instance that
            // has no rows.
            this.DocumentDetails = new List<AcStockReceiveDSimple>();
        }

        [DataMemberAttribute]
        public AcStockReceiveMSimple DocumentHeader { get; set; }

        [DataMemberAttribute]
        public List<AcStockReceiveDSimple> DocumentDetails { get; set; }

    }
}
