/*
 * Validates a CustomerSalesOrderSimple_GST_SGP_Currency with ServiceStack's FluentValidation. The
 * document header must be present, and its key fields are required and length-capped. Optional
 * header and ship-to text fields are length-checked only when set. Each detail line is checked
 * separately through child rules.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceModel.Types
{
    // Additional Validator for Customer Sales Order

    public class CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator :
       ServiceStack.FluentValidation.AbstractValidator<CustomerSalesOrderSimple_GST_SGP_Currency>
    { 
        /// <summary>
        /// Only registers the rules. Nothing is evaluated until the validator's Validate method
        /// runs against an order.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator()
        {
            // Reports a missing header. The When block below then keeps the header's property
            // rules from running against null.
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every rule inside reads through DocumentHeader, so without this guard a null header
            // would throw instead of giving one validation error.
            When(x => x.DocumentHeader != null, () =>
            {
            //Header
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Reading Length on a null string throws, so the cap runs only when a value exists. A
            // null ID is already reported by NotEmpty above. For example, a 20-character ID passes
            // and a 21-character one fails.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusSalesOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // Optional field: null skips the check entirely, and an empty string passes because
            // length 0 is within 50.
            When(x => x.DocumentHeader.RefDocumentNo != null, () => RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50));
            When(x => x.DocumentHeader.DocumentRemark != null, () => RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ExtraRemark1 != null, () => RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ExtraRemark2 != null, () => RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ExtraRemark3 != null, () => RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ExtraRemark4 != null, () => RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100));
     
            //Ship To
            When(x => x.DocumentHeader.ShipToShipVia != null, () => RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20));
            // Ship-to limits are separate from the header remarks. Each one applies only when its
            // field is non-null.
            When(x => x.DocumentHeader.ShipToRemark != null, () => RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ShipToAddress1 != null, () => RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086));
            When(x => x.DocumentHeader.ShipToAddress2 != null, () => RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ShipToAddress3 != null, () => RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ShipToAddress4 != null, () => RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ShipToPhone1 != null, () => RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ShipToPhone2 != null, () => RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ShipToFax != null, () => RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ShipToContact1 != null, () => RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100));
            When(x => x.DocumentHeader.ShipToContact2 != null, () => RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100));
            });

            
            //Details
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // These rules run once per element of DocumentDetails. Each line must carry its
                // own AcCusSalesOrderMID.
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusSalesOrderMID != null);
                // Stock ID is optional per line but capped at 40 characters, twice the UOM limit.
                DocumentDetails.When(x => x.AcStockID != null, () => DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40));
                DocumentDetails.When(x => x.AcStockUOMID != null, () => DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20));
            });
           
        }
    }
}
