/*
 * FluentValidation validator for CustomerSimple that registers no rules, so any instance passes
 * it.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerSimple_Add_Validator : ServiceStack.FluentValidation.AbstractValidator<CustomerSimple>
    {
        public CustomerSimple_Add_Validator()
        {
        }
    }
}
