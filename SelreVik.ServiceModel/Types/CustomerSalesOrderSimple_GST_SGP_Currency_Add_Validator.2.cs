/*
 * Checks a sales order add request with FluentValidation: the header must be present, its
 * customer, location, order ID and date must be non-empty, and optional text fields have length
 * caps. Each detail line is then checked by its own child rules. Every length rule runs only when
 * the string is non-null, so an absent optional field passes and an over-long one fails.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator : AbstractValidator<CustomerSalesOrderSimple_GST_SGP_Currency>
    {
        public CustomerSalesOrderSimple_GST_SGP_Currency_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Wrapping the header rules in this block keeps them from dereferencing a null header,
            // so a missing header reports only the NotNull failure above.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor( f => f.DocumentHeader.AcCusSalesOrderMID ).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // NotEmpty also rejects a date left at its type's default value, not just a null one.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // The null guard is needed because reading Length on a null string would throw; the
            // NotEmpty rules above already report a null ID. For example, a 21-character order ID
            // fails and a 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusSalesOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);

            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // The first address line allows 4086 characters, while the other address lines stop at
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

            // The child rules run once for each element of DocumentDetails, and FluentValidation
            // reports each failure under that element's index.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
             {
                 // Only the order ID is required on a detail line; stock and unit IDs may be null
                 // and are length-checked only when present, at 40 and 20 characters.
                 DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID).NotEmpty();
                 DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusSalesOrderMID != null);
                 DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                 DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
             });
        }
    }
}
