/*
 * Assigns a price book to one customer: each row pairs an AcStockPriceBookMID with an AcCustomerID
 * and carries its own Y/N active flag. Rows map through OrmLite to the AcStockPriceBookCustomerAs
 * table, and neither ID is declared as a foreign key here.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcStockPriceBookCustomerAs")]
    public class AcStockPriceBookCustomerAs
    {
        /// <summary>
        /// The key allows 40 characters against 20 for the IDs it links, room for a GUID in its
        /// usual 36-character text form.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Record ID", DataType = "NVARCHAR(40)")]
		[PrimaryKey]
		[DataMember]
        public string AcStockPriceBookCustomerAsID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Price Book ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcStockPriceBookMID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Customer ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcCustomerID{ get; set; }

        /// <summary>
        /// A one-character string; the code accepts any text, so only callers keep it to Y or N.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Is Active? (Y/N)", DataType = "NVARCHAR(1)")]
        [DataMember]
        public string IsActive { get; set; }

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

		/// <summary>
		/// An int left out of a request arrives as 0.
		/// </summary>
		[ApiMember(IsRequired = true, Description = "Record Stamp.", DataType = "INT")]
		[DataMember]
		public int Stamp{ get; set; }
    }
}
