/*
 * Describes a stock issue document header as one flat record that ServiceStack sends over the API
 * and that OrmLite reads and writes as a table row. The ApiMember attributes only feed the service
 * metadata, so their DataType text documents the intended column but does not set it. Each
 * property's CLR type is what the serializers and OrmLite actually use.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Alias points OrmLite at the AcStockIssueM table, so this class reads and writes that table's
    /// rows under another class name, touching only the columns listed here.
    /// </summary>
    [Alias("AcStockIssueM")]
    public class AcStockIssueMSimple
    {
        /// <summary>
        /// As the primary key, inserting a second record with the same document number fails in the
        /// database instead of adding a row.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Stock Issue Document Number", DataType = "NVARCHAR(20)")]
		[PrimaryKey]
		[DataMember]
        public string AcStockIssueMID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Location ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcLocationID{ get; set; }

		/// <summary>
		/// DateTime is not nullable, so a request that leaves this date out deserializes to
		/// DateTime.MinValue rather than null; the same holds for CreateDate and EditDate.
		/// </summary>
		[ApiMember(IsRequired = true, Description = "Document Date", DataType = "DATE")]
		[DataMember]
		public DateTime DocumentDate{ get; set; }

		[ApiMember(IsRequired = true, Description = "Stock Issue Type ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcStockIssueTypeID{ get; set; }

		[ApiMember(IsRequired = false, Description = "Reference Number", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string RefDocumentNo{ get; set; }

		[ApiMember(IsRequired = false, Description = "Document Remark", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string DocumentRemark{ get; set; }

		[ApiMember(IsRequired = false, Description = "Extra Remark 1", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ExtraRemark1{ get; set; }

		[ApiMember(IsRequired = false, Description = "Extra Remark 2", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ExtraRemark2{ get; set; }

		[ApiMember(IsRequired = false, Description = "Extra Remark 3", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ExtraRemark3{ get; set; }

		[ApiMember(IsRequired = false, Description = "Extra Remark 4", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ExtraRemark4{ get; set; }

		[ApiMember(IsRequired = true, Description = "Create By", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string CreateBy{ get; set; }

		[ApiMember(IsRequired = true, Description = "Create Date", DataType = "DATETIME")]
		[DataMember]
		public DateTime CreateDate{ get; set; }

		[ApiMember(IsRequired = true, Description = "Edit By", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string EditBy{ get; set; }

		[ApiMember(IsRequired = true, Description = "Create Date", DataType = "DATETIME")]
		[DataMember]
		public DateTime EditDate{ get; set; }

		[ApiMember(IsRequired = true, Description = "Record Stamp. Always 0", DataType = "INT")]
		[DataMember]
		public int Stamp{ get; set; }
    }
}
