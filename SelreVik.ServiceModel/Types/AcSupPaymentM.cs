/*
 * Holds one row of the AcSupPaymentM table as a flat set of auto-properties. ServiceStack OrmLite
 * maps the class to the table, and ApiMember describes each property in ServiceStack's API
 * metadata. The class has no methods, constructors or validation, so every value is whatever the
 * caller assigns, and an unset member keeps its C# default: null for strings and nullable dates,
 * zero for decimals and ints, and DateTime.MinValue for plain DateTime. The members fall into
 * groups: identity and parties, document and local totals, GST and tax figures, payment-currency
 * and exchange amounts, payee banking details, and a long e-invoice section for supplier, buyer
 * and shipping recipient.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias pins the table name OrmLite reads and writes, so renaming the class would not move the
    /// data. No property carries its own Alias, so each property maps to a column with exactly its
    /// own name, and renaming a property changes the column OrmLite expects to find.
    /// </summary>
    [Alias("AcSupPaymentM")]
    public class AcSupPaymentM
    {
        /// <summary>
        /// PrimaryKey makes this string the key for OrmLite's by-id reads, updates and deletes. An
        /// Update builds its WHERE clause from this value, so changing it on a loaded object points
        /// the update at a different row or at none. Because it is a string, no value is generated
        /// here, and the caller must supply one before an insert.
        /// </summary>
        [PrimaryKey]
        [ApiMember(Description = "Payment Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcSupPaymentMID { get; set; }

        /// <summary>
        /// ApiMember only feeds the API metadata, so IsRequired and DataType are not checked when a
        /// request is bound or a row is saved. A "required" string that is missing arrives as null,
        /// and a required decimal arrives as zero. This supplier reference has no foreign-key
        /// attribute, so OrmLite neither loads the related record nor checks that the id exists.
        /// </summary>
        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcSupplierID { get; set; }

        /// <summary>
        /// Like the supplier id, this is a bare string reference. The documented twenty-character
        /// limit is not enforced by this class, and no lookup of the location happens when the
        /// object is read or written.
        /// </summary>
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate is a non-nullable DateTime, so an object that never sets it carries
        /// DateTime.MinValue. That value lies outside the range a SQL Server DATETIME column
        /// accepts, so the date has to be assigned before the row is saved.
        /// </summary>
        [ApiMember(Description = "Payment Date", DataType = "DATETIME", IsRequired = true)]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// This is a flag stored as a one-character string, a pattern shared by the other Is*
        /// members. No set of allowed values is defined here, and an unset flag is null rather than
        /// any default character, so code that compares it must expect null.
        /// </summary>
        [ApiMember(Description = "Is Deferred GST", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string IsDeferredGST { get; set; }

        /// <summary>
        /// The property carries only the stored flag. No remark is copied between master and detail
        /// in this class, whatever the flag holds.
        /// </summary>
        [ApiMember(Description = "Is IsDetail Remark Follow Master", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string IsDetailRemarkFollowMaster { get; set; }

        /// <summary>
        /// The amounts from here through DocumentUnappliedAmount are independent decimals, and none
        /// is computed from another in this class. For example, DocumentItemBalanceAmount is not
        /// kept equal to the item amount minus the applied amounts unless the code that fills the
        /// object does so.
        /// </summary>
        [ApiMember(Description = "Document Item Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemAmount { get; set; }

        /// <summary>
        /// The applied discount amount is a separate column from the applied amount below. Setting
        /// one does not adjust the other or the balance.
        /// </summary>
        [ApiMember(Description = "Document Item Applied Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemAppliedDiscountAmount { get; set; }

        [ApiMember(Description = "Document Item Applied Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemAppliedAmount { get; set; }

        /// <summary>
        /// The balance amount is stored, not derived. After any change to the amounts above it, the
        /// balance stays at its old value until it is set again explicitly.
        /// </summary>
        [ApiMember(Description = "Document Item Balance Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemBalanceAmount { get; set; }

        /// <summary>
        /// The payment amount and the unapplied amount below are stored side by side. The class
        /// does not tie the unapplied part to the payment minus what was applied.
        /// </summary>
        [ApiMember(Description = "Document Payment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentPaymentAmount { get; set; }

        [ApiMember(Description = "Document Unapplied Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentUnappliedAmount { get; set; }

        /// <summary>
        /// The currency code pairs with CurrencyRate below. Both are plain values, and nothing here
        /// converts any amount through the rate or checks that the code is known.
        /// </summary>
        [ApiMember(Description = "Currency ID", DataType = "NVARCHAR(10)", IsRequired = true)]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// The rate defaults to zero when unset. The six-decimal scale is only documented, so this
        /// object keeps a rate with more decimals in full and does not round it.
        /// </summary>
        [ApiMember(Description = "Currency Rate", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// The reference number is optional free text. It is not resolved to another document, and
        /// its documented length is not enforced here.
        /// </summary>
        [ApiMember(Description = "Reference Document Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string RefDocumentNo { get; set; }

        /// <summary>
        /// The remark columns document a limit of 100 characters. Nothing in this class truncates
        /// longer text, so an over-long value reaches the database as is.
        /// </summary>
        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// The four extra remarks share one layout and carry no meaning in this class beyond their
        /// stored text. Each one is null when unset.
        /// </summary>
        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// DocumentNote is documented as NVARCHAR(MAX), unlike the bounded remarks above, so it is
        /// the member meant for long text.
        /// </summary>
        [ApiMember(Description = "Document Note", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        public string DocumentNote { get; set; }

        /// <summary>
        /// Cancellation is recorded only by this flag. A cancelled object still holds all its
        /// amounts, because nothing here zeroes them, so any total over many payments has to look
        /// at this flag to tell cancelled rows apart.
        /// </summary>
        [ApiMember(Description = "Is Cancelled", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string IsCancel { get; set; }

        /// <summary>
        /// The audit fields are plain strings and nullable dates, and none is filled automatically
        /// by this class. A null CreateDate or EditDate means the value was never assigned, which
        /// differs from the non-nullable document dates that can never be null.
        /// </summary>
        [ApiMember(Description = "Created By", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Created Date", DataType = "DATETIME", IsRequired = false)]
        public DateTime? CreateDate { get; set; }

        [ApiMember(Description = "Edited By", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string EditBy { get; set; }

        [ApiMember(Description = "Edited Date", DataType = "DATETIME", IsRequired = false)]
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// Stamp is a plain int that defaults to zero. It has no OrmLite RowVersion attribute, so
        /// OrmLite does not use it for concurrency checks, and its value is whatever the caller
        /// sets.
        /// </summary>
        [ApiMember(Description = "Stamp", DataType = "INT", IsRequired = true)]
        public int Stamp { get; set; }

        /// <summary>
        /// The block from gross total to final amount holds document-currency totals as separate
        /// fields. No property derives one from another, so editing one total leaves the rest
        /// unchanged until the filling code recomputes them.
        /// </summary>
        [ApiMember(Description = "Document Item Gross Total", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Document Item Discount Total", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(Description = "Document Item Total Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// The discount type is free text with no enum behind it. This class neither interprets it
        /// nor applies it to DocumentDiscountAmount.
        /// </summary>
        [ApiMember(Description = "Document Discount Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string DocumentDiscountType { get; set; }

        [ApiMember(Description = "Document Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentDiscountAmount { get; set; }

        /// <summary>
        /// The net amount, cent balance and final amount are three stored values. This class does
        /// not add the cent balance to the net amount or otherwise form the final amount.
        /// </summary>
        [ApiMember(Description = "Document Net Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentNetAmount { get; set; }

        [ApiMember(Description = "Document Cent Balance", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Document Final Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// The Local* totals mirror the document totals above one for one. They are kept as their
        /// own columns, and nothing here multiplies or divides by CurrencyRate to produce them.
        /// </summary>
        [ApiMember(Description = "Document Local Item Total Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Local Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Document Local Net Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentLocalNetAmount { get; set; }

        [ApiMember(Description = "Document Local Cent Balance", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Document Local Final Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// The item tax total has a local counterparts just below. As with the other pairs, both
        /// values are stored independently.
        /// </summary>
        [ApiMember(Description = "Document Item Tax Total", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemTaxTotal { get; set; }

        [ApiMember(Description = "Document Local Item Tax Total", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentLocalItemTaxTotal { get; set; }

        /// <summary>
        /// The company id is a required string reference, checked by nothing in this class. An
        /// unset value is null.
        /// </summary>
        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// The GST flag does not switch any of the GST amount fields on or off here. Those fields
        /// hold their values whatever this flag says.
        /// </summary>
        [ApiMember(Description = "Is GST Enabled", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// These two gross totals are documented at six decimal places, while the matching discount
        /// and total-price fields below use two. A C# decimal holds either, so the difference only
        /// shows in the documented column types.
        /// </summary>
        [ApiMember(Description = "Document Item Gross Total With GST", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Document Item Gross Total Without GST", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// Discount and total price each come in a with-GST and a without-GST form. The class
        /// stores both forms and does not compute one from the other.
        /// </summary>
        [ApiMember(Description = "Document Item Discount Amount With GST", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Document Item Discount Amount Without GST", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Document Item Total Price With GST", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Document Item Total Price Without GST", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// The item GST amount is documented at six decimal places, so values kept at that
        /// precision reach this property unrounded.
        /// </summary>
        [ApiMember(Description = "Document Item GST Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// These local-currency gross and discount totals split into with-GST and without-GST
        /// forms, like their document-currency counterparts above. Each is a separately stored
        /// decimal.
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

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// The account numbers below are ledger codes held as required strings. This class does not
        /// check them against any list of accounts.
        /// </summary>
        [ApiMember(Description = "Account No Trade", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AccountNoTrade { get; set; }

        [ApiMember(Description = "Account No Trade Bad Debt", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AccountNoTradeBadDebt { get; set; }

        /// <summary>
        /// The department and job ids are bare string references with no lookup or validation here.
        /// Each is null when unset, even though documented as required.
        /// </summary>
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcAccountJobID { get; set; }

        [ApiMember(Description = "Account No Discount", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AccountNoDiscount { get; set; }

        [ApiMember(Description = "Account No Tax", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AccountNoTax { get; set; }

        /// <summary>
        /// The import declaration number is optional. Its documented thirty-character limit is not
        /// enforced by this class.
        /// </summary>
        [ApiMember(Description = "Import Declaration Number", DataType = "NVARCHAR(30)", IsRequired = false)]
        public string ImportDeclarationNumber { get; set; }

        /// <summary>
        /// The payment type id is a bare string reference. No behaviour in this class depends on
        /// its value.
        /// </summary>
        [ApiMember(Description = "Supplier Payment Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcSupPaymentTypeID { get; set; }

        /// <summary>
        /// Payee is a required free-text name. It is separate from the optional AcPayeeID further
        /// down, and the class does not keep the two consistent.
        /// </summary>
        [ApiMember(Description = "Payee", DataType = "NVARCHAR(100)", IsRequired = true)]
        public string Payee { get; set; }

        [ApiMember(Description = "Business Register Number", DataType = "NVARCHAR(30)", IsRequired = false)]
        public string BusinessRegisterNumber { get; set; }

        /// <summary>
        /// The GST adjustment, system and total figures, in document and local forms, are six
        /// separate properties. None is computed from the others here.
        /// </summary>
        [ApiMember(Description = "Document Item GST Adjustment Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal DocumentItemGSTAdjustmentAmount { get; set; }

        [ApiMember(Description = "Document Item Local GST Adjustment Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal DocumentItemLocalGSTAdjustmentAmount { get; set; }

        [ApiMember(Description = "Document Item GST System Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal DocumentItemGSTSystemAmount { get; set; }

        [ApiMember(Description = "Document Item Local GST System Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal DocumentItemLocalGSTSystemAmount { get; set; }

        [ApiMember(Description = "Total GST Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal DocumentTotalGSTAmount { get; set; }

        [ApiMember(Description = "Total Local GST Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal DocumentTotalLocalGSTAmount { get; set; }

        /// <summary>
        /// GSTDocumentDate is non-nullable like DocumentDate, so it defaults to DateTime.MinValue
        /// when unset and is not copied from DocumentDate by this class.
        /// </summary>
        [ApiMember(Description = "GST Document Date", DataType = "DATETIME", IsRequired = true)]
        public DateTime GSTDocumentDate { get; set; }

        /// <summary>
        /// These Currency* fields mirror the item, applied, balance, payment and unapplied amounts
        /// above, field for field. The class keeps both sets without converting between them
        /// through either rate.
        /// </summary>
        [ApiMember(Description = "Document Item Currency Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemCurrencyAmount { get; set; }

        [ApiMember(Description = "Document Item Currency Applied Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemCurrencyAppliedDiscountAmount { get; set; }

        [ApiMember(Description = "Document Item Currency Applied Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemCurrencyAppliedAmount { get; set; }

        [ApiMember(Description = "Document Item Currency Balance Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemCurrencyBalanceAmount { get; set; }

        [ApiMember(Description = "Document Payment Currency Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentPaymentCurrencyAmount { get; set; }

        [ApiMember(Description = "Document Unapplied Currency Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentUnappliedCurrencyAmount { get; set; }

        /// <summary>
        /// Gain, loss and the combined gain/loss are three stored values. Nothing here nets gain
        /// against loss, so the combined field keeps whatever value it was given even when the
        /// other two are set separately.
        /// </summary>
        [ApiMember(Description = "Document Item Exchange Gain Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemExchangeGainAmount { get; set; }

        [ApiMember(Description = "Document Item Exchange Loss Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemExchangeLossAmount { get; set; }

        [ApiMember(Description = "Document Item Exchange Gain/Loss Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal DocumentItemExchangeGainLossAmount { get; set; }

        /// <summary>
        /// The bank account details are one unbounded text column. The class does not parse or
        /// structure them.
        /// </summary>
        [ApiMember(Description = "Payable Bank Account Info", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        public string PayableBankAccountInfo { get; set; }

        [ApiMember(Description = "SST Exemption Certificate Number", DataType = "NVARCHAR(30)", IsRequired = false)]
        public string SSTExemptionCertNumber { get; set; }

        /// <summary>
        /// The SVT and SLT flags follow the same one-character pattern as the GST flag. Neither
        /// switches any other member on or off here.
        /// </summary>
        [ApiMember(Description = "Is SVT Enabled", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string IsEnableSVT { get; set; }

        [ApiMember(Description = "Is SLT Enabled", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string IsEnableSLT { get; set; }

        /// <summary>
        /// This is a second currency-and-rate pair, independent of AcCurrencyID and CurrencyRate.
        /// The class does not require the two pairs to match or to differ, and CurrencyRatePayment
        /// defaults to zero when unset.
        /// </summary>
        [ApiMember(Description = "Currency ID for Payment", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcCurrencyIDPayment { get; set; }

        [ApiMember(Description = "Currency Rate for Payment", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal CurrencyRatePayment { get; set; }

        /// <summary>
        /// The payee banking block from here down to the payee product group is optional text,
        /// apart from the two flags marked required. The values are carried through as stored,
        /// without checks on format or on each other.
        /// </summary>
        [ApiMember(Description = "Payee ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcPayeeID { get; set; }

        [ApiMember(Description = "Bank ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcBankID { get; set; }

        [ApiMember(Description = "Payee Bank Account Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        public string PayeeBankAccountNumber { get; set; }

        [ApiMember(Description = "Payee Account Name", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string PayeeAccountName { get; set; }

        [ApiMember(Description = "Payee Billing Email", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string PayeeBillingEmail { get; set; }

        /// <summary>
        /// The resident status is a required one-character flag. The ID type, ID number, purpose
        /// code and reason below are stored whatever it holds.
        /// </summary>
        [ApiMember(Description = "Payee Resident Status", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string PayeeResidentStatus { get; set; }

        [ApiMember(Description = "Payee Resident ID Type", DataType = "NVARCHAR(30)", IsRequired = false)]
        public string PayeeResidentIDType { get; set; }

        [ApiMember(Description = "Payee Resident ID Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string PayeeResidentIDNumber { get; set; }

        [ApiMember(Description = "Payee Resident Purpose Code", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string PayeeResidentPurposeCode { get; set; }

        [ApiMember(Description = "Payee Resident Reason of Payment", DataType = "NVARCHAR(100)", IsRequired = false)]
        public string PayeeResidentReasonOfPayment { get; set; }

        /// <summary>
        /// The transfer type, payment type, SWIFT code id, biller code id, proxy type and the id
        /// after it are independent optional strings. Which of them apply for a given transfer is
        /// not decided in this class.
        /// </summary>
        [ApiMember(Description = "Payee Transfer Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string PayeeTransferType { get; set; }

        [ApiMember(Description = "Payee Payment Type", DataType = "NVARCHAR(10)", IsRequired = false)]
        public string PayeePaymentType { get; set; }

        [ApiMember(Description = "Payee Swift Code ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string PayeeAcBankSwiftCodeID { get; set; }

        [ApiMember(Description = "Payee Biller Code ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string PayeeAcBillerCodeID { get; set; }

        [ApiMember(Description = "Payee Proxy Type", DataType = "NVARCHAR(30)", IsRequired = false)]
        public string PayeeProxyType { get; set; }

        [ApiMember(Description = "Payee DuitNow ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        public string PayeeDuitNowID { get; set; }

        [ApiMember(Description = "Payee Country Code", DataType = "NVARCHAR(10)", IsRequired = false)]
        public string PayeeCountryCode { get; set; }

        /// <summary>
        /// The send-email flag does not cause any email to be sent from this class. It only stores
        /// the choice next to PayeeBillingEmail.
        /// </summary>
        [ApiMember(Description = "Payee Is Send Email", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string PayeeIsSendEmail { get; set; }

        [ApiMember(Description = "Payee Payment Mode", DataType = "NVARCHAR(10)", IsRequired = false)]
        public string PayeePaymentMode { get; set; }

        [ApiMember(Description = "Payee Product Group", DataType = "NVARCHAR(10)", IsRequired = false)]
        public string PayeeProductGroup { get; set; }

        /// <summary>
        /// The members from here to the end form the e-invoice section. This flag does not gate any
        /// of them, so they keep their values even when it is unset or null.
        /// </summary>
        [ApiMember(Description = "Is Enable E-Invoice MYS", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        /// <summary>
        /// The document flow id is documented as required, but like every string here it is null
        /// until assigned.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Document Flow ID", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        /// <summary>
        /// The document status and overall status are two separate ids. This class does not derive
        /// one from the other.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Document Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Overall Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentOverallStatusID { get; set; }

        /// <summary>
        /// The consolidated submit dates are nullable, so null means not set. The class does not
        /// check that the start of the range comes before its end, or that the scheduled date falls
        /// inside the range.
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
        /// The consolidated flag is stored independently of the consolidated dates and document
        /// number around it. Setting it does not fill or clear them.
        /// </summary>
        [ApiMember(Description = "Is Consolidated E-Invoice", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Document Number Consolidated", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// The supplier registration details below are individual optional columns. Each one is
        /// null until filled.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceSupplierIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegType { get; set; }

        /// <summary>
        /// Each identity type has its own registration-number column. The class does not tie which
        /// of these is filled to EInvoiceSupplierRegType, so several can hold values at once.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegNumber_ARMY { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Tourism Tax Reg Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Supplier { get; set; }

        [ApiMember(Description = "AC E-Invoice Supplier MSIC ID Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Business Activity Description Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        /// <summary>
        /// The buyer registration fields mirror the supplier fields above, member for member,
        /// except for the tourism-tax number, the MSIC id and the business activity description.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceBuyerIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegType { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Buyer Registration Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBuyerRegNumber_ARMY { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Buyer { get; set; }

        /// <summary>
        /// The supplier address uses three line columns numbered from zero, plus postal zone, city,
        /// and state and country ids. The ids are strings, not looked up here.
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

        [ApiMember(Description = "E-Invoice Address Postal Zone Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName_Supplier { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Supplier { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Supplier { get; set; }

        /// <summary>
        /// The buyer address uses the same layout as the supplier address. None of these columns is
        /// copied from the supplier or shipping addresses.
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

        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName_Buyer { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Buyer { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        /// <summary>
        /// The version and document-type id are plain strings. Nothing in this class selects a
        /// format or layout from them.
        /// </summary>
        [ApiMember(Description = "E-Invoice Version", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceVersion { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Type ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentTypeID { get; set; }

        [ApiMember(Description = "E-Invoice Document Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber { get; set; }

        /// <summary>
        /// The original validation UUID is optional text. The class does not check its format.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation UUID Original", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationUUID_Original { get; set; }

        [ApiMember(Description = "E-Invoice Cancel Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCancelReason { get; set; }

        /// <summary>
        /// EInvoiceDate and EInvoiceDateTime are non-nullable despite being marked optional, so
        /// when unset they hold DateTime.MinValue rather than null. That value falls outside the
        /// range a SQL Server DATETIME column accepts.
        /// </summary>
        [ApiMember(Description = "E-Invoice Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDate { get; set; }

        [ApiMember(Description = "E-Invoice DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDateTime { get; set; }

        /// <summary>
        /// The signature is kept as one string. It is neither produced nor verified by this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Issuer Digital Signature", DataType = "NVARCHAR(-1)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIssuerDigitalSignature { get; set; }

        [ApiMember(Description = "AC E-Invoice Currency ID", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceCurrencyID { get; set; }

        /// <summary>
        /// The e-invoice currency rate is a third rate, separate from CurrencyRate and
        /// CurrencyRatePayment. It defaults to zero when unset.
        /// </summary>
        [ApiMember(Description = "E-Invoice Currency Rate", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceCurrencyRate { get; set; }

        [ApiMember(Description = "AC E-Invoice Billing Frequency ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceBillingFrequencyID { get; set; }

        /// <summary>
        /// Both ends of the billing period are nullable and independent. Nothing here checks that
        /// the start precedes the end.
        /// </summary>
        [ApiMember(Description = "E-Invoice Billing Period Start Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period End Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        [ApiMember(Description = "AC E-Invoice Item Tax Type ID Document", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID_Document { get; set; }

        /// <summary>
        /// The per-tax-type amounts below hold one tax type's figures, keyed by
        /// AcEInvoiceItemTaxTypeID_Document. The class does not sum them from any detail lines.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Tax Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentTaxAmountPerTaxType { get; set; }

        [ApiMember(Description = "E-Invoice Document Total Taxable Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentTotalTaxableAmountPerTaxType { get; set; }

        [ApiMember(Description = "E-Invoice Document Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentTaxExemptionDetails { get; set; }

        [ApiMember(Description = "E-Invoice Document Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentAmountExemptedFromTax { get; set; }

        /// <summary>
        /// The e-invoice totals from here to the rounding amount are stored individually. No
        /// payable amount is formed here from the net, discount, fee, tax and rounding values.
        /// </summary>
        [ApiMember(Description = "E-Invoice Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalExcludingTax { get; set; }

        [ApiMember(Description = "E-Invoice Total Including Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalIncludingTax { get; set; }

        [ApiMember(Description = "E-Invoice Total Net Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalNetAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Discount Value", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalDiscountValue { get; set; }

        [ApiMember(Description = "E-Invoice Total Fee Charge Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalFeeChargeAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalTaxAmount { get; set; }

        [ApiMember(Description = "E-Invoice Total Payable Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceTotalPayableAmount { get; set; }

        [ApiMember(Description = "E-Invoice Rounding Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceRoundingAmount { get; set; }

        [ApiMember(Description = "AC E-Invoice Payment Mode ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoicePaymentModeID { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Bank Account Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierBankAccountNumber { get; set; }

        [ApiMember(Description = "E-Invoice Payment Terms", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoicePaymentTerms { get; set; }

        /// <summary>
        /// The pre-payment amount defaults to zero, while its date, time and reference are nullable
        /// or null. An unset pre-payment is therefore a zero amount with empty details.
        /// </summary>
        [ApiMember(Description = "E-Invoice Pre Payment Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoicePrePaymentAmount { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDate { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoicePrePaymentDateTime { get; set; }

        [ApiMember(Description = "E-Invoice Pre Payment Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoicePrePaymentReferenceNumber { get; set; }

        [ApiMember(Description = "E-Invoice Bill Reference Number", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceBillReferenceNumber { get; set; }

        /// <summary>
        /// The two shipping flags are required one-character strings. They do not copy buyer
        /// details into the shipping-recipient fields or clear those fields in this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Shipping Recipient Applicable", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceIsShippingRecipientApplicable { get; set; }

        [ApiMember(Description = "E-Invoice Is Billing Same As Shipping", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceIsBillingSameAsShipping { get; set; }

        /// <summary>
        /// The shipping recipient fields below mirror the buyer's name, address and registration
        /// layout. They are all optional and null until set.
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

        [ApiMember(Description = "E-Invoice Shipping Recipient Address Postal Zone", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressPostalZone { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Address City Name", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientAddressCityName { get; set; }

        [ApiMember(Description = "AC E-Invoice Address State ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_ShippingRecipient { get; set; }

        [ApiMember(Description = "AC E-Invoice Address Country ID Shipping Recipient", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_ShippingRecipient { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient TIN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientTIN { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceShippingRecipientIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegType { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number NRIC", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_NRIC { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number PASSPORT", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_PASSPORT { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number BRN", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_BRN { get; set; }

        [ApiMember(Description = "E-Invoice Shipping Recipient Reg Number ARMY", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceShippingRecipientRegNumber_ARMY { get; set; }

        /// <summary>
        /// The customs, incoterms, trade-agreement and exporter fields are optional strings with
        /// documented lengths only. None is validated here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Customs Form Reference Number", DataType = "NVARCHAR(12)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCustomsFormReferenceNumber { get; set; }

        [ApiMember(Description = "E-Invoice Incoterms", DataType = "NVARCHAR(3)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIncoterms { get; set; }

        [ApiMember(Description = "E-Invoice Free Trade Agreement", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceFreeTradeAgreement { get; set; }

        [ApiMember(Description = "E-Invoice Authorisation Number For Certified Exporter", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAuthorisationNumberForCertifiedExporter { get; set; }

        [ApiMember(Description = "E-Invoice Customs Form No2 Reference Number", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCustomsFormNo2ReferenceNumber { get; set; }

        /// <summary>
        /// The additional discount and fee amounts default to zero and are not folded into any
        /// total by this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Additional Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalDiscountAmount { get; set; }

        [ApiMember(Description = "E-Invoice Additional Fee Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalFeeAmount { get; set; }

        /// <summary>
        /// The other-charges amount and reason are kept whatever this flag says. The flag does not
        /// clear or hide them.
        /// </summary>
        [ApiMember(Description = "E-Invoice Other Charges Is Enabled", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceOtherChargesIsEnabled { get; set; }

        [ApiMember(Description = "E-Invoice Other Charges Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceOtherChargesAmount { get; set; }

        [ApiMember(Description = "E-Invoice Other Charges Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceOtherChargesReason { get; set; }

        /// <summary>
        /// The three match fields are documented as required, yet each is null until assigned,
        /// because nothing here gives them a value or links them to another document.
        /// </summary>
        [ApiMember(Description = "E-Invoice Match Type", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EInvoiceMatchType { get; set; }

        [ApiMember(Description = "E-Invoice Match Document No", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EInvoiceMatchDocumentNo { get; set; }

        [ApiMember(Description = "E-Invoice Match Reference Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EInvoiceMatchReferenceNumber { get; set; }
    }
}
