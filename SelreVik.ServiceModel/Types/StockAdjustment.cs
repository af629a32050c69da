/*
 * Defines the request body posted to six stock adjustment routes, made of one header and a list of
 * detail lines, along with two validators over it. The plain validator adds no rules, so any
 * instance passes it. The Add validator checks the header first and then every detail line,
 * capping text lengths at 20, 40 or 100 characters.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    [Route("/StockAdjustmentSimple/Add", "POST")]
    [Route("/StockAdjustmentSimple/Save", "POST")]
    [Route("/StockAdjustmentSimple/Save/Multiple", "POST")]
    [Route("/StockAdjustmentSimple/Save/By/AcStockAdjustmentMID", "POST")]
    [Route("/StockAdjustmentSimple/Confirm", "POST")]
    [Route("/StockAdjustmentSimple/Cancel", "POST")]
    public class StockAdjustmentSimple
    {
        /// <summary>
        /// Starts DocumentDetails as an empty list so a new instance never holds null there; the
        /// header stays null and is caught by the Add validator.
        /// </summary>
        public StockAdjustmentSimple()
        {
            this.DocumentDetails = new List<AcStockAdjustmentDSimple>();
        }
        [DataMember]
        public AcStockAdjustmentMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockAdjustmentDSimple> DocumentDetails { get; set; }
    }

    public class StockAdjustmentSimpleValidator : AbstractValidator<StockAdjustmentSimple>
    {
        public StockAdjustmentSimpleValidator()
        {

        }
    }

    public class StockAdjustmentSimple_Add_Validator : AbstractValidator<StockAdjustmentSimple>
    {
        public StockAdjustmentSimple_Add_Validator()
        {
            // NotNull reports a missing header once, and the When block keeps the rules below from
            // reading members of a null header.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockAdjustmentMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            
            // Each length rule reads Length, so its own When skips null strings: a null reference
            // number passes, while a 21-character one fails the 20 limit.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Runs once per line, and an empty list runs nothing, so a header-only document
            // passes. NotEmpty rejects a null, empty or whitespace-only ID, then the length rule
            // caps it at 20.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {
                DocumentDetails.RuleFor(x => x.AcStockAdjustmentMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcStockAdjustmentMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockAdjustmentMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
