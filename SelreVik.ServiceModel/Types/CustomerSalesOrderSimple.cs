/*
 * Defines the validation rules for adding a currency-variant simple customer sales order, plus two
 * request shapes that pair one header with a list of detail lines for the GST variants. The
 * validator first checks the header, then checks each detail line in turn. Header fields that are
 * required must be non-empty. Every string length limit is checked only when that string is
 * present, so a missing optional field passes.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    //
    // DTO validators
    //

    public class CustomerSalesOrderSimple_Currency_Add_Validator : AbstractValidator<CustomerSalesOrderSimple_Currency>
    {
        /// <summary>
        /// Rules run in the order they are registered. The header rules and the detail rules are
        /// independent, so one request can report errors from both.
        /// </summary>
        public CustomerSalesOrderSimple_Currency_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Without this guard, a request with no header would raise a null reference when its
            // nested properties are read. With the guard, such a request only reports the NotNull
            // failure above.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCurrencyID).NotEmpty();

            //
            // Header
            //
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.AcCusSalesOrderMID != null);
            // These length rules have a null guard, like the optional fields below; the
            // NotEmpty rules above are what require these fields to be present.
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.AcLocationID != null);
            // The currency code may be at most 5 characters. A six-character value such as
            // "ABCDEF" fails this check, while any value of five characters or fewer passes.
            RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5)
                .When(x => x.DocumentHeader.AcCurrencyID != null);

            //
            // Optional (If not Null)
            //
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

            // This rule runs once for each element of the details list, and each failure is
            // reported against that line's position in the list. An empty list produces no detail
            // errors.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Each line must carry the order identifier, but it is not compared with the
                // header's AcCusSalesOrderMID, so the two can differ and still pass.
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20)
                    .When(x => x.AcCusSalesOrderMID != null);
                // The stock and unit-of-measure fields have only length limits and no NotEmpty
                // rule, so a line that leaves them null still passes.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40)
                    .When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20)
                    .When(x => x.AcStockUOMID != null);
            });
        }
    }


    public class CustomerSalesOrderSimple_GST_SGP
    {
        /// <summary>
        /// The details list starts out empty, so callers can add lines without first checking for
        /// null. If a serializer or caller later assigns null to the property, it stays null.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP()
        {
            DocumentDetails = new List<AcCusSalesOrderDSimple_GST_SGP>();
        }

        [DataMember]
        public AcCusSalesOrderMSimple_GST_SGP DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusSalesOrderDSimple_GST_SGP> DocumentDetails { get; set; }
    }

    public class CustomerSalesOrderSimple_GST_SGP_Currency
    {
        /// <summary>
        /// As in the non-currency variant, the list is created up front, so a header-only order
        /// still has an empty, usable details collection.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP_Currency()
        {
            DocumentDetails = new List<AcCusSalesOrderDSimple_GST_SGP_Currency>();
        }

        [DataMember]
        public AcCusSalesOrderMSimple_GST_SGP_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusSalesOrderDSimple_GST_SGP_Currency> DocumentDetails { get; set; }
    }
}
