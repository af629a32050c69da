/*
 * Declares the POST request for submitting a meter reading, the response it returns wrapped in
 * ApiResponse, and the FluentValidation rules for the request. The request carries the date as
 * text and the discount as optional, while AcMeterReading holds a DateTime and a non-nullable
 * discount, so mapping a request to a record means parsing the date and supplying a discount
 * value. The response returns the new reading ID and invoice ID with derived billing details such
 * as units, tax code and billing period.
 */
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types.MeterReading
{
    // ─────────────────────────────────────────────────────────────────────
    // POST /api/meter-readings
    // Obrazo submits a meter reading. The server derives
    // period/tax/address/jobId and creates a GalsaRo invoice.
    //
    // Returns: CreateMeterReadingResponse on success (HTTP 201).

    [Route("/api/meter-readings", "POST", Summary = @"Submit a meter reading and generate the corresponding GalsaRo invoice", Notes = "Server derives period, tax, address and jobId. Returns invoiceId (HTTP 201).")]
    public class CreateMeterReading : IReturn<ApiResponse<CreateMeterReadingResponse>>
    {
        /// <summary>
        /// Lower-case property names are the field names clients send on the wire.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Obrazo contract number", IsRequired = true)]
        public string contractNo { get; set; }

        [DataMember]
        [ApiMember(Description = "Obrazo machine TMSB number", IsRequired = true)]
        public string tmsbNumber { get; set; }

        /// <summary>
        /// Text rather than DateTime, so the validator's pattern is the only format check on this
        /// type.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Reading date (yyyy-MM-dd)", IsRequired = true)]
        public string readingDate { get; set; }

        [DataMember]
        [ApiMember(Description = "Mono reading", IsRequired = true)]
        public decimal monoReading { get; set; }

        [DataMember]
        [ApiMember(Description = "Colour reading (pre-calculated by Obrazo)", IsRequired = true)]
        public decimal colourReading { get; set; }

        /// <summary>
        /// Nullable, so leaving the field out can be told apart from sending 0.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Optional line discount; omitted => 0", IsRequired = false)]
        public decimal? discount { get; set; }

        [DataMember]
        [ApiMember(Description = "Optional notes", IsRequired = false)]
        public string notes { get; set; }
    }

    [DataContract]
    public class CreateMeterReadingResponse
    {
        [DataMember]
        public string readingId { get; set; }            // GUID

        [DataMember]
        public string invoiceId { get; set; }            // AcCusInvoiceMID

        [DataMember]
        public string invoiceStatus { get; set; }

        /// <summary>
        /// Nullable in the same way as MonoUnits on the stored reading.
        /// </summary>
        [DataMember]
        public decimal? monoUnits { get; set; }          // current - previous active

        [DataMember]
        public decimal? colourUnits { get; set; }

        [DataMember]
        public string deliveryAddress { get; set; }

        [DataMember]
        public string taxCode { get; set; }

        [DataMember]
        public bool priceInclusiveTax { get; set; }

        [DataMember]
        public string itemTaxTypeId { get; set; }

        /// <summary>
        /// The billing period is returned as strings, not DateTime.
        /// </summary>
        [DataMember]
        public string billingPeriodFrom { get; set; }

        [DataMember]
        public string billingPeriodTo { get; set; }
    }

    // ─────────────────────────────────────────────────────────────────────
    // Validators

    public class CreateMeterReading_Validator : AbstractValidator<CreateMeterReading>
    {
        public CreateMeterReading_Validator()
        {
            // The 40-character limits match the NVARCHAR(40) columns of AcMeterReading.
            RuleFor(f => f.contractNo)
                .NotEmpty().WithMessage("contractNo is required.")
                .MaximumLength(40);

            RuleFor(f => f.tmsbNumber)
                .NotEmpty().WithMessage("tmsbNumber is required.")
                .MaximumLength(40);

            // The pattern checks only the digit layout, so text such as 9999-99-99 passes and
            // still has to survive date parsing.
            RuleFor(f => f.readingDate)
                .NotEmpty().WithMessage("readingDate is required.")
                .Matches(@"^\d{4}-\d{2}-\d{2}$").WithMessage("readingDate must be yyyy-MM-dd.");

            // Zero is accepted and negatives are rejected, and there is no upper bound.
            RuleFor(f => f.monoReading)
                .GreaterThanOrEqualTo(0).WithMessage("monoReading must be 0 or greater.");

            RuleFor(f => f.colourReading)
                .GreaterThanOrEqualTo(0).WithMessage("colourReading must be 0 or greater.");

            // The When guard skips the rule for an omitted discount, so only a value that is
            // actually sent must be 0 or more.
            RuleFor(f => f.discount)
                .GreaterThanOrEqualTo(0).WithMessage("discount must be 0 or greater.")
                .When(x => x.discount != null);

            // 500 matches the NVARCHAR(500) Notes column.
            RuleFor(f => f.notes)
                .MaximumLength(500).WithMessage("notes must be 500 characters or fewer.")
                .When(x => x.notes != null);
        }
    }
}
