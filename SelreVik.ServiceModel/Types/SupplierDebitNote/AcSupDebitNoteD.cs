/*
 * Describes one line of a supplier debit note as a plain property bag. ServiceStack serializes it
 * through the DataContract/DataMember opt-in, OrmLite maps it to a table keyed by
 * AcSupDebitNoteDID, and the ApiMember attributes describe each field on the service metadata
 * pages. The class holds no logic: every total, tax split and local-currency figure is stored
 * exactly as the caller supplies it. Whoever fills an instance must therefore work out the gross,
 * discount, tax and local amounts together and keep them consistent. AcSupDebitNoteMID carries the
 * debit note number that the line belongs to.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.SupplierDebitNote
{
	/// <summary>
	/// With DataContract on the class, DataContractSerializer and ServiceStack's own serializers
	/// include only members marked DataMember, so a new property added without that attribute would
	/// not be sent or received.
	/// </summary>
	[DataContract]
	public  class AcSupDebitNoteD
	{
		/// <summary>
		/// OrmLite uses this PrimaryKey column to find the row on update and delete by id; it is a
		/// string that nothing here generates, so an unset value stays null.
		/// </summary>
		[ApiMember(Description="Record ID. Recommend use GUID", DataType="NVARCHAR(40)", IsRequired=true)]
		[DataMember]
		[PrimaryKey]
		public  string AcSupDebitNoteDID { get; set; }

		[ApiMember(Description="Debit Note Number", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AcSupDebitNoteMID { get; set; }

		/// <summary>
		/// ItemNo is an int and defaults to 0 when not set; nothing here checks that it is unique
		/// within the debit note.
		/// </summary>
		[ApiMember(Description="Item Number", DataType="INT", IsRequired=true)]
		[DataMember]
		public  int ItemNo { get; set; }

		/// <summary>
		/// Being decimal rather than int, the display sequence can place a line between two others
		/// without renumbering ItemNo, e.g. 1.50 sorts between 1.00 and 2.00.
		/// </summary>
		[ApiMember(Description="Item Display Sequence", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemDisplaySeq { get; set; }

		/// <summary>
		/// Company and location IDs are required strings, but nothing in the class checks that they
		/// are present or refer to existing records.
		/// </summary>
		[ApiMember(Description="Company ID", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AcCompanyID { get; set; }

		[ApiMember(Description="Location ID", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AcLocationID { get; set; }

		[ApiMember(Description="Stock ID", DataType="NVARCHAR(40)", IsRequired=true)]
		[DataMember]
		public  string AcStockID { get; set; }

		[ApiMember(Description="Stock UOM ID", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AcStockUOMID { get; set; }

		/// <summary>
		/// The unit price is declared at four decimal places while the totals are at two, so a
		/// price of 12.3456 times quantity 1 must be rounded to two places before it is stored as
		/// ItemGrossTotal.
		/// </summary>
		[ApiMember(Description="Item Unit Price", DataType="NUMERIC(18,4)",  IsRequired=true)]
		[DataMember]
		public  decimal ItemUnitPrice { get; set; }

		[ApiMember(Description="Item Quantity", DataType="NUMERIC(18,4)", IsRequired=true)]
		[DataMember]
		public  decimal ItemQuantity { get; set; }

		/// <summary>
		/// The gross total is stored, not computed: for ItemUnitPrice 12.5000 and ItemQuantity
		/// 4.0000 the caller must set 50.00 here, and changing either input later leaves this value
		/// stale.
		/// </summary>
		[ApiMember(Description="Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemGrossTotal { get; set; }

		[ApiMember(Description="Item Discount Amount in text format.", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  string ItemDiscountType { get; set; }

		[ApiMember(Description="Item Discount Amount", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  decimal ItemDiscountAmount { get; set; }

		/// <summary>
		/// Continuing that example, a discount of 5.00 gives ItemTotalPrice 45.00; the subtraction
		/// happens outside this class.
		/// </summary>
		[ApiMember(Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemTotalPrice { get; set; }

		/// <summary>
		/// The decimal property defaults to 0 when unset, not the 1 that the description names, so
		/// callers set it explicitly.
		/// </summary>
		[ApiMember(Description="Currency Rate. Default to 1", DataType="NUMERIC(18,6)", IsRequired=true)]
		[DataMember]
		public  decimal ItemCurrencyRate { get; set; }

		/// <summary>
		/// None of the Local fields is derived from ItemCurrencyRate here; whoever builds the line
		/// fills them alongside the foreign-currency amounts.
		/// </summary>
		[ApiMember(Description="Item Gross Total in Local Currency.", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalGrossTotal { get; set; }

		[ApiMember(Description="Item Discount Amount in Local Currency.", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalDiscountAmount { get; set; }

		[ApiMember(Description="Item Total Amount in Local Currency.", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalTotalPrice { get; set; }

		[ApiMember(Description="Item Remark 1", DataType="NVARCHAR(MAX)", IsRequired=true)]
		[DataMember]
		public  string ItemRemark1 { get; set; }

		[ApiMember(Description="Item Remark 2. RichText format", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string ItemRemark2 { get; set; }

		/// <summary>
		/// Y/N flags are plain strings and the class accepts any text, including null, so only
		/// callers keep the Y or N convention.
		/// </summary>
		[ApiMember(Description="Match Is Active. (Y/N). Always set to N", DataType="NVARCHAR(1)", IsRequired=true)]
		[DataMember]
		public  string MatchIsActive { get; set; }

		[ApiMember(Description="Match Document Type. Leave it blank", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string MatchType { get; set; }

		[ApiMember(Description="Match Document Number. Leave it blank", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string MatchDocumentNo { get; set; }

		/// <summary>
		/// An unset int stays 0, so the 1 that the description asks for must be assigned
		/// explicitly.
		/// </summary>
		[ApiMember(Description="Match Document Item Number. Set to 1", DataType="INT", IsRequired=true)]
		[DataMember]
		public  int MatchItemNo { get; set; }

		[ApiMember(Description="Create By", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string CreateBy { get; set; }

		/// <summary>
		/// DateTime is a value type, so an unset CreateDate holds DateTime.MinValue rather than
		/// null.
		/// </summary>
		[ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
		[DataMember]
		public  DateTime CreateDate { get; set; }

		[ApiMember(Description="Edit By", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string EditBy { get; set; }

		[ApiMember(Description="Edit Date", DataType="DATETIME", IsRequired=true)]
		[DataMember]
		public  DateTime EditDate { get; set; }

		/// <summary>
		/// As an int, Stamp already defaults to the 0 that its description asks for.
		/// </summary>
		[ApiMember(Description="Record Stamp. Set to 0", DataType="INT", IsRequired=true)]
		[DataMember]
		public  int Stamp { get; set; }

		[ApiMember(Description="Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string AcTaxID { get; set; }

		[ApiMember(Description="Is Item Price Tax Inclusive? (Y/N)", DataType="NVARCHAR(1)", IsRequired=true)]
		[DataMember]
		public  string ItemIsGSTInclusive { get; set; }

		[ApiMember(Description="Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", DataType="NVARCHAR(1)", IsRequired=true)]
		[DataMember]
		public  string ItemIsCapitalGoods { get; set; }

		/// <summary>
		/// The rate is a percentage number, as the (%) in its description shows, e.g. 6 for six
		/// percent, and 0 where no tax applies.
		/// </summary>
		[ApiMember(Description="Tax Rate (%). Set to 0 if not applicable.", IsRequired=true)]
		[DataMember]
		public  decimal ItemGSTPercent { get; set; }

		[ApiMember(Description="Item Unit Price", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemUnitPriceInput { get; set; }

		[ApiMember(Description="Item Unit Price with Tax Inclusive", DataType="NUMERIC(18,4)", IsRequired=true)]
		[DataMember]
		public  decimal ItemUnitPriceWithGST { get; set; }

		[ApiMember(Description="Item Unit Price without Tax Inclusive", DataType="NUMERIC(18,4)", IsRequired=true)]
		[DataMember]
		public  decimal ItemUnitPriceWithoutGST { get; set; }

		/// <summary>
		/// The with-tax and without-tax pairs below are separate stored values: e.g. at
		/// ItemGSTPercent 6, a without-tax gross of 100.00 goes with a with-tax gross of 106.00 and
		/// an ItemGSTAmount of 6.00, and the caller keeps all three in step.
		/// </summary>
		[ApiMember(Description="Item Gross Total with Tax Inclusive", DataType="NUMERIC(18,4)", IsRequired=true)]
		[DataMember]
		public  decimal ItemGrossTotalWithGST { get; set; }

		[ApiMember(Description="Item Gross Total without Tax Inclusive", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemGrossTotalWithoutGST { get; set; }

		[ApiMember(Description="Item Discount Amount with Tax Inclusive", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemDiscountAmountWithGST { get; set; }

		[ApiMember(Description="Item Discount Amount without Tax Inclusive", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemDiscountAmountWithoutGST { get; set; }

		[ApiMember(Description="Item Total Amount with Tax Inclusive", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemTotalPriceWithGST { get; set; }

		[ApiMember(Description="Item Total Amount without Tax Inclusive", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemTotalPriceWithoutGST { get; set; }

		[ApiMember(Description="Item Tax Amount", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemGSTAmount { get; set; }

		/// <summary>
		/// The local-currency tax and total fields mirror the foreign-currency ones above and, like
		/// them, are supplied by the caller rather than computed here.
		/// </summary>
		[ApiMember(Description="Item Taxable Amount in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalGSTAmount { get; set; }

		[ApiMember(Description="Item Gross Total with Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalGrossTotalWithGST { get; set; }

		[ApiMember(Description="Item Gross Total without Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalGrossTotalWithoutGST { get; set; }

		[ApiMember(Description="Item Discount Amount with Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalDiscountAmountWithGST { get; set; }

		[ApiMember(Description="Item Discount Amount without Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalDiscountAmountWithoutGST { get; set; }

		[ApiMember(Description="Item Total Amount with Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalTotalPriceWithGST { get; set; }

		[ApiMember(Description="Item Total Amount without Tax Inclusive in Local Currency", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemLocalTotalPriceWithoutGST { get; set; }

		/// <summary>
		/// Ledger codes are free text; the examples in the descriptions show the expected shape,
		/// but nothing here validates them against an account list.
		/// </summary>
		[ApiMember(Description="Account Number. Sales Account. Eg: 50030", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AccountNoItem { get; set; }

		[ApiMember(Description="Account Number. Tax Account. Eg: 42380", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AccountNoGST { get; set; }

		[ApiMember(Description="Account Department ID. Eg: COM", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AcAccountDepartmentID { get; set; }

		[ApiMember(Description="Account Job ID. Eg: NA", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AcAccountJobID { get; set; }

		[ApiMember(Description="Tariff ID. Provide it if SST Applicable.", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string AcTariffID { get; set; }

		[ApiMember(Description="Stock Barcode", DataType="NVARCHAR(40)", IsRequired=false)]
		[DataMember]
		public  string StockBarcode { get; set; }

		[ApiMember(Description="Item Remark 3", DataType="NVARCHAR(MAX)", IsRequired=false)]
		[DataMember]
		public  string ItemRemark3 { get; set; }

		/// <summary>
		/// The E-Invoice block holds its own description, price, quantity, tax and discount
		/// figures, separate from the Item fields above, and no code here copies values between the
		/// two sets or reconciles them.
		/// </summary>
		[ApiMember(Description="E-Invoice Item Classification ID", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string AcEInvoiceItemClassificationID { get; set; }

		[ApiMember(Description="E-Invoice Item Description", DataType="NVARCHAR(300)", IsRequired=true)]
		[DataMember]
		public  string EInvoiceItemDescription { get; set; }

		[ApiMember(Description="E-Invoice Item Unit Price", DataType="NUMERIC(18, 6)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemUnitPrice { get; set; }

		[ApiMember(Description="E-Invoice Item Tax Type ID", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AcEInvoiceItemTaxTypeID { get; set; }

		[ApiMember(Description="E-Invoice Item Tax Rate", DataType="NUMERIC(18, 2)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemTaxRate { get; set; }

		[ApiMember(Description="E-Invoice Item Tax Amount", DataType="NUMERIC(18, 2)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemTaxAmount { get; set; }

		[ApiMember(Description="E-Invoice Item Tax Exemption Details", DataType="NVARCHAR(300)", IsRequired=false)]
		[DataMember]
		public  string EInvoiceItemTaxExemptionDetails { get; set; }

		[ApiMember(Description="E-Invoice Item Amount Exempted From Tax", DataType="NUMERIC(18, 2)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemAmountExemptedFromTax { get; set; }

		[ApiMember(Description="E-Invoice Item Sub Total", DataType="NUMERIC(18, 2)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemSubTotal { get; set; }

		[ApiMember(Description="E-Invoice Item Total Excluding Tax", DataType="NUMERIC(18, 2)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemTotalExcludingTax { get; set; }

		[ApiMember(Description="E-Invoice Item Quantity", DataType="NUMERIC(18, 4)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemQuantity { get; set; }

		[ApiMember(Description="E-Invoice Item Measurement", DataType="NVARCHAR(5)", IsRequired=false)]
		[DataMember]
		public  string EInvoiceItemMeasurement { get; set; }

		/// <summary>
		/// The discount and fee charge rate and amount pairs are stored independently, so a change
		/// to one is not reflected in the other.
		/// </summary>
		[ApiMember(Description="E-Invoice Item Discount Rate", DataType="NUMERIC(18, 2)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemDiscountRate { get; set; }

		[ApiMember(Description="E-Invoice Item Discount Amount", DataType="NUMERIC(18, 2)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemDiscountAmount { get; set; }

		[ApiMember(Description="E-Invoice Item Fee Charge Rate", DataType="NUMERIC(18, 2)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemFeeChargeRate { get; set; }

		[ApiMember(Description="E-Invoice Item Fee Charge Amount", DataType="NUMERIC(18, 2)", IsRequired=true)]
		[DataMember]
		public  decimal EInvoiceItemFeeChargeAmount { get; set; }

		[ApiMember(Description="E-Invoice Item Product Tariff Code", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string EInvoiceItemProductTariffCode { get; set; }

		[ApiMember(Description="E-Invoice Item Origin Country ID", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string AcEInvoiceItemOriginCountryID { get; set; }
		/// <summary>
		/// ItemTaxInput has DataMember but no ApiMember, so it is serialized yet shows no
		/// description, data type or required flag in the API metadata.
		/// </summary>
		[DataMember]
		public string ItemTaxInput { get; set; }
	}
}
