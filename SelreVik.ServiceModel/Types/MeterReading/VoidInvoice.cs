/*
 * Declares two invoice endpoints: a POST that voids an invoice and a GET that returns an invoice
 * header with its lines. Both take the invoice number from the {Id} path segment. The void request
 * needs a reason, which the validator requires to be non-empty and at most 500 characters. The
 * void response reports the resulting status and time, the generated credit note number and the
 * amount applied. The detail response reuses the header and line types from the CustomerInvoice
 * namespace.
 */
using System;
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.CustomerInvoice;

namespace SelreVik.ServiceModel.Types.MeterReading
{
    // ─────────────────────────────────────────────────────────────────────
    // POST /api/invoices/{Id}/void
    // Voids an invoice via an auto-generated, knocked-off credit note.
    // Issues a credit note mirroring the invoice, knocks it off against the
    // outstanding balance, then sets status = Voided + writes the audit row.
    //
    // Rejected (409) when already Voided/Settled or no outstanding balance
    // remains.
    
    [Route("/api/invoices/{Id}/void", "POST", Summary = @"Void an invoice via an auto-generated, knocked-off credit note", Notes = "Issues a credit note mirroring the invoice, knocks it off against the outstanding balance, then sets status Voided + audit. Returns 200, or 409 if already Voided/Settled or no outstanding balance remains.")]
    public class VoidInvoiceRequest : IReturn<ApiResponse<VoidInvoiceResponse>>
    {
        /// <summary>
        /// Bound from the {Id} segment of the route, as stated by ParameterType path.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Invoice Number (AcCusInvoiceMID)", IsRequired = true, ParameterType = "path")]
        public string Id { get; set; }

        [DataMember]
        [ApiMember(Description = "Reason for voiding (required, max 500)", IsRequired = true)]
        public string voidReason { get; set; }
    }

    [DataContract]
    public class VoidInvoiceResponse
    {
        [DataMember]
        public string invoiceId { get; set; }

        [DataMember]
        public string status { get; set; }

        /// <summary>
        /// Nullable, so the response can leave the void time unset.
        /// </summary>
        [DataMember]
        public DateTime? voidedAt { get; set; }

        [DataMember]
        public string voidReason { get; set; }

        [DataMember]
        public string creditNoteId { get; set; }    // Auto-generated credit note number

        /// <summary>
        /// Nullable amount, so it can be left empty when no credit is applied.
        /// </summary>
        [DataMember]
        public decimal? creditNoteApplied { get; set; }
    }

    // ─────────────────────────────────────────────────────────────────────
    // Validator

    public class VoidInvoiceRequest_Validator : AbstractValidator<VoidInvoiceRequest>
    {
        public VoidInvoiceRequest_Validator()
        {
            // No WithMessage is set, so failures use FluentValidation's default messages, unlike
            // the other validators.
            RuleFor(f => f.voidReason)
                .NotEmpty()
                .MaximumLength(500);
        }
    }

    // ─────────────────────────────────────────────────────────────────────
    // GET /api/invoices/{Id}
    // Full invoice detail (header + lines + status).

    [Route("/api/invoices/{Id}", "GET", Summary = @"Full invoice detail (header + lines + status)")]
    public class GetInvoice : IReturn<ApiResponse<GetInvoiceResponse>>
    {
        [DataMember]
        [ApiMember(Description = "Invoice Number (AcCusInvoiceMID)", IsRequired = true, ParameterType = "path")]
        public string Id { get; set; }
    }

    [DataContract]
    public class GetInvoiceResponse
    {
        public GetInvoiceResponse()
        {
            // System.Collections.Generic is not imported in this file, hence the full name;
            // creating the list up front means an invoice with no lines serializes as an empty
            // list.
            details = new System.Collections.Generic.List<CustomerInvoice.AcCusInvoiceDSimple>();
        }

        /// <summary>
        /// No default is given, unlike details, so the header stays null until it is assigned.
        /// </summary>
        [DataMember]
        public AcCusInvoiceMSimple invoice { get; set; }

        [DataMember]
        public System.Collections.Generic.List<CustomerInvoice.AcCusInvoiceDSimple> details { get; set; }
    }
}
