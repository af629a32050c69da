/*
 * Maps table AcJallaFenItemBalanceLocation for OrmLite. The ApiMember attributes show each
 * column's SQL type and required flag on the metadata pages, and DataMember marks every property
 * for serialization.
 */
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Last stock quantity sent to JallaFen for one item at one balance location (table
    /// AcJallaFenItemBalanceLocation).
    /// </summary>
    [Alias("AcJallaFenItemBalanceLocation")]
    public class AcJallaFenItemBalanceLocation
    {
        /// <summary>
        /// The key column allows 40 characters, twice the 20 allowed for the stock and UOM IDs.
        /// </summary>
        [ApiMember(Description = "JallaFen Product Balance Location", DataType = "NVARCHAR(40)", IsRequired = true), PrimaryKey]
        [DataMember]
        public string AcJallaFenItemBalanceLocationID { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// NUMERIC(18,4) keeps four decimal places and up to 14 integer digits.
        /// </summary>
        [ApiMember(Description = "Last Sync Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal LastSyncQuantityJallaFen { get; set; }
    }
}
