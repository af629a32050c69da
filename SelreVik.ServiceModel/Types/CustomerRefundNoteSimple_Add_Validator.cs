/*
 * Checks a refund-note payload before it is added. If the header is present, its required fields
 * must be non-empty and each header string has a maximum length. Each detail line must carry its
 * refund-note key and have capped string lengths. Each detail line's total must also equal its
 * rounded quantity times unit price, minus its discount. All rules are registered in the
 * constructor, and FluentValidation runs them in one pass, gathering every failure rather than
 * stopping at the first.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    #region Simple View

    public class CustomerRefundNoteSimple_Add_Validator : AbstractValidator<CustomerRefundNoteSimple>
    {
        public CustomerRefundNoteSimple_Add_Validator()
        {
            // A null header gives just this one failure, because the When block below skips every
            // rule that reads header members.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(f => f.DocumentHeader != null, () => {
            RuleFor(f => f.DocumentHeader.AcCusRefundNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentReason).NotEmpty();

            // Each Length rule is guarded by a null check, since reading Length on a null string
            // would throw. For required fields, NotEmpty above already reports a null, so it fails
            // once. An empty string fails NotEmpty but passes the length cap.
            RuleFor(f => f.DocumentHeader.AcCusRefundNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusRefundNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentReason != null);

            // These header fields are optional: null or empty passes, and only their length is
            // limited.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentReason != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null);
            });

            // The child rules run once for each element of DocumentDetails. An empty list adds no
            // failures.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusRefundNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusRefundNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusRefundNoteMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
                // The line total is rounded to two places with midpoints away from zero, then
                // compared exactly to ItemTotalPrice. For example, quantity 3 at unit price 1.125
                // gives 3.375, which rounds to 3.38. With no discount, ItemTotalPrice must be
                // exactly 3.38, and 3.37 would fail.
                DocumentDetails.RuleFor(x => Math.Round(x.ItemQuantity * x.ItemUnitPrice, 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount)
                  .Equal(x => x.ItemTotalPrice);
            });
        }
    }
    #endregion
}
