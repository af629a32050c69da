/*
 * Holds one line of a supplier invoice as a plain data record. Every member is an auto-property
 * with no logic, so totals, tax splits and local-currency figures are stored exactly as the caller
 * sets them, and nothing here keeps them consistent with each other. The class is marked for
 * data-contract serialization, and its key is marked with ServiceStack's data annotations.
 * ApiMember attributes describe each field's meaning, required flag and documented SQL type in the
 * service's API metadata. Serial-number records in the sibling serial types point back to a line
 * by repeating its invoice number and ItemNo.
 */
namespace SelreVik.ServiceModel.Types.SupplierInvoice
{
    using System;
    using System.Runtime.Serialization;

    using ServiceStack.DataAnnotations;
    using ServiceStack;
    using ServiceStack.ServiceHost;
    using ServiceStack.ServiceInterface;
    using ServiceStack.Validation;

    /// <summary>
    /// With DataContract on the class, the data-contract serializer writes only members that also
    /// carry DataMember, so a new property needs that attribute to be serialized.
    /// </summary>
    [DataContract]
    public class AcSupInvoiceD
    {
        /// <summary>
        /// Marked as the primary key through ServiceStack's data annotations. A hyphenated GUID
        /// string is 36 characters, which fits the documented 40-character column.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true, DataType = "NVARCHAR(40)")]
        public string AcSupInvoiceDID { get; set; }

        /// <summary>
        /// Serial records store this value together with ItemNo to refer back to this line.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Invoice Number", IsRequired = true, DataType = "NVARCHAR(20)")]
        public String AcSupInvoiceMID { get; set; }

        /// <summary>
        /// Plain int, and the value serial records reference. Left unset, it is 0.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Number", IsRequired = true, DataType = "INT")]
        public int ItemNo { get; set; }

        /// <summary>
        /// Kept apart from ItemNo, so display order can change without touching the number serial
        /// records link to. Being decimal, it can hold values such as 1.5.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Display Sequence", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemDisplaySeq { get; set; }

