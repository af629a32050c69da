/*
 * Checks a sales order with a header and detail lines before it is added. The header must be
 * present, four header identifiers and two dates must be non-empty, and string fields have maximum
 * lengths. Every header rule sits inside a block that runs only when the header is not null, so a
 * missing header fails once at the NotNull rule rather than throwing when a nested property is
 * read. Each detail line is checked separately for its own order identifier and for string
 * lengths.
 */
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.DataAnnotations;
using SelreVik.ServiceModel.Types;
namespace SelreVik.ServiceModel.Types
{
    public class CustomerSalesOrderSimple_Add_Validator : AbstractValidator<CustomerSalesOrderSimple>
    {
        public CustomerSalesOrderSimple_Add_Validator()
        {
            // When the header is null this rule fails and the When block below is skipped, so no
            // header rule reads through a null reference.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty fails for null and empty strings, so these fields are required while every
            // other header field is optional.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID).NotEmpty() ;
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty() ;
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty() ;
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty() ;
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty() ;
            // Reading Length on a null string would throw, so each length rule has its own null
            // guard. A null here passes this rule and is reported only by NotEmpty above. For
            // example, a 21-character identifier fails because 21 > 20.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusSalesOrderMID != null) ;
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null) ;
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null) ;
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null) ;
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null) ;
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null) ;
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null) ;
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null) ;
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null) ;
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null) ;
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null) ;
            // This address line allows up to 4086 characters, while the other address lines allow
            // 100.
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => x.DocumentHeader.ShipToAddress1 != null) ;
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null) ;
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null) ;
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null) ;
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null) ;
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null) ;
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null) ;
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null) ;
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null) ;
            });

            // ChildRules runs these rules once for each element, and failures name the element
            // they came from.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails  => {
                DocumentDetails.RuleFor(x=> x.AcCusSalesOrderMID).NotEmpty() ;
                DocumentDetails.RuleFor(x=> x.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusSalesOrderMID != null) ;
                // Stock and unit identifiers have no NotEmpty rule, so a detail line may leave
                // them null and still pass.
                DocumentDetails.RuleFor(x=> x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null) ;
                DocumentDetails.RuleFor(x=> x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null) ;
            });
        }
    }
}
