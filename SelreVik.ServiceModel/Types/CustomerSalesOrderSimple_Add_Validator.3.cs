/*
 * Validates a CustomerSalesOrderSimple with FluentValidation: the header must exist, its key
 * fields and dates must be non-empty, its strings are length-capped, and each detail line is
 * checked on its own. The header rules sit inside a When block on a non-null header. A missing
 * header therefore yields just the NotNull failure and no property access on null. Each length
 * rule also carries its own null guard, because it reads .Length from the string.
 */
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerSalesOrderSimple_Add_Validator : ServiceStack.FluentValidation.AbstractValidator<CustomerSalesOrderSimple>
    {
        public CustomerSalesOrderSimple_Add_Validator()
        {
            // Reports a missing header; the grouped rules below are skipped in that case.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // NotEmpty rejects null, empty strings and the type's default value, so an unset date
            // fails here.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();

            // A null ID already fails NotEmpty above; the guard keeps .Length from being read on
            // null. With a cap of 20, a 20-character ID passes and a 21-character one fails.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusSalesOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // From here on the fields have no NotEmpty rule. They may be null or empty and are
            // only limited in length, here to 50 characters.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null);
            });

            // Applies the child rules to each element of the detail collection separately. An
            // empty collection produces no failures.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Only the detail's order ID is required; stock and unit IDs below are optional
                // and only length-capped.
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusSalesOrderMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(20).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
