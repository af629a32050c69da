/*
 * Declares a validator for StockReceiveSimple with no rules, so validation reports no failures.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack.FluentValidation;
    using ServiceStack;

    public class StockReceiveSimpleValidator : AbstractValidator<StockReceiveSimple>
    {
        public StockReceiveSimpleValidator()
        { 
        }
    }
}
