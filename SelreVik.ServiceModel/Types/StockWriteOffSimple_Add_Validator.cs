
/*
 * Validates a StockWriteOffSimple before it is added, with FluentValidation rules built once in
 * the constructor. The header must be present and carry a write-off ID, location and date, and its
 * optional text fields are length-capped only when set. Each detail line is checked on its own
 * through child rules, which require an ID and cap the lengths of its ID, stock and
 * unit-of-measure codes.
 */
using ServiceStack.FluentValidation;

using ServiceStack.Data;
using ServiceStack.DataAnnotations;


namespace SelreVik.ServiceModel.Types
{
    public class StockWriteOffSimple_Add_Validator : AbstractValidator<StockWriteOffSimple>
    {
        public StockWriteOffSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Header rules run only for a non-null header, because each one reads through
            // DocumentHeader and would otherwise hit a null reference. A missing header is
            // reported by the NotNull rule above instead.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockWriteOffMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            When(x => x.DocumentHeader.RefDocumentNo != null, () =>
            {
                // A null value means the field was not given and is allowed. A 21-character
                // reference fails and a 20-character one passes.
                RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20);
            });

            When(x => x.DocumentHeader.DocumentRemark != null, () =>
            {
                RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ExtraRemark1 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ExtraRemark2 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ExtraRemark3 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ExtraRemark4 != null, () =>
            {
                RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100);
            });
            });

            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockWriteOffMID).NotEmpty();

                // NotEmpty is a separate rule and does not stop this one from running, so this
                // guard keeps Length from being read on a null ID.
                DocumentDetails.When(x => x.AcStockWriteOffMID != null, () =>
                {
                    DocumentDetails.RuleFor(x => x.AcStockWriteOffMID.Length).LessThanOrEqualTo(20);
                });

                DocumentDetails.When(x => x.AcStockID != null, () =>
                {
                    DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40);
                });

                DocumentDetails.When(x => x.AcStockUOMID != null, () =>
                {
                    DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20);
                });
            });
        }
    }
}
