/*
 * Validates a new simple customer receipt with FluentValidation before it is added. Header rules
 * run only when a header is present. Each detail line is checked on its own. A whole-receipt rule
 * then requires the detail amounts and the payment amounts to add up to the same total.
 */
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using System.Linq;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerOtherReceiptSimple_Add_Validator : AbstractValidator<CustomerOtherReceiptSimple>
    {
        public CustomerOtherReceiptSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Wrapping the header rules in this condition stops them from reading members of a
            // null header. A missing header reports only the NotNull failure above.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcCusReceiptMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Length is read only when the string is non-null, which keeps these rules from
            // throwing. An empty string has length 0 and passes here, though NotEmpty above still
            // rejects it for the required IDs.
            RuleFor(f => f.DocumentHeader.AcCusReceiptMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusReceiptMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);

            // Runs against the whole object so it can look at two fields together. AcCustomerID ""
            // with Payee "X" passes; both null or empty fails.
            RuleFor(f => f)
                   .Must(f => !string.IsNullOrEmpty(f.DocumentHeader.AcCustomerID) || !string.IsNullOrEmpty(f.DocumentHeader.Payee))
                   .WithMessage("Either AcsutomerId or PayeeName must be provided.");
            });

            // Applies these rules to every element of DocumentDetails, and failures are reported
            // per element.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusReceiptMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AccountNoItem).NotEmpty();
                DocumentDetails.RuleFor(x => x.ItemRemark1).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusReceiptMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusReceiptMID != null);

            });

            RuleFor(x => x)
            .Custom((receipt, context) =>
            {
                // Decimal totals are compared exactly. Details of 100 and 50 give 150, so payments
                // must sum to exactly 150. A payment total of 149.99 adds a failure under
                // "DocumentDetails".
                decimal documentDetailsTotal = receipt.DocumentDetails.Sum(detail => detail.ItemAmount);
                decimal paymentDetailsTotal = receipt.DocumentPaymentDetails.Sum(payment => payment.ItemCurrencyPaymentAmount);

                if (documentDetailsTotal != paymentDetailsTotal)
                {
                    context.AddFailure("DocumentDetails", "The total of ItemAmount in DocumentDetails must match the total of ItemCurrencyPaymentAmount in DocumentPaymentDetails.");
                }
            });


        }

    }
}
