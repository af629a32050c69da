/*
 * Validator for StockIssueSimple that defines no rules, so every instance passes it.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack;
    using ServiceStack.FluentValidation;


    public class StockIssueSimpleValidator : AbstractValidator<StockIssueSimple>
    {
        public StockIssueSimpleValidator()
        { 
        }
    }
}
