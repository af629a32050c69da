/*
 * Defines validation rules for a currency-enabled sales order request and two request shapes, each
 * pairing one order header with a list of detail lines. The validator checks the header first,
 * then runs the same child rules against every detail line. Every header rule sits under a
 * null-header guard, and every length rule is guarded so it only runs on non-null text. The two
 * request classes carry no logic beyond starting with an empty detail list.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Operations;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    #region Validator
    /// <summary>
    /// Checks one order: a non-null header with its required identifiers, dates and currency, upper
    /// length bounds on header text, and per-line rules on each detail.
    /// </summary>
    public class CustomerSalesOrderSimple_Currency_Add_Validator : AbstractValidator<CustomerSalesOrderSimple_Currency>
    {

        public CustomerSalesOrderSimple_Currency_Add_Validator()
        {
            // A null header fails here, and the When block below then skips every header rule;
            // reading a property through a null header would throw instead.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // MASTER
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID).NotEmpty();
            // NotEmpty rejects null, empty or whitespace-only strings, so each of these
            // identifiers must carry real text.
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // Both dates are required; NotEmpty also fails when a date holds its type's default
            // value.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();

            // The When guard keeps Length from being read on null; null itself is already reported
            // by NotEmpty above. For example, a 21-character identifier fails, while a
            // 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(f => f.DocumentHeader.AcCusSalesOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(f => f.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(f => f.DocumentHeader.AcLocationID != null);
            // The currency code has the tightest bound, so a six-character code fails this rule.
            RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5).When(f => f.DocumentHeader.AcCurrencyID != null);

            // The fields from here down are optional: a null value skips its check entirely, while
            // any supplied value must fit its bound.
            When(x => x.DocumentHeader.RefDocumentNo != null, () =>
            {
                RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50);
            });
            When(x => x.DocumentHeader.DocumentRemark != null, () =>
            {
                RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ExtraRemark1 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ExtraRemark2 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ExtraRemark3 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ExtraRemark4 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToShipVia != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20);
            });
            When(x => x.DocumentHeader.ShipToRemark != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToAddress1 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086);
            });
            When(x => x.DocumentHeader.ShipToAddress2 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToAddress3 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToAddress4 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToPhone1 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToPhone2 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToFax != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToContact1 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100);
            });
            When(x => x.DocumentHeader.ShipToContact2 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100);
            });
            });

            // DETAIL
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Each detail line must name its order header; FluentValidation reports failures
                // against the line's index in DocumentDetails.
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusSalesOrderMID != null);
                // Stock and unit identifiers are not required, so a line without them passes, and
                // only supplied values are length-checked.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
    #endregion

    #region Request Type (SGP)
    /// <summary>
    /// Request body of a header plus its detail lines, with no validation attached.
    /// </summary>
    public class CustomerSalesOrderSimple_GST_SGP
    {
        public CustomerSalesOrderSimple_GST_SGP()
        {
            // A freshly built request starts with an empty list rather than null, so lines can be
            // added without a null check.
            DocumentDetails = new List<AcCusSalesOrderDSimple_GST_SGP>();
        }

        [DataMember]
        public AcCusSalesOrderMSimple_GST_SGP DocumentHeader { get; set; }
        [DataMember]
        public List<AcCusSalesOrderDSimple_GST_SGP> DocumentDetails { get; set; }
    }
    #endregion

    #region Request Type (CURRENCY - SGP)
    /// <summary>
    /// Same header-and-lines shape as the request above, using the currency variants of the header
    /// and line types.
    /// </summary>
    public class CustomerSalesOrderSimple_GST_SGP_Currency
    {
        public CustomerSalesOrderSimple_GST_SGP_Currency()
        {
            // Initialised for the same reason as the other request, so DocumentDetails is never
            // null after construction.
            DocumentDetails = new List<AcCusSalesOrderDSimple_GST_SGP_Currency>();
        }

        [DataMember]
        public AcCusSalesOrderMSimple_GST_SGP_Currency DocumentHeader { get; set; }
        [DataMember]
        public List<AcCusSalesOrderDSimple_GST_SGP_Currency> DocumentDetails { get; set; }
    }
    #endregion
}
