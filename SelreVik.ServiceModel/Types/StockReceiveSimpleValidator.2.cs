/*
 * Validator for StockReceiveSimple that defines no rules, so every instance passes it.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack;
    using ServiceStack.FluentValidation;


    public class StockReceiveSimpleValidator : AbstractValidator<StockReceiveSimple>
    {
        public StockReceiveSimpleValidator()
        {
        }
    }
}
