/*
 * Holds one AcSupPaymentD row for OrmLite persistence and for ServiceStack message bodies. Each
 * row points back to its payment through AcSupPaymentMID and to a matched document through the
 * Match fields. It carries matched and applied amounts, pricing, tax, local-currency and exchange
 * figures, account codes and e-invoice fields. The class only holds values: none of the totals
 * described in its ApiMember text are computed here, so whoever fills an instance must keep them
 * consistent. The ApiMember DataType and IsRequired values document the API and do not change the
 * C# property types.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The alias matches the class name, so OrmLite reads and writes the AcSupPaymentD table, and
    /// renaming the class would leave that mapping unchanged.
    /// </summary>
    [Alias("AcSupPaymentD")]
    public class AcSupPaymentD
    {
        /// <summary>
        /// This is the only primary key, unlike the AcSupPaymentMID plus ItemNo pair used by
        /// AcSupOtherPaymentPaySimple. A GUID in its usual 36-character text form fits the
        /// documented 40 characters. As a string it starts as null, so it has to be set before a
        /// row is inserted.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcSupPaymentDID { get; set; }

        /// <summary>
        /// This is not a key here, so any number of detail rows can share one payment number; it is
        /// the link from each line back to its payment.
        /// </summary>
        [ApiMember(Description = "Payment Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupPaymentMID { get; set; }

        /// <summary>
        /// Nothing in this class makes ItemNo unique, so two rows of the same payment can carry the
        /// same value unless the database or calling code prevents it.
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// This is a decimal rather than an int, so a value such as 1.50 can sit between rows
        /// numbered 1.00 and 2.00 without renumbering them; the documented scale keeps two decimal
        /// places.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        /// <summary>
        /// MatchType, MatchDocumentNo, MatchDocumentDate and MatchDocumentAcLocationID together
        /// describe the document this line is matched against; to this class the type is just free
        /// text, with no enum or check.
        /// </summary>
        [ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// The column is documented as DATE while the property is a DateTime, so a DATE column
        /// keeps only the day. Left unset, this non-nullable property holds DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "Match Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime MatchDocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }

        /// <summary>
        /// ItemAmount, ItemAppliedDiscountAmount, ItemAppliedAmount and ItemBalanceAmount are plain
        /// stored values. Unset decimals are 0, so a line built without them reads as zero amounts
        /// rather than as missing ones.
        /// </summary>
        [ApiMember(Description = "Item Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemAmount { get; set; }

        [ApiMember(Description = "Item Applied Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemAppliedDiscountAmount { get; set; }

        [ApiMember(Description = "Item Applied Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemAppliedAmount { get; set; }

        [ApiMember(Description = "Item Balance Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemBalanceAmount { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// CreateBy/CreateDate and EditBy/EditDate are audit fields that nothing here stamps
        /// automatically. Left unset, the dates hold DateTime.MinValue, which is earlier than the
        /// year 1753 where a SQL Server DATETIME column begins.
        /// </summary>
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// This property carries no RowVersion attribute, so OrmLite neither increments nor checks
        /// it; it is documented to start at 0.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// AcCompanyID and AcLocationID describe where this line belongs. They are separate from
        /// MatchDocumentAcLocationID, which records the location of the matched document.
        /// </summary>
        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// Unit price and quantity keep four decimal places while ItemGrossTotal keeps two, so a
        /// product is rounded when stored: 12.3456 × 2.0000 = 24.6912 is stored in NUMERIC(18,2) as
        /// 24.69.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Per its description, ItemGrossTotal = ItemUnitPrice × ItemQuantity, for example 12.5000
        /// × 3.0000 = 37.50. The class does not compute it, so the caller must update it whenever
        /// either input changes.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount in text format.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public string ItemDiscountType { get; set; }

        [ApiMember(Description = "Item Discount Amount", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Described as gross total minus discount: for the line above with a 2.50 discount, 37.50
        /// − 2.50 = 35.00.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// The documented default is 1, but a C# decimal starts at 0, so an instance built without
        /// setting this property carries a rate of 0, not 1.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        /// <summary>
        /// The ItemLocal fields hold figures in the local currency alongside the document-currency
        /// ones; nothing in this class converts between them.
        /// </summary>
        [ApiMember(Description = "Item Gross Total in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Item Total Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        /// <summary>
        /// This is optional and, per its description, left blank when no SST or GST applies, with
        /// ItemGSTPercent then set to 0 as its own description states.
        /// </summary>
        [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// Y/N flags here are one-character strings, not bools. Nothing here checks the letter, so
        /// any other value or a null passes through unchanged.
        /// </summary>
        [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// The rate is expressed in percent, so 6 means six percent rather than 0.06.
        /// </summary>
        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        /// <summary>
        /// The WithGST and WithoutGST pairs store each price, gross total, discount and total both
        /// including and excluding tax, while ItemIsGSTInclusive records which form the entered
        /// price took.
        /// </summary>
        [ApiMember(Description = "Item Unit Price with Tax Inclusive", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        [ApiMember(Description = "Item Unit Price without Tax Inclusive", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        [ApiMember(Description = "Item Gross Total with Tax Inclusive", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Item Gross Total without Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Item Discount Amount with Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Item Discount Amount without Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Item Total Amount with Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Item Total Amount without Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// ItemGSTAmount is the line's tax in document currency; the class stores it and the
        /// neighbouring local figures without deriving any of them.
        /// </summary>
        [ApiMember(Description = "Item Tax Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(Description = "Item Taxable Amount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// AccountNoItem, AccountNoGST, AcAccountDepartmentID and AcAccountJobID are codes such as
        /// 50030, 42380, COM and NA, per their descriptions. They are stored as text, so leading
        /// zeros and letters are kept.
        /// </summary>
        [ApiMember(Description = "Account Number. Sales Account. Eg: 50030", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(Description = "Account Number. Tax Account. Eg: 42380", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoGST { get; set; }

        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(Description = "Is Bad Debt Relief. (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsBadDebtRelief { get; set; }

        [ApiMember(Description = "Match Reference Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string MatchReferenceNumber { get; set; }

        /// <summary>
        /// The ItemCurrency amounts sit alongside ItemAmount, ItemAppliedDiscountAmount,
        /// ItemAppliedAmount and ItemBalanceAmount as a second set of figures, stored
        /// independently.
        /// </summary>
        [ApiMember(Description = "Item Currency Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAmount { get; set; }

        [ApiMember(Description = "Item Currency Applied Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAppliedDiscountAmount { get; set; }

        [ApiMember(Description = "Item Currency Applied Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyAppliedAmount { get; set; }

        [ApiMember(Description = "Item Currency Balance Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyBalanceAmount { get; set; }

        [ApiMember(Description = "Item Currency Exchange (Gain Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainAmount { get; set; }

        [ApiMember(Description = "Item Currency Exchange (Loss Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeLossAmount { get; set; }

        /// <summary>
        /// Described as gain minus loss: a gain of 5.00 and a loss of 2.00 give 3.00, while a loss
        /// of 4.00 alone gives −4.00, so this field can be negative.
        /// </summary>
        [ApiMember(Description = "Item Currency Exchange Gain/Loss Amount = (Gain - Loss Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainLossAmount { get; set; }

        [ApiMember(Description = "Tax ID for Realized Gain & Loss. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxIDRealizedGainLoss { get; set; }

        /// <summary>
        /// This rate keeps six decimal places, as ItemCurrencyRate and ItemCurrencyRatePayment do,
        /// so a rate such as 4.123456 keeps full precision. A line can therefore hold three
        /// separate rates: its own, the matched document's and the payment's.
        /// </summary>
        [ApiMember(Description = "Match Document Currency Rate", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal MatchDocumentCurrencyRate { get; set; }

        /// <summary>
        /// This is optional and, per its description, filled only when SST applies; left unset it
        /// stays null.
        /// </summary>
        [ApiMember(Description = "Tariff ID. Provide it if SST Applicable.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTariffID { get; set; }

        [ApiMember(Description = "Match Document Location ID.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentAcLocationID { get; set; }

        [ApiMember(Description = "Item Remark 3", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }

        [ApiMember(Description = "Item Currency Rate (Payment)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRatePayment { get; set; }

        /// <summary>
        /// The e-invoice fields form a separate block. Their unit price keeps six decimals and
        /// their quantity four, and they are independent of ItemUnitPrice and ItemQuantity, which
        /// this class does not copy across.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Item Classification ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(Description = "E-Invoice Item Description", DataType = "NVARCHAR(300)", IsRequired = true)]
        [DataMember]
        public string EInvoiceItemDescription { get; set; }

        [ApiMember(Description = "E-Invoice Item Unit Price", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemUnitPrice { get; set; }

        [ApiMember(Description = "AC E-Invoice Item Tax Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTaxRate { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTaxAmount { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemTaxExemptionDetails { get; set; }

        [ApiMember(Description = "E-Invoice Item Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemAmountExemptedFromTax { get; set; }

        [ApiMember(Description = "E-Invoice Item Sub Total", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemSubTotal { get; set; }

        [ApiMember(Description = "E-Invoice Item Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTotalExcludingTax { get; set; }

        [ApiMember(Description = "E-Invoice Item Quantity", DataType = "NUMERIC(18, 4)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemQuantity { get; set; }

        /// <summary>
        /// Its documented type limits it to five characters, so only short unit codes fit.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Measurement", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemMeasurement { get; set; }

        /// <summary>
        /// Rate and amount are held separately for both discounts and fee charges. Nothing here
        /// derives one from the other, so both must be filled in consistently.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Discount Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemDiscountRate { get; set; }

        [ApiMember(Description = "E-Invoice Item Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemDiscountAmount { get; set; }

        [ApiMember(Description = "E-Invoice Item Fee Charge Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemFeeChargeRate { get; set; }

        [ApiMember(Description = "E-Invoice Item Fee Charge Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemFeeChargeAmount { get; set; }

        [ApiMember(Description = "E-Invoice Item Product Tariff Code", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemProductTariffCode { get; set; }

        /// <summary>
        /// This is optional like the other ID strings here, and left unset it stays null, since
        /// nothing in this class substitutes an empty string.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Item Origin Country ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemOriginCountryID { get; set; }
    }
}
