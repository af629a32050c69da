/*
 * Reads and writes a stock write-off header without its totals, note and cancel flag. It keeps the
 * key, location, date, type id, reference, remarks, audit fields and Stamp. Because it maps to the
 * same table as AcStockWriteOffM, services can change header details without touching
 * DocumentTotalCost, DocumentTotalPrice, DocumentNote or IsCancel.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias sends OrmLite to AcStockWriteOffM rather than a table named after this class. An
    /// update through this type sets only the columns it declares, so stored totals, note and
    /// cancel flag keep their values. An insert omits those columns and succeeds only if the table
    /// accepts rows without them. AcStockWriteOffMID, as [PrimaryKey], is what update-by-id and
    /// delete-by-id match on. IsRequired on ApiMember is documentation, not a check, so an unset
    /// DocumentDate is saved as DateTime.MinValue.
    /// </summary>
    [Alias("AcStockWriteOffM")]
    [DataContract]
    public class AcStockWriteOffMSimple
    {
        #region properties
        /// <summary>
        /// Stock Write-Of Document Number
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Write-Of Document Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockWriteOffMID { get; set; }
        /// <summary>
        /// Location ID
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }
        /// <summary>
        /// Document Date
        /// </summary>
        [ApiMember(DataType = "DATE", Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Stock Write-Off Type ID.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Write-Off Type ID.", IsRequired = true)]
        [DataMember]
        public string AcStockWriteOffTypeID { get; set; }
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
        /// Create Date
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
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
