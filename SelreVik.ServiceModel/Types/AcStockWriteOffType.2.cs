/*
 * Lookup row pairing a write-off type id with its description, referenced by AcStockWriteOffTypeID
 * on write-off headers.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// OrmLite maps this class to AcStockWriteOffType, keyed by the string id.
    /// </summary>
    [DataContract]
    public class AcStockWriteOffType
    {
        #region properties
        /// <summary>
        /// Stock Write-Off Type ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Write-Off Type ID", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockWriteOffTypeID { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Description", IsRequired = true)]
        [DataMember]
        public string AcStockWriteOffTypeDesc { get; set; }
        #endregion
    }
}
