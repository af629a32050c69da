/*
 * Describes one stock balance row: the quantity of one stock item, in one unit of measure,
 * together with the location and company it belongs to. The class only carries data; OrmLite reads
 * its PrimaryKey marks, and ServiceStack's metadata pages read the ApiMember text.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// AcStockID and AcStockUOMID both carry PrimaryKey, while location and company do not.
    /// BalanceQuantity is declared NUMERIC(18,2), so balances are documented to two decimals, for
    /// example 12.50.
    /// </summary>
    public class AcStockBalanceLocation
    {
        /// <summary>
        /// Stock ID [PK]
        /// </summary>
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockID { get; set; }
        /// <summary>
        /// Stock UOM ID [PK]
        /// </summary>
        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Location ID
        /// </summary>
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }
        /// <summary>
        /// Company ID
        /// </summary>
        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }
        /// <summary>
        /// Balance Quantity
        /// </summary>
        [ApiMember(Description = "Balance Quantity", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal BalanceQuantity { get; set; }
    }
}
