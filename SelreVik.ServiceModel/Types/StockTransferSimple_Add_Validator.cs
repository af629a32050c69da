/*
 * Validates a StockTransferSimple before it is added, using FluentValidation. The header must be
 * present with its ID, both locations and date filled in. The two locations must differ, and
 * optional text fields are length-capped. Across all detail lines, serial numbers must be unique,
 * and each line's own IDs are checked.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.DataAnnotations;
using System.Linq;

namespace SelreVik.ServiceModel.Types
{
    public class StockTransferSimple_Add_Validator : AbstractValidator<StockTransferSimple>
    {
        public StockTransferSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // This guard stops the nested rules from dereferencing a null header, so a missing
            // header reports only the NotNull failure above.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockTransferMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationIDFrom).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationIDTo).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

            // Identical source and destination IDs fail, for example From "A" and To "A".
            RuleFor(f => f.DocumentHeader.AcLocationIDFrom).NotEqual(f => f.DocumentHeader.AcLocationIDTo);

            // Length is read only for a non-null string, so a null reference passes; 20 characters
            // pass and 21 fail.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);

            // Each remark field below has the same 100-character cap and is skipped when null.
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);

            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);

            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);

            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);

            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            #region Detail Validations
            // Gathers serials from every line except lines whose serial collection is null. One
            // failure lists each repeated value, so serials X, Y, X across two lines report "X".
            RuleFor(x => x.DocumentDetails).Custom((details, context) =>
            {
                if (details != null && details.Any())
                {
                    var serialNumbers = details
                        .Where(detail => detail.AcStockTransferDSerial != null)
                        .SelectMany(detail => detail.AcStockTransferDSerial)
                        .Select(serial => serial.StockSerialNumber)
                        .ToList();

                    var duplicateSerialNumbers = serialNumbers
                        .GroupBy(serial => serial)
                        .Where(group => group.Count() > 1)
                        .Select(group => group.Key)
                        .ToList();

                    if (duplicateSerialNumbers.Any())
                    {
                        string duplicateSerialList = string.Join(", ", duplicateSerialNumbers);
                        context.AddFailure("DocumentDetails", $"Duplicate stock serial numbers found: {duplicateSerialList}.");
                    }
                }
            });

            // A line's MID is required and limited to 20 characters, while its stock ID (40) and
            // UOM ID (20) are optional but capped.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockTransferMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcStockTransferMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockTransferMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });

            #endregion

        }
    }
}
