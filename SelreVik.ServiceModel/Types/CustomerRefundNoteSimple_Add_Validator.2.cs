/*
 * Validates a customer refund note before it is added. It checks that the document header is
 * present, that its key fields are filled, and that its text fields stay within length limits.
 * Each detail line gets its own rules, and its total price must match quantity times unit price
 * minus the discount. Every header rule sits inside a guard on the header itself, so a request
 * with no header produces a single NotNull failure and no null dereference.
 */
using ServiceStack.FluentValidation;
using System;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerRefundNoteSimple_Add_Validator : AbstractValidator<CustomerRefundNoteSimple>
    {
        /// <summary>
        /// Rules are registered once here, and FluentValidation runs them on each Validate call, so
        /// adding a field means adding a RuleFor inside the matching block.
        /// </summary>
        public CustomerRefundNoteSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Without this guard, every nested rule would dereference a null header and throw
            // instead of reporting a validation failure.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty strings and default values, so these six fields are
            // mandatory, and DocumentDate cannot be left at its default.
            RuleFor(f => f.DocumentHeader.AcCusRefundNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentReason).NotEmpty();

            // NotEmpty does not stop the later rules from running, so each Length check needs its
            // own null guard to avoid an exception when the field is missing.
            RuleFor(f => f.DocumentHeader.AcCusRefundNoteMID.Length).LessThanOrEqualTo(20).When(f => f.DocumentHeader.AcCusRefundNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(f => f.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(f => f.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(f => f.DocumentHeader.AcCusInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(f => f.DocumentHeader.DocumentReason != null);
            // From here on the fields are optional: null skips the check, and any string within
            // the limit passes, including an empty one.
            When(x => x.DocumentHeader.RefDocumentNo != null, () =>
            {
                RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50);
            });
            When(x => x.DocumentHeader.DocumentRemark != null, () =>
            {
                RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ExtraRemark1 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ExtraRemark2 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ExtraRemark3 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ExtraRemark4 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.DocumentReason != null, () =>
            {
                RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToShipVia != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20);
            });
            When(x => x.DocumentHeader.ShipToRemark != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToAddress1 != null, () =>
            {
                // The limit for this address line differs from the 100 used for the other address
                // lines, so check the stored column before changing it.
                RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086);
            });
            When(x => x.DocumentHeader.ShipToAddress2 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToAddress3 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToAddress4 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToPhone1 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToPhone2 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToFax != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToContact1 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToContact2 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100);
            });
            });

            // Each element of DocumentDetails is validated independently, and failures are
            // reported against that element's index.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Every detail line must carry its own refund note ID, and the rules here only
                // check that it is present and no longer than 20 characters.
                DocumentDetails.RuleFor(x => x.AcCusRefundNoteMID).NotEmpty();

                DocumentDetails.When(x => x.AcCusRefundNoteMID != null, () =>
                {
                    DocumentDetails.RuleFor(f => f.AcCusRefundNoteMID.Length).LessThanOrEqualTo(20);
                });
                DocumentDetails.When(x => x.AcStockID != null, () =>
                {
                    DocumentDetails.RuleFor(f => f.AcStockID.Length).LessThanOrEqualTo(40);
                });
                DocumentDetails.When(x => x.AcStockUOMID != null, () =>
                {
                    DocumentDetails.RuleFor(f => f.AcStockUOMID.Length).LessThanOrEqualTo(20);
                });

                // The quantity times price product is rounded to two places before the discount is
                // subtracted, and the result must equal ItemTotalPrice exactly. For example,
                // quantity 5 at unit price 0.125 gives 0.625, which rounds away from zero to 0.63,
                // and with a discount of 0.10 the total must be 0.53. Banker's rounding would give
                // 0.62 here instead.
                DocumentDetails.RuleFor(f => Math.Round(f.ItemQuantity * f.ItemUnitPrice, 2, MidpointRounding.AwayFromZero) - f.ItemDiscountAmount).Equal(x => x.ItemTotalPrice);
            });
        }
    }
}
