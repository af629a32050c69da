/*
 * Two FluentValidation validators check a customer sales order object made of one header and a
 * collection of detail lines. One has no rules. The other requires a header, checks its required
 * fields and string lengths, and then runs a second set of rules on each detail item. Most length
 * rules follow the same pattern: a maximum on the string's Length, applied only when that string
 * is not null.
 */
using ServiceStack;
using ServiceStack.Web;
using ServiceStack.DataAnnotations;
using ServiceStack.Text;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The constructor adds no rules, so an instance of this validator reports every object as
    /// valid.
    /// </summary>
    public class CustomerSalesOrderSimple_GST_SGP_Validator : AbstractValidator<CustomerSalesOrderSimple_GST_SGP>
	{
        public CustomerSalesOrderSimple_GST_SGP_Validator()
        {
 
		}
    }

    /// <summary>
    /// Every field rule for the header is nested under the header's NotNull check, and the detail
    /// rules run once per element of DocumentDetails.
    /// </summary>
    public class CustomerSalesOrderSimple_GST_SGP_Add_Validator : AbstractValidator<CustomerSalesOrderSimple_GST_SGP>
    {
        public CustomerSalesOrderSimple_GST_SGP_Add_Validator()
        {
            // A missing header fails here and produces exactly one error; the When block below
            // keeps every header property rule from running.
            RuleFor(f => f.DocumentHeader).NotNull();
            // Each lambda in this block reads through DocumentHeader, so evaluating them with a
            // null header would throw instead of reporting a validation error.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty fails on null and on the type's default value; for strings it also fails on
            // an empty or whitespace-only value.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // The null guard is needed because reading Length on a null string would throw. A null
            // ID is already reported by NotEmpty above. A 21-character AcCusSalesOrderMID passes
            // NotEmpty but fails here, because 21 > 20.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.AcCusSalesOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.AcLocationID != null);

            // Optional header fields have no NotEmpty rule, so null or empty values pass, and only
            // their length is limited.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50)
                .When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark4 != null);

            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToRemark != null);
            // ShipToAddress1 alone allows up to 4086 characters; the other ship-to fields use 20
            // or 100.
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086)
                .When(x => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToAddress4 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToFax != null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ShipToContact2 != null);
            });

            // ChildRules builds an inline validator that is applied to each detail element, and
            // errors are reported per element.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Within a detail line, AcCusSalesOrderMID is the only required field.
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20)
                    .When(x => x.AcCusSalesOrderMID != null);
                // AcStockID and AcStockUOMID are only length-checked, so a detail line without
                // them passes.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40)
                    .When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20)
                   .When(x => x.AcStockUOMID != null);
            });
        }
    }

    }
