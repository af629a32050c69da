/*
 * Describes a stock adjustment document as one header plus a list of detail lines, both marked for
 * data-member serialization, with a FluentValidation validator type declared for it.
 */
using ServiceStack;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceModel.Types
{
    public class StockAdjustmentSimple
    {
        public StockAdjustmentSimple()
        {
            // The detail list starts empty, so callers can add lines without a null check,
            // although the public setter can still replace it.
            DocumentDetails = new List<AcStockAdjustmentDSimple>();
        }

        [DataMember]
        public AcStockAdjustmentMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockAdjustmentDSimple> DocumentDetails { get; set; }
    }

    public class StockAdjustmentSimpleValidator : AbstractValidator<StockAdjustmentSimple>
    {
        public StockAdjustmentSimpleValidator()
        {
            
        }
    }
}
