/*
 * Carries one supplier debit note header as a flat record. It holds identifiers, document-currency
 * and local-currency totals, tax flags, ledger account codes and audit fields, followed by a large
 * block of e-invoice party, address, payment and shipping data. No member holds logic; every one
 * is an auto-property, so any sum, conversion or default that the descriptions mention must be set
 * by the code that fills the object. DataContract and DataMember control serialization, PrimaryKey
 * and Alias give the ServiceStack OrmLite table mapping, and ApiMember supplies the text shown in
 * the service's API metadata. A new instance starts with 0 in every number, default(DateTime) in
 * every non-nullable date and null in every string, and those values travel on unless a caller
 * overwrites them.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types.SupplierDebitNote
{
    /// <summary>
    /// With DataContract on the class, DataContractSerializer writes only members marked
    /// DataMember. Every property here carries that mark, so a property added later without
    /// DataMember would be left out of that serializer's output while still being mapped by
    /// OrmLite.
    /// </summary>
    [DataContract]
    public class AcSupDebitNoteM
    {
        /// <summary>
        /// This string key has no auto-increment, so the caller must assign a unique number before
        /// an insert. OrmLite uses this property to find the row in single-row updates and deletes.
        /// IsRequired and DataType in ApiMember only describe the field in the API metadata;
        /// nothing in this class rejects a null or a value longer than 20 characters.
        /// </summary>
        [ApiMember(Description = "Debit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcSupDebitNoteMID { get; set; }

        /// <summary>
        /// The supplier code is a bare string. Nothing here checks it against a supplier record, so
        /// a mistyped code is carried through unchanged.
        /// </summary>
        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupplierID { get; set; }

        /// <summary>
        /// The location code is kept as plain text and has no link to other types in this class.
        /// </summary>
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate is a DateTime, so it can carry a time of day even though its description
        /// says DATE. Nothing in this class strips the time part, and an unset value stays at
        /// default(DateTime) because the type cannot be null.
        /// </summary>
        [ApiMember(Description = "Debit Note Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// The term code is a string, and this class derives nothing from it, such as a due date.
        /// </summary>
        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }

        /// <summary>
        /// The alias equals the property name, so the mapped column name is the same with or
        /// without it. Editing only the alias string would point the property at a differently
        /// named column.
        /// </summary>
        [Alias("SupplierDONumber")]
        [ApiMember(Description = "Supplier DO Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string SupplierDONumber { get; set; }

        /// <summary>
        /// This alias also matches the property name. Unlike SupplierDONumber just above, the
        /// supplier's own invoice number is marked required in the metadata.
        /// </summary>
        [Alias("SupplierInvoiceNumber")]
        [ApiMember(Description = "Supplier Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string SupplierInvoiceNumber { get; set; }

        /// <summary>
        /// Per its description, this field holds the sum of the detail lines' ItemGrossTotal. For
        /// example, two lines of 50.00 and 30.00 would give 80.00. The sum is computed outside this
        /// class, and nothing here recalculates it if lines change.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }

        /// <summary>
        /// This field holds the sum of the detail lines' ItemDiscountAmount and is kept in step
        /// with them only by the code that fills it.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }

        /// <summary>
        /// DocumentNetAmount and DocumentLocalItemTotalPrice carry the same description as this
        /// field, so while the document-level discount stays 0 all three are described as the same
        /// sum.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// The description asks for this to be left blank. Any string a caller puts here is still
        /// stored and serialized as is.
        /// </summary>
        [ApiMember(Description = "Document Discount Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string DocumentDiscountType { get; set; }

        /// <summary>
        /// The description says this is always 0, but the property accepts any decimal, and no line
        /// in this class forces or checks that value.
        /// </summary>
        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentDiscountAmount { get; set; }

        /// <summary>
        /// Per its description, this field carries the sum of the detail lines' ItemTotalPrice. It
        /// is the figure the cent adjustment below applies to.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// The description calls this a rounding adjustment. Read literally, the final amount is
        /// the net amount minus this balance: 100.03 net with 0.03 here gives 100.00. This class
        /// neither computes nor checks that relation.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        /// <summary>
        /// The final payable figure after cent rounding, stored as set by the caller. The class
        /// keeps it in no relation to the fields above.
        /// </summary>
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// The described default is only documentation. A new instance starts with null here, so a
        /// caller that wants the default currency code must assign it.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// The metadata gives six decimal places, so a rate such as 4.123456 fits, while the amount
        /// fields carry two. A new instance holds 0, not the described default of 1, so a caller
        /// that skips this field sends a zero rate.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// The Local fields mirror the document-currency totals above. No conversion through
        /// CurrencyRate happens in this class; whoever fills the object must store already
        /// converted figures.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        /// <summary>
        /// This is the local-currency counterpart of DocumentDiscountAmount. It is also described
        /// as always 0 and is equally unchecked.
        /// </summary>
        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }

        /// <summary>
        /// This is the local-currency net total. It is described with the same ItemTotalPrice sum
        /// as its document-currency twin.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalNetAmount { get; set; }

        /// <summary>
        /// This is the cent rounding adjustment in local currency. It is set independently of
        /// DocumentCentBalance.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalCentBalance { get; set; }

        /// <summary>
        /// This is the local-currency final amount. Like the document-currency one, it is stored as
        /// given.
        /// </summary>
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// The alias again equals the property name. This field holds the system number of the
        /// related supplier invoice, which is separate from the supplier-issued
        /// SupplierInvoiceNumber above, and it is marked required in the metadata.
        /// </summary>
        [Alias("AcSupInvoiceMID")]
        [ApiMember(Description = "Supplier Invoice Number (System)", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupInvoiceMID { get; set; }

        /// <summary>
        /// The reason text is required in the metadata and described as at most 100 characters.
        /// This class neither trims nor truncates longer input.
        /// </summary>
        [ApiMember(Description = "Document Reason", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string DocumentReason { get; set; }

        /// <summary>
        /// This is an optional free-text reference. A null here is simply serialized as null.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        /// <summary>
        /// This is an optional remark of up to 100 characters per the metadata, with no checks in
        /// this class.
        /// </summary>
        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// The four ExtraRemark fields are independent optional strings with the same described
        /// length. None of them depends on the others.
        /// </summary>
        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// Per its description, this field should stay blank. Unlike the remarks, it is described
        /// as NVARCHAR(MAX).
        /// </summary>
        [ApiMember(Description = "Document Note. Leave it blank", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// The Y/N flags in this class are single-character strings, not bool. Any other character,
        /// or null, passes through unchanged, and the description says this one is always N.
        /// </summary>
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }

        /// <summary>
        /// The audit fields are plain properties. This class sets no user or timestamp itself, so
        /// the caller must supply them.
        /// </summary>
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// CreateDate is non-nullable and stays at default(DateTime) if the caller does not set it.
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// EditBy is marked required in the metadata, so an edit-user string is expected even on a
        /// record that was never edited after creation.
        /// </summary>
        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        /// <summary>
        /// EditDate is a separate non-nullable timestamp from CreateDate. It is stored
        /// independently and defaults to default(DateTime).
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// The int defaults to 0, which matches the described "always 0". Nothing here increments
        /// it on change.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// The company code is a string stored as given; no check in this class ties it to the
        /// other code fields.
        /// </summary>
        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// This is a Y/N string flag. The GST amount fields below are present and serialized
        /// whatever its value.
        /// </summary>
        [ApiMember(Description = "Is Enabled GST? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// Each WithGST and WithoutGST pair carries the same "Total of ..." description as its
        /// combined total. How a total is split between the two halves is decided by the code that
        /// fills them.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        /// <summary>
        /// This is the gross total half described as without GST. In this class it is an ordinary
        /// decimal with no tie to its WithGST partner.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// This is the discount total with GST, filled independently of DocumentItemDiscountTotal.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        /// <summary>
        /// This is the discount total without GST, set by the caller like its partner.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        /// <summary>
        /// This is the item total price with GST. As with the other splits, nothing here adds the
        /// two halves back to DocumentItemTotalPrice.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        /// <summary>
        /// This is the item total price without GST, stored as given.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// The GST amount is described as always 0. Since a decimal defaults to 0, an untouched
        /// instance already matches that description.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; }

        /// <summary>
        /// This is the local-currency GST amount, also described as always 0.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// The local gross totals mirror the document-currency gross figures and depend on the
        /// caller having applied the rate.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        /// <summary>
        /// This is the local gross total with GST, set independently of its document-currency twin.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        /// <summary>
        /// This is the local gross total without GST.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// This is the local discount total with GST.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        /// <summary>
        /// This is the local discount total without GST.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// The ledger account fields hold account codes as strings, as the examples in the
        /// descriptions show. This class does not check that they exist.
        /// </summary>
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoTrade { get; set; }

        /// <summary>
        /// This is the department code for the ledger postings. It is required in the metadata and
        /// unvalidated here.
        /// </summary>
        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        /// <summary>
        /// This is the job code for the postings, also a plain string.
        /// </summary>
        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// This is the discount ledger account code, stored as text.
        /// </summary>
        [ApiMember(Description = "Account Number for Discount. Eg: 52000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoDiscount { get; set; }

        /// <summary>
        /// This is the tax ledger account code, stored as text.
        /// </summary>
        [ApiMember(Description = "Account Number for Tax. Eg: 41010", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoTax { get; set; }

        /// <summary>
        /// The service tax and sales tax flags are separate Y/N strings, and nothing here prevents
        /// both from being Y.
        /// </summary>
        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableSVT { get; set; }

        /// <summary>
        /// This is the sales tax flag, with the same single-character convention as the other
        /// flags.
        /// </summary>
        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableSLT { get; set; }

        /// <summary>
        /// This is an optional exemption certificate number, described as at most 30 characters.
        /// Whether it is filled is not tied to the tax flags above.
        /// </summary>
        [ApiMember(Description = "SST Exemption Certificate Number.", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public string SSTExemptionCertNumber { get; set; }

        /// <summary>
        /// GSTDocumentDate is a non-nullable date separate from DocumentDate. It defaults to
        /// default(DateTime) when not set.
        /// </summary>
        [ApiMember(Description = "GST Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime GSTDocumentDate { get; set; }

        /// <summary>
        /// This is a purchase group key of up to 40 characters per the metadata, stored without
        /// lookup.
        /// </summary>
        [ApiMember(Description = "AcPurchaseGroupMID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string AcPurchaseGroupMID { get; set; }

        /// <summary>
        /// This Y/N flag does not remove the e-invoice fields below. They exist and are serialized
        /// on every instance, filled or not.
        /// </summary>
        [ApiMember(Description = "Is Enable E-Invoice MYS", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        /// <summary>
        /// The flow ID is required in the metadata, while the two status IDs that follow are
        /// optional.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Flow ID", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        /// <summary>
        /// This is an optional status code, stored as given.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        /// <summary>
        /// This is an optional overall status code, independent of the status above.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Overall Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentOverallStatusID { get; set; }

        /// <summary>
        /// These consolidation dates are nullable, so null means not set. By contrast, non-nullable
        /// DateTime fields elsewhere cannot express absence and fall back to default(DateTime).
        /// </summary>
        [ApiMember(Description = "Consolidated E-Invoice Eligible Submit Date From", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateFrom { get; set; }

        /// <summary>
        /// This is the end of the eligible window. Nothing here checks that it falls after the
        /// start date.
        /// </summary>
        [ApiMember(Description = "Consolidated E-Invoice Eligible Submit Date To", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateTo { get; set; }

        /// <summary>
        /// This is an optional scheduled submit time, stored as given.
        /// </summary>
        [ApiMember(Description = "Consolidated E-Invoice Scheduled Submit Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceScheduledSubmitDate { get; set; }

        /// <summary>
        /// This Y/N flag is required in the metadata. The consolidated document number below is
        /// optional.
        /// </summary>
        [ApiMember(Description = "Is Consolidated E-Invoice", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        /// <summary>
        /// This is the document number used when the record is consolidated, up to 50 characters
        /// per the metadata.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Number Consolidated", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// The supplier and buyer party fields come in mirrored pairs marked by the _Supplier and
        /// _Buyer suffixes. Each pair is set independently of the other.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Supplier { get; set; }

        /// <summary>
        /// This is the buyer's registered name. At up to 300 characters per the metadata, it is the
        /// longest text in the party block.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Buyer { get; set; }

        /// <summary>
        /// This is the supplier's TIN string, described as at most 40 characters.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Supplier { get; set; }

        /// <summary>
        /// This is a general supplier registration number, separate from the per-type numbers
        /// below.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// The IsMalaysian flags are required Y/N strings. This class does not use them to decide
        /// which registration fields are filled.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceSupplierIsMalaysian { get; set; }

        /// <summary>
        /// Each registration type below has its own number field. Nothing here links the value of
        /// RegType to which of those fields is set, so several may be filled at once.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegType { get; set; }

        /// <summary>
        /// This is the supplier's NRIC number field, used as the name stands.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_NRIC { get; set; }

        /// <summary>
        /// This is the supplier's PASSPORT number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_PASSPORT { get; set; }

        /// <summary>
        /// This is the supplier's BRN number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_BRN { get; set; }

        /// <summary>
        /// This is the supplier's ARMY number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_ARMY { get; set; }

        /// <summary>
        /// This is the supplier's SST registration number, an optional string.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber_Supplier { get; set; }

        /// <summary>
        /// This is the supplier's tourism tax registration number, up to 40 characters per the
        /// metadata.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Tourism Tax Reg Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        /// <summary>
        /// The email fields are described at 320 characters. No email format check happens in this
        /// class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// This is the supplier's MSIC code, described as at most 5 characters.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier MSIC ID Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        /// <summary>
        /// This is the free-text business activity description that goes with the code above.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Business Activity Description Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        /// <summary>
        /// This is the buyer's TIN, the counterpart of EInvoiceRegTIN_Supplier.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Buyer { get; set; }

        /// <summary>
        /// This is the buyer's general registration number.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Buyer { get; set; }

        /// <summary>
        /// This is the buyer's IsMalaysian flag, required like the supplier's.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceBuyerIsMalaysian { get; set; }

        /// <summary>
        /// As with the supplier, the buyer RegType is not tied to the per-type numbers below.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegType { get; set; }

        /// <summary>
        /// This is the buyer's NRIC number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_NRIC { get; set; }

        /// <summary>
        /// This is the buyer's PASSPORT number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_PASSPORT { get; set; }

        /// <summary>
        /// This is the buyer's BRN number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_BRN { get; set; }

        /// <summary>
        /// This is the buyer's ARMY number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_ARMY { get; set; }

        /// <summary>
        /// This is the buyer's SST registration number.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }

        /// <summary>
        /// This is the buyer's email, with the same 320-character description as the supplier's.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Buyer { get; set; }

        /// <summary>
        /// Each party address uses lines numbered 0 to 2, plus a postal zone, city, state code and
        /// country code. All of these are optional strings.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine0_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine1_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine2_Supplier { get; set; }

        /// <summary>
        /// This is the supplier's postal zone, kept as a string so leading zeros survive.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Postal Zone Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone_Supplier { get; set; }

        /// <summary>
        /// This is the supplier's city name.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName_Supplier { get; set; }

        /// <summary>
        /// The state and country fields hold codes, not names. This class does not resolve them.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Supplier { get; set; }

        /// <summary>
        /// This is the supplier's country code.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Country ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Supplier { get; set; }

        /// <summary>
        /// The buyer address mirrors the supplier address field for field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 0 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine0_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine1_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine2_Buyer { get; set; }

        /// <summary>
        /// This is the buyer's postal zone.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone_Buyer { get; set; }

        /// <summary>
        /// This is the buyer's city name.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address City Name Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName_Buyer { get; set; }

        /// <summary>
        /// This is the buyer's state code.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        /// <summary>
        /// This is the buyer's country code.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Country ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        /// <summary>
        /// The contact numbers are strings of up to 20 characters per the metadata, so formatting
        /// characters are kept.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Supplier { get; set; }

        /// <summary>
        /// This is the buyer's contact number.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// This is an optional version string for the e-invoice data, stored as given.
        /// </summary>
        [ApiMember(Description = "E-Invoice Version", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceVersion { get; set; }

        /// <summary>
        /// This is an optional document type code, stored as given.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Type ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentTypeID { get; set; }

        /// <summary>
        /// This is the e-invoice document number, separate from AcSupDebitNoteMID.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber { get; set; }

        /// <summary>
        /// This is an optional UUID string of up to 40 characters per the metadata, stored as text
        /// and not parsed.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation UUID Original", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationUUID_Original { get; set; }

        /// <summary>
        /// This is an optional cancel reason. It is not linked to IsCancel.
        /// </summary>
        [ApiMember(Description = "E-Invoice Cancel Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCancelReason { get; set; }

        /// <summary>
        /// Although its metadata marks it as optional, this DateTime cannot be null, so an unset
        /// value is sent as default(DateTime) rather than left absent.
        /// </summary>
        [ApiMember(Description = "E-Invoice Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDate { get; set; }

        /// <summary>
        /// The same non-nullable behaviour applies to EInvoiceDateTime, which is kept apart from
        /// EInvoiceDate.
        /// </summary>
        [ApiMember(Description = "E-Invoice DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDateTime { get; set; }

        /// <summary>
        /// The signature is carried as an opaque string, and this class neither builds nor checks
        /// it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Issuer Digital Signature", DataType = "NVARCHAR(-1)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIssuerDigitalSignature { get; set; }

        /// <summary>
        /// The e-invoice currency code is separate from AcCurrencyID, and the two are not kept in
        /// step here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Currency ID", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceCurrencyID { get; set; }

        /// <summary>
        /// EInvoiceCurrencyRate is required in the metadata but starts at 0 in a new instance. It
        /// is independent of CurrencyRate.
        /// </summary>
        [ApiMember(Description = "E-Invoice Currency Rate", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceCurrencyRate { get; set; }

        /// <summary>
        /// The billing frequency is an optional code, and the period dates are nullable, so null
        /// means no period.
        /// </summary>
        [ApiMember(Description = "E-Invoice Billing Frequency ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceBillingFrequencyID { get; set; }

        /// <summary>
        /// This is the start of the billing period. It is not checked against the end date.
        /// </summary>
        [ApiMember(Description = "E-Invoice Billing Period Start Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        /// <summary>
        /// This is the end of the billing period, nullable like the start.
        /// </summary>
        [ApiMember(Description = "E-Invoice Billing Period End Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        /// <summary>
        /// Each "per tax type" amount is a single decimal on the header, so only one tax type's
        /// figures fit on this record.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Tax Type ID Document", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID_Document { get; set; }

        /// <summary>
        /// This is the tax amount for that single tax type. It defaults to 0.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Tax Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentTaxAmountPerTaxType { get; set; }

        /// <summary>
        /// This is the taxable amount for that tax type, stored as given.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Total Taxable Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentTotalTaxableAmountPerTaxType { get; set; }

        /// <summary>
        /// This is optional exemption text that goes with the amount exempted below.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentTaxExemptionDetails { get; set; }

        /// <summary>
        /// This is the exempted amount, a required decimal that defaults to 0.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentAmountExemptedFromTax { get; set; }

        /// <summary>
        /// The e-invoice totals are stored as given. Whether they agree with each other or with the
        /// Document fields depends entirely on the code that fills them.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalExcludingTax { get; set; }

        /// <summary>
        /// This is the total including tax, set independently of the excluding-tax total.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Including Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalIncludingTax { get; set; }

        /// <summary>
        /// This is the e-invoice net amount, separate from DocumentNetAmount.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Net Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalNetAmount { get; set; }

        /// <summary>
        /// This is the total discount value, a required decimal.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Discount Value", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalDiscountValue { get; set; }

        /// <summary>
        /// This is the total fee or charge amount, which defaults to 0.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Fee Charge Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalFeeChargeAmount { get; set; }

        /// <summary>
        /// This is the total tax amount, not derived here from the per-type figures.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalTaxAmount { get; set; }

        /// <summary>
        /// This is the payable total, stored as given.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Payable Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalPayableAmount { get; set; }

        /// <summary>
        /// This is the e-invoice rounding amount, separate from DocumentCentBalance.
        /// </summary>
        [ApiMember(Description = "E-Invoice Rounding Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceRoundingAmount { get; set; }

        /// <summary>
        /// This is an optional payment mode code.
        /// </summary>
        [ApiMember(Description = "E-Invoice Payment Mode ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoicePaymentModeID { get; set; }

        /// <summary>
        /// This is the supplier bank account as text of up to 150 characters per the metadata.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Bank Account Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierBankAccountNumber { get; set; }

        /// <summary>
        /// These are free-text payment terms, separate from AcTermID.
        /// </summary>
        [ApiMember(Description = "E-Invoice Payment Terms", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoicePaymentTerms { get; set; }

        /// <summary>
        /// The prepayment amount is a required decimal defaulting to 0, while its date fields below
        /// are nullable.
        /// </summary>
        [ApiMember(Description = "E-Invoice Pre Payment Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoicePrePaymentAmount { get; set; }

        /// <summary>
        /// This is the prepayment date, where null means none.
        /// </summary>
        [ApiMember(Description = "E-Invoice Pre Payment Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDate { get; set; }

        /// <summary>
        /// This is the prepayment date-time, kept apart from the date above.
        /// </summary>
        [ApiMember(Description = "E-Invoice Pre Payment DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDateTime { get; set; }

        /// <summary>
        /// This is the prepayment reference, an optional string.
        /// </summary>
        [ApiMember(Description = "E-Invoice Pre Payment Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoicePrePaymentReferenceNumber { get; set; }

        /// <summary>
        /// This is the bill reference number, an optional string.
        /// </summary>
        [ApiMember(Description = "E-Invoice Bill Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBillReferenceNumber { get; set; }

        /// <summary>
        /// The two shipping flags are required Y/N strings. The recipient fields below are still
        /// present whatever their value.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Shipping Recipient Applicable", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceIsShippingRecipientApplicable { get; set; }

        /// <summary>
        /// This is the flag for billing being the same as shipping. Nothing here copies the buyer
        /// address into the shipping fields.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Billing Same As Shipping", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceIsBillingSameAsShipping { get; set; }

        /// <summary>
        /// The shipping recipient fields mirror the supplier and buyer party fields.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Name", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientName { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 0", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine0 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 1", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine1 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 2", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressLine2 { get; set; }

        /// <summary>
        /// This is the recipient's postal zone.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Address Postal Zone", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressPostalZone { get; set; }

        /// <summary>
        /// This is the recipient's city name.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Address City Name", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressCityName { get; set; }

        /// <summary>
        /// This is the recipient's state code.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_ShippingRecipient { get; set; }

        /// <summary>
        /// This is the recipient's country code.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Country ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_ShippingRecipient { get; set; }

        /// <summary>
        /// This is the recipient's TIN.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient TIN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientTIN { get; set; }

        /// <summary>
        /// This is the recipient's general registration number.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber { get; set; }

        /// <summary>
        /// This is the recipient's IsMalaysian flag, required in the metadata.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceShippingRecipientIsMalaysian { get; set; }

        /// <summary>
        /// The recipient RegType is not tied to the per-type numbers below.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegType { get; set; }

        /// <summary>
        /// This is the recipient's NRIC number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_NRIC { get; set; }

        /// <summary>
        /// This is the recipient's PASSPORT number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_PASSPORT { get; set; }

        /// <summary>
        /// This is the recipient's BRN number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_BRN { get; set; }

        /// <summary>
        /// This is the recipient's ARMY number field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_ARMY { get; set; }

        /// <summary>
        /// This is an optional customs reference, described as at most 12 characters.
        /// </summary>
        [ApiMember(Description = "E-Invoice Customs Form Reference Number", DataType = "NVARCHAR(12)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCustomsFormReferenceNumber { get; set; }

        /// <summary>
        /// The incoterms field is described as 3 characters. Longer input is not cut here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Incoterms", DataType = "NVARCHAR(3)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIncoterms { get; set; }

        /// <summary>
        /// This is the free trade agreement text, up to 300 characters per the metadata.
        /// </summary>
        [ApiMember(Description = "E-Invoice Free Trade Agreement", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceFreeTradeAgreement { get; set; }

        /// <summary>
        /// This is the certified exporter authorisation text.
        /// </summary>
        [ApiMember(Description = "E-Invoice Authorisation Number For Certified Exporter", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAuthorisationNumberForCertifiedExporter { get; set; }

        /// <summary>
        /// This is a second customs form reference, kept separate from the one above.
        /// </summary>
        [ApiMember(Description = "E-Invoice Customs Form No2 Reference Number", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCustomsFormNo2ReferenceNumber { get; set; }

        /// <summary>
        /// The additional discount and fee amounts are required decimals that start at 0.
        /// </summary>
        [ApiMember(Description = "E-Invoice Additional Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalDiscountAmount { get; set; }

        /// <summary>
        /// This is the additional fee amount, not added into any total here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Additional Fee Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalFeeAmount { get; set; }

        /// <summary>
        /// This Y/N flag does not zero the amount below. A caller that turns the charges off must
        /// clear the amount itself.
        /// </summary>
        [ApiMember(Description = "E-Invoice Other Charges Is Enabled", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceOtherChargesIsEnabled { get; set; }

        /// <summary>
        /// This is the other charges amount, which defaults to 0.
        /// </summary>
        [ApiMember(Description = "E-Invoice Other Charges Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceOtherChargesAmount { get; set; }

        /// <summary>
        /// This is the other charges reason, optional text of up to 300 characters per the
        /// metadata.
        /// </summary>
        [ApiMember(Description = "E-Invoice Other Charges Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceOtherChargesReason { get; set; }
    }
}
