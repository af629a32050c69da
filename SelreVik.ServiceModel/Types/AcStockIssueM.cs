/*
 * Holds the header of a stock issue document: the location, document date, issue type, cost and
 * price totals, reference number, remarks, note, cancel flag and audit fields. AcStockIssueMID is
 * its key and is the value each AcStockIssueD line carries to point back at it, so one header owns
 * many detail rows. The totals are stored figures; nothing here sums them from the lines. Unlike
 * the adjustment header, it carries a single AcStockIssueTypeID for the whole document, since the
 * issue lines have no type field. Its DocumentDate is declared DATETIME rather than DATE, so a
 * time part can be kept.
 */
using System;

using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// When a request leaves a field out, a string property stays null, but CreateDate and EditDate
    /// are DateTime, so they hold DateTime.MinValue instead, and the decimal totals default to 0.
    /// Here the audit fields are documented as optional, while the same fields on AcStockIssueD are
    /// documented as required. IsCancel is a one-character string, and this class does not limit
    /// which character it holds. Stamp is documented as set to 0. The ApiMember entries for
    /// CreateDate and EditDate give no DataType, so the metadata shows no column type for them.
    /// </summary>
    public class AcStockIssueM
    {
        /// <summary>
        /// Master Record Number [PK]
        /// 
        /// </summary>
        [ApiMember(Description = "Master Record ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockIssueMID { get; set; }

        /// <summary>
        /// Location ID
        /// </summary>
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }
        /// <summary>
        /// Document Date
        /// </summary>
        [ApiMember(Description = "Document Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Total Cost
        /// </summary>
        [ApiMember(Description = "Total Cost", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentTotalCost { get; set; }
        /// <summary>
        /// Total Price
        /// </summary>
        [ApiMember(Description = "Total Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentTotalPrice { get; set; }
        /// <summary>
        /// Stock Issue Type
        /// </summary>
        [ApiMember(Description = "Stock Issue Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockIssueTypeID { get; set; }
        /// <summary>
        /// Reference Document Number
        /// </summary>
        [ApiMember(Description = "Reference Document Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }
        /// <summary>
        /// Remark
        /// </summary>
        [ApiMember(Description = "Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }
        /// <summary>
        ///  Extra Remark 1
        /// </summary>
        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }
        /// <summary>
        ///  Extra Remark 2
        /// </summary>
        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }
        /// <summary>
        ///  Extra Remark 3
        /// </summary>
        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }
        /// <summary>
        ///  Extra Remark 4
        /// </summary>
        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }
        /// <summary>
        /// Note
        /// </summary>
        [ApiMember(Description = "Note", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }
        /// <summary>
        /// Cancel Status
        /// </summary>
        [ApiMember(Description = "Cancel Status", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }
        /// <summary>
        /// Create By
        /// </summary>
        [ApiMember(Description = "Create By ", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string CreateBy { get; set; }
        /// <summary>
        /// Create Date
        /// </summary>
        [ApiMember(Description = "Create Date", IsRequired = false)]
        [DataMember]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Edit By
        /// </summary>
        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EditBy { get; set; }
        /// <summary>
        /// Edit Date
        /// </summary>
        [ApiMember(Description = "Edit Date", IsRequired = false)]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// Stamp
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 Stamp { get; set; }
    }
}
