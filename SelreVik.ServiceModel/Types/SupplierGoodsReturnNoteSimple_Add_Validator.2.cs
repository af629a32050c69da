/*
 * Checks a SupplierGoodsReturnNoteSimple before it is added. The header must exist and its key
 * fields must be non-empty. Text fields have maximum lengths, and each detail line is checked on
 * its own. Every length rule sits inside a null guard, so reading Length cannot throw. A null
 * string passes its length rule and fails only where a NotEmpty rule also applies.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{	
    public class SupplierGoodsReturnNoteSimple_Add_Validator : AbstractValidator<SupplierGoodsReturnNoteSimple>
    {
         public SupplierGoodsReturnNoteSimple_Add_Validator()
    	{
    		RuleFor(f => f.DocumentHeader).NotNull();
    		// When the header is null, this whole block is skipped, so the NotNull failure above
    		// is the only header error reported.
    		When(x => x.DocumentHeader != null, () =>
    		{
    		RuleFor(f => f.DocumentHeader.AcSupGoodsReturnNoteMID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
			
			// For example, an ID of 21 characters fails this check, and one of 20 passes.
			When(x => x.DocumentHeader.AcSupGoodsReturnNoteMID != null, () => { RuleFor(f => f.DocumentHeader.AcSupGoodsReturnNoteMID.Length).LessThanOrEqualTo(20); });
			When(x => x.DocumentHeader.AcSupplierID != null, () => { RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20); });
			When(x => x.DocumentHeader.AcLocationID != null, () => { RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20); });
			
			// These reference and remark fields are optional: null passes, and only overlong text
			// fails.
			When(x => x.DocumentHeader.RefDocumentNo != null, () => { RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50); });
			When(x => x.DocumentHeader.DocumentRemark != null, () => { RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100); });
			When(x => x.DocumentHeader.ExtraRemark1 != null, () => { RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100); });
			When(x => x.DocumentHeader.ExtraRemark2 != null, () => { RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100); });
			When(x => x.DocumentHeader.ExtraRemark3 != null, () => { RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100); });
			When(x => x.DocumentHeader.ExtraRemark4 != null, () => { RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100); });
    		});

            RuleForEach(x => x.DocumentDetails)
                .ChildRules(DocumentDetails =>
                {
					// Each detail line must carry its own master ID. No rule here compares it with
					// the header's ID.
					DocumentDetails.RuleFor(x => x.AcSupGoodsReturnNoteMID).NotEmpty();
                    
                    DocumentDetails.When(x => x.AcSupGoodsReturnNoteMID != null, () => { DocumentDetails.RuleFor(x => x.AcSupGoodsReturnNoteMID.Length).LessThanOrEqualTo(20); });
                    // The stock ID allows 40 characters, while the other IDs allow 20.
                    DocumentDetails.When(x => x.AcStockID != null, () => { DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40); });
                    DocumentDetails.When(x => x.AcStockUOMID != null, () => { DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20); });
                });
                
        }
    }
}
