/*
 * Checks a supplier goods receive note before it is added. The header must be present and five of
 * its fields non-empty. Its text fields are capped at 20, 50 or 100 characters. Each detail line
 * is checked on its own with nested child rules, and any failure is reported per field.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
	public class SupplierGoodsReceiveNoteSimple_Add_Validator : AbstractValidator<SupplierGoodsReceiveNoteSimple>
	{
		public SupplierGoodsReceiveNoteSimple_Add_Validator()
		{
			RuleFor(f => f.DocumentHeader).NotNull();
			// Header field rules run only when the header exists, so the Length selectors below
			// never read through a null header. A missing header yields only the NotNull failure.
			When(x => x.DocumentHeader != null, () =>
			{
			// NotEmpty rejects null, empty and whitespace-only strings.
			RuleFor(f => f.DocumentHeader.AcSupGoodsReceiveNoteMID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
			RuleFor(f => f.DocumentHeader.SupplierDONumber).NotEmpty();

			// Each When skips the length check for a null string so that Length is never read on
			// null. A 21-character ID fails and a 20-character one passes.
			RuleFor(f => f.DocumentHeader.AcSupGoodsReceiveNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupGoodsReceiveNoteMID != null);
			RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
			RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
			// RefDocumentNo and the remark fields have no NotEmpty rule, so null or blank values
			// are allowed and only their length is capped.
			RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
			RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
			});

			// Each detail line is validated separately. Its MID is checked for presence and length
			// but is not compared with the header's MID.
			RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
			{
				DocumentDetails.RuleFor(x => x.AcSupGoodsReceiveNoteMID).NotEmpty();

				DocumentDetails.RuleFor(x => x.AcSupGoodsReceiveNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupGoodsReceiveNoteMID != null);
				DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
				DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null); 

			});
		}
	}
}
