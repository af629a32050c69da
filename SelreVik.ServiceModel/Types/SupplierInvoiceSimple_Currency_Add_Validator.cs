/*
 * Checks a supplier invoice before it is added. The header must exist and carry its key
 * identifiers, and its text fields must stay within length limits. Each detail line needs an
 * invoice key and bounded codes.
 */
#region
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.SupplierInvoice;
#endregion

namespace SelreVik.ServiceModel.Types
{
	public class SupplierInvoiceSimple_Currency_Add_Validator : AbstractValidator<SupplierInvoiceSimple_Currency>
	{
	    public SupplierInvoiceSimple_Currency_Add_Validator()
	    {
	        RuleFor(f => f.DocumentHeader).NotNull();
	        // Guards the header rules so they never dereference a null header; the NotNull rule
	        // above reports that case once.
	        When(x => x.DocumentHeader != null, () =>
	        {
	        RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
	        RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
	        RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
	        RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
	        RuleFor(f => f.DocumentHeader.SupplierInvoiceNumber).NotEmpty();
	        // Length limits apply only to non-null strings, so a null value skips them and is left
	        // to NotEmpty above; a 21-character ID fails here.
	        RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupInvoiceMID != null);
	        RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // These text fields have no NotEmpty rule, so null or empty values pass; only
            // over-long text fails.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
	        });

            // Checks each detail line on its own, so an empty list passes.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupInvoiceMID != null);
                // Stock and unit codes are optional; only their length is checked when present.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
	    }
	}
}
