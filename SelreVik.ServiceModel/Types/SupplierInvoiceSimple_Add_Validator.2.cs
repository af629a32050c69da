/*
 * Validates a SupplierInvoiceSimple before it is added, using FluentValidation rules declared in
 * the constructor. Header rules require key fields and cap string lengths. They run only inside a
 * When block that first checks that the header exists. The detail rules run separately: one custom
 * rule scans all detail lines for repeated stock serial numbers, and a per-item rule checks each
 * line's own key and lengths.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Validators;
using SelreVik.ServiceModel.Operations;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.ValidationRules;

namespace SelreVik.ServiceModel.Types
{
	/// <summary>
	/// Header rules run only when DocumentHeader is present; a request without one fails NotNull.
	/// </summary>
	public class SupplierInvoiceSimple_Add_Validator : AbstractValidator<SupplierInvoiceSimple>
	{
		public SupplierInvoiceSimple_Add_Validator()
		{
			RuleFor(f => f.DocumentHeader).NotNull();
			// Without this guard, every nested selector would dereference a null header and throw
			// instead of reporting a failure. The NotNull rule above covers that case.
			When(x => x.DocumentHeader != null, () =>
			{
			RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
			RuleFor(f => f.DocumentHeader.SupplierInvoiceNumber).NotEmpty();


			// Length checks are skipped for null values because reading Length would throw. A
			// missing key is already reported by its NotEmpty rule.
			RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupInvoiceMID != null);
			RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
			RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);

			// These fields are optional, so only their length is capped when a value is given.
			RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
			RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
			});


			// Validasi untuk duplikat AcSupInvoiceDSerialSimple.StockSerialNumber
			RuleFor(x => x.DocumentDetails).Custom((details, context) =>
			{
				// A null or empty detail list produces no serial failure here.
				if (details != null && details.Any())
				{
					// Serials from all lines are pooled, so a repeat across two lines also counts.
					// For example, lines with serials A, B and A, C give the list [A].
					var duplicatedSerials = details
						.Where(detail => detail.AcSupInvoiceDSerialSimple != null) // Pastikan ada serial di detail
						.SelectMany(detail => detail.AcSupInvoiceDSerialSimple ?? new List<AcSupInvoiceDSerialSimple>())
						.Select(serial => serial.StockSerialNumber)
						.GroupBy(serial => serial)
						.Where(group => group.Count() > 1)
						.Select(group => group.Key)
						.ToList();

					if (duplicatedSerials.Any())
					{
						var duplicatedSerialsString = string.Join(", ", duplicatedSerials);
						// All duplicates go into a single failure on DocumentDetails, such as
						// "Duplicate stock serial numbers found: A, B."
						context.AddFailure("DocumentDetails", $"Duplicate stock serial numbers found: {duplicatedSerialsString}.");
					}
				}
			});

			// Validasi untuk setiap objek AcSupInvoiceDSimple
			RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
			{
				DocumentDetails.RuleFor(x => x.AcSupInvoiceMID).NotEmpty();
				DocumentDetails.RuleFor(x => x.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupInvoiceMID != null);

				// Stock and unit IDs are not required on a line; only their lengths are limited.
				DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
				DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);

			});
		}
	}
}
