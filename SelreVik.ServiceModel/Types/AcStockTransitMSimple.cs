/*
 * Describes a stock transit header as a flat set of get/set properties for ServiceStack, with no
 * logic of its own. OrmLite reads and writes it under the name given by its Alias, and the
 * ApiMember attributes feed the service's API metadata. The string document number is the primary
 * key. Three location strings hold the from, to and transit locations, and audit fields and Stamp
 * are carried alongside them.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias makes OrmLite map this class to Acvw_AcStockTransitM instead of a table named after
    /// the class, so queries go against that name and renaming the class leaves the mapping
    /// unchanged. The ApiMember DataType and IsRequired values are documentation metadata only:
    /// they neither size columns nor reject missing values. A DocumentDate, CreateDate or EditDate
    /// left unset stays DateTime.MinValue, and Stamp stays 0 unless assigned. IsOutstanding is a
    /// string, not a bool, so callers must agree on the text values it holds.
    /// </summary>
    [Alias("Acvw_AcStockTransitM")]
    public class AcStockTransitMSimple
    {
        #region properties
        /// <summary>
        /// Stock Adjustment Document Number
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Adjustment Document Number", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockTransitMID { get; set; }

        /// <summary>
        /// Document Date
        /// </summary>
        [ApiMember(DataType = "DATE", Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Location ID From
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID From", IsRequired = true)]
        [DataMember]
        public string AcLocationIDFrom { get; set; }
        
        /// <summary>
        /// Location ID To
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID To", IsRequired = true)]
        [DataMember]
        public string AcLocationIDTo { get; set; }

        /// <summary>
        /// Location ID Transit
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID Transit", IsRequired = true)]
        [DataMember]
        public string AcLocationIDTransit { get; set; }

        /// <summary>
        /// IsOutstanding
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "IsOutstanding", IsRequired = true)]
        public string IsOutstanding { get; set; }

        /// <summary>
        /// Reference Number
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Reference Number", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        /// <summary>
        /// Document Remark
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Document Remark", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// Extra Remark 1
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        /// <summary>
        /// Extra Remark 2
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        /// <summary>
        /// Extra Remark 3
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        /// <summary>
        /// Extra Remark 4
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// Create By
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }
        
        /// <summary>
        /// Create Date
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }
        
        /// <summary>
        /// Edit By
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }
        
        /// <summary>
        /// Edit Date
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
        
        /// <summary>
        /// Record Stamp. Always 0
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
        #endregion
    }
}
