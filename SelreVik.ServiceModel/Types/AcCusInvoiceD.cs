using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  /// <summary>
  /// AutoCount AcCusInvoiceD Table
  /// </summary>
  [DataContract]
  public class AcCusInvoiceD
  {
    /// <summary>
    /// Unique Identifier
    /// </summary>
    [ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true)]
    [PrimaryKey]
    [DataMember]
    public string AcCusInvoiceDID { get; set; }

    /// <summary>
    /// Document Number
    /// </summary>
    [ApiMember(Description = "Invoice Number", IsRequired = true)]
    [DataMember]
    public string AcCusInvoiceMID { get; set; }

    /// <summary>
    /// Product Item Number
    /// </summary>
    [ApiMember(Description = "Item Number", IsRequired = true)]
    [DataMember]
    public int ItemNo { get; set; }

    /// <summary>
    /// Item Display Sequence
    /// </summary>
    [ApiMember(Description = "Item Display Sequence", IsRequired = true)]
    [DataMember]
    public decimal ItemDisplaySeq { get; set; }

    /// <summary>
    /// Company ID
    /// </summary>
    [ApiMember(Description = "Company ID", IsRequired = true)]
    [DataMember]
    public string AcCompanyID { get; set; }

    /// <summary>
    /// Stock ID
    /// </summary>
    [ApiMember(Description = "Stock ID", IsRequired = true)]
    [DataMember]
    public string AcStockID { get; set; }

    /// <summary>
    /// Stock UOM ID
    /// </summary>
    [ApiMember(Description = "Stock UOM ID", IsRequired = true)]
    [DataMember]
    public string AcStockUOMID { get; set; }

    /// <summary>
    /// Item Unit Price
    /// </summary>
    [ApiMember(Description = "Item Unit Price", IsRequired = true)]
    [DataMember]
    public decimal ItemUnitPrice { get; set; }

    /// <summary>
    /// Item Quantity
    /// </summary>
    [ApiMember(Description = "Item Quantity", IsRequired = true)]
    [DataMember]
    public decimal ItemQuantity { get; set; }

    /// <summary>
    /// Item Gross Total.
    /// </summary>
    [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true)]
    [DataMember]
    public decimal ItemGrossTotal { get; set; }

    /// <summary>
    /// Discount Amount in text format
    /// </summary>
    [ApiMember(Description = "Item Discount Amount in text format.", IsRequired = true)]
    [DataMember]
    public string ItemDiscountType { get; set; }

    /// <summary>
    /// Item Discount Amount
    /// </summary>
    [ApiMember(Description = "Item Discount Amount", IsRequired = true)]
    [DataMember]
    public decimal ItemDiscountAmount { get; set; }

    /// <summary>
    /// Item Total Amount
    /// </summary>
    [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true)]
    [DataMember]
    public decimal ItemTotalPrice { get; set; }

    /// <summary>
    /// Currency Rate
    /// </summary>
    [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true)]
    [DataMember]
    public decimal ItemCurrencyRate { get; set; }

    /// <summary>
    /// Item Gross Total in Local Currency
    /// </summary>
    [ApiMember(Description = "Item Gross Total in Local Currency.", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalGrossTotal { get; set; }

    /// <summary>
    /// Item Discount Amount in Local Currency
    /// </summary>
    [ApiMember(Description = "Item Discount Amount in Local Currency.", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalDiscountAmount { get; set; }

    /// <summary>
    /// Item Total Amount in Local Currency
    /// </summary>
    [ApiMember(Description = "Item Total Amount in Local Currency.", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalTotalPrice { get; set; }

    /// <summary>
    /// Item Remark 1
    /// </summary>
    [ApiMember(Description = "Item Remark 1", IsRequired = true)]
    [DataMember]
    public string ItemRemark1 { get; set; }

    /// <summary>
    /// Item Remark 2 in Html/RTF format.
    /// </summary>
    [ApiMember(Description = "Item Remark 2. RichText format", IsRequired = false)]
    [DataMember]
    public string ItemRemark2 { get; set; }

    /// <summary>
    /// Is the item is a matched item. Please always set as N
    /// </summary>
    [ApiMember(Description = "Match Is Active. (Y/N). Always set to N", IsRequired = true)]
    [DataMember]
    public string MatchIsActive { get; set; }

    /// <summary>
    /// Matched Document Type. 
    /// </summary>
    [ApiMember(Description = "Match Document Type. Leave it blank", IsRequired = false)]
    [DataMember]
    public string MatchType { get; set; }

    /// <summary>
    /// Matched Document Number
    /// </summary>
    [ApiMember(Description = "Match Document Number. Leave it blank", IsRequired = false)]
    [DataMember]
    public string MatchDocumentNo { get; set; }

    /// <summary>
    /// Matched Document Item Number
    /// </summary>
    [ApiMember(Description = "Match Document Item Number. Set to 1", IsRequired = true)]
    [DataMember]
    public int MatchItemNo { get; set; }

    /// <summary>
    /// User Create Record
    /// </summary>
    [ApiMember(Description = "Create By", IsRequired = true)]
    [DataMember]
    public string CreateBy { get; set; }

    /// <summary>
    /// Record Created Date/Time
    /// </summary>
    [ApiMember(Description = "Create Date", IsRequired = true)]
    [DataMember]
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Last User Edit this Record
    /// </summary>
    [ApiMember(Description = "Edit By", IsRequired = true)]
    [DataMember]
    public string EditBy { get; set; }

    /// <summary>
    /// Last Record Edit Date/Time
    /// </summary>
    [ApiMember(Description = "Edit Date", IsRequired = true)]
    [DataMember]
    public DateTime EditDate { get; set; }

    /// <summary>
    /// Record Stamp. To determine the record has been updated.
    /// </summary>
    [ApiMember(Description = "Record Stamp. Set to 0", IsRequired = true)]
    [DataMember]
    public int Stamp { get; set; }

    /// <summary>
    /// Tax ID
    /// </summary>
    [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", IsRequired = false)]
    [DataMember]
    public string AcTaxID { get; set; }

    /// <summary>
    /// Is it inclusive of tax ? Default is N
    /// </summary>
    [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", IsRequired = true)]
    [DataMember]
    public string ItemIsGSTInclusive { get; set; }

    /// <summary>
    /// Is Capital Goods
    /// </summary>
    [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", IsRequired = true)]
    [DataMember]
    public string ItemIsCapitalGoods { get; set; }

    /// <summary>
    /// Tax Percentage (%). Eg. 0.06
    /// </summary>
    [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
    [DataMember]
    public decimal ItemGSTPercent { get; set; }

    /// <summary>
    /// Unit Price
    /// </summary>
    [ApiMember(Description = "Item Unit Price", IsRequired = true)]
    [DataMember]
    public decimal ItemUnitPriceInput { get; set; }

    /// <summary>
    /// Unit Price Included Tax
    /// </summary>
    [ApiMember(Description = "Item Unit Price with Tax Inclusive", IsRequired = true)]
    [DataMember]
    public decimal ItemUnitPriceWithGST { get; set; }

    /// <summary>
    /// Unit Price Excluded Tax
    /// </summary>
    [ApiMember(Description = "Item Unit Price without Tax Inclusive", IsRequired = true)]
    [DataMember]
    public decimal ItemUnitPriceWithoutGST { get; set; }

    /// <summary>
    /// Gross Total Included Tax
    /// </summary>
    [ApiMember(Description = "Item Gross Total with Tax Inclusive", IsRequired = true)]
    [DataMember]
    public decimal ItemGrossTotalWithGST { get; set; }

    /// <summary>
    /// Gross Total Excluded Tax
    /// </summary>
    [ApiMember(Description = "Item Gross Total without Tax Inclusive", IsRequired = true)]
    [DataMember]
    public decimal ItemGrossTotalWithoutGST { get; set; }

    /// <summary>
    /// Discount Amount Included Tax
    /// </summary>
    [ApiMember(Description = "Item Discount Amount with Tax Inclusive", IsRequired = true)]
    [DataMember]
    public decimal ItemDiscountAmountWithGST { get; set; }

    /// <summary>
    /// Discount Amount Excluded Tax
    /// </summary>
    [ApiMember(Description = "Item Discount Amount without Tax Inclusive", IsRequired = true)]
    [DataMember]
    public decimal ItemDiscountAmountWithoutGST { get; set; }

    /// <summary>
    /// Total Amount Included Tax
    /// </summary>
    [ApiMember(Description = "Item Total Amount with Tax Inclusive", IsRequired = true)]
    [DataMember]
    public decimal ItemTotalPriceWithGST { get; set; }

    /// <summary>
    /// Total Amount Excluded Tax
    /// </summary>
    [ApiMember(Description = "Item Total Amount without Tax Inclusive", IsRequired = true)]
    [DataMember]
    public decimal ItemTotalPriceWithoutGST { get; set; }

    /// <summary>
    /// Tax Amount
    /// </summary>
    [ApiMember(Description = "Item Tax Amount", IsRequired = true)]
    [DataMember]
    public decimal ItemGSTAmount { get; set; }

    /// <summary>
    /// Taxable Amount in Local Currency
    /// </summary>
    [ApiMember(Description = "Item Taxable Amount in Local Currency", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalGSTAmount { get; set; }

    /// <summary>
    /// Gross Total Included Tax
    /// </summary>
    [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalGrossTotalWithGST { get; set; }

    /// <summary>
    /// Gross Total Excluded Tax
    /// </summary>
    [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalGrossTotalWithoutGST { get; set; }

    /// <summary>
    /// Discount Amount Included Tax
    /// </summary>
    [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalDiscountAmountWithGST { get; set; }

    /// <summary>
    /// Discount Amount Excluded Tax
    /// </summary>
    [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

    /// <summary>
    /// Total Amount Included Tax
    /// </summary>
    [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalTotalPriceWithGST { get; set; }

    /// <summary>
    /// Total Amount Excluded Tax
    /// </summary>
    [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", IsRequired = true)]
    [DataMember]
    public decimal ItemLocalTotalPriceWithoutGST { get; set; }

    /// <summary>
    /// Sales Account : Eg. 50030
    /// </summary>
    [ApiMember(Description = "Account Number. Sales Account. Eg: 50030", IsRequired = true)]
    [DataMember]
    public string AccountNoItem { get; set; }

    /// <summary>
    /// Tax Account : Eg. 42380
    /// </summary>
    [ApiMember(Description = "Account Number. Tax Account. Eg: 42380", IsRequired = true)]
    [DataMember]
    public string AccountNoGST { get; set; }

    /// <summary>
    /// Account Department
    /// </summary>
    [ApiMember(Description = "Account Department ID. Eg: COM", IsRequired = true)]
    [DataMember]
    public string AcAccountDepartmentID { get; set; }

    /// <summary>
    /// Project / Job ID
    /// </summary>
    [ApiMember(Description = "Account Job ID. Eg: NA", IsRequired = true)]
    [DataMember]
    public string AcAccountJobID { get; set; }

    /// <summary>
    /// Channel ID ( if multi-shop system )
    /// </summary>
    [ApiMember(Description = "Online Store's Channel ID. Leave it blank.", IsRequired = false)]
    [DataMember]
    public string AcDocumentChannelID { get; set; }

    /// <summary>
    /// Store ID ( if multi-shop system )
    /// </summary>
    [ApiMember(Description = "Online Store's Store ID. Leave it blank.", IsRequired = false)]
    [DataMember]
    public string AcDocumentChannelStoreID { get; set; }

    /// <summary>
    /// Channel's Sales Order ID ( if multi-shop system )
    /// </summary>
    [ApiMember(Description = "Online Store's Channel ID. Leave it blank.", IsRequired = false)]
    [DataMember]
    public string AcDocumentChannelOrderID { get; set; }

    /// <summary>
    /// Channel's Sales Order Item ID ( if multi-shop system )
    /// </summary>
    [ApiMember(Description = "Online Store's Order Item ID. Leave it blank.", IsRequired = false)]
    [DataMember]
    public string AcDocumentChannelOrderItemID { get; set; }

    /// <summary>
    /// Salesman ID
    /// </summary>
    [ApiMember(Description = "1st Salesman ID for commission. Set to blank if not applicable.", IsRequired = true)]
    [DataMember]
    public string AcSalesmanID { get; set; }

    /// <summary>
    /// 2nd Salesman ID
    /// </summary>
    [ApiMember(Description = "2nd Salesman ID for commission. Set to blank if not applicable.", IsRequired = true)]
    [DataMember]
    public string AcSalesmanID02 { get; set; }

    /// <summary>
    /// Commission Amount
    /// </summary>
    [ApiMember(Description = "1st Salesman Commission Amount. Set to 0 if not applicable.", IsRequired = true)]
    [DataMember]
    public decimal SalesmanCommissionAmount { get; set; }

    /// <summary>
    /// 2nd Salesman's Commission Amount
    /// </summary>
    [ApiMember(Description = "2nd Salesman Commission Amount. Set to 0 if not applicable.", IsRequired = true)]
    [DataMember]
    public decimal SalesmanCommissionAmount02 { get; set; }

    /// <summary>
    /// Tariff ID
    /// </summary>
    [ApiMember(Description = "Tariff ID. Provide it if SST Applicable.", IsRequired = false)]
    [DataMember]
    public string AcTariffID { get; set; }

    /// <summary>
    /// Marketplace Order ID
    /// </summary>
    [ApiMember(Description = "Marketplace Order ID. Leave it blank", IsRequired = false)]
    [DataMember]
    public string AcDocumentMarketplaceOrderID { get; set; }

    /// <summary>
    /// Marketplace Source Channel Name
    /// </summary>
    [ApiMember(Description = "Marketplace Channel Name. Leave it blank", IsRequired = false)]
    [DataMember]
    public string AcDocumentMarketplaceChannelName { get; set; }

    /// <summary>
    /// Stock Barcode
    /// </summary>
    [ApiMember(Description = "Stock Barcode", IsRequired = false)]
    [DataMember]
    public string StockBarcode { get; set; }

    /// <summary>
    /// Item Remark Text
    /// </summary>
    [ApiMember(Description = "Item Remark 3", IsRequired = false)]
    [DataMember]
    public string ItemRemark3 { get; set; }

  }
}
