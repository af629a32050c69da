/*
 * Declares FluentValidation rules that run against a purchase order before it is added. The header
 * must be present with an ID, a location and both dates, its text fields are capped at fixed
 * lengths, and every detail line passes its own child rules. All rules are built in the
 * constructor. Because FluentValidation keeps going after a failure, one validation call reports
 * every broken field across the header and the lines together.
 */
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Dynamic;
using System.Xml.Serialization;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Add-time checks for a purchase order.
    /// </summary>
    public class SupplierPurchaseOrderSimple_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple>
    {
        public SupplierPurchaseOrderSimple_Add_Validator()
        {
            // This rule sits outside the When block, so a request with no header fails with this
            // single error instead of a NullReferenceException from the nested rules.
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every header rule reads through DocumentHeader, so running them only when it is
            // non-null is what keeps the nested property access from throwing.
            When(x => x.DocumentHeader != null, () =>
            {
            // On a string, NotEmpty rejects null, empty and whitespace-only values.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // For a DateTime, NotEmpty fails on default(DateTime), which is what an omitted date
            // deserializes to.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            // Each length rule is guarded by a null check because reading Length on a null string
            // would throw. A missing required value is reported by the NotEmpty rules above, and a
            // missing optional field skips the check. Example: a 21-character ID fails, 20 passes.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupPurchaseOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            // Ship-via is capped at 20 like the ID fields, not at the 100 used for the other text
            // fields.
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            // The first address line allows 4086 characters, while lines two to four allow 100.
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

            // Every detail line is checked on its own; an empty list produces no failures, so a
            // header-only order passes.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
                                                           {
                                                               // The document ID is required again on each line,
                                                               // while stock and UOM IDs are optional but
                                                               // length-limited.
                                                               DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
                                                               // The line's document ID is checked only for
                                                               // presence and length, independently of the header's
                                                               // ID.
                                                               DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupPurchaseOrderMID != null);
                                                               // Stock IDs allow 40 characters, the widest ID limit
                                                               // in this validator.
                                                               DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                                                               DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
                                                           });
        }
    }
}
