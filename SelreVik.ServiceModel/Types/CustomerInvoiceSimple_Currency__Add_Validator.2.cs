/*
 * Validates a request to add a customer invoice in a currency, using FluentValidation rules built
 * once in the constructor. The header must be present and must carry the listed IDs and a document
 * date, and its string fields must stay within maximum lengths. Each detail line is then checked
 * on its own for its invoice ID, string lengths and line total. The header rules sit inside a When
 * block, so a missing header is reported only by the NotNull rule and its fields are never read.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerInvoiceSimple_Currency__Add_Validator : AbstractValidator<CustomerInvoiceSimple_Currency>
    {
        public CustomerInvoiceSimple_Currency__Add_Validator() 
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // All header rules live in this block because each one reads through DocumentHeader,
            // and reading from a null header would throw instead of giving a validation failure.
            When(x => x.DocumentHeader != null, () =>
            {
            this.RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            this.RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            this.RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            this.RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            this.RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();
            // Each length rule is guarded by a null check because reading Length on a null string
            // would throw. An empty string passes the length check but still fails NotEmpty above.
            // Most limits are 20 or 100, but the currency ID is held to 5.
            this.RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusInvoiceMID != null);
            this.RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            this.RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            this.RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5).When(x => x.DocumentHeader.AcCurrencyID != null);
            // From here on, the header fields have no NotEmpty rule, so null or empty values pass
            // and only their length is limited.
            this.RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            this.RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            this.RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            this.RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            this.RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            this.RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            this.RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            this.RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // ShipToAddress1 allows up to 4086 characters, while the other address lines allow
            // only 100.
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

            // ChildRules applies the nested rules to every element of DocumentDetails, and each
            // element is validated on its own.
            this.RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => 
            { 
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID).NotEmpty(); 
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusInvoiceMID != null); 
                // AcStockID and AcStockUOMID have only length limits, so a line with either one
                // missing still passes.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null); 
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null); 
                // The stored line total must equal quantity times unit price, rounded to 2 places,
                // minus the discount. With exact decimal arithmetic, quantity 2 at 1.2525 gives
                // 2.505, which rounds away from zero to 2.51. Taking off a 0.50 discount leaves
                // 2.01, and ItemTotalPrice must be exactly that. The discount is subtracted after
                // rounding and is not rounded itself.
                DocumentDetails.RuleFor(x => (Math.Round( (x.ItemQuantity * x.ItemUnitPrice), 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount)).Equal(x => x.ItemTotalPrice); 
            });
        }
    }
}
