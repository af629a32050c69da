using System;
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
    /// <summary>
    /// AC Customer Invoice Detail Class
    /// </summary>
    [DataContract]
    public class AcCusInvoiceD
    {

        /// <summary>
        /// Record ID. Recommend use GUID
        /// </summary>

        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = true, Description = "Record ID. Recommend use GUID")]

        [PrimaryKey]
        [DataMember]
        public string AcCusInvoiceDID { get; set; }

        /// <summary>
        /// Invoice Number
        /// </summary>

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Invoice Number")]
        [DataMember]
        public string AcCusInvoiceMID { get; set; }

        /// <summary>
        /// Item Number
        /// </summary>
        [ApiMember(DataType = "INT", IsRequired = true, Description = "Item Number")]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// Item Display Sequence
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Display Sequence")]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        /// <summary>
        /// Company ID
        /// </summary>

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Company ID")]
        [DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// Stock ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = true, Description = "Stock ID")]
        [DataMember]
        public string AcStockID { get; set; }

        /// <summary>
        /// Stock UOM ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Stock UOM ID")]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Item Unit Price
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", IsRequired = true, Description = "Item Unit Price")]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        /// <summary>
        /// Item Quantity
        /// </summary>

        [ApiMember(DataType = "NUMERIC(18,4)", IsRequired = true, Description = "Item Quantity")]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Item Gross Total. [Item Unit Price] x [ Item Quantity ]
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]")]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// Item Discount Amount in text format.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Discount Amount in text format.")]
        [DataMember]
        public string ItemDiscountType { get; set; }

        /// <summary>
        /// Item Discount Amount
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Item Discount Amount")]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Item Total Price. [(Unit Price x Quantity) - Discount Amount]
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]")]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// Currency Rate. Default to 1
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,6)", IsRequired = true, Description = "Currency Rate. Default to 1")]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        /// <summary>
        /// Item Gross Total in Local Currency.
        /// </summary>

        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Gross Total in Local Currency.")]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        /// <summary>
        /// Item Discount Amount in Local Currency.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Discount Amount in Local Currency.")]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        /// <summary>
        /// Item Total Amount in Local Currency.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Total Amount in Local Currency.")]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        /// <summary>
        /// Item Remark 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = true, Description = "Item Remark 1")]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Item Remark 2. RichText format
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Item Remark 2. RichText format")]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Match Is Active. (Y/N). Always set to N 
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "Match Is Active. (Y/N). Always set to N")]
        [DataMember]
        public string MatchIsActive { get; set; }

        /// <summary>
        /// Match Document Type. Leave it blank
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Match Document Type. Leave it blank")]
        [DataMember]
        public string MatchType { get; set; }

        /// <summary>
        /// Match Document Number. Leave it blank
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Match Document Number. Leave it blank")]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Match Document Item Number. Set to 1
        /// </summary>
        [ApiMember(DataType = "INT", IsRequired = true, Description = "Match Document Item Number. Set to 1")]
        [DataMember]
        public int MatchItemNo { get; set; }

        /// <summary>
        /// Create By
        /// </summary>

        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Create By")]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// Create Date
        /// </summary>
        [ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Create Date")]
        [DataMember]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Edit By
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Edit By")]
        [DataMember]
        public string EditBy { get; set; }

        /// <summary>
        /// Edit Date
        /// </summary>
        [ApiMember(DataType = "DATETIME", IsRequired = true, Description = "Edit Date")]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Record Stamp. Set to 0
        /// </summary>
        [ApiMember(DataType = "INT", IsRequired = true, Description = "Record Stamp. Set to 0")]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// Tax ID. Provide if SST/GST applicable. Otherwise leave it blank
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank")]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// Is Item Price Tax Inclusive? (Y/N)
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "Is Item Price Tax Inclusive? (Y/N)")]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        /// <summary>
        /// Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.")]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// Tax Rate (%). Set to 0 if not applicable.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Tax Rate (%). Set to 0 if not applicable.")]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// Item Unit Price
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Unit Price")]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        /// <summary>
        /// Item Unit Price with Tax Inclusive
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", IsRequired = true, Description = "Item Unit Price with Tax Inclusive")]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        /// <summary>
        /// Item Unit Price without Tax Inclusive
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", IsRequired = true, Description = "Item Unit Price without Tax Inclusive")]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        /// <summary>
        /// Item Gross Total with Tax Inclusive
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", IsRequired = true, Description = "Item Gross Total with Tax Inclusive")]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        /// <summary>
        /// Item Gross Total without Tax Inclusive
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Gross Total without Tax Inclusive")]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// Item Discount Amount with Tax Inclusive
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Discount Amount with Tax Inclusive")]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        /// <summary>
        /// Item Discount Amount without Tax Inclusive
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Discount Amount without Tax Inclusive")]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        /// <summary>
        /// Item Total Amount with Tax Inclusive
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Total Amount with Tax Inclusive")]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        /// <summary>
        /// Item Total Amount without Tax Inclusive
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Total Amount without Tax Inclusive")]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Item Tax Amount
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Tax Amount")]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        /// <summary>
        /// Item Taxable Amount in Local Currency
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Taxable Amount in Local Currency")]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        /// <summary>
        /// Item Gross Total with Tax Inclusive in Local Currency
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Gross Total with Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        /// <summary>
        /// Item Gross Total without Tax Inclusive in Local Currency
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Gross Total without Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// Item Discount Amount with Tax Inclusive in Local Currency
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Discount Amount with Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        /// <summary>
        /// Item Discount Amount without Tax Inclusive in Local Currency
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Discount Amount without Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        /// <summary>
        /// Item Total Amount with Tax Inclusive in Local Currency
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Total Amount with Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        /// <summary>
        /// Item Total Amount without Tax Inclusive in Local Currency
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Total Amount without Tax Inclusive in Local Currency")]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Account Number. Sales Account. Eg: 50030
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Number. Sales Account. Eg: 50030")]
        [DataMember]
        public string AccountNoItem { get; set; }

        /// <summary>
        /// Account Number. Tax Account. Eg: 42380
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Number. Tax Account. Eg: 42380")]
        [DataMember]
        public string AccountNoGST { get; set; }

        /// <summary>
        /// Account Department ID. Eg: COM
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Department ID. Eg: COM")]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        /// <summary>
        /// Account Job ID. Eg: NA
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "Account Job ID. Eg: NA")]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// Online Store's Channel ID. Leave it blank.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Online Store's Channel ID. Leave it blank.")]
        [DataMember]
        public string AcDocumentChannelID { get; set; }

        /// <summary>
        /// Online Store's Store ID. Leave it blank.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Online Store's Store ID. Leave it blank.")]
        [DataMember]
        public string AcDocumentChannelStoreID { get; set; }

        /// <summary>
        /// Online Store's Channel ID. Leave it blank.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Online Store's Channel ID. Leave it blank.")]
        [DataMember]
        public string AcDocumentChannelOrderID { get; set; }

        /// <summary>
        /// Online Store's Order Item ID. Leave it blank.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Online Store's Order Item ID. Leave it blank.")]
        [DataMember]
        public string AcDocumentChannelOrderItemID { get; set; }

        /// <summary>
        /// 1st Salesman ID for commission. Set to blank if not applicable.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "1st Salesman ID for commission. Set to blank if not applicable.")]
        [DataMember]
        public string AcSalesmanID { get; set; }

        /// <summary>
        /// 2nd Salesman ID for commission. Set to blank if not applicable.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "2nd Salesman ID for commission. Set to blank if not applicable.")]
        [DataMember]
        public string AcSalesmanID02 { get; set; }

        /// <summary>
        /// 1st Salesman Commission Amount. Set to 0 if not applicable.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "1st Salesman Commission Amount. Set to 0 if not applicable.")]
        [DataMember]
        public decimal SalesmanCommissionAmount { get; set; }

        /// <summary>
        /// 2nd Salesman Commission Amount. Set to 0 if not applicable.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "2nd Salesman Commission Amount. Set to 0 if not applicable.")]
        [DataMember]
        public decimal SalesmanCommissionAmount02 { get; set; }

        /// <summary>
        /// Tariff ID. Provide it if SST Applicable.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Tariff ID. Provide it if SST Applicable.")]
        [DataMember]
        public string AcTariffID { get; set; }


        /// <summary>
        /// Marketplace Order ID. Leave it blank
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Marketplace Order ID. Leave it blank")]
        [DataMember]
        public string AcDocumentMarketplaceOrderID { get; set; }

        /// <summary>
        /// Marketplace Channel Name. Leave it blank
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Marketplace Channel Name. Leave it blank")]
        [DataMember]
        public string AcDocumentMarketplaceChannelName { get; set; }


        /// <summary>
        /// Stock Barcode
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", IsRequired = false, Description = "Stock Barcode")]
        [DataMember]
        public string StockBarcode { get; set; }

        /// <summary>
        /// Item Remark 3
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = false, Description = "Item Remark 3")]
        [DataMember]
        public string ItemRemark3 { get; set; }


        /// <summary>
        /// E-Invoice Item Classification ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Item Classification ID")]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        /// <summary>
        /// E-Invoice Item Description
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(300)", IsRequired = true, Description = "E-Invoice Item Description")]
        [DataMember]
        public string EInvoiceItemDescription { get; set; }

        /// <summary>
        /// E-Invoice Item Unit Price
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 6)", IsRequired = true, Description = "E-Invoice Item Unit Price")]
        [DataMember]
        public decimal EInvoiceItemUnitPrice { get; set; }

        /// <summary>
        /// AC E-Invoice Item Tax Type ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = true, Description = "AC E-Invoice Item Tax Type ID")]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }

        /// <summary>
        /// E-Invoice Item Tax Rate
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", IsRequired = true, Description = "E-Invoice Item Tax Rate")]
        [DataMember]
        public decimal EInvoiceItemTaxRate { get; set; }


        /// <summary>
        /// E-Invoice Item Tax Amount
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", IsRequired = true, Description = "E-Invoice Item Tax Amount")]
        [DataMember]
        public decimal EInvoiceItemTaxAmount { get; set; }

        /// <summary>
        /// E-Invoice Item Tax Exemption Details
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(300)", IsRequired = false, Description = "E-Invoice Item Tax Exemption Details")]
        [DataMember]
        public string EInvoiceItemTaxExemptionDetails { get; set; }


        /// <summary>
        /// E-Invoice Item Amount Exempted From Tax
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", IsRequired = true, Description = "E-Invoice Item Amount Exempted From Tax")]
        [DataMember]
        public decimal EInvoiceItemAmountExemptedFromTax { get; set; }

        /// <summary>
        /// E-Invoice Item Sub Total
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", IsRequired = true, Description = "E-Invoice Item Sub Total")]
        [DataMember]
        public decimal EInvoiceItemSubTotal { get; set; }

        /// <summary>
        /// E-Invoice Item Total Excluding Tax
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", IsRequired = true, Description = "E-Invoice Item Total Excluding Tax")]
        [DataMember]
        public decimal EInvoiceItemTotalExcludingTax { get; set; }

        /// <summary>
        /// E-Invoice Item Quantity
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 4)", IsRequired = true, Description = "E-Invoice Item Quantity")]
        [DataMember]
        public decimal EInvoiceItemQuantity { get; set; }


        /// <summary>
        /// E-Invoice Item Measurement
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(5)", IsRequired = false, Description = "E-Invoice Item Measurement")]
        [DataMember]
        public string EInvoiceItemMeasurement { get; set; }

        /// <summary>
        /// E-Invoice Item Discount Rate
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", IsRequired = true, Description = "E-Invoice Item Discount Rate")]
        [DataMember]
        public decimal EInvoiceItemDiscountRate { get; set; }


        /// <summary>
        /// E-Invoice Item Discount Amount
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", IsRequired = true, Description = "E-Invoice Item Discount Amount")]
        [DataMember]
        public decimal EInvoiceItemDiscountAmount { get; set; }

        /// <summary>
        /// E-Invoice Item Fee Charge Rate
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", IsRequired = true, Description = "E-Invoice Item Fee Charge Rate")]
        [DataMember]
        public decimal EInvoiceItemFeeChargeRate { get; set; }

        /// <summary>
        /// E-Invoice Item Fee Charge Amount
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18, 2)", IsRequired = true, Description = "E-Invoice Item Fee Charge Amount")]
        [DataMember]
        public decimal EInvoiceItemFeeChargeAmount { get; set; }

        /// <summary>
        /// E-Invoice Item Product Tariff Code
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Item Product Tariff Code")]
        [DataMember]
        public string EInvoiceItemProductTariffCode { get; set; }

        /// <summary>
        /// AC E-Invoice Item Origin Country ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "AC E-Invoice Item Origin Country ID")]
        [DataMember]
        public string AcEInvoiceItemOriginCountryID { get; set; }
        [DataMember]
        public string AcMRMeterTypeID { get; set; }
        [DataMember]
        public DateTime? MRBillDateFrom { get; set; }
        [DataMember]
        public DateTime? MRBillDateTo { get; set; }
        [DataMember]
        public int MRLastMeter { get; set; }
        [DataMember]
        public int MRNewMeter { get; set; }
    }
}
