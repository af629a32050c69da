/*
 * Describes one line item of a cash sales document as a ServiceStack data model. The Alias
 * attribute ties the class to a table, and each property is a column that ServiceStack can also
 * serialize and list in its API metadata. The only logic is the AcCSDID getter, which builds a
 * single string key from DocumentNo and ItemNo so that a line keyed by those two values can be
 * handled through one primary key column. Every other member is a plain auto-property. The price,
 * discount, GST and e-invoice figures are stored as given, and nothing here computes them or
 * checks them against each other.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
	[Alias("AcCSD")]
	public partial class AcCSD 
	{
		/// <summary>
		/// Serves as the primary key in place of a two-column key. The value is rebuilt from
		/// DocumentNo and ItemNo on every read, and the property has no setter, so it cannot be
		/// assigned and always follows those two fields. Changing either field after a row is
		/// loaded therefore changes the key the object reports. The declared NVARCHAR(40) covers
		/// the largest case: 20 characters of DocumentNo, the separator, and 11 characters for an
		/// int such as -2147483648, 32 in total.
		/// </summary>
		[PrimaryKey]
		[Required]
		[DataMember]
		[ApiMember(Description = "Workaround Composite Keys with ORMLite", DataType = "NVARCHAR(40)", IsRequired = true)]	
		public string AcCSDID 
		{ 
			// Example: DocumentNo "CS0001" with ItemNo 3 gives "CS0001|3". C# concatenation treats
			// a null DocumentNo as empty, so a line with no document number yields "|3" rather
			// than throwing. The separator keeps apart keys that plain joining would merge: "CS1"
			// with item 23 and "CS12" with item 3 would both be "CS123", but become "CS1|23" and
			// "CS12|3".
			get {return this.DocumentNo + "|" + this.ItemNo.ToString();} 
		}
		
		/// <summary>
		/// Along with ItemNo and the key above, this is one of only three members in the class that
		/// carry [Required].
		/// </summary>
		[ApiMember(Description = "Cash Sales Number", DataType = "NVARCHAR(20)", IsRequired = true)] 
		[Required]
		[DataMember]		
		public string DocumentNo { get; set; }

		/// <summary>
		/// Being an int, an unset ItemNo is 0 rather than null, so two lines of one document
		/// created without a number produce the same key, "DocumentNo|0".
		/// </summary>
		[ApiMember(Description = "Item Number", DataType = "INTEGER", IsRequired = true)] 
		[Required]
		[DataMember]		
		public int ItemNo { get; set; }

		/// <summary>
		/// RecNo is a separate short string that is not part of the key, and nothing in this class
		/// ties it to ItemNo.
		/// </summary>
		[ApiMember(Description = "Item Record Number", DataType = "NVARCHAR(5)", IsRequired = false)]
		[DataMember]
		public string RecNo { get; set; }

		[ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcCompanyID { get; set; }

		[ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcStockID { get; set; }

		[ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcStockUOMID { get; set; }

		[ApiMember(Description = "Stock Barcode", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string StockBarcode { get; set; }

		[ApiMember(Description = "Item Notes", DataType = "NVARCHAR(MAX)", IsRequired = false)]
		[DataMember]
		public string ItemNotes { get; set; }

		/// <summary>
		/// Cost, quantity and price are declared with four decimal places, while the derived
		/// amounts below use two. A C# decimal can hold more digits than either scale, so any
		/// rounding to the declared scale happens outside this class.
		/// </summary>
		[ApiMember(Description = "Item Cost", DataType = "NUMERIC(18,4)", IsRequired = true)]
		[DataMember]
		public decimal ItemCost { get; set; }

		[ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
		[DataMember]
		public decimal ItemQuantity { get; set; }

		[ApiMember(Description = "Item Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
		[DataMember]
		public decimal ItemPrice { get; set; }

		/// <summary>
		/// ItemAmount is stored, not computed. Setting ItemPrice or ItemQuantity does not update
		/// it, so whoever fills the object must apply its formula. Example: price 12.5000 and
		/// quantity 3.0000 give 37.50.
		/// </summary>
		[ApiMember(Description = "Item Amount = Item Price x Item Quantity", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemAmount { get; set; }

		[ApiMember(Description = "Item Discount Amount 1", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscount1Amount { get; set; }

		[ApiMember(Description = "Item Discount Amount 2", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscount2Amount { get; set; }

		[ApiMember(Description = "Item Discount Amount 3", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscount3Amount { get; set; }

		/// <summary>
		/// Each of the three discount slots has an amount and a percent that are set independently;
		/// this class does not derive one from the other.
		/// </summary>
		[ApiMember(Description = "Item Discount Percent 1", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscount1Percent { get; set; }

		[ApiMember(Description = "Item Discount Percent 2", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscount2Percent { get; set; }

		[ApiMember(Description = "Item Discount Percent 3", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscount3Percent { get; set; }

		[ApiMember(Description = "Item Total = (Item Amount x Item Quantity) - Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemTotal { get; set; }

		[ApiMember(Description = "Item Promotion Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemPromotionPrice { get; set; }

		[ApiMember(Description = "Salesman ID", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcSalesmanID { get; set; }

		[ApiMember(Description = "Discount Code", DataType = "NVARCHAR(50)", IsRequired = false)]
		[DataMember]
		public string AcDiscountCode { get; set; }

		[ApiMember(Description = "Discount Reason", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string DiscountReason { get; set; }

		[ApiMember(Description = "Void Reason", DataType = "NVARCHAR(100)", IsRequired = false)]
		[DataMember]
		public string VoidReason { get; set; }

		[ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)] 
		[DataMember]		
		public string CreateBy { get; set; }

		/// <summary>
		/// CreateDate and EditDate are non-nullable DateTime values. A record whose dates were
		/// never assigned therefore carries DateTime.MinValue, which is earlier than a SQL Server
		/// DATETIME column can hold.
		/// </summary>
		[ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)] 
		[DataMember]		
		public DateTime CreateDate { get; set; }

		[ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)] 
		[DataMember]		
		public string EditBy { get; set; }

		[ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)] 
		[DataMember]		
		public DateTime EditDate { get; set; }

		[ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)] 
		[DataMember]		
		public int Stamp { get; set; }		

		/// <summary>
		/// Y/N flags are kept as one-character strings rather than bool. The class accepts any
		/// other value or null, so the Y/N meaning is only a convention of the stored data.
		/// </summary>
		[ApiMember(Description = "Is Trade In (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
		[DataMember]
		public string IsTradeIn { get; set; }

		[ApiMember(Description = "Tax ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcTaxID { get; set; }

		/// <summary>
		/// ItemIsGSTExclusive and ItemIsGSTInclusive, further down, are independent strings.
		/// Nothing here keeps them opposite, so code that reads the GST treatment should rely on
		/// one of them consistently.
		/// </summary>
		[ApiMember(Description = "Is GST Exclusive (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
		[DataMember]
		public string ItemIsGSTExclusive { get; set; }

		[ApiMember(Description = "Item GST Percent", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemGSTPercent { get; set; }

		[ApiMember(Description = "Item Price Input", DataType = "NUMERIC(18,4)", IsRequired = true)]
		[DataMember]
		public decimal ItemPriceInput { get; set; }

		/// <summary>
		/// The with-GST and without-GST price, discount and total figures carry six decimal places.
		/// This lets tax-split values be kept at a finer precision than the two-place currency
		/// amounts.
		/// </summary>
		[ApiMember(Description = "Item Price with GST", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal ItemPriceWithGST { get; set; }

		[ApiMember(Description = "Item Price without GST", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal ItemPriceWithoutGST { get; set; }

		[ApiMember(Description = "Item Discount Type", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string ItemDiscountType { get; set; }

		/// <summary>
		/// This discount amount sits alongside the three numbered discount amounts, and no code
		/// here sums those slots into it.
		/// </summary>
		[ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscountAmount { get; set; }

		[ApiMember(Description = "Item Discount Amount with GST", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscountAmountWithGST { get; set; }

		[ApiMember(Description = "Item Discount Amount without GST", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal ItemDiscountAmountWithoutGST { get; set; }

		[ApiMember(Description = "Item Total Amount with GST", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal ItemTotalWithGST { get; set; }

		[ApiMember(Description = "Item GST Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal ItemGSTAmount { get; set; }

		[ApiMember(Description = "Item GST Amount (Local)", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal ItemLocalGSTAmount { get; set; }

		/// <summary>
		/// Match fields link this line to a line of another document by type, number and item
		/// number. MatchItemNo is an int and so reads 0 when no match is recorded, while MatchType
		/// and MatchDocumentNo may be null.
		/// </summary>
		[ApiMember(Description = "Match Is Active (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
		[DataMember]
		public string MatchIsActive { get; set; }

		[ApiMember(Description = "Match Document Type", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string MatchType { get; set; }

		[ApiMember(Description = "Match Document Number", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string MatchDocumentNo { get; set; }

		[ApiMember(Description = "Match Document Item Number", DataType = "INTEGER", IsRequired = true)]
		[DataMember]
		public int MatchItemNo { get; set; }

		/// <summary>
		/// The display sequence is a decimal rather than an int, so a line can be placed between
		/// two others, for example 1.50 between 1.00 and 2.00, without renumbering them.
		/// </summary>
		[ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal ItemDisplaySeq { get; set; }

		[ApiMember(Description = "Item Is GST Inclusive (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
		[DataMember]
		public string ItemIsGSTInclusive { get; set; }

		[ApiMember(Description = "Item Is Capital Goods (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
		[DataMember]
		public string ItemIsCapitalGoods { get; set; }

		[ApiMember(Description = "Item Total Amount without GST", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal ItemTotalWithoutGST { get; set; }

		[ApiMember(Description = "Account No - Item", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AccountNoItem { get; set; }

		[ApiMember(Description = "Account No - GST", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AccountNoGST { get; set; }

		[ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcAccountDepartmentID { get; set; }

		[ApiMember(Description = "Account Job ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcAccountJobID { get; set; }

		[ApiMember(Description = "Document Channel ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcDocumentChannelID { get; set; }

		[ApiMember(Description = "Salesman 2 ID", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcSalesmanID02 { get; set; }

		[ApiMember(Description = "Salesman 1 Commission Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
		[DataMember]
		public decimal SalesmanCommissionAmount { get; set; }

		[ApiMember(Description = "Salesman 2 Commission Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
		[DataMember]
		public decimal SalesmanCommissionAmount02 { get; set; }

		[ApiMember(Description = "Tarrif ID", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcTariffID { get; set; }

		[ApiMember(Description = "Item Remark 3", DataType = "NVARCHAR(MAX)", IsRequired = false)]
		[DataMember]
		public string ItemRemark3 { get; set; }

		[ApiMember(Description = "AC E-Invoice Item Classification ID", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcEInvoiceItemClassificationID { get; set; }

		/// <summary>
		/// The e-invoice fields repeat line figures such as description, unit price, quantity, tax
		/// and discount in their own columns. This class does not fill them from the item fields.
		/// </summary>
		[ApiMember(Description = "E-Invoice Item Description", DataType = "NVARCHAR(300)", IsRequired = true)]
		[DataMember]
		public string EInvoiceItemDescription { get; set; }

		[ApiMember(Description = "E-Invoice Item Unit Price", DataType = "NUMERIC(18, 6)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemUnitPrice { get; set; }

		[ApiMember(Description = "AC E-Invoice Item Tax Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
		[DataMember]
		public string AcEInvoiceItemTaxTypeID { get; set; }

		[ApiMember(Description = "E-Invoice Item Tax Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemTaxRate { get; set; }

		[ApiMember(Description = "E-Invoice Item Tax Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemTaxAmount { get; set; }

		[ApiMember(Description = "E-Invoice Item Tax Exemption Details", DataType = "NVARCHAR(300)", IsRequired = false)]
		[DataMember]
		public string EInvoiceItemTaxExemptionDetails { get; set; }

		[ApiMember(Description = "E-Invoice Item Amount Exempted From Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemAmountExemptedFromTax { get; set; }

		[ApiMember(Description = "E-Invoice Item Sub Total", DataType = "NUMERIC(18, 2)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemSubTotal { get; set; }

		[ApiMember(Description = "E-Invoice Item Total Excluding Tax", DataType = "NUMERIC(18, 2)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemTotalExcludingTax { get; set; }

		[ApiMember(Description = "E-Invoice Item Quantity", DataType = "NUMERIC(18, 4)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemQuantity { get; set; }

		[ApiMember(Description = "E-Invoice Item Measurement", DataType = "NVARCHAR(5)", IsRequired = false)]
		[DataMember]
		public string EInvoiceItemMeasurement { get; set; }

		[ApiMember(Description = "E-Invoice Item Discount Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemDiscountRate { get; set; }

		[ApiMember(Description = "E-Invoice Item Discount Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemDiscountAmount { get; set; }

		[ApiMember(Description = "E-Invoice Item Fee Charge Rate", DataType = "NUMERIC(18, 2)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemFeeChargeRate { get; set; }

		[ApiMember(Description = "E-Invoice Item Fee Charge Amount", DataType = "NUMERIC(18, 2)", IsRequired = true)]
		[DataMember]
		public decimal EInvoiceItemFeeChargeAmount { get; set; }

		[ApiMember(Description = "E-Invoice Item Product Tariff Code", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string EInvoiceItemProductTariffCode { get; set; }

		[ApiMember(Description = "AC E-Invoice Item Origin Country ID", DataType = "NVARCHAR(20)", IsRequired = false)]
		[DataMember]
		public string AcEInvoiceItemOriginCountryID { get; set; }		
	}
}
