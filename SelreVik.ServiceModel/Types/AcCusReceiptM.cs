/*
 * Holds one customer receipt header as a flat set of auto-properties with no logic of its own, so
 * outside code sets and reads every value. Every property carries [DataMember], so serializers
 * that honor the class's [DataContract] include all of them, and [ApiMember], which records a
 * description, a column type and a required flag for API metadata. Nothing in the class checks
 * those flags, lengths or Y/N values. AcCusReceiptMID is the only property marked [PrimaryKey], so
 * OrmLite keys a stored receipt on it. The properties fall into receipt totals in local and
 * payment currency, sales-style totals with GST splits, deposit tax values, ledger account codes,
 * and a large block of e-invoice supplier, buyer, shipping and total fields.
 */
namespace SelreVik.ServiceModel.Types
{
    using System;
    using System.Runtime.Serialization;
    using ServiceStack;
    using ServiceStack.DataAnnotations;

    #region AccountOperation

    #region AcCusReceiptM
    /// <summary>
    /// With [DataContract] on the class, DataContractSerializer and ServiceStack's serializers
    /// include only members carrying [DataMember]. A property added later without that attribute
    /// would silently drop out of serialized data. There is no constructor or initializer, so a new
    /// instance starts with null strings, zero decimals, DateTime.MinValue in non-nullable dates
    /// and null in nullable ones.
    /// </summary>
    [DataContract]
    public class AcCusReceiptM
    {
        /// <summary>
        /// OrmLite uses this string as the table key. Nothing here generates it, so the caller must
        /// supply a unique, non-null value before an insert. A second insert with the same value
        /// collides with the existing row's key. The declared column allows up to 20 characters.
        /// </summary>
        [ApiMember(Description = "Receipt Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusReceiptMID { get; set; }

        /// <summary>
        /// The customer, location and company IDs are plain strings that start as null. The
        /// required flag in their metadata documents the API and is not enforced by this class.
        /// </summary>
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// Non-nullable, so an unset receipt date reads as DateTime.MinValue rather than null. The
        /// declared DATE type keeps no time of day, so any time part set here has no column to land
        /// in.
        /// </summary>
        [ApiMember(Description = "Receipt Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// The local-currency receipt totals run from here to DocumentUnappliedAmount. Their
        /// payment-currency counterparts sit further down under the names with Currency in them.
        /// All are NUMERIC(18,2): at most 16 digits before the point and 2 after.
        /// </summary>
        [ApiMember(Description = "Total Item Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemAmount { get; set; }

        [ApiMember(Description = "Total Item Applied Discount Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemAppliedDiscountAmount { get; set; }

        /// <summary>
        /// By the descriptions, the applied amount is what the payment knocks off outstanding
        /// invoices, and the unapplied amount is what is left as an advance. For example, a payment
        /// of 500.00 with 420.00 knocked off leaves 80.00 unapplied.
        /// </summary>
        [ApiMember(Description = "Total Applied Amount. Total knock-off amount that applied to outstanding invoices. (Local Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemAppliedAmount { get; set; }

        [ApiMember(Description = "Total Balance Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemBalanceAmount { get; set; }

        [ApiMember(Description = "Total Payment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentPaymentAmount { get; set; }

        /// <summary>
        /// Holds the local-currency leftover that DocumentUnappliedCurrencyAmount holds in payment
        /// currency. A receipt that covers its invoices exactly has 0.00 here, which is also the
        /// value when nothing is set.
        /// </summary>
        [ApiMember(Description = "Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount. (Local Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentUnappliedAmount { get; set; }

        /// <summary>
        /// The MYR default named in the description is not applied here, because the property has
        /// no initializer. A new instance holds null, so the caller must set the currency.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// Starts at 0, not at the documented 1, because decimals default to zero. Code that relies
        /// on the default must assign it. NUMERIC(18,6) keeps six decimal places, so a rate such as
        /// 4.123456 fits exactly.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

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
        /// The only unbounded text column among the remarks. The four extra remarks and the
        /// document remark above it are limited to 100 characters each.
        /// </summary>
        [ApiMember(Description = "Document Note. Leave it blank", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// A one-character string flag. Nothing limits it to Y or N, and it is null until set, so
        /// code that reads it must handle null as well as the two documented letters.
        /// </summary>
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// CreateDate and EditDate are non-nullable DATETIME values. Left unset they hold
        /// DateTime.MinValue, which is earlier than a SQL Server DATETIME column can store, so an
        /// insert there can fail unless both are filled.
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// The int defaults to 0, so the documented always-0 value holds on a new instance without
        /// any assignment.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// The sales-style totals from here to DocumentFinalAmount are described as sums over
        /// detail rows: gross, discount and total price. The class holds only the results; any
        /// summing happens in the code that fills them.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Discount Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string DocumentDiscountType { get; set; }

        /// <summary>
        /// DocumentDiscountType and this amount are documented as blank and 0. A new instance
        /// already has null and 0, so they match unless a caller sets them.
        /// </summary>
        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentDiscountAmount { get; set; }

        /// <summary>
        /// The description calls this the total of detail item prices, with the document discount
        /// fixed at 0. Item total 250.00 less discount 0.00 therefore gives net 250.00.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// Holds the round-cent adjustment that the final amount subtracts.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        /// <summary>
        /// By its description, the final amount is the net amount after the round-cent adjustment
        /// is taken off. A net of 100.03 with a cent balance of 0.03 gives a final amount of
        /// 100.00.
        /// </summary>
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// Local-currency copies of total price, discount, net, cent balance and final amount
        /// follow, in the same order and with the same relationships as the fields above.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// Like the other Y/N flags, this is a free string. The GST split fields below are plain
        /// values whose contents this class never ties to the flag.
        /// </summary>
        [ApiMember(Description = "Is Enabled GST? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// The GST splits come in With/Without pairs over the same detail totals: gross, discount
        /// and total price. Each pair is filled independently, and the class does not check that
        /// the two members of a pair are consistent.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// The document GST amount and its local copy are documented as always 0. The decimal
        /// default already gives that value.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// The local gross-total trio and the local discount pair mirror the payment-currency
        /// splits above. All start at 0 on a new instance.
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
        /// Ledger account numbers are stored as strings, such as the 31000 example, so any leading
        /// zeros or non-digit codes survive. The bad-debt trade account is a separate required
        /// field alongside the normal trade account.
        /// </summary>
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoTrade { get; set; }

        [ApiMember(Description = "Trade Debtor Account Number (Bad Debt)", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoTradeBadDebt { get; set; }

        /// <summary>
        /// Department and job IDs are free strings that start as null. The COM and NA examples show
        /// the shape of the expected codes.
        /// </summary>
        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// The discount and tax posting account codes follow the same string convention as the
        /// trade accounts.
        /// </summary>
        [ApiMember(Description = "Account Number for Discount. Eg: 52000", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoDiscount { get; set; }

        [ApiMember(Description = "Account Number for Tax. Eg: 41010", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoTax { get; set; }

        [ApiMember(Description = "Country ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcCountryID { get; set; }

        /// <summary>
        /// The receipt type is a free string. The three values named in its description are not
        /// enforced, so spelling must match whatever code compares against them.
        /// </summary>
        [ApiMember(Description = "Receipt Type ID (CUSTOMER RECEIPT; OTHER RECEIPT; DEPOSIT RECEIPT)", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusReceiptTypeID { get; set; }

        [ApiMember(Description = "Payee Name. Default to Customer Name", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string Payee { get; set; }

        [ApiMember(Description = "Business Registration Number", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public string BusinessRegisterNumber { get; set; }

        /// <summary>
        /// Needed only for deposit receipts, according to its description. The class has no
        /// cross-field check tying it to AcCusReceiptTypeID, so the caller must enforce that rule.
        /// </summary>
        [ApiMember(Description = "Sales Order Number. (Required Only for DEPOSIT RECEIPT)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcCusSalesOrderMID { get; set; }

        [ApiMember(Description = "Tax ID for Deposit", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxIDDeposit { get; set; }

        /// <summary>
        /// A Y/N string that says whether the deposit amount already includes tax. It stays null
        /// until set, like the other flags.
        /// </summary>
        [ApiMember(Description = "Deposit Is Tax Inclusive (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string DepositIsGSTInclusive { get; set; }

        /// <summary>
        /// Stored with two decimals, so a rate such as 6.00 or 6.25 fits. It defaults to 0, which
        /// means no tax when left unset.
        /// </summary>
        [ApiMember(Description = "Deposit Tax Rate", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DepositGSTPercent { get; set; }

        /// <summary>
        /// The deposit trio is related by name: the amount with GST equals the amount without GST
        /// plus the GST amount, for example 106.00 = 100.00 + 6.00 at a rate of 6.00. The class
        /// stores the three values and does not compute or check them.
        /// </summary>
        [ApiMember(Description = "Deposit Amount with GST", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentDepositAmountWithGST { get; set; }

        [ApiMember(Description = "Deposit Amount without GST", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentDepositAmountWithoutGST { get; set; }

        [ApiMember(Description = "GST Amount for Deposit", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentDepositGSTAmount { get; set; }

        /// <summary>
        /// The local-currency deposit GST and deposit amounts repeat the same trio for local
        /// amounts. They are set separately from the payment-currency ones.
        /// </summary>
        [ApiMember(Description = "GST Amount (Local) for Deposit", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDepositGSTAmount { get; set; }

        [ApiMember(Description = "Deposit Amount (Local) with GST", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDepositAmountWithGST { get; set; }

        [ApiMember(Description = "Deposit Amount (Local) without GST", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDepositAmountWithoutGST { get; set; }

        /// <summary>
        /// Flag for whether detail remarks copy the header remarks. It is not read anywhere in this
        /// class.
        /// </summary>
        [ApiMember(Description = "Is Item Detail Remark Follow Header's Remark (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsDetailRemarkFollowMaster { get; set; }

        [ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// Optional trade identifiers. Each is limited to 30 characters and is null until a caller
        /// sets it.
        /// </summary>
        [ApiMember(Description = "Export Declartion Number for Custom", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public string ExportDeclarationNumber { get; set; }

        [ApiMember(Description = "Business Tax Registration Number", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public string BusinessGSTRegistrationNo { get; set; }

        /// <summary>
        /// The payment-currency receipt totals begin here. Each mirrors one of the local-currency
        /// totals near the top of the class.
        /// </summary>
        [ApiMember(Description = "Total Item Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemCurrencyAmount { get; set; }

        [ApiMember(Description = "Total Applied Discount Item Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemCurrencyAppliedDiscountAmount { get; set; }

        [ApiMember(Description = "Total Applied Amount. Total knock-off amount that applied to outstanding invoices.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemCurrencyAppliedAmount { get; set; }

        /// <summary>
        /// By its description, the balance is the payment minus the applied amount. A payment of
        /// 1000.00 with 750.00 applied gives a balance of 250.00. The class stores the result and
        /// does not recompute it.
        /// </summary>
        [ApiMember(Description = "Total Balance Amount. (DocumentPaymentCurrencyAmount - DocumentItemCurrencyAppliedAmount).", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemCurrencyBalanceAmount { get; set; }

        [ApiMember(Description = "Total Payment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentPaymentCurrencyAmount { get; set; }

        /// <summary>
        /// The advance left over, in payment currency. It pairs with the local
        /// DocumentUnappliedAmount.
        /// </summary>
        [ApiMember(Description = "Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentUnappliedCurrencyAmount { get; set; }

        /// <summary>
        /// Gain and loss are stored as separate non-negative totals, and their net is kept
        /// alongside them.
        /// </summary>
        [ApiMember(Description = "Total Currency Exchange Gain Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemExchangeGainAmount { get; set; }

        [ApiMember(Description = "Total Currency Exchange Loss Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemExchangeLossAmount { get; set; }

        /// <summary>
        /// By its description, the net is gain minus loss. A gain of 12.50 and a loss of 4.00 give
        /// 8.50, while a larger loss produces a negative value.
        /// </summary>
        [ApiMember(Description = "Total Balance of Currency Exchange Amount (Gain - Loss).", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemExchangeGainLossAmount { get; set; }

        /// <summary>
        /// Service-tax and sales-tax flags are separate Y/N strings, so both, one or neither can be
        /// enabled.
        /// </summary>
        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableSVT { get; set; }

        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableSLT { get; set; }

        [ApiMember(Description = "SST Exemption Certificate Number.", DataType = "NVARCHAR(30)", IsRequired = false)]
        [DataMember]
        public string SSTExemptionCertNumber { get; set; }

        /// <summary>
        /// The payment currency and its rate are kept apart from AcCurrencyID and CurrencyRate, so
        /// one receipt can carry both a document currency and a payment currency. The payment rate
        /// also starts at 0.
        /// </summary>
        [ApiMember(Description = "Currency ID (Payment).", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCurrencyIDPayment { get; set; }

        [ApiMember(Description = "Currency Exchange Rate (Payment).", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRatePayment { get; set; }

        /// <summary>
        /// The e-invoice fields start here. Most are optional strings or nullable dates. The
        /// required ones are a few flags, the document flow ID and the decimal totals.
        /// </summary>
        [ApiMember(Description = "Is Enable E-Invoice MYS", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Flow ID", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Overall Status ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentOverallStatusID { get; set; }

        /// <summary>
        /// The consolidated submit window and scheduled date are nullable, so null marks them as
        /// not set instead of DateTime.MinValue.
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
        /// A Y/N flag. The consolidated document number below is optional and is only meaningful to
        /// code that reads this flag.
        /// </summary>
        [ApiMember(Description = "Is Consolidated E-Invoice", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Document Number Consolidated", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }

        /// <summary>
        /// Supplier and buyer each have their own registration name, TIN, registration number, SST
        /// number, email, address and contact number. The fields are suffixed _Supplier or _Buyer.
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

        /// <summary>
        /// Required Y/N flag. Like the buyer and shipping-recipient versions, it starts as null.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceSupplierIsMalaysian { get; set; }

        /// <summary>
        /// The registration type is followed by four separate number fields named NRIC, PASSPORT,
        /// BRN and ARMY. Nothing here links the chosen type to which number field is filled.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Type", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegType { get; set; }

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

        /// <summary>
        /// Only the supplier side carries a tourism-tax number, an MSIC code and a business
        /// activity description. The buyer block has no matching fields.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Tourism Tax Reg Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        /// <summary>
        /// Email fields allow up to 320 characters.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// The MSIC code is limited to five characters.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Supplier MSIC ID Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Business Activity Description Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        /// <summary>
        /// The buyer block repeats the supplier's registration fields, including the IsMalaysian
        /// flag and the four registration-number fields.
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
        /// Each address has three free lines numbered from 0, then postal zone, city, state ID and
        /// country ID. The buyer block and the shipping-recipient block use the same layout.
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
        /// The buyer address mirrors the supplier address above field for field, with the same
        /// length limits.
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

        /// <summary>
        /// Contact numbers are strings limited to 20 characters, so any formatting characters are
        /// kept.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Buyer { get; set; }

        [ApiMember(Description = "E-Invoice Version", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceVersion { get; set; }

        [ApiMember(Description = "AC E-Invoice Document Type ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentTypeID { get; set; }

        /// <summary>
        /// The e-invoice document number is separate from the receipt's own key AcCusReceiptMID.
        /// Both are free strings.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber { get; set; }

        /// <summary>
        /// Holds the identifier of an earlier e-invoice as text of up to 40 characters.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation UUID Original", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationUUID_Original { get; set; }

        [ApiMember(Description = "E-Invoice Cancel Reason", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceCancelReason { get; set; }

        /// <summary>
        /// Unlike the nullable dates around it, EInvoiceDate and EInvoiceDateTime are non-nullable
        /// even though they are not required. An unset value reads as DateTime.MinValue, so it
        /// cannot be told apart from a real value by a null check.
        /// </summary>
        [ApiMember(Description = "E-Invoice Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDate { get; set; }

        [ApiMember(Description = "E-Invoice DateTime", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceDateTime { get; set; }

        [ApiMember(Description = "E-Invoice Issuer Digital Signature", DataType = "NVARCHAR(-1)", IsRequired = false)]
        [DataMember]
        public string EInvoiceIssuerDigitalSignature { get; set; }

        /// <summary>
        /// The e-invoice currency is capped at five characters, shorter than the 20 allowed for
        /// AcCurrencyID.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Currency ID", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceCurrencyID { get; set; }

        /// <summary>
        /// A separate rate for the e-invoice. Like the other rates it starts at 0 rather than 1.
        /// </summary>
        [ApiMember(Description = "E-Invoice Currency Rate", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceCurrencyRate { get; set; }

        /// <summary>
        /// The billing frequency ID sits with a nullable start and end date, so a period can be
        /// left open by keeping either date null.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Billing Frequency ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceBillingFrequencyID { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period Start Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodStartDate { get; set; }

        [ApiMember(Description = "E-Invoice Billing Period End Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceBillingPeriodEndDate { get; set; }

        /// <summary>
        /// The tax type, tax amount and taxable amount form one per-tax-type group. The decimals
        /// default to 0 when the group is unused.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Item Tax Type ID Document", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID_Document { get; set; }

        [ApiMember(Description = "E-Invoice Document Tax Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentTaxAmountPerTaxType { get; set; }

        [ApiMember(Description = "E-Invoice Document Total Taxable Amount Per Tax Type", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentTotalTaxableAmountPerTaxType { get; set; }

        [ApiMember(Description = "E-Invoice Document Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentTaxExemptionDetails { get; set; }

        /// <summary>
        /// The exempted amount is required as a number even when the exemption details text is
        /// null, and it stays at 0 if unset.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceDocumentAmountExemptedFromTax { get; set; }

        /// <summary>
        /// The e-invoice totals are independent stored decimals. The class derives none of them
        /// from the receipt totals above, so the filling code must keep them in step.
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

        /// <summary>
        /// The rounding amount starts at 0 like the other totals. Any relationship to the payable
        /// amount is left to the code that fills it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Rounding Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceRoundingAmount { get; set; }

        /// <summary>
        /// Payment mode, bank account and terms are optional strings describing how the invoice is
        /// paid.
        /// </summary>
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
        /// The prepayment amount is a required decimal that defaults to 0, while its date,
        /// date-time and reference are nullable or optional. An amount can therefore be recorded
        /// without a date.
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
        /// Two required Y/N flags govern the shipping block. They are plain strings here and do not
        /// clear or copy the recipient fields.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Shipping Recipient Applicable", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceIsShippingRecipientApplicable { get; set; }

        [ApiMember(Description = "E-Invoice Is Billing Same As Shipping", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceIsBillingSameAsShipping { get; set; }

        /// <summary>
        /// The shipping recipient has a name and the same address layout as the buyer.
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

        /// <summary>
        /// The recipient's TIN, registration number, IsMalaysian flag, registration type and four
        /// type-specific number fields mirror the buyer's registration block.
        /// </summary>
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
        /// Customs and trade fields have tight limits: 12 characters for the customs form reference
        /// and three for incoterms.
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
        /// Additional discount and fee amounts are required decimals and are 0 when unused.
        /// </summary>
        [ApiMember(Description = "E-Invoice Additional Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalDiscountAmount { get; set; }

        [ApiMember(Description = "E-Invoice Additional Fee Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceAdditionalFeeAmount { get; set; }

        /// <summary>
        /// The other-charges flag, amount and reason travel together. The amount stays 0 and the
        /// reason null unless a caller sets them, whatever the flag says.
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
    }
    #endregion

    #endregion
}
