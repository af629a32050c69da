/*
 * Checks a CustomerDebitNoteSimple before it is added, using FluentValidation rules declared in
 * the constructor. The header must be present, and only then are its required fields and length
 * caps checked. Each detail line is checked on its own with child rules: its ID is required, its
 * strings are capped, and its total price must match the quantity, unit price and discount.
 */
using System;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.CustomerDebitNote;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerDebitNoteSimple_Add_Validator : AbstractValidator<CustomerDebitNoteSimple>
    {
        public CustomerDebitNoteSimple_Add_Validator()
        {
            // A missing header gives this single failure, because every other header rule sits in
            // the When block below.
            RuleFor(f => f.DocumentHeader).NotNull();
            // The property expressions inside this block dereference DocumentHeader, so grouping
            // them under this null check stops them from running on a null header.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty fails on null, on empty or whitespace-only strings, and on a value type's
            // default value. This makes these five fields and DocumentReason mandatory.
            RuleFor(x => x.DocumentHeader.AcCusDebitNoteMID).NotEmpty();
            RuleFor(x => x.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(x => x.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(x => x.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(x => x.DocumentHeader.AcCusInvoiceMID).NotEmpty();

            RuleFor(x => x.DocumentHeader.DocumentReason).NotEmpty();

            // Each length rule is guarded by its own null check because reading Length on a null
            // string would throw. A null optional field such as RefDocumentNo therefore passes,
            // while a 21-character AcCusDebitNoteMID fails the 20 cap.
            RuleFor(f => f.DocumentHeader.AcCusDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusDebitNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusInvoiceMID != null);

            RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentReason != null);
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


            // Every element of DocumentDetails is validated with the inline rules below, and
            // failures are reported per element.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {

                // The line's AcCusDebitNoteMID is required here independently of the header's
                // value. No rule compares the two.
                DocumentDetails.RuleFor(x => x.AcCusDebitNoteMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusDebitNoteMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);

                // Price times quantity is rounded to 2 decimals with midpoints away from zero
                // before the discount is subtracted, and the comparison is exact with no
                // tolerance. Example: quantity 1, unit price 2.125 gives 2.125, which rounds to
                // 2.13; with discount 0.13 the total must be 2.00.
                DocumentDetails.RuleFor(x => x.ItemTotalPrice)
                       .Equal(x => Math.Round(x.ItemQuantity * x.ItemUnitPrice, 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount);

            });
                            
        }
    }
}
