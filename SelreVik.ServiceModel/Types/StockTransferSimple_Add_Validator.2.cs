/*
 * Checks a StockTransferSimple with FluentValidation rules built once in the constructor. The
 * header must be present, and its rules run only when it is. A custom rule looks for stock serial
 * numbers that repeat across all detail lines. Per-line rules then check each detail's required ID
 * and field lengths. The rules share no state, and each reports its failures on its own.
 */
using System;
using System.Linq;
using ServiceStack.FluentValidation;


namespace SelreVik.ServiceModel.Types
{
    public class StockTransferSimple_Add_Validator : AbstractValidator<StockTransferSimple>
    {
        public StockTransferSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // The guard keeps the nested header rules from dereferencing a null header; a missing
            // header yields only the NotNull failure above.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockTransferMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationIDFrom).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationIDTo).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Rejects a transfer whose source and destination locations are the same value, e.g.
            // both "WH1".
            RuleFor(f => f.DocumentHeader.AcLocationIDFrom).NotEqual(f => f.DocumentHeader.AcLocationIDTo);

            // Each length rule is guarded by a null check because reading Length on a null string
            // would throw; a 21-character reference fails, while 20 passes.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Validator for DocumentDetails list
            RuleFor(x => x.DocumentDetails).Custom((details, context) =>
            {
                // A null or empty detail list adds no duplicate failure here.
                if (details != null && details.Any())
                {
                    // Serials are flattened across every detail line, so the same number on two
                    // different lines counts as a duplicate: serials A, B, A give one group A with
                    // count 2, which is reported as "A".
                    var duplicateSerials = details
                        .Where(detail => detail.AcStockTransferDSerial != null) // Ensure serials exist
                        .SelectMany(detail => detail.AcStockTransferDSerial) // Flatten the list of serials
                        .Select(serial => serial.StockSerialNumber)          // Extract serial numbers
                        .ToList()
                        .GroupBy(serial => serial)              // Group by serial number
                        .Where(group => group.Count() > 1)      // Find duplicates
                        .Select(group => group.Key)             // Extract the duplicate serial numbers
                        .ToList();

                    if (duplicateSerials.Any())
                    {
                        var duplicates = string.Join(", ", duplicateSerials);
                        // All duplicates go into a single failure against DocumentDetails rather
                        // than one failure per serial.
                        context.AddFailure("DocumentDetails", $"Duplicate stock serial numbers found: {duplicates}.");
                    }
                }
            });


            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockTransferMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcStockTransferMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockTransferMID != null);
                // AcStockID and AcStockUOMID have no NotEmpty rule, so null values pass and only
                // their length is limited.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
