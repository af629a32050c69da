/*
 * Two FluentValidation validators for the same purchase-order type. The first declares no rules,
 * so every instance passes it. The second checks an order before it is added. It requires a
 * header, then requires four header fields and caps the length of many header strings. It also
 * applies per-line rules to each element of DocumentDetails.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// With an empty constructor body, Validate reports no errors for any instance.
    /// </summary>
    public class SupplierPurchaseOrderSimple_GST_SGP_Validator : AbstractValidator<SupplierPurchaseOrderSimple_GST_SGP>
    {
        public SupplierPurchaseOrderSimple_GST_SGP_Validator()
        {
        }
    }

    public class SupplierPurchaseOrderSimple_GST_SGP_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple_GST_SGP>
    {
        public SupplierPurchaseOrderSimple_GST_SGP_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Gating the header rules on a non-null header means a missing header yields only the
            // NotNull error above, and the nested rules never dereference a null header.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty strings and the default value of value types, so these
            // four fields must be supplied.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();

            // Each length rule runs only when its string is non-null, which stops it from reading
            // Length on null. A null required ID is reported by NotEmpty instead. For example, a
            // 21-character AcSupPurchaseOrderMID fails this rule and one of 20 characters passes.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupPurchaseOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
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

            // Each detail element is validated on its own, with errors reported per element. No
            // rule here requires the collection to be present or to hold any lines.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupPurchaseOrderMID != null);
                // Stock and unit-of-measure IDs are optional on a detail line, and only their
                // length is capped.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
