/*
 * Request body for a simple stock issue, pairing one header with a list of detail rows.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    using ServiceStack;


    public class StockIssueSimple
    {
        public StockIssueSimple()
        {
             // Starting with an empty list keeps DocumentDetails non-null on a new instance that
             // has no rows.
             this.DocumentDetails = new List<AcStockIssueDSimple>();
        }
            
        [DataMemberAttribute]
        public AcStockIssueMSimple DocumentHeader { get; set; }

        [DataMemberAttribute]
        public List<AcStockIssueDSimple> DocumentDetails { get; set; }

    }
}
