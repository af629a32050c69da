/*
 * Maps a reduced view of the AcCusInvoiceDSerial table, carrying only the owning invoice line,
 * stock, unit, serial number and quantity. Its two key columns are declared as foreign keys to
 * AcCusInvoiceDSimple, which lets OrmLite relate each serial row to its simple invoice detail row.
 */
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcCusInvoiceDSerial")]
    public class AcCusInvoiceDSerialSimple
    {
        /// <summary>
        /// This property and ItemNo are both Required and declared ForeignKey; together they locate
        /// the invoice line.
        /// </summary>
        [ApiMember(Description = "Customer Invoice Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Required]
        [ForeignKey(typeof(AcCusInvoiceDSimple))]
        [DataMember]
        public string AcCusInvoiceMID { get; set; }

        [ApiMember(Description = "Item Number (Referred to AcCusInvoiceD.ItemNo)", DataType = "INTEGER", IsRequired = false)]
        [Required]
        [ForeignKey(typeof(AcCusInvoiceDSimple))]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// This is the only member whose ApiMember entry says required.
        /// </summary>
        [ApiMember(Description = "Stock Serial Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string StockSerialNumber { get; set; }

        /// <summary>
        /// Holds 1 per row, as each row carries one serial number.
        /// </summary>
        [ApiMember(Description = "Item Quantity. Always 1.", DataType = "INT", IsRequired = false)]
        [DataMember]

        public decimal ItemQuantity { get; set; }
    }
}
