/*
 * Validator for simple supplier goods return notes that defines no rules, so every instance
 * passes.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierGoodsReturnNoteSimpleValidator : AbstractValidator<SupplierGoodsReturnNoteSimple>
    {
        public SupplierGoodsReturnNoteSimpleValidator()
        {

        }
    }
}
