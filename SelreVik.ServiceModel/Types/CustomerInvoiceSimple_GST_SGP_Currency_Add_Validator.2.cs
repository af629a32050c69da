/*
 * Checks an invoice document made of one header and a list of detail lines, and every rule is
 * built once in the constructor. The header must be present and carry its key identifiers, date
 * and currency, and its optional text fields are capped by length. Header rules sit inside a When
 * block guarded by a non-null header, so a missing header yields one NotNull failure instead of
 * null dereferences in the nested selectors. Each detail line is checked separately through
 * ChildRules.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerInvoiceSimple_GST_SGP_Currency_Add_Validator : AbstractValidator<CustomerInvoiceSimple_GST_SGP_Currency>
    {

        public CustomerInvoiceSimple_GST_SGP_Currency_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Without this guard, every nested DocumentHeader selector below would throw on a null
            // header.
            When(x => x.DocumentHeader != null, () =>
            {
            // For strings, FluentValidation's NotEmpty fails on null, empty or whitespace-only
            // values, so these five fields are required.
            this.RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            this.RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            this.RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // If DocumentDate is a non-nullable value type, its default value also counts as empty
            // and fails.
            this.RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            this.RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();

            // Each length rule runs only when the string is non-null, because reading Length on
            // null would throw; an absent optional field passes. A 21-character AcCusInvoiceMID
            // fails, and a 20-character one passes.
            this.RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusInvoiceMID != null);
            this.RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            this.RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            this.RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5).When(x => x.DocumentHeader.AcCurrencyID != null);
            this.RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            this.RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            this.RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            this.RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            this.RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            this.RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            this.RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            this.RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            this.RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => x.DocumentHeader.ShipToAddress1 != null);
            this.RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
            this.RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
            this.RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);
            this.RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
            this.RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
            this.RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
            this.RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
            this.RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null);
            });
            // This sits outside the header guard, so detail lines are still checked when the
            // header is null. Failures are reported per item with its index in the property path.
            this.RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Each detail line must carry its own invoice id. Nothing here compares it with
                // the header's AcCusInvoiceMID.
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusInvoiceMID != null);
                // Stock id and unit fields are optional on a line and are only limited in length
                // when present.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
