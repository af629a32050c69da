/*
 * Defines the stock transfer document as a header plus detail lines. The list starts empty, not
 * null. Its validator registers no rules, so every instance passes it.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack.FluentValidation;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.CompilerServices;
   
    public class StockTransferSimple 
    {
        [DataMember]
        public AcStockTransferMSimple DocumentHeader { get; set; }
        [DataMember]
        public List<AcStockTransferDSimple> DocumentDetails { get; set; }

        public StockTransferSimple()
        {
			DocumentDetails = new List<AcStockTransferDSimple>();
        }
    }
    public class StockTransferSimpleValidator : AbstractValidator<StockTransferSimple>
    {
        public StockTransferSimpleValidator()
		{
        }

    }

}
