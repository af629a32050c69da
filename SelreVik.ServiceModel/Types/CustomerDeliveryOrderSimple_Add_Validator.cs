/*
 * Checks a CustomerDeliveryOrderSimple before it is added, with FluentValidation rules that the
 * constructor registers. Header rules run only when a header is present: required identifiers and
 * dates must be non-empty, and optional text fields are length-capped only when they are not null.
 * Across all detail lines, stock serial numbers must be unique, and any repeats are reported as
 * one failure that lists each repeated value. Each detail line is then checked on its own for a
 * required order identifier and for length limits.
 */
using ServiceStack;
using System;
using System.Linq;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerDeliveryOrderSimple_Add_Validator : AbstractValidator<CustomerDeliveryOrderSimple>
    {
        public CustomerDeliveryOrderSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // The guard keeps the nested rules from reading through a null header, where they
            // would throw instead of failing. The NotNull rule above reports a missing header.
            When(x => x.DocumentHeader != null, () =>
            {
            // NotEmpty rejects null, empty or whitespace strings, and for the two dates it rejects
            // null or the type's default value.
            RuleFor(f => f.DocumentHeader.AcCusDeliveryOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();                        
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();                        
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();                        

            // Each length rule reads .Length, so it needs its own null guard. A 21-character
            // identifier fails here, while a null one skips this rule and is caught by NotEmpty
            // above.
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
            // ShipToAddress1 has a much larger cap than the other address lines.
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

            // Custom receives the whole list, so it can compare serials across lines, which the
            // per-item rules below cannot.
            RuleFor(x => x.DocumentDetails).Custom((details, context) =>
            {
                if (details != null && details.Any())
                {
                    // Lines with a null serial collection are skipped. Serials from all other
                    // lines are flattened, grouped by value, and each value seen more than once is
                    // kept once. For example, lines with serials {A, B} and {B, C} give [B].
                    var duplicateSerials = details
                        .Where(detail => detail.AcCusDeliveryOrderDSerial != null)
                        .SelectMany(detail => detail.AcCusDeliveryOrderDSerial)
                        .Select(serial => serial.StockSerialNumber)
                        .ToList()
                        .GroupBy(serial => serial)
                        .Where(group => group.Count() > 1)
                        .Select(group => group.Key)
                        .ToList();
                    if (duplicateSerials.Any())
                    {
                        var duplicates = string.Join(", ", duplicateSerials);
                        // The failure is attached to DocumentDetails as a whole, for example
                        // "Duplicate stock serial numbers found: B, D."
                        context.AddFailure(nameof(CustomerDeliveryOrderSimple.DocumentDetails), $"Duplicate stock serial numbers found: {duplicates}.");
                    }
                }
            });

            // These child rules run once for each detail item, and failures are reported against
            // that item.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcCusDeliveryOrderMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcCusDeliveryOrderMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusDeliveryOrderMID != null);
                // AcStockID and AcStockUOMID are optional, so they are length-checked only when
                // present.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
