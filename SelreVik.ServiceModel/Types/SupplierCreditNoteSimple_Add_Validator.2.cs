/*
 * Validates a supplier credit note before it is added, in two groups: header rules and per-line
 * rules. Header fields must be present where required and within fixed maximum lengths. Each
 * detail line is then checked on its own. The null guards are ordered so that no rule reads a
 * member of a missing object.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.Model;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Supplier Credit Note Validator
    /// </summary>
    public class SupplierCreditNoteSimple_Add_Validator : AbstractValidator<SupplierCreditNoteSimple>
    {
        public SupplierCreditNoteSimple_Add_Validator()
        {
            // A missing header fails here with a single error; the block below then does not run.
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every rule inside dereferences DocumentHeader, so without this guard a null header
            // would throw instead of reporting a validation error.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupCreditNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // NotEmpty also rejects a value equal to its type's default, not just null or blank
            // text.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierCreditNoteNumber).NotEmpty();
            // Each length rule runs only when the string exists, because reading Length on null
            // would throw. A null value is left to NotEmpty or allowed. For example, a
            // 21-character ID fails and a 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupCreditNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });
            // The header and detail checks are independent: a missing header does not stop the
            // detail lines from being validated. Each line needs its own credit note ID.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupCreditNoteMID != null);
                // Stock ID allows 40 characters, twice the 20 allowed for the other IDs.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
