using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Sales Order Details | AC_cus_SalesOrder
    /// </summary>
    [Alias("AcCusSalesOrderD")]
    public class AcCusSalesOrderDSimple_Currency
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
        /// Item Unit Price | NUMERIC(18,4) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Unit Price", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        /// <summary>
        /// Item Quantity | NUMERIC(18,4) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Quantity", IsRequired=true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Item Gross Total. [Item Unit Price] x [ Item Quantity ] | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// Item Discount Amount | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Item Total Price. [(Unit Price x Quantity) - Discount Amount] | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired=true)]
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
        /// Item Gross Total in Local Currency. | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(Description="Item Gross Total in Local Currency.", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        /// <summary>
        /// Item Discount Amount in Local Currency. | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(Description="Item Discount Amount in Local Currency.", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        /// <summary>
        /// Item Total Amount in Local Currency. | NUMERIC(18,2) | NOT NULL   
        /// </summary>
        [ApiMember(Description="Item Total Amount in Local Currency.", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        /// <summary>
        /// Item Gross Total with Tax Inclusive in Local Currency | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(Description="Item Gross Total with Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        /// <summary>
        /// Item Gross Total without Tax Inclusive in Local Currency | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(Description="Item Gross Total without Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// Item Discount Amount with Tax Inclusive in Local Currency | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(Description="Item Discount Amount with Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        /// <summary>
        /// Item Discount Amount without Tax Inclusive in Local Currency | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(Description="Item Discount Amount without Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        /// <summary>
        /// Item Total Amount with Tax Inclusive in Local Currency | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(Description="Item Total Amount with Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        /// <summary>
        /// Item Total Amount without Tax Inclusive in Local Currency | NUMERIC(18,6) | NOT NULL   
        /// </summary>
        [ApiMember(Description="Item Total Amount without Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }
    }
}
