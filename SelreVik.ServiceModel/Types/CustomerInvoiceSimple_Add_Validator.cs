/*
 * FluentValidation rules that an invoice must pass before it is added. The header must be present,
 * four header fields are required, and most header strings have a maximum length. Each length rule
 * runs only when its string is non-null. Every detail line is then checked by its own child rules,
 * which are separate from the header block.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    using ServiceStack.FluentValidation;

    /// <summary>
    /// Validates a CustomerInvoiceSimple before it is added.
    /// </summary>
    public class CustomerInvoiceSimple_Add_Validator : AbstractValidator<CustomerInvoiceSimple>
    {
        public CustomerInvoiceSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every rule in this block reads through DocumentHeader, so the block runs only when
            // it is non-null. When the header is missing, the NotNull rule above is the only
            // header failure reported.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty fails on null. For strings it also fails on empty or whitespace-only
            // values. For a value type, such as a date, it fails on that type's default value.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Each rule reads .Length, so it needs its own null guard. A 21-character ID fails
            // this rule. A null ID skips it but still fails the NotEmpty rule above.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);

            // These fields are optional. A null value passes, and only the length is limited: 50
            // here and 100 for the remarks.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);

            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // ShipToAddress1 allows up to 4086 characters, while the other address lines allow
            // 100.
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

            // ChildRules applies the nested validator to each element of DocumentDetails. Failures
            // are reported against that element's position in the collection.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x=>x.AcCusInvoiceMID!=null);  
                // AcStockID and AcStockUOMID are not required. Only their length is capped at 20
                // when present.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(20).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
