/*
 * Represents the header of a price book: its ID, description, owning company and the Y/N switches
 * for its reach, mapped through OrmLite to the AcStockPriceBookM table. Its AcStockPriceBookMID is
 * the value that AcStockPriceBookD lines and the customer and location assignment rows carry back
 * to it. None of those links is declared as a foreign key, so removing a header does not touch its
 * lines or assignments through this code.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcStockPriceBookM")]
    public class AcStockPriceBookM
    {
        [ApiMember(IsRequired = true, Description = "Price Book ID", DataType = "NVARCHAR(20)")]
		[PrimaryKey]
		[DataMember]
        public string AcStockPriceBookMID{ get; set; }

		[ApiMember(IsRequired = true, Description = "Price Book Description", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcStockPriceBookMDesc{ get; set; }

		[ApiMember(IsRequired = true, Description = "Company ID", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcCompanyID{ get; set; }

        /// <summary>
        /// These flags sit beside the per-customer and per-location assignment rows; this class
        /// only stores them and never checks them against those rows.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Visibile To All Customer Price Input. (Y/N)", DataType = "NVARCHAR(1)")]
        [DataMember]
        public string IsApplyToAllCustomer { get; set; }

        [ApiMember(IsRequired = true, Description = "Apply To All POS Location. (Y/N)", DataType = "NVARCHAR(1)")]
        [DataMember]
        public string IsApplyToAllLocation { get; set; }

        /// <summary>
        /// By its metadata, Y keeps this book out of POS promotions; the flag is only stored here.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Exclude From POS Promotion. (Y/N)", DataType = "NVARCHAR(1)")]
        [DataMember]
        public string IsPriceExclusive { get; set; }

        /// <summary>
        /// The book has its own active flag apart from the one on each assignment row, so an
        /// assignment can read Y while its book reads N.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Is Price Book Active? (Y/N)", DataType = "NVARCHAR(1)")]
        [DataMember]
        public string IsActive { get; set; }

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

		[ApiMember(IsRequired = true, Description = "Edit Date", DataType = "DATETIME")]
		[DataMember]
		public DateTime EditDate{ get; set; }

		/// <summary>
		/// Plain int with no concurrency attribute, so OrmLite does not compare it on update; an
		/// unset value is 0.
		/// </summary>
		[ApiMember(IsRequired = true, Description = "Record Stamp.", DataType = "INT")]
		[DataMember]
		public int Stamp{ get; set; }
    }
}
