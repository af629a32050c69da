/*
 * Response shape and validation rules for SubCompStockBalanceLocationLANVAFEN requests. The
 * validator always requires AcLocationID, then branches on IsSearchByAcStockCompanyID. When it is
 * true, a stock company ID or list is required. When it is false, a stock ID, ID list or article
 * number is required, UOM values must match, and article number and IDs cannot be mixed.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types.SubsidiaryCompany.Enquiry;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel
{
    #region Subsidiary Company Stock Balance Location (LANVAFEN)

    public class SubCompStockBalanceLocationLANVAFENResponse : IHasResponseStatus
    {
        public SubCompStockBalanceLocationLANVAFENResponse()
        { 
            ResponseStatus = new ResponseStatus();
            // Both the single Result and the Results list are pre-created, so whichever one the
            // service leaves unused still serialises as an empty object or list, not null.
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

    public class SubCompStockBalanceLocationLANVAFENValidator : AbstractValidator<SubCompStockBalanceLocationLANVAFEN>
    {
        public SubCompStockBalanceLocationLANVAFENValidator()
        {
            RuleFor(x => x.AcLocationID).NotEmpty()
                .WithErrorCode("MissingRequiredParameter").WithMessage("AcLocationID is required.");

            When(x => x.IsSearchByAcStockCompanyID, () =>
            {
                // Either the single AcStockCompanyID or AcStockCompanyIDList satisfies this rule;
                // a failure is reported against AcStockCompanyID.
                RuleFor(x => x.AcStockCompanyID)
                    .Must((req, v) => !string.IsNullOrEmpty(v) || !string.IsNullOrEmpty(req.AcStockCompanyIDList))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockCompanyID or AcStockCompanyIDList is required when IsSearchByAcStockCompanyID=true.");
            });

            // These rules run only when IsSearchByAcStockCompanyID is false. When it is true, the
            // stock ID, UOM and article number fields go unchecked.
            When(x => !x.IsSearchByAcStockCompanyID, () =>
            {
                RuleFor(x => x.AcStockID)
                    .Must((req, v) => !string.IsNullOrEmpty(v)
                        || !string.IsNullOrEmpty(req.AcStockIDList)
                        || !string.IsNullOrEmpty(req.StockArticleNo))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockID (single), AcStockIDList (comma separated) or StockArticleNo is required when IsSearchByAcStockCompanyID=false.");

                // Only the single AcStockID needs a UOM here; a request that uses AcStockIDList or
                // StockArticleNo alone skips this rule.
                RuleFor(x => x.AcStockUOMID).NotEmpty().When(x => !string.IsNullOrEmpty(x.AcStockID))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockUOMID is required when AcStockID is supplied (e.g. UNIT, BUNDLE). Without it the stock cannot be matched.");

                // Counts must match position for position. For example, AcStockIDList A,B,C with
                // AcStockUOMIDList UNIT,BUNDLE counts 3 against 2 and fails. With no
                // AcStockIDList, the rule passes whatever the UOM list holds.
                RuleFor(x => x.AcStockUOMIDList)
                    .Must((req, v) => string.IsNullOrEmpty(req.AcStockIDList)
                        || (!string.IsNullOrEmpty(v) && CountCsv(v) == CountCsv(req.AcStockIDList)))
                    .WithErrorCode("MissingRequiredParameter")
                    .WithMessage("AcStockUOMIDList must be supplied together with AcStockIDList, with the same number of comma-separated values in the same order.");

                // StockArticleNo and AcStockID/AcStockIDList are mutually exclusive so behaviour stays predictable.
                RuleFor(x => x.StockArticleNo)
                    .Must((req, v) => string.IsNullOrEmpty(v)
                        || (string.IsNullOrEmpty(req.AcStockID) && string.IsNullOrEmpty(req.AcStockIDList)))
                    .WithErrorCode("InvalidParameterCombination")
                    .WithMessage("Use either StockArticleNo or AcStockID/AcStockIDList, not both in one request.");
            });
        }

        // Helper kept local so the request file needs no extra dependency for a trivial CSV count.
        private static int CountCsv(string value)
        {
            // Empty entries are counted: A,,B and A,B, both give 3, while null or empty gives 0.
            return string.IsNullOrEmpty(value) ? 0 : value.Split(',').Length;
        }
    }
    #endregion
}
