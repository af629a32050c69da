/*
 * Defines two FluentValidation rule sets for the GST SGP supplier purchase order: one with no
 * rules, and one that checks the header and each detail line. In the second, the header must be
 * present. All header rules sit inside a When block, so none of them runs against a null header.
 * Required fields use NotEmpty, and optional text fields get maximum lengths that apply only when
 * the value is not null.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using System.ComponentModel.DataAnnotations;
using System.IO.Compression;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Has no rules, so any instance passes this validator.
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
            // Sits outside the When block below, so a missing header is reported by this rule
            // alone and the nested header rules are skipped.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, blank strings and default values, which makes these four
            // header fields required.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();

            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();

            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();

            // Each rule reads Length from the property itself, so it carries a not-null condition
            // to avoid dereferencing null. A null value skips the check, and a 21-character ID
            // fails the limit of 20.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When((x) => x.DocumentHeader.AcSupPurchaseOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When((x) => x.DocumentHeader.AcLocationID != null);

            // These header text fields are optional: null passes, and only a supplied value is
            // limited, so a 51-character reference number fails.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When((x) => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ExtraRemark4 != null);

            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When((x) => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When((x) => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ShipToAddress4 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ShipToFax != null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When((x) => x.DocumentHeader.ShipToContact2 != null);
            });

            // Each element of DocumentDetails is validated separately against these child rules.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When((x) => x.AcSupPurchaseOrderMID != null);
                // Stock and unit-of-measure IDs have no NotEmpty rule, so a detail line may omit
                // them, and their length is checked only when present.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When((x) => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When((x) => x.AcStockUOMID != null);
            });
        }
    }

}
