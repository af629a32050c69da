/*
 * Holds one line item of a stock issue that came from a fulfillment. It carries the stock, unit of
 * measure, quantity, unit cost and price, their totals, remarks, barcode and audit fields.
 * AcQuavilorOMSV2FulfillmentID and AcStockIssueMID repeat the names of the keys in the fulfillment
 * and issue master classes. The two totals are plain properties, so the code that builds a row
 * must compute them and keep them in step with the unit values and quantity.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public partial class AcQuavilorOMSV2_AcStockIssueD
    {
        /// <summary>
        /// Three members carry [PrimaryKey]: this detail ID, the fulfillment ID and the master ID.
        /// A row needs all three set.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Detail Record ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockIssueDID { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Fulfilment ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcQuavilorOMSV2FulfillmentID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Master Record ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockIssueMID { get; set; }

        /// <summary>
        /// ItemNo is an int line number. ItemDisplaySeq is a separate decimal with two places, so
        /// the display order need not follow the item numbers.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Cost", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitCost { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Not derived here. For example, a unit cost of 2.5000 and a quantity of 3.0000 should
        /// give 7.50. The two-place column is narrower than the four-place inputs, so the product
        /// may need rounding.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Cost Total. [Item Unit Cost] x [ Item Quantity ]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalCost { get; set; }

        /// <summary>
        /// Set the same way from the unit price. A price of 1.2500 times 4.0000 gives 5.00.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 2", IsRequired = true)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// A DateTime that is never assigned stays DateTime.MinValue, since the property cannot be
        /// null.
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Left unassigned, the int is already 0, the value the description asks for.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// Declared as NVARCHAR(20), narrower than the NVARCHAR(40) the adjustment detail gives its
        /// barcode.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Barcode", IsRequired = true)]
        [DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 3", IsRequired = true)]
        [DataMember]
        public string ItemRemark3 { get; set; }
    }

}
