/*
 * Validates a supplier other payment before it is added, in three stages: header field rules,
 * per-detail rules and a cross-list balance check. The header rules sit inside a When block, so
 * they are skipped when the header is null and only the NotNull failure is reported. The detail
 * rules apply to each item of DocumentDetails. The final custom rule compares summed amounts
 * across both lists.
 */
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceInterface;
using SelreVik.ServiceInterface.Helper;
using ServiceStack;
using ServiceStack.FluentValidation;
using System.Resources;

namespace SelreVik.ServiceModel.Types
{
public class SupplierOtherPaymentSimple_Add_Validator : AbstractValidator<SupplierOtherPaymentSimple>
    {
        public SupplierOtherPaymentSimple_Add_Validator()
        {
            // NotNull reports a missing header, and the When block below then skips every header
            // rule, so none of them dereferences null.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupPaymentMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Each length rule reads .Length, so its own null guard keeps a missing value from
            // throwing an exception instead of passing.
            RuleFor(f => f.DocumentHeader.AcSupPaymentMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupPaymentMID != null);
            // Optional text fields are length-checked only when present, so null passes. The ID
            // and location lengths are likewise checked only when present; NotEmpty reports a missing value.
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);           
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null); 
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null); 
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null); 
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null); 
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null); 
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null); 
            // At least one of the supplier ID or the payee must be non-empty. A null supplier ID
            // with a payee set passes, while both null or empty fails.
            RuleFor(f => f).Must(f => !string.IsNullOrEmpty(f.DocumentHeader.AcSupplierID) || !string.IsNullOrEmpty(f.DocumentHeader.Payee))
            .WithMessage("Either AcsutomerId or PayeeName must be provided.");
            });

            // Each detail line is checked on its own, and an empty list yields no failures here.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupPaymentMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AccountNoItem).NotEmpty();    
                DocumentDetails.RuleFor(x => x.ItemRemark1).NotEmpty(); 
                 DocumentDetails.RuleFor(x => x.AcSupPaymentMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupPaymentMID != null); 

            });

  
            // Runs on the whole object even when earlier rules fail. For example, ItemAmount
            // values of 100 and 50 sum to 150; a single payment of 120 makes the totals differ, so
            // a failure is recorded under DocumentDetails.
            RuleFor(x => x).Custom((Payment, context) =>
            {
                decimal totalItemAmount = Payment.DocumentDetails.Sum(detail => detail.ItemAmount);
                decimal totalCurrencyPaymentAmount = Payment.DocumentPaymentDetails.Sum(payment => payment.ItemCurrencyPaymentAmount);

                if (totalItemAmount != totalCurrencyPaymentAmount)
                {
                    context.AddFailure(
                        "DocumentDetails",
                        "The total of ItemAmount in DocumentDetails must match the total of ItemCurrencyPaymentAmount in DocumentPaymentDetails."
                    );
                }
            });
        }
    }
}
