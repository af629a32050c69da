/*
 * Declares a FluentValidation validator for the currency purchase order type whose constructor
 * registers no rules, so validation reports no errors.
 */
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceModel.Types
{
    //Validators
    public class SupplierPurchaseOrderSimple_Currency_Validator : AbstractValidator<SupplierPurchaseOrderSimple_Currency>
    {
        public SupplierPurchaseOrderSimple_Currency_Validator()
        {
        }
    }
}
