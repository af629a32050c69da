/*
 * Checks a request for adding a currency supplier debit note with FluentValidation: the header
 * must exist, then its key fields must be non-empty and its text fields within length limits, and
 * each detail line is checked on its own. Optional fields such as the reference number and remarks
 * get only length limits.
 */
using ServiceStack;using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.SupplierDebitNote;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierDebitNoteSimple_Currency_Add_Validator : AbstractValidator<SupplierDebitNoteSimple_Currency>
    {
        public SupplierDebitNoteSimple_Currency_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Header rules run only when the header exists, since each selector reads through
            // DocumentHeader and would throw on null; the NotNull rule above reports the missing
            // header instead.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupDebitNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();
            // Length rules skip null strings because reading Length on null would throw; a null
            // key is already reported by its NotEmpty rule. For example, an AcCurrencyID of six
            // characters breaks the limit of 5.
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


            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupDebitNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupDebitNoteMID != null);
                // Stock ID and unit of measure are not required on a detail line; only their
                // lengths are limited.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });


        }
    }


}
