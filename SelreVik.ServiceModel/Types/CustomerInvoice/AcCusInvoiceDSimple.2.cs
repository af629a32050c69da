using System;
using System.Collections.Generic;

using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
    /// <summary>
    /// AC Customer Invoice Detail Class
    /// </summary>
    [Alias(nameof(AcCusInvoiceD))]  //Alias to Master Table Name
    public class AcCusInvoiceDSimple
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
        /// Item Gross Total. [Item Unit Price] x [Item Quantity]
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]")]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// Item Discount Amount
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Discount Amount")]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Item Total Price. [(Unit Price x Quantity) - Discount Amount]
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", IsRequired = true, Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]")]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }


        /// <summary>
        /// Item Remark 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", IsRequired = true, Description = "Item Remark 1")]
        [DataMember]
        public string ItemRemark1 { get; set; }


        /// <summary>
        /// Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo 
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", IsRequired = true, Description = "Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo")]
        [DataMember]
        public string MatchIsActive { get; set; }

        /// <summary>
        /// Match Document Type. Valid Value: Sales Order; Delivery Order 
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Match Document Type. Valid Value: Sales Order; Delivery Order")]
        [DataMember]
        public string MatchType { get; set; }

        /// <summary>
        /// Match Document Number. 
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "Match Document Number.")]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Match Document Item Number. 
        /// </summary>
        [ApiMember(DataType = "INT", IsRequired = true, Description = "Match Document Item Number. ")]
        [DataMember]
        public int MatchItemNo { get; set; }

        /// <summary>
        /// Customer Invoice Order Serial List. 
        /// </summary>
        [ApiMember(DataType = "List", IsRequired = false, Description = "Customer Invoice Order Serial List.")]
        [Reference]
        public List<AcCusInvoiceDSerialSimple> AcCusInvoiceDSerial { get; set; }

        /// <summary>
        /// E-Invoice Item Classification Code (Read-Only)
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Item Classification Code (Read-Only)")]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        /// <summary>
        /// E-Invoice Item Tax Type Code (Read-Only)
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", IsRequired = false, Description = "E-Invoice Item Tax Type Code (Read-Only)")]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }
    }
}
