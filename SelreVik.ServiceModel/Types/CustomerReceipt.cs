/*
 * Defines the payload for adding a customer receipt and the FluentValidation rules that check it.
 * The payload has a header, a list of knock-off detail lines, and a list of payment lines. The add
 * validator requires the header and its key fields and caps string lengths. It also checks each
 * detail line. The payment lines get no rules here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.Validation;
using ServiceStack.NativeTypes.VbNet;


namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The header is left null until a caller sets it, so a new instance fails the add validator's
    /// NotNull rule on DocumentHeader.
    /// </summary>
    public class CustomerReceiptSimple
    {
        /// <summary>
        /// Both lists start empty, so a fresh instance can be filled by Add calls without a null
        /// check.
        /// </summary>
        public CustomerReceiptSimple()
        {
            DocumentDetails = new List<AcCusReceiptDSimple>();
            DocumentPaymentDetails = new List<AcCusReceiptPaySimple>();
        }

        [DataMember]
        [ApiMember(DataType = "DocumentHeader", IsRequired = true, Description = "Customer Receipt Header - Primary Key: AcCusReceiptMID")]
        public AcCusReceiptMSimple DocumentHeader { get; set; }

        [DataMember]
        [ApiMember(DataType = "DocumentDetails", IsRequired = true, Description = "Customer Receipt Knock-Off Details - Primary Key: AcCusReceiptMID, ItemNo, MatchType, MatchDocumentNo. Note: You may get the outstanding list from CustomerOutstandingDocumentListing service.")]
        public List<AcCusReceiptDSimple> DocumentDetails { get; set; }

        [DataMember]
        [ApiMember(DataType = "DocumentKnockOffDetails", IsRequired = true, Description = "Customer Receipt Payment Details - Primary Key: AcCusReceiptMID, ItemNo, AcBillPaymentMethodID.")]
        public List<AcCusReceiptPaySimple> DocumentPaymentDetails { get; set; }
    }

    /// <summary>
    /// Declares no rules, so any instance passes it.
    /// </summary>
    public class CustomerReceiptSimpleValidator : AbstractValidator<CustomerReceiptSimple>
    {
        public CustomerReceiptSimpleValidator()
        {
        }
    }

    public class CustomerReceiptSimple_Add_Validator : AbstractValidator<CustomerReceiptSimple>
    {
        /// <summary>
        /// Rules run when a receipt is added: header presence, header key fields, text lengths, and
        /// per-line checks on DocumentDetails.
        /// </summary>
        public CustomerReceiptSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();

            // The header rules below read DocumentHeader members, so they run only when a header
            // is present; a null header is reported once by the rule above.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcCusReceiptMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Each length rule is guarded by a null check because reading Length on a null string
            // would throw. For example, a 21-character AcCustomerID fails, while 20 characters
            // pass.
            RuleFor(f => f.DocumentHeader.AcCusReceiptMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusReceiptMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);

            // Optional text fields are not required, only capped: 50 characters for RefDocumentNo
            // and 100 for each remark.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Each entry in DocumentDetails is validated on its own, and errors are reported per
            // entry.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusReceiptMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusReceiptMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusReceiptMID != null);
                // MatchType and MatchDocumentNo may be empty; only their length is capped at 20.
                DocumentDetails.RuleFor(x => x.MatchType.Length).LessThanOrEqualTo(20).When(x => x.MatchType != null);
                DocumentDetails.RuleFor(x => x.MatchDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.MatchDocumentNo != null);
            });
        }
    }

}
