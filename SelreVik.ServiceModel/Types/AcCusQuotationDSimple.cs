/*
 * Carries one line item of a quotation as a flat set of properties, mapped by the Alias attribute
 * onto the AcCusQuotationD table and linked to its header through AcCusQuotationMID. The class
 * holds data only, and no property computes or checks another.
 */
namespace SelreVik.ServiceModel.Types {
	using ServiceStack;
	using ServiceStack.DataAnnotations;
	using ServiceStack.Model;
	using System.Runtime.Serialization;
	using System.ComponentModel.DataAnnotations;
	[Alias("AcCusQuotationD")]
	public class AcCusQuotationDSimple {
		[ApiMember(Description = "Quotation Number", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcCusQuotationMID { get; set; }

		[ApiMember(Description = "Item Number. Unique in a document.", DataType = "INT", IsRequired = true)]
		[DataMember]
		public int ItemNo { get; set; }

		[ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcStockID { get; set; }

		[ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcStockUOMID { get; set; }

		/// <summary>
		/// The ApiMember DataType and IsRequired values feed the service metadata only. The
		/// attribute itself does not enforce them on incoming values.
		/// </summary>
		[ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
		[DataMember]
		public decimal ItemUnitPrice { get; set; }

		[ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
		[DataMember]
		public decimal ItemQuantity { get; set; }

		/// <summary>
		/// The stored value is whatever the caller sends. Two four-place factors can give more
		/// places than the documented two, e.g. 1.2345 x 3.0000 = 3.70350000.
		/// </summary>
		[ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemGrossTotal { get; set; }

		[ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscountAmount { get; set; }

		[ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemTotalPrice { get; set; }

		[ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
		[DataMember]
		public string ItemRemark1 { get; set; }

	} // end class
}
