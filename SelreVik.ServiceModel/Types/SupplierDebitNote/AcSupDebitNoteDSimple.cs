/*
 * Gives a narrower view of the same supplier debit note line. Through its Alias, OrmLite reads and
 * writes only the identity, stock, price, quantity, total, first remark, e-invoice code and tax
 * input columns named here. Any other column of that table is neither loaded nor set through this
 * type.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.SupplierDebitNote
{
	/// <summary>
	/// Alias makes OrmLite use AcSupDebitNoteD as the table name instead of the class name, so both
	/// types address the same rows keyed by AcSupDebitNoteDID.
	/// </summary>
	[Alias("AcSupDebitNoteD")]
	public  class AcSupDebitNoteDSimple
	{
		[ApiMember(Description="Record ID. Recommend use GUID", DataType="NVARCHAR(40)", IsRequired=true)]
		[DataMember]
		[PrimaryKey]
		public  string AcSupDebitNoteDID { get; set; }

		[ApiMember(Description="Debit Note Number", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AcSupDebitNoteMID { get; set; }

		[ApiMember(Description="Item Number", DataType="INT", IsRequired=true)]
		[DataMember]
		public  int ItemNo { get; set; }

		[ApiMember(Description="Stock ID", DataType="NVARCHAR(40)", IsRequired=true)]
		[DataMember]
		public  string AcStockID { get; set; }

		[ApiMember(Description="Stock UOM ID", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public  string AcStockUOMID { get; set; }

		[ApiMember(Description="Item Unit Price", DataType="NUMERIC(18,4)",  IsRequired=true)]
		[DataMember]
		public  decimal ItemUnitPrice { get; set; }

		[ApiMember(Description="Item Quantity", DataType="NUMERIC(18,4)", IsRequired=true)]
		[DataMember]
		public  decimal ItemQuantity { get; set; }

		/// <summary>
		/// As in the full type, these totals are stored values, and the caller works out
		/// ItemGrossTotal and ItemTotalPrice from price, quantity and discount.
		/// </summary>
		[ApiMember(Description="Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemGrossTotal { get; set; }

		[ApiMember(Description="Item Discount Amount", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemDiscountAmount { get; set; }

		[ApiMember(Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType="NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public  decimal ItemTotalPrice { get; set; }

		[ApiMember(Description="Item Remark 1", DataType="NVARCHAR(MAX)", IsRequired=true)]
		[DataMember]
		public  string ItemRemark1 { get; set; }

		[ApiMember(Description="E-Invoice Item Classification Code (Read-Only)", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string AcEInvoiceItemClassificationID { get; set; }		// Read-only,

		[ApiMember(Description="E-Invoice Item Tax Type Code (Read-Only)", DataType="NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public  string AcEInvoiceItemTaxTypeID { get; set; }		// Read-only
		/// <summary>
		/// OrmLite maps this property by name to the ItemTaxInput column of the aliased table.
		/// </summary>
		public string ItemTaxInput { get; set; }
	}
}
