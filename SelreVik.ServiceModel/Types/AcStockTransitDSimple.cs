/*
 * Declares a narrower view of the stock transit detail table: the line's key, header number, item
 * number, stock, unit, quantity and first remark, plus a list of its serial rows. The serial list
 * is the [Reference] side of the foreign keys that AcStockTransitDSerialSimple declares against
 * this type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The table alias matches the full AcStockTransitD class, so both types read the same rows;
    /// the pricing, cost, company and audit columns are simply not mapped here.
    /// </summary>
    [Alias("AcStockTransitD")]
    public class AcStockTransitDSimple
    {
        /// <summary>
        /// A string key with no generation attribute, so a value such as a new GUID string has to
        /// be set before insert.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockTransitDID { get; set; }

        /// <summary>
        ///     Document No. (Header)
        ///     Required
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Transit Document Number", IsRequired = true)]
        [DataMember]
        public string AcStockTransitMID { get; set; }

        /// <summary>
        ///     Item Number
        ///     Required Default 0
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        ///     Stock ID
        ///     Required
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        /// <summary>
        ///     UOM ID
        ///     Required
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        ///     Item Quantity
        ///     Required
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity. Always positive input expected.", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// The only remark column carried here; ItemRemark2 and ItemRemark3 of the full detail type
        /// are left out.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        // Optional for fetching. IGNORE this field for POST/PUT/DELETE
        [ApiMember(DataType = "List", Description = "Stock Transit Serial List.", IsRequired = false)]
        [Reference]
        public List<AcStockTransitDSerialSimple> AcStockTransitDSerial { get; set; }
    }
}
