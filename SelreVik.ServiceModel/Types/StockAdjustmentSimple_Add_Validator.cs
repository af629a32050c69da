/*
 * Checks a StockAdjustmentSimple before it is added. The header must exist and carry its
 * identifier, location and date, and its optional text fields are capped in length. Each detail
 * line needs its identifier, and its identifier lengths are capped. The header rules sit inside a
 * When block, so a missing header yields only the NotNull failure and never a null dereference,
 * while the detail rules run whether or not a header exists.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack.FluentValidation;

    public class StockAdjustmentSimple_Add_Validator : AbstractValidator<StockAdjustmentSimple>
    {
        public StockAdjustmentSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Every rule in this block reads through DocumentHeader, so without this guard a null
            // header would throw instead of being reported.
            When(x => x.DocumentHeader != null, () =>
            {
            // Docno
            RuleFor(f => f.DocumentHeader.AcStockAdjustmentMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Field Maximum Length
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Field Data
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Docno
                DocumentDetails.RuleFor(x => x.AcStockAdjustmentMID).NotEmpty();
                // Field Maximum Length
                DocumentDetails.RuleFor(x => x.AcStockAdjustmentMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockAdjustmentMID != null);
                // Each Length rule carries its own null guard because reading Length on a null
                // string would throw; a 40-character stock id passes and a 41-character one fails.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
