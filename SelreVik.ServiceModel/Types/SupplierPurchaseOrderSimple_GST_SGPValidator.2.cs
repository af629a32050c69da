/*
 * Defines two FluentValidation validators for the same purchase-order type. The first registers no
 * rules, so every instance passes it. The second checks an order being added in two independent
 * blocks: the header, then each detail line. Both blocks run on every validation, so header and
 * detail errors are reported together.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The constructor registers nothing, so Validate on this validator always returns a valid
    /// result.
    /// </summary>
    public class SupplierPurchaseOrderSimple_GST_SGP_Validator : AbstractValidator<SupplierPurchaseOrderSimple_GST_SGP>
    {
        public SupplierPurchaseOrderSimple_GST_SGP_Validator()
        {
        }
    }

    /// <summary>
    /// Rules applied when an order is added; a null DocumentHeader fails NotNull and skips the
    /// header rules.
    /// </summary>
    public class SupplierPurchaseOrderSimple_GST_SGP_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple_GST_SGP>
    {
        public SupplierPurchaseOrderSimple_GST_SGP_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // The length rules below read .Length on header strings, and every condition inside
            // also dereferences DocumentHeader. This outer guard lets those conditions run without
            // throwing a null reference when the header is missing.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty and whitespace-only strings, and default values for
            // value types. That makes these four header fields mandatory, while the remaining
            // header strings are optional.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            // Each length check sits behind its own non-null guard because reading .Length on a
            // null string would throw. For example, a 21-character AcSupPurchaseOrderMID passes
            // NotEmpty but fails here.
            When(x => x.DocumentHeader.AcSupPurchaseOrderMID != null, () =>
            {
                RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20);
            });
            When(x => x.DocumentHeader.AcLocationID != null, () =>
            {
                RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20);
            });
            // Caps vary by field: identifiers and ShipToShipVia allow 20 characters, RefDocumentNo
            // 50, and remarks, phones, fax and contacts 100.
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
            // ChildRules applies these rules to each element of DocumentDetails. This block sits
            // outside the header guard, so lines are still checked when the header is null.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                // Every detail line must carry a non-empty AcSupPurchaseOrderMID, limited to 20
                // characters like the header's.
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
                DocumentDetails.When(x => x.AcSupPurchaseOrderMID != null, () =>
                {
                    DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20);
                });
                // AcStockID and AcStockUOMID may be null; when present they are capped at 40 and
                // 20 characters.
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
