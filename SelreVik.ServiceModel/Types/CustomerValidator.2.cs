/*
 * Requires a Customer's CustomerRecord to have a non-empty AcCustomerID and AcCustomerName, and
 * checks no other field.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// AcCustomer.
    /// </summary>
    public class CustomerValidator : AbstractValidator<Customer>
    {
        public CustomerValidator()
        {
            RuleFor(f => f.CustomerRecord.AcCustomerID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCustomerName).NotEmpty();
        }
    }
}
