/*
 * Validates a supplier credit note request before it is added. The header must be present, and
 * only then are its fields checked, because each header rule reads through DocumentHeader and
 * would throw on a null header. Required keys must be non-empty, and string fields must stay
 * within fixed lengths. Every detail line is then checked on its own by child rules.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    // Complex Validation http://docs.servicestack.net/servicestack.fluentvalidation/
    public class SupplierCreditNoteSimple_Add_Validator : AbstractValidator<SupplierCreditNoteSimple>
    {
        /// <summary>
        /// Header rules run only when DocumentHeader is present; a request without one fails NotNull.
        /// </summary>
        public SupplierCreditNoteSimple_Add_Validator()
        {
            // A missing header is reported here, and the When block that follows skips every
            // nested header rule in that case.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // Document Header & Details FluentValidation
            RuleFor(f => f.DocumentHeader.AcSupCreditNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierCreditNoteNumber).NotEmpty();

            // The length checks run only on non-null strings, since reading Length on null would
            // throw, and NotEmpty already reports a null ID. For example, a 20-character ID passes
            // and a 21-character ID fails.
            RuleFor(x => x.DocumentHeader.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupCreditNoteMID != null);
            RuleFor(x => x.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(x => x.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // Optional text fields are checked only when set: a null RefDocumentNo passes, while a
            // 51-character one fails the 50 limit.
            When(x => x.DocumentHeader.RefDocumentNo != null, () => { RuleFor(x => x.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50); });
            When(x => x.DocumentHeader.DocumentRemark != null, () => { RuleFor(x => x.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100); });
            When(x => x.DocumentHeader.ExtraRemark1 != null, () => { RuleFor(x => x.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100); });
            When(x => x.DocumentHeader.ExtraRemark2 != null, () => { RuleFor(x => x.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100); });
            When(x => x.DocumentHeader.ExtraRemark3 != null, () => { RuleFor(x => x.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100); });
            When(x => x.DocumentHeader.ExtraRemark4 != null, () => { RuleFor(x => x.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100); });
            });

            // These rules run once per element, so an empty list produces no detail errors.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupCreditNoteMID != null);
                // AcStockID is not required and allows up to 40 characters, twice the limit on the
                // other IDs.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
