/*
 * Gives a narrow view of a stock adjustment line. It carries the IDs, line number, stock, unit of
 * measure, adjustment type, quantity and first remark, and leaves out the prices, sign, factor,
 * totals and audit fields. Through OrmLite's [Alias] it maps to the same table as
 * AcStockAdjustmentD, and it uses the same key member.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcStockAdjustmentD")]
    [DataContract]
    public partial class AcStockAdjustmentDSimple
    {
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
        /// The quantity is given as a positive number and has no sign member of its own. Its
        /// direction comes from AcStockAdjustmentTypeID, which is resolved into ItemPlusMinus and
        /// ItemAdjustmentFactor on the full detail class.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity. Always positive input expected.", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }
 
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; } 
    }

}
