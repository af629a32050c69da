using System;

using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Catalogue of adjustment reasons. Each row holds a sign both as a character (PlusMinus) and
    /// as a number (AdjustmentFactor). Nothing here keeps the two in step: "+" must go with 1 and
    /// "-" with -1. If they disagree, a quantity of 5 under a "-" type would still be added as +5
    /// by any code that multiplies by the factor.
    /// </summary>
    [DataContract]
    public class AcStockAdjustmentType
    {
        /// <summary>
        /// Primary key, up to 20 characters. Adjustment headers refer to it through
        /// DefaultAcStockAdjustmentTypeID.
        /// </summary>
        [ApiMember(Description = "Stock Adjustment Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockAdjustmentTypeID { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        [ApiMember(Description = "Description", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string AcStockAdjustmentTypeDesc { get; set; }
        /// <summary>
        /// Plus or Minus
        /// </summary>
        [ApiMember(Description = "Adjustment Type (+ or -)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string PlusMinus { get; set; }
        /// <summary>
        /// Adjustment Factor. When [PlusMinus] = +, this will be 1. When it is -, it will be -1
        /// </summary>
        [ApiMember(Description = "Adjustment Factor (1 or -1)", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 AdjustmentFactor { get; set; }
    }


    /// <summary>
    /// Same shape and the same sign rules as AcStockAdjustmentType, but mapped to its own table by
    /// class name. Rows in one table are not visible through the other.
    /// </summary>
    [DataContract]
    public class AcRFIDCyrivelStockAdjustmentType
    {
        /// <summary>
        /// Primary key of this separate type table, up to 20 characters.
        /// </summary>
        [ApiMember(Description = "Stock Adjustment Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcRFIDCyrivelStockAdjustmentTypeID { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        [ApiMember(Description = "Description", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string AcRFIDCyrivelStockAdjustmentTypeDesc { get; set; }
        /// <summary>
        /// Plus or Minus
        /// </summary>
        [ApiMember(Description = "Adjustment Type (+ or -)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string PlusMinus { get; set; }
        /// <summary>
        /// Adjustment Factor. When [PlusMinus] = +, this will be 1. When it is -, it will be -1
        /// </summary>
        [ApiMember(Description = "Adjustment Factor (1 or -1)", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 AdjustmentFactor { get; set; }
    }

    
}
