/*
 * Validates a supplier debit note being added: the header must be present with its identifiers,
 * document date and supplier invoice number filled in, and its text fields capped at 20, 50 or 100
 * characters. Each detail line needs a debit note identifier and has length caps on its stock
 * fields. Length rules check only non-null values.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.DataAnnotations;

using SelreVik.ServiceModel.Types.SupplierDebitNote;


namespace SelreVik.ServiceModel.Types
{
	public class SupplierDebitNoteSimple_Add_Validator : AbstractValidator<SupplierDebitNoteSimple>
	{
		public SupplierDebitNoteSimple_Add_Validator()
		{
			RuleFor(f => f.DocumentHeader).NotNull();
			// Header rules run only when the header is non-null, so a missing header gives just
			// the NotNull failure instead of throwing on nested property access.
			When(x => x.DocumentHeader != null, () =>
			{
			RuleFor(f => f.DocumentHeader.AcSupDebitNoteMID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
			RuleFor(f => f.DocumentHeader.SupplierInvoiceNumber).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();                        

			// Reading Length on a null string would throw, so each cap is guarded and a null value
			// is left to NotEmpty. For example, a 21-character supplier ID fails here, while a
			// null one fails only NotEmpty.
			RuleFor(f => f.DocumentHeader.AcSupDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupDebitNoteMID != null);
			RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
			RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
			 
			RuleFor(f => f.DocumentHeader.SupplierInvoiceNumber.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.SupplierInvoiceNumber != null);
			RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupInvoiceMID != null);
			
			// These fields have no NotEmpty rule, so a null value passes.
			RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
			RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
			RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentReason != null);
			});

			// Each detail line is checked on its own. AcStockID allows 40 characters where the
			// other identifiers allow 20, and a null stock or unit field passes.
			RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
				DocumentDetails.RuleFor(x => x.AcSupDebitNoteMID).NotEmpty();
				DocumentDetails.RuleFor(x => x.AcSupDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupDebitNoteMID != null);  
				DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
				DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null); 
			});
		}
	}
}
