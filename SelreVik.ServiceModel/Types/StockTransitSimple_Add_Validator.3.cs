/*
 * Checks a StockTransitSimple before it is accepted. The checks are: the header must be present,
 * its required fields must be filled, its three locations must all differ, and its optional texts
 * have length limits. A serial number may not repeat across all detail lines, and each detail line
 * has its own field rules. Every rule that reads the header runs only when the header is non-null.
 */
using SelreVik.ServiceModel.Services;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack;
using ServiceStack.DataAnnotations;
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
            // Without this guard, the nested rules would dereference a null header; the NotNull
            // rule above reports that case instead.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockTransitMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationIDTo).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationIDTransit).NotEmpty();
            // Together with the next rule this forces From, To and Transit to be pairwise
            // distinct: From=A, To=B, Transit=A fails with the Transit/From message.
            RuleFor(f => f.DocumentHeader.AcLocationIDFrom).NotEmpty().NotEqual(f => f.DocumentHeader.AcLocationIDTo).WithMessage("AcLocationIDFrom and AcLocationIDTo cannot be the same.");
            RuleFor(f => f.DocumentHeader.AcLocationIDTransit)
            .NotEmpty().WithMessage("AcLocationIDTransit cannot be empty.")
            .NotEqual(f => f.DocumentHeader.AcLocationIDFrom).WithMessage("AcLocationIDTransit and AcLocationIDFrom cannot be the same.")
            .NotEqual(f => f.DocumentHeader.AcLocationIDTo).WithMessage("AcLocationIDTransit and AcLocationIDTo cannot be the same.");
            // A null reference number passes; a 21-character one fails the 20 limit.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);

            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });
            // Runs once over the whole list, so duplicates across different detail lines are
            // caught, not only within one line.
            RuleFor(x => x.DocumentDetails).Custom((details, context) =>
            {
                // A null or empty detail list adds no failure here.
                if (details != null && details.Any())
                {
                    // Check for duplicates in AcStockTransitDSerialSimple based on StockSerialNumber
                    var duplicateSerialNumbers = details
                        .Where(detail => detail.AcStockTransitDSerial != null)
                        .SelectMany(detail => detail.AcStockTransitDSerial)
                        .Select(serial => serial.StockSerialNumber)
                        .ToList()
                        .GroupBy(serial => serial)
                        .Where(group => group.Count() > 1)
                        .Select(group => group.Key)
                        .ToList();
                    if (duplicateSerialNumbers.Any())
                    {
                        var duplicates = string.Join(", ", duplicateSerialNumbers);
                        context.AddFailure("DocumentDetails", $"Duplicate stock serial numbers found: {duplicates}.");
                    }
                }
            });
            // These rules run per detail element, and failures are reported against that element.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockTransitMID).NotEmpty();
                // The length check only runs when the value is non-null; the NotEmpty rule above
                // already reports null or empty.
                DocumentDetails.RuleFor(x => x.AcStockTransitMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockTransitMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
