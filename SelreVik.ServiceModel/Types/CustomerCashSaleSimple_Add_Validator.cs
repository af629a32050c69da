/*
 * Checks an incoming CustomerCashSaleSimple before it is added, using FluentValidation rules under
 * ServiceStack. The constructor registers the rules once, and the validator then applies them to
 * the header, to each line in DocumentDetails and to each entry in DocumentPaymentDetails. Header
 * fields are either required with a 20-character cap, or optional and length-capped only when
 * supplied. Checks on a Length property sit behind a null condition, so a missing optional string
 * is accepted rather than measured.
 */
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;
namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Header rules run only when DocumentHeader is present; a request without one fails NotNull.
    /// </summary>
    public class CustomerCashSaleSimple_Add_Validator : AbstractValidator<CustomerCashSaleSimple>
    {
        /// <summary>
        /// Each rule whose condition holds is evaluated, and a failing rule does not stop later
        /// ones, so one request can report several errors at once.
        /// </summary>
        public CustomerCashSaleSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty fails on null and on the type's default value, so an unset date or time is
            // rejected.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentTime).NotEmpty();

            // These IDs must be non-blank and at most 20 characters. MaximumLength alone would let
            // null through, but NotEmpty already rejects it.
            RuleFor(f => f.DocumentHeader.DocumentNo).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcTerminalID).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcPersonalID).NotEmpty().MaximumLength(20);
            RuleFor(f => f.DocumentHeader.AcSalesmanID).NotEmpty().MaximumLength(20);

            // Reading Length on a null string would throw during validation, so each optional text
            // field is measured only when set. A remark of 100 characters passes, one of 101
            // fails, and a null remark passes.
            When(x => x.DocumentHeader.DocumentRemark != null,
             () => RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100));

            When(x => x.DocumentHeader.ShipToShipVia != null,
                         () => RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20));

            When(x => x.DocumentHeader.ShipToRemark != null,
             () => RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100));

            When(x => x.DocumentHeader.ShipToAddress1 != null,
               () => RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(100));

            When(x => x.DocumentHeader.ShipToAddress2 != null,
                () => RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100));

            When(x => x.DocumentHeader.ShipToAddress3 != null,
               () => RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100));

            When(x => x.DocumentHeader.ShipToAddress4 != null,
               () => RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100));

            // Phone, fax and contact fields share the 100-character cap of the address lines,
            // while ShipToShipVia is capped at 20.
            When(x => x.DocumentHeader.ShipToPhone1 != null,
                () => RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100));

            When(x => x.DocumentHeader.ShipToPhone2 != null,
             () => RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100));

            When(x => x.DocumentHeader.ShipToFax != null,
             () => RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100));

            When(x => x.DocumentHeader.ShipToContact1 != null,
             () => RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100));

            When(x => x.DocumentHeader.ShipToContact2 != null,
          () => RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100));
            });

            // The child rules run once per detail line, and nothing here requires the list to
            // contain any lines.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.DocumentNo).NotEmpty();
                DocumentDetails.RuleFor(x => x.ItemNo).NotEmpty();

                // A null DocumentNo already fails NotEmpty, so this guard leaves it at that one
                // error instead of a thrown exception.
                DocumentDetails.When(x => x.DocumentNo != null,
                     () => DocumentDetails.RuleFor(x => x.DocumentNo.Length).LessThanOrEqualTo(20));

                DocumentDetails.When(x => x.AcStockID != null,
                  () => DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40));

                DocumentDetails.When(x => x.AcStockUOMID != null,
                  () => DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20));

            });

            // Payment entries follow the detail-line pattern, with a required payment code of at
            // most 10 characters and no check that the list has entries.
            RuleForEach(x => x.DocumentPaymentDetails).ChildRules(DocumentPaymentDetails =>
            {
                DocumentPaymentDetails.RuleFor(x => x.DocumentNo).NotEmpty();
                DocumentPaymentDetails.RuleFor(x => x.ItemNo).NotEmpty();
                DocumentPaymentDetails.RuleFor(x => x.AcPaymentCode).NotEmpty();

                DocumentPaymentDetails.When(x => x.DocumentNo != null,
                    () => DocumentPaymentDetails.RuleFor(x => x.DocumentNo.Length).LessThanOrEqualTo(20));

                DocumentPaymentDetails.When(x => x.AcPaymentCode != null,
                 () => DocumentPaymentDetails.RuleFor(x => x.AcPaymentCode.Length).LessThanOrEqualTo(10));

                // PaymentType is required and, when present, capped at 10 characters like
                // AcPaymentCode.
                DocumentPaymentDetails.RuleFor(x => x.PaymentType).NotEmpty();

                DocumentPaymentDetails.When(x => x.PaymentType != null,
                      () => DocumentPaymentDetails.RuleFor(x => x.PaymentType.Length).LessThanOrEqualTo(10));
            });
        }
    }
}
