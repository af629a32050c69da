/*
 * Defines the reply for the location stock balance request and the validator that decides which
 * combinations of stock identifiers are accepted. The reply has both a single Result and a Results
 * list, and the constructor creates each, so neither serializes as null. The validator requires a
 * location in every case, then applies one of two rule groups chosen by
 * IsSearchByAcStockCompanyID, so rules for the mode not in use never run.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry;

namespace SelreVik.ServiceModel
{
    public class SubCompStockBalanceLocationLANVAFENResponse : IHasResponseStatus
    {
        public SubCompStockBalanceLocationLANVAFENResponse()
        {
            ResponseStatus = new ResponseStatus();
            Result = new pfapi50011SubCompStockBalanceLocationLANVAFEN();
            Results = new List<pfapi50011SubCompStockBalanceLocationLANVAFEN>();
        }

        [DataMember]
        public pfapi50011SubCompStockBalanceLocationLANVAFEN Result { get; set; }

        [DataMember]
        public List<pfapi50011SubCompStockBalanceLocationLANVAFEN> Results { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    // -----------------------------------------------------------------
    // Validator
    // -----------------------------------------------------------------
    public class SubCompStockBalanceLocationLANVAFENValidator : AbstractValidator<SubCompStockBalanceLocationLANVAFEN>
    {
        public SubCompStockBalanceLocationLANVAFENValidator()
        {
            // Checked in both modes, so a missing location fails even when the stock identifiers
            // are valid.
            RuleFor(x => x.AcLocationID).NotEmpty()
                .WithErrorCode("MissingRequiredParameter")
                .WithMessage("AcLocationID is required.");

            // Either AcStockCompanyID or AcStockCompanyIDList is enough here. The rule is attached
            // to AcStockCompanyID, so the error is reported under that property even when only the
            // list was expected.
            When(x => x.IsSearchByAcStockCompanyID, () =>
            {
                // Company-ID search: at least ONE of the two company-ID params must be supplied.
                RuleFor(x => x.AcStockCompanyID).Must((req, v)
                    => !string.IsNullOrEmpty(v) || !string.IsNullOrEmpty(req.AcStockCompanyIDList))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockCompanyID or AcStockCompanyIDList is required when IsSearchByAcStockCompanyID=true.");
            });

            // The four rules in this group run independently and can fail together. For example,
            // AcStockID "S1" with no UOM and StockArticleNo "X" fails both the UOM rule and the
            // combination rule, while the identifier rule and the list rule pass.
            When(x => !x.IsSearchByAcStockCompanyID, () =>
            {
                // StockID / ArticleNo search: require SOME way to identify a stock.
                RuleFor(x => x.AcStockID).Must((req, v)
                    => (!string.IsNullOrEmpty(v) || !string.IsNullOrEmpty(req.AcStockIDList))
                       || !string.IsNullOrEmpty(req.StockArticleNo))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockID (single), AcStockIDList (comma separated) or StockArticleNo is required when IsSearchByAcStockCompanyID=false.");

                // Single-stock mode: UOM is only needed when AcStockID is given (single).
                RuleFor(x => x.AcStockUOMID)
                    .NotEmpty().When(x => !string.IsNullOrEmpty(x.AcStockID))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockUOMID is required when AcStockID is supplied (e.g. UNIT, BUNDLE). Without it the stock cannot be matched.");

                // StockIDList mode: the UOM list must be supplied, aligned one-to-one with AcStockIDList.
                RuleFor(x => x.AcStockUOMIDList).Must((req, v)
                    => string.IsNullOrEmpty(req.AcStockIDList)
                       || (!string.IsNullOrEmpty(v) && CountCsv(v) == CountCsv(req.AcStockIDList)))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockUOMIDList must be supplied together with AcStockIDList, with the same number of comma-separated values in the same order.");

                // ArticleNo mode: reject the ambiguous combination of article no AND stock IDs.
                RuleFor(x => x.StockArticleNo).Must((req, v)
                    => string.IsNullOrEmpty(v)
                       || (string.IsNullOrEmpty(req.AcStockID) && string.IsNullOrEmpty(req.AcStockIDList)))
                    .WithErrorCode("InvalidParameterCombination")
                    .WithMessage("Use either StockArticleNo or AcStockID/AcStockIDList, not both in one request.");
            });
        }

        /// <summary>
        /// Counts entries by splitting on commas, so empty entries count as well: "A,B" gives 2,
        /// "A,,B" gives 3, "A," gives 2, and null or empty gives 0. Values are never trimmed or
        /// compared, so the UOM list rule checks counts only.
        /// </summary>
        private static int CountCsv(string value)
        {
            // In the list rule, AcStockIDList "S1,S2" with AcStockUOMIDList "UNIT" compares 2
            // against 1 and fails; "UNIT,BOX" gives 2 against 2 and passes.
            return string.IsNullOrEmpty(value) ? 0 : value.Split(',').Length;
        }
    }
}
