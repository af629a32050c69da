/*
 * Defines the FluentValidation rules a CustomerQuotationSimple must pass before it is added. The
 * constructor registers all rules once, and FluentValidation then runs them on each Validate call,
 * collecting every failure instead of stopping at the first. Header rules are nested under a null
 * check on DocumentHeader. Each entry in DocumentDetails gets its own inline child rule set, so a
 * failure names either the header field or the indexed line at fault.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack;
    using ServiceStack.FluentValidation;
    using ServiceStack.FluentValidation.Results;

    /// <summary>
    /// Validates a quotation before it is added: required header codes and dates, maximum lengths
    /// for header text, and per-line limits for each entry in DocumentDetails.
    /// </summary>
    public class CustomerQuotationSimple_Add_Validator : AbstractValidator<CustomerQuotationSimple>
    {
        /// <summary>
        /// No rule reads another's result, so the order here only sets the order of reported
        /// failures. Each length rule has a When(field != null) guard because reading .Length on a
        /// null string would throw inside the validator. A null optional field therefore passes,
        /// and a null required field fails only its NotEmpty rule. For example, a 21-character
        /// header AcCusQuotationMID passes NotEmpty but fails LessThanOrEqualTo(20), since 21 &gt;
        /// 20. An empty string fails NotEmpty, while its length of 0 passes. After the header
        /// block, RuleForEach applies the child rules to every DocumentDetails entry. There,
        /// AcCusQuotationMID is required and capped at 20, while AcStockID (40) and AcStockUOMID
        /// (20) may be absent but are length-capped.
        /// </summary>
        public CustomerQuotationSimple_Add_Validator()
        {

            // A missing header produces this one failure rather than a failure for every header
            // field.
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every header rule sits inside this block because each expression dereferences
            // DocumentHeader. Without the guard, a null header would throw a
            // NullReferenceException during validation instead of returning the NotNull failure
            // above. The limits are 20 characters for the three ID codes and ShipToShipVia, 50 for
            // RefDocumentNo, 4086 for ShipToAddress1 and 100 for the remaining text fields.
            // DocumentDate and DeliveryDate use NotEmpty, which rejects null and their type's
            // default value, so an unset DateTime would fail.
            When(x => x.DocumentHeader != null, () =>
            {
            // AcCusQuotationMID 
            RuleFor(f => f.DocumentHeader.AcCusQuotationMID).NotEmpty();
            // AcCustomerID       
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            // AcLocationID 
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // DocumentDate       
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // DeliveryDate
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();

            // AcCusQuotationMID
            RuleFor(f => f.DocumentHeader.AcCusQuotationMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusQuotationMID != null);
            // AcCustomerID       
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            // AcLocationID 
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);

            // RefDocumentNo
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            // DocumentRemark
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            // ExtraRemark1
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            // ExtraRemark2
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            // ExtraRemark3
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            // ExtraRemark4
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            // DocumentValidityTerm
            RuleFor(f => f.DocumentHeader.DocumentValidityTerm.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentValidityTerm != null);
            // DocumentDeliveryTerm
            RuleFor(f => f.DocumentHeader.DocumentDeliveryTerm.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentDeliveryTerm != null);
            // DocumentYourReference
            RuleFor(f => f.DocumentHeader.DocumentYourReference.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentYourReference != null);
            // DocumentCC                      
            RuleFor(f => f.DocumentHeader.DocumentCC.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentCC != null);
            // DocumentPaymentTerm 
            RuleFor(f => f.DocumentHeader.DocumentPaymentTerm.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentPaymentTerm != null);
            // ShipToShipVia      
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            // ShipToRemark       
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // ShipToAddress1       
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => x.DocumentHeader.ShipToAddress1 != null);
            // ShipToAddress2     
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
            // ShipToAddress3     
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
            // ShipToAddress4     
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);
            // ShipToPhone1       
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
            // ShipToPhone2       
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
            // ShipToFax          
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
            // ShipToContact1     
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
            // ShipToContact2  
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null);
            });

            // Details - AcCusQuotationD      
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {

                //AcCusQuotationMID
                DocumentDetails.RuleFor(x => x.AcCusQuotationMID).NotEmpty();
                //AcCusQuotationMID
                DocumentDetails.RuleFor(x => x.AcCusQuotationMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusQuotationMID != null);
                //AcStockID
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                //AcStockUOMID
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
