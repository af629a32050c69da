/*
 * Checks a CustomerInvoiceSimple_GST_SGP before it is added. The document header must be present
 * and must carry its required identifiers and a document date. Optional header text fields are
 * capped at fixed maximum lengths. Each detail line is then checked against its own set of
 * required-field and length rules. FluentValidation gathers every failure instead of stopping at
 * the first, so one result can list problems from both the header and the lines.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.Reflection;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;
namespace SelreVik.ServiceModel.Types
{
    #region Add Validators
    /// <summary>
    /// Every rule is registered once, in the constructor. Each validation call then applies them
    /// all to the instance it is given.
    /// </summary>
    public class CustomerInvoiceSimple_GST_SGP_Add_Validator : AbstractValidator<CustomerInvoiceSimple_GST_SGP>
    {
        public CustomerInvoiceSimple_GST_SGP_Add_Validator()
        {
            
            // This rule stands apart from the header rules. It is the only header failure reported
            // when DocumentHeader is null.
            RuleFor(f => f.DocumentHeader).NotNull();
            // The guard keeps the header rules from running on a null header, where reading any
            // property would throw.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, an empty string and whitespace-only strings. These three
            // identifiers therefore cannot be blank.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // NotEmpty also rejects a value type's default value, so a date left unset fails here.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // The Unless clause skips the Length check for a null value, because reading Length on
            // null would throw. A null is caught by NotEmpty where that rule exists and is
            // otherwise accepted. For example, a 21-character identifier fails, while a
            // 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).Unless(x => x.DocumentHeader.AcCusInvoiceMID == null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).Unless(x => x.DocumentHeader.AcCustomerID == null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).Unless(x => x.DocumentHeader.AcLocationID == null);
            // This optional reference number is capped at 50 characters. A null value is allowed.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).Unless(x => x.DocumentHeader.RefDocumentNo == null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.DocumentRemark == null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ExtraRemark1 == null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ExtraRemark2 == null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ExtraRemark3 == null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ExtraRemark4 == null); 
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).Unless(x => x.DocumentHeader.ShipToShipVia == null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ShipToRemark == null);
            // The first address line allows up to 4086 characters. Address lines two to four allow
            // 100.
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).Unless(x => x.DocumentHeader.ShipToAddress1 == null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ShipToAddress2 == null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ShipToAddress3 == null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ShipToAddress4 == null);
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ShipToPhone1 == null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ShipToPhone2 == null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ShipToFax == null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ShipToContact1 == null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).Unless(x => x.DocumentHeader.ShipToContact2 == null);
            });
            // The child rules run once for each element of DocumentDetails. Failures are reported
            // under that element's index in the property path.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                
                // Each line needs its own AcCusInvoiceMID. The rule does not compare it with the
                // header's value.
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).Unless(x => x.AcCusInvoiceMID == null);
                // The stock identifier has no NotEmpty rule, so a line with a null AcStockID still
                // passes.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).Unless(x => x.AcStockID == null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).Unless(x => x.AcStockUOMID == null);
                
                DocumentDetails.RuleFor(x => x.ItemRemark.Length).LessThanOrEqualTo(255).Unless(x => x.ItemRemark == null);
                DocumentDetails.RuleFor(x => x.Location.Length).LessThanOrEqualTo(40).Unless(x => x.Location == null);
                DocumentDetails.RuleFor(x => x.Batch.Length).LessThanOrEqualTo(40).Unless(x => x.Batch == null);
                // NetExclAmount is checked by its Length like the text fields, capped at 255.
                DocumentDetails.RuleFor(x => x.NetExclAmount.Length).LessThanOrEqualTo(255).Unless(x => x.NetExclAmount == null);
                DocumentDetails.RuleFor(x => x.ToLocation.Length).LessThanOrEqualTo(40).Unless(x => x.ToLocation == null);
                DocumentDetails.RuleFor(x => x.ExtraRemark1.Length).LessThanOrEqualTo(100).Unless(x => x.ExtraRemark1 == null);
                DocumentDetails.RuleFor(x => x.ExtraRemark2.Length).LessThanOrEqualTo(100).Unless(x => x.ExtraRemark2 == null);
                DocumentDetails.RuleFor(x => x.ExtraRemark3.Length).LessThanOrEqualTo(100).Unless(x => x.ExtraRemark3 == null);
                DocumentDetails.RuleFor(x => x.ExtraRemark4.Length).LessThanOrEqualTo(100).Unless(x => x.ExtraRemark4 == null);
            });
        }
    }
    #endregion
}
