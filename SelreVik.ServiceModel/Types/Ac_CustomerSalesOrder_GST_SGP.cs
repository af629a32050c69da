/*
 * Holds FluentValidation validators for CustomerSalesOrderSimple_GST_SGP. The add validator checks
 * a header object and a list of detail lines. Required header keys and the date must be non-empty,
 * optional text fields are capped at fixed lengths, and each detail line is checked on its own.
 * The constructors only declare the rules, and FluentValidation runs them when Validate is called.
 */
using System.Linq.Expressions;
using ServiceStack.FluentValidation;
using SelreVik.ServiceInterface;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Declares no rules, so validating any instance with it reports no failures.
    /// </summary>
    public class CustomerSalesOrderSimple_GST_SGP_Validator : AbstractValidator<CustomerSalesOrderSimple_GST_SGP>
    {
        public CustomerSalesOrderSimple_GST_SGP_Validator()
        {
        }
    }

    public class CustomerSalesOrderSimple_GST_SGP_Add_Validator : AbstractValidator<CustomerSalesOrderSimple_GST_SGP>
    {
        public CustomerSalesOrderSimple_GST_SGP_Add_Validator()
        {
            // A null header fails here with one error, and the When block then skips every header
            // rule, because each of them reads through DocumentHeader and would otherwise
            // dereference null.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty fails on null, empty or whitespace-only strings, and on the default value
            // for non-string members such as the date.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();   
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Each length limit has its own null check because reading Length on a null string
            // would throw. A null value is left to the NotEmpty rules above, so a missing ID gives
            // one error, while a 21-character ID passes NotEmpty and fails this limit of 20.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusSalesOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);

            // All ship-to fields are optional: only length limits apply, and a null field passes.
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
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

            // Runs the nested rules on each element of DocumentDetails. Header and detail rules
            // are evaluated independently, so a null header does not stop detail validation.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Every detail line must carry its own sales order ID, and nothing here checks
                // that it matches the header's.
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusSalesOrderMID != null);
                // Stock and unit IDs are optional on each line and are only capped at 40 and 20
                // characters.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
           
        }
    }
}
