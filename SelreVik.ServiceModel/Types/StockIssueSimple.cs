/*
 * Request shape for a stock issue: one header plus its detail lines, with the list created empty
 * so callers can append without a null check.
 */
namespace SelreVik.ServiceModel.Types
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class StockIssueSimple
    {
        public StockIssueSimple()
        {
            this.DocumentDetails = new List<AcStockIssueDSimple>();
        }

        [DataMember]
        public AcStockIssueMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockIssueDSimple> DocumentDetails { get; set; }
    }
}
