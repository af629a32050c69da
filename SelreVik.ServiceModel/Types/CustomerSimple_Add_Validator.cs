/*
 * Declares a validator for CustomerSimple that has no rules, so FluentValidation reports every
 * instance as valid.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerSimple_Add_Validator : AbstractValidator<CustomerSimple>
    {
        public CustomerSimple_Add_Validator()
        {
            
        }
    }
}
