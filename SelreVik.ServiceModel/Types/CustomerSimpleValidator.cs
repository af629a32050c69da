/*
 * Checks a CustomerSimple by requiring that its CustomerRecord carries both a non-empty customer
 * ID and a non-empty customer name.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerSimpleValidator : ServiceStack.FluentValidation.AbstractValidator<CustomerSimple>
    {
        public CustomerSimpleValidator()
        {
            RuleFor(f => f.CustomerRecord.AcCustomerID).NotEmpty();
            RuleFor(f => f.CustomerRecord.AcCustomerName).NotEmpty();
        }
    }
}
