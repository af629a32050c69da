/*
 * Defines the stock-transfer document as a header plus a list of detail rows. Its validator
 * registers no rules and so accepts any instance.
 */
using ServiceStack;
using System.Runtime.Serialization;
using System.Collections.Generic;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class StockTransferSimple
    {
        /// <summary>
        /// A new instance gets an empty detail list rather than null.
        /// </summary>
        public StockTransferSimple()
        {
            DocumentDetails = new List<AcStockTransferDSimple>();
        }

        [DataMember]
        public AcStockTransferMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockTransferDSimple> DocumentDetails { get; set; }
    }

    #region Validator
    public class StockTransferSimpleValidator : AbstractValidator<StockTransferSimple>
    {
        public StockTransferSimpleValidator()
        {
        }
    }
    #endregion Validator
}
