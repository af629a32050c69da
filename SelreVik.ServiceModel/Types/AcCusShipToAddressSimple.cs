/*
 * Offers a reduced view of a customer ship-to address, mapped by Alias onto the same
 * AcCusShipToAddress table as the full class but without the create fields, EditBy and the record
 * stamp. OrmLite reads and writes through this type touch only the columns it declares, and
 * EditDate is the only audit field kept.
 */
namespace SelreVik.ServiceModel.Types {
	using System;
	using ServiceStack;
	using ServiceStack.DataAnnotations;
	using ServiceStack.Model;
	using System.Runtime.Serialization;
	using System.ComponentModel.DataAnnotations;
	[Alias("AcCusShipToAddress")]
	public class AcCusShipToAddressSimple {
		[ApiMember(Description = "Customer Ship To Address ID. Leave it empty on create, a new ID will be generated", DataType = "NVARCHAR(40)", IsRequired = false)]
		[PrimaryKey]
		[DataMember]
		public string AcCusShipToAddressID { get; set; }

		/// <summary>
		/// Unlike the full class, the customer ID is documented as optional here, so a null value
		/// is an expected input for this type.
		/// </summary>
		[ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcCustomerID { get; set; }

		/// <summary>
		/// Because ItemDisplaySeq is a non-nullable decimal, leaving it out yields 0 rather than
		/// the documented default of 1.
		/// </summary>
		[ApiMember(Description = "Item Display Sequence. Must be unique within the same customer. Default 1", IsRequired = true)]
		[DataMember]
		public decimal ItemDisplaySeq { get; set; }

		[ApiMember(Description = "Ship To Address 1", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToAddress1 { get; set; }

		[ApiMember(Description = "Ship To Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToAddress2 { get; set; }

		[ApiMember(Description = "Ship To Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToAddress3 { get; set; }

		[ApiMember(Description = "Ship To Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToAddress4 { get; set; }

		[ApiMember(Description = "Ship To Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToPhone1 { get; set; }

		[ApiMember(Description = "Ship To Phone 2", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToPhone2 { get; set; }

		[ApiMember(Description = "Ship To Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToFax { get; set; }

		[ApiMember(Description = "Ship To Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToContact1 { get; set; }

		[ApiMember(Description = "Ship To Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToContact2 { get; set; }

		[ApiMember(Description = "Ship To Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToAttention { get; set; }

		/// <summary>
		/// EditDate stays nullable, so unset means null. EditBy is not part of this view, so the
		/// editor is not recorded through this type.
		/// </summary>
		[ApiMember(Description = "Edit Date", IsRequired = false)]
		[DataMember]
		public DateTime? EditDate { get; set; }

	} // end class
}
