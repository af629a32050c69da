/*
 * Checks a simple supplier goods receive note before it is added, using FluentValidation. The
 * header must be present, its key fields must be non-empty and its text fields must stay within
 * length limits. Each detail line is then checked on its own with child rules.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierGoodsReceiveNoteSimple_Add_Validator : AbstractValidator<SupplierGoodsReceiveNoteSimple>
    {
        public SupplierGoodsReceiveNoteSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Header field rules run only when the header exists, so the nested property reads
            // below never see a null header. Without a header, the NotNull failure above is the
            // only header error.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupGoodsReceiveNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierDONumber).NotEmpty();
            // Each length rule is guarded by a null check because reading Length of a null string
            // would throw, and a null ID is already rejected by NotEmpty. For example, a
            // 20-character ID passes and a 21-character one fails.
            RuleFor(f => f.DocumentHeader.AcSupGoodsReceiveNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupGoodsReceiveNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // RefDocumentNo and the remark fields have no NotEmpty rule, so they may be null or
            // empty, but when set they are capped at 50 and 100 characters.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });
            // Failures for a detail line are reported against that line's index in
            // DocumentDetails.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupGoodsReceiveNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupGoodsReceiveNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupGoodsReceiveNoteMID != null);
                // Stock and unit IDs may be left out of a detail line; only their lengths are
                // bounded, at 40 and 20 characters.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
