/*
 * Validates a supplier purchase order with its header and detail lines before it is added, using
 * FluentValidation rules declared once in the constructor. Header rules run only when a header is
 * present, and each detail line is checked by its own child rule set. Required identifiers and
 * dates must be non-empty, and optional text fields are limited to a maximum length.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack;
    using ServiceStack.DataAnnotations;
    using ServiceStack.FluentValidation;


    // *******************************************
    //   SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator
    // *******************************************
    public class SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple_GST_SGP_Currency>
    {
        /// <summary>
        /// Rules are registered in declaration order. A failed rule adds an error but does not stop
        /// the rules after it.
        /// </summary>
        public SupplierPurchaseOrderSimple_GST_SGP_Currency_Add_Validator()
        {
            // A missing header gives this single error. The When block below then skips every
            // header field rule.
            RuleFor(f => f.DocumentHeader).NotNull();
            // Without this guard, each header rule would dereference a null DocumentHeader.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            // The length rules only run for a non-empty string, so Length is never read on null.
            // For example, an AcSupPurchaseOrderMID of 25 characters fails here, while an empty
            // one passes here but fails the NotEmpty rule above.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => !x.DocumentHeader.AcSupPurchaseOrderMID.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => !x.DocumentHeader.AcLocationID.IsNullOrEmpty());
            // RefDocumentNo and the remark fields have no NotEmpty rule, so they are optional and
            // only their length is limited.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => !x.DocumentHeader.RefDocumentNo.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.DocumentRemark.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ExtraRemark1.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ExtraRemark2.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ExtraRemark3.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ExtraRemark4.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => !x.DocumentHeader.ShipToShipVia.IsNullOrEmpty());
            // ShipToAddress1 has a much larger limit than the other address lines, which are held
            // to 100 characters.
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => !x.DocumentHeader.ShipToAddress1.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ShipToAddress2.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ShipToAddress3.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ShipToAddress4.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ShipToPhone1.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ShipToPhone2.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ShipToFax.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ShipToContact1.IsNullOrEmpty());
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => !x.DocumentHeader.ShipToContact2.IsNullOrEmpty());
            });
            // ChildRules builds an inline validator that is applied to each element of
            // DocumentDetails. A failure is reported against that element's position in the
            // collection.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                // Each detail line needs its own AcSupPurchaseOrderMID. Nothing here checks that
                // it matches the header's value.
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => !x.AcSupPurchaseOrderMID.IsNullOrEmpty());
                // AcStockID and AcStockUOMID are optional on a line and only limited in length.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => !x.AcStockID.IsNullOrEmpty());
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => !x.AcStockUOMID.IsNullOrEmpty());
            });
        }
    }
}
