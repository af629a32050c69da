/*
 * Holds one line of a stock issue document: which stock item and unit were issued, how many, at
 * what unit cost and price, the resulting line totals, and remarks and audit fields. Each line
 * names its header through AcStockIssueMID, which has the same name and width as the key of
 * AcStockIssueM, so many lines hang off one header. Lines are numbered by ItemNo and placed for
 * display by ItemDisplaySeq. AcStockIssueDSimple maps onto the same table under an alias and
 * exposes only the ID, header, item number, stock, unit, quantity and first remark, so callers can
 * send a line without costs, prices or audit values.
 */
using System;

using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{


    /// <summary>
    /// The line totals follow the rule in their descriptions, total = unit value × quantity, but
    /// nothing in this class computes or checks it, so code that fills the object must set them to
    /// match. Unit values and quantity are declared NUMERIC(18,4) while totals are NUMERIC(18,2),
    /// so a product can need rounding: a unit cost of 1.2345 × a quantity of 3 gives 3.7035, which
    /// fits the total only as 3.70. AcStockIssueDID and AcStockIssueMID both carry PrimaryKey. The
    /// audit dates and amounts are value types, so an unset one holds DateTime.MinValue or 0 rather
    /// than null, and Stamp is documented as set to 0.
    /// </summary>
    public class AcStockIssueD
    {
        /// <summary>
        /// Detail Number [PK]
        /// </summary>
        [ApiMember(Description = "Detail Record ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockIssueDID { get; set; }
        /// <summary>
        /// Stock Issue Document Number
        /// </summary>
        [ApiMember(Description = "Master Record ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockIssueMID { get; set; }
        /// <summary>
        /// Item Number
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 ItemNo { get; set; }
        /// <summary>
        /// Item Display Sequence
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }
        /// <summary>
        /// Company ID
        /// </summary>
        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }
        /// <summary>
        /// Stock ID
        /// </summary>
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }
        /// <summary>
        /// Stock UOM ID
        /// </summary>
        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Item Unit Cost
        /// </summary>
        [ApiMember(Description = "Item Unit Cost", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitCost { get; set; }
        /// <summary>
        /// Item Unit Price
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }
        /// <summary>
        /// Item Quantity
        /// </summary>
        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }
        /// <summary>
        /// Item Cost Total
        /// </summary>
        [ApiMember(Description = "Item Cost Total. [Item Unit Cost] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalCost { get; set; }
        /// <summary>
        /// Item Price Total
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }
        /// <summary>
        /// Item Remark 1
        /// </summary>
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// Item Remark 2
        /// </summary>
        [ApiMember(Description = "Item Remark 2", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark2 { get; set; }
        /// <summary>
        /// Create By
        /// </summary>
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }
        /// <summary>
        /// Create Date
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Edit By
        /// </summary>
        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }
        /// <summary>
        /// Edit Date
        /// </summary>
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// Record Stamp
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 Stamp { get; set; }

        /// <summary>
        /// Stock Barcode
        /// </summary>
        [ApiMember(Description = "Stock Barcode", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string StockBarcode { get; set; }


        /// <summary>
        /// Item Remark 3
        /// </summary>
        [ApiMember(Description = "Item Remark 3", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark3 { get; set; }
    }
}
