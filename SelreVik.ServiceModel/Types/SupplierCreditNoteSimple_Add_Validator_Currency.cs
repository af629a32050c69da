/*
 * Validates an add request for a currency-aware simple supplier credit note. The header must be
 * present, and only then are its required fields and length caps checked, so a missing header
 * gives one error rather than null-reference failures. Each detail line is checked on its own
 * through child rules. DocumentKnockOffDetails has no rules here.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierCreditNoteSimple_Add_Validator_Currency : AbstractValidator<SupplierCreditNoteSimple_Currency>
    {
        public SupplierCreditNoteSimple_Add_Validator_Currency()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every header rule sits inside this guard because each one dereferences
            // DocumentHeader. The NotNull rule above reports a missing header.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupCreditNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierCreditNoteNumber).NotEmpty();

            // Each cap applies only to a non-null value, since reading Length on null would throw.
            // A null required ID is already reported by NotEmpty. For example, a 21-character ID
            // fails and a 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupCreditNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // RefDocumentNo and the remarks are optional, so null passes and only overlong text
            // fails.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // These rules run once per line item, so each error is reported against that element's
            // index.
            RuleForEach(expression: x => x.DocumentDetails)
                                    .ChildRules((DocumentDetails) =>
                                    {
                                        DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID).NotEmpty();

                                        DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupCreditNoteMID != null);
                                        DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                                        DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
                                    });
        }
    }
}
