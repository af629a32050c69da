/*
 * Validates a customer cash sale before it is added. The header must be present, its key
 * identifiers must be non-empty and at most 20 characters, and its optional text fields are capped
 * in length. Each detail line and each payment line is checked by its own child rules. Header
 * rules run only when the header exists, so a missing header gives a single NotNull failure rather
 * than a null dereference inside the nested property expressions.
 */
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerCashSaleSimple_Add_Validator : AbstractValidator<CustomerCashSaleSimple>
    {
        public CustomerCashSaleSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every rule inside reads through DocumentHeader. Without this guard, a null header
            // would throw while evaluating those expressions instead of reporting a validation
            // error.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentTime).NotEmpty();
            // NotEmpty rejects null, empty and whitespace-only strings. A 21-character DocumentNo
            // fails MaximumLength(20).
            RuleFor(f => f.DocumentHeader.DocumentNo).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcTerminalID).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcPersonalID).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcSalesmanID).NotEmpty().MaximumLength(20);
            // Optional fields are measured through Length and guarded by a null check, so null
            // passes. A 101-character remark fails, while an empty one passes.
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null);
            });

            // The child rules apply to each element of DocumentDetails, and a failure is reported
            // against that element.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.DocumentNo).NotEmpty();
                DocumentDetails.RuleFor(x => x.ItemNo).NotEmpty();
                // If DocumentNo is null, the NotEmpty rule above fails and this guard skips the
                // length check. The line gets one error instead of throwing on Length.
                DocumentDetails.RuleFor(x => x.DocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentNo != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });

            // Payment lines need a document number, an item number, a payment code and a payment
            // type. The code and the type are each capped at 10 characters.
            RuleForEach(x => x.DocumentPaymentDetails).ChildRules(DocumentPaymentDetails =>
            {
                DocumentPaymentDetails.RuleFor(x => x.DocumentNo).NotEmpty();
                DocumentPaymentDetails.RuleFor(x => x.ItemNo).NotEmpty();
                DocumentPaymentDetails.RuleFor(x => x.AcPaymentCode).NotEmpty();
                DocumentPaymentDetails.RuleFor(x => x.DocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentNo != null);
                DocumentPaymentDetails.RuleFor(x => x.AcPaymentCode.Length).LessThanOrEqualTo(10).When(x => x.AcPaymentCode != null);
                // PaymentType is required here, so its length guard below only skips null, which
                // NotEmpty has already reported.
                DocumentPaymentDetails.RuleFor(x => x.PaymentType).NotEmpty();
                DocumentPaymentDetails.RuleFor(x => x.PaymentType.Length).LessThanOrEqualTo(10).When(x => x.PaymentType != null);
            });

        }
    }
}
