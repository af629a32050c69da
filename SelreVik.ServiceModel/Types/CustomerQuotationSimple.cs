/*
 * Defines a quotation payload of one header and a list of detail lines, plus two FluentValidation
 * validators for it. The first validator has no rules, so every instance passes it. The add
 * validator requires a header, checks the required header fields, and caps string lengths,
 * applying each cap only when that field is non-null. It then applies per-line rules to every
 * detail entry. Length rules read the .Length property, so each one is guarded by When to skip
 * null strings instead of dereferencing them.
 */
using System.Runtime.Serialization;
using ServiceStack;
using System.Collections.Generic;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerQuotationSimple
    {

        public CustomerQuotationSimple()
        {
            // Starts with an empty list so callers can add lines without a null check, though the
            // public setter can still assign null.
            DocumentDetails = new List<AcCusQuotationDSimple>();
        }

        [DataMember]
        public AcCusQuotationMSimple DocumentHeader{ get; set;}
        [DataMember]
        public List<AcCusQuotationDSimple> DocumentDetails { get; set; }


    }

    public class CustomerQuotationSimpleValidator : AbstractValidator<CustomerQuotationSimple>
    {
        /// <summary>
        /// With no rules, this validator accepts any instance, including one with a null header or
        /// details.
        /// </summary>
        public CustomerQuotationSimpleValidator()
        {
        }
    }


    public class CustomerQuotationSimple_Add_Validator : AbstractValidator<CustomerQuotationSimple>
    {
        public CustomerQuotationSimple_Add_Validator()
        {

            // The surrounding When keeps the nested rules from reading properties of a null
            // header, which would throw NullReferenceException. A missing header is reported once,
            // by this NotNull rule.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // Only the five header fields here are required, and all other header text fields may
            // be null.
            RuleFor(f => f.DocumentHeader.AcCusQuotationMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // NotEmpty fails on null or on the default value of the property's type, so an unset
            // date is rejected.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();

            // An empty string has Length 0 and passes this cap but fails NotEmpty above. A
            // 21-character ID fails while 20 passes. A null ID skips this rule and is reported
            // only by NotEmpty.
            RuleFor(f => f.DocumentHeader.AcCusQuotationMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusQuotationMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);

            // These fields are optional: null passes, and a non-null value must fit its cap of 50
            // or 100 characters.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.DocumentValidityTerm.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentValidityTerm != null);
            RuleFor(f => f.DocumentHeader.DocumentDeliveryTerm.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentDeliveryTerm != null);
            RuleFor(f => f.DocumentHeader.DocumentYourReference.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentYourReference != null);
            RuleFor(f => f.DocumentHeader.DocumentCC.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentCC != null);
            RuleFor(f => f.DocumentHeader.DocumentPaymentTerm.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentPaymentTerm != null);
            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // ShipToAddress1 alone allows up to 4086 characters, while the other address lines
            // stop at 100.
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


            // Child rules run on each element of the list, and an empty list passes, so a
            // quotation with no lines still validates.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {

                // Each line must carry a quotation ID, but nothing here checks that it matches the
                // header's AcCusQuotationMID.
                DocumentDetails.RuleFor(x => x.AcCusQuotationMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusQuotationMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusQuotationMID != null);
                // Stock and unit IDs may be null; when present they are limited to 40 and 20
                // characters respectively.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);

            });

        }
    }



}
