/*
 * Checks a SupplierOtherPaymentSimple with FluentValidation. The header must exist and carry its
 * key, location and date, and its strings are length-capped. A supplier or payee must be named,
 * every detail line needs its key, account and first remark, and both lists must total the same
 * amount. Header rules are guarded by When on a non-null header, so a missing header gives only
 * the NotNull failure instead of a null dereference.
 */
using ServiceStack.FluentValidation;
using System.Linq;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierOtherPaymentSimple_Add_Validator : AbstractValidator<SupplierOtherPaymentSimple>
    {
        public SupplierOtherPaymentSimple_Add_Validator()
        {
            // Validate DocumentHeader fields
            RuleFor(f => f.DocumentHeader).NotNull();
            // For strings, NotEmpty rejects null, empty and whitespace-only values.
            RuleFor(f => f.DocumentHeader.AcSupPaymentMID).NotEmpty().When(x => x.DocumentHeader != null);
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty().When(x => x.DocumentHeader != null);
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty().When(x => x.DocumentHeader != null);

            // Length constraints for DocumentHeader fields
            RuleFor(f => f.DocumentHeader.AcSupPaymentMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader != null && x.DocumentHeader.AcSupPaymentMID != null);
            // AcSupplierID is only length-checked here, not required. The whole-object rule that
            // follows passes when the header is null, leaving that case to NotNull, or when
            // AcSupplierID or Payee is non-empty, so a null AcSupplierID with Payee set is
            // accepted.
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader != null && x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader != null && x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader != null && x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader != null && x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader != null && x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader != null && x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader != null && x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader != null && x.DocumentHeader.ExtraRemark4 != null);

            // Validate that either AcSupplierID or Payee must be provided
            RuleFor(f => f)
                .Must(f => f.DocumentHeader == null || !string.IsNullOrEmpty(f.DocumentHeader.AcSupplierID) || !string.IsNullOrEmpty(f.DocumentHeader.Payee))
                .WithMessage("Either AcsutomerId or PayeeName must be provided.");

            // Validate each item in DocumentDetails
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupPaymentMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AccountNoItem).NotEmpty();
                DocumentDetails.RuleFor(x => x.ItemRemark1).NotEmpty();
                // Each detail line's key is capped at 20 characters, the same limit as the header
                // key.
                DocumentDetails.RuleFor(x => x.AcSupPaymentMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupPaymentMID != null);
            });

            // Validate DocumentDetails and DocumentPaymentDetails ItemAmount match
            RuleFor(x => x).Custom((Payment, context) =>
            {
                // With both lists empty the totals are 0 and 0, so the check passes. Details of
                // 100 and 50 give 150, and that passes only if the payment amounts also total
                // exactly 150, because the decimal comparison has no tolerance.
                decimal totalItemAmount = Payment.DocumentDetails.Sum(detail => detail.ItemAmount);
                decimal totalPaymentAmount = Payment.DocumentPaymentDetails.Sum(payment => payment.ItemCurrencyPaymentAmount);

                if (totalItemAmount != totalPaymentAmount)
                {
                    // The failure is recorded under the DocumentDetails property name even though
                    // it concerns both lists.
                    context.AddFailure("DocumentDetails", "The total of ItemAmount in DocumentDetails must match the total of ItemCurrencyPaymentAmount in DocumentPaymentDetails.");
                }
            });
        }
    }
}
