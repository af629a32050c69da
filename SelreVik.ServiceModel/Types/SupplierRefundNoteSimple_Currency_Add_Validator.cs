/*
 * Validates a request that adds a supplier refund note with currency, using FluentValidation. The
 * header must exist, and its field checks run only inside a guard, so a missing header is reported
 * once and never dereferenced. Required header fields are checked for presence, and text fields
 * get length limits when they are not null. Each detail line is checked for its own fields and for
 * a line-total calculation.
 */
using System;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.SupplierRefundNote;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierRefundNoteSimple_Currency_Add_Validator : AbstractValidator<SupplierRefundNoteSimple_Currency>
    {
        public SupplierRefundNoteSimple_Currency_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // These nested rules read properties through DocumentHeader, so they run only when it
            // is not null; otherwise the NotNull rule above reports the missing header instead.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null values, empty or whitespace-only strings, and a property's
            // default value, so a date left at its default also fails.
            RuleFor(f => f.DocumentHeader.AcSupRefundNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierRefundNoteNumber).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentReason).NotEmpty();

            // Required text fields are length-checked only when present; a null field is reported
            // by the NotEmpty rules above.
            When(f => f.DocumentHeader.AcSupRefundNoteMID != null, () => { RuleFor(f => f.DocumentHeader.AcSupRefundNoteMID.Length).LessThanOrEqualTo(20); });
            When(f => f.DocumentHeader.AcSupplierID != null, () => { RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20); });
            When(f => f.DocumentHeader.AcLocationID != null, () => { RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20); });
            When(f => f.DocumentHeader.SupplierRefundNoteNumber != null, () => { RuleFor(f => f.DocumentHeader.SupplierRefundNoteNumber.Length).LessThanOrEqualTo(20); });
            When(f => f.DocumentHeader.AcSupInvoiceMID != null, () => { RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20); });
            When(f => f.DocumentHeader.DocumentReason != null, () => { RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100); });
            // RefDocumentNo and the remark fields below have no NotEmpty rule, so null is accepted
            // and only supplied values are held to their limits.
            When(f => f.DocumentHeader.RefDocumentNo != null, () => { RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50); });
            When(f => f.DocumentHeader.DocumentRemark != null, () => { RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100); });
            When(f => f.DocumentHeader.ExtraRemark1 != null, () => { RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100); });
            When(f => f.DocumentHeader.ExtraRemark2 != null, () => { RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100); });
            When(f => f.DocumentHeader.ExtraRemark3 != null, () => { RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100); });
            When(f => f.DocumentHeader.ExtraRemark4 != null, () => { RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100); });
            When(f => f.DocumentHeader.DocumentReason != null, () => { RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100); });
            });

            // Each element of DocumentDetails is validated separately with these child rules, so
            // one bad line produces errors for that element alone.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Only the refund-note link is required on a line; the stock and unit fields are
                // length-checked when given.
                DocumentDetails.RuleFor(x => x.AcSupRefundNoteMID).NotEmpty();
                DocumentDetails.When(x => x.AcSupRefundNoteMID != null, () => { DocumentDetails.RuleFor(x => x.AcSupRefundNoteMID.Length).LessThanOrEqualTo(20); });
                DocumentDetails.When(x => x.AcStockID != null, () => { DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40); });
                DocumentDetails.When(x => x.AcStockUOMID != null, () => { DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20); });
                // The quantity times the unit price is rounded to two places before the discount
                // is subtracted, and ItemTotalPrice must match exactly. For example, quantity 3 at
                // 1.335 gives 4.005, which rounds away from zero to 4.01; less a discount of 0.50,
                // the total must be 3.51. Banker's rounding would give 4.00 and so 3.50.
                DocumentDetails.RuleFor(x => Math.Round(x.ItemQuantity * x.ItemUnitPrice, 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount).Equal(x => x.ItemTotalPrice);
            });
        }
    }
}
