/*
 * Holds one line of a customer receipt as a plain ServiceStack data class. The Alias attribute
 * maps it to the AcCusReceiptD table for OrmLite, PrimaryKey marks AcCusReceiptDID as the key, and
 * each ApiMember attribute gives API metadata a description, a SQL type and a required flag for
 * its column. Every member is an auto-property, so no totals, tax splits or currency conversions
 * are computed here, and nothing checks the required flags or the declared lengths. Whoever fills
 * the object must set the related amounts so they agree before saving. The amounts repeat in
 * several sets: document currency, local currency, with and without tax, and e-invoice values.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The table name comes from this alias, not from the class name, which lets
    /// AcCusReceiptDSimple map to the same table under a different class name.
    /// </summary>
    [Alias("AcCusReceiptD")]
    public class AcCusReceiptD
    {
        /// <summary>
        /// Nothing here generates the key, so the caller must assign it before saving. The declared
        /// NVARCHAR(40) fits a 36-character hyphenated GUID string with room to spare.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcCusReceiptDID { get; set; }

        /// <summary>
        /// This is the receipt number that the line belongs to, so every line of one receipt
        /// carries the same value here.
        /// </summary>
        [ApiMember(Description = "Receipt Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusReceiptMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// Display order is kept apart from ItemNo and is a decimal, so a line can be placed
        /// between others without renumbering them. For example, 1.50 sorts between items 1 and 2.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        /// <summary>
        /// MatchType, MatchDocumentNo and MatchDocumentDate together identify the document that
        /// this receipt line settles.
        /// </summary>
        [ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// This DateTime is not nullable, so an unset value is DateTime.MinValue rather than null.
        /// The column is declared as DATE, so any time part carries no meaning.
        /// </summary>
        [ApiMember(Description = "Match Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime MatchDocumentDate { get; set; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcTermID { get; set; }

        /// <summary>
        /// The amount, the applied discount, the applied amount and the balance are stored exactly
        /// as given. The ItemCurrency set further down runs in parallel to them and is not derived
        /// from them here.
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

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// CreateDate and EditDate are non-nullable DateTime values, so they default to
        /// DateTime.MinValue unless they are set explicitly.
        /// </summary>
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
        /// An int starts at 0 in C#, so the "Set to 0" in the description already holds for a newly
        /// constructed object.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// Unit price and quantity each keep four decimals, but the products built from them are
        /// declared with two.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// For example, a unit price of 12.5000 and a quantity of 3.0000 give a gross total of
        /// 37.50. The caller must store that product itself, because the setter does no arithmetic.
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
        /// Continuing the example, a gross total of 37.50 less a discount of 2.50 gives a total
        /// price of 35.00.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// The rate is described as defaulting to 1, but a decimal starts at 0 in C#. An object
        /// whose rate is never set therefore carries 0, not 1.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        /// <summary>
        /// The local-currency gross, discount and total are separate stored values. No conversion
        /// through ItemCurrencyRate happens in this class.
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
        /// The tax ID is optional and left blank when no tax applies. In that case ItemGSTPercent
        /// is described as 0.
        /// </summary>
        [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// The Y/N flags are plain strings. Nothing in this class limits them to "Y" or "N", or
        /// rejects null.
        /// </summary>
        [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// The rate is a percentage, so 6 stands for six percent. This attribute gives no DataType,
        /// unlike its neighbours.
        /// </summary>
        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// ItemUnitPrice, ItemUnitPriceInput and the with-tax and without-tax prices are
        /// independent properties. Changing one of them does not update any of the others.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        /// <summary>
        /// The with-tax and without-tax pairs from here down split each price, gross total,
        /// discount and total into tax-inclusive and tax-exclusive values. Both halves of each pair
        /// must be supplied.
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
        /// ItemGSTAmount is the tax in document currency. ItemLocalGSTAmount, next, is its stored
        /// local-currency counterpart.
        /// </summary>
        [ApiMember(Description = "Item Tax Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(Description = "Item Taxable Amount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        /// <summary>
        /// These local-currency fields repeat the with-tax and without-tax split for local currency
        /// and are filled independently of the fields above.
        /// </summary>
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
        /// The sales and tax account numbers hold the ledger accounts that this line's item and tax
        /// amounts are assigned to.
        /// </summary>
        [ApiMember(Description = "Account Number. Sales Account. Eg: 50030", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(Description = "Account Number. Tax Account. Eg: 42380", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoGST { get; set; }

        /// <summary>
        /// The department and job IDs are required strings. Their descriptions give example values
        /// for lines with no specific department or job.
        /// </summary>
        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(Description = "Is Bad Debt Relief. (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsBadDebtRelief { get; set; }

        /// <summary>
        /// This set holds the line in its own currency: outstanding amount, applied discount,
        /// applied amount and balance. AcCusReceiptDSimple describes the balance as the amount
        /// minus the applied amount.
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

        /// <summary>
        /// Gain and loss are stored separately, each as a non-negative figure per its description,
        /// and the net value follows as gain minus loss.
        /// </summary>
        [ApiMember(Description = "Item Currency Exchange (Gain Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainAmount { get; set; }

        [ApiMember(Description = "Item Currency Exchange (Loss Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeLossAmount { get; set; }

        /// <summary>
        /// For example, a gain of 0.00 and a loss of 4.20 give a net value of -4.20. A negative net
        /// therefore means a loss.
        /// </summary>
        [ApiMember(Description = "Item Currency Exchange Gain/Loss Amount = (Gain - Loss Amount)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemExchangeGainLossAmount { get; set; }

        [ApiMember(Description = "Tax ID for Realized Gain & Loss. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxIDRealizedGainLoss { get; set; }

        /// <summary>
        /// The matched document's rate is kept apart from ItemCurrencyRatePayment, so the original
        /// document and this payment can carry different rates.
        /// </summary>
        [ApiMember(Description = "Match Document Currency Rate", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal MatchDocumentCurrencyRate { get; set; }

        /// <summary>
        /// The customer and the location belong to the matched document, not to the receipt line
        /// itself.
        /// </summary>
        [ApiMember(Description = "Match Document Customer ID.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        /// <summary>
        /// The tariff is optional and is supplied only when SST applies, alongside AcTaxID.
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

        /// <summary>
        /// The payment rate is stored with six decimals, like the other rates in this class.
        /// </summary>
        [ApiMember(Description = "Item Currency Rate (Payment)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRatePayment { get; set; }

        /// <summary>
        /// The e-invoice fields from here on are a separate set of values. Nothing in this class
        /// fills them from the item, tax or discount fields above.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Item Classification ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(Description = "E-Invoice Item Description", DataType = "NVARCHAR(300)", IsRequired = true)]
        [DataMember]
        public string EInvoiceItemDescription { get; set; }

        /// <summary>
        /// The e-invoice unit price keeps six decimals, more than the four used by ItemUnitPrice.
        /// </summary>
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

        /// <summary>
        /// The exemption details are optional text, while the exempted amount below is required and
        /// is 0 when nothing is exempt, since a decimal starts at 0.
        /// </summary>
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
        /// The measurement field allows at most five characters, which suits a short unit code.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Measurement", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemMeasurement { get; set; }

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

        [ApiMember(Description = "AC E-Invoice Item Origin Country ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemOriginCountryID { get; set; }

    }
}
