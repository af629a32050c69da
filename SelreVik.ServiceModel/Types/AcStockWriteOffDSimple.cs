/*
 * Carries a reduced stock write-off detail line: record id, parent document number, item number,
 * stock and unit-of-measure ids, quantity and first remark. Cost, price, audit and Stamp fields
 * are left out, so only these seven columns are read or written through it.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias points OrmLite at AcStockWriteOffD, the name the full detail class maps to by default,
    /// so both classes address one table. An insert through this class lists only these seven
    /// columns, and a select fills only them.
    /// </summary>
    [Alias("AcStockWriteOffD")]
    [DataContract]
    public class AcStockWriteOffDSimple
    {
        #region properties
        /// <summary>
        /// Record ID. Recommend use GUID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockWriteOffDID { get; set; }
        /// <summary>
        /// Stock Write-Off Document Number
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Write-Off Document Number", IsRequired = true)]
        [DataMember]
        public string AcStockWriteOffMID { get; set; }
        /// <summary>
        /// Item Number
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        /// <summary>
        /// Stock ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }
        /// <summary>
        /// Stock UOM ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Item Quantity
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }
        /// <summary>
        /// Item Remark 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        #endregion
    }
}
