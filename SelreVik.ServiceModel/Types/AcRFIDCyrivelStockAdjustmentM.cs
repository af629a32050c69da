/*
 * Defines the header of a stock adjustment document in two shapes over one table: the full stored
 * record and a trimmed record. The trimmed record leaves out the totals, note, cancel flag and
 * import file name. Both use the document number as primary key, and the detail lines and serial
 * rows repeat that value in their own document-number field. The header totals are described as
 * sums of the lines' signed totals, so any change to a line's quantity, unit value or type affects
 * them.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.Model;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Full stored header of a stock adjustment document. Its table name comes from the class name,
    /// and AcRFIDCyrivelStockAdjustmentMSimple aliases onto that same table.
    /// </summary>
    [DataContract]
    public class AcRFIDCyrivelStockAdjustmentM
    {
        [ApiMember(Description = "Stock Adjustment Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentMID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcLocationID { get; set; }

        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// The cost total is the sum of each line's signed cost. Lines of +10.00 and -4.00 give
        /// 6.00, and a document made only of removals has a negative total.
        /// </summary>
        [ApiMember(Description = "Total Cost detail.ItemTotalCostWithAdjustmentFactor", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentTotalCost { get; set; }

        /// <summary>
        /// The price total is summed the same way from each line's signed price, so it can also be
        /// negative.
        /// </summary>
        [ApiMember(Description = "Total Cost detail.ItemTotalPriceWithAdjustmentFactor", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentTotalPrice { get; set; }

        /// <summary>
        /// Kept as a required column even though it is described as obsolete. Each line carries its
        /// own adjustment type, and that type is what sets the line's sign.
        /// </summary>
        [ApiMember(Description = "Stock Adjustment Type ID (Default). Obseleted but required", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String DefaultAcRFIDCyrivelStockAdjustmentTypeID { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark4 { get; set; }

        [ApiMember(Description = "Document Note", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public String DocumentNote { get; set; }

        /// <summary>
        /// A single-character flag that defaults to N according to its description. It is still
        /// marked required, so inserts must supply a value.
        /// </summary>
        [ApiMember(Description = "Is Cancel. Obsoleted. Default N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String IsCancel { get; set; }

        /// <summary>
        /// The import file name is up to 256 characters and optional, so documents entered without
        /// an import leave it empty.
        /// </summary>
        [ApiMember(Description = "Document Import File Name", DataType = "NVARCHAR(256)", IsRequired = false)]
        [DataMember]
        public String DocumentImportFileName { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String EditBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 Stamp { get; set; }
    }

    /// <summary>
    /// Trimmed header aliased to the same table. The class has no DataContract attribute, so every
    /// public property is serialized. Totals are not part of this shape, so a caller cannot set
    /// them through it.
    /// </summary>
    [Alias("AcRFIDCyrivelStockAdjustmentM")]
    public class AcRFIDCyrivelStockAdjustmentMSimple
    {
        [ApiMember(Description = "Stock Adjustment Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentMID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcLocationID { get; set; }

        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Unlike the full header, this view limits the default type to the three values named in
        /// its description. Nothing in the class checks the value, so the check has to happen
        /// wherever the value is read.
        /// </summary>
        [ApiMember(Description = "Stock Adjustment Type ID. Only accept 'NEW', 'AVAILABLE' or 'NOT_AVAILABLE'.", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String DefaultAcRFIDCyrivelStockAdjustmentTypeID { get; set; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark4 { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String EditBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Stamp is documented as always 0 in both header shapes.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 Stamp { get; set; }
    }
}
