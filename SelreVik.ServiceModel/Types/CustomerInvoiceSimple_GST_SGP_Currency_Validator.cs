/*
 * Validates the currency invoice document with FluentValidation; the constructor registers no
 * rules, so no document it checks produces failures.
 */
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerInvoiceSimple_GST_SGP_Currency_Validator : AbstractValidator<CustomerInvoiceSimple_GST_SGP_Currency>
    {
        public CustomerInvoiceSimple_GST_SGP_Currency_Validator()
        {
        }
    }
}
