/*
 * The constructor defines no rules, so every return note passes validation.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
	public class SupplierGoodsReturnNoteSimpleValidator : AbstractValidator<SupplierGoodsReturnNoteSimple>
	{
		public SupplierGoodsReturnNoteSimpleValidator()
		{

		}
	}
}
