/*
 * Declares two ServiceStack data types for the item lines of a customer refund note. The full
 * class carries every column of a line: quantities, prices, discounts, tax splits, local-currency
 * figures, ledger accounts and e-invoice values. It is marked for data-contract serialization and
 * keyed for OrmLite by AcCusRefundNoteDID. The slim class is aliased to the same table name and
 * carries only the identifying, stock, price and remark columns. Neither class computes or checks
 * any value; every total, tax split and flag must be filled in consistently by whoever builds the
 * line.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerRefundNote
{

    #region AcCusRefundNoteD

    /// <summary>
    /// One line of a refund note, linked to its header through AcCusRefundNoteMID. The ApiMember
    /// attributes only document each field; OrmLite uses the property names as column names.
    /// Value-typed fields (int, decimal, DateTime) cannot be null, so any the caller leaves out are
    /// sent and stored as 0 or DateTime.MinValue rather than being left empty.
    /// </summary>
    [DataContract]
    public class AcCusRefundNoteD
    {
        /// <summary>
        /// OrmLite treats this as the table key, so two lines with the same ID collide even when
        /// they belong to different refund notes.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true), PrimaryKey]
        [DataMember]
        public string AcCusRefundNoteDID { get; set; }

        /// <summary>
        /// Every line of one note shares this value, and that shared value is what groups the lines
        /// under one header.
        /// </summary>
        [ApiMember(Description = "Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusRefundNoteMID { get; set; }

        /// <summary>
        /// Numbers the line within its note. ItemDisplaySeq is a separate decimal, so the shown
        /// order can differ from ItemNo.
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// Being decimal, a line can be placed between two others, for example 1.50 between 1.00
        /// and 2.00, without renumbering either.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// Together with AcStockUOMID this names both the product and the unit that ItemQuantity
        /// and ItemUnitPrice are counted in.
        /// </summary>
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Holds four decimal places, while the line totals below hold two.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Example: a unit price of 12.5000 and a quantity of 4.0000 give a gross total of 50.00.
        /// The class never recomputes this, so it stays as sent.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// Holds the discount as text, unlike the decimal amount fields around it.
        /// </summary>
        [ApiMember(Description = "Item Discount Amount in text format.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public string ItemDiscountType { get; set; }

        [ApiMember(Description = "Item Discount Amount", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Continuing the example, a gross of 50.00 less a discount of 5.00 gives a total price of
        /// 45.00.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// A new instance starts at 0, not 1, because decimal defaults to zero. A caller that never
        /// sets the rate sends 0.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        /// <summary>
        /// This and the two local fields after it are the foreign-currency figures above, restated
        /// in local currency. Nothing here ties them to ItemCurrencyRate, so the caller must keep
        /// them in step.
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
        /// Required even though the field has no length limit. An empty string meets the
        /// requirement where null might not.
        /// </summary>
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Marked as holding rich text, unlike the plain ItemRemark1.
        /// </summary>
        [ApiMember(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Yes/no flags in this class are single-character strings holding Y or N, not booleans.
        /// </summary>
        [ApiMember(Description = "Match Is Active. (Y/N). Always set to N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        /// <summary>
        /// Together with MatchDocumentNo and MatchItemNo, this would point the line at another
        /// document. The flag above stays N, so these stay empty apart from the item number.
        /// </summary>
        [ApiMember(Description = "Match Document Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Defaults to 0 when not set, so a caller must write the 1 explicitly.
        /// </summary>
        [ApiMember(Description = "Match Document Item Number. Set to 1", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        /// <summary>
        /// The four audit fields are plain values. The DateTime pair has no time zone set here and
        /// defaults to DateTime.MinValue when omitted.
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
        /// Sent as 0 on new lines.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// Left empty when no sales tax applies. In that case ItemGSTPercent should be 0 and the
        /// tax amounts should agree with it.
        /// </summary>
        [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// Chooses which of the paired WithGST and WithoutGST values is the entered one. With Y,
        /// ItemUnitPriceInput is the tax-inclusive price.
        /// </summary>
        [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// A percentage, so 6 means six percent, not 0.06. This property sets no DataType in its
        /// ApiMember.
        /// </summary>
        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// The unit price as the user entered it, before it is split into the with-tax and
        /// without-tax values below.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        /// <summary>
        /// Each with/without pair states one amount both with and without tax. For example, at 6
        /// percent a tax-inclusive 106.00 matches 100.00 without tax and 6.00 of tax.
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

        /// <summary>
        /// The without-tax gross total, less the without-tax discount, should equal
        /// ItemTotalPriceWithoutGST.
        /// </summary>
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
        /// Tax on the line in document currency. It should match the gap between
        /// ItemTotalPriceWithGST and ItemTotalPriceWithoutGST.
        /// </summary>
        [ApiMember(Description = "Item Tax Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        /// <summary>
        /// Despite the "taxable" in its description, this pairs with ItemGSTAmount as its
        /// local-currency counterpart.
        /// </summary>
        [ApiMember(Description = "Item Taxable Amount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        /// <summary>
        /// The local-currency block repeats the tax split above, so each field here has a
        /// document-currency twin.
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
        /// The ledger account that the line's net amount posts to, while AccountNoGST receives the
        /// tax.
        /// </summary>
        [ApiMember(Description = "Account Number. Sales Account. Eg: 50030", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(Description = "Account Number. Tax Account. Eg: 42380", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoGST { get; set; }

        /// <summary>
        /// Department and job, like the two accounts, are required codes, so each line must carry
        /// them even when no real department or job applies.
        /// </summary>
        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// Goes with AcTaxID when sales tax applies. Otherwise it is left empty.
        /// </summary>
        [ApiMember(Description = "Tariff ID. Provide it if SST Applicable.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTariffID { get; set; }

        [ApiMember(Description = "Stock Barcode", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(Description = "Item Remark 3", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }

        /// <summary>
        /// The fields from here to the end carry the line's e-invoice values. Amounts are kept
        /// apart from the ledger amounts above and are not derived from them in this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Classification ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(Description = "E-Invoice Item Description", DataType = "NVARCHAR(300)", IsRequired = true)]
        [DataMember]
        public string EInvoiceItemDescription { get; set; }

        /// <summary>
        /// Holds six decimal places, more than the four of ItemUnitPrice.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Unit Price", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemUnitPrice { get; set; }

        [ApiMember(Description = "AC E-Invoice Item Tax Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }

        /// <summary>
        /// A percentage like ItemGSTPercent, and required even when the line is exempt.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Tax Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTaxRate { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTaxAmount { get; set; }

        /// <summary>
        /// Describes why an exemption applies. The matching amount goes in
        /// EInvoiceItemAmountExemptedFromTax, which is required and is 0 when nothing is exempt.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemTaxExemptionDetails { get; set; }

        [ApiMember(Description = "E-Invoice Item Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemAmountExemptedFromTax { get; set; }

        /// <summary>
        /// The subtotal and the total excluding tax are separate fields. The discount and fee
        /// charges below are what can make them differ.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Sub Total", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemSubTotal { get; set; }

        [ApiMember(Description = "E-Invoice Item Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTotalExcludingTax { get; set; }

        /// <summary>
        /// Set apart from ItemQuantity, so the e-invoice quantity can be sent in a different unit
        /// than the stock quantity.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Quantity", DataType = "NUMERIC(18, 4)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemQuantity { get; set; }

        /// <summary>
        /// A short unit code of at most five characters, where AcStockUOMID allows twenty.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Measurement", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemMeasurement { get; set; }

        /// <summary>
        /// Each rate/amount pair sends the same adjustment both as a percentage and as a money
        /// amount.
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

        /// <summary>
        /// Optional, unlike AcTariffID, which is tied to sales tax.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Product Tariff Code", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemProductTariffCode { get; set; }

        [ApiMember(Description = "E-Invoice Item Origin Country ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemOriginCountryID { get; set; }
    }

    #endregion

    #region AcCusRefundNoteDSimple

    /// <summary>
    /// OrmLite uses the alias as the table name, so this class reads and writes the same
    /// AcCusRefundNoteD rows through only the columns it declares. Its property names must match
    /// the full class's for the columns to line up. The class has no DataContract attribute, so the
    /// DataMember attributes on its properties take no part in serialization.
    /// </summary>
    [Alias("AcCusRefundNoteD")]
    public class AcCusRefundNoteDSimple
    {
        /// <summary>
        /// Shares the key of the full class, so a row loaded through either class is the same
        /// record.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true), PrimaryKey]
        [DataMember]
        public string AcCusRefundNoteDID { get; set; }

        [ApiMember(Description = "Refund Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusRefundNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Follows the same unit-price times quantity relation as the full class, and is likewise
        /// not recomputed here.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Marked read-only here and optional. The full class keeps the writable classification ID.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Classification Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        /// <summary>
        /// Optional here, although the full class requires it.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Tax Type Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }
    }

    #endregion
}
