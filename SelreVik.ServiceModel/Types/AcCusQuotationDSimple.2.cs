using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Quotation Details | AC_cus_Quotation
    /// </summary>
    [Alias("AcCusQuotationD")]
    public class AcCusQuotationDSimple
    {
        /// <summary>
        /// Quotation Number | NVARCHAR(20) | NOT NULL   
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Quotation Number", IsRequired=true)]
        [DataMember]
        public string AcCusQuotationMID { get; set; }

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
    }
}
