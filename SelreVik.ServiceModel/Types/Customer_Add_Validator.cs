/*
 * Declares a validator for Customer that has no rules, so FluentValidation reports every instance
 * as valid.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class Customer_Add_Validator : AbstractValidator<Customer>
    {
        public Customer_Add_Validator()
        {
           
        }
    }
}
