/*
 * Validates a customer quotation submitted for adding, using the FluentValidation library bundled
 * with ServiceStack. The header must be present and must carry its key IDs and dates, its optional
 * text fields are capped in length, and each detail line is checked on its own. Header rules run
 * only when the header exists, so a missing header yields just the NotNull failure instead of a
 * null dereference. Each length rule has its own null guard, so an absent optional field passes.
 */
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using System.Net.Mail;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerQuotationSimple_Add_Validator : AbstractValidator<CustomerQuotationSimple>
    {
        public CustomerQuotationSimple_Add_Validator()
        {
            // This rule reports a missing header; the When block that follows keeps every other
            // header rule from reading members of a null DocumentHeader.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // These five header fields are required; NotEmpty rejects null, blank strings and
            // default values, so an unset DocumentDate or DeliveryDate also fails.
            RuleFor(f => f.DocumentHeader.AcCusQuotationMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();

            // Each length rule reads the string's Length, so the When guard is needed: without it
            // a null field would throw rather than pass. For example, a 21-character
            // AcCusQuotationMID fails this rule, while a null one is reported only by the NotEmpty
            // rule above.
            RuleFor(f => f.DocumentHeader.AcCusQuotationMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusQuotationMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.DocumentValidityTerm.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentValidityTerm != null);
            RuleFor(f => f.DocumentHeader.DocumentDeliveryTerm.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentDeliveryTerm != null);
            RuleFor(f => f.DocumentHeader.DocumentYourReference.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentYourReference != null);
            RuleFor(f => f.DocumentHeader.DocumentCC.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentCC != null);
            RuleFor(f => f.DocumentHeader.DocumentPaymentTerm.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentPaymentTerm != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // ShipToAddress1 is allowed up to 4086 characters, unlike the 100-character cap on the
            // other address lines.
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




            // RuleForEach applies these child rules to every element of DocumentDetails. They sit
            // outside the header's When block, so detail lines are checked even when the header is
            // null, and an empty collection produces no detail failures.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // The quotation ID is the only field each line must have; the stock and
                // unit-of-measure IDs are optional but length-limited.
                DocumentDetails.RuleFor(x => x.AcCusQuotationMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusQuotationMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusQuotationMID != null);
                // AcStockID may be up to 40 characters, twice the limit of the other IDs.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);

            });
        }
    }
}
