/*
 * Checks a cash sale before it is added. The header must be present, its required identifiers must
 * be non-empty and at most 20 characters, and its optional text fields are length-checked only
 * when set. Every detail line and payment line is then checked against its own rules. No header
 * field is read when the header is null, so the NotNull rule reports that case without any null
 * dereference.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Attributes;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerCashSaleSimple_Add_Validator : AbstractValidator<CustomerCashSaleSimple> {
		
		public CustomerCashSaleSimple_Add_Validator() {
			RuleFor(f => f.DocumentHeader).NotNull();
			// Every header rule sits inside this guard because each one reads a member of
			// DocumentHeader; with a null header only the NotNull failure above is reported.
			When(x => x.DocumentHeader != null, () =>
			{
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentTime).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentNo).NotEmpty().MaximumLength(20);
			RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty().MaximumLength(20);
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty().MaximumLength(20);
			RuleFor(f => f.DocumentHeader.AcTerminalID).NotEmpty().MaximumLength(20);
			RuleFor(f => f.DocumentHeader.AcPersonalID).NotEmpty().MaximumLength(20);
			RuleFor(f => f.DocumentHeader.AcSalesmanID).NotEmpty().MaximumLength(20);

			// These rules measure .Length, so each needs its own null guard. A null remark is
			// skipped and passes, and a 101-character remark fails the 100 limit.
			RuleFor(x => x.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
			RuleFor(x => x.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
			RuleFor(x => x.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
			RuleFor(x => x.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress1 != null);
			RuleFor(x => x.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
			RuleFor(x => x.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
			RuleFor(x => x.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);
			RuleFor(x => x.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
			RuleFor(x => x.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
			RuleFor(x => x.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
			RuleFor(x => x.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
			RuleFor(x => x.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null);
			});

			// Each element of DocumentDetails is checked on its own with these child rules.
			RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
				DocumentDetails.RuleFor(x => x.DocumentNo).NotEmpty();
				DocumentDetails.RuleFor(x => x.ItemNo).NotEmpty();
				// An empty DocumentNo fails NotEmpty above but passes this length rule, so this
				// rule only catches values over 20 characters.
				DocumentDetails.RuleFor(x => x.DocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentNo != null);
				// Stock IDs are optional here and may be up to 40 characters, twice the limit of
				// the header identifiers.
				DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
				DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
			});

			// Each payment line needs a document number, item number, payment code and payment
			// type.
			RuleForEach(x => x.DocumentPaymentDetails).ChildRules(DocumentPaymentDetails => {
				DocumentPaymentDetails.RuleFor(x => x.DocumentNo).NotEmpty();
				DocumentPaymentDetails.RuleFor(x => x.ItemNo).NotEmpty();
				DocumentPaymentDetails.RuleFor(x => x.AcPaymentCode).NotEmpty();
				DocumentPaymentDetails.RuleFor(x => x.DocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentNo != null);
				// Payment codes and payment types are capped at 10 characters, tighter than the 20
				// allowed for document numbers.
				DocumentPaymentDetails.RuleFor(x => x.AcPaymentCode.Length).LessThanOrEqualTo(10).When(x => x.AcPaymentCode != null);
				DocumentPaymentDetails.RuleFor(x => x.PaymentType).NotEmpty();
				DocumentPaymentDetails.RuleFor(x => x.PaymentType.Length).LessThanOrEqualTo(10).When(x => x.PaymentType != null);				
			});
		}
	}	
}
