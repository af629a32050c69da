/*
 * Declares a validator for the simple supplier invoice that defines no rules, so validating any
 * instance reports no failures.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;


namespace SelreVik.ServiceModel.Types
{
        public class SupplierInvoiceSimpleValidator : AbstractValidator<SupplierInvoiceSimple>
        {

            public SupplierInvoiceSimpleValidator()
            {

            }
        }

}
