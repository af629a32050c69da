/*
 * Gives a narrow view of stock receive lines: the line key, its document number, item number,
 * stock, unit, quantity and first remark. Through OrmLite's Alias it reads and writes the same
 * AcStockReceiveD table as AcStockReceiveD, leaving out costs, prices, totals, audit fields and
 * stamp.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Inserting through this alias writes only these seven columns, so the table's other columns
    /// take whatever the database gives them.
    /// </summary>
    [Alias("AcStockReceiveD")]
    [DataContract]
    public class AcStockReceiveDSimple
    {
        [ApiMember(IsRequired = true, Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)")]
        [PrimaryKey]
        [DataMember]
        public string AcStockReceiveDID { get; set; }

        [ApiMember(IsRequired = true, Description = "Stock Receive Document Number", DataType = "NVARCHAR(20)")]
        [DataMember]
        public string AcStockReceiveMID { get; set; }

        [ApiMember(IsRequired = true, Description = "Item Number", DataType = "INT")]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(IsRequired = true, Description = "Stock ID", DataType = "NVARCHAR(40)")]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(IsRequired = true, Description = "Stock UOM ID", DataType = "NVARCHAR(20)")]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// A positive value is only asked for in the metadata; a zero or negative decimal passes
        /// through this class unchanged.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Item Quantity. Always positive input expected.", DataType = "NUMERIC(18,4)")]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        [ApiMember(IsRequired = true, Description = "Item Remark 1", DataType = "NVARCHAR(MAX)")]
        [DataMember]
        public string ItemRemark1 { get; set; }
    }
}
