/*
 * Holds the request shapes for a customer invoice, a header object plus a list of detail lines, in
 * a plain form and a currency form, with FluentValidation validators for them. The add validator
 * checks the header first and then checks each detail line on its own. Header field rules run only
 * when a header is present, and each length rule is skipped for a null string, so an absent
 * optional field passes. The plain and currency validators have empty constructors and define no
 * rules.
 */
using System;
using ServiceStack;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    #region add

    /// <summary>
    /// One invoice: a single header and the detail lines that belong to it, both marked as data
    /// members for serialization.
    /// </summary>
    public class CustomerInvoiceSimple
    {
        public CustomerInvoiceSimple()
        {
            // A new instance starts with an empty list rather than null, so RuleForEach over it
            // runs no child rules until lines are added.
            DocumentDetails = new List<AcCusInvoiceDSimple>();
        }
        
        [DataMember]
        public AcCusInvoiceMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusInvoiceDSimple> DocumentDetails { get; set; }
    }


    public class CustomerInvoiceSimpleValidator : AbstractValidator<CustomerInvoiceSimple>
    {
        /// <summary>
        /// No rules are registered, so validating through this class reports no failures.
        /// </summary>
        public CustomerInvoiceSimpleValidator()
        {
        }
    }

    public class CustomerInvoiceSimple_Add_Validator : AbstractValidator<CustomerInvoiceSimple>
    {
        public CustomerInvoiceSimple_Add_Validator()
        {
            // A null header gives one failure here, and the When block below is skipped, so no
            // DocumentHeader.X access runs on null and throws.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty or whitespace text and default values.
            RuleFor(f => f.DocumentHeader.AcCusInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // The When guard is needed because reading Length on a null string would throw; a null
            // AcCusInvoiceMID skips this rule but still fails NotEmpty above, while a 21-character
            // value fails here.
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

            
            // Child rules run per line and do not depend on the header, so detail lines are
            // checked even when the header is null.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Each line needs its own non-empty AcCusInvoiceMID; nothing here compares it with
                // the header's value.
                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusInvoiceMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);

                // The line total must equal quantity times unit price, rounded to 2 places with
                // midpoints away from zero, less the discount; for quantity 4 and price 2.03125
                // the product 8.125 rounds to 8.13, so with a 0.13 discount ItemTotalPrice must be
                // 8.00.
                DocumentDetails.RuleFor(x => Math.Round(x.ItemQuantity * x.ItemUnitPrice, 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount).Equal(x => x.ItemTotalPrice);
            });
        }
    }
    #endregion

    #region add full currency

    /// <summary>
    /// Same header-plus-lines shape as the plain invoice, built from the currency header and detail
    /// types.
    /// </summary>
    public class CustomerInvoiceSimple_Currency
    {
        public CustomerInvoiceSimple_Currency()
        {
            DocumentDetails = new List<AcCusInvoiceDSimple_Currency>();
        }

        [DataMember]
        public AcCusInvoiceMSimple_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusInvoiceDSimple_Currency> DocumentDetails { get; set; }
    }

    public class CustomerInvoiceSimple_Currency_Validator : AbstractValidator<CustomerInvoiceSimple_Currency>
    {
       /// <summary>
       /// Like the plain validator, this constructor registers no rules.
       /// </summary>
       public CustomerInvoiceSimple_Currency_Validator()
        {
        }
    }
}
#endregion
