/*
 * Validates a stock receive document before it is added. The header must be present and carry a
 * receive ID, location and date, and its optional text fields must stay within length limits. Each
 * detail line must carry the receive ID, and its IDs must also stay within length limits.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack.FluentValidation;
    using System.Runtime.CompilerServices;
    /// <summary>
    /// Rules for adding a stock receive document.
    /// </summary>
    public class StockReceiveSimple_Add_Validator : AbstractValidator<StockReceiveSimple>
    {
        /// <summary>
        /// All rules are registered once, here, and run on every validation call against the header
        /// and each detail line.
        /// </summary>
        public StockReceiveSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every header rule reads through DocumentHeader, so they are grouped under this
            // condition; a null header then fails only the NotNull rule above instead of throwing
            // while reading a member.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockReceiveMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // The When guard applies to the whole chain, so a null RefDocumentNo is skipped, not
            // failed: 20 characters passes, 21 fails.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.RefDocumentNo != null, ApplyConditionTo.AllValidators);

            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.DocumentRemark != null, ApplyConditionTo.AllValidators);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark1 != null, ApplyConditionTo.AllValidators);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark2 != null, ApplyConditionTo.AllValidators);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark3 != null, ApplyConditionTo.AllValidators);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark4 != null, ApplyConditionTo.AllValidators);
            });

            // Detail lines are checked whether or not the header is present. AcStockReceiveMID is
            // required on each line, but a null AcStockID or AcStockUOMID skips its length check
            // and passes.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                DocumentDetails.RuleFor(x => x.AcStockReceiveMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcStockReceiveMID.Length).LessThanOrEqualTo(20)
                    .When(x => x.AcStockReceiveMID != null, ApplyConditionTo.AllValidators);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40)
                    .When(x => x.AcStockID != null, ApplyConditionTo.AllValidators);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20)
                    .When(x => x.AcStockUOMID != null, ApplyConditionTo.AllValidators);
            });

        }
    }
}
