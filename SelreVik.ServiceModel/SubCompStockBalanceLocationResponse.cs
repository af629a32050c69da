/*
 * Holds the reply for a subsidiary-company stock balance by location enquiry and the
 * FluentValidation rules for its request. The response starts with an empty result object and a
 * blank status. The validator always requires a location, then splits on
 * IsSearchByAcStockCompanyID. When that flag is true, only AcStockCompanyID is checked; when it is
 * false, the request must name the stock by AcStockID with AcStockUOMID or by StockArticleNo, not
 * both. Missing values report MissingRequiredParameter and a mixed lookup reports
 * InvalidParameterCombination.
 */
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel
{
    public class SubCompStockBalanceLocationResponse : IHasResponseStatus
    {
        public SubCompStockBalanceLocationResponse()
        {
            ResponseStatus = new ServiceStack.ResponseStatus();
            Result = new pfapi50010SubCompStockBalanceLocation();
        }

        [DataMember]
        public SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry.pfapi50010SubCompStockBalanceLocation Result { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    public class SubCompStockBalanceLocationValidator : AbstractValidator<SubCompStockBalanceLocation>
    {
        public SubCompStockBalanceLocationValidator()
        {
            RuleFor(x => x.AcLocationID).NotEmpty().WithMessage("AcLocationID is required.").WithErrorCode("MissingRequiredParameter");

            // This block and the next have opposite conditions, so each request goes through
            // exactly one of them, and in company mode the stock fields are not checked at all.
            When(x => x.IsSearchByAcStockCompanyID, () =>
            {
                RuleFor(x => x.AcStockCompanyID).NotEmpty().WithMessage("AcStockCompanyID is required when IsSearchByAcStockCompanyID=true.").WithErrorCode("MissingRequiredParameter");
            });

            // For example, an AcStockID of "A" with no unit fails the unit rule, while
            // StockArticleNo sent together with AcStockID fails the combination rule even when a
            // unit is given.
            When(x => !x.IsSearchByAcStockCompanyID, () =>
            {
                // AcStockID is required when StockArticleNo is not supplied
                RuleFor(x => x.AcStockID).Must((req, v) => !string.IsNullOrEmpty(v) || !string.IsNullOrEmpty(req.StockArticleNo)).WithMessage("AcStockID (with AcStockUOMID) or StockArticleNo is required when IsSearchByAcStockCompanyID=false.").WithErrorCode("MissingRequiredParameter");

                // AcStockUOMID is required when AcStockID is supplied
                RuleFor(x => x.AcStockUOMID).NotEmpty().When(x => !string.IsNullOrEmpty(x.AcStockID)).WithMessage("AcStockUOMID is required when AcStockID is supplied (e.g. UNIT, BUNDLE).").WithErrorCode("MissingRequiredParameter");

                // Cannot supply both StockArticleNo and AcStockID
                RuleFor(x => x.StockArticleNo).Must((req, v) => string.IsNullOrEmpty(v) || string.IsNullOrEmpty(req.AcStockID)).WithMessage("Use either StockArticleNo or AcStockID (+ AcStockUOMID), not both in one request.").WithErrorCode("InvalidParameterCombination");
            });
        }
    }
}
