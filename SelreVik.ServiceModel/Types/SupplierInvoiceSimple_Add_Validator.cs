/*
 * Validates a simple supplier invoice before it is added, using FluentValidation rules built once
 * in the constructor. Header fields are required and length-capped. A custom rule gathers stock
 * serial numbers across all detail lines and reports any repeats in a single failure. Each detail
 * line also gets its own required and length checks. The rules are independent, so one Validate
 * call collects every failure rather than stopping at the first.
 */
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.SupplierInvoice;
using System;
using System.Linq;

namespace SelreVik.ServiceModel.Types
{
    // Validator for SupplierInvoiceSimple
    // Ensures that the SupplierInvoiceSimple object meets the required validation rules
    public class SupplierInvoiceSimple_Add_Validator : AbstractValidator<SupplierInvoiceSimple>
    {
        /// <summary>
        /// The header rules run only when DocumentHeader is present; an invoice without one fails
        /// NotNull.
        /// </summary>
        public SupplierInvoiceSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Without this guard, the nested rules below would read members through a null header;
            // the NotNull rule above already reports that case.
            When(x => x.DocumentHeader != null, () =>
            {
            // Validation rules for DocumentHeader
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
            // NotEmpty rejects null and empty values, so these five fields are required while the
            // remaining header fields are optional.
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierInvoiceNumber).NotEmpty();

            // Each length rule is guarded by a null check because reading Length on a null string
            // would throw; null values are left to NotEmpty or allowed as optional.
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Validator to check for duplicate serial numbers in SupplierInvoiceSimple object
            RuleFor(x => x.DocumentDetails)
                .Custom((details, context) =>
                {
                    // A null or empty detail list passes this rule without checks.
                    if (details != null && details.Any())
                    {
                        // Create a list of serial numbers from all the AcSupInvoiceDSerialSimple details
                        var allSerials = details
                            .Where(detail => detail.AcSupInvoiceDSerialSimple != null)
                            .SelectMany(detail => detail.AcSupInvoiceDSerialSimple)
                            .Select(serial => serial.StockSerialNumber)
                            .ToList();

                        // Find duplicates
                        var duplicateSerials = allSerials
                            .GroupBy(serial => serial)
                            .Where(group => group.Count() > 1)
                            .Select(group => group.Key)
                            .ToList();

                        // Serials are pooled across every detail line, so the same number on two
                        // different lines counts as a duplicate; for serials A, B, A, C, B the
                        // message reads "Duplicate stock serial numbers found: A, B." in
                        // first-seen order.
                        if (duplicateSerials.Any())
                        {
                            // Combine duplicate serial numbers into a single string message
                            string errorMessage = string.Join(", ", duplicateSerials);
                            // All duplicates go into one failure attached to DocumentDetails
                            // rather than one failure per serial.
                            context.AddFailure(
                                "DocumentDetails",
                                $"Duplicate stock serial numbers found: {errorMessage}."
                            );
                        }
                    }
                });

            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Each detail line is validated separately; only AcSupInvoiceMID is required,
                // while AcStockID and AcStockUOMID are length-capped only when present.
                DocumentDetails.RuleFor(x => x.AcSupInvoiceMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupInvoiceMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
