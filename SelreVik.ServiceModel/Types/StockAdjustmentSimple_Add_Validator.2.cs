/*
 * Validates a StockAdjustmentSimple before it is added. The header must exist and must carry an
 * adjustment master ID, a location ID and a document date, and its optional text fields have
 * length caps. Each detail row needs a master ID and has caps on its ID lengths. Header rules run
 * only inside the non-null guard, so a missing header reports a single NotNull failure.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack;
    using ServiceStack.FluentValidation;


    public class StockAdjustmentSimple_Add_Validator : AbstractValidator<StockAdjustmentSimple>
    {
        public StockAdjustmentSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockAdjustmentMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Null strings skip the cap, since reading Length on null would throw; a 21-character
            // reference fails and a 20-character one passes.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });
            // Detail rows are checked outside the header guard, so their failures are still
            // reported when the header is null.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockAdjustmentMID).NotEmpty();
                // Only non-null IDs are length-checked here, because NotEmpty above already flags
                // a null one.
                DocumentDetails.RuleFor(x => x.AcStockAdjustmentMID.Length).LessThanOrEqualTo(20)
                    .When(x => x.AcStockAdjustmentMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40)
                    .When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20)
                    .When(x => x.AcStockUOMID != null);
            });
        }
    }
}
