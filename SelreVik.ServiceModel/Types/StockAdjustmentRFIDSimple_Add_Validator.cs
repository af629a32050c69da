/*
 * Validates an RFID stock adjustment post: the header must exist and carry its key IDs, date,
 * length-bounded text fields and one of three status values. Each detail line must have
 * length-bounded IDs and distinct RFID serial numbers whose count matches its quantity. Header
 * rules run inside a guard, so they only apply once the header is known to be non-null.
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
            // Without this guard, the property paths below would dereference a null header and
            // throw instead of just reporting the NotNull failure.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcRFIDCyrivelStockAdjustmentMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            // Conditional rule for RefDocumentNo
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length)
                .LessThanOrEqualTo(20)
                .When(x => x.DocumentHeader.RefDocumentNo != null);

            // Conditional rule for DocumentRemark
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.DocumentRemark != null);

            // Conditional rule for ExtraRemark1
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark1 != null);

            // Conditional rule for ExtraRemark2
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark2 != null);

            // Conditional rule for ExtraRemark3
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark3 != null);

            // Conditional rule for ExtraRemark4
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length)
                .LessThanOrEqualTo(100)
                .When(x => x.DocumentHeader.ExtraRemark4 != null);
            // The comparison ignores case, so "New", "AVAILABLE" or "not_available" all pass,
            // while a null value fails both NotEmpty and Must.
            RuleFor(f => f.DocumentHeader.DefaultAcRFIDCyrivelStockAdjustmentTypeID)
                .NotEmpty()
                .Must(x => string.Equals(x, "new", StringComparison.OrdinalIgnoreCase) ||
                           string.Equals(x, "available", StringComparison.OrdinalIgnoreCase) ||
                           string.Equals(x, "not_available", StringComparison.OrdinalIgnoreCase))
                .WithMessage("RFID Status must be 'NEW', 'AVAILABLE', or 'NOT_AVAILABLE'.");
            });

            // Each detail line is checked on its own with the nested rules below.
            RuleForEach(x => x.DocumentDetails).ChildRules(
                   (DocumentDetails) =>
                   {
                       // A null ID skips the length check, so these rules only bound the length
                       // and do not require a value.
                       DocumentDetails.RuleFor(x => x.AcStockID.Length)
                           .LessThanOrEqualTo(40)
                           .When(x => x.AcStockID != null);

                       DocumentDetails.RuleFor(x => x.AcStockUOMID.Length)
                           .LessThanOrEqualTo(20)
                           .When(x => x.AcStockUOMID != null);

                       // Duplicates shrink the Distinct count: serials A, B, A give 2 distinct
                       // values against 3 entries, so the line fails.
                       DocumentDetails.RuleFor(detail => detail.RFIDSerialNumbers)
                          .Must(serialNumbers => serialNumbers.Distinct().Count() == serialNumbers.Count)
                          .WithMessage("All RFID serial numbers must be unique.");


                       // The rule targets the whole detail so both the serial list and
                       // ItemQuantity are in reach and the message can quote the quantity; with
                       // ItemQuantity 3 and two serials it fails.
                       DocumentDetails.RuleFor(detail => detail)
                            .Must(detail => detail.RFIDSerialNumbers.Count == detail.ItemQuantity)
                            .WithMessage(detail => $"The count of RFID serial numbers must be equal to the ItemQuantity, which is {detail.ItemQuantity}.");
                   }
                );


        }
    }
}
