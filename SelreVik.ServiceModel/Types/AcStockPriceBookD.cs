/*
 * Stores one line of a price book: the price at which a company's stock item, in a given unit of
 * measure, is offered under the book named by AcStockPriceBookMID. Rows map through OrmLite to the
 * AcStockPriceBookD table, keyed by their own record ID rather than by book and item.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcStockPriceBookD")]
    public class AcStockPriceBookD
    {
        [ApiMember(IsRequired = true, Description = "Record ID", DataType = "NVARCHAR(40)")]
		[PrimaryKey]
		[DataMember]
        public string AcStockPriceBookDID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Price Book ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcStockPriceBookMID{ get; set; }

		/// <summary>
		/// Required makes OrmLite declare the column NOT NULL; an int cannot be null anyway, so an
		/// item number left out of a request arrives as 0 and is not rejected here.
		/// </summary>
		[ApiMember(IsRequired = true, Description = "Item Number", DataType = "INTEGER")]
		[Required]
		[DataMember]
		public int ItemNo{ get; set; }

		/// <summary>
		/// A decimal rather than an integer, so a line can sit between two others, e.g. 1.50
		/// between 1.00 and 2.00, without renumbering them.
		/// </summary>
		[ApiMember(IsRequired = true, Description = "Item Display Sequence", DataType = "NUMERIC(18,2)")]
		[Required]
		[DataMember]
		public decimal ItemDisplaySeq{ get; set; }

		[ApiMember(IsRequired = true, Description = "Company ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcCompanyID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Stock ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcStockID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Stock UOM ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcStockUOMID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Item Remark 1", DataType = "NVARCHAR(MAX)")]
		[DataMember]
		public string ItemRemark1{ get; set; }

		/// <summary>
		/// A price left out of a request deserializes as 0, which the NOT NULL column accepts, so a
		/// zero price looks the same as a missing one.
		/// </summary>
		[ApiMember(IsRequired = true, Description = "Price Book Price", DataType = "NUMERIC(18,2)")]
		[Required]
		[DataMember]
		public decimal PriceBookPrice{ get; set; }

        /// <summary>
        /// Y/N text saying whether PriceBookPrice already includes tax; this class only stores it
        /// and computes no tax-exclusive amount.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Price Book Is Tax Inclusive? (Y/N)", DataType = "NVARCHAR(1)")]
        [DataMember]
        public string PriceBookIsTaxInclusive { get; set; }

        [ApiMember(IsRequired = true, Description = "Create By", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string CreateBy{ get; set; }

		[ApiMember(IsRequired = true, Description = "Create Date", DataType = "DATETIME")]
		[DataMember]
		public DateTime CreateDate{ get; set; }

		[ApiMember(IsRequired = true, Description = "Edit By", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string EditBy{ get; set; }

		[ApiMember(IsRequired = true, Description = "Edit Date", DataType = "DATETIME")]
		[DataMember]
		public DateTime EditDate{ get; set; }

		[ApiMember(IsRequired = true, Description = "Record Stamp.", DataType = "INT")]
		[DataMember]
		public int Stamp{ get; set; }
    }
}
