using System;
using ServiceStack.DataAnnotations;
using ServiceStack;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    // Change the class you want to be return from the API
    // One reason:
    //     When update certain values from your database after an insert/update api call, you can use this class to determine what information / values you want to return
    [Alias("AcStockAdjustmentM")] //Specify Class is a database table
    public class AcStockAdjustmentMSimple
    {
        /// <summary>
        /// Document Number
        /// </summary>
        [ApiMember(Description = "Stock Adjustment Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockAdjustmentMID { get; set; }

        /// <summary>
        /// Location ID
        /// </summary>
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }
        /// <summary>
        /// Document Date
        /// </summary>
        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }
        /// <summary>
        /// Reference Number
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }
        /// <summary>
        /// Remark
        /// </summary>
        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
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
        /// Create By
        /// </summary>
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }
        /// <summary>
        /// Create Date
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Edit By
        /// </summary>
        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }
        /// <summary>
        /// Edit Date
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// Record Stamp. Always 0
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 Stamp { get; set; }

    }
}
