/*
 * Defines the plain request shape for a supplier refund note and the FluentValidation rules used
 * when one is added. The shape is one header plus two lists, details and payment details. The add
 * validator first requires the header, then checks its required fields and maximum text lengths,
 * then checks each detail line's identifiers and price arithmetic. Payment details get no rules
 * from either validator.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.DataAnnotations;
using ServiceStack;

using System;
using System.Linq.Expressions;

using SelreVik.ServiceModel.Types.SupplierRefundNote;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierRefundNoteSimple
    {
        /// <summary>
        /// Both lists start empty, so a note built in code can be filled by Add without a null
        /// check.
        /// </summary>
        public SupplierRefundNoteSimple()
        {
            DocumentDetails = new List<AcSupRefundNoteDSimple>();
            DocumentPaymentDetails = new List<AcSupRefundNotePaySimple>();
        }

        [ApiMember(Description = "Supplier Refund Note Header - Primary Key: AcSupRefundNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcSupRefundNoteMSimple DocumentHeader { get; set; }

        [ApiMember(Description = "Supplier Refund Note Details - Primary Key: AcSupRefundNoteMID, ItemNo.", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupRefundNoteDSimple> DocumentDetails { get; set; }

        [ApiMember(Description = "Supplier Refund Note Payment Details - Primary Key: AcSupRefundNoteMID, ItemNo." +
            "Check out BillPaymentMethods service for list of available AcBillPaymentMethodID.", DataType = "DocumentPaymentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupRefundNotePaySimple> DocumentPaymentDetails { get; set; }
    }

    /// <summary>
    /// Holds no rules, so every note passes it.
    /// </summary>
    public class SupplierRefundNoteSimpleValidator : AbstractValidator<SupplierRefundNoteSimple>
    {
        public SupplierRefundNoteSimpleValidator()
        {
            //Empty
        }
    }

    public class SupplierRefundNoteSimple_Add_Validator : AbstractValidator<SupplierRefundNoteSimple>
    {
        public SupplierRefundNoteSimple_Add_Validator()
        {
            // The header rules below read header properties, so they sit inside a When block that
            // runs only once this check has found a header.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null as well as empty values.
            RuleFor(f => f.DocumentHeader.AcSupRefundNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierRefundNoteNumber).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentReason).NotEmpty();

            // Each length rule carries a null guard because reading Length on a missing string
            // would throw. A missing value is left to the NotEmpty rules above.
            RuleFor(f => f.DocumentHeader.AcSupRefundNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupRefundNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.SupplierRefundNoteNumber.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.SupplierRefundNoteNumber != null);
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentReason != null);

            // These optional fields have no NotEmpty rule, so a null value passes and only a
            // present value is capped.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentReason != null);
            });

            // Each detail line is checked on its own, so an error names the failing line.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupRefundNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupRefundNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupRefundNoteMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
                // The line total must equal quantity times unit price, rounded to two places with
                // halves rounded away from zero, less the discount. For example, quantity 3 at
                // 0.125 gives 0.375, which rounds to 0.38, so with no discount the total must be
                // 0.38.
                DocumentDetails.RuleFor(x => x.ItemTotalPrice).Equal(x => Math.Round(x.ItemQuantity * x.ItemUnitPrice, 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount);
            });
        }

    }

}
