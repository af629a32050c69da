/*
 * Describes a stock write-off request as a header plus a list of detail lines, with a validator
 * that registers no rules.
 */
using ServiceStack.FluentValidation;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace SelreVik.ServiceModel.Types
{
    public class StockWriteOffSimple
    {
        /// <summary>
        /// Details start as an empty list, so lines can be added without a null check.
        /// </summary>
        public StockWriteOffSimple()
        {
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
