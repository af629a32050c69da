/*
 * Describes a supplier refund note header on the same table name, AcSupRefundNoteM, as
 * AcSupRefundNoteMSimple, with the same identity, amount, remark and e-invoice members. It adds a
 * currency ID, a currency rate and a set of local-currency totals. Like its sibling, it is a plain
 * ServiceStack and OrmLite model with no logic. Every total is stored as supplied: nothing here
 * sums detail lines, applies the rate or fills the defaults the descriptions mention, so whatever
 * populates an instance must compute these values before the row is written.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.SupplierRefundNote
{
    /// <summary>
    /// Sharing the table alias with AcSupRefundNoteMSimple lets either class read and write the
    /// same rows. This one covers more columns, so a write through the simpler class only touches
    /// the columns that class declares.
    /// </summary>
    [Alias("AcSupRefundNoteM")]
    public class AcSupRefundNoteMSimple_Currency
    {
        /// <summary>
        /// The string primary key has no auto-increment, so it must be set before insert, and it
        /// identifies the row for OrmLite updates and deletes.
        /// </summary>
        [ApiMember(Description = "Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcSupRefundNoteMID { get; set; }

        /// <summary>
        /// Supplier, location and term IDs carry no reference attributes, so nothing here checks
        /// that they exist.
        /// </summary>
        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcSupplierID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcLocationID { get; set; }

        /// <summary>
        /// The non-nullable DocumentDate becomes DateTime.MinValue when omitted. Its DATE type
        /// ignores the time part.
        /// </summary>
        [ApiMember(Description = "Refund Note Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcTermID { get; set; }

        /// <summary>
        /// The alias fixes the column name to the current property name.
        /// </summary>
        [ApiMember(Description = "Supplier Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Alias("SupplierRefundNoteNumber")]
        [DataMember]
        public String SupplierRefundNoteNumber { get; set; }

        /// <summary>
        /// The three document amounts are stored independently. No code in the class derives the
        /// final amount from the net amount and the cent balance, or checks that they match.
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
        /// The original supplier invoice is referenced only by this string, with no reference
        /// attribute to validate it.
        /// </summary>
        [ApiMember(Description = "Supplier Original Invoice Number (System)", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcSupInvoiceMID { get; set; }

        [ApiMember(Description = "Reason", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public String DocumentReason { get; set; }

        /// <summary>
        /// Optional remark and reference texts default to null when not supplied.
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
        /// EditDate is a non-nullable DATETIME that keeps its time part. An omitted value becomes
        /// DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// The MYR default exists only in the description. An unset AcCurrencyID is null, so any
        /// defaulting has to happen where requests are handled.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCurrencyID { get; set; }

        /// <summary>
        /// An unset CurrencyRate is 0m in C#, not 1, so the documented default must be applied
        /// outside this class. Its declared scale of six decimals is finer than the two-decimal
        /// amounts.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// Per its description, this is the sum of the detail lines' ItemTotalPrice. The class has
        /// no detail collection, so the sum arrives precomputed: two lines of 40.00 and 60.50 would
        /// be stored as 100.50 only if the caller summed them.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        /// <summary>
        /// "Always 0" matches the C# default for an unset decimal, so leaving this member
        /// unassigned yields the documented value.
        /// </summary>
        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }

        /// <summary>
        /// This member shares its description with DocumentLocalItemTotalPrice, but it is a
        /// separate column. Nothing keeps the two equal.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalNetAmount { get; set; }

        /// <summary>
        /// The local cent balance and final amount are independent of the non-local cent balance
        /// and final amount above. No conversion through CurrencyRate links them here.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// The GST amount, like the discount, is documented as always 0. An unassigned decimal
        /// already holds 0.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// These three gross-total members carry the same description, yet each maps to its own
        /// column. The class neither tells them apart nor makes them agree.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// The two discount totals are described identically and stored separately, with no code
        /// relating one to the other.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// Ignore keeps OrmLite from storing this flag, so it only affects request handling. When
        /// unset, it is false.
        /// </summary>
        [ApiMember(Description = "Use Transaction's Supplier Element?. True: Supplier Elements will stored based on provided value; False: Supplier Elements will stored based on Supplier Profile's E-Invoice Elements", DataType = "Boolean", IsRequired = false)]
        [Ignore]
        public Boolean IsUseTransactionSupplierElement { get; set; }

        /// <summary>
        /// The listed flow states are documentation only. Any string is accepted here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentFlowID { get; set; }

        /// <summary>
        /// The e-invoice supplier fields that follow are optional nullable strings. Their NVARCHAR
        /// lengths live only in ApiMember metadata.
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
        /// This Y/N flag is documented as required, but it is a string. If omitted, it stays null
        /// and does not fall back to "N".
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

        /// <summary>
        /// The MSIC code is a string so that a code's leading zeros survive.
        /// </summary>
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
        /// State codes are kept as strings so that values like "00" keep both digits.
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
        /// These status members are marked read-only in their descriptions only. They remain
        /// settable, so guarding them is left to the code that handles requests.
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
        /// The validation time is nullable, unlike DocumentDate and EditDate, so it is null until a
        /// validation time is recorded.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceValidationDateTime { get; set; }

        /// <summary>
        /// The link is NVARCHAR(MAX), so no length limit is declared for it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public String EInvoiceValidationLink { get; set; }

    }
}
