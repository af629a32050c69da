/*
 * Defines a stock issue document as one header and a list of detail lines, with one validator that
 * adds no rules and an Add validator keyed on AcStockIssueMID. Header rules run only when the
 * header is present. Detail rules run per line, so an empty list leaves only the header checked.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class StockIssueSimple
    {
        /// <summary>
        /// The empty list makes DocumentDetails start non-null; DocumentHeader starts null and
        /// fails the Add validator's NotNull rule.
        /// </summary>
        public StockIssueSimple()
        {
            this.DocumentDetails = new List<AcStockIssueDSimple>();
        }
        
        [DataMember]
        public AcStockIssueMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockIssueDSimple> DocumentDetails { get; set; }

    }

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
            When(x => x.DocumentHeader != null, () =>
            {
            // Same header rules as stock adjustments plus a required AcStockIssueTypeID.
            RuleFor(f => f.DocumentHeader.AcStockIssueMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // NotEmpty fails on null, on empty or whitespace strings and on a value type's
            // default, so an unset issue type is rejected.
            RuleFor(f => f.DocumentHeader.AcStockIssueTypeID).NotEmpty();

            // These rules fire only for non-null strings, since reading Length on null would
            // throw; for example, a 101-character DocumentRemark fails the 100 limit.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                // AcStockIssueMID is checked twice: NotEmpty rejects null or blank, and the cap of
                // 20 applies only when it is non-null. AcStockID and AcStockUOMID may be null but
                // are capped at 40 and 20.
                DocumentDetails.RuleFor(x => x.AcStockIssueMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcStockIssueMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockIssueMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }

    }


}
