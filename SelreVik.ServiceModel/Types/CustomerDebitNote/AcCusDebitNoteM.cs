/*
 * Defines the header record of a customer debit note as a flat set of public auto-properties that
 * ServiceStack can bind, serialize and, through the primary-key attribute, map to a table. The
 * class holds no logic: every total, flag and e-invoice value is set by whoever builds the object,
 * and nothing here computes, converts or checks one value against another. The ApiMember
 * attributes carry the column type, a description and a required marker as metadata only. The
 * properties fall into groups: document keys and dates, foreign-currency and local totals,
 * remarks, ship-to details, audit fields, tax and account settings, and a long e-invoice block
 * with parallel supplier, buyer and shipping-recipient sections.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using ServiceStack.DataAnnotations;
namespace SelreVik.ServiceModel.Types.CustomerDebitNote
{
    /// <summary>
    /// Serializers that honour data contracts include only members marked DataMember, so a property
    /// added to this class without that attribute would be left out of those payloads even though
    /// it still compiles and binds in code.
    /// </summary>
    [DataContract]
    public class AcCusDebitNoteM
    {
        /// <summary>
        /// The PrimaryKey attribute is the only key marker on the type; the key is a
        /// caller-supplied string rather than a generated number, so two objects built with the
        /// same value collide as one record wherever the key is used. The NVARCHAR(20) length in
        /// the metadata is not checked here.
        /// </summary>
        [ApiMember(Description = "Debit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public System.String AcCusDebitNoteMID { get; set; }

        /// <summary>
        /// Customer, location, term and salesman are held as bare string IDs with no reference
        /// attribute, so this class does not load or check the records they point to; a wrong or
        /// missing ID passes through unchanged.
        /// </summary>
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcCustomerID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcLocationID { get; set; }

        /// <summary>
        /// Being a non-nullable DateTime, an unset document date is default(DateTime) rather than
        /// null, so a caller cannot signal "no date" through this field; the DATE type in the
        /// metadata is only a description and no time part is stripped here.
        /// </summary>
        [ApiMember(Description = "Debit Note Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public System.DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcTermID { get; set; }

        [ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcSalesmanID { get; set; }

        /// <summary>
        /// These three totals are described as sums over detail lines, but the class holds no
        /// detail collection, so the sums must be worked out before assignment. For two lines with
        /// ItemTotalPrice 45.00 and 30.00, DocumentItemTotalPrice is set to 75.00; nothing here
        /// recomputes it if lines change.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// "Leave it blank" here and "Always 0" on the next amount are stated in the metadata only;
        /// neither the type nor the amount is forced, so a non-empty type or non-zero amount is
        /// stored as given.
        /// </summary>
        [ApiMember(Description = "Document Discount Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String DocumentDiscountType { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentDiscountAmount { get; set; }

        /// <summary>
        /// The metadata gives the net amount the same source as DocumentItemTotalPrice; with the
        /// document discount held at 0 the two carry the same sum, for example both 75.00, but they
        /// are separate fields and must be set to agree.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// The description states the final amount is the amount after taking off the round-cent
        /// adjustment; with a net of 100.03 and a cent balance of 0.03 that gives 100.00. This
        /// class does not enforce the relation, so the caller must set all three values together.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// "Default to" in these two descriptions is not applied in code: a new instance has a null
        /// currency ID and a rate of 0 until the caller sets them. The rate is described with six
        /// decimal places, while the amounts use two.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcCurrencyID { get; set; }

        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public System.Decimal CurrencyRate { get; set; }

        /// <summary>
        /// This group mirrors the document amounts for the local currency; no conversion through
        /// CurrencyRate happens here, so each local value must be computed and assigned on its own,
        /// and a changed rate leaves these figures untouched.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// Holds the ID of the customer invoice this debit note relates to as a bare string; no
        /// lookup or existence check is made here.
        /// </summary>
        [ApiMember(Description = "Customer Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcCusInvoiceMID { get; set; }

        /// <summary>
        /// The reason is marked required and sized at 100 characters in the metadata, but a null or
        /// longer string is not rejected by this class.
        /// </summary>
        [ApiMember(Description = "Reason", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public System.String DocumentReason { get; set; }

        /// <summary>
        /// The reference number and the following remark fields are optional strings; null is a
        /// normal value for each and nothing trims or limits their length here.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public System.String RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ExtraRemark4 { get; set; }

        /// <summary>
        /// Described as to be left blank; it is an unbounded text column per the metadata and is
        /// stored as given if a caller fills it.
        /// </summary>
        [ApiMember(Description = "Document Note. Leave it blank", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public System.String DocumentNote { get; set; }

        /// <summary>
        /// Y/N flags in this class are one-character strings, not booleans, so any string,
        /// including null, lower case or a longer value, can be assigned; comparisons elsewhere
        /// must agree on the exact letters used.
        /// </summary>
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String IsCancel { get; set; }

        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String DocumentYourReference { get; set; }

        /// <summary>
        /// The ship-to fields form a free-text delivery block independent of the customer record;
        /// none is required and none is filled from AcCustomerID here. Address 1 is described as
        /// unbounded while the other lines are limited to 100 characters.
        /// </summary>
        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToRemark { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String ShipToShipVia { get; set; }

        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public System.String ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToPhone1 { get; set; }

        [ApiMember(Description = "Ship To: Phone 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public System.String ShipToAttention { get; set; }

        /// <summary>
        /// Audit fields are plain settable values, not stamped automatically by this class, so
        /// creator, editor and both timestamps stay null or default(DateTime) unless the caller
        /// sets them on insert and on each edit.
        /// </summary>
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public System.DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String EditBy { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public System.DateTime EditDate { get; set; }

        /// <summary>
        /// An int that starts at 0 on a new instance; the description says it is always 0, and no
        /// code here increments or compares it.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public System.Int32 Stamp { get; set; }

        /// <summary>
        /// Country and company IDs are required strings with no reference attribute; they are
        /// carried through as given.
        /// </summary>
        [ApiMember(Description = "Country ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcCountryID { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcCompanyID { get; set; }

        /// <summary>
        /// The GST switch is a Y/N string like the other flags; the WithGST and WithoutGST totals
        /// below are stored regardless of its value, so setting it does not zero or fill them.
        /// </summary>
        [ApiMember(Description = "Is Enabled GST? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String IsEnableGST { get; set; }

        /// <summary>
        /// The WithGST and WithoutGST fields come in pairs that share the same described source;
        /// which of a pair holds a given figure is decided by the caller, since no code here splits
        /// a total by tax.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Both GST amounts are described as always 0; as decimals they start at 0 on a new
        /// instance, so leaving them unset already matches that description.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// These local gross and discount totals parallel the foreign-currency fields above and,
        /// like the other local values, are not derived from them through CurrencyRate.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public System.Decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// Account numbers are strings even where the examples are numeric, so they keep whatever
        /// exact text the caller gives and are not parsed or range-checked here.
        /// </summary>
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AccountNoTrade { get; set; }

        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AcAccountJobID { get; set; }

        [ApiMember(Description = "Account Number for Discount. Eg: 52000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AccountNoDiscount { get; set; }

        [ApiMember(Description = "Account Number for Tax. Eg: 41010", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public System.String AccountNoTax { get; set; }

        /// <summary>
        /// The round-cent switch relates to the cent balance fields by description only; setting it
        /// to N does not clear DocumentCentBalance or DocumentLocalCentBalance, and setting it to Y
        /// does not compute them.
        /// </summary>
        [ApiMember(Description = "Is Rounding Adjustment Active?. (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String IsRoundCent { get; set; }

        /// <summary>
        /// Optional export document number held as free text of up to 30 characters per the
        /// metadata.
        /// </summary>
        [ApiMember(Description = "Export Declaration Number for Custom", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public System.String ExportDeclarationNumber { get; set; }

        /// <summary>
        /// Service tax and sales tax switches are separate Y/N strings; both may hold Y or N at
        /// once, since no rule between them exists in this class.
        /// </summary>
        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String IsEnableSVT { get; set; }

        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String IsEnableSLT { get; set; }

        /// <summary>
        /// Optional exemption certificate number; no link is made here between it and the tax
        /// switches above.
        /// </summary>
        [ApiMember(Description = "SST Exemption Certificate Number.", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public System.String SSTExemptionCertNumber { get; set; }

        /// <summary>
        /// The e-invoice block starts here. Its required markers apply to flags and amounts, while
        /// most identity, address and reference fields are optional strings that may stay null.
        /// </summary>
        [ApiMember(Description = "Is Enable E-Invoice MYS", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String IsEnableEInvoiceMYS { get; set; }

        /// <summary>
        /// Marked required in the metadata, yet a new instance leaves it null, so the caller must
        /// set a flow ID before the object is sent on.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Document Flow ID", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public System.String AcEInvoiceDocumentFlowID { get; set; }

        /// <summary>
        /// The status and overall status IDs are optional strings; this class does not update them
        /// when other e-invoice fields change.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Document Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Overall Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceDocumentOverallStatusID { get; set; }

        /// <summary>
        /// These consolidation dates are nullable, so null means not set; this differs from the
        /// non-nullable DateTime fields, where an unset value is default(DateTime).
        /// </summary>
        [ApiMember(Description = "Consolidated E-Invoice Eligible Submit Date From", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateFrom { get; set; }

        [ApiMember(Description = "Consolidated E-Invoice Eligible Submit Date To", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceEligibleSubmitDateTo { get; set; }

        [ApiMember(Description = "Consolidated E-Invoice Scheduled Submit Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? ConsolidatedEInvoiceScheduledSubmitDate { get; set; }

        /// <summary>
        /// A required Y/N flag; the consolidated document number below is optional and is not
        /// cleared or filled when the flag changes.
        /// </summary>
        [ApiMember(Description = "Is Consolidated E-Invoice", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Document Number Consolidated", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// Registration names for supplier and buyer start a set of parallel supplier and buyer
        /// fields that the caller fills independently; no value is copied between the two sides.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegName_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegName_Buyer { get; set; }

        /// <summary>
        /// The supplier TIN and general registration number are separate optional strings; neither
        /// is checked against the per-type registration numbers that follow.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// A required Y/N string; no other field here is switched on or off by its value.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String EInvoiceSupplierIsMalaysian { get; set; }

        /// <summary>
        /// The registration type sits beside one slot for each of the four named registration
        /// kinds; nothing ties the type to which slot is filled, so a caller may set several slots
        /// or one that does not match the type.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceSupplierRegType { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceSupplierRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceSupplierRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceSupplierRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceSupplierRegNumber_ARMY { get; set; }

        /// <summary>
        /// Supplier SST and tourism tax registration numbers are optional strings; the buyer side
        /// below has an SST slot but no tourism tax slot.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegSSTNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Tourism Tax Reg Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        /// <summary>
        /// Emails are sized at 320 characters in the metadata; no format check is made in this
        /// class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// The MSIC ID is limited to five characters per the metadata, while the activity
        /// description below allows 300; neither is checked against the other here.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Supplier MSIC ID Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Business Activity Description Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        /// <summary>
        /// The buyer block repeats the supplier pattern of TIN, registration number, flag, type and
        /// four per-type slots, then SST and email, and has no MSIC, business activity or tourism
        /// tax fields.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegNumber_Buyer { get; set; }

        /// <summary>
        /// Required Y/N flag for the buyer, stored as a string like the supplier flag and not tied
        /// to any other buyer field here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String EInvoiceBuyerIsMalaysian { get; set; }

        /// <summary>
        /// As on the supplier side, the buyer registration type does not decide which of the four
        /// per-type number slots below is read or filled.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceBuyerRegType { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceBuyerRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceBuyerRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceBuyerRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceBuyerRegNumber_ARMY { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegEmail_Buyer { get; set; }

        /// <summary>
        /// Structured supplier address with three line fields, postal zone, city and string state
        /// and country IDs; these fields are separate from the ship-to free text, and neither block
        /// fills the other.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressLine0_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressLine1_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressLine2_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressPostalZone_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressCityName_Supplier { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceAddressStateID_Supplier { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceAddressCountryID_Supplier { get; set; }

        /// <summary>
        /// The buyer address repeats the supplier layout field for field, so a change to one layout
        /// usually needs the same change on the other.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 0 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressLine0_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressLine1_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressLine2_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressPostalZone_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAddressCityName_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address State ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Country ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceAddressCountryID_Buyer { get; set; }

        /// <summary>
        /// Contact numbers are free-text strings of up to 20 characters per the metadata, kept
        /// outside the address blocks.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegContactNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// Version, document type and e-invoice number are optional strings that are carried
        /// through unchanged by this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Version", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceVersion { get; set; }

        [ApiMember(Description = "E-Invoice Document Type ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceDocumentTypeID { get; set; }

        [ApiMember(Description = "E-Invoice Document Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceDocumentNumber { get; set; }

        /// <summary>
        /// Optional UUID text of up to 40 characters; this class does not check its format.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation UUID Original", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceValidationUUID_Original { get; set; }

        /// <summary>
        /// An optional cancel reason that is separate from IsCancel; setting one does not change
        /// the other.
        /// </summary>
        [ApiMember(Description = "E-Invoice Cancel Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceCancelReason { get; set; }

        /// <summary>
        /// Unlike the nullable e-invoice dates, this date and the date-time below are non-nullable,
        /// so an unset value reads as default(DateTime) and cannot be told apart from a date that
        /// holds that same value.
        /// </summary>
        [ApiMember(Description = "E-Invoice Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDate { get; set; }

        [ApiMember(Description = "E-Invoice DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDateTime { get; set; }

        /// <summary>
        /// The signature is held as plain string text; this class neither produces nor verifies it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Issuer Digital Signature", DataType = "NVARCHAR(-1)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceIssuerDigitalSignature { get; set; }

        /// <summary>
        /// The e-invoice currency ID and rate are separate from AcCurrencyID and CurrencyRate, and
        /// nothing here copies one pair into the other; the rate again uses six decimal places.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Currency ID", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceCurrencyID { get; set; }

        [ApiMember(Description = "E-Invoice Currency Rate", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceCurrencyRate { get; set; }

        /// <summary>
        /// The billing frequency is an optional ID, and the period bounds are nullable; no check
        /// here keeps the start before the end.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Billing Frequency ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceBillingFrequencyID { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period Start Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period End Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        /// <summary>
        /// One tax type ID with one tax amount and one taxable amount, so this record holds figures
        /// for a single tax type at document level.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Item Tax Type ID Document", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceItemTaxTypeID_Document { get; set; }

        [ApiMember(Description = "E-Invoice Document Tax Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceDocumentTaxAmountPerTaxType { get; set; }

        [ApiMember(Description = "E-Invoice Document Total Taxable Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceDocumentTotalTaxableAmountPerTaxType { get; set; }

        /// <summary>
        /// Free-text exemption details beside a decimal exempted amount; the amount starts at 0
        /// when unset.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceDocumentTaxExemptionDetails { get; set; }

        [ApiMember(Description = "E-Invoice Document Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceDocumentAmountExemptedFromTax { get; set; }

        /// <summary>
        /// The e-invoice totals are not derived from the document or local totals above; each
        /// decimal starts at 0 and must be set by the caller even where the two sets hold the same
        /// figure.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceTotalExcludingTax { get; set; }

        [ApiMember(Description = "E-Invoice Total Including Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceTotalIncludingTax { get; set; }

        [ApiMember(Description = "E-Invoice Total Net Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceTotalNetAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Discount Value", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceTotalDiscountValue { get; set; }

        [ApiMember(Description = "E-Invoice Total Fee Charge Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceTotalFeeChargeAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceTotalTaxAmount { get; set; }

        /// <summary>
        /// The payable amount and the rounding amount below stand apart from DocumentFinalAmount
        /// and DocumentCentBalance; changing one set leaves the other as it was.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Payable Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceTotalPayableAmount { get; set; }

        [ApiMember(Description = "E-Invoice Rounding Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceRoundingAmount { get; set; }

        /// <summary>
        /// Payment mode, supplier bank account and payment terms are optional strings carried
        /// through unchanged.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Payment Mode ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoicePaymentModeID { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Bank Account Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceSupplierBankAccountNumber { get; set; }

        [ApiMember(Description = "E-Invoice Payment Terms", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoicePaymentTerms { get; set; }

        /// <summary>
        /// The prepayment amount is a required decimal that starts at 0, while its date and
        /// date-time are nullable, so a record can carry a prepayment figure with no date.
        /// </summary>
        [ApiMember(Description = "E-Invoice Pre Payment Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoicePrePaymentAmount { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDate { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDateTime { get; set; }

        /// <summary>
        /// Prepayment and bill reference numbers are optional free text of up to 150 characters per
        /// the metadata.
        /// </summary>
        [ApiMember(Description = "E-Invoice Pre Payment Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoicePrePaymentReferenceNumber { get; set; }

        [ApiMember(Description = "E-Invoice Bill Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceBillReferenceNumber { get; set; }

        /// <summary>
        /// Two required Y/N flags; the shipping recipient fields below stay as set whatever these
        /// flags hold, and no billing values are copied into them when billing matches shipping.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Shipping Recipient Applicable", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String EInvoiceIsShippingRecipientApplicable { get; set; }

        [ApiMember(Description = "E-Invoice Is Billing Same As Shipping", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String EInvoiceIsBillingSameAsShipping { get; set; }

        /// <summary>
        /// The shipping recipient block repeats the buyer pattern of name, structured address, TIN,
        /// registration number, flag, type and four per-type slots.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Name", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientName { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 0", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientAddressLine0 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 1", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientAddressLine1 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 2", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientAddressLine2 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Postal Zone", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientAddressPostalZone { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address City Name", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientAddressCityName { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceAddressStateID_ShippingRecipient { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String AcEInvoiceAddressCountryID_ShippingRecipient { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient TIN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientTIN { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientRegNumber { get; set; }

        /// <summary>
        /// As with supplier and buyer, the recipient registration type is not linked to the
        /// per-type number slots that follow.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String EInvoiceShippingRecipientIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientRegType { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceShippingRecipientRegNumber_ARMY { get; set; }

        /// <summary>
        /// Customs form reference numbers, Incoterms and trade agreement details are optional
        /// strings; Incoterms is sized at three characters per the metadata.
        /// </summary>
        [ApiMember(Description = "E-Invoice Customs Form Reference Number", DataType = "NVARCHAR(12)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceCustomsFormReferenceNumber { get; set; }

        [ApiMember(Description = "E-Invoice Incoterms", DataType = "NVARCHAR(3)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceIncoterms { get; set; }

        [ApiMember(Description = "E-Invoice Free Trade Agreement", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceFreeTradeAgreement { get; set; }

        [ApiMember(Description = "E-Invoice Authorisation Number For Certified Exporter", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceAuthorisationNumberForCertifiedExporter { get; set; }

        [ApiMember(Description = "E-Invoice Customs Form No2 Reference Number", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceCustomsFormNo2ReferenceNumber { get; set; }

        /// <summary>
        /// Additional discount and additional fee are required decimals that start at 0; neither
        /// adjusts any of the e-invoice totals in this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Additional Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceAdditionalDiscountAmount { get; set; }

        [ApiMember(Description = "E-Invoice Additional Fee Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceAdditionalFeeAmount { get; set; }

        /// <summary>
        /// The other-charges flag does not gate its amount and reason; with the flag at N the
        /// amount is still stored if set.
        /// </summary>
        [ApiMember(Description = "E-Invoice Other Charges Is Enabled", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public System.String EInvoiceOtherChargesIsEnabled { get; set; }

        [ApiMember(Description = "E-Invoice Other Charges Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public System.Decimal EInvoiceOtherChargesAmount { get; set; }

        [ApiMember(Description = "E-Invoice Other Charges Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceOtherChargesReason { get; set; }

        /// <summary>
        /// These three match fields are described as read-only, but each has a public setter like
        /// every other property, so this class does not stop a caller from assigning them.
        /// </summary>
        [ApiMember(Description = "E-Invoice Match Document Type (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceMatchType { get; set; }

        [ApiMember(Description = "E-Invoice Match Document Number (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceMatchDocumentNo { get; set; }

        [ApiMember(Description = "E-Invoice Match Document Reference Number (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public System.String EInvoiceMatchReferenceNumber { get; set; }
    }
}
