/*
 * Validates a stock transit add request with FluentValidation rules registered in the constructor.
 * The header must be present, and its required fields, distinct locations and text length limits
 * are checked only when it is. The detail list is then checked as a whole for stock serial numbers
 * repeated across all lines, and each detail line is checked for its own ID and field lengths.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using System.Linq;

namespace SelreVik.ServiceModel.Types
{
    // This is for Add operation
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
            RuleFor(f => f.DocumentHeader.AcLocationIDFrom).NotEmpty().NotEqual(f => f.DocumentHeader.AcLocationIDTo).WithMessage("AcLocationIDFrom and AcLocationIDTo cannot be the same.");		
			// With From "W1", To "W2" and Transit "W1", only the From message is added.
			RuleFor(f => f.DocumentHeader.AcLocationIDTransit).NotEmpty().WithMessage("AcLocationIDTransit cannot be empty.")
																.NotEqual(f => f.DocumentHeader.AcLocationIDFrom).WithMessage("AcLocationIDTransit and AcLocationIDFrom cannot be the same.")
																.NotEqual(f => f.DocumentHeader.AcLocationIDTo).WithMessage("AcLocationIDTransit and AcLocationIDTo cannot be the same.");
			// Null strings skip the length check, while a 21-character RefDocumentNo fails.
			RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
			RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

			RuleFor(x => x.DocumentDetails)
						.Custom((details, context) =>
						{
							// A null or empty detail list adds no failure here.
							if (details != null && details.Any())
							{
								// Check for duplicates in the entire list of AcStockTransitDSerialSimple.StockSerialNumber
								var allSerialNumbers = details
									.Where(detail => detail.AcStockTransitDSerial != null)
									.SelectMany(detail => detail.AcStockTransitDSerial)
									.Select(serial => serial.StockSerialNumber)
									.ToList();

								// Serials are grouped across every detail line, so "S1", "S2",
								// "S1" from different lines yields the duplicate "S1".
								var duplicateValues = allSerialNumbers
									.GroupBy(serial => serial)
									.Where(group => group.Count() > 1)
									.Select(group => group.Key)
									.ToList();

								if (duplicateValues.Any())
								{
									var duplicates = string.Join(", ", duplicateValues);
									// All duplicates go into one failure on DocumentDetails, for
									// example "S1, S3".
									context.AddFailure("DocumentDetails", $"Duplicate stock serial numbers found: {duplicates}.");
								}
							}
						});

            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockTransitMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcStockTransitMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockTransitMID != null);
                // AcStockID allows up to 40 characters, while the other IDs allow 20.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
