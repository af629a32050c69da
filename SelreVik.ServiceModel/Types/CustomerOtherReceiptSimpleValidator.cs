/*
 * Declares a FluentValidation validator type for the customer other receipt request; its
 * constructor adds no rules.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceInterface;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerOtherReceiptSimpleValidator : AbstractValidator<CustomerOtherReceiptSimple>
    {
        public CustomerOtherReceiptSimpleValidator()
        {
        }
    }
}
