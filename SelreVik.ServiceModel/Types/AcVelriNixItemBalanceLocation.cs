/*
 * Records, for one stock ID and unit of measure, the last quantity synced for VelriNix, keyed by
 * its own string ID, with Alias fixing the OrmLite table name.
 */
using ServiceStack;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcVelriNixItemBalanceLocation")]
    public class AcVelriNixItemBalanceLocation
    {
        [ApiMember(Description = "VelriNix Product Balance Location", DataType = "NVARCHAR(40)", IsRequired = true), PrimaryKey]
        [DataMember]
        public string AcVelriNixItemBalanceLocationID { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// The decimal can hold more than the four decimal places the metadata documents, for
        /// example 10.12345, and no code here rounds it.
        /// </summary>
        [ApiMember(Description = "Last Sync Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal LastSyncQuantityVelriNix { get; set; }

    }
}
