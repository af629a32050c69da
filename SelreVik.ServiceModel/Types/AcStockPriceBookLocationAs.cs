/*
 * Assigns a price book to one location: each row pairs an AcStockPriceBookMID with an AcLocationID
 * and carries its own Y/N active flag. Rows map through OrmLite to the AcStockPriceBookLocationAs
 * table, mirroring the customer assignment rows field for field apart from the linked ID.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcStockPriceBookLocationAs")]
    public class AcStockPriceBookLocationAs
    {
        /// <summary>
        /// Holds 40 characters, enough for a GUID in its 36-character text form, while each linked
        /// ID allows 20.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Record ID", DataType = "NVARCHAR(40)")]
		[PrimaryKey]
		[DataMember]
        public string AcStockPriceBookLocationAsID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Price Book ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcStockPriceBookMID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Location ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcLocationID{ get; set; }

        /// <summary>
        /// Any string is accepted here; keeping it to Y or N is left to callers.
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

		/// <summary>
		/// If unset, this holds DateTime.MinValue, not null.
		/// </summary>
		[ApiMember(IsRequired = true, Description = "Edit Date", DataType = "DATETIME")]
		[DataMember]
		public DateTime EditDate{ get; set; }

		[ApiMember(IsRequired = true, Description = "Record Stamp.", DataType = "INT")]
		[DataMember]
		public int Stamp{ get; set; }
    }
}
