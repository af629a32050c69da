/*
 * Validates a SupplierInvoiceSimple before it is added. The header must be present, and only then
 * are its required identifiers, document date, invoice number and text length limits checked.
 * Stock serial numbers are gathered across all detail lines, and any value seen more than once
 * yields one failure listing the repeats. Each detail line is also checked on its own for a
 * required invoice id and length limits.
 */
using System;
using System.Linq;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using SelreVik.ServiceModel.Types.SupplierInvoice;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierInvoiceSimple_Add_Validator : AbstractValidator<SupplierInvoiceSimple>
    {
        public SupplierInvoiceSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // The guard stops the header rules from dereferencing a null header, so a missing
            // header is reported only by the NotNull rule above.
            When(x => x.DocumentHeader != null, () =>
            {
            // --- Validate DocumentHeader properties ---
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierInvoiceNumber).NotEmpty();

            // --- Size Validations (if value is not null) ---
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // RefDocumentNo and the remark fields have no NotEmpty rule, so null or empty values
            // pass and only their length is limited; a 101-character remark fails.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // --- Nested DocumentDetails validation ---
            RuleFor(x => x.DocumentDetails).Custom((details, context) =>
            {
                // A null or empty detail list skips the duplicate check without adding a failure.
                if (details != null && details.Any())
                {
                    // Get all serial numbers from all details
                    var allSerials = details
                        .Where(detail => detail.AcSupInvoiceDSerialSimple != null)
                        .SelectMany(detail => detail.AcSupInvoiceDSerialSimple)
                        .Select(serial => serial.StockSerialNumber)
                        .ToList();

                    // Find duplicate serial numbers
                    var duplicates = allSerials
                        .GroupBy(serial => serial)
                        .Where(group => group.Count() > 1)
                        .Select(group => group.Key)
                        .ToList();

                    if (duplicates.Any())
                    {
                        // Example: lines with serials A, B and A give duplicates [A] and the
                        // message "Duplicate stock serial numbers found: A."; two null serial
                        // numbers also group together and join as empty text.
                        var duplicateList = string.Join(", ", duplicates);
                        context.AddFailure("DocumentDetails", $"Duplicate stock serial numbers found: {duplicateList}.");
                    }
                }
            });
            // Runs on every detail line regardless of the duplicate check, so one request can
            // collect both kinds of failure.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupInvoiceMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupInvoiceMID != null);
                // AcStockID allows 40 characters against 20 for the ids, and like AcStockUOMID it
                // may be null or empty.
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
