/*
 * Checks a supplier invoice payload before it is added. The header must exist, its key fields must
 * be non-empty and its text fields must fit length caps, and each detail line is checked on its
 * own. Header rules run only when the header is present, so a missing header yields a single
 * NotNull failure instead of null errors from the nested selectors.
 */
using SelreVik.ServiceModel.Types.SupplierInvoice;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierInvoiceSimple_Currency_Add_Validator : AbstractValidator<SupplierInvoiceSimple_Currency>
    {
        public SupplierInvoiceSimple_Currency_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty and whitespace-only strings; for a non-string such as
            // DocumentDate it rejects the default value.
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierInvoiceNumber).NotEmpty();
            // Each length cap is guarded by When because reading Length on a null string would
            // throw. For example, a null RefDocumentNo skips its check, while a 21-character
            // AcSupplierID fails.
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });
            
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupInvoiceMID != null);
                // Only AcSupInvoiceMID is required on a detail line; AcStockID and AcStockUOMID
                // may be null, and when present they are capped at 40 and 20 characters.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
