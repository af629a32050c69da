/*
 * Checks a stock write-off add request with FluentValidation. The header must be present, and only
 * then are its key fields required and its optional text fields length-capped. Each detail line is
 * checked separately for a non-empty AcStockWriteOffMID and ID length limits. All rules are
 * registered once in the constructor and run whenever the validator is invoked.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class StockWriteOffSimple_Add_Validator : AbstractValidator<StockWriteOffSimple>
    {
        public StockWriteOffSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // This guard keeps the header member rules from dereferencing a null header, so a
            // missing header reports only the NotNull failure above.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockWriteOffMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Null optional fields skip the length check and pass, while set values are capped,
            // e.g. a 20-character RefDocumentNo passes and 21 fails.
            When(x => x.DocumentHeader.RefDocumentNo != null, () =>
            {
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

            // ChildRules applies the nested rules to each element of DocumentDetails on its own,
            // so each failure is reported against a specific line.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockWriteOffMID).NotEmpty();

                // NotEmpty above already flags a null or empty ID, and this guard only stops the
                // Length rule from dereferencing null.
                DocumentDetails.When(x => x.AcStockWriteOffMID != null, () =>
                {
                    DocumentDetails.RuleFor(x => x.AcStockWriteOffMID.Length).LessThanOrEqualTo(20);
                });
                // AcStockID allows up to 40 characters, while AcStockWriteOffMID and AcStockUOMID
                // allow 20.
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
