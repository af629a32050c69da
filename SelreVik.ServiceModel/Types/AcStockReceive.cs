/*
 * Defines the stock-receive header record in two shapes, plus a lookup of receive types. Each
 * shape is usable both as an OrmLite table row and as a serializable service DTO. AcStockReceiveM
 * carries every column. AcStockReceiveMSimple is aliased to the same table but leaves out the
 * totals, the note and the cancel flag, so reads and writes through it involve only the columns it
 * declares. The ApiMember attributes only document each field's SQL type and requiredness in API
 * metadata, and nothing here checks them.
 */
using ServiceStack;
using System;
using System.Runtime.Serialization;

using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Under [DataContract], only properties marked [DataMember] are serialized, so a new property
    /// added without that attribute would be dropped from service payloads.
    /// </summary>
    [DataContract]
    public class AcStockReceiveM
    {
        /// <summary>
        /// PrimaryKey makes OrmLite use this document number as the key for by-id reads, updates
        /// and deletes.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Receive Document Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockReceiveMID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(DataType = "DATE", Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Both totals are plain stored values with two documented decimals, and nothing in this
        /// type sums them. Whatever writes the header must keep them in step with the document's
        /// lines.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Total Cost detail.ItemTotalCostWithAdjustmentFactor", IsRequired = true)]
        [DataMember]
        public Decimal DocumentTotalCost { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Total Cost detail.ItemTotalPriceWithAdjustmentFactor", IsRequired = true)]
        [DataMember]
        public Decimal DocumentTotalPrice { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Receive Type ID", IsRequired = true)]
        [DataMember]
        public string AcStockReceiveTypeID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Reference Number", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Document Remark", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Document Note", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// This one-character flag is held as a string and no default is set in code, so it starts
        /// as null rather than the documented N until a caller assigns it.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "Is Cancel. Obsoleted. Default N", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// Like every DateTime here, the audit dates default to DateTime.MinValue, which lies below
        /// the range of the documented DATETIME type, so they need explicit values before an
        /// insert.
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
    }

    /// <summary>
    /// Alias points OrmLite at the AcStockReceiveM table, so this class works on the same rows as
    /// AcStockReceiveM. It leaves out DocumentTotalCost, DocumentTotalPrice, DocumentNote and
    /// IsCancel, so an update through it sets only the columns listed below.
    /// </summary>
    [Alias("AcStockReceiveM")]
    [DataContract]
    public class AcStockReceiveMSimple
    {
        /// <summary>
        /// Both header classes key on this column, so it must carry the same document number as the
        /// full row it reads or updates.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Receive Document Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockReceiveMID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(DataType = "DATE", Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Receive Type ID", IsRequired = true)]
        [DataMember]
        public string AcStockReceiveTypeID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Reference Number", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Document Remark", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
    }
    
    /// <summary>
    /// Lookup row for stock receive types, whose key shares its name with the AcStockReceiveTypeID
    /// stored on both header classes.
    /// </summary>
    [DataContract]
    public class AcStockReceiveType
    {
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Receive Type ID", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockReceiveTypeID { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Description", IsRequired = true)]
        [DataMember]
        public string AcStockReceiveTypeDesc { get; set; }
    }

}
