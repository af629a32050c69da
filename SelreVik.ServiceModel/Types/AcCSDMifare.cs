/*
 * Records MIFARE card transactions raised by a cash sales line, as rows of their own table. Each
 * row points back to a line through DocumentNo and ItemNo, the same pair that AcCSD joins into its
 * AcCSDID key, and stores the card, the transaction type, and the validity and credit figures for
 * that event. Because the row has its own generated key, one sales line can have any number of
 * card rows. Every member carries [Required], and no member holds logic.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
	[Alias("AcCSDMifare")]
	public partial class AcCSDMifare 
	{
		/// <summary>
		/// Marked AutoIncrement, so the database assigns the value on insert; a newly built object
		/// holds 0.
		/// </summary>
		[PrimaryKey]
		[Required]
		[DataMember]
		[AutoIncrement]
		[ApiMember(Description = "Primary Key", DataType = "BIGINT", IsRequired = true)] 		
		public Int64 AcCSDMifareID { get; set; }
		
		[ApiMember(Description = "Cash Sales Number", DataType = "NVARCHAR(20)", IsRequired = true)] 
		[Required]
		[DataMember]		
		public string DocumentNo { get; set; }

		[ApiMember(Description = "Item Number (Referred to AcCSD.ItemNo)", DataType = "INTEGER", IsRequired = true)] 
		[Required]
		[DataMember]		
		public int ItemNo { get; set; }

		[ApiMember(Description = "Record ID", DataType = "BIGINT", IsRequired = true)] 
		[Required]
		[DataMember]		
		public Int64 RecordID { get; set; }

		/// <summary>
		/// TrxType is free text of up to ten characters. The four values in its description are not
		/// enforced by an enum or check here.
		/// </summary>
		[ApiMember(Description = "Transaction Type. Activate; Redeem; Refund; TopUp", DataType = "NVARCHAR(10)", IsRequired = true)] 
		[Required]
		[DataMember]		
		public string TrxType { get; set; }

		[ApiMember(Description = "MIFARE Card ID", DataType = "NVARCHAR(20)", IsRequired = true)] 
		[Required]
		[DataMember]		
		public string AcMifareCardID { get; set; }

		[ApiMember(Description = "Activate Date", DataType = "DATETIME", IsRequired = true)] 
		[Required]
		[DataMember]		
		public DateTime MifareActivateDate { get; set; }

		[ApiMember(Description = "Activate Number of Days", DataType = "INT", IsRequired = true)] 
		[Required]
		[DataMember]		
		public int MifareActivateNoOfDay { get; set; }

		[ApiMember(Description = "Number of Entrance", DataType = "INT", IsRequired = true)] 
		[Required]
		[DataMember]		
		public int MifareNoOfEntrance { get; set; }

		/// <summary>
		/// The open credit, credit and balance figures are stored as given; nothing here derives
		/// the balance from the other two.
		/// </summary>
		[ApiMember(Description = "Open Credit Amount", DataType = "NUMERIC(18,2)", IsRequired = true)] 
		[Required]
		[DataMember]		
		public Decimal MifareOpenCredit { get; set; }

		[ApiMember(Description = "Credit Amount", DataType = "NUMERIC(18,2)", IsRequired = true)] 
		[Required]
		[DataMember]		
		public Decimal MifareCredit { get; set; }

		[ApiMember(Description = "Credit Balance Amount", DataType = "NUMERIC(18,2)", IsRequired = true)] 
		[Required]
		[DataMember]		
		public Decimal MifareCreditBalance { get; set; }

		[ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)] 
		[Required]
		[DataMember]		
		public string CreateBy { get; set; }

		[ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)] 
		[Required]
		[DataMember]		
		public DateTime CreateDate { get; set; }

		[ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)] 
		[Required]
		[DataMember]		
		public string EditBy { get; set; }

		[ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)] 
		[Required]
		[DataMember]		
		public DateTime EditDate { get; set; }

		[ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)] 
		[Required]
		[DataMember]		
		public int Stamp { get; set; }		
	}
}
