/*
 * Represents one ship-to address of a customer in full, including the audit fields for who created
 * and last edited it and a record stamp. DataContract on the class means serializers that honour
 * it include only properties marked DataMember, which here covers every property.
 * AcCusShipToAddressSimple maps to the same table with a smaller set of these fields.
 */
namespace SelreVik.ServiceModel.Types {
	using System;
	using ServiceStack;
	using ServiceStack.DataAnnotations;
	using ServiceStack.Model;
	using System.Runtime.Serialization;
	using System.ComponentModel.DataAnnotations;
	[DataContract]
	public class AcCusShipToAddress {
		[ApiMember(Description = "Customer Ship To Address ID. Leave it empty on create, a new ID will be generated", DataType = "NVARCHAR(40)", IsRequired = false)]
		[PrimaryKey]
		[DataMember]
		public string AcCusShipToAddressID { get; set; }

		[ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcCustomerID { get; set; }

		/// <summary>
		/// Uniqueness per customer is not enforced by this class. The decimal type allows values
		/// such as 1.5, which falls between entries 1 and 2 in display order.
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
		/// CreateBy and EditBy are plain strings and are null when unset.
		/// </summary>
		[ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string CreateBy { get; set; }

		/// <summary>
		/// The audit dates are nullable, so a record can exist without them instead of holding
		/// DateTime.MinValue.
		/// </summary>
		[ApiMember(Description = "Create Date & Time", IsRequired = false)]
		[DataMember]
		public DateTime? CreateDate { get; set; }

		[ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string EditBy { get; set; }

		[ApiMember(Description = "Edit Date", IsRequired = false)]
		[DataMember]
		public DateTime? EditDate { get; set; }

		/// <summary>
		/// Stamp is a non-nullable int, so a request that leaves it out carries 0, the documented
		/// default.
		/// </summary>
		[ApiMember(Description = "Record Stamp. Default 0", IsRequired = false)]
		[DataMember]
		public int Stamp { get; set; }

	} // end class
}
