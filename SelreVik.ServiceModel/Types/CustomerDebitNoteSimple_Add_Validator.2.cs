/*
 * Defines the FluentValidation rules for adding a simple customer debit note. The header must be
 * present, and its required fields must be non-empty. Its string fields are capped in length. Each
 * detail line needs a debit note ID and has length caps too. Each line's stated total must equal
 * its quantity times unit price, rounded to two places, minus its discount. All rules are
 * registered in the constructor, and the header rules run only when a header exists.
 */
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.CustomerDebitNote;
using System;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerDebitNoteSimple_Add_Validator : AbstractValidator<CustomerDebitNoteSimple>
    {
        public CustomerDebitNoteSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // The header rules sit inside this When block so their property access never runs on a
            // null header, which would throw. The NotNull rule above reports that case as a
            // failure instead.
            When(f => f.DocumentHeader != null, () =>
            {
            // These six fields are required, so null or empty strings fail here; NotEmpty also
            // rejects a default DocumentDate.
            RuleFor(f => f.DocumentHeader.AcCusDebitNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentReason).NotEmpty();

            // Each length rule has its own null check because reading Length on null would throw.
            // Optional fields such as RefDocumentNo and the ship-to fields may therefore be null
            // and still pass.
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


            // ChildRules runs the same rule set on each element of DocumentDetails, so every
            // detail line is checked on its own.
            RuleForEach(self => self.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Only the debit note ID is required on a line; stock and unit-of-measure IDs are
                // just length-capped when present.
                DocumentDetails.RuleFor(x => x.AcCusDebitNoteMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusDebitNoteMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
                // With quantity 5 and unit price 0.125, the product 0.625 rounds away from zero to
                // 0.63, where banker's rounding would give 0.62. Minus a discount of 0.03 this is
                // 0.60, and ItemTotalPrice must equal it exactly. So totals must already be
                // rounded to two places in this same way.
                DocumentDetails.RuleFor(x => Math.Round(x.ItemQuantity * x.ItemUnitPrice, 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount).Equal(x => x.ItemTotalPrice);
            });
        }
    }

}
