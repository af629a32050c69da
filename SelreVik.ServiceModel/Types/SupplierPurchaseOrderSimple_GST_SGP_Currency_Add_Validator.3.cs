/*
 * Validates a purchase order object with header fields and a collection of detail lines, using
 * FluentValidation rules that are all registered in the constructor. The header must be present,
 * and its required identifiers and dates must be non-empty. Optional text fields are checked only
 * against maximum lengths. Every length rule sits inside a `When` null guard, because reading
 * `.Length` on a null string would throw instead of reporting a failure. Each detail line is
 * validated separately through child rules.
 */
using ServiceStack.FluentValidation;

//FileName:           SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator
//--------------------------------------------------- 

namespace SelreVik.ServiceModel.Types
{
    // Add SupplierPurchaseOrderSimple_GST_SGP_Currency Validators   
    public class SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple_GST_SGP_Currency>
    {
        public SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator()
        {
            // When the header is null, this is the only header failure reported, because the
            // `When` below skips every rule that reads through `DocumentHeader`.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty and whitespace-only strings, and for the date fields it
            // rejects the type's default value.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            // The required fields also get length caps, and both rules report separately: an empty
            // ID fails NotEmpty only, while a 21-character ID passes NotEmpty but fails here,
            // since 21 > 20.
            When(x => x.DocumentHeader.AcSupPurchaseOrderMID != null, () =>
            {
                RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20);
            });
            When(x => x.DocumentHeader.AcLocationID != null, () =>
            {
                RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20);
            });
            // This field has no NotEmpty rule, so null skips the check and an empty string passes,
            // because its length of 0 is within 50.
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
            When(x => x.DocumentHeader.ShipToShipVia != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20);
            });
            When(x => x.DocumentHeader.ShipToAddress1 != null, () =>
            {
                // This line's cap is 4086 characters, unlike the 100-character cap on the other
                // address lines.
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

            // This rule sits outside the header `When` block, so detail lines are validated even
            // when the header is null. Failures are reported per element with its index, for
            // example `DocumentDetails[2].AcStockID`.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Each detail line must carry its own non-empty value here, independent of the
                // header's field of the same name.
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
                DocumentDetails.When(x => x.AcSupPurchaseOrderMID != null, () =>
                {
                    DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20);
                });
                // The stock ID is optional, so null passes, but a non-null value is capped at 40
                // characters, which is twice the 20-character limit on the other IDs.
                DocumentDetails.When(x => x.AcStockID != null, () =>
                {
                    DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40);
                });
                DocumentDetails.When(x => x.AcStockUOMID != null, () =>
                {
                    DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20);
                });
            });
        }
    }
}
