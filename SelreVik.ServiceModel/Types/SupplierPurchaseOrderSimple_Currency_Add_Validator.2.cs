/*
 * Validates a currency purchase order before it is added, using FluentValidation rules. The header
 * must be present and must carry the document key, supplier, location, both dates and the
 * currency. Its other text fields are optional but are capped in length. Each detail line is
 * checked on its own for its document key and its length limits. A length rule runs only when its
 * string is non-null, so a null value is never dereferenced.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierPurchaseOrderSimple_Currency_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple_Currency>
    {
        /// <summary>
        /// 表头必输
        /// </summary>
        public SupplierPurchaseOrderSimple_Currency_Add_Validator()
        {
            #region RuleForGather
            RuleFor(f => f.DocumentHeader).NotNull();
            // All header rules sit inside this guard. A missing header therefore reports only the
            // NotNull failure, instead of throwing when the rules below read DocumentHeader
            // members.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();    
            // NotEmpty above already reports a null or empty key, and the When guard keeps .Length
            // from running on null. A 21-character key fails this check and a 20-character key
            // passes.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => (x.DocumentHeader.AcSupPurchaseOrderMID != null));
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => (x.DocumentHeader.AcSupplierID != null));
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => (x.DocumentHeader.AcLocationID != null));
            // The currency code allows at most 5 characters, so a 3-letter code such as "SGD"
            // passes.
            RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5).When(x => (x.DocumentHeader.AcCurrencyID != null));
            // From here on, no field has a NotEmpty rule. Null or empty values pass, and a set
            // value is checked only for length.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => (x.DocumentHeader.RefDocumentNo != null));
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.DocumentRemark != null));
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ExtraRemark1 != null));
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ExtraRemark2 != null));
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ExtraRemark3 != null));
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ExtraRemark4 != null));
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => (x.DocumentHeader.ShipToShipVia != null));
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => (x.DocumentHeader.ShipToAddress1 != null));
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ShipToAddress2 != null));
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ShipToAddress3 != null));
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ShipToAddress4 != null));
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ShipToPhone1 != null));
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ShipToPhone2 != null));
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ShipToFax != null));
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ShipToContact1 != null));
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => (x.DocumentHeader.ShipToContact2 != null));
            });

            // Each element of DocumentDetails is validated with these child rules. No rule
            // requires the list to have entries, so an empty list passes.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => (x.AcSupPurchaseOrderMID != null));
                // Stock ID and unit-of-measure ID are optional on a line, and only their lengths
                // are checked when set.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => (x.AcStockID != null));
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => (x.AcStockUOMID != null)); 
            });
            #endregion

        }
    }
}
