/*
 * Validates a StockWriteOffSimple before it is added. The header must be present, and its rules
 * run only when it is, so a missing header reports one failure instead of throwing while reading
 * its properties. Each optional text field is length-checked only when it is non-null, so null
 * passes. Every detail line is then checked on its own.
 */
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types {
    public class StockWriteOffSimple_Add_Validator : AbstractValidator<StockWriteOffSimple> {
        public StockWriteOffSimple_Add_Validator() {
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockWriteOffMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // A null RefDocumentNo skips this rule, because reading Length on null would throw; 20
            // characters pass and 21 fail.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Each element of DocumentDetails gets its own errors: AcStockWriteOffMID is required
            // and at most 20 characters, while AcStockID (up to 40) and AcStockUOMID (up to 20)
            // may be null.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                DocumentDetails.RuleFor(x => x.AcStockWriteOffMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcStockWriteOffMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockWriteOffMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
