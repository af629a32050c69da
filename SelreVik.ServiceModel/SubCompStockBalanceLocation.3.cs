/*
 * Defines the response and the input rules for a subsidiary-company stock balance lookup at one
 * location. The response wraps a single pfapi50010SubCompStockBalanceLocation result with a
 * ResponseStatus. The FluentValidation validator checks a SubCompStockBalanceLocation request
 * before it is processed. It always requires AcLocationID, then branches on
 * IsSearchByAcStockCompanyID. When that flag is true, it requires a company stock ID. When the
 * flag is false, it requires exactly one way of naming the stock: either AcStockID with
 * AcStockUOMID, or StockArticleNo.
 */
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry;

namespace SelreVik.ServiceModel
{
    public class SubCompStockBalanceLocationResponse : IHasResponseStatus
    {
        public SubCompStockBalanceLocationResponse()
        {
            // The result is created empty, so it is present in the response even when the lookup
            // fills nothing.
            this.ResponseStatus = new ResponseStatus();
            this.Result = new pfapi50010SubCompStockBalanceLocation();
        }

        [DataMember]
        public pfapi50010SubCompStockBalanceLocation Result { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    public class SubCompStockBalanceLocationValidator : AbstractValidator<SubCompStockBalanceLocation>
    {
        public SubCompStockBalanceLocationValidator()
        {
            // Checked regardless of the search mode.
            RuleFor(x => x.AcLocationID).NotEmpty()
                .WithErrorCode("MissingRequiredParameter")
                .WithMessage("AcLocationID is required.");
            // In this mode only AcStockCompanyID is checked, and the stock ID, UOM and article
            // number rules below do not run.
            When(x => x.IsSearchByAcStockCompanyID, () =>
            {
                RuleFor(x => x.AcStockCompanyID).NotEmpty()
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockCompanyID is required when IsSearchByAcStockCompanyID=true.");
            });
            When(x => !x.IsSearchByAcStockCompanyID, () =>
            {
                // Fails only when both AcStockID and StockArticleNo are empty, because the
                // two-argument Must can see the whole request.
                RuleFor(x => x.AcStockID).Must((req, v) => !string.IsNullOrEmpty(v) || !string.IsNullOrEmpty(req.StockArticleNo))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockID (with AcStockUOMID) or StockArticleNo is required when IsSearchByAcStockCompanyID=false.");
                // Example: AcStockID set with an empty AcStockUOMID fails here with
                // MissingRequiredParameter. If StockArticleNo is used instead, this rule is
                // skipped.
                RuleFor(x => x.AcStockUOMID).NotEmpty().When(x => !string.IsNullOrEmpty(x.AcStockID))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockUOMID is required when AcStockID is supplied (e.g. UNIT, BUNDLE).");
                // Example: when both AcStockID and StockArticleNo are filled, this rule reports
                // InvalidParameterCombination. If AcStockUOMID is also empty, the rule above adds
                // its own error as well.
                RuleFor(x => x.StockArticleNo).Must((req, v) => string.IsNullOrEmpty(v) || string.IsNullOrEmpty(req.AcStockID))
                    .WithErrorCode("InvalidParameterCombination")
                    .WithMessage("Use either StockArticleNo or AcStockID (+ AcStockUOMID), not both in one request.");
            });
        }
    }
}
