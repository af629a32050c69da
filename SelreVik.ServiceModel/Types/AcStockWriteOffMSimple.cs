/*
 * Defines a flat data contract for a stock write-off document header, covering its key, location,
 * date, write-off type, reference, remarks and audit fields. The Alias attribute points the class
 * at the AcStockWriteOffM table, while DataContract and DataMember choose which properties
 * serialize. The ApiMember attributes only feed API metadata: IsRequired and DataType are not
 * enforced by anything in this class.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
    #region AcStockWriteOffM
    /// <summary>
    /// Alias makes OrmLite map this class to the AcStockWriteOffM table, so the class name can
    /// differ from the table name. With DataContract, DataContractSerializer writes only members
    /// marked DataMember; here that is every property.
    /// </summary>
    [DataContract]
    [Alias("AcStockWriteOffM")]
    public class AcStockWriteOffMSimple
    {
        /// <summary>
        /// PrimaryKey makes this the OrmLite key, so it identifies one write-off document. The
        /// NVARCHAR(20) width is only documented here; a longer string is not rejected by this
        /// class.
        /// </summary>
        [ApiMember(Description = "Stock Write-Of Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockWriteOffMID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate is a non-nullable DateTime. If a payload leaves it out, it reads as
        /// DateTime.MinValue rather than null, and IsRequired does nothing to stop that.
        /// </summary>
        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// This property has the same name and NVARCHAR(20) width as the primary key of
        /// AcStockWriteOffType, which holds the matching description.
        /// </summary>
        [ApiMember(Description = "Stock Write-Off Type ID.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockWriteOffTypeID { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// CreateBy, CreateDate, EditBy and EditDate are plain settable audit fields; nothing in
        /// this class fills them in.
        /// </summary>
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

    }
    #endregion
}
