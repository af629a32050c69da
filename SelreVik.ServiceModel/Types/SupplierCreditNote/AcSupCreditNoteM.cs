/*
 * Carries the header record of a supplier credit note as one flat ServiceStack data contract. It
 * holds identifiers, dates, document totals in both document and local currency, knock-off and
 * exchange figures, SST flags and a long block of e-invoice fields for supplier, buyer and
 * shipping recipient. The type has no behaviour: every member is an auto-property marked
 * [DataMember], so all of them take part in DataContract serialization, and AcSupCreditNoteMID is
 * the OrmLite primary key. The ApiMember attributes only document each field's SQL type, whether
 * it is required and how it relates to detail lines, and nothing in the class computes or checks
 * those relations. Whoever fills an instance must keep the totals consistent with the detail rows
 * and with each other.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;


namespace SelreVik.ServiceModel.Types.SupplierCreditNote
{
    /// <summary>
    /// [DataContract] makes serialization opt-in, so a property without [DataMember] would be
    /// skipped by DataContract-based serializers; any new property needs the attribute to travel
    /// with the rest. No constructor is declared, so a new instance starts with null strings, zero
    /// decimals and DateTime.MinValue dates, whatever defaults the ApiMember descriptions mention.
    /// </summary>
    [DataContract]
    public class AcSupCreditNoteM
    {
        /// <summary>
        /// OrmLite uses this as the row key through [PrimaryKey]. It is a caller-supplied string,
        /// not a generated value, so a unique ID must be set before insert. The NVARCHAR(20) in
        /// ApiMember is documentation only and does not cap the string length.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Credit Note Number")]
        [DataMember]
        [PrimaryKey]
        public string AcSupCreditNoteMID { get; set; }

        /// <summary>
        /// The supplier's own credit note number is kept apart from AcSupCreditNoteMID, so the
        /// internal key and the number printed by the supplier can differ. Nothing in this class
        /// checks this value for uniqueness or format.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Supplier Credit Note Number")]
        [DataMember]
        public string SupplierCreditNoteNumber { get; set; }

        /// <summary>
        /// AcSupplierID, AcLocationID and AcTermID are plain string references to other records.
        /// The class declares no foreign-key attribute on them, so an ID that matches no record is
        /// not caught by this type.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Supplier ID")]
        [DataMember]
        public string AcSupplierID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate and GSTDocumentDate are non-nullable DateTime, so an unset value is
        /// DateTime.MinValue rather than null. The metadata lists DATE, while a DateTime also
        /// carries a time of day, and this class keeps whatever time part a caller sets.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "DATE", Description = "Credit Note Date")]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Term ID")]
        [DataMember]
        public string AcTermID { get; set; }

        [ApiMember(IsRequired = true, DataType = "DATE", Description = "GST Document Date")]
        [DataMember]
        public DateTime GSTDocumentDate { get; set; }

        /// <summary>
        /// The three DocumentItem totals are documented as sums over the detail lines (gross,
        /// discount and total price) and are plain settable values, so they must be recomputed
        /// whenever a detail line is added, removed or changed. For example, two lines with
        /// ItemGrossTotal 60.00 and 40.00 give DocumentItemGrossTotal 100.00.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public Decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public Decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public Decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// The document-level discount is documented as unused: the type is left blank and the
        /// amount is kept at 0. Zero is also the decimal default, so an instance that never touches
        /// DocumentDiscountAmount already keeps that rule.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Document Discount Type. Leave it blank")]
        [DataMember]
        public string DocumentDiscountType { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Document Discount Amount. Always 0")]
        [DataMember]
        public Decimal DocumentDiscountAmount { get; set; }

        /// <summary>
        /// DocumentNetAmount is documented as the same total of detail ItemTotalPrice as
        /// DocumentItemTotalPrice. With the document discount held at 0 the two values stay equal,
        /// e.g. 100.03 and 100.03.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public Decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// The cent balance holds the rounding adjustment that DocumentFinalAmount is based on.
        /// Neither value is derived here, so changing one means recomputing the other.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Round Cent Adjustment Amount")]
        [DataMember]
        public Decimal DocumentCentBalance { get; set; }

        /// <summary>
        /// Per its description, the final amount is the net amount after the cent balance is
        /// subtracted. A net of 100.03 with a cent balance of 0.03 gives a final amount of 100.00.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Invoice Amount. Amount After Minus Round Cent")]
        [DataMember]
        public Decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// Currency ID and rate are documented to default to MYR and 1, but the class sets neither.
        /// A new instance therefore has a null currency and a rate of 0 until the caller fills
        /// both.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Currency ID. Default to MYR")]
        [DataMember]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// The rate is declared with six decimal places, unlike the two used for the amounts. At
        /// the documented rate of 1 each Local amount equals its document-currency counterpart; for
        /// example, DocumentNetAmount 250.00 goes with DocumentLocalNetAmount 250.00.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,6)", Description = "Currency Rate. Default to 1")]
        [DataMember]
        public Decimal CurrencyRate { get; set; }

        /// <summary>
        /// The DocumentLocal fields mirror the document-currency totals above in local currency.
        /// They are stored side by side rather than computed, so a change to CurrencyRate or to any
        /// document total needs the matching local value updated too.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public Decimal DocumentLocalItemTotalPrice { get; set; }

        /// <summary>
        /// Like its document-currency counterpart, the local discount is documented as always 0,
        /// which is also the value a new instance holds.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Document Discount Amount. Always 0")]
        [DataMember]
        public Decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public Decimal DocumentLocalNetAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Round Cent Adjustment Amount.")]
        [DataMember]
        public Decimal DocumentLocalCentBalance { get; set; }

        /// <summary>
        /// The local final amount follows the same rule as DocumentFinalAmount: the local net
        /// amount minus DocumentLocalCentBalance.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Invoice Amount. Amount After Minus Round Cent")]
        [DataMember]
        public Decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// The applied and unapplied amounts split the credit note between what is knocked off
        /// against outstanding invoices and the balance left over. The metadata marks both as local
        /// amounts.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total Applied Amount. Total knock-off amount that applied to outstanding invoices. (Local Amount)")]
        [DataMember]
        public Decimal DocumentItemAppliedAmount { get; set; }

        /// <summary>
        /// The unapplied amount is the balance left after the knock-off. For a local final amount
        /// of 100.00 with 60.00 applied, it is 40.00, and with nothing applied it is the whole
        /// 100.00.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount. (Local Amount)")]
        [DataMember]
        public Decimal DocumentUnappliedAmount { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "Reference Number")]
        [DataMember]
        public string RefDocumentNo { get; set; }

        /// <summary>
        /// AccountNoGSTForDiscount, AcPurchaseGroupMID and AccountNoTradeBadDebt are marked
        /// required, but as strings they stay null until set. IsRequired in ApiMember is not
        /// enforced by anything in this class.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(40)", Description = "AccountNoGSTForDiscount")]
        [DataMember]
        public string AccountNoGSTForDiscount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(40)", Description = "AcPurchaseGroupMID")]
        [DataMember]
        public string AcPurchaseGroupMID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(40)", Description = "AccountNoTradeBadDebt")]
        [DataMember]
        public string AccountNoTradeBadDebt { get; set; }

        /// <summary>
        /// DocumentRemark and the four ExtraRemark fields are optional free text of up to 100
        /// characters each per the metadata. No attribute here truncates or checks a longer value.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Document Remark")]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Extra Remark 1")]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Extra Remark 2")]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Extra Remark 3")]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(100)", Description = "Extra Remark 4")]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// DocumentNote is documented to stay blank even though it is listed as unbounded
        /// NVARCHAR(MAX).
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(MAX)", Description = "Document Note. Leave it blank")]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// IsCancel is a one-character Y/N string rather than a bool, so comparisons must use the
        /// exact text. It is documented to stay N, yet a new instance holds null until a caller
        /// sets it.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Cancel. (Y/N). Always N")]
        [DataMember]
        public string IsCancel { get; set; }

        /// <summary>
        /// CreateBy/CreateDate and EditBy/EditDate are all marked required and are not filled in
        /// automatically by this class. The caller sets the Create pair on insert and the Edit pair
        /// on each update.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Create By")]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(IsRequired = true, DataType = "DATETIME", Description = "Create Date")]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Edit By")]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(IsRequired = true, DataType = "DATETIME", Description = "Create Date")]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Stamp is documented as always 0, which matches the int default. It carries no OrmLite
        /// row-version attribute here, so this class does not use it for concurrency checks.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "INT", Description = "Record Stamp. Always 0")]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// The company ID scopes the record; like the other IDs it is a free string with no lookup
        /// in this type.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Company ID")]
        [DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// IsEnableGST is a Y/N text switch that sits alongside the paired WithGST/WithoutGST
        /// totals below. The class never reads it, so nothing here keeps those pairs in line with
        /// the flag.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Enabled GST? (Y/N)")]
        [DataMember]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// Each WithGST/WithoutGST pair is documented against the same detail total as its plain
        /// counterpart, here detail ItemGrossTotal. The class stores the three values independently
        /// and does not relate them.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public Decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public Decimal DocumentItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// The discount pair follows the same pattern against detail ItemDiscountAmount and needs
        /// the same manual upkeep.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public Decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public Decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        /// <summary>
        /// The total-price pair is documented against detail ItemTotalPrice, the same source as
        /// DocumentItemTotalPrice and DocumentNetAmount.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public Decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemTotalPrice")]
        [DataMember]
        public Decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Both GST amounts are documented as always 0, matching the decimal default, so an
        /// instance that never sets them keeps that rule in document and local currency.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "GST Amount. Always 0")]
        [DataMember]
        public Decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "GST Amount. Always 0")]
        [DataMember]
        public Decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// These local gross and discount totals, with their WithGST/WithoutGST splits, repeat the
        /// document-currency set above in local currency. At a rate of 1 each equals its
        /// document-currency twin.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public Decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public Decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemGrossTotal")]
        [DataMember]
        public Decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public Decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total of detail.ItemDiscountAmount")]
        [DataMember]
        public Decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// Posting accounts (trade, department, job, discount, tax) are plain strings. The sample
        /// values in the descriptions are examples only, and no default is applied.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Trade Debtor Account Number. Eg: 31000")]
        [DataMember]
        public string AccountNoTrade { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Department ID. Eg: COM")]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Job ID. Eg: NA")]
        [DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Number for Discount. Eg: 52000")]
        [DataMember]
        public string AccountNoDiscount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Number for Tax. Eg: 41010")]
        [DataMember]
        public string AccountNoTax { get; set; }

        /// <summary>
        /// This pair repeats the knock-off split of DocumentItemAppliedAmount and
        /// DocumentUnappliedAmount without the local-amount note, i.e. in document currency. At a
        /// rate of 1 both pairs hold the same figures.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total Applied Amount. Total knock-off amount that applied to outstanding invoices.")]
        [DataMember]
        public Decimal DocumentItemCurrencyAppliedAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount.")]
        [DataMember]
        public Decimal DocumentUnappliedCurrencyAmount { get; set; }

        /// <summary>
        /// Exchange gain and loss are kept as two separate non-negative-looking totals plus a
        /// stored net figure below. None of the three is derived inside this class.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total Currency Exchange Gain Amount.")]
        [DataMember]
        public Decimal DocumentItemExchangeGainAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total Currency Exchange Loss Amount.")]
        [DataMember] 
        public Decimal DocumentItemExchangeLossAmount { get; set; }

        /// <summary>
        /// Documented as gain minus loss: a gain of 5.00 and a loss of 2.00 give 3.00, and a gain
        /// of 1.00 against a loss of 4.00 gives -3.00. Decimal holds negative values, so a net loss
        /// needs no separate field.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Total Balance of Currency Exchange Amount (Gain - Loss).")]
        [DataMember]
        public Decimal DocumentItemExchangeGainLossAmount { get; set; }

        #region SST

        /// <summary>
        /// The service tax and sales tax switches are one-character Y/N strings, like IsEnableGST,
        /// and are not read anywhere in this type.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Enabled Service Tax? (Y/N)")]
        [DataMember]
        public string IsEnableSVT { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Enabled Sales Tax? (Y/N)")]
        [DataMember]
        public string IsEnableSLT { get; set; }

        /// <summary>
        /// The SST exemption certificate number is optional and up to 30 characters per the
        /// metadata; it is null when never set.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(30)", Description = "SST Exemption Certificate Number.")]
        [DataMember]
        public string SSTExemptionCertNumber { get; set; }

        #endregion

        #region E-Invoice MYS

        /// <summary>
        /// IsEnableEInvoiceMYS is a required one-character flag heading the e-invoice block. The
        /// class does not read it, so the fields below can be set whatever its value.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Enable E-Invoice MYS")]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        /// <summary>
        /// The document flow ID is required, while the per-document and overall status IDs are
        /// optional and may stay null.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(100)", Description = "AC E-Invoice Document Flow ID")]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "AC E-Invoice Document Status ID")]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "AC E-Invoice Document Overall Status ID")]
        [DataMember]
        public string AcEInvoiceDocumentOverallStatusID { get; set; }

        /// <summary>
        /// The consolidated submit dates are DateTime?, so null means "not set", unlike the
        /// non-nullable dates elsewhere that fall back to DateTime.MinValue.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "Consolidated E-Invoice Eligible Submit Date From")]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateFrom { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "Consolidated E-Invoice Eligible Submit Date To")]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateTo { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "Consolidated E-Invoice Scheduled Submit Date")]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceScheduledSubmitDate { get; set; }

        /// <summary>
        /// IsConsolidatedEInvoice is a required one-character flag. The consolidated e-invoice
        /// number below is optional, and nothing here ties the two together.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Consolidated E-Invoice")]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Document Number Consolidated")]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// Registration names for supplier and buyer allow up to 300 characters per the metadata,
        /// more than most other text fields here.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Registration Name Supplier")]
        [DataMember]
        public string EInvoiceRegName_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Registration Name Buyer")]
        [DataMember]
        public string EInvoiceRegName_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration TIN Supplier")]
        [DataMember]
        public string EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration Number Supplier")]
        [DataMember]
        public string EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// Supplier, buyer and shipping recipient each get the same group: a required is-Malaysian
        /// flag, an optional registration type and separate NRIC, PASSPORT, BRN and ARMY number
        /// fields. All four numbers are stored side by side and are not tied to the chosen type by
        /// this class.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Supplier Is Malaysian")]
        [DataMember]
        public string EInvoiceSupplierIsMalaysian { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Supplier Registration Type")]
        [DataMember]
        public string EInvoiceSupplierRegType { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Supplier Registration Number NRIC")]
        [DataMember]
        public string EInvoiceSupplierRegNumber_NRIC { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Supplier Registration Number PASSPORT")]
        [DataMember]
        public string EInvoiceSupplierRegNumber_PASSPORT { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Supplier Registration Number BRN")]
        [DataMember]
        public string EInvoiceSupplierRegNumber_BRN { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Supplier Registration Number ARMY")]
        [DataMember]
        public string EInvoiceSupplierRegNumber_ARMY { get; set; }

        /// <summary>
        /// The SST and tourism tax registration numbers for the supplier are optional strings of up
        /// to 40 characters.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration SST Number Supplier")]
        [DataMember]
        public string EInvoiceRegSSTNumber_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration Tourism Tax Reg Number Supplier")]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        /// <summary>
        /// Both registration emails are listed as NVARCHAR(320); as elsewhere, that size is
        /// documentation and not a check.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(320)", Description = "E-Invoice Registration Email Supplier")]
        [DataMember]
        public string EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// The supplier MSIC ID is limited to five characters per the metadata, and the business
        /// activity description that follows is a free-text companion to it.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(5)", Description = "AC E-Invoice Supplier MSIC ID Supplier")]
        [DataMember]
        public string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Registration Business Activity Description Supplier")]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        /// <summary>
        /// The buyer registration fields mirror the supplier ones above, minus the MSIC, business
        /// activity and tourism tax fields.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration TIN Buyer")]
        [DataMember]
        public string EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration Number Buyer")]
        [DataMember]
        public string EInvoiceRegNumber_Buyer { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Buyer Is Malaysian")]
        [DataMember]
        public string EInvoiceBuyerIsMalaysian { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Buyer Registration Type")]
        [DataMember]
        public string EInvoiceBuyerRegType { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Buyer Registration Number NRIC")]
        [DataMember]
        public string EInvoiceBuyerRegNumber_NRIC { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Buyer Registration Number PASSPORT")]
        [DataMember]
        public string EInvoiceBuyerRegNumber_PASSPORT { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Buyer Registration Number BRN")]
        [DataMember]
        public string EInvoiceBuyerRegNumber_BRN { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Buyer Registration Number ARMY")]
        [DataMember]
        public string EInvoiceBuyerRegNumber_ARMY { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Registration SST Number Buyer")]
        [DataMember]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(320)", Description = "E-Invoice Registration Email Buyer")]
        [DataMember]
        public string EInvoiceRegEmail_Buyer { get; set; }

        /// <summary>
        /// The supplier, buyer and shipping recipient addresses each use three lines of up to 150
        /// characters, a postal zone and city of up to 50, and state and country as ID references
        /// of up to 20.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 0 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine0_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 1 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine1_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 2 Supplier")]
        [DataMember]
        public string EInvoiceAddressLine2_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Address Postal Zone Supplier")]
        [DataMember]
        public string EInvoiceAddressPostalZone_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Address City Name Supplier")]
        [DataMember]
        public string EInvoiceAddressCityName_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address State ID Supplier")]
        [DataMember]
        public string AcEInvoiceAddressStateID_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address Country ID Supplier")]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 0 Buyer")]
        [DataMember]
        public string EInvoiceAddressLine0_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 1 Buyer")]
        [DataMember]
        public string EInvoiceAddressLine1_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Address Line 2 Buyer")]
        [DataMember]
        public string EInvoiceAddressLine2_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Address Postal Zone Buyer")]
        [DataMember]
        public string EInvoiceAddressPostalZone_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Address City Name Buyer")]
        [DataMember]
        public string EInvoiceAddressCityName_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address State ID Buyer")]
        [DataMember]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address Country ID Buyer")]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        /// <summary>
        /// Contact numbers for supplier and buyer are optional strings of up to 20 characters.
        /// Being text, they keep any leading zeros or symbols.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Registration Contact Number Supplier")]
        [DataMember]
        public string EInvoiceRegContactNumber_Supplier { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Registration Contact Number Buyer")]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// EInvoiceVersion, the document type ID and the e-invoice document number are optional
        /// strings. The e-invoice number is separate from AcSupCreditNoteMID and
        /// SupplierCreditNoteNumber.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Version")]
        [DataMember]
        public string EInvoiceVersion { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Document Type ID")]
        [DataMember]
        public string AcEInvoiceDocumentTypeID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Document Number")]
        [DataMember]
        public string EInvoiceDocumentNumber { get; set; }

        /// <summary>
        /// The original validation UUID is kept as a string of up to 40 characters; no Guid parsing
        /// happens in this class.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Validation UUID Original")]
        [DataMember]
        public string EInvoiceValidationUUID_Original { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Cancel Reason")]
        [DataMember]
        public string EInvoiceCancelReason { get; set; }

        /// <summary>
        /// EInvoiceDate and EInvoiceDateTime are marked optional but are non-nullable DateTime. An
        /// unset value is therefore DateTime.MinValue and is serialized as such rather than
        /// omitted.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Date")]
        [DataMember]
        public DateTime EInvoiceDate { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice DateTime")]
        [DataMember]
        public DateTime EInvoiceDateTime { get; set; }

        /// <summary>
        /// The issuer digital signature is an unbounded string field; this class neither produces
        /// nor checks its content.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(-1)", Description = "E-Invoice Issuer Digital Signature")]
        [DataMember]
        public string EInvoiceIssuerDigitalSignature { get; set; }

        /// <summary>
        /// The e-invoice currency ID (up to five characters) and its six-decimal rate are separate
        /// from AcCurrencyID and CurrencyRate. Both pairs must be set, since a new instance holds
        /// null and 0.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(5)", Description = "AC E-Invoice Currency ID")]
        [DataMember]
        public string AcEInvoiceCurrencyID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 6)", Description = "E-Invoice Currency Rate")]
        [DataMember]
        public Decimal EInvoiceCurrencyRate { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Billing Frequency ID")]
        [DataMember]
        public string AcEInvoiceBillingFrequencyID { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Billing Period Start Date")]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Billing Period End Date")]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        /// <summary>
        /// The document tax type ID pairs with the per-tax-type tax and taxable amounts that
        /// follow. All three are stored values with no calculation behind them here.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Item Tax Type ID Document")]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID_Document { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Document Tax Amount Per Tax Type")]
        [DataMember]
        public Decimal EInvoiceDocumentTaxAmountPerTaxType { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Document Total Taxable Amount Per Tax Type")]
        [DataMember]
        public Decimal EInvoiceDocumentTotalTaxableAmountPerTaxType { get; set; }

        /// <summary>
        /// The exemption details are optional text, while the exempted amount is a required decimal
        /// that defaults to 0.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Document Tax Exemption Details")]
        [DataMember]
        public string EInvoiceDocumentTaxExemptionDetails { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Document Amount Exempted From Tax")]
        [DataMember]
        public Decimal EInvoiceDocumentAmountExemptedFromTax { get; set; }

        /// <summary>
        /// The e-invoice totals are stored apart from the Document* totals above. The class does
        /// not derive one set from the other, so both sets need filling in for the same credit
        /// note.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Excluding Tax")]
        [DataMember]
        public Decimal EInvoiceTotalExcludingTax { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Including Tax")]
        [DataMember]
        public Decimal EInvoiceTotalIncludingTax { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Net Amount")]
        [DataMember]
        public Decimal EInvoiceTotalNetAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Discount Value")]
        [DataMember]
        public Decimal EInvoiceTotalDiscountValue { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Fee Charge Amount")]
        [DataMember]
        public Decimal EInvoiceTotalFeeChargeAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Tax Amount")]
        [DataMember]
        public Decimal EInvoiceTotalTaxAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Total Payable Amount")]
        [DataMember]
        public Decimal EInvoiceTotalPayableAmount { get; set; }

        /// <summary>
        /// The e-invoice rounding amount is its own field, separate from DocumentCentBalance;
        /// nothing links the two here.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Rounding Amount")]
        [DataMember]
        public Decimal EInvoiceRoundingAmount { get; set; }

        /// <summary>
        /// Payment mode ID, supplier bank account number and payment terms are optional strings of
        /// up to 20, 150 and 300 characters.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Payment Mode ID")]
        [DataMember]
        public string AcEInvoicePaymentModeID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Supplier Bank Account Number")]
        [DataMember]
        public string EInvoiceSupplierBankAccountNumber { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Payment Terms")]
        [DataMember]
        public string EInvoicePaymentTerms { get; set; }

        /// <summary>
        /// The prepayment amount is a required decimal defaulting to 0, while its date, date-time
        /// and reference are optional. The two dates are DateTime?, so null marks them unset.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Pre Payment Amount")]
        [DataMember]
        public Decimal EInvoicePrePaymentAmount { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Pre Payment Date")]
        [DataMember]
        public DateTime? EInvoicePrePaymentDate { get; set; }

        [ApiMember(IsRequired = false, DataType = "DATETIME", Description = "E-Invoice Pre Payment DateTime")]
        [DataMember]
        public DateTime? EInvoicePrePaymentDateTime { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Pre Payment Reference Number")]
        [DataMember]
        public string EInvoicePrePaymentReferenceNumber { get; set; }

        /// <summary>
        /// The bill reference number is optional text of up to 150 characters.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Bill Reference Number")]
        [DataMember]
        public string EInvoiceBillReferenceNumber { get; set; }

        /// <summary>
        /// These two required one-character flags head the shipping recipient block. The class does
        /// not copy buyer details into the recipient fields when billing and shipping are the same.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Is Shipping Recipient Applicable")]
        [DataMember]
        public string EInvoiceIsShippingRecipientApplicable { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Is Billing Same As Shipping")]
        [DataMember]
        public string EInvoiceIsBillingSameAsShipping { get; set; }

        /// <summary>
        /// The shipping recipient name allows up to 300 characters. The address, TIN and
        /// registration fields that follow mirror the supplier and buyer groups.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Shipping Recipient Name")]
        [DataMember]
        public string EInvoiceShippingRecipientName { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Shipping Recipient Address Line 0")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine0 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Shipping Recipient Address Line 1")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine1 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(150)", Description = "E-Invoice Shipping Recipient Address Line 2")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine2 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Shipping Recipient Address Postal Zone")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressPostalZone { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(50)", Description = "E-Invoice Shipping Recipient Address City Name")]
        [DataMember]
        public string EInvoiceShippingRecipientAddressCityName { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address State ID Shipping Recipient")]
        [DataMember]
        public string AcEInvoiceAddressStateID_ShippingRecipient { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Address Country ID Shipping Recipient")]
        [DataMember]
        public string AcEInvoiceAddressCountryID_ShippingRecipient { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient TIN")]
        [DataMember]
        public string EInvoiceShippingRecipientTIN { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Shipping Recipient Is Malaysian")]
        [DataMember]
        public string EInvoiceShippingRecipientIsMalaysian { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Shipping Recipient Reg Type")]
        [DataMember]
        public string EInvoiceShippingRecipientRegType { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number NRIC")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_NRIC { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number PASSPORT")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_PASSPORT { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number BRN")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_BRN { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "E-Invoice Shipping Recipient Reg Number ARMY")]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_ARMY { get; set; }

        /// <summary>
        /// The customs form reference is capped at 12 characters and the incoterms at three per the
        /// metadata, far tighter than the 300-character trade agreement and exporter fields that
        /// follow.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(12)", Description = "E-Invoice Customs Form Reference Number")]
        [DataMember]
        public string EInvoiceCustomsFormReferenceNumber { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(3)", Description = "E-Invoice Incoterms")]
        [DataMember]
        public string EInvoiceIncoterms { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Free Trade Agreement")]
        [DataMember]
        public string EInvoiceFreeTradeAgreement { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Authorisation Number For Certified Exporter")]
        [DataMember]
        public string EInvoiceAuthorisationNumberForCertifiedExporter { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Customs Form No2 Reference Number")]
        [DataMember]
        public string EInvoiceCustomsFormNo2ReferenceNumber { get; set; }

        /// <summary>
        /// The additional discount and fee amounts are required decimals that start at 0. They are
        /// independent of the document discount fields documented as unused above.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Additional Discount Amount")]
        [DataMember]
        public Decimal EInvoiceAdditionalDiscountAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Additional Fee Amount")]
        [DataMember]
        public Decimal EInvoiceAdditionalFeeAmount { get; set; }

        /// <summary>
        /// The other-charges group is a required one-character switch, a required amount defaulting
        /// to 0 and optional reason text. Setting the amount does not change the flag.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "E-Invoice Other Charges Is Enabled")]
        [DataMember]
        public string EInvoiceOtherChargesIsEnabled { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Other Charges Amount")]
        [DataMember]
        public Decimal EInvoiceOtherChargesAmount { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Other Charges Reason")]
        [DataMember]
        public string EInvoiceOtherChargesReason { get; set; }

        /// <summary>
        /// The match type, match document number and match reference number are all required
        /// strings of up to 20 characters. They remain null until the caller fills them.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "E-Invoice Match Type")]
        [DataMember]
        public string EInvoiceMatchType { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "E-Invoice Match Document No")]
        [DataMember]
        public string EInvoiceMatchDocumentNo { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "E-Invoice Match Reference Number")]
        [DataMember]
        public string EInvoiceMatchReferenceNumber { get; set; }

        #endregion
    }
}
