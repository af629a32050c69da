/*
 * Validator for adding a Customer that defines no rules, so every Customer passes it.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// AcCustomer.
    /// </summary>
    public class Customer_Add_Validator : AbstractValidator<Customer>
    {
        public Customer_Add_Validator()
        {
        }
    }
}
