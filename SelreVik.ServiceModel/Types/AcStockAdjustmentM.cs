using System;

using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Header record of a stock adjustment document, stored in the table of the same name.
    /// AcStockAdjustmentMSimple maps the same table through its alias, so a column renamed here
    /// must also be renamed there. DocumentTotalCost and DocumentTotalPrice are not computed in
    /// this class. The caller sets them, and the ApiMember text ties them to the detail totals that
    /// already carry each line's adjustment factor. So a minus line lowers the total, and a
    /// document made only of minus lines has a negative total. DefaultAcStockAdjustmentTypeID and
    /// IsCancel are documented as obsolete but still required, so they must still be filled on
    /// insert.
    /// </summary>
    [DataContract]
    public class AcStockAdjustmentM
    {

        /// <summary>
        /// Document number and sole primary key, up to 20 characters. OrmLite uses it to find the
        /// row on update and delete, so it must be unique and must not change once stored.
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
        /// Total Cost
        /// </summary>
        [ApiMember(Description = "Total Cost detail.ItemTotalCostWithAdjustmentFactor", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentTotalCost { get; set; }
        /// <summary>
        /// Total Price
        /// </summary>
        [ApiMember(Description = "Total Cost detail.ItemTotalPriceWithAdjustmentFactor", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentTotalPrice { get; set; }
        /// <summary>
        /// Stock Adjustment Type. This is no longer used, detail items are record based but required for backward compatible.
        /// </summary>
        [ApiMember(Description = "Stock Adjustment Type ID (Default). Obseleted but required", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string DefaultAcStockAdjustmentTypeID { get; set; }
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
        /// Note
        /// </summary>
        [ApiMember(Description = "Document Note", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }
        /// <summary>
        /// Is Cancel – Whether the current document is cancelled
        /// </summary>
        [ApiMember(Description = "Is Cancel. Obsoleted. Default N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]

        public string IsCancel { get; set; }
        /// <summary>
        ///  Uploaded document file name.
        /// </summary>
        [ApiMember(Description = "Document Import File Name", DataType = "NVARCHAR(256)", IsRequired = false)]
        [DataMember]
        public string DocumentImportFileName { get; set; }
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
