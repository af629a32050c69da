/*
 * Validator for SupplierOtherPaymentSimple; its constructor adds no rules, so any instance passes
 * validation.
 */
using ServiceStack;using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierOtherPaymentSimpleValidator : AbstractValidator<SupplierOtherPaymentSimple>
    {
        public SupplierOtherPaymentSimpleValidator()
        {
        }


    }


}
