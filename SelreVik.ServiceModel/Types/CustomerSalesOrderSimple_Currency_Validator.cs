/*
 * Validator for the currency-variant sales order declares no rules, so every instance passes
 * validation.
 */
using ServiceStack.FluentValidation;
 
namespace SelreVik.ServiceModel.Types
{
	public class CustomerSalesOrderSimple_Currency_Validator : AbstractValidator<CustomerSalesOrderSimple_Currency>
	{
		public CustomerSalesOrderSimple_Currency_Validator()
		{
     	}
	}
}
