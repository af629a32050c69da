/*
 * Declares the PUT request for amending a stored reading, its response wrapped in ApiResponse, and
 * its validator. The reading is chosen by the {Id} path segment. Both new readings are optional,
 * so a request may send mono, colour, both or neither, but it must always carry a reason. The
 * reason has the same 500-character limit as AmendmentReason in the audit log.
 */
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types.MeterReading
{
    // ─────────────────────────────────────────────────────────────────────
    // PUT /api/meter-readings/{Id}
    // Amends a meter reading and regenerates the linked invoice in place
    // (same invoice number).
    //
    // Returns invoiceStatus = "PendingReview" (HTTP 200) when manual handling
    // is required. Voided → 409.

    [Route("/api/meter-readings/{Id}", "PUT", Summary = @"Amend a meter reading and regenerate the linked invoice in place (same number)", Notes = "amendmentReason is required. Returns the regenerated invoiceId (unchanged number), PendingReview when manual handling is required (HTTP 200), or 409 if the invoice is Voided.")]
    public class UpdateMeterReading : IReturn<ApiResponse<UpdateMeterReadingResponse>>
    {
        /// <summary>
        /// ParameterType path, together with the {Id} route template, binds this from the URL
        /// rather than the body.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Reading ID (GUID)", IsRequired = true, ParameterType = "path")]
        public string Id { get; set; }

        /// <summary>
        /// Nullable, so an omitted reading is distinct from a reading of 0.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "New mono reading (optional)", IsRequired = false)]
        public decimal? monoReading { get; set; }

        [DataMember]
        [ApiMember(Description = "New colour reading (optional)", IsRequired = false)]
        public decimal? colourReading { get; set; }

        [DataMember]
        [ApiMember(Description = "Reason for amendment (required, max 500)", IsRequired = true)]
        public string amendmentReason { get; set; }
    }

    [DataContract]
    public class UpdateMeterReadingResponse
    {
        [DataMember]
        public string readingId { get; set; }            // GUID

        [DataMember]
        public string invoiceId { get; set; }            // AcCusInvoiceMID

        /// <summary>"PendingReview" when manual handling is required.</summary>
        [DataMember]
        public string invoiceStatus { get; set; }

        /// <summary>
        /// Non-nullable, while the matching request fields are nullable.
        /// </summary>
        [DataMember]
        public decimal monoReading { get; set; }         // New reading

        [DataMember]
        public decimal colourReading { get; set; }       // New reading

        [DataMember]
        public string amendmentReason { get; set; }
    }

    // ─────────────────────────────────────────────────────────────────────
    // Validators

    public class UpdateMeterReading_Validator : AbstractValidator<UpdateMeterReading>
    {
        public UpdateMeterReading_Validator()
        {
            // NotEmpty rejects null, empty and whitespace-only text, so the reason is required
            // even though the readings are not.
            RuleFor(f => f.amendmentReason)
                .NotEmpty().WithMessage("amendmentReason is required.")
                .MaximumLength(500).WithMessage("amendmentReason must be 500 characters or fewer.");

            // When guards limit the non-negative check to readings that are actually sent.
            RuleFor(f => f.monoReading)
                .GreaterThanOrEqualTo(0).WithMessage("monoReading must be 0 or greater.")
                .When(x => x.monoReading != null);

            RuleFor(f => f.colourReading)
                .GreaterThanOrEqualTo(0).WithMessage("colourReading must be 0 or greater.")
                .When(x => x.colourReading != null);
        }
    }
}
