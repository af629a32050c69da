/*
 * A FluentValidation validator for CustomerCashSaleSimple; its constructor declares no rules, so
 * validating any instance yields no errors.
 */
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack;
using ServiceStack.Script;

using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerCashSaleSimpleValidator : AbstractValidator<CustomerCashSaleSimple>
    {
        public CustomerCashSaleSimpleValidator()
        {
        }
    }
}
