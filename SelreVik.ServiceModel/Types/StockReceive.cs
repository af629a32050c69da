/*
 * Holds a stock receive document as a header and detail lines, creating an empty detail list up
 * front; its validator defines no rules, so every instance passes it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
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

    public class StockReceiveSimpleValidator : AbstractValidator<StockReceiveSimple>
    {
        public StockReceiveSimpleValidator()
        {

        }
    }
}
