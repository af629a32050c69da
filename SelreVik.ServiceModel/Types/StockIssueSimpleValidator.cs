/*
 * Holds two validators for StockIssueSimple. The first declares no rules, so it reports no
 * failures for any instance. The second is used when adding: it requires a header with identifier,
 * location, date and issue type, caps the lengths of the header text fields, and checks each
 * detail line's identifier and identifier lengths.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack.FluentValidation;

    public class StockIssueSimpleValidator : AbstractValidator<StockIssueSimple>
    {
        public StockIssueSimpleValidator()
        {

        }
    }

    public class StockIssueSimple_Add_Validator : AbstractValidator<StockIssueSimple>
    {
        public StockIssueSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // The header rules dereference DocumentHeader, so they run only once it is known to be
            // non-null; a missing header then produces just the NotNull error from the line above.
            When(x => x.DocumentHeader != null, () =>
            {
            // Required
            RuleFor(f => f.DocumentHeader.AcStockIssueMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Unlike the adjustment rules, an issue must also name its issue type.
            RuleFor(f => f.DocumentHeader.AcStockIssueTypeID).NotEmpty();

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
                DocumentDetails.RuleFor(x => x.AcStockIssueMID).NotEmpty();
                // Field Maximum Length
                DocumentDetails.RuleFor(x => x.AcStockIssueMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockIssueMID != null);
                // Stock ids may be up to 40 characters while the other ids stop at 20; each null
                // guard keeps a missing value from throwing on Length.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
