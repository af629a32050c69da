/*
 * Validates currency-bearing customer sales order requests and declares two GST request shapes
 * along with a validator for one of them. The add validator first requires a header. Only when a
 * header is present does it check the required header keys and cap string lengths, and each length
 * rule is skipped for a null string so reading Length never throws. Each detail line is then
 * checked on its own through child rules. The GST containers start with empty detail lists, and
 * the GST currency validator declares no rules.
 */
using ServiceStack.DataAnnotations;
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;



namespace SelreVik.ServiceModel.Types
{
   public class CustomerSalesOrderSimple_Currency_Add_Validator : AbstractValidator<CustomerSalesOrderSimple_Currency>
    {
        public CustomerSalesOrderSimple_Currency_Add_Validator()
        {

            // A missing header yields this single error. The When block below keeps every nested
            // rule from dereferencing a null header, which would throw instead of reporting.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // For strings, NotEmpty fails on null, empty or whitespace. For other types it fails
            // on the type's default value, which is how the two date rules behave if those fields
            // are not strings.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
           

            RuleFor(a => a.DocumentHeader.AcCurrencyID).NotEmpty();

            // A 21-character order ID fails here. A null ID skips this rule and is reported only
            // by the NotEmpty rule above, so it gives one error rather than an exception.
            RuleFor(f => f.DocumentHeader.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusSalesOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.AcCurrencyID.Length).LessThanOrEqualTo(5).When(x => x.DocumentHeader.AcCurrencyID != null);

            // These fields are optional and only length-capped: the reference number allows 50
            // characters and each remark allows 100.
            RuleFor(a => a.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(a => a.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(a => a.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(a => a.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(a => a.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(a => a.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);

            RuleFor(a => a.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(a => a.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // The first address line allows 4086 characters, while lines two to four allow 100
            // each.
            RuleFor(a => a.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(a => a.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(a => a.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(a => a.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);

            RuleFor(a => a.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(a => a.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(a => a.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
            RuleFor(a => a.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(a => a.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null);
            });

            // Each element is validated separately, and failures are reported with the element's
            // index, such as DocumentDetails[2].AcStockID.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusSalesOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusSalesOrderMID != null);
                // Stock and unit IDs are not required here, only capped. The stock ID allows 40
                // characters and the unit ID allows 20.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }

    }


    public class CustomerSalesOrderSimple_GST_SGP
    {
 
        /// <summary>
        /// The empty list lets callers add detail lines without a null check. A deserializer may
        /// still replace it.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP()
        {
            this.DocumentDetails = new List<AcCusSalesOrderDSimple_GST_SGP>();
        }


        [DataMember]
        public AcCusSalesOrderMSimple_GST_SGP DocumentHeader { get; set; }


        [DataMember]
        public List<AcCusSalesOrderDSimple_GST_SGP> DocumentDetails { get; set; }

    }


    public class CustomerSalesOrderSimple_GST_SGP_Currency
    {

        /// <summary>
        /// As in the GST container above, detail lines start as an empty list.
        /// </summary>
        public CustomerSalesOrderSimple_GST_SGP_Currency()
        {
            this.DocumentDetails = new List<AcCusSalesOrderDSimple_GST_SGP_Currency>();
        }

        [DataMember]
        public AcCusSalesOrderMSimple_GST_SGP_Currency DocumentHeader { get; set; }


        [DataMember]
        public List<AcCusSalesOrderDSimple_GST_SGP_Currency> DocumentDetails { get; set; }

    }

    /// <summary>
    /// With no rules declared, validating any instance reports it as valid.
    /// </summary>
    public class CustomerSalesOrderSimple_GST_SGP_Currency_Validator : AbstractValidator<CustomerSalesOrderSimple_GST_SGP_Currency>
    {
        public CustomerSalesOrderSimple_GST_SGP_Currency_Validator()
        {
           
        }

    }
}
