/*
 * Describes one detail line of a customer credit note as two plain data classes with no logic of
 * their own. The full class carries every column of a line, and the smaller class reuses the same
 * table name through an alias to expose a reduced set of those columns. Each property pairs a C#
 * type with ApiMember metadata giving a description, a database type and a required flag. Nothing
 * here checks or converts that metadata. Derived figures such as gross, net, local and tax amounts
 * are stored fields rather than computed ones, so whoever fills an instance must keep them
 * consistent with each other.
 */
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types.CustomerCreditNote
{
    /// <summary>
    /// DataContract makes serialization opt-in, so a new property is left out of the wire format
    /// unless it also carries [DataMember].
    /// </summary>
    [DataContract]
    public class AcCusCreditNoteD
    {
        /// <summary>
        /// Primary key of the line, marked with [PrimaryKey] for OrmLite. It is a string with no
        /// initializer, so it stays null until a caller assigns it, and nothing here generates it.
        /// Two lines given the same value collide on the key.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusCreditNoteDID { get; set; }

        /// <summary>
        /// Ties this line to its credit note header by value only; the class holds no reference to
        /// a header object. The smaller class below carries the same property, so both shapes can
        /// be matched to the same header.
        /// </summary>
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusCreditNoteMID { get; set; }

        /// <summary>
        /// A plain int, so it reads 0 when a caller omits it, even though it is flagged as
        /// required.
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        
        /// <summary>
        /// Being decimal, this can hold an in-between value such as 1.5, which an int sequence
        /// could not.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// The unit price and quantity are declared with four decimal places and the gross total
        /// with two. For example, 12.3456 x 3 = 37.0368, which has more places than the gross
        /// column declares. Rounding is therefore left to whoever sets ItemGrossTotal, because this
        /// class never rounds.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Stored, not calculated. For example, a unit price of 12.50 and a quantity of 4 should
        /// give 50.00 here, but nothing in the class enforces that.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        

        /// <summary>
        /// Held as a string and kept apart from the numeric ItemDiscountAmount below. Nothing here
        /// parses one value into the other.
        /// </summary>
        [ApiMember(Description = "Item Discount Amount in text format.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public string ItemDiscountType { get; set; }

        [ApiMember(Description = "Item Discount Amount", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Continuing the example above, a gross of 50.00 less a discount of 5.00 gives 45.00. The
        /// caller supplies that result.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// The description gives a default of 1, but the property has no initializer, so an
        /// instance that is never assigned holds 0.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        /// <summary>
        /// These local-currency amounts sit beside the document-currency ones and are not derived
        /// from ItemCurrencyRate in this class, so each must be set explicitly.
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

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Y/N flags throughout are plain strings, so any text, null included, is accepted by the
        /// type itself.
        /// </summary>
        [ApiMember(Description = "Match Is Active. (Y/N). Always set to N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(Description = "Match Document Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// An int that reads 0 when omitted, while the description asks for 1, so callers have to
        /// set it.
        /// </summary>
        [ApiMember(Description = "Match Document Item Number. Set to 1", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// An unset DateTime holds DateTime.MinValue. That date lies before the earliest value the
        /// declared SQL DATETIME type accepts, so both audit dates need real values before the row
        /// is stored.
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
        /// Declared as an int; the description asks callers to send 0.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }

        

        /// <summary>
        /// Each tax-sensitive amount below comes in a pair, with and without tax. This flag records
        /// which form the entered price is in. For example, at 6 percent a tax-inclusive 106.00
        /// corresponds to 100.00 without tax and 6.00 of tax, but nothing here computes or checks
        /// that split.
        /// </summary>
        [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// A percentage per its description, so six percent is entered as 6 rather than 0.06. It is
        /// the only property here whose ApiMember gives no DataType.
        /// </summary>
        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// A separate field from ItemUnitPrice. Neither is copied into the other here.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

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
        /// The tax amount is stored rather than derived from ItemGSTPercent, so a change to the
        /// rate or the amounts needs this field updated as well.
        /// </summary>
        [ApiMember(Description = "Item Tax Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(Description = "Item Taxable Amount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        /// <summary>
        /// These local-currency with-tax and without-tax figures mirror the document-currency pairs
        /// above and follow the same caller-maintained relationship.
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
        /// Account numbers are strings, so values with leading zeros keep them.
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

        [ApiMember(Description = "Tariff ID. Provide it if SST Applicable.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTariffID { get; set; }

        [ApiMember(Description = "Stock Barcode", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(Description = "Item Remark 3", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }

        /// <summary>
        /// References into a separate host system, both stored as strings and both optional.
        /// </summary>
        [ApiMember(Description = "WMS Host Header Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string WMSHostHeaderNo { get; set; }

        [ApiMember(Description = "WMS Host Detail Number", DataType = "INT", IsRequired = false)]
        [DataMember]
        public string WMSHostDetailNo { get; set; }

        /// <summary>
        /// The e-invoice fields repeat quantity, price, discount and tax in their own columns.
        /// Nothing ties EInvoiceItemQuantity to ItemQuantity, or EInvoiceItemDiscountAmount to
        /// ItemDiscountAmount, so each set must be filled on its own.
        /// </summary>
        [ApiMember(Description = "AC E-Invoice Item Classification ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(Description = "E-Invoice Item Description", DataType = "NVARCHAR(300)", IsRequired = true)]
        [DataMember]
        public string EInvoiceItemDescription { get; set; }

        /// <summary>
        /// Declared with six decimal places, more than the four used for ItemUnitPrice.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Unit Price", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemUnitPrice { get; set; }

        [ApiMember(Description = "AC E-Invoice Item Tax Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }

        /// <summary>
        /// Like ItemGSTPercent, this is a separate stored rate rather than a value read from the
        /// tax fields above.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Tax Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTaxRate { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [DataMember]
        public decimal EInvoiceItemTaxAmount { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceItemTaxExemptionDetails { get; set; }

        /// <summary>
        /// Required like the other e-invoice amounts, and as a decimal it reads 0 when not
        /// supplied.
        /// </summary>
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
        /// The declared column width is five characters, but the string property itself imposes no
        /// length limit.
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

        /// <summary>
        /// The fee and charge pair has no counterpart among the non-e-invoice fields.
        /// </summary>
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

    /// <summary>
    /// The Alias attribute points OrmLite at the same table name as the full class, so the table is
    /// read through only the columns this class declares. The class has no [DataContract], so the
    /// opt-in rule described on the full class does not apply here. AcTaxID and ItemIsGSTInclusive
    /// are therefore not left out just because they lack [DataMember]. The class declares neither a
    /// key property nor [PrimaryKey].
    /// </summary>
    [Alias("AcCusCreditNoteD")]
    public class AcCusCreditNoteDSimple
    {
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusCreditNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// The gross and total rules for this shape are the same as on the full class. They are
        /// stored values that the caller must keep consistent, for example 12.50 x 4 = 50.00 gross
        /// and 45.00 total after a discount of 5.00.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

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
        /// Unlike the full class, this description allows Y. A Y value expects MatchType,
        /// MatchDocumentNo and MatchItemNo to be set as well, but the class does not check that
        /// they are.
        /// </summary>
        [ApiMember(Description = "Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(Description = "Match Document Type. Valid Value: Customer Invoice", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Reads 0 when omitted, so a matched line needs an explicit item number.
        /// </summary>
        [ApiMember(Description = "Match Document Item Number. ", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        /// <summary>
        /// Described as read-only, but the property has a public setter like the rest, so the type
        /// does not stop it from being written.
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Classification Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Type Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }
        /// <summary>
        /// These two properties carry no ApiMember, so they have no description, database type or
        /// required flag in the metadata, unlike every other property here.
        /// </summary>
        public string AcTaxID { get; set; }
        public string ItemIsGSTInclusive { get; set; }
    }
}
