/*
 * Validator for SupplierInvoiceSimple_Currency whose constructor registers no rules, so any
 * instance passes validation.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.DataAnnotations;


namespace SelreVik.ServiceModel.Types
{
	public class SupplierInvoiceSimpleValidator_Currency : AbstractValidator<SupplierInvoiceSimple_Currency>
	{
		public SupplierInvoiceSimpleValidator_Currency()
		{
		
		}
	}
}
