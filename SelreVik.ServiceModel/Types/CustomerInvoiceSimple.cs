/*
 * Defines a simple customer invoice request, made of a header object and a list of detail lines,
 * in a plain and a currency variant, with FluentValidation validators for them. The add validator
 * first requires a header and checks header fields only once the header exists. It then applies
 * child rules to each detail line on its own. Header and line identifiers are required, and every
 * checked text field has a maximum length. Each line's total must match its quantity, unit price
 * and discount exactly.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;


namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The constructor starts DocumentDetails as an empty list, so an invoice with no lines gets no
    /// per-line errors from the add validator.
    /// </summary>
    public class CustomerInvoiceSimple
    {
        //document
        public CustomerInvoiceSimple() { DocumentDetails = new List<CustomerInvoice.AcCusInvoiceDSimple>(); }

        [DataMember]
        public AcCusInvoiceMSimple DocumentHeader { get; set; }

        //Document Details [Table Detail]
        [DataMember]
        public List<CustomerInvoice.AcCusInvoiceDSimple> DocumentDetails { get; set; }
    }

    public class CustomerInvoiceSimpleValidator : AbstractValidator<CustomerInvoiceSimple>
    {
        public CustomerInvoiceSimpleValidator()
        {

        }
    }

    public class CustomerInvoiceSimple_Add_Validator : AbstractValidator<CustomerInvoiceSimple>
    {
        public CustomerInvoiceSimple_Add_Validator()
        {
            // Reports a missing header. The When block that follows keeps the header rules from
            // dereferencing a null header and throwing.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty and whitespace-only strings, and for DocumentDate it
            // rejects the type's default value.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();

            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Each length rule reads .Length, so it runs only when the field is non-null. A null
            // required ID is reported by its NotEmpty rule, and a null optional field is accepted.
            // For example, a 21-character AcCustomerID fails here, while a null one fails only
            // NotEmpty.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusInvoiceMID != null);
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
            // ShipToAddress1 allows up to 4086 characters, while the other address, phone, fax and
            // contact fields stop at 100.
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);

            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null); ;
            });

            // Each detail line is validated separately, and failures are reported under the line's
            // index in DocumentDetails. The total check is exact. Quantity times unit price is
            // rounded to two decimals with midpoints away from zero, and then the discount is
            // subtracted unrounded. For example, quantity 3 at 3.333 gives 9.999, which rounds to
            // 10.00. With a discount of 1.00 the total must be exactly 9.00.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusInvoiceMID != null);

                // Stock IDs may be up to 40 characters, twice the 20 allowed for the
                // unit-of-measure ID. Both may be null.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);

                //เช็คยอดรวม = จำนวน*หน่วยราคา - ส่วนลด
                DocumentDetails.RuleFor(x => x.ItemTotalPrice).Equal(x => Math.Round(x.ItemQuantity * x.ItemUnitPrice, 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount);

            });

        }
    }

    /// <summary>
    /// Same header-and-lines shape as CustomerInvoiceSimple, typed with the currency variants of
    /// header and line. Its details list also starts empty.
    /// </summary>
    public class CustomerInvoiceSimple_Currency
    {
        //document
        public CustomerInvoiceSimple_Currency() { DocumentDetails = new List<AcCusInvoiceDSimple_Currency>(); }

        [DataMember]
        public AcCusInvoiceMSimple_Currency DocumentHeader { get; set; }

        //Document Details [Table Detail]
        [DataMember]
        public List<AcCusInvoiceDSimple_Currency> DocumentDetails { get; set; }
    }

    public class CustomerInvoiceSimple_Currency_Validator : AbstractValidator<CustomerInvoiceSimple_Currency>
    {
        public CustomerInvoiceSimple_Currency_Validator()
        {

        }
    }
}
