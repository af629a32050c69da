/*
 * Declares request validation and a data shape for customer receipt and refund documents. The add
 * validator checks a CustomerOtherReceiptSimple in three stages: header rules, per-line detail
 * rules, and a cross-list check that the item and payment totals agree. CustomerRefundNoteSimple
 * groups a refund header with its detail and payment lists, and its validator currently adds no
 * rules.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerOtherReceiptSimple_Add_Validator : AbstractValidator<CustomerOtherReceiptSimple>
    {
        public CustomerOtherReceiptSimple_Add_Validator()
        {

            RuleFor(f => f.DocumentHeader).NotNull();
            // Header field rules sit inside this guard so that a missing header yields only the
            // NotNull failure, rather than errors from reading members of a null header.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcCusReceiptMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // The When guard keeps .Length from being read on a null string. Empty or null values
            // are caught by NotEmpty above, or are allowed for optional fields such as
            // AcCustomerID.
            RuleFor(f => f.DocumentHeader.AcCusReceiptMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusReceiptMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);

            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);

            // This is validated against the whole object because it links two fields. A header
            // with AcCustomerID "C01" and no Payee passes, and so does one with only a Payee, but
            // a header with both empty fails.
            RuleFor(f => f).Must(f => !string.IsNullOrEmpty(f.DocumentHeader.AcCustomerID) || !string.IsNullOrEmpty(f.DocumentHeader.Payee))
                           .WithMessage("Either AcsutomerId or PayeeName must be provided.");
            });

            // Every element of DocumentDetails is checked on its own, so a failure is reported
            // against that element's position in the list.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusReceiptMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AccountNoItem).NotEmpty();
                DocumentDetails.RuleFor(x => x.ItemRemark1).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcCusReceiptMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusReceiptMID != null);

            });

            // This is a cross-list rule, so it runs on the root object instead of on a single
            // property.
            RuleFor(receipt => receipt)
            .Custom((receipt, context) =>
            {
                decimal totalItemAmount = receipt.DocumentDetails.Sum(detail => detail.ItemAmount);
                decimal totalCurrencyPaymentAmount = receipt.DocumentPaymentDetails.Sum(payment => payment.ItemCurrencyPaymentAmount);

                // The comparison is exact decimal equality. Details of 100 and 50 total 150, which
                // matches payments of 120 and 30. Payments totalling 140 add one failure under
                // "DocumentDetails". Two empty lists both sum to 0 and pass.
                if (totalItemAmount != totalCurrencyPaymentAmount)
                {
                    context.AddFailure("DocumentDetails", "The total of ItemAmount in DocumentDetails must match the total of ItemCurrencyPaymentAmount in DocumentPaymentDetails.");
                }
            });
        }
    }



    public class CustomerRefundNoteSimple
    {
        /// <summary>
        /// Both lists start empty rather than null, so a newly constructed instance can have lines
        /// added to it without a null check.
        /// </summary>
        public CustomerRefundNoteSimple()
        {
            this.DocumentDetails = new List<CustomerRefundNote.AcCusRefundNoteDSimple>();
            this.DocumentPaymentDetails = new List<CustomerRefundNote.AcCusRefundNotePaySimple>();
        }

        [ApiMember(
            Description = "Customer Refund Note Header - Primary Key: AcCusRefundNoteMID",
            DataType = "DocumentHeader",
            IsRequired = true)]
        [DataMember]
        public CustomerRefundNote.AcCusRefundNoteMSimple DocumentHeader { get; set; }

        [ApiMember(
            Description = "Customer Refund Note Details - Primary Key: AcCusRefundNoteMID, ItemNo.",
            DataType = "DocumentDetails",
            IsRequired = true)]
        [DataMember]
        public List<CustomerRefundNote.AcCusRefundNoteDSimple> DocumentDetails { get; set; }

        [ApiMember(
            Description = "Customer Refund Note Payment Details - Primary Key: AcCusRefundNoteMID, ItemNo." +
            "Check out BillPaymentMethods service for list of available AcBillPaymentMethodID.",
            DataType = "DocumentPaymentDetails",
            IsRequired = true)]
        [DataMember]
        public List<CustomerRefundNote.AcCusRefundNotePaySimple> DocumentPaymentDetails { get; set; }

    }

    // Validator class for CustomerRefundNoteSimple
    public class CustomerRefundNoteSimpleValidator : AbstractValidator<CustomerRefundNoteSimple>
    {
        /// <summary>
        /// No rules are registered, so any CustomerRefundNoteSimple passes this validator.
        /// </summary>
        public CustomerRefundNoteSimpleValidator()
        {
        }
    }
}
