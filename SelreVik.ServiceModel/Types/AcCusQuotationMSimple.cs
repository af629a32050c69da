/*
 * Holds the header of a quotation (customer, salesman, location, dates, amounts, free-text terms
 * and a ship-to block), mapped by the Alias attribute onto the AcCusQuotationM table. Its
 * AcCusQuotationMID matches the field of the same name on AcCusQuotationDSimple, which is how line
 * items are tied to their header. Every property is a plain get/set with no logic, so all totals
 * and defaults come from whatever code fills the object.
 */
namespace SelreVik.ServiceModel.Types {
	using System;
	using ServiceStack;
	using ServiceStack.DataAnnotations;
	using ServiceStack.Model;
	using System.Runtime.Serialization;
	/// <summary>
	/// Alias makes OrmLite read and write the AcCusQuotationM table under this class name, so
	/// renaming the class leaves the table mapping intact, while renaming a property changes the
	/// column it maps to.
	/// </summary>
	[Alias("AcCusQuotationM")]
	public class AcCusQuotationMSimple {
		[ApiMember(Description = "Quotation Number", DataType = "NVARCHAR(20)", IsRequired = true)]
		[PrimaryKey]
		[DataMember]
		public string AcCusQuotationMID { get; set; }

		[ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcCustomerID { get; set; }

		/// <summary>
		/// Being a string, this is null or empty when left out. The fallback named in the
		/// description is not carried out in this class.
		/// </summary>
		[ApiMember(Description = "Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcSalesmanID { get; set; }

		[ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcLocationID { get; set; }

		/// <summary>
		/// DocumentDate and DeliveryDate are non-nullable, so a missing value arrives as
		/// DateTime.MinValue rather than null, and an omitted date cannot be told apart from that
		/// value.
		/// </summary>
		[ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
		[DataMember]
		public DateTime DocumentDate { get; set; }

		[ApiMember(Description = "Expected Delivery Date", DataType = "DATE", IsRequired = true)]
		[DataMember]
		public DateTime DeliveryDate { get; set; }

		/// <summary>
		/// The net, adjustment and final amounts are three separate properties. Nothing here keeps
		/// the final amount in step with the other two, so code that changes one must set the
		/// others as well.
		/// </summary>
		[ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentNetAmount { get; set; }

		[ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentCentBalance { get; set; }

		[ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal DocumentFinalAmount { get; set; }

		[ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired = false)]
		[DataMember]
		public string RefDocumentNo { get; set; }

		[ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string DocumentRemark { get; set; }

		[ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ExtraRemark1 { get; set; }

		[ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ExtraRemark2 { get; set; }

		[ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ExtraRemark3 { get; set; }

		[ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ExtraRemark4 { get; set; }

		[ApiMember(Description = "Quotation Delivery Term", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string DocumentValidityTerm { get; set; }

		[ApiMember(Description = "Quotation Delivery Term", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string DocumentDeliveryTerm { get; set; }

		[ApiMember(Description = "Your Reference", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string DocumentYourReference { get; set; }

		[ApiMember(Description = "Quotation CC", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string DocumentCC { get; set; }

		[ApiMember(Description = "Quotation Payment Term", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string DocumentPaymentTerm { get; set; }

		[ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToRemark { get; set; }

		/// <summary>
		/// ShipToShipVia is the only ship-to field documented at twenty characters, like the ID
		/// fields. The other ship-to texts are documented at 100 characters or, for Address 1,
		/// without limit.
		/// </summary>
		[ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string ShipToShipVia { get; set; }

		[ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
		[DataMember]
		public string ShipToAddress1 { get; set; }

		[ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToAddress2 { get; set; }

		[ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToAddress3 { get; set; }

		[ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToAddress4 { get; set; }

		/// <summary>
		/// These ship-to fields are values held on the quotation itself rather than a link to an
		/// AcCusShipToAddress record, since no ID of such a record is kept here.
		/// </summary>
		[ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToPhone1 { get; set; }

		[ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToPhone2 { get; set; }

		[ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToFax { get; set; }

		[ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToContact1 { get; set; }

		[ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToContact2 { get; set; }

		[ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string ShipToAttention { get; set; }


	} // end class
}
