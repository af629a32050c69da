using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerDeliveryOrder
{
    public class AcCusDeliveryOrderD
    {
        //-- Name: id
        //-- Desc: Record ID. Recommend use GUID
        //-- Column/Type: AcCusDeliveryOrderDID/NVARCHAR(40)
        [ApiMember(Description="Record ID. Recommend use GUID",IsRequired=true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusDeliveryOrderDID { get; set; }

        //-- Name: id
        //-- Desc: Delivery Order Number
        //-- Column/Type: AcCusDeliveryOrderMID/NVARCHAR(20)
        [ApiMember(Description="Delivery Order Number",IsRequired=true)]
        [DataMember]
        public string AcCusDeliveryOrderMID { get; set; }

        //-- Name: numeric
        //-- Desc: Item Number
        //-- Column/Type: ItemNo/INT
        [ApiMember(Description="Item Number",IsRequired=true)]
        [DataMember]
        public int ItemNo { get; set; }

        //-- Name: numeric
        //-- Desc: Item Display Sequence
        //-- Column/Type: ItemDisplaySeq/NUMERIC(18,5)
        [ApiMember(Description="Item Display Sequence",IsRequired=true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        //-- Name: id
        //-- Desc: Company ID
        //-- Column/Type: AcCompanyID/NVARCHAR(10)
        [ApiMember(Description="Company ID",IsRequired=true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        //-- Name: id
        //-- Desc: Stock ID
        //-- Column/Type: AcStockID/NVARCHAR(20)
        [ApiMember(Description="Stock ID",IsRequired=true)]
        [DataMember]
        public string AcStockID { get; set; }

        //-- Name: id
        //-- Desc: Stock UOM ID
        //-- Column/Type: AcStockUOMID/NVARCHAR(20)
        [ApiMember(Description="Stock UOM ID",IsRequired=true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        //-- Name: numeric
        //-- Desc: Item Unit Price
        //-- Column/Type: ItemUnitPrice/NUMERIC(18,4)
        [ApiMember(Description="Item Unit Price",IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        //-- Name: numeric
        //-- Desc: Item Quantity
        //-- Column/Type: ItemQuantity/NUMERIC(18,4)
        [ApiMember(Description="Item Quantity",IsRequired=true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        //-- Name: numeric
        //-- Desc: Item Gross Total. [Item Unit Price] x [ Item Quantity ]
        //-- Column/Type: ItemGrossTotal/NUMERIC(18,2)
        [ApiMember(Description="Item Gross Total. [Item Unit Price] x [ Item Quantity ]",IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        //-- Name: string
        //-- Desc: Item Discount Amount in text format.
        //-- Column/Type: ItemDiscountType/NVARCHAR(100)
        [ApiMember(Description="Item Discount Amount in text format.",IsRequired=true)]
        [DataMember]
        public string ItemDiscountType { get; set; }

        //-- Name: numeric
        //-- Desc: Item Discount Amount
        //-- Column/Type: ItemDiscountAmount/NUMERIC(18,2)
        [ApiMember(Description="Item Discount Amount",IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        //-- Name: numeric
        //-- Desc: Item Total Price. [(Unit Price x Quantity) - Discount Amount]
        //-- Column/Type: ItemTotalPrice/NUMERIC(18,2)
        [ApiMember(Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount]",IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        //-- Name: numeric
        //-- Desc: Currency Rate. Default to 1
        //-- Column/Type: ItemCurrencyRate/NUMERIC(18,6)
        [ApiMember(Description="Currency Rate. Default to 1",IsRequired=true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        //-- Name: numeric
        //-- Desc: Item Gross Total in Local Currency.
        //-- Column/Type: ItemLocalGrossTotal/NUMERIC(18,2)
        [ApiMember(Description="Item Gross Total in Local Currency.",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        //-- Name: numeric
        //-- Desc: Item Discount Amount in Local Currency.
        //-- Column/Type: ItemLocalDiscountAmount/NUMERIC(18,2)
        [ApiMember(Description="Item Discount Amount in Local Currency.",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        //-- Name: numeric
        //-- Desc: Item Total Amount in Local Currency.
        //-- Column/Type: ItemLocalTotalPrice/NUMERIC(18,2)
        [ApiMember(Description="Item Total Amount in Local Currency.",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        //-- Name: string
        //-- Desc: Item Remark 1
        //-- Column/Type: ItemRemark1/NVARCHAR(MAX)
        [ApiMember(Description="Item Remark 1",IsRequired=true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        //-- Name: string
        //-- Desc: Item Remark 2. RichText format
        //-- Column/Type: ItemRemark2/NVARCHAR(MAX)
        [ApiMember(Description="Item Remark 2. RichText format",IsRequired=false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        //-- Name: string
        //-- Desc: Match Is Active. (Y/N). Always set to N
        //-- Column/Type: MatchIsActive/NVARCHAR(1)
        [ApiMember(Description="Match Is Active. (Y/N). Always set to N",IsRequired=true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        //-- Name: string
        //-- Desc: Match Document Type. Leave it blank
        //-- Column/Type: MatchType/NVARCHAR(20)
        [ApiMember(Description="Match Document Type. Leave it blank",IsRequired=false)]
        [DataMember]
        public string MatchType { get; set; }

        //-- Name: id
        //-- Desc: Match Document Number. Leave it blank
        //-- Column/Type: MatchDocumentNo/NVARCHAR(20)
        [ApiMember(Description="Match Document Number. Leave it blank",IsRequired=false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        //-- Name: numeric
        //-- Desc: Match Document Item Number. Set to 1
        //-- Column/Type: MatchItemNo/INT
        [ApiMember(Description="Match Document Item Number. Set to 1",IsRequired=true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        //-- Name: createby
        //-- Desc: Create By
        //-- Column/Type: CreateBy/NVARCHAR(20)
        [ApiMember(Description="Create By",IsRequired=true)]
        [DataMember]
        public string CreateBy { get; set; }

        //-- Name: createdt
        //-- Desc: Create Date
        //-- Column/Type: CreateDate/DATETIME
        [ApiMember(Description="Create Date",IsRequired=true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        //-- Name: editby
        //-- Desc: Edit By
        //-- Column/Type: EditBy/NVARCHAR(20)
        [ApiMember(Description="Edit By",IsRequired=true)]
        [DataMember]
        public string EditBy { get; set; }

        //-- Name: editdt
        //-- Desc: Edit Date
        //-- Column/Type: EditDate/DATETIME
        [ApiMember(Description="Edit Date",IsRequired=true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        //-- Name: numeric
        //-- Desc: Record Stamp. Set to 0
        //-- Column/Type: Stamp/INT
        [ApiMember(Description="Record Stamp. Set to 0",IsRequired=true)]
        [DataMember]
        public int Stamp { get; set; }

        //-- Name: id
        //-- Desc: Tax ID. Provide if SST/GST applicable. Otherwise leave it blank
        //-- Column/Type: AcTaxID/NVARCHAR(20)
        [ApiMember(Description="Tax ID. Provide if SST/GST applicable. Otherwise leave it blank",IsRequired=false)]
        [DataMember]
        public string AcTaxID { get; set; }

        //-- Desc: Is Item Price Tax Inclusive? (Y/N)
        [ApiMember(Description="Is Item Price Tax Inclusive? (Y/N)",IsRequired=true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        //-- Desc: Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.
        [ApiMember(Description="Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.",IsRequired=true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        //-- Name: numeric
        //-- Desc: Tax Rate (%). Set to 0 if not applicable.
        //-- Column/Type: ItemGSTPercent/NUMERIC(18,4)
        [ApiMember(Description="Tax Rate (%). Set to 0 if not applicable.",IsRequired=true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        //-- Name: numeric
        //-- Desc: Item Unit Price
        //-- Column/Type: ItemUnitPriceInput/NUMERIC(18,4)
        [ApiMember(Description="Item Unit Price",IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        //-- Name: numeric
        //-- Desc: Item Unit Price with Tax Inclusive
        //-- Column/Type: ItemUnitPriceWithGST/NUMERIC(18,4)
        [ApiMember(Description="Item Unit Price with Tax Inclusive",IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Unit Price without Tax Inclusive
        //-- Column/Type: ItemUnitPriceWithoutGST/NUMERIC(18,4)
        [ApiMember(Description="Item Unit Price without Tax Inclusive",IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Gross Total with Tax Inclusive
        //-- Column/Type: ItemGrossTotalWithGST/NUMERIC(18,2)
        [ApiMember(Description="Item Gross Total with Tax Inclusive",IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Gross Total without Tax Inclusive
        //-- Column/Type: ItemGrossTotalWithoutGST/NUMERIC(18,2)
        [ApiMember(Description="Item Gross Total without Tax Inclusive",IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Discount Amount with Tax Inclusive
        //-- Column/Type: ItemDiscountAmountWithGST/NUMERIC(18,2)
        [ApiMember(Description="Item Discount Amount with Tax Inclusive",IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Discount Amount without Tax Inclusive
        //-- Column/Type: ItemDiscountAmountWithoutGST/NUMERIC(18,2)
        [ApiMember(Description="Item Discount Amount without Tax Inclusive",IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Total Amount with Tax Inclusive
        //-- Column/Type: ItemTotalPriceWithGST/NUMERIC(18,2)
        [ApiMember(Description="Item Total Amount with Tax Inclusive",IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Total Amount without Tax Inclusive
        //-- Column/Type: ItemTotalPriceWithoutGST/NUMERIC(18,2)
        [ApiMember(Description="Item Total Amount without Tax Inclusive",IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Tax Amount
        //-- Column/Type: ItemGSTAmount/NUMERIC(18,2)
        [ApiMember(Description="Item Tax Amount",IsRequired=true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        //-- Name: numeric
        //-- Desc: Item Taxable Amount in Local Currency
        //-- Column/Type: ItemLocalGSTAmount/NUMERIC(18,2)
        [ApiMember(Description="Item Taxable Amount in Local Currency",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        //-- Name: numeric
        //-- Desc: Item Gross Total with Tax Inclusive in Local Currency
        //-- Column/Type: ItemLocalGrossTotalWithGST/NUMERIC(18,2)
        [ApiMember(Description="Item Gross Total with Tax Inclusive in Local Currency",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Gross Total without Tax Inclusive in Local Currency
        //-- Column/Type: ItemLocalGrossTotalWithoutGST/NUMERIC(18,2)
        [ApiMember(Description="Item Gross Total without Tax Inclusive in Local Currency",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Discount Amount with Tax Inclusive in Local Currency
        //-- Column/Type: ItemLocalDiscountAmountWithGST/NUMERIC(18,2)
        [ApiMember(Description="Item Discount Amount with Tax Inclusive in Local Currency",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Discount Amount without Tax Inclusive in Local Currency
        //-- Column/Type: ItemLocalDiscountAmountWithoutGST/NUMERIC(18,2)
        [ApiMember(Description="Item Discount Amount without Tax Inclusive in Local Currency",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Total Amount with Tax Inclusive in Local Currency
        //-- Column/Type: ItemLocalTotalPriceWithGST/NUMERIC(18,2)
        [ApiMember(Description="Item Total Amount with Tax Inclusive in Local Currency",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        //-- Name: numeric
        //-- Desc: Item Total Amount without Tax Inclusive in Local Currency
        //-- Column/Type: ItemLocalTotalPriceWithoutGST/NUMERIC(18,2)
        [ApiMember(Description="Item Total Amount without Tax Inclusive in Local Currency",IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        //-- Name: id
        //-- Desc: Account Number. Sales Account. Eg: 50030
        //-- Column/Type: AccountNoItem/NVARCHAR(20)
        [ApiMember(Description="Account Number. Sales Account. Eg: 50030",IsRequired=true)]
        [DataMember]
        public string AccountNoItem { get; set; }

        //-- Name: id
        //-- Desc: Account Number. Tax Account. Eg: 42380
        //-- Column/Type: AccountNoGST/NVARCHAR(20)
        [ApiMember(Description="Account Number. Tax Account. Eg: 42380",IsRequired=true)]
        [DataMember]
        public string AccountNoGST { get; set; }

        //-- Name: id
        //-- Desc: Account Department ID. Eg: COM
        //-- Column/Type: AcAccountDepartmentID/NVARCHAR(10)
        [ApiMember(Description="Account Department ID. Eg: COM",IsRequired=true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        //-- Name: id
        //-- Desc: Account Job ID. Eg: NA
        //-- Column/Type: AcAccountJobID/NVARCHAR(10)
        [ApiMember(Description="Account Job ID. Eg: NA",IsRequired=true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        //-- Name: id
        //-- Desc: Tariff ID. Provide it if SST Applicable.
        //-- Column/Type: AcTariffID/NVARCHAR(20)
        [ApiMember(Description="Tariff ID. Provide it if SST Applicable.",IsRequired=false)]
        [DataMember]
        public string AcTariffID { get; set; }

        //-- Name: string
        //-- Desc: Stock Barcode
        //-- Column/Type: StockBarcode/NVARCHAR(50)
        [ApiMember(Description="Stock Barcode",IsRequired=false)]
        [DataMember]
        public string StockBarcode { get; set; }

        //-- Name: string
        //-- Desc: Item Remark 3
        //-- Column/Type: ItemRemark3/NVARCHAR(MAX)
        [ApiMember(Description="Item Remark 3",IsRequired=false)]
        [DataMember]
        public string ItemRemark3 { get; set; }

        //-- Name: list
        //-- Desc: Customer Delivery Order Serial List.
        //-- Column/Type: AcCusDeliveryOrderDSerial/IList<AcCusDeliveryOrderDSerialSimple>
        [ApiMember(Description="Customer Delivery Order Serial List.",DataType="List",IsRequired=false)]
        [Reference]
        public List<AcCusDeliveryOrderDSerialSimple> AcCusDeliveryOrderDSerial { get; set; }

}

}
