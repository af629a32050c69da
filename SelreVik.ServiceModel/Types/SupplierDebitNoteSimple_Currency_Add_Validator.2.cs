/*
 * Validates a request to add a supplier debit note in currency form. It checks that the header
 * exists and carries its required IDs, date and currency, caps the length of each header text
 * field, and checks each detail line for its note ID and field lengths. All header rules sit
 * inside one condition, so no nested header property is read while the header is null.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

using System.Linq.Expressions;
using SelreVik.ServiceModel.Types.SupplierDebitNote;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierDebitNoteSimple_Currency_Add_Validator : AbstractValidator<SupplierDebitNoteSimple_Currency>
    {
        public SupplierDebitNoteSimple_Currency_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // The header block runs only when DocumentHeader is present, so a null header produces
            // just the NotNull failure above and not one error for each nested path.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupDebitNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // NotEmpty also rejects the type's default value, so a date that was never set fails
            // here.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();

            // Each cap is guarded by a null check because the rule reads Length. A null field is
            // reported by NotEmpty where it is required and is otherwise accepted. For example, a
            // 21-character AcSupDebitNoteMID fails and a 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcSupDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupDebitNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5).When(x => x.DocumentHeader.AcCurrencyID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);

            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Each detail line is validated on its own, and its failures are reported under its
            // index in DocumentDetails.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(f => f.AcSupDebitNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupDebitNoteMID != null);
                // AcStockID and AcStockUOMID are optional on a line, and only their length is
                // limited when they are given.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
