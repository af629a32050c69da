/*
 * Validates a supplier purchase order before it is added, using FluentValidation rules that check
 * its header and then each detail line. The constructor registers all rules once. The header must
 * be present, four of its fields must be non-empty, and optional text fields are capped in length
 * only when they are set. Detail lines are checked one by one through child rules.
 */
using ServiceStack.FluentValidation;
using ServiceStack;
using SelreVik.ServiceModel.Types;
namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple_GST_SGP_Currency>
    {
        public SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator()
        {
            // A null header fails this rule, and the When guard on the next line keeps the header
            // rules below from reading a null header.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty and whitespace-only strings; for non-string values it
            // rejects the type's default value.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            // Each length rule checks for null first, because reading Length on a null string
            // would throw. A null value passes here and is caught only by a NotEmpty rule where
            // one exists. For example, a 21-character ID fails and a 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupPurchaseOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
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
            // No rule here requires the detail collection to be non-null or non-empty, so an order
            // with no detail lines passes this block.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupPurchaseOrderMID != null);
                // AcStockID allows 40 characters, twice the 20 used for the other IDs. Stock and
                // unit IDs may be null, since only the order ID is also marked NotEmpty.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
