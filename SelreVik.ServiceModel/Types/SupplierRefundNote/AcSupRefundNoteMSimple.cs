/*
 * Describes one supplier refund note header as a flat ServiceStack model with no logic of its own.
 * OrmLite maps it through its attributes onto the table named AcSupRefundNoteM, keyed by
 * AcSupRefundNoteMID, and the ApiMember attributes feed the service's generated API metadata.
 * Besides identity, dates, amounts and remarks, most members carry e-invoice supplier
 * registration, address and submission-status values. Nothing here checks IsRequired, lengths or
 * how the amounts relate, so whoever fills an instance must keep them consistent.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.SupplierRefundNote
{
    /// <summary>
    /// The Alias makes OrmLite use the table AcSupRefundNoteM instead of one named after the class,
    /// so renaming the class leaves the table unchanged. AcSupRefundNoteMSimple_Currency carries
    /// the same alias, and the two only address the same rows while their aliases stay equal.
    /// </summary>
    [Alias("AcSupRefundNoteM")]
    public class AcSupRefundNoteMSimple
    {
        /// <summary>
        /// PrimaryKey makes this string the row key OrmLite uses to find a single row for update or
        /// delete. No auto-increment is declared, so a value must be set before an insert.
        /// </summary>
        [ApiMember(Description = "Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcSupRefundNoteMID { get; set; }

        /// <summary>
        /// Supplier, location and term are plain string IDs with no reference or foreign-key
        /// attribute here, so OrmLite does not check that they point at existing rows.
        /// </summary>
        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcSupplierID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate is a non-nullable DateTime, so a request that omits it arrives as
        /// DateTime.MinValue rather than null. The DATE column type means any time-of-day part is
        /// not meaningful.
        /// </summary>
        [ApiMember(Description = "Refund Note Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcTermID { get; set; }

        /// <summary>
        /// This Alias names the same column the property name would give, so the column name stays
        /// fixed even if the property is renamed.
        /// </summary>
        [ApiMember(Description = "Supplier Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Alias("SupplierRefundNoteNumber")]
        [DataMember]
        public String SupplierRefundNoteNumber { get; set; }

        /// <summary>
        /// Net, cent-balance and final amounts are three independent settable decimals. The class
        /// neither derives DocumentFinalAmount from the other two nor checks that they agree. A C#
        /// decimal can hold more places than the declared scale of 2.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// The original supplier invoice is linked only by this string. No reference attribute ties
        /// it to an invoice row.
        /// </summary>
        [ApiMember(Description = "Supplier Original Invoice Number (System)", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcSupInvoiceMID { get; set; }

        [ApiMember(Description = "Reason", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public String DocumentReason { get; set; }

        /// <summary>
        /// The optional text members default to null when a caller leaves them out, because they
        /// are reference types with no initializer.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark4 { get; set; }

        /// <summary>
        /// EditDate is non-nullable like DocumentDate, so an omitted value becomes
        /// DateTime.MinValue. It is declared DATETIME, so its time part is kept.
        /// </summary>
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Ignore keeps OrmLite from mapping this flag to a column, so its value is never stored on
        /// the row. It can only steer how a request is processed. Left unset, it is false, which
        /// selects the supplier-profile path its description names.
        /// </summary>
        [ApiMember(Description = "Use Transaction's Supplier Element?. True: Supplier Elements will stored based on provided value; False: Supplier Elements will stored based on Supplier Profile's E-Invoice Elements", DataType = "Boolean", IsRequired = false)]
        [Ignore]
        public Boolean IsUseTransactionSupplierElement { get; set; }

        /// <summary>
        /// The flow states are listed only in the description. The property is a free string with
        /// no enum or check behind it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentFlowID { get; set; }

        /// <summary>
        /// The NVARCHAR lengths on these supplier registration fields exist only in ApiMember
        /// documentation, so this class enforces no maximum length.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegName_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// This is a one-character Y/N string rather than a bool, so code reading it must compare
        /// string values. An omitted value is null, not "N".
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian. Y/N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String EInvoiceSupplierIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Type. NRIC/BRN/PASSPORT/ARMY", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSupplierRegType { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegSSTNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Tourism Tax Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegEmail_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice MSIC Code Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Business Activity Description (MSIC) Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine0_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine1_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine2_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressPostalZone_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressCityName_Supplier { get; set; }

        /// <summary>
        /// The state ID is kept as a string so that two-digit codes such as "05" keep their leading
        /// zero.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Supplier. 00 to 17", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressStateID_Supplier { get; set; }


        [ApiMember(Description = "E-Invoice Address Country ID Supplier. MYS", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressCountryID_Supplier { get; set; }


        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegContactNumber_Supplier { get; set; }

        /// <summary>
        /// "Read-Only" in these descriptions is documentation only. The properties are ordinary
        /// settable members, so any rule against client-supplied values lies outside this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Enabled. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public String IsEnableEInvoiceMYS { get; set; }

        [ApiMember(Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public String IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceDocumentNumber_Consolidated { get; set; }

        [ApiMember(Description = "E-Invoice Submission UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSubmissionUUID { get; set; }

        [ApiMember(Description = "E-Invoice Validation UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceValidationUUID { get; set; }

        /// <summary>
        /// Unlike DocumentDate and EditDate, this DateTime is nullable, so it stays null until a
        /// validation time has been recorded.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceValidationDateTime { get; set; }

        /// <summary>
        /// NVARCHAR(MAX) puts no length bound on the validation link.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public String EInvoiceValidationLink { get; set; }

    }
}
