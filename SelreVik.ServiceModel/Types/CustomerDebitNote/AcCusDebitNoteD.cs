/*
 * Defines two data shapes for the detail lines of a customer debit note: one carries every line
 * field and the other a smaller subset. Both carry ServiceStack ApiMember metadata that documents
 * each field for the service's API description, DataMember markers for serialization, and an
 * OrmLite PrimaryKey on AcCusDebitNoteDID. AcCusDebitNoteDSimple is aliased to the name
 * AcCusDebitNoteD, so OrmLite maps it to the same table as the full class and works with only its
 * own columns. Neither class holds any logic, so totals, tax splits and local-currency amounts are
 * stored exactly as given and callers must compute them and keep them consistent before saving.
 */
using ServiceStack;
using System;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types.CustomerDebitNote
{
    /// <summary>
    /// DataContract makes the serializer include only properties marked DataMember; every property
    /// in this class is so marked, so the whole line travels over the wire.
    /// </summary>
    [DataContract]
    public class AcCusDebitNoteD
    {
        /// <summary>
        /// The key is a string the caller must supply; nothing here generates it, so it stays null
        /// until set. A GUID in its standard text form is 36 characters, which fits the documented
        /// 40.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID")]
        [DataMember]
        [PrimaryKey]
        public string AcCusDebitNoteDID { get; set; }

        /// <summary>
        /// Many detail rows share this value, one per line of the same debit note, and ItemNo
        /// numbers the lines within it according to its description.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Debit Note Number")]
        [DataMember]
        public string AcCusDebitNoteMID { get; set; }

        [ApiMember(IsRequired = true, DataType = "INT", Description = "Item Number")]
        [DataMember]
        public Int32 ItemNo { get; set; }

        /// <summary>
        /// The display order is a decimal with two places, so it allows values such as 1.50 between
        /// lines at 1.00 and 2.00.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Display Sequence")]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Company ID")]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(40)", Description = "Stock ID")]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Stock UOM ID")]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Unit price and quantity keep four decimal places while the gross total keeps two, so a
        /// product such as 1.2345 x 3 = 3.7035 has to be rounded by the caller, to 3.70 or 3.71
        /// under its own rule, to fit the documented scale.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,4)", Description = "Item Unit Price")]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,4)", Description = "Item Quantity")]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// The value is stored, not computed, because the class never multiplies price by quantity;
        /// the caller keeps it in step, for example 12.50 x 4 gives 50.00.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]")]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// The CLR types decide how these two values serialize and what column type OrmLite infers:
        /// ItemDiscountType is a string and ItemDiscountAmount is a decimal.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Discount Amount in text format.")]
        [DataMember]
        public string ItemDiscountType { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Item Discount Amount")]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Tracing the formula in the description, a gross of 50.00 minus a discount of 5.00 gives
        /// a total price of 45.00; the caller sets this value as well.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]")]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// An unset decimal property is 0, not 1, so a caller that leaves the rate unset sends 0
        /// even though the description asks for 1.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,6)", Description = "Currency Rate. Default to 1")]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Gross Total in Local Currency.")]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Discount Amount in Local Currency.")]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Total Amount in Local Currency.")]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(MAX)", Description = "Item Remark 1")]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Item Remark 2. RichText format")]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Y/N flags are one-character strings that default to null when unset, and the class does
        /// not restrict the value to Y or N.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Match Is Active. (Y/N). Always set to N")]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Match Document Type. Leave it blank")]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Match Document Number. Leave it blank")]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// An unset Int32 is 0, so the documented value of 1 has to be set explicitly.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "INT", Description = "Match Document Item Number. Set to 1")]
        [DataMember]
        public Int32 MatchItemNo { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Create By")]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// DateTime is a non-nullable struct, so an unset CreateDate or EditDate carries
        /// DateTime.MinValue. SQL Server's DATETIME range does not reach back that far.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "DATETIME", Description = "Create Date")]
        [DataMember]
        public System.DateTime CreateDate { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Edit By")]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(IsRequired = true, DataType = "DATETIME", Description = "Edit Date")]
        [DataMember]
        public System.DateTime EditDate { get; set; }

        /// <summary>
        /// 0 is also the value of an unset Int32, so leaving Stamp unset matches the documented
        /// value.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "INT", Description = "Record Stamp. Set to 0")]
        [DataMember]
        public Int32 Stamp { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank")]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// The class stores this inclusive flag and also both the with-tax and without-tax amounts
        /// below, but it derives none of them from the flag, so the caller must keep all of them
        /// consistent with it.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Item Price Tax Inclusive? (Y/N)")]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.")]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// The rate is a percentage, so 6 means six percent, and 0 is both its unset value and the
        /// documented value when no tax applies.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Tax Rate (%). Set to 0 if not applicable.")]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Unit Price")]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        /// <summary>
        /// Each amount from here on comes as a with-tax and without-tax pair and is then repeated
        /// in local currency. For example, if the caller splits a tax-inclusive total of 106.00 at
        /// 6 percent, the without-tax total is 100.00 and the tax is 6.00.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,4)", Description = "Item Unit Price with Tax Inclusive")]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,4)", Description = "Item Unit Price without Tax Inclusive")]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,4)", Description = "Item Gross Total with Tax Inclusive")]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Gross Total without Tax Inclusive")]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Discount Amount with Tax Inclusive")]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Discount Amount without Tax Inclusive")]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Total Amount with Tax Inclusive")]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Total Amount without Tax Inclusive")]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Tax Amount")]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Taxable Amount in Local Currency")]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Gross Total with Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Gross Total without Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Discount Amount with Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Discount Amount without Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Total Amount with Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Total Amount without Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Ledger account, department and job codes are plain strings, and the class does not check
        /// them against anything; the figures in the descriptions are samples.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Number. Sales Account. Eg: 50030")]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Number. Tax Account. Eg: 42380")]
        [DataMember]
        public string AccountNoGST { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Department ID. Eg: COM")]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Account Job ID. Eg: NA")]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// Optional string fields left unset are null, not an empty string, so code that reads them
        /// has to allow for null.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Tariff ID. Provide it if SST Applicable.")]
        [DataMember]
        public string AcTariffID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(40)", Description = "Stock Barcode")]
        [DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(MAX)", Description = "Item Remark 3")]
        [DataMember]
        public string ItemRemark3 { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Item Classification ID")]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        /// <summary>
        /// The E-Invoice fields from here on form their own set beside the Item amounts above, so
        /// quantity, discount, tax and totals are stored twice and the caller fills both sets.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(300)", Description = "E-Invoice Item Description")]
        [DataMember]
        public string EInvoiceItemDescription { get; set; }

        /// <summary>
        /// This unit price keeps six decimal places against four for ItemUnitPrice, so copying
        /// ItemUnitPrice into it loses nothing, while copying in the other direction may need
        /// rounding.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 6)", Description = "E-Invoice Item Unit Price")]
        [DataMember]
        public decimal EInvoiceItemUnitPrice { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Item Tax Type ID")]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Tax Rate")]
        [DataMember]
        public decimal EInvoiceItemTaxRate { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Tax Amount")]
        [DataMember]
        public decimal EInvoiceItemTaxAmount { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(300)", Description = "E-Invoice Item Tax Exemption Details")]
        [DataMember]
        public string EInvoiceItemTaxExemptionDetails { get; set; }

        /// <summary>
        /// The exempted amount, sub total and total excluding tax are separate stored values, and
        /// nothing here relates them to the discount and fee charge amounts below.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Amount Exempted From Tax")]
        [DataMember]
        public decimal EInvoiceItemAmountExemptedFromTax { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Sub Total")]
        [DataMember]
        public decimal EInvoiceItemSubTotal { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Total Excluding Tax")]
        [DataMember]
        public decimal EInvoiceItemTotalExcludingTax { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 4)", Description = "E-Invoice Item Quantity")]
        [DataMember]
        public decimal EInvoiceItemQuantity { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(5)", Description = "E-Invoice Item Measurement")]
        [DataMember]
        public string EInvoiceItemMeasurement { get; set; }

        /// <summary>
        /// Rates and amounts for discounts and fee charges are stored side by side without a link.
        /// For example, if the caller treats the rate as a percentage, a rate of 10 on a 200.00 sub
        /// total matches an amount of 20.00 only when the caller computes it that way.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Discount Rate")]
        [DataMember]
        public decimal EInvoiceItemDiscountRate { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Discount Amount")]
        [DataMember]
        public decimal EInvoiceItemDiscountAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Fee Charge Rate")]
        [DataMember]
        public decimal EInvoiceItemFeeChargeRate { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18, 2)", Description = "E-Invoice Item Fee Charge Amount")]
        [DataMember]
        public decimal EInvoiceItemFeeChargeAmount { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Item Product Tariff Code")]
        [DataMember]
        public string EInvoiceItemProductTariffCode { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "AC E-Invoice Item Origin Country ID")]
        [DataMember]
        public string AcEInvoiceItemOriginCountryID { get; set; }
    }


    /// <summary>
    /// Alias makes OrmLite map this class to the AcCusDebitNoteD table, the name the full class
    /// uses by default, so both classes read and write the same rows. An insert through this class
    /// supplies only its own columns, and the remaining columns get whatever the table gives
    /// omitted columns.
    /// </summary>
    [Alias("AcCusDebitNoteD")]
    public class AcCusDebitNoteDSimple
    {
        /// <summary>
        /// The key and link fields match the full class, so a row saved through one class can be
        /// loaded through the other by AcCusDebitNoteDID.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID")]
        [DataMember]
        [PrimaryKey]
        public string AcCusDebitNoteDID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Debit Note Number")]
        [DataMember]
        public string AcCusDebitNoteMID { get; set; }

        [ApiMember(IsRequired = true, DataType = "INT", Description = "Item Number")]
        [DataMember]
        public Int32 ItemNo { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(40)", Description = "Stock ID")]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(20)", Description = "Stock UOM ID")]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,4)", Description = "Item Unit Price")]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,4)", Description = "Item Quantity")]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]")]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// This subset has no discount type, currency, tax or ledger fields. Reading through it
        /// drops those columns, and updating through it writes only the columns listed in this
        /// class.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Discount Amount")]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        [ApiMember(IsRequired = true, DataType = "NUMERIC(18,2)", Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]")]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        [ApiMember(IsRequired = true, DataType = "NVARCHAR(MAX)", Description = "Item Remark 1")]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Here the flag may be Y, in which case the three match fields point this line at a line
        /// of another document. The type is free text, and nothing in this class checks it against
        /// the listed values.
        /// </summary>
        [ApiMember(IsRequired = true, DataType = "NVARCHAR(1)", Description = "Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo")]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Match Document Type. Valid Value: Sales Order; Delivery Order")]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "Match Document Number.")]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        [ApiMember(IsRequired = true, DataType = "INT", Description = "Match Document Item Number. ")]
        [DataMember]
        public Int32 MatchItemNo { get; set; }

        /// <summary>
        /// These two fields are described as read-only, yet the class gives them public setters, so
        /// any such rule is kept outside this class.
        /// </summary>
        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Item Classification Code (Read-Only)")]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(IsRequired = false, DataType = "NVARCHAR(20)", Description = "E-Invoice Item Tax Type Code (Read-Only)")]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }
    }
}
