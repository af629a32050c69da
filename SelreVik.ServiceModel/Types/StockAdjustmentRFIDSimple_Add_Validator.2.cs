/*
 * Checks an RFID stock adjustment request with ServiceStack's FluentValidation. The header must be
 * present, and its rules run only when it is. Each detail line is then checked for field lengths,
 * unique RFID serial numbers, and a serial count equal to its item quantity.
 */
using System;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class StockAdjustmentRFIDSimple_Add_Validator : AbstractValidator<StockAdjustmentRFIDPOSTSimple>
    {
        public StockAdjustmentRFIDSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // This guard keeps the header rules below from reading members of a null header; the
            // NotNull rule above reports a missing header instead.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcRFIDCyrivelStockAdjustmentMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Length checks are skipped for null strings, because reading Length on null would
            // throw. A null value passes, and a 21-character value fails.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            // The comparison ignores case, so "Available" or "NOT_AVAILABLE" passes even though
            // the message lists the values in upper case.
            RuleFor(f => f.DocumentHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID).NotEmpty()
            .Must(x => string.Equals(x, "new", StringComparison.OrdinalIgnoreCase) ||
                       string.Equals(x, "available", StringComparison.OrdinalIgnoreCase) ||
                       string.Equals(x, "not_available", StringComparison.OrdinalIgnoreCase))
            .WithMessage("RFID Status must be 'NEW', 'AVAILABLE', or 'NOT_AVAILABLE'.");
            });

            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
                // Distinct uses default string equality, so "A1" and "a1" count as different. For
                // example, ["A1","A1","B2"] gives 2 distinct against 3 total and fails.
                DocumentDetails.RuleFor(detail => detail.RFIDSerialNumbers)
                    .Must(serialNumbers => serialNumbers.Distinct().Count() == serialNumbers.Count)
                    .WithMessage("All RFID serial numbers must be unique.");
                // The rule targets the whole detail so it can compare two fields. Five serials
                // with an ItemQuantity of 4 fails.
                DocumentDetails.RuleFor(detail => detail)
                    .Must(detail => detail.RFIDSerialNumbers.Count == detail.ItemQuantity)
                    .WithMessage(detail => $"The count of RFID serial numbers must be equal to the ItemQuantity, which is {detail.ItemQuantity}.");
            });
        }
    }
}
