/*
 * Validates a delivery-order document, made of a header and a list of detail lines, with
 * FluentValidation before it is added. The header must be present, and five of its fields must be
 * non-empty. Its string fields are capped in length, and each length rule runs only when that
 * field is non-null so that reading Length cannot throw. Across all detail lines, the stock serial
 * numbers must not repeat. Each detail line also needs its own order ID and has its own length
 * caps.
 */
using System;
using System.Linq;
using SelreVik.ServiceModel.Helper;
using ServiceStack;
using ServiceStack.FluentValidation;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerDeliveryOrderSimple_Add_Validator : AbstractValidator<CustomerDeliveryOrderSimple>
    {
        public CustomerDeliveryOrderSimple_Add_Validator()
        {
            // A missing header gives a single failure here, and the When block below then skips
            // every header rule, so none of them touches a null header.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () => {
            RuleFor(f => f.DocumentHeader.AcCusDeliveryOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();

            // A null ID is already reported by NotEmpty above, so the length check is guarded to
            // avoid a second error or a null dereference. For example, a 21-character ID fails and
            // a 20-character one passes.
            RuleFor(f => f.DocumentHeader.AcCusDeliveryOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusDeliveryOrderMID != null);
            RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);

            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);

            RuleFor(f => f.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.ShipToShipVia != null);
            RuleFor(f => f.DocumentHeader.ShipToRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToRemark != null);
            // This address line allows up to 4086 characters, while the other ship-to address
            // lines allow 100.
            RuleFor(f => f.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086).When(x => x.DocumentHeader.ShipToAddress1 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress2 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress3 != null);
            RuleFor(f => f.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToAddress4 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone1 != null);
            RuleFor(f => f.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToPhone2 != null);
            RuleFor(f => f.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToFax != null);
            RuleFor(f => f.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact1 != null);
            RuleFor(f => f.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ShipToContact2 != null);
            });

            // Works on the whole list rather than per line, so a serial number repeated in two
            // different detail lines is caught. A null or empty list adds no failure.
            RuleFor(x => x.DocumentDetails)
                .Custom((details, context) =>
                {
                    if (details != null && details.Any())
                    {
                        // Lines whose serial collection is null are skipped. The serials of all
                        // other lines are flattened into one list.
                        var serialList = details
                          .Where(detail => detail.AcCusDeliveryOrderDSerial != null)
                          .SelectMany(detail => detail.AcCusDeliveryOrderDSerial)
                          .Select(serial => serial.StockSerialNumber)
                          .ToList();

                        // For example, serials A, B, A, A group into A with a count of 3 and B
                        // with a count of 1. Only A is kept, and it is listed once however often
                        // it repeats.
                        var duplicates = serialList
                            .GroupBy(serial => serial)
                            .Where(group => group.Count() > 1)
                            .Select(group => group.Key)
                            .ToList();

                        if (duplicates.Any())
                        {
                            string duplicateSerials = string.Join(", ", duplicates);

                            // All duplicates go into one failure, joined with commas, so the
                            // caller sees every repeated serial at once.
                            context.AddFailure("DocumentDetails", $"Duplicate stock serial numbers found: {duplicateSerials}.");
                        }
                    }
                });

            // Applied to each detail line in turn. The order ID is required, while the stock and
            // unit IDs are only length-checked and may be left out.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusDeliveryOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusDeliveryOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusDeliveryOrderMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
