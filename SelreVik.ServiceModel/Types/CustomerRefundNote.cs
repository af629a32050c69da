/*
 * Declares the request shape for a simple customer refund note, made of a header, detail lines and
 * payment lines, together with a validator for it. The validator declares no rules, so every
 * instance passes validation.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerRefundNoteSimple
    {
        /// <summary>
        /// Starts both lists empty, so a freshly built note has non-null collections even before
        /// any lines are added.
        /// </summary>
        public CustomerRefundNoteSimple()
        {
            DocumentDetails = new List<CustomerRefundNote.AcCusRefundNoteDSimple>();
            DocumentPaymentDetails = new List<CustomerRefundNote.AcCusRefundNotePaySimple>();
        }

        /// <summary>
        /// IsRequired and Description only annotate the API metadata. They enforce nothing at
        /// runtime, and the validator below adds no check either.
        /// </summary>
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

    /// <summary>
    /// Has an empty constructor, so no rules are registered and validation of any
    /// CustomerRefundNoteSimple succeeds.
    /// </summary>
    public class CustomerRefundNoteSimpleValidator : AbstractValidator<CustomerRefundNoteSimple>
    {
        public CustomerRefundNoteSimpleValidator()
        {
        }
    }


}
