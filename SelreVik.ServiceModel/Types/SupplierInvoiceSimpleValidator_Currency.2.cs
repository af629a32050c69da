/*
 * Declares a FluentValidation validator for SupplierInvoiceSimple_Currency whose constructor
 * registers no rules, so it reports no failures.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Operations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierInvoiceSimpleValidator_Currency : AbstractValidator<SupplierInvoiceSimple_Currency>
    {
        public SupplierInvoiceSimpleValidator_Currency()
        {
        }
    }
}
