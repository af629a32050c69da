/*
 * Defines FluentValidation rules for adding a simple supplier purchase order, checking a required
 * header and each detail line for required fields and maximum string lengths. It also declares a
 * currency variant of the order, a header plus a list of detail lines, with its own validator.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    #region Validator
    public class SupplierPurchaseOrderSimple_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple>
    {
        public SupplierPurchaseOrderSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every rule in this block reads through DocumentHeader, so it runs only when a header
            // exists. A missing header therefore yields the single NotNull failure above instead
            // of a null dereference.
            When(x => x.DocumentHeader != null, () =>
            {
            //Master
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            
            // NotEmpty and the length rules are evaluated independently, so each length rule
            // guards its own null check before reading Length. For example, a 21-character
            // AcSupPurchaseOrderMID fails here, while one of exactly 20 passes.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupPurchaseOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            // ShipToAddress1 is capped at 4086 characters; the other three address lines are
            // capped at 100.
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

            //Detail
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // The detail rules sit outside the header's When block, so detail lines are
                // checked even when the header is null.
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupPurchaseOrderMID != null);
                // AcStockID and AcStockUOMID are optional: a null value skips the check, and a set
                // value is capped at 40 and 20 characters respectively.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
    #endregion

    #region Purchase Order Simple_Currency
    public class SupplierPurchaseOrderSimple_Currency
    {
        public SupplierPurchaseOrderSimple_Currency()
        {
            // The constructor starts with an empty list, so a newly built instance has non-null
            // DocumentDetails until the setter replaces it.
            this.DocumentDetails = new List<AcSupPurchaseOrderDSimple_Currency>();
        }

        [DataMember]
        public AcSupPurchaseOrderMSimple_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupPurchaseOrderDSimple_Currency> DocumentDetails { get; set; }
    }
    
    #endregion

    #region Validator
    public class SupplierPurchaseOrderSimple_Currency_Validator : AbstractValidator<SupplierPurchaseOrderSimple_Currency>
    {
        /// <summary>
        /// The constructor registers no rules, so validating any instance of the currency variant
        /// reports no failures.
        /// </summary>
        public SupplierPurchaseOrderSimple_Currency_Validator()
        {
        }
    }
    #endregion
}
