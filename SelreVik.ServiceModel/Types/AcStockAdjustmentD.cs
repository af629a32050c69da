/*
 * Holds one line of a stock adjustment document, linked to its header by AcStockAdjustmentMID and
 * keyed by its own AcStockAdjustmentDID. Each line has an adjustment type, a sign and a factor,
 * unit values and quantity, and totals both without and with the factor applied. The class
 * computes nothing. The code that fills it must derive the sign, the factor and the four totals
 * from the type, the unit values and the quantity.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public partial class AcStockAdjustmentD
    {
        /// <summary>
        /// The description recommends a GUID. A GUID in its standard 36-character text form fits
        /// the 40-character column.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockAdjustmentDID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Adjustment Document Number", IsRequired = true)]
        [DataMember]
        public string AcStockAdjustmentMID { get; set; }

        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
 
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Adjustment Type ID", IsRequired = true)]
        [DataMember]
        public string AcStockAdjustmentTypeID { get; set; }

        /// <summary>
        /// Optional and kept as a string. Per the description it holds + or -, chosen from the
        /// adjustment type, and should agree with ItemAdjustmentFactor.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "Adjustment Type (+ or -) based on AcStockAdjustmentTypeID", IsRequired = false)]
        [DataMember]
        public string ItemPlusMinus { get; set; }

        /// <summary>
        /// An int that defaults to 0 when unset, which would zero both factored totals. It should
        /// be 1 or -1, matching ItemPlusMinus.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Adjustment Factor (1 or -1) based on AcStockAdjustmentTypeID", IsRequired = false)]
        [DataMember]
        public int ItemAdjustmentFactor { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Cost", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitCost { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Unsigned total. For example, a unit cost of 2.5000 and a quantity of 4.0000 give 10.00,
        /// whatever the direction of the adjustment.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Cost. [(Unit Cost x Quantity)]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalCost { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Price. [(Unit Price x Quantity)]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Item Remark 2. RichText format", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(DataType = "INT", Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// The signed form of ItemTotalCost. With the example above and a factor of -1 it is
        /// -10.00. With a factor of 1 it equals ItemTotalCost.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Cost with Adjustment Factor. [(Unit Cost x Quantity) * ItemAdjustmentFactor]", IsRequired = false)]
        [DataMember]
        public decimal ItemTotalCostWithAdjustmentFactor { get; set; }

        /// <summary>
        /// The signed price total. A unit price of 3.0000 times 4.0000 times a factor of -1 gives
        /// -12.00.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Price with Adjustment Factor. [(Unit Price x Quantity) * ItemAdjustmentFactor]", IsRequired = false)]
        [DataMember]
        public decimal ItemTotalPriceWithAdjustmentFactor { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Barcode", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }
        
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 3", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }
    }

}
