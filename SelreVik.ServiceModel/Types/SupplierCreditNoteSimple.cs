/*
 * Defines the request shape for a supplier credit note in currency form, made of one header, a
 * list of detail lines and a list of knock-off lines, plus two FluentValidation validators for it.
 * The add validator requires a header, then checks the header's required fields and text lengths,
 * and checks the key and lengths on each detail line. The other validator declares no rules.
 * Neither validator has any rule for the knock-off list.
 */
using ServiceStack;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Linq;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.SupplierCreditNote;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    #region Add Validator
    public class SupplierCreditNoteSimple_Currency_Validator : AbstractValidator<SupplierCreditNoteSimple_Currency>
    {
        /// <summary>
        /// This constructor registers no rules, so Validate accepts any instance, including one
        /// with a null header.
        /// </summary>
        public SupplierCreditNoteSimple_Currency_Validator()
        {

        }
    }

    public class SupplierCreditNoteSimple_Add_Validator_Currency : AbstractValidator<SupplierCreditNoteSimple_Currency>
    {
        public SupplierCreditNoteSimple_Add_Validator_Currency()
        {

            // A null header is reported here. The When block below skips every header rule in that
            // case, because they all dereference DocumentHeader and would otherwise throw.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupCreditNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            // For a DateTime, NotEmpty fails on default(DateTime), so an omitted DocumentDate is
            // rejected.
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierCreditNoteNumber).NotEmpty();

            // Each length rule is guarded by a null check, because reading .Length on null would
            // throw. For example, a 21-character ID fails LessThanOrEqualTo(20). A null
            // RefDocumentNo or a null remark is accepted, since no NotEmpty rule covers those
            // fields.
            RuleFor(f => f.DocumentHeader.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupCreditNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Each element of DocumentDetails is validated with these child rules, and any failure
            // is reported against that element.
            RuleForEach( x => x.DocumentDetails ).ChildRules(DocumentDetails =>
            {
                // A detail line's AcSupCreditNoteMID is checked only for presence and length. It
                // is never compared with the header's value.
                DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcSupCreditNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupCreditNoteMID != null);
                // AcStockID allows up to 40 characters, while the other IDs allow 20. It may be
                // null, because it has no NotEmpty rule.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });

        }
    }
    #endregion

    public class SupplierCreditNoteSimple_Currency
    {
        #region Constructor

        public SupplierCreditNoteSimple_Currency()
        {
            // Only DocumentDetails is created here, so a new instance has an empty detail list,
            // while DocumentKnockOffDetails stays null until it is assigned or deserialized.
            DocumentDetails = new List<AcSupCreditNoteDSimple_Currency>();
        }

        #endregion

        [ApiMember(Description = "Supplier Credit Note Header - Primary Key: AcSupCreditNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcSupCreditNoteMSimple_Currency DocumentHeader { get; set; }

        [ApiMember(Description = "Supplier Credit Note Details - Primary Key: AcSupCreditNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupCreditNoteDSimple_Currency> DocumentDetails { get; set; }

        /// <summary>
        /// No rule in either validator looks at this list, so its entries reach the service without
        /// any checks.
        /// </summary>
        [ApiMember(Description = "Supplier Credit Note Knock-Off Details - Primary Key: AcSupCreditNoteMID, MatchType, MatchDocumentNo. Note: You may get the outstanding list from SupplierOutstandingDocumentListing service.", DataType = "DocumentKnockOffDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupCreditNoteAsSimple_Currency> DocumentKnockOffDetails { get; set; }
    }
}
