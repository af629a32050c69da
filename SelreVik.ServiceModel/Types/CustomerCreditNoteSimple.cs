/*
 * Holds a customer credit note request made of one header, a list of detail lines and a list of
 * knock-off lines, and defines two validators for it. The empty validator lets any instance pass.
 * The Add validator requires the header, checks its required fields and string length caps, and
 * then checks each detail line on its own. Knock-off lines get no rules here.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerCreditNoteSimple
    {
        /// <summary>
        /// Only DocumentDetails starts as an empty list, so callers can add lines without a null
        /// check; DocumentHeader and DocumentKnockOffDetails stay null until assigned.
        /// </summary>
        public CustomerCreditNoteSimple()
        {
            DocumentDetails = new List<AcCusCreditNoteDSimple>();
        }

        /// <summary>
        /// The ApiMember attributes describe the fields in ServiceStack's API metadata; the Add
        /// validator is what rejects a missing header.
        /// </summary>
        [ApiMember(DataType = "DocumentHeader", Description = "Customer Credit Note Header - Primary Key: AcCusCreditNoteMID", IsRequired = true)]
        [DataMember]
        public AcCusCreditNoteMSimple DocumentHeader { get; set; }

        [ApiMember(DataType = "DocumentDetails", Description = "Customer Credit Note Details - Primary Key: AcCusCreditNoteMID, ItemNo", IsRequired = true)]
        [DataMember]
        public List<AcCusCreditNoteDSimple> DocumentDetails { get; set; }

        /// <summary>
        /// No validator in this file checks these lines, and nothing here ties them to the header's
        /// AcCusCreditNoteMID.
        /// </summary>
        [ApiMember(DataType = "DocumentKnockOffDetails", Description = "Customer Credit Note Knock-Off Details - Primary Key: AcCusCreditNoteMID, MatchType, MatchDocumentNo. Note: You may get the outstanding list from CustomerOutstandingDocumentListing service.", IsRequired = true)]
        [DataMember]
        public List<AcCusCreditNoteAsSimple> DocumentKnockOffDetails { get; set; }
    }

    public class CustomerCreditNoteSimpleValidator : AbstractValidator<CustomerCreditNoteSimple>
    {
        /// <summary>
        /// No rules are registered, so validation with this class always succeeds.
        /// </summary>
        public CustomerCreditNoteSimpleValidator()
        {
        }
    }

    public class CustomerCreditNoteSimple_Add_Validator : AbstractValidator<CustomerCreditNoteSimple>
    {
        public CustomerCreditNoteSimple_Add_Validator()
        {
            // The header null check sits outside the When block so that a missing header still
            // produces an error. The nested rules below are skipped in that case, which stops them
            // dereferencing a null header.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null and empty strings, so these four header fields are mandatory.
            RuleFor(f => f.DocumentHeader.AcCusCreditNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Each length cap is guarded by a non-null check, because reading Length on a null
            // string would throw; an absent optional field passes. For example, a 21-character
            // AcCusCreditNoteMID fails the cap of 20.
            RuleFor(f => f.DocumentHeader.AcCusCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusCreditNoteMID != null);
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

            // Each detail line is validated as a child object, and its errors are reported against
            // that line.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // The detail's AcCusCreditNoteMID must be present but is not compared with the
                // header's value.
                DocumentDetails.RuleFor(x => x.AcCusCreditNoteMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusCreditNoteMID != null);
                // Stock and unit-of-measure IDs are optional on a line and are only length-checked
                // when given.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
