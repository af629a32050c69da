/*
 * Defines four table-mapped record types for meter-reading work: the reading itself, an audit
 * trail of actions on a reading, an in-app message, and a notification recipient. Each class is
 * tied to a table of its own name by the Alias attribute and keyed by a string primary key. An
 * audit row points back to a reading through AcReadingID, and a reading points at the reading that
 * replaced it through SupersededBy and at an invoice through AcInvoiceID. These links are plain
 * strings with no foreign-key attribute, so nothing in the types keeps them consistent.
 * AcMeterReading is also the element type returned by the reading history query.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.MeterReading
{
    // ─────────────────────────────────────────────────────────────────────
    // DTO – Reads From / Writes To: AcMeterReading
    // Submission: POST /api/meter-readings (CreateMeterReading message)
    // GET: Query endpoints (list, filter), PUT /api/meter-readings/{Id}
    [Alias("AcMeterReading")]
    public class AcMeterReading
    {
        /// <summary>
        /// A string key, not a Guid, documented as 36 characters, which is the length of a Guid in
        /// its usual hyphenated text form.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Reading ID (GUID)", DataType = "NVARCHAR(36)", IsRequired = true)]
        [PrimaryKey]
        public string AcReadingID { get; set; }

        [DataMember]
        [ApiMember(Description = "Obrazo contract number", DataType = "NVARCHAR(40)", IsRequired = true)]
        public string ContractNo { get; set; }

        /// <summary>
        /// TMSB number is the documented machine identifier, while SerialNo below is kept for audit
        /// only.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Obrazo machine TMSB number (primary identifier)", DataType = "NVARCHAR(40)", IsRequired = true)]
        public string TMSBNumber { get; set; }

        [DataMember]
        [ApiMember(Description = "Serial number (audit only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string SerialNo { get; set; }

        /// <summary>
        /// Held as DateTime, while the create request carries the date as yyyy-MM-dd text; the
        /// column is documented as DATE, so only the date part is meaningful.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Reading date", DataType = "DATE", IsRequired = true)]
        public DateTime ReadingDate { get; set; }

        /// <summary>
        /// Decimal in code, but the documented NUMERIC(18,0) has a scale of 0, so only whole counts
        /// are stored.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Mono meter reading", DataType = "NUMERIC(18,0)", IsRequired = true)]
        public decimal MonoReading { get; set; }

        [DataMember]
        [ApiMember(Description = "Colour meter reading (pre-calculated by Obrazo)", DataType = "NUMERIC(18,0)", IsRequired = true)]
        public decimal ColourReading { get; set; }

        /// <summary>
        /// Nullable, unlike the raw readings, so it may be left unset; for example, a previous
        /// active mono reading of 1200 and a current one of 1350 give 150.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Computed mono units (current - previous active)", DataType = "NUMERIC(18,0)", IsRequired = false)]
        public decimal? MonoUnits { get; set; }

        [DataMember]
        [ApiMember(Description = "Computed colour units (current - previous active)", DataType = "NUMERIC(18,0)", IsRequired = false)]
        public decimal? ColourUnits { get; set; }

        /// <summary>
        /// Non-nullable, so a discount omitted on the create request, where it is decimal?, has to
        /// become a value here, and the default of decimal is 0.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Line discount (default 0)", DataType = "NUMERIC(10,2)", IsRequired = false)]
        public decimal Discount { get; set; }

        /// <summary>
        /// Stored as a one-character Y/N string rather than a bool, so checks must compare the
        /// text; SupersededAt and SupersededBy record when, and by which reading, this one was
        /// replaced.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Active flag Y/N (AUT-09 supersession)", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string IsActive { get; set; }

        [DataMember]
        [ApiMember(Description = "Superseded timestamp", DataType = "DATETIME", IsRequired = false)]
        public DateTime? SupersededAt { get; set; }

        [DataMember]
        [ApiMember(Description = "Reading ID that superseded this one", DataType = "NVARCHAR(36)", IsRequired = false)]
        public string SupersededBy { get; set; }

        [DataMember]
        [ApiMember(Description = "Submitted by (ClientId)", DataType = "NVARCHAR(36)", IsRequired = false)]
        public string SubmittedBy { get; set; }

        [DataMember]
        [ApiMember(Description = "Notes", DataType = "NVARCHAR(500)", IsRequired = false)]
        public string Notes { get; set; }

        /// <summary>
        /// Holds an invoice number of up to 20 characters, shorter than the 36-character reading
        /// IDs, so the two kinds of ID are not interchangeable.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Linked invoice (AcCusInvoiceM.AcCusInvoiceMID)", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcInvoiceID { get; set; }

        [DataMember]
        [ApiMember(Description = "Reserved Phase 2 (billing delay days, EX-02)", DataType = "INT", IsRequired = false)]
        public int? BillingDelayDays { get; set; }

        /// <summary>
        /// Non-nullable, so a record saved without setting it carries DateTime's default value
        /// instead of null.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Created timestamp", DataType = "DATETIME", IsRequired = true)]
        public DateTime CreatedAt { get; set; }

        [DataMember]
        [ApiMember(Description = "Created by (ClientId)", DataType = "NVARCHAR(36)", IsRequired = false)]
        public string CreatedBy { get; set; }
    }

    // ─────────────────────────────────────────────────────────────────────
    // Audit log DTO for AcMeterReadingAuditLog
    [Alias("AcMeterReadingAuditLog")]
    public class AcMeterReadingAuditLog
    {
        [DataMember]
        [ApiMember(Description = "Audit ID (GUID)", DataType = "NVARCHAR(36)", IsRequired = true)]
        [PrimaryKey]
        public string AcAuditID { get; set; }

        /// <summary>
        /// Optional, so an audit row can exist without a reading, for example for an action
        /// recorded against an invoice.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Reading ID (AcMeterReading.AcReadingID)", DataType = "NVARCHAR(36)", IsRequired = false)]
        public string AcReadingID { get; set; }

        /// <summary>
        /// Free text rather than an enum, so writers and readers must use the documented action
        /// names spelled exactly the same.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Action: Submitted/Superseded/Amended/InvoiceVoided", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string Action { get; set; }

        /// <summary>
        /// Nullable, so actions that do not amend a reading can leave the previous values empty.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Previous mono reading (captured before amend)", DataType = "NUMERIC(18,0)", IsRequired = false)]
        public decimal? PreviousMonoReading { get; set; }

        [DataMember]
        [ApiMember(Description = "Previous colour reading (captured before amend)", DataType = "NUMERIC(18,0)", IsRequired = false)]
        public decimal? PreviousColourReading { get; set; }

        /// <summary>
        /// The same 500-character limit is applied to amendmentReason and voidReason by the request
        /// validators.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Amendment reason / void reason", DataType = "NVARCHAR(500)", IsRequired = false)]
        public string AmendmentReason { get; set; }

        [DataMember]
        [ApiMember(Description = "Action timestamp", DataType = "DATETIME", IsRequired = true)]
        public DateTime ActionAt { get; set; }

        [DataMember]
        [ApiMember(Description = "Action by (ClientId)", DataType = "NVARCHAR(36)", IsRequired = false)]
        public string ActionBy { get; set; }
    }

    // ─────────────────────────────────────────────────────────────────────
    // Message DTO for AcMessage
    [Alias("AcMessage")]
    public class AcMessage
    {
        /// <summary>
        /// Unlike the reading types, these properties have no DataMember or ApiMember attributes;
        /// the class only maps table columns.
        /// </summary>
        [PrimaryKey]
        public string AcMessageID { get; set; }

        public string AcUserID { get; set; }

        public DateTime MessageDate { get; set; }

        public DateTime MessageDateTime { get; set; }

        public string MessageType { get; set; }

        public string MessageFolder { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// A string flag, like the other flags in this file, not a bool.
        /// </summary>
        public string IsRead { get; set; }

        public string DocumentType { get; set; }

        public string DocumentNumber { get; set; }

        public DateTime? DocumentDate { get; set; }

        public string CreateBy { get; set; }

        public DateTime CreateDate { get; set; }

        public string EditBy { get; set; }

        public DateTime EditDate { get; set; }

        public int Stamp { get; set; }
    }

    // ─────────────────────────────────────────────────────────────────────
    // Notification Recipient DTO for AcMRNotificationRecipient
    [Alias("AcMRNotificationRecipient")]
    public class AcMRNotificationRecipient
    {
        [PrimaryKey]
        public string AcMRNotificationRecipientID { get; set; }

        public string AcMRNotificationRecipientName { get; set; }

        public string AcCompanyID { get; set; }

        public string AcUserID { get; set; }

        /// <summary>
        /// String flags, as in AcMeterReading.IsActive, not bools.
        /// </summary>
        public string IsNotifyInApp { get; set; }

        public string IsActive { get; set; }

        public string Remark { get; set; }

        public string CreateBy { get; set; }

        /// <summary>
        /// Nullable here, while the create and edit dates on AcMessage are not.
        /// </summary>
        public DateTime? CreateDate { get; set; }

        public string EditBy { get; set; }

        public DateTime? EditDate { get; set; }

        public int Stamp { get; set; }
    }
}
