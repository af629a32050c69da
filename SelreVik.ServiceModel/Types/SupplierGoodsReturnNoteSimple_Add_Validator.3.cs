/*
 * Checks a supplier goods return note before it is added: the header must be present, its key
 * fields non-empty and its text fields within length caps, and each detail line is checked on its
 * own. Header rules sit inside a guard, so a missing header gives only the not-null failure.
 * Length rules skip null strings, since reading Length on null would throw.
 */
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types 
{
	public class SupplierGoodsReturnNoteSimple_Add_Validator : AbstractValidator<SupplierGoodsReturnNoteSimple>
    {
		public SupplierGoodsReturnNoteSimple_Add_Validator() : base() 
		{
			RuleFor(f => f.DocumentHeader).NotNull();
			// Without this guard, the expressions that reach through DocumentHeader would throw on
			// a null header instead of reporting a failure.
			When(x => x.DocumentHeader != null, () =>
			{
			RuleFor(f => f.DocumentHeader.AcSupGoodsReturnNoteMID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

			// NotEmpty above already reports a null ID, so this cap applies only to present
			// values: a 20-character ID passes and a 21-character one fails.
			RuleFor(f => f.DocumentHeader.AcSupGoodsReturnNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupGoodsReturnNoteMID != null);
			RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
			RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);

			RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
			RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
			});

			// Each detail line is checked apart from the header and from the other lines, so
			// failures name the line they came from.
			RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                DocumentDetails.RuleFor(x => x.AcSupGoodsReturnNoteMID).NotEmpty();
				DocumentDetails.RuleFor(x => x.AcSupGoodsReturnNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupGoodsReturnNoteMID != null);
				// Stock and unit IDs are optional here and only length-checked; the stock ID
				// allows 40 characters, not 20.
				DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
				DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
			});
		}
	}
}
