/*
 * Holds a stock adjustment as one header plus a list of detail lines; the constructor starts the
 * list empty so lines can be added straight away.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;

namespace SelreVik.ServiceModel.Types
{
    public class StockAdjustmentSimple
    {
        public StockAdjustmentSimple()
        {
            DocumentDetails = new List<AcStockAdjustmentDSimple>();
        }
        [DataMember]
        public AcStockAdjustmentMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockAdjustmentDSimple> DocumentDetails { get; set; }
    }

    public class StockAdjustmentSimpleValidator : AbstractValidator<StockAdjustmentSimple>
    {
        /// <summary>
        /// No rules are registered, so any instance passes validation.
        /// </summary>
        public StockAdjustmentSimpleValidator()
        {
        }
    }



}
