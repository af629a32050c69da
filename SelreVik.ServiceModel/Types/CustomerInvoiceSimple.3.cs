/*
 * Customer invoice request shapes, each a header plus detail lines, and validators for them. The
 * add validator first requires a header. It then checks the header's required IDs, date and
 * maximum text lengths. Finally it checks every detail line's ID lengths and that each line's
 * stated total matches its quantity, price and discount. The currency variant has the same
 * header-plus-lines shape with its own record types.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerInvoiceSimple
	{
        public CustomerInvoiceSimple()
        {
            // Starts with an empty detail list, so a header-only invoice still has a non-null
            // collection to validate and iterate.
            DocumentDetails = new List<AcCusInvoiceDSimple>();
        }

        [DataMember]
        public AcCusInvoiceMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusInvoiceDSimple> DocumentDetails { get; set; }
    }
	public class CustomerInvoiceSimpleValidator : AbstractValidator<CustomerInvoiceSimple>
    {

    }
    public class CustomerInvoiceSimple_Add_Validator : AbstractValidator<CustomerInvoiceSimple>
    {
        public CustomerInvoiceSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // The nested rules read members of DocumentHeader, so they run only when it is
            // present; a missing header is reported once by the NotNull rule instead of causing a
            // null dereference.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty fails on null, empty or whitespace strings, and on a default value for
            // non-string types.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Each length rule reads Length directly, so its When guard skips null values, which
            // would otherwise throw; for example a 21-character ID fails and a 20-character one
            // passes.
            RuleFor(f=>f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x=>x.DocumentHeader.RefDocumentNo!=null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // The first address line allows up to 4086 characters, while the other address lines
            // allow 100.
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
            
            // ChildRules applies the nested rules to every element of DocumentDetails, and each
            // failure is reported against that element's position in the list.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x=>x.AcCusInvoiceMID!=null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);

                // The line total must equal quantity times unit price minus discount exactly, with
                // no tolerance: quantity 3 at price 10 with discount 5 gives 25, so ItemTotalPrice
                // must be 25, and any rounding difference fails.
                DocumentDetails.RuleFor(x => ( x.ItemQuantity * x.ItemUnitPrice ) - (x.ItemDiscountAmount)).Equal(x => x.ItemTotalPrice);
                
            });
        }
    }

    /// <summary>
    /// Same header-plus-lines shape as CustomerInvoiceSimple but built on the currency record
    /// types; the add validator does not check it.
    /// </summary>
    public class CustomerInvoiceSimple_Currency
    {
        public CustomerInvoiceSimple_Currency()
        {
            // Starts with an empty list for the same reason as the plain invoice constructor.
            DocumentDetails = new List<AcCusInvoiceDSimple_Currency>();
        }

        [DataMember]
        public AcCusInvoiceMSimple_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusInvoiceDSimple_Currency> DocumentDetails { get; set; }
    }

    public class CustomerInvoiceSimple_Currency_Validator : AbstractValidator<CustomerInvoiceSimple_Currency>
    {

    }
}
