/*
 * Carries a stock transit header and its detail lines, with a validator that defines no rules, so
 * validation reports no failures.
 */
using ServiceStack.FluentValidation;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class StockTransitSimple
    {
        /// <summary>
        /// Details start as an empty list, so callers can add lines without checking for null.
        /// </summary>
        public StockTransitSimple()
        {
            DocumentDetails = new List<AcStockTransitDSimple>();
        }

        [DataMember]
        public AcStockTransitMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockTransitDSimple> DocumentDetails { get; set; }
    }

    public class StockTransitSimpleValidator : AbstractValidator<StockTransitSimple>
    {
        public StockTransitSimpleValidator()
        {
        }
    }
}