        [DataMember]
        [ApiMember(Description = "Company ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcCompanyID  { get; set; }

        [DataMember]
        [ApiMember(Description = "Location ID", IsRequired = true, DataType = "NVARCHAR(40)")]
        public string AcLocationID { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Stock ID", IsRequired = true, DataType = "NVARCHAR(40)")]
        public string AcStockID { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Stock UOM ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcStockUOMID { get ; set ; }

        /// <summary>
        /// Unit price and quantity are documented with four decimals, while totals are documented
        /// with two. For example, 1.2345 x 3 = 3.7035 has more places than the documented
        /// gross-total column keeps.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Unit Price", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemUnitPrice { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Quantity", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemQuantity { get ; set ; }

        /// <summary>
        /// Not computed here; the caller must set it. For example, a unit price of 12.50 x a
        /// quantity of 4 = 50.00. If left unset, it stays 0 even when price and quantity are
        /// filled.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemGrossTotal { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount in text format.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public string ItemDiscountType { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount" , IsRequired = true, DataType = "NVARCHAR(20)" )]
        public decimal ItemDiscountAmount { get; set ; }


        /// <summary>
        /// Also supplied by the caller. With the gross of 50.00 above and a discount of 5.00, the
        /// documented total is 45.00. No code in this type checks that subtraction.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemTotalPrice { get ; set ; }

        /// <summary>
        /// The documented default is 1, but an unset decimal property is 0, so callers must assign
        /// the rate to get that default.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true, DataType = "NUMERIC(18,6)")]
        public decimal ItemCurrencyRate { get ; set ; }

        /// <summary>
        /// The local-currency figures are stored as given, next to the document-currency ones.
        /// Nothing in this type converts them using ItemCurrencyRate.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Gross Total in Local Currency.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalGrossTotal { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount in Local Currency.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalDiscountAmount { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Total Amount in Local Currency.", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalTotalPrice { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Remark 1", IsRequired = true, DataType = "NVARCHAR(MAX)")]
        public string ItemRemark1 { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Remark 2. RichText format", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string ItemRemark2 { get ; set ; }

        /// <summary>
        /// The Y/N flags in this type are plain strings with no check. Any text, an empty string or
        /// null can be assigned; only the documented one-character length hints at the allowed
        /// values.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Match Is Active. (Y/N). Always set to N", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string MatchIsActive { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Match Document Type. Leave it blank", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string MatchType { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Match Document Number. Leave it blank", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string MatchDocumentNo {get ;set ;}

        /// <summary>
        /// An unset int is 0, so the documented value of 1 must be assigned explicitly.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Match Document Item Number. Set to 1", IsRequired = true, DataType = "INT")]
        public int MatchItemNo { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Create By", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string CreateBy { get ; set ; }

        /// <summary>
        /// CreateDate and EditDate are non-nullable DateTime, so an object that never sets them
        /// carries DateTime.MinValue.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Create Date", IsRequired = true, DataType = "DATETIME")]
        public DateTime CreateDate { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Edit By", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string EditBy { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Edit Date", IsRequired = true, DataType = "DATETIME")]
        public DateTime EditDate { get ; set ; }

        /// <summary>
        /// An unset int is already 0, which matches the documented value.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Record Stamp. Set to 0", IsRequired = true, DataType = "INT")]
        public int Stamp { get ; set ; }

        /// <summary>
        /// When no tax applies, the documented convention pairs a blank ID here with ItemGSTPercent
        /// set to 0.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcTaxID { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string ItemIsGSTInclusive { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string ItemIsCapitalGoods { get ; set ; }

        /// <summary>
        /// The only numeric field here whose ApiMember gives no DataType, so the API metadata shows
        /// no column precision for it.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        public decimal ItemGSTPercent { get ; set ; }

        /// <summary>
        /// A separate input price kept beside ItemUnitPrice. It is documented with two decimals,
        /// while the with-tax and without-tax unit prices below are documented with four.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Unit Price", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemUnitPriceInput { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Unit Price with Tax Inclusive", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemUnitPriceWithGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Unit Price without Tax Inclusive", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemUnitPriceWithoutGST { get ; set ; }

        /// <summary>
        /// Each with-tax figure has a without-tax twin and, further down, local-currency versions
        /// of both. All are independent properties, so changing one leaves the others unchanged.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Gross Total with Tax Inclusive", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemGrossTotalWithGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total without Tax Inclusive", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemGrossTotalWithoutGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount with Tax Inclusive", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemDiscountAmountWithGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount without Tax Inclusive", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemDiscountAmountWithoutGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Total Amount with Tax Inclusive", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemTotalPriceWithGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Total Amount without Tax Inclusive", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemTotalPriceWithoutGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Tax Amount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemGSTAmount { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Taxable Amount in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalGSTAmount { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalGrossTotalWithGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalGrossTotalWithoutGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalDiscountAmountWithGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalDiscountAmountWithoutGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalTotalPriceWithGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemLocalTotalPriceWithoutGST { get ; set ; }

        /// <summary>
        /// The account, department and job IDs below are free strings. The examples in their
        /// descriptions are the only documented shape.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Account Number. Sales Account. Eg: 50030", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AccountNoItem { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Account Number. Tax Account. Eg: 42380", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AccountNoGST { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Account NoGST_SRCA_C. Tax Account. Eg: 42380", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AccountNoGST_SRCA_C { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Account Department ID. Eg: COM", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcAccountDepartmentID { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Account Job ID. Eg: NA", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcAccountJobID { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Tariff ID. Provide it if SST Applicable.", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcTariffID { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Stock Barcode", IsRequired = false, DataType = "NVARCHAR(40)")]
        public string StockBarcode { get ; set ; }

        [DataMember]
        [ApiMember(Description = "Item Remark 3", IsRequired = false, DataType = "NVARCHAR(MAX)")]
        public string ItemRemark3 { get ; set ; }

        /// <summary>
        /// The E-Invoice group repeats the line's description, price, quantity, tax and discount
        /// data as separate fields. Nothing copies values between, for example, ItemUnitPrice and
        /// EInvoiceItemUnitPrice, so both must be filled.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "AC E-Invoice Item Classification ID", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcEInvoiceItemClassificationID { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Description", IsRequired = true, DataType = "NVARCHAR(300)")]
        public string EInvoiceItemDescription { get ; set ; }

        /// <summary>
        /// Documented with six decimals, which is finer than the four documented for ItemUnitPrice.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Item Unit Price", IsRequired = true, DataType = "NUMERIC(18, 6)")]
        public decimal EInvoiceItemUnitPrice { get ; set ; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Item Tax Type ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcEInvoiceItemTaxTypeID { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Tax Rate", IsRequired = true, DataType = "NUMERIC(18, 2)")]
        public decimal EInvoiceItemTaxRate { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Tax Amount", IsRequired = true, DataType = "NUMERIC(18, 2)")]
        public decimal EInvoiceItemTaxAmount { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Tax Exemption Details", IsRequired = false, DataType = "NVARCHAR(300)")]
        public string EInvoiceItemTaxExemptionDetails { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Amount Exempted From Tax", IsRequired = true, DataType = "NUMERIC(18, 2)")]
        public decimal EInvoiceItemAmountExemptedFromTax { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Sub Total", IsRequired = true, DataType = "NUMERIC(18, 2)")]
        public decimal EInvoiceItemSubTotal { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Total Excluding Tax", IsRequired = true, DataType = "NUMERIC(18, 2)")]
        public decimal EInvoiceItemTotalExcludingTax { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Quantity", IsRequired = true, DataType = "NUMERIC(18, 4)")]
        public decimal EInvoiceItemQuantity { get ; set ; }

        /// <summary>
        /// The documented column holds at most five characters.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "E-Invoice Item Measurement", IsRequired = false, DataType = "NVARCHAR(5)")]
        public string EInvoiceItemMeasurement { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Discount Rate", IsRequired = true, DataType = "NUMERIC(18, 2)")]
        public decimal EInvoiceItemDiscountRate { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Discount Amount", IsRequired = true, DataType = "NUMERIC(18, 2)")]
        public decimal EInvoiceItemDiscountAmount { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Fee Charge Rate", IsRequired = true, DataType = "NUMERIC(18, 2)")]
        public decimal EInvoiceItemFeeChargeRate { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Fee Charge Amount", IsRequired = true, DataType = "NUMERIC(18, 2)")]
        public decimal EInvoiceItemFeeChargeAmount { get ; set ; }

        [DataMember]
        [ApiMember(Description = "E-Invoice Item Product Tariff Code", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string EInvoiceItemProductTariffCode { get ; set ; }

        [DataMember]
        [ApiMember(Description = "AC E-Invoice Item Origin Country ID", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcEInvoiceItemOriginCountryID { get ; set ; }

        /// <summary>
        /// The only member without an ApiMember attribute, so it has no documented description,
        /// type or required flag. DataMember still includes it in serialization.
        /// </summary>
        [DataMember]
        public string ItemTaxInput { get; set; }
    }
}
