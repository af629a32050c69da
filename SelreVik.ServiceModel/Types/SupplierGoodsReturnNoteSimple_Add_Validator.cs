/*
 * Checks a request to add a goods return note. The header must be present, and when it is, its
 * note ID, supplier, location and date must be non-empty and its text fields must fit length
 * limits. Each detail line is then checked against its own rules. A length rule runs only when its
 * string is non-null, so an absent optional field passes while an over-long one fails.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceModel.Types
{
        public class SupplierGoodsReturnNoteSimple_Add_Validator : AbstractValidator<SupplierGoodsReturnNoteSimple>
        {

            public SupplierGoodsReturnNoteSimple_Add_Validator()
            {
                RuleFor(f => f.DocumentHeader).NotNull();
                // Wrapping the header rules in this condition keeps them from reading through a
                // null header, so a missing header is reported only by the NotNull rule above.
                When(x => x.DocumentHeader != null, () => {
                RuleFor(f => f.DocumentHeader.AcSupGoodsReturnNoteMID).NotEmpty();
                RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
                RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
                RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

                // Each Length rule skips null strings so it never reads the length of a missing
                // value; nulls in required fields are reported by the NotEmpty rules. For example,
                // a 21-character supplier ID fails here and a 20-character one passes.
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

                // Each element of DocumentDetails is checked with these child rules, so an empty
                // list adds no failures. Only the note ID is required on a line, and the stock ID
                // may be up to 40 characters.
                RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => 
                    {
                        DocumentDetails.RuleFor(x => x.AcSupGoodsReturnNoteMID).NotEmpty();
                        DocumentDetails.RuleFor(x => x.AcSupGoodsReturnNoteMID.Length).LessThanOrEqualTo(20)
                        .When(x => x.AcSupGoodsReturnNoteMID != null);
                        DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40)
                        .When(x => x.AcStockID != null);
                        DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20)
                        .When(x => x.AcStockUOMID != null);
                    });
            }
        }
}
