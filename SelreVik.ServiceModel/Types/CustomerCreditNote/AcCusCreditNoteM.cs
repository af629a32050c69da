/*
 * Holds one customer credit note at document level as a plain property bag, which ServiceStack can
 * serialize, show on its metadata pages and, through the primary-key attribute, map to a table. It
 * has no methods, no constructor and no shared state. Every value is set by whatever code builds
 * the object and read back by whatever stores or sends it. Nothing here computes the totals that
 * several descriptions call sums over detail lines. The members group into identity and
 * references, currency and local totals, knock-off and exchange amounts, tax flags, ledger account
 * codes, and a large e-invoice block for supplier, buyer and shipping recipient. Consistency
 * between related totals and the Y/N text flags is left entirely to the code that fills the
 * object.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.CustomerCreditNote
{
    /// <summary>
    /// The data-contract attribute makes serialization opt-in: a serializer that honours data
    /// contracts writes only members marked DataMember, so a new property without that attribute is
    /// silently left off the wire. No Name or Order is given on any member, so wire names equal
    /// property names, and DataContractSerializer writes them in alphabetical order rather than
    /// declaration order. A fresh instance has every string null, every decimal 0, every DateTime
    /// at DateTime.MinValue and every DateTime? null, whatever the descriptions say about defaults
    /// or required values.
    /// </summary>
    [DataContract]
    public class AcCusCreditNoteM
    {
        /// <summary>
        /// Only this property carries PrimaryKey, so OrmLite keys the record by the credit note
        /// number alone, and two objects with the same number address the same row. IsRequired on
        /// ApiMember feeds the metadata only; nothing in this class rejects a null key. Likewise,
        /// the NVARCHAR(20) in DataType is descriptive text: no StringLength attribute is set here,
        /// so the limit is not applied by these attributes.
        /// </summary>
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public String AcCusCreditNoteMID { get; set; }


        /// <summary>
        /// Customer, location, term and salesman are referenced by string identifiers only. No
        /// reference or foreign-key attribute is declared in this class, so any link to those
        /// records exists only through matching values.
        /// </summary>
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCustomerID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate is a non-nullable DateTime even though the column is described as DATE. The
        /// time part is kept in the object, and a date that was never set reads as
        /// DateTime.MinValue rather than null, so a missing required date cannot be detected by a
        /// null check.
        /// </summary>
        [ApiMember(Description = "Credit Note Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcTermID { get; set; }

        [ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcSalesmanID { get; set; }

        /// <summary>
        /// This value and the two after it summarise detail lines, but the details themselves are
        /// not part of this class. The filler must recompute them whenever lines change. For
        /// example, two lines with ItemGrossTotal 60.00 and 40.00 give 100.00 here, and nothing
        /// updates it if a line is later edited.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// The document-level discount is described as unused: type blank and amount 0. With the
        /// amount at 0, DocumentNetAmount is described with the same definition as
        /// DocumentItemTotalPrice, so both hold the same sum. For example, an item total price of
        /// 100.03 also gives a net amount of 100.03.
        /// </summary>
        [ApiMember(Description = "Document Discount Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String DocumentDiscountType { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// The cent balance is the rounding adjustment that separates the net amount from the final
        /// amount. IsRoundCent further down is the flag described as saying whether this adjustment
        /// is active.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentCentBalance { get; set; }

        /// <summary>
        /// Per its description, the final amount is the net amount after taking off the cent
        /// balance. For example, a net of 100.03 with a cent balance of 0.03 gives a final amount
        /// of 100.00. Nothing here performs that subtraction, so the three values agree only if the
        /// filler keeps them in step.
        /// </summary>
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// The description's default currency is not applied by this class; an instance left
        /// untouched carries a null currency ID.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCurrencyID { get; set; }

        /// <summary>
        /// Like the currency ID, the rate's described default is not set here. An unset rate reads
        /// as 0, not 1. The described column keeps six decimal places, against two for the amount
        /// columns.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public Decimal CurrencyRate { get; set; }

        /// <summary>
        /// The Local group repeats the currency-level totals above (item total, discount, net, cent
        /// balance, final) with the same definitions, differing only by the Local prefix. Each
        /// local value must be filled separately, because no conversion through CurrencyRate
        /// happens in this class.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// The applied and unapplied values are the local-currency counterparts of
        /// DocumentItemCurrencyAppliedAmount and DocumentUnappliedCurrencyAmount further down. The
        /// unapplied value is described as the balance left after the applied knock-off. For
        /// example, if 300.00 of a 500.00 credit is knocked off against invoices, the remaining
        /// 200.00 is the unapplied part.
        /// </summary>
        [ApiMember(Description = "Total Applied Amount. Total knock-off amount that applied to outstanding invoices. (Local Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemAppliedAmount { get; set; }

        [ApiMember(Description = "Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount. (Local Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentUnappliedAmount { get; set; }

        /// <summary>
        /// The reference and remark strings are optional free text and stay null when not supplied;
        /// no default empty string is assigned.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired = false)]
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
        /// DocumentNote is described as NVARCHAR(MAX), unlike the 100-character remark fields
        /// above. It is still an ordinary string property, so no length rule is enforced either
        /// way.
        /// </summary>
        [ApiMember(Description = "Document Note. Leave it blank", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public String DocumentNote { get; set; }

        /// <summary>
        /// Cancellation is a text flag, not a bool. This class does not limit it to one character
        /// or to Y/N, and an instance that was never filled carries null even though the member is
        /// marked required. Code reading it has only the raw string.
        /// </summary>
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String IsCancel { get; set; }

        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String DocumentYourReference { get; set; }

        /// <summary>
        /// The Ship To block is plain descriptive text about delivery. The first address line is
        /// described as NVARCHAR(MAX) while lines two to four are 100 characters, and every member
        /// is optional.
        /// </summary>
        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToRemark { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String ShipToShipVia { get; set; }

        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public String ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToPhone1 { get; set; }

        [ApiMember(Description = "Ship To: Phone 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToAttention { get; set; }

        /// <summary>
        /// The create and edit stamps are ordinary settable values. Nothing here fills CreateBy or
        /// CreateDate on construction or refreshes EditBy and EditDate on change, so an untouched
        /// instance has null users and DateTime.MinValue dates.
        /// </summary>
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String EditBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Stamp is a plain Int32 described as always 0. It has no OrmLite RowVersion attribute in
        /// this class, so OrmLite does not treat it as a concurrency token.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 Stamp { get; set; }

        [ApiMember(Description = "Country ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCountryID { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCompanyID { get; set; }

        /// <summary>
        /// IsEnableGST is another Y/N string flag. The paired WithGST and WithoutGST totals that
        /// follow are all described as the same detail sums, and this class does not derive one
        /// from the other; each pair member is set on its own.
        /// </summary>
        [ApiMember(Description = "Is Enabled GST? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String IsEnableGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Both GST amount fields are described as always 0. Being required decimals, they default
        /// to 0 anyway when not set, so an unset value and a deliberate zero look the same.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// The local gross and discount totals mirror the currency-level GST pairs above. As with
        /// the other Local fields, no conversion happens here, so each must be supplied directly.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// Account codes are kept as strings, so values such as those in the descriptions keep any
        /// leading zeros and are not range-checked. Nothing in this class confirms that the
        /// account, department or job exists.
        /// </summary>
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AccountNoTrade { get; set; }

        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcAccountJobID { get; set; }

        [ApiMember(Description = "Account Number for Discount. Eg: 52000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AccountNoDiscount { get; set; }

        [ApiMember(Description = "Account Number for Tax. Eg: 41010", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AccountNoTax { get; set; }

        /// <summary>
        /// IsRoundCent is the Y/N switch described for the rounding adjustment whose amounts are
        /// DocumentCentBalance and DocumentLocalCentBalance. The class does not zero those amounts
        /// when the flag is N.
        /// </summary>
        [ApiMember(Description = "Is Rounding Adjustment Active?. (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String IsRoundCent { get; set; }

        /// <summary>
        /// The export declaration number is optional text of up to 30 characters as described; no
        /// format is checked here.
        /// </summary>
        [ApiMember(Description = "Export Declartion Number for Custom", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public String ExportDeclarationNumber { get; set; }

        /// <summary>
        /// These are the document-currency counterparts of the local applied and unapplied amounts
        /// above. The described balance rule is the same: a 500.00 credit with 300.00 knocked off
        /// leaves 200.00 unapplied.
        /// </summary>
        [ApiMember(Description = "Total Applied Amount. Total knock-off amount that applied to outstanding invoices.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemCurrencyAppliedAmount { get; set; }

        [ApiMember(Description = "Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentUnappliedCurrencyAmount { get; set; }

        /// <summary>
        /// Gain and loss are stored separately and also as a combined figure described as gain
        /// minus loss. For example, gain 12.50 and loss 4.00 give 8.50, while gain 3.00 and loss
        /// 5.00 give -2.00, which decimal holds without trouble. The combined value is not computed
        /// here, so all three must be set together.
        /// </summary>
        [ApiMember(Description = "Total Currency Exchange Gain Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemExchangeGainAmount { get; set; }

        [ApiMember(Description = "Total Currency Exchange Loss Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemExchangeLossAmount { get; set; }

        [ApiMember(Description = "Total Balance of Currency Exchange Amount (Gain - Loss).", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemExchangeGainLossAmount { get; set; }

        /// <summary>
        /// Service tax and sales tax each have their own Y/N string flag, independent of
        /// IsEnableGST. None of the three is checked against the others in this class.
        /// </summary>
        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String IsEnableSVT { get; set; }

        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String IsEnableSLT { get; set; }

        /// <summary>
        /// The exemption certificate number is optional and is not tied to the SVT or SLT flags
        /// here.
        /// </summary>
        [ApiMember(Description = "SST Exemption Certificate Number.", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public String SSTExemptionCertNumber { get; set; }

        [ApiMember(Description = "Shipping Method ID.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcShippingMethodID { get; set; }

        /// <summary>
        /// From here to the end, every member carries e-invoice data. IsEnableEInvoiceMYS is a Y/N
        /// string like the other flags, and nothing in this class clears or skips the e-invoice
        /// members when it is N.
        /// </summary>
        [ApiMember(Description = "Is Enable E-Invoice MYS", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String IsEnableEInvoiceMYS { get; set; }

        /// <summary>
        /// The flow ID is marked required while the two status IDs are optional. All three are
        /// plain strings whose allowed values are not listed or checked here.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Document Flow ID", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public String AcEInvoiceDocumentFlowID { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Overall Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentOverallStatusID { get; set; }

        /// <summary>
        /// The consolidated-submission dates are nullable, so absence shows as null. This differs
        /// from the non-nullable dates elsewhere, which fall back to DateTime.MinValue.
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
        /// IsConsolidatedEInvoice is a required Y/N string. The consolidated document number that
        /// follows is optional, and nothing here requires it to be present when the flag is Y.
        /// </summary>
        [ApiMember(Description = "Is Consolidated E-Invoice", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Document Number Consolidated", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// Each party's registration is spread over several fields: a registration type plus one
        /// number field per kind (NRIC, PASSPORT, BRN, ARMY). This class does not link the type to
        /// which number field is filled, so several or none may carry values.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegName_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegName_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// The Malaysian flag for the supplier is a required Y/N string, and it is not checked
        /// against the registration fields around it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String EInvoiceSupplierIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSupplierRegType { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSupplierRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSupplierRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSupplierRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSupplierRegNumber_ARMY { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegSSTNumber_Supplier { get; set; }

        /// <summary>
        /// The tourism tax number, MSIC ID and business activity description exist only for the
        /// supplier; the buyer block below has no counterparts.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Tourism Tax Reg Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// The MSIC ID is described as at most five characters, but as with the other DataType
        /// texts, that length is not applied by these attributes.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Supplier MSIC ID Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Business Activity Description Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        /// <summary>
        /// The buyer fields mirror the supplier's TIN, registration number, Malaysian flag,
        /// registration type and per-kind numbers, SST number and email. As with the supplier,
        /// nothing ties the chosen type to the filled number.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String EInvoiceBuyerIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceBuyerRegType { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceBuyerRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceBuyerRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceBuyerRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceBuyerRegNumber_ARMY { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegEmail_Buyer { get; set; }

        /// <summary>
        /// Each address uses the same shape: three lines numbered from 0, postal zone, city, and
        /// state and country IDs. The supplier and buyer blocks here, and the shipping recipient
        /// block later, repeat it field for field.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine0_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine1_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine2_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressPostalZone_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressCityName_Supplier { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressStateID_Supplier { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressCountryID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 0 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine0_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine1_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine2_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressPostalZone_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressCityName_Buyer { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressCountryID_Buyer { get; set; }

        /// <summary>
        /// Contact numbers for supplier and buyer sit apart from their registration blocks but
        /// belong to them. Both are optional strings of up to 20 characters as described.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegContactNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// The version, document type and document number are plain optional strings; this class
        /// does not validate them against any list.
        /// </summary>
        [ApiMember(Description = "E-Invoice Version", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceVersion { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Type ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentTypeID { get; set; }

        [ApiMember(Description = "E-Invoice Document Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceDocumentNumber { get; set; }

        /// <summary>
        /// The original validation UUID is kept as a string of up to 40 characters as described,
        /// not as a Guid, so no format is checked when it is set.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation UUID Original", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceValidationUUID_Original { get; set; }

        [ApiMember(Description = "E-Invoice Cancel Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceCancelReason { get; set; }

        /// <summary>
        /// EInvoiceDate and EInvoiceDateTime are marked not required yet are non-nullable, so an
        /// unset value serializes as DateTime.MinValue instead of being left out or null.
        /// </summary>
        [ApiMember(Description = "E-Invoice Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDate { get; set; }

        [ApiMember(Description = "E-Invoice DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDateTime { get; set; }

        /// <summary>
        /// The issuer signature is held as one string with no size limit in this class, and nothing
        /// here verifies it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Issuer Digital Signature", DataType = "NVARCHAR(-1)", IsRequired = false)]
        [DataMember]
        public String EInvoiceIssuerDigitalSignature { get; set; }

        /// <summary>
        /// The e-invoice currency and rate are separate from AcCurrencyID and CurrencyRate, and
        /// nothing keeps the two pairs equal. An unset e-invoice rate reads as 0.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Currency ID", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceCurrencyID { get; set; }

        [ApiMember(Description = "E-Invoice Currency Rate", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceCurrencyRate { get; set; }

        /// <summary>
        /// The billing frequency is optional, and the period bounds are nullable. Nothing checks
        /// that the start date comes before the end date.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Billing Frequency ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceBillingFrequencyID { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period Start Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period End Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        /// <summary>
        /// The tax type and the per-type tax, taxable and exempted amounts describe a single tax
        /// type at document level. Each amount defaults to 0 when not set.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Item Tax Type ID Document", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceItemTaxTypeID_Document { get; set; }

        [ApiMember(Description = "E-Invoice Document Tax Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceDocumentTaxAmountPerTaxType { get; set; }

        [ApiMember(Description = "E-Invoice Document Total Taxable Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceDocumentTotalTaxableAmountPerTaxType { get; set; }

        [ApiMember(Description = "E-Invoice Document Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceDocumentTaxExemptionDetails { get; set; }

        [ApiMember(Description = "E-Invoice Document Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceDocumentAmountExemptedFromTax { get; set; }

        /// <summary>
        /// These e-invoice totals are independent settable decimals; none is derived from another
        /// or from the document totals above. The filler is responsible for making excluding-tax,
        /// tax, including-tax, discount, charges, rounding and payable agree.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceTotalExcludingTax { get; set; }

        [ApiMember(Description = "E-Invoice Total Including Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceTotalIncludingTax { get; set; }

        [ApiMember(Description = "E-Invoice Total Net Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceTotalNetAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Discount Value", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceTotalDiscountValue { get; set; }

        [ApiMember(Description = "E-Invoice Total Fee Charge Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceTotalFeeChargeAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceTotalTaxAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Payable Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceTotalPayableAmount { get; set; }

        [ApiMember(Description = "E-Invoice Rounding Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceRoundingAmount { get; set; }

        /// <summary>
        /// Payment mode, bank account and terms are optional text. The prepayment amount is a
        /// required decimal that defaults to 0, while its date and reference stay null when there
        /// was no prepayment.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Payment Mode ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoicePaymentModeID { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Bank Account Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSupplierBankAccountNumber { get; set; }

        [ApiMember(Description = "E-Invoice Payment Terms", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoicePaymentTerms { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoicePrePaymentAmount { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDate { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDateTime { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoicePrePaymentReferenceNumber { get; set; }

        [ApiMember(Description = "E-Invoice Bill Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceBillReferenceNumber { get; set; }

        /// <summary>
        /// Both shipping switches are required Y/N strings. This class does not clear or copy the
        /// shipping recipient fields based on them.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Shipping Recipient Applicable", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String EInvoiceIsShippingRecipientApplicable { get; set; }

        [ApiMember(Description = "E-Invoice Is Billing Same As Shipping", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String EInvoiceIsBillingSameAsShipping { get; set; }

        /// <summary>
        /// The shipping recipient block reuses the address shape and the registration pattern (type
        /// plus per-kind numbers and a Malaysian flag) seen for supplier and buyer, with the same
        /// lack of cross-checks.
        /// </summary>
        [ApiMember(Description = "E-Invoice Shipping Recipient Name", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientName { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 0", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientAddressLine0 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 1", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientAddressLine1 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Line 2", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientAddressLine2 { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Postal Zone", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientAddressPostalZone { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address City Name", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientAddressCityName { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressStateID_ShippingRecipient { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressCountryID_ShippingRecipient { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient TIN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientTIN { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientRegNumber { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String EInvoiceShippingRecipientIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientRegType { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceShippingRecipientRegNumber_ARMY { get; set; }

        /// <summary>
        /// The customs and trade references are optional free text; Incoterms is described as at
        /// most three characters, with no list of allowed codes here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Customs Form Reference Number", DataType = "NVARCHAR(12)", IsRequired = false)]
        [DataMember]
        public String EInvoiceCustomsFormReferenceNumber { get; set; }

        [ApiMember(Description = "E-Invoice Incoterms", DataType = "NVARCHAR(3)", IsRequired = false)]
        [DataMember]
        public String EInvoiceIncoterms { get; set; }

        [ApiMember(Description = "E-Invoice Free Trade Agreement", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceFreeTradeAgreement { get; set; }

        [ApiMember(Description = "E-Invoice Authorisation Number For Certified Exporter", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAuthorisationNumberForCertifiedExporter { get; set; }

        [ApiMember(Description = "E-Invoice Customs Form No2 Reference Number", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceCustomsFormNo2ReferenceNumber { get; set; }

        /// <summary>
        /// The additional discount, additional fee and other-charges amounts are required decimals
        /// that default to 0. The other-charges flag and reason are strings, and the amount is not
        /// zeroed when the flag is N.
        /// </summary>
        [ApiMember(Description = "E-Invoice Additional Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceAdditionalDiscountAmount { get; set; }

        [ApiMember(Description = "E-Invoice Additional Fee Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceAdditionalFeeAmount { get; set; }

        [ApiMember(Description = "E-Invoice Other Charges Is Enabled", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String EInvoiceOtherChargesIsEnabled { get; set; }

        [ApiMember(Description = "E-Invoice Other Charges Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public Decimal EInvoiceOtherChargesAmount { get; set; }

        [ApiMember(Description = "E-Invoice Other Charges Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceOtherChargesReason { get; set; }

        /// <summary>
        /// The three match fields are marked required but are ordinary strings, so an unfilled
        /// instance carries null in each. Their allowed values are not defined in this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Match Type", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String EInvoiceMatchType { get; set; }

        [ApiMember(Description = "E-Invoice Match Document No", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String EInvoiceMatchDocumentNo { get; set; }

        [ApiMember(Description = "E-Invoice Match Reference Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String EInvoiceMatchReferenceNumber { get; set; }

    }
}
