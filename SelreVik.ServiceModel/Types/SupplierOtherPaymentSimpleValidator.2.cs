/*
 * Declares a validator for SupplierOtherPaymentSimple whose constructor adds no rules, so any
 * instance checked with it passes validation.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

using System.Linq.Expressions;
using SelreVik.ServiceModel.Types.SupplierDebitNote;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierOtherPaymentSimpleValidator : AbstractValidator<SupplierOtherPaymentSimple>
    {
        public SupplierOtherPaymentSimpleValidator()
        {
        }
    }
}
