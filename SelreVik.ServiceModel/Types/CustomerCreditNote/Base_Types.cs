using Cl = System.ComponentModel.DescriptionAttribute;
using Dc = System.Runtime.Serialization.DataContractAttribute;
using Dm = System.Runtime.Serialization.DataMemberAttribute;
using R = ServiceStack.DataAnnotations.RequiredAttribute;
using PK = ServiceStack.DataAnnotations.PrimaryKeyAttribute;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using Am = ServiceStack.ApiMemberAttribute;

namespace SelreVik.ServiceModel.Types.CustomerCreditNote
{
    /// <summary>
    /// DataContract makes serialization opt-in, so a new property is left out of the wire format
    /// unless it also carries [Dm].
    /// </summary>
    [Dc]
    public class AcCusCreditNoteD
    {
        /// <summary>
        /// The string key holds up to 40 characters. A GUID in its usual hyphenated text form is 36
        /// characters, so it fits.
        /// </summary>
        [Am(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PK]
        [Dm]
        public string AcCusCreditNoteDID { get; set; }

        [Am(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcCusCreditNoteMID { get; set; }

        [Am(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [Dm]
        public int ItemNo { get; set; }

        
        /// <summary>
        /// This is a decimal, not an int, so a row can be ordered between two others without
        /// renumbering, e.g. 1.50 between 1 and 2.
        /// </summary>
        [Am(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemDisplaySeq { get; set; }

        [Am(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcCompanyID { get; set; }

        [Am(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcStockID { get; set; }

        [Am(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcStockUOMID { get; set; }

        [Am(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [Dm]
        public decimal ItemUnitPrice { get; set; }

        [Am(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [Dm]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// The inputs carry 4 decimals but this total stores only 2, so the product is rounded. For
        /// example, 1.2345 x 3 = 3.7035 is stored as 3.70.
        /// </summary>
        [Am(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemGrossTotal { get; set; }

        

        [Am(Description = "Item Discount Amount in text format.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public string ItemDiscountType { get; set; }

        [Am(Description = "Item Discount Amount", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Example: gross 10.00 minus a discount of 1.50 gives a total of 8.50.
        /// </summary>
        [Am(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// With the default rate of 1, each local-currency figure equals its document-currency
        /// counterpart.
        /// </summary>
        [Am(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [Dm]
        public decimal ItemCurrencyRate { get; set; }

        [Am(Description = "Item Gross Total in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalGrossTotal { get; set; }

        [Am(Description = "Item Discount Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalDiscountAmount { get; set; }

        [Am(Description = "Item Total Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalTotalPrice { get; set; }

        [Am(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [Dm]
        public string ItemRemark1 { get; set; }

        [Am(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// On the full record matching stays off. Invoice matching goes through the simple variant,
        /// where MatchIsActive may be Y.
        /// </summary>
        [Am(Description = "Match Is Active. (Y/N). Always set to N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [Dm]
        public string MatchIsActive { get; set; }

        [Am(Description = "Match Document Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string MatchType { get; set; }

        [Am(Description = "Match Document Number. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// An int left out of the request deserializes as 0, so this must be sent as 1 explicitly.
        /// </summary>
        [Am(Description = "Match Document Item Number. Set to 1", DataType = "INT", IsRequired = true)]
        [Dm]
        public int MatchItemNo { get; set; }

        
        [Am(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string CreateBy { get; set; }

        /// <summary>
        /// A DateTime that is not set is DateTime.MinValue (year 1). That is below the lowest value
        /// SQL DATETIME accepts (1753), so the date must always be supplied.
        /// </summary>
        [Am(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [Dm]
        public DateTime CreateDate { get; set; }

        [Am(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string EditBy { get; set; }

        [Am(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [Dm]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// New records start at 0.
        /// </summary>
        [Am(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [Dm]
        public int Stamp { get; set; }

        [Am(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string AcTaxID { get; set; }

        

        /// <summary>
        /// Single character, Y or N. It decides whether the unit price already contains tax, i.e.
        /// which of the WithGST / WithoutGST pair equals the entered price.
        /// </summary>
        [Am(Description = "Is Item Price Tax Inclusive? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [Dm]
        public string ItemIsGSTInclusive { get; set; }

        [Am(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", DataType = "NVARCHAR(1)", IsRequired = true)]
        [Dm]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// Given as a percentage, not a fraction: 6 means 6%. For example, 100.00 at 6 gives a tax
        /// amount of 6.00.
        /// </summary>
        [Am(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        [Dm]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// Stored at 2 decimals, while the with- and without-tax unit prices below keep 4.
        /// </summary>
        [Am(Description = "Item Unit Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemUnitPriceInput { get; set; }

        [Am(Description = "Item Unit Price with Tax Inclusive", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [Dm]
        public decimal ItemUnitPriceWithGST { get; set; }

        [Am(Description = "Item Unit Price without Tax Inclusive", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [Dm]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        [Am(Description = "Item Gross Total with Tax Inclusive", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [Dm]
        public decimal ItemGrossTotalWithGST { get; set; }

        [Am(Description = "Item Gross Total without Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        [Am(Description = "Item Discount Amount with Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [Am(Description = "Item Discount Amount without Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [Am(Description = "Item Total Amount with Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemTotalPriceWithGST { get; set; }

        [Am(Description = "Item Total Amount without Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        [Am(Description = "Item Tax Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemGSTAmount { get; set; }

        [Am(Description = "Item Taxable Amount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalGSTAmount { get; set; }

        [Am(Description = "Item Gross Total with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [Am(Description = "Item Gross Total without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [Am(Description = "Item Discount Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [Am(Description = "Item Discount Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [Am(Description = "Item Total Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [Am(Description = "Item Total Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Ledger account that receives the line amount. It must exist in the company's chart of
        /// accounts.
        /// </summary>
        [Am(Description = "Account Number. Sales Account. Eg: 50030", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AccountNoItem { get; set; }

        /// <summary>
        /// Ledger account that receives the tax amount. It is required even when no tax applies.
        /// </summary>
        [Am(Description = "Account Number. Tax Account. Eg: 42380", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AccountNoGST { get; set; }

        [Am(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcAccountDepartmentID { get; set; }

        [Am(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// Only meaningful together with an SST tax ID in AcTaxID.
        /// </summary>
        [Am(Description = "Tariff ID. Provide it if SST Applicable.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string AcTariffID { get; set; }

        [Am(Description = "Stock Barcode", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string StockBarcode { get; set; }

        [Am(Description = "Item Remark 3", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [Dm]
        public string ItemRemark3 { get; set; }

        [Am(Description = "WMS Host Header Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string WMSHostHeaderNo { get; set; }

        [Am(Description = "WMS Host Detail Number", DataType = "INT", IsRequired = false)]
        [Dm]
        public string WMSHostDetailNo { get; set; }

        [Am(Description = "AC E-Invoice Item Classification ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string AcEInvoiceItemClassificationID { get; set; }

        [Am(Description = "E-Invoice Item Description", DataType = "NVARCHAR(300)", IsRequired = true)]
        [Dm]
        public string EInvoiceItemDescription { get; set; }

        /// <summary>
        /// Carries 6 decimals, finer than ItemUnitPrice's 4.
        /// </summary>
        [Am(Description = "E-Invoice Item Unit Price", DataType = "NUMERIC(18, 6)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemUnitPrice { get; set; }

        [Am(Description = "AC E-Invoice Item Tax Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcEInvoiceItemTaxTypeID { get; set; }

        [Am(Description = "E-Invoice Item Tax Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemTaxRate { get; set; }

        [Am(Description = "E-Invoice Item Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemTaxAmount { get; set; }

        [Am(Description = "E-Invoice Item Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
        [Dm]
        public string EInvoiceItemTaxExemptionDetails { get; set; }

        /// <summary>
        /// Required. Send 0 when no part of the line is exempt.
        /// </summary>
        [Am(Description = "E-Invoice Item Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemAmountExemptedFromTax { get; set; }

        [Am(Description = "E-Invoice Item Sub Total", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemSubTotal { get; set; }

        [Am(Description = "E-Invoice Item Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemTotalExcludingTax { get; set; }

        [Am(Description = "E-Invoice Item Quantity", DataType = "NUMERIC(18, 4)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemQuantity { get; set; }

        /// <summary>
        /// At most 5 characters.
        /// </summary>
        [Am(Description = "E-Invoice Item Measurement", DataType = "NVARCHAR(5)", IsRequired = false)]
        [Dm]
        public string EInvoiceItemMeasurement { get; set; }

        /// <summary>
        /// Rate and amount are separate required fields. Send 0 for both when there is no discount.
        /// </summary>
        [Am(Description = "E-Invoice Item Discount Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemDiscountRate { get; set; }

        [Am(Description = "E-Invoice Item Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemDiscountAmount { get; set; }

        /// <summary>
        /// Send 0 for both the rate and the amount when there is no fee or charge.
        /// </summary>
        [Am(Description = "E-Invoice Item Fee Charge Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemFeeChargeRate { get; set; }

        [Am(Description = "E-Invoice Item Fee Charge Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
        [Dm]
        public decimal EInvoiceItemFeeChargeAmount { get; set; }

        [Am(Description = "E-Invoice Item Product Tariff Code", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string EInvoiceItemProductTariffCode { get; set; }

        [Am(Description = "AC E-Invoice Item Origin Country ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string AcEInvoiceItemOriginCountryID { get; set; }
    }

    /// <summary>
    /// Alias points OrmLite at the same AcCusCreditNoteD table, so every property name here must
    /// match a column of the full record. Renaming one breaks the mapping.
    /// </summary>
    [Alias("AcCusCreditNoteD")]
    public class AcCusCreditNoteDSimple
    {
        [Am(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcCusCreditNoteMID { get; set; }

        /// <summary>
        /// Together with AcCusCreditNoteMID this identifies the line, since the simple variant does
        /// not carry the record ID.
        /// </summary>
        [Am(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [Dm]
        public int ItemNo { get; set; }

        [Am(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcStockID { get; set; }

        [Am(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Dm]
        public string AcStockUOMID { get; set; }

        [Am(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [Dm]
        public decimal ItemUnitPrice { get; set; }

        [Am(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [Dm]
        public decimal ItemQuantity { get; set; }

        [Am(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemGrossTotal { get; set; }

        [Am(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Example: 4 x 2.5000 = 10.00, less a discount of 1.00, gives 9.00.
        /// </summary>
        [Am(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [Dm]
        public decimal ItemTotalPrice { get; set; }

        [Am(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [Dm]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// When Y, MatchType, MatchDocumentNo and MatchItemNo must all be filled. They point at the
        /// invoice line being credited.
        /// </summary>
        [Am(Description = "Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo", DataType = "NVARCHAR(1)", IsRequired = true)]
        [Dm]
        public string MatchIsActive { get; set; }

        /// <summary>
        /// Customer Invoice is the only accepted value.
        /// </summary>
        [Am(Description = "Match Document Type. Valid Value: Customer Invoice", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string MatchType { get; set; }

        [Am(Description = "Match Document Number.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// An int left out of the request arrives as 0. When matching is active this must name a
        /// real line number on the matched document.
        /// </summary>
        [Am(Description = "Match Document Item Number. ", DataType = "INT", IsRequired = true)]
        [Dm]
        public int MatchItemNo { get; set; }

        /// <summary>
        /// Returned for display only. Values sent in this field are not taken as input.
        /// </summary>
        [Am(Description = "E-Invoice Item Classification Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string AcEInvoiceItemClassificationID { get; set; }

        /// <summary>
        /// Returned for display only, like the classification code above.
        /// </summary>
        [Am(Description = "E-Invoice Item Tax Type Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Dm]
        public string AcEInvoiceItemTaxTypeID { get; set; }
        public string AcTaxID { get; set; }
        public string ItemIsGSTInclusive { get; set; }
    }
}
