using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Sales Order Details | AC_cus_SalesOrder
    /// </summary>
    [Alias("AcCusSalesOrderD")]
    public class AcCusSalesOrderDSimple_GST_SGP
    {
        /// <summary>
        /// Sales Order Number | NVARCHAR(20) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Sales Order Number", IsRequired=true)]
        [DataMember]
        public string AcCusSalesOrderMID { get; set; }

        /// <summary>
        /// Item Number. Unique in a document. | INT | NOT NULL   
        /// </summary>
        [ApiMember(DataType="INT", Description="Item Number. Unique in a document.", IsRequired=true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// Stock ID | NVARCHAR(20) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Stock ID", IsRequired=true)]
        [DataMember]
        public string AcStockID { get; set; }

        /// <summary>
        /// Stock UOM ID | NVARCHAR(20) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Stock UOM ID", IsRequired=true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Item Unit Price (Tax Exclusive Price) | NUMERIC(18,4) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Unit Price (Tax Exclusive Price)", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        /// <summary>
        /// Item Quantity | NUMERIC(18,4) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Quantity", IsRequired=true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Item Gross Total (Tax Exclusive). [Item Unit Price] x [Item Quantity] | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Gross Total (Tax Exclusive). [Item Unit Price] x [Item Quantity]", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// Item Discount Amount (Discount given based on Tax Exclusive Gross Total) | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount (Discount given based on Tax Exclusive Gross Total)", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Tax Code. SGP GST Tax Codes Only | NVARCHAR(20)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Tax Code. SGP GST Tax Codes Only", IsRequired=false)]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// Tax Rate. | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Tax Rate.", IsRequired=true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// Tax Amount | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,6)", Description="Tax Amount", IsRequired=true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        /// <summary>
        /// Item Total Price. [(Unit Price x Quantity) - Discount Amount - Tax Amount] | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount - Tax Amount]", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// Item Remark 1 | NVARCHAR(MAX) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NVARCHAR(MAX)", Description="Item Remark 1", IsRequired=true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Account No Item | NVARCHAR(20)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Account No Item", IsRequired=false)]
        [DataMember]
        public string AccountNoItem { get; set; }

        /// <summary>
        /// Account Department ID | NVARCHAR(20)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Account Department ID", IsRequired=false)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        /// <summary>
        /// Account Job ID | NVARCHAR(20)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Account Job ID", IsRequired=false)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// Item Unit Price is GST Inclusive? (Y/N) | NVARCHAR(1) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NVARCHAR(1)", Description="Item Unit Price is GST Inclusive? (Y/N)", IsRequired=true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        /// <summary>
        /// Item Unit Price Input (If ItemIsGSTInclusive = Y, provide Unit Price with Tax Inclusive; If ItemIsGSTInclusive = Y, provide Unit Price with Tax Exclusive ) | NUMERIC(18,4) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Unit Price Input (If ItemIsGSTInclusive = Y, provide Unit Price with Tax Inclusive; If ItemIsGSTInclusive = Y, provide Unit Price with Tax Exclusive )", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        /// <summary>
        /// Item Unit Price (Tax Inclusive) | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,6)", Description="Item Unit Price (Tax Inclusive)", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        /// <summary>
        /// Item Gross Total (Tax Inclusive), [ItemUnitPriceWithGST] x [Quantity] | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,6)", Description="Item Gross Total (Tax Inclusive), [ItemUnitPriceWithGST] x [Quantity]", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        /// <summary>
        /// Item Discount Amount (Tax Inclusive). (Discount given based on Tax Inclusive Gross Total) | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount (Tax Inclusive). (Discount given based on Tax Inclusive Gross Total)", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        /// <summary>
        /// Item Total Price. (Tax Inclusive) | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Price. (Tax Inclusive)", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        /// <summary>
        /// Item Unit Price (Tax Exclusive) | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,6)", Description="Item Unit Price (Tax Exclusive)", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        /// <summary>
        /// Item Gross Total (Tax Exclusive), [ItemUnitPriceWithoutGST] x [Quantity] | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,6)", Description="Item Gross Total (Tax Exclusive), [ItemUnitPriceWithoutGST] x [Quantity]", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// Item Discount Amount (Tax Exclusive). (Discount given based on Tax Exclusive Gross Total) | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount (Tax Exclusive). (Discount given based on Tax Exclusive Gross Total)", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        /// <summary>
        /// Item Total Price. (Tax Exclusive) | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Price. (Tax Exclusive)", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Stock Barcode. If Stock ID and UOM provided, Stock Barcode auto assigned accordingly. If Stock Barcode provided, Stock ID and UOM will be auto assigned accordingly. | NVARCHAR(20)    
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Stock Barcode. If Stock ID and UOM provided, Stock Barcode auto assigned accordingly. If Stock Barcode provided, Stock ID and UOM will be auto assigned accordingly.", IsRequired=false)]
        [DataMember]
        public string StockBarcode { get; set; }
    }
}
