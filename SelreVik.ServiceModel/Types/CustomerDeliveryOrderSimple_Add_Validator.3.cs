/*
 * Validates a CustomerDeliveryOrderSimple before it is added, using FluentValidation rules built
 * once in the constructor. A missing DocumentHeader is reported as a failure, and every other
 * header rule sits inside a When block that runs only for a non-null header, so no rule
 * dereferences a null header. Header rules require some fields and cap string lengths. A separate
 * block applies per-item rules to each DocumentDetails entry, whether or not the header is
 * present.
 */
using SelreVik.DataModel.Table;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerDeliveryOrderSimple_Add_Validator : AbstractValidator<CustomerDeliveryOrderSimple>
    {
        public CustomerDeliveryOrderSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty fails on null and, for strings, on empty or whitespace-only text, so " " is
            // rejected as an ID; on a value type it fails on the type's default.
            RuleFor(f => f.DocumentHeader.AcCusDeliveryOrderMID)
                .NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID)
                .NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID)
                .NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate)
                .NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate)
                .NotEmpty();


            // Each length rule carries its own null guard so .Length is read only from a non-null
            // string; a null required ID is already reported by its NotEmpty rule, so it gets no
            // second failure here. Limits count characters: a 21-character AcCustomerID fails, a
            // 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcCusDeliveryOrderMID.Length)
                .LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.AcCusDeliveryOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length)
                .LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length)
                .LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.AcLocationID != null);

            // The remaining header fields are optional: null passes, and only a present value is
            // checked against its maximum length.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length)
                .LessThanOrEqualTo(50)
                .When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark4 != null);

            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length)
                .LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToRemark != null);
            // ShipToAddress1 accepts up to 4086 characters, while the other ship-to address lines
            // are limited to 100.
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length)
                .LessThanOrEqualTo(4086)
                .When(x => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToAddress4 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToFax != null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToContact2 != null);
            });


            // Child Validator
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // These rules run once per element of DocumentDetails, and FluentValidation
                // reports failures against the element's index. Each detail needs its own
                // non-empty AcCusDeliveryOrderMID, and nothing here compares it with the header's
                // value. AcStockID and AcStockUOMID may be null, so only their lengths are
                // checked.
                DocumentDetails.RuleFor(x => x.AcCusDeliveryOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusDeliveryOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusDeliveryOrderMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(20).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });

        }
    }
}
