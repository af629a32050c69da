/*
 * Defines the stock take document as a header plus a list of detail lines, with two validators for
 * it. StockTakeSimple_Add_Validator requires the header, its stock take ID, location and date, and
 * caps its text fields. It also requires the stock take ID on every detail line and caps the IDs'
 * lengths. StockTakeSimpleValidator registers no rules, so any instance passes it.
 */
namespace SelreVik.ServiceModel.Types
{
    using ServiceStack.FluentValidation;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.CompilerServices;

    

    public class StockTakeSimple 
    {
        [DataMember]
        public AcStockTakeMSimple DocumentHeader { get; set; }
        [DataMember]
        public List<AcStockTakeDSimple> DocumentDetails { get; set; }

        /// <summary>
        /// Starting with an empty list means a new document has zero detail lines rather than a
        /// null collection, and callers can add lines without creating the list first.
        /// </summary>
        public StockTakeSimple()
        {
			DocumentDetails = new List<AcStockTakeDSimple>();
        }
    }
    public class StockTakeSimpleValidator : AbstractValidator<StockTakeSimple>
    {
        public StockTakeSimpleValidator()
		{
        }
    }

    /// <summary>
    /// The rules mirror the stock receive add rules, keyed on AcStockTakeMID instead.
    /// </summary>
    public class StockTakeSimple_Add_Validator : AbstractValidator<StockTakeSimple>
    {
        public StockTakeSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Header member rules are wrapped here so that a missing header produces just the
            // NotNull failure above rather than an exception from reading through null.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockTakeMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Because the condition covers all validators in the chain, a null value passes and a
            // non-null one must be at most 20 characters; the remark fields below allow up to 100.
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

            // This runs independently of the header condition, so detail lines are still checked
            // when the header is missing. Only the ID is required; null stock or unit IDs skip
            // their length checks.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                DocumentDetails.RuleFor(x => x.AcStockTakeMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcStockTakeMID.Length).LessThanOrEqualTo(20)
                    .When(x => x.AcStockTakeMID != null, ApplyConditionTo.AllValidators);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40)
                    .When(x => x.AcStockID != null, ApplyConditionTo.AllValidators);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20)
                    .When(x => x.AcStockUOMID != null, ApplyConditionTo.AllValidators);
            });

        }
    }
}
