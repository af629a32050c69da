/*
 * Validates a StockTransitSimple before it is added. The header must be present with its key
 * fields filled, and the from, to and transit locations must all differ from one another. Several
 * text fields have length limits, and a stock serial number may not repeat anywhere across the
 * detail lines. Header rules sit inside a When block so that a missing header gives one NotNull
 * failure and no header member is read.
 */
using ServiceStack.FluentValidation;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace SelreVik.ServiceModel.Types
{
    public class StockTransitSimple_Add_Validator : AbstractValidator<StockTransitSimple>
    {
        public StockTransitSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockTransitMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationIDTo).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationIDTransit).NotEmpty();

            // Rule to check AcLocationIDTo is not equal to AcLocationIDFrom
            RuleFor(f => f.DocumentHeader.AcLocationIDFrom)
                .NotEmpty()
                .NotEqual(f => f.DocumentHeader.AcLocationIDTo)
                .WithMessage("AcLocationIDFrom and AcLocationIDTo cannot be the same.");

            // Each WithMessage applies only to the check just before it, so every NotEqual reports
            // which pair of locations clashed.
            RuleFor(f => f.DocumentHeader.AcLocationIDTransit)
                .NotEmpty()
                .WithMessage("AcLocationIDTransit cannot be empty.")
                .NotEqual(f => f.DocumentHeader.AcLocationIDFrom)
                .WithMessage("AcLocationIDTransit and AcLocationIDFrom cannot be the same.")
                .NotEqual(f => f.DocumentHeader.AcLocationIDTo)
                .WithMessage("AcLocationIDTransit and AcLocationIDTo cannot be the same.");

            // The length rules read Length only when the string is non-null, so null passes and no
            // exception is thrown; a 21-character RefDocumentNo fails the limit of 20.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Serial numbers are pooled from all detail lines, so a repeat across two lines is
            // caught. For example, serials A and B on one line and B on another give "Duplicate
            // stock serial numbers found: B." Lines whose AcStockTransitDSerial is null are
            // skipped.
            RuleFor(x => x.DocumentDetails).Custom((details, context) =>
            {
                if (details != null && details.Any())
                {
                    var duplicateSerialNumbers = details
                        .Where(detail => detail.AcStockTransitDSerial != null)
                        .SelectMany(detail => detail.AcStockTransitDSerial)
                        .Select(serial => serial.StockSerialNumber)
                        .GroupBy(serial => serial)
                        .Where(group => group.Count() > 1)
                        .Select(group => group.Key)
                        .ToList();

                    if (duplicateSerialNumbers.Any())
                    {
                        var duplicateSerials = string.Join(", ", duplicateSerialNumbers);
                        // The failure is recorded against DocumentDetails as a whole, not against
                        // a single line.
                        context.AddFailure("DocumentDetails", $"Duplicate stock serial numbers found: {duplicateSerials}.");
                    }
                }
            });

            // Each detail line is checked on its own, and the property paths in its failures
            // include the line's index.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockTransitMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcStockTransitMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockTransitMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
