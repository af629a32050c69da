/*
 * Validator for the GST_SGP currency order whose constructor registers no rules, so validation
 * reports no failures.
 */
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator : AbstractValidator<SupplierPurchaseOrderSimple_GST_SGP_Currency>
    {
		public SupplierPurchaseOrderSimple_GST_SGP_Currency_Validator()
		{			
		}
    }
}
