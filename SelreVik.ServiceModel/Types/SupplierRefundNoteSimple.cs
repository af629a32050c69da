/*
 * Defines the request shape for a supplier refund note (one header, a list of detail lines and a
 * list of payment lines) and the FluentValidation validators that check it, plus a parallel
 * currency variant built from the _Currency row types. The add validator requires the header,
 * checks its required fields and length caps only when it is present, then checks each detail
 * line's ID, field lengths and line total. Payment lines are not checked by any shown rule.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using ServiceStack.Validation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierRefundNoteSimple
    {
        /// <summary>
        /// Both lists start empty so callers can add rows without null checks. The header stays
        /// null until set, and the add validator reports a missing header.
        /// </summary>
        public SupplierRefundNoteSimple()
        {
            this.DocumentDetails = new List<SupplierRefundNote.AcSupRefundNoteDSimple>();
            this.DocumentPaymentDetails = new List<SupplierRefundNote.AcSupRefundNotePaySimple>();
        }

        /// <summary>
        /// IsRequired here only marks the field in the API metadata. The NotNull rule in the add
        /// validator is what rejects a missing header.
        /// </summary>
        [ApiMember(Description = "Supplier Refund Note Header - Primary Key: AcSupRefundNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember()]
        public SupplierRefundNote.AcSupRefundNoteMSimple DocumentHeader { set; get; }

        [ApiMember(Description = "Supplier Refund Note Details - Primary Key: AcSupRefundNoteMID, ItemNo.", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember()]
        public List<SupplierRefundNote.AcSupRefundNoteDSimple> DocumentDetails { set; get; }

        [ApiMember(Description = "Supplier Refund Note Payment Details - Primary Key: AcSupRefundNoteMID, ItemNo."
            + "Check out BillPaymentMethods service for list of available AcBillPaymentMethodID.", DataType = "DocumentPaymentDetails", IsRequired = true)]
        [DataMember()]
        public List<SupplierRefundNote.AcSupRefundNotePaySimple> DocumentPaymentDetails { set; get; }
    }

    public class SupplierRefundNoteSimpleValidator : AbstractValidator<SupplierRefundNoteSimple>
    {
        public SupplierRefundNoteSimpleValidator()
        {
        }
    }

    public class SupplierRefundNoteSimple_Add_Validator : AbstractValidator<SupplierRefundNoteSimple>
    {
        public SupplierRefundNoteSimple_Add_Validator()
        {
            // The null check on the header is paired with the When block below. Each header rule
            // reads through DocumentHeader, so without the guard a null header would throw instead
            // of producing a validation error.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // Header rules for adding a note.
            RuleFor(f => f.DocumentHeader.AcSupRefundNoteMID).NotEmpty();
            // NotEmpty rejects null and, for strings, empty or whitespace-only values. A header
            // can therefore fail here and in the matching length rule at once.
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierRefundNoteNumber).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentReason).NotEmpty();

            // Length
            RuleFor(f => f.DocumentHeader.AcSupRefundNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupRefundNoteMID != null);
            // Like the optional fields below, these length rules skip null; the NotEmpty rules
            // above report missing values.
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.SupplierRefundNoteNumber.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.SupplierRefundNoteNumber != null);
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentReason != null);

            // These fields have no NotEmpty rule, so null or empty values pass. Only their length
            // is capped, and the null guard keeps the Length read from throwing.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            // Repeats the DocumentReason rule above, so an over-long reason is reported twice.
            RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentReason != null);
            });

            // Each detail row is validated on its own as a child object. Failures are reported
            // against that row's position in the list.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupRefundNoteMID).NotEmpty();

                // Length
                DocumentDetails.RuleFor(x => x.AcSupRefundNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupRefundNoteMID != null);
                // Stock and unit IDs may be absent; only their length is capped (40 and 20).
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);

                //Decimal
                DocumentDetails.RuleFor(x => Math.Round((x.ItemQuantity * x.ItemUnitPrice), 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount).Equal(x => x.ItemTotalPrice);
            });
        }
    }

    /// <summary>
    /// Currency counterpart of SupplierRefundNoteSimple, built from the _Currency row types. Its
    /// lists also start empty and its header starts null. Only the payment list carries API
    /// metadata.
    /// </summary>
    public class SupplierRefundNoteSimple_Currency
    {
        public SupplierRefundNoteSimple_Currency()
        {
            this.DocumentDetails = new List<SupplierRefundNote.AcSupRefundNoteDSimple_Currency>();
            this.DocumentPaymentDetails = new List<SupplierRefundNote.AcSupRefundNotePaySimple_Currency>();
        }

        [DataMember()]
        public SupplierRefundNote.AcSupRefundNoteMSimple_Currency DocumentHeader { set; get; }

        [DataMember()]
        public List<SupplierRefundNote.AcSupRefundNoteDSimple_Currency> DocumentDetails { set; get; }

        [ApiMember(Description = "Supplier Refund Note Payment Details - Primary Key: AcSupRefundNoteMID, ItemNo."
            + "Check out BillPaymentMethods service for list of available AcBillPaymentMethodID.", DataType = "DocumentPaymentDetails", IsRequired = true)]
        [DataMember()]
        public List<SupplierRefundNote.AcSupRefundNotePaySimple_Currency> DocumentPaymentDetails { set; get; }
    }

    public class SupplierRefundNoteSimple_Currency_Validator : AbstractValidator<SupplierRefundNoteSimple_Currency>
    {
        public SupplierRefundNoteSimple_Currency_Validator()
        {
        }
    }
}
