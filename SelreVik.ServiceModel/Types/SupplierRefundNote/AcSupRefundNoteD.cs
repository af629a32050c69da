/*
 * Defines one detail line of a supplier refund note as a data-transfer and table type for
 * ServiceStack. Each property pairs [ApiMember] metadata, which documents the column type and
 * whether it is required, with [DataMember] for serialization. Lines point to their refund note
 * header through AcSupRefundNoteMID. Amounts appear in several forms: document currency, local
 * currency, with and without tax, plus a separate e-invoice set. The class holds no logic, so
 * whoever fills it must compute every derived amount and keep the sets consistent with each other.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.SupplierRefundNote
{
    /// <summary>
    /// With [DataContract] present, serializers that honour it include only members marked
    /// [DataMember]. A property added here without that attribute would be left out of the
    /// serialized form.
    /// </summary>
    [DataContract]
    public class AcSupRefundNoteD
    {
        /// <summary>
        /// This is the OrmLite primary key, and the caller supplies it because nothing here
        /// generates one. A GUID string is 36 characters, which fits within the 40 the column
        /// allows.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupRefundNoteDID { get; set; }

        /// <summary>
        /// This holds the header's key, not this row's, so every line of one refund note carries
        /// the same value here.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Refund Note Number", IsRequired = true)]
        [DataMember]
        public string AcSupRefundNoteMID { get; set; }

        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// The unit price keeps four decimal places, but the totals derived from it keep two.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Worked example: a unit price of 12.5000 and a quantity of 4 give a gross total of 50.00.
        /// A price of 1.2345 and a quantity of 3 give 3.7035, which has to be brought to two
        /// decimals to fit this column.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Discount Amount in text format.", IsRequired = true)]
        [DataMember]
        public string ItemDiscountType { get; set; }

        /// <summary>
        /// This is the line's discount as an amount, kept alongside the text form in
        /// ItemDiscountType.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Item Discount Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Continuing the example: a gross total of 50.00 with a discount of 5.00 gives an item
        /// total of 45.00.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// The rate keeps six decimal places. A new instance starts at 0, not 1, so callers must
        /// set the rate themselves.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,6)", Description = "Currency Rate. Default to 1", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        /// <summary>
        /// The three Local fields repeat gross, discount and total in local currency. They should
        /// hold the same relationship: local gross minus local discount equals local total.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Gross Total in Local Currency.", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Discount Amount in Local Currency.", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Amount in Local Currency.", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Item Remark 2. RichText format", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// The Y/N flags in this class are one-character strings rather than bools. Only "Y" or "N"
        /// fit the NVARCHAR(1) column.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "Match Is Active. (Y/N). Always set to N", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Type. Leave it blank", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Number. Leave it blank", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// This is an int, so the required value of 1 must be assigned explicitly, because a new
        /// instance starts at 0.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Match Document Item Number. Set to 1", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// A DateTime left unset is DateTime.MinValue. That is earlier than the 1753 lower bound of
        /// a SQL DATETIME column, so both CreateDate and EditDate need real values before saving.
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// A new instance already holds 0 here, which matches the value the metadata asks for.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// When AcTaxID is blank, the tax fields below are expected to show no tax: ItemGSTPercent
        /// 0, and each With/Without pair holding equal amounts.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// This flag tells which side of each With/Without pair below the entered price belongs to.
        /// At ItemGSTPercent 6, a tax-inclusive 106.00 pairs with 100.00 without tax and a tax
        /// amount of 6.00.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "Is Item Price Tax Inclusive? (Y/N)", IsRequired = true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(DataType = "NVARCHAR(1)", Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", IsRequired = true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// The rate is a percentage figure, so 6 means 6 percent, not 0.06. No DataType is given in
        /// its metadata, unlike the other properties.
        /// </summary>
        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// The input price is declared with two decimal places, while the With and Without unit
        /// prices that follow keep four.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price with Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price without Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        /// <summary>
        /// Each With/Without pair describes one amount both ways, and the pair differs by the tax
        /// share. For example, 106.00 with tax and 100.00 without at 6 percent.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Gross Total with Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Gross Total without Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Discount Amount with Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Discount Amount without Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Amount with Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Amount without Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// For a line, the tax amount equals ItemTotalPriceWithGST minus ItemTotalPriceWithoutGST,
        /// which is 6.00 in the running example.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Tax Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        /// <summary>
        /// The local-currency block mirrors the document-currency With/Without fields above and
        /// follows the same pairing.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Taxable Amount in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Gross Total with Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Gross Total without Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Discount Amount with Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Discount Amount without Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Amount with Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Amount without Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Account numbers are strings, so codes keep any leading zeros and may contain letters.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number. Sales Account. Eg: 50030", IsRequired = true)]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number. Tax Account. Eg: 42380", IsRequired = true)]
        [DataMember]
        public string AccountNoGST { get; set; }

        /// <summary>
        /// Department and job are required even when not meaningful, in which case a placeholder
        /// code is supplied, as in the "NA" example.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Account Department ID. Eg: COM", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Account Job ID. Eg: NA", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Tariff ID. Provide it if SST Applicable.", IsRequired = false)]
        [DataMember]
        public string AcTariffID { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Barcode", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 3", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }

        /// <summary>
        /// The E-Invoice fields form a separate set of line values, independent of the tax and
        /// amount fields above. The caller must fill them to agree with those fields.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Item Classification ID", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(DataType = "NVARCHAR(300)", Description = "E-Invoice Item Description", IsRequired = true)]
        [DataMember]
        public string EInvoiceItemDescription { get; set; }

        /// <summary>
        /// The e-invoice unit price keeps six decimal places, more than the four used by
        /// ItemUnitPrice.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 6)", Description = "E-Invoice Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemUnitPrice { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "AC E-Invoice Item Tax Type ID", IsRequired = true)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }

        [ApiMember(DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Tax Rate", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTaxRate { get; set; }

        [ApiMember(DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Tax Amount", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTaxAmount { get; set; }

        [ApiMember(DataType = "NVARCHAR(300)", Description = "E-Invoice Item Tax Exemption Details", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemTaxExemptionDetails { get; set; }

        /// <summary>
        /// This amount is required even when the line has no exemption, so it is then set to 0.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Amount Exempted From Tax", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemAmountExemptedFromTax { get; set; }

        [ApiMember(DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Sub Total", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemSubTotal { get; set; }

        /// <summary>
        /// The subtotal and the total excluding tax are separate required values, each with two
        /// decimal places.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Total Excluding Tax", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTotalExcludingTax { get; set; }

        [ApiMember(DataType = "NUMERIC(18, 4)", Description = "E-Invoice Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemQuantity { get; set; }

        [ApiMember(DataType = "NVARCHAR(5)", Description = "E-Invoice Item Measurement", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemMeasurement { get; set; }

        /// <summary>
        /// Each discount and fee charge is carried twice, once as a rate and once as an amount.
        /// Both are required, so zero is used when there is none.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Discount Rate", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemDiscountRate { get; set; }

        [ApiMember(DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Discount Amount", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemDiscountAmount { get; set; }

        [ApiMember(DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Fee Charge Rate", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemFeeChargeRate { get; set; }

        [ApiMember(DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Fee Charge Amount", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemFeeChargeAmount { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Item Product Tariff Code", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemProductTariffCode { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Item Origin Country ID", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemOriginCountryID { get; set; }
        /// <summary>
        /// ItemTaxInput has no [ApiMember], so it does not appear in the API metadata. It is still
        /// serialized through [DataMember].
        /// </summary>
        [DataMember]
        public string ItemTaxInput { get; set; }
    }
}
