/*
 * Maps a narrower view of the AcCSDSerial table, holding only the keys, stock and serial columns,
 * and serves as the serial list under AcCSDSimple.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcCSDSerial")]
    public class AcCSDSerialSimple
    {
        [PrimaryKey, Required, DataMember, ApiMember(DataType = "NVARCHAR(40)", Description = "Primary Key", IsRequired = true)]
        public string AcCSDSerialID { get; set; }

        /// <summary>
        /// Both DocumentNo and ItemNo carry ForeignKey to AcCSDSimple, whose two key properties
        /// they match, marking each row as belonging to one detail line.
        /// </summary>
        [Required, DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Cash Sales Number", IsRequired = true), ForeignKey(typeof(AcCSDSimple))]
        public string DocumentNo { get; set; }

        [Required, DataMember, ApiMember(DataType = "INTEGER", Description = "Item Number (Referred to AcCSD.ItemNo)", IsRequired = true), ForeignKey(typeof(AcCSDSimple))]
        public int ItemNo { get; set; }

        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Stock ID", IsRequired = true)]
        public string AcStockID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        public string AcStockUOMID { get; set; }
        [DataMember, ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Serial Number", IsRequired = true)]
        public string StockSerialNumber { get; set; }

        /// <summary>
        /// One row per serial number, so the quantity stays 1.
        /// </summary>
        [DataMember, ApiMember(DataType = "INT", Description = "Item Quantity. Always 1.", IsRequired = true)]
        public decimal ItemQuantity { get; set; }
    }
}
