/*
 * Models a write-off document as one header plus a list of detail lines, with a validator that has
 * no rules.
 */
using ServiceStack.FluentValidation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class StockWriteOffSimple
    {
        public StockWriteOffSimple()
        {
            // The details list starts out empty, so callers can add lines without checking for
            // null.
            DocumentDetails = new List<AcStockWriteOffDSimple>();
        }

        [DataMember]
        public AcStockWriteOffMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockWriteOffDSimple> DocumentDetails { get; set; }
    }

    public class StockWriteOffSimpleValidator : AbstractValidator<StockWriteOffSimple>
    {
        public StockWriteOffSimpleValidator()
        {
        }
    }
}
