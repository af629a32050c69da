/*
 * Validator for StockTransitSimple whose constructor registers no rules, so every instance
 * validates without failures.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class StockTransitSimpleValidator : AbstractValidator<StockTransitSimple>
    {
        public StockTransitSimpleValidator()
        {
        }
    }
}
