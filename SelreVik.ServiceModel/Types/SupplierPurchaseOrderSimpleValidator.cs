/*
 * FluentValidation validator for purchase orders whose constructor adds no rules.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimpleValidator : AbstractValidator<SupplierPurchaseOrderSimple>
    {
        public SupplierPurchaseOrderSimpleValidator()
        {

        }
    }
}
