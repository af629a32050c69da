/*
 * Checks a StocksWithLocationBalance request with FluentValidation before it is handled, and
 * reports every failure under the error code MissingRequiredParameter. The filters are optional,
 * and each one is either absent (null) or non-blank. The one dependency is that supplying
 * AcStockID makes AcStockUOMID required.
 */
using ServiceStack;
using System;
using System.Linq;
using SelreVik.ServiceModel.Types;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel
{
    public class StocksWithLocationBalanceValidator : AbstractValidator<StocksWithLocationBalance>
    {
        public StocksWithLocationBalanceValidator()
        {
            // NotEmpty rejects null, empty and whitespace-only values. The When clause makes the
            // rule apply only when AcStockID is not null. For example, AcStockID "A1" with no UOM
            // fails, while no AcStockID and no UOM passes.
            RuleFor(x => x.AcStockUOMID).NotEmpty()
                .When(x => x.AcStockID != null)
                .WithMessage("AcStockUOMID is required when AcStockID is supplied (e.g. UNIT).")
                .WithErrorCode("MissingRequiredParameter");

            // Null passes, but "  " fails here. Because "  " is also not null, it triggers the UOM
            // rule above as well.
            RuleFor(x => x.AcStockID).Must(v => v == null || v.Trim().Length > 0)
                .WithMessage("AcStockID must not be blank. Omit the parameter to search without a stock filter.")
                .WithErrorCode("MissingRequiredParameter");

            RuleFor(x => x.StockArticleNo).Must(v => v == null || v.Trim().Length > 0)
                .WithMessage("StockArticleNo must not be blank. Omit the parameter to search without an article number filter.")
                .WithErrorCode("MissingRequiredParameter");

            // An empty list passes, because All returns true for no elements. A list such as
            // ["L1", " "] fails because of its second entry.
            RuleFor(x => x.AcLocationID).Must(arr => arr == null || arr.All(v => !string.IsNullOrWhiteSpace(v)))
                .WithMessage("AcLocationID list must not contain blank values. Omit the parameter to search all locations.")
                .WithErrorCode("MissingRequiredParameter");
        }
    }
}
