/*
 * Four line-item shapes for a purchase order detail row, all mapped by OrmLite onto one table
 * through a shared alias and exposed as ServiceStack data with ApiMember metadata. The base shape
 * carries stock, unit, quantity, price, discount and account fields. The currency shape adds
 * local-currency totals. The GST shape adds a tax code, rate and amount, tax-inclusive and
 * tax-exclusive price pairs, and a barcode. The last shape combines the tax and local-currency
 * fields. The totals that the descriptions define as products and differences are stored values;
 * no class here computes them, and each shape repeats the same base columns.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
	/// <summary>
	/// The alias points OrmLite at the detail table rather than a table named after the class. The
	/// other three classes use the same alias, so each is a narrower or wider view of the same
	/// rows, and property names must match that table's columns.
	/// </summary>
	[Alias("AcSupPurchaseOrderD")]
	public class AcSupPurchaseOrderDSimple
	{
        /// <summary>
        /// Links the line to its order header. It identifies one line together with the item
        /// number, since the item number is only described as unique within a document.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Purchase Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
		public string AcSupPurchaseOrderMID { get; set; }

        /// <summary>
        /// Uniqueness holds per order, not globally, so two orders can both have item 1; code that
        /// matches lines must compare this number and the order ID.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Number. Unique in a document.", DataType = "INT", IsRequired = true)]
        public int ItemNo { get; set; }

        [DataMember]
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcStockID { get; set; }

        /// <summary>
        /// Unit of measure for the stock item; price and quantity are read in this unit, so the
        /// same stock in another unit is a different pricing basis.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Price and quantity are documented with four decimal places, but the totals derived from
        /// them have only two.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        public decimal ItemUnitPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Per the description, this is price times quantity: 12.5 × 4 gives 50.00. With four-place
        /// inputs the product can carry more places than the documented two, so 1.2345 × 3 = 3.7035
        /// has to be reduced to about 3.70 to fit.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// An absolute amount, not a percentage, with the same two-place precision as the gross
        /// total it is subtracted from.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Described as gross total minus discount: 50.00 − 5.00 gives 45.00. The class holds it as
        /// a separate value, so nothing here keeps it in step when price, quantity or discount
        /// change.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// Documented as required even though it is unbounded free text.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        public string ItemRemark1 { get; set; }
        
        /// <summary>
        /// Optional, like the department ID below, so both may arrive null.
        /// </summary>
        [DataMember]
		[ApiMember(Description="Account No Item", DataType="NVARCHAR(20)", IsRequired=false)]
        public string AccountNoItem { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcAccountDepartmentID { get; set; }

        /// <summary>
        /// It has no DataMember or ApiMember, so it does not appear in the API metadata. It has no
        /// Ignore attribute, so OrmLite still maps it as a column of the aliased table.
        /// </summary>
        public string ItemTaxInput { get; set; }
	}

    /// <summary>
    /// Same columns as the base shape plus local-currency amounts, mapped to the same table through
    /// the shared alias.
    /// </summary>
    [Alias("AcSupPurchaseOrderD")]
    public class AcSupPurchaseOrderDSimple_Currency
    {
        [DataMember]
        [ApiMember(Description = "Purchase Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcSupPurchaseOrderMID { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Number. Unique in a document.", DataType = "INT", IsRequired = true)]
        public int ItemNo { get; set; }

        [DataMember]
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcStockID { get; set; }

        [DataMember]
        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcStockUOMID { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        public decimal ItemUnitPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        public decimal ItemQuantity { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemGrossTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemDiscountAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemTotalPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        public string ItemRemark1 { get; set; }

        [DataMember]
        [ApiMember(Description = "Account No Item", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoItem { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcAccountDepartmentID { get; set; }

        /// <summary>
        /// The local-currency fields declare no DataType, so the metadata gives them no SQL type or
        /// precision, unlike the document-currency fields above.
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Gross Total in Local Currency.", IsRequired=true)]
        public decimal ItemLocalGrossTotal { get; set; }

        [DataMember]
        [ApiMember(Description="Item Discount Amount in Local Currency.", IsRequired=true)]
        public decimal ItemLocalDiscountAmount { get; set; }

        [DataMember]
        [ApiMember(Description="Item Total Amount in Local Currency.", IsRequired=true)]
        public decimal ItemLocalTotalPrice { get; set; }

        /// <summary>
        /// This shape has no tax rate or tax code field, yet it carries local with-tax and
        /// without-tax pairs alongside the plain local totals; the split values are held exactly as
        /// given.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }
        /// <summary>
        /// As in the base shape, it has no serialization or metadata attributes but is still a
        /// column for OrmLite.
        /// </summary>
        public string ItemTaxInput { get; set; }
    } 

    /// <summary>
    /// Tax-aware shape that adds the tax code, rate and amount and carries every price both
    /// including and excluding tax. The input price and the inclusive flag show which form the
    /// caller supplied.
    /// </summary>
    [Alias("AcSupPurchaseOrderD")]
	public class AcSupPurchaseOrderDSimple_GST_SGP
	{
		[DataMember]
		[ApiMember(Description="Purchase Order Number", DataType="NVARCHAR(20)", IsRequired=true)]
		public string AcSupPurchaseOrderMID { get; set; }

		[DataMember]
		[ApiMember(Description="Item Number. Unique in a document.", DataType="INT", IsRequired=true)]
		public int ItemNo { get; set; }

		[DataMember]
		[ApiMember(Description="Stock ID", DataType="NVARCHAR(20)", IsRequired=true)]
		public string AcStockID { get; set; }

		[DataMember]
		[ApiMember(Description="Stock UOM ID", DataType="NVARCHAR(20)", IsRequired=true)]
		public string AcStockUOMID { get; set; }

		[DataMember]
		[ApiMember(Description="Item Unit Price", DataType="NUMERIC(18,4)", IsRequired=true)]
		public decimal ItemUnitPrice { get; set; }

		[DataMember]
		[ApiMember(Description="Item Quantity", DataType="NUMERIC(18,4)", IsRequired=true)]
		public decimal ItemQuantity { get; set; }

		[DataMember]
		[ApiMember(Description="Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType="NUMERIC(18,2)", IsRequired=true)]
		public decimal ItemGrossTotal { get; set; }

		[DataMember]
		[ApiMember(Description="Item Discount Amount", DataType="NUMERIC(18,2)", IsRequired=true)]
		public decimal ItemDiscountAmount { get; set; }

		/// <summary>
		/// Optional, while the rate and amount below are required, so a line can carry a rate with
		/// no code.
		/// </summary>
		[DataMember]
        [ApiMember(Description = "Tax Code. SGP GST Tax Codes Only", DataType = "NVARCHAR(20)", IsRequired = false)]
		public string AcTaxID { get; set; }

		/// <summary>
		/// Rate and amount are separate required values; nothing here derives one from the other.
		/// </summary>
		[DataMember]
		[ApiMember(Description="Tax Rate.", DataType="NUMERIC(18,2)", IsRequired=true)]
		public decimal ItemGSTPercent { get; set; }

		/// <summary>
		/// Documented with six decimals, more than the two-place totals, so the tax amount keeps
		/// precision that the rounded totals lose.
		/// </summary>
		[DataMember]
		[ApiMember(Description="Tax Amount", DataType="NUMERIC(18,6)", IsRequired=true)]
		public decimal ItemGSTAmount { get; set; }

		[DataMember]
		[ApiMember(Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount - Tax Amount]", DataType="NUMERIC(18,2)", IsRequired=true)]
		public decimal ItemTotalPrice { get; set; }

		[DataMember]
		[ApiMember(Description="Item Remark 1", DataType="NVARCHAR(MAX)", IsRequired=true)]
		public string ItemRemark1 { get; set; }

		[DataMember]
		[ApiMember(Description="Account No Item", DataType="NVARCHAR(20)", IsRequired=false)]
		public string AccountNoItem { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
		public string AcAccountDepartmentID { get; set; }

        /// <summary>
        /// A one-character Y or N flag held as text, not a boolean, so any other letter is possible
        /// at this level.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Unit Price is GST Inclusive? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        public string ItemIsGSTInclusive { get; set; }

        /// <summary>
        /// The price as the caller entered it. The flag above says whether it is the tax-inclusive
        /// or tax-exclusive figure, and the two unit-price fields below hold both forms.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Unit Price Input (If ItemIsGSTInclusive = Y, provide Unit Price with Tax Inclusive; If ItemIsGSTInclusive = Y, provide Unit Price with Tax Exclusive )", DataType = "NUMERIC(18,4)", IsRequired = true)]
        public decimal ItemUnitPriceInput { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Unit Price (Tax Inclusive)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal ItemUnitPriceWithGST { get; set; }

        /// <summary>
        /// Per the description, the inclusive unit price times quantity: 10.70 × 2 gives 21.40. Six
        /// decimals are documented, so the product keeps the precision of the unit price.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Gross Total (Tax Inclusive), [ItemUnitPriceWithGST] x [Quantity]", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal ItemGrossTotalWithGST { get; set; }

        /// <summary>
        /// The discount is held twice, once against the inclusive gross and once against the
        /// exclusive gross, so each of the two totals subtracts its own discount.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Discount Amount (Tax Inclusive). (Discount given based on Tax Inclusive Gross Total)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Price. (Tax Inclusive)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemTotalPriceWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Unit Price (Tax Exclusive)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        /// <summary>
        /// Exclusive counterpart of the inclusive gross: 10.00 × 2 gives 20.00. The difference from
        /// the inclusive gross, 1.40 in this example, is the tax on the gross before discount.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Gross Total (Tax Exclusive), [ItemUnitPriceWithoutGST] x [Quantity]", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount (Tax Exclusive). (Discount given based on Tax Exclusive Gross Total)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Price. (Tax Exclusive)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Per the description, the barcode and the stock ID plus unit are two ways to name the
        /// same item, each filled from the other. It is optional because either route is enough.
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Barcode. If Stock ID and UOM provided, Stock Barcode auto assigned accordingly. If Stock Barcode provided, Stock ID and UOM will be auto assigned accordingly.", DataType="NVARCHAR(20)", IsRequired=false)]
        public string StockBarcode { get; set; }
        /// <summary>
        /// The same unattributed field as in the other shapes.
        /// </summary>
        public string ItemTaxInput { get; set; }
	}

    /// <summary>
    /// Union of the tax and local-currency shapes on the same table, adding a local tax amount that
    /// the other currency shape lacks.
    /// </summary>
    [Alias("AcSupPurchaseOrderD")]
    public class AcSupPurchaseOrderDSimple_GST_SGP_Currency
    {
        [DataMember]
        [ApiMember(Description = "Purchase Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcSupPurchaseOrderMID { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Number. Unique in a document.", DataType = "INT", IsRequired = true)]
        public int ItemNo { get; set; }

        [DataMember]
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcStockID { get; set; }

        [DataMember]
        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        public string AcStockUOMID { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        public decimal ItemUnitPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        public decimal ItemQuantity { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemGrossTotal { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemDiscountAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Tax Code. SGP GST Tax Codes Only", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcTaxID { get; set; }

        [DataMember]
        [ApiMember(Description = "Tax Rate.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemGSTPercent { get; set; }

        [DataMember]
        [ApiMember(Description = "Tax Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal ItemGSTAmount { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount - Tax Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemTotalPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        public string ItemRemark1 { get; set; }

        [DataMember]
        [ApiMember(Description = "Account No Item", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AccountNoItem { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string AcAccountDepartmentID { get; set; }

        /// <summary>
        /// Unlike the same flag in the tax-only shape, this one has no DataMember or ApiMember. It
        /// is absent from the metadata here, even though the input-price description still refers
        /// to it.
        /// </summary>
        public string ItemIsGSTInclusive { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Unit Price Input (If ItemIsGSTInclusive = Y, provide Unit Price with Tax Inclusive; If ItemIsGSTInclusive = Y, provide Unit Price with Tax Exclusive )", DataType = "NUMERIC(18,4)", IsRequired = true)]
        public decimal ItemUnitPriceInput { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Unit Price (Tax Inclusive)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal ItemUnitPriceWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total (Tax Inclusive), [ItemUnitPriceWithGST] x [Quantity]", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal ItemGrossTotalWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount (Tax Inclusive). (Discount given based on Tax Inclusive Gross Total)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Price. (Tax Inclusive)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemTotalPriceWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Unit Price (Tax Exclusive)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total (Tax Exclusive), [ItemUnitPriceWithoutGST] x [Quantity]", DataType = "NUMERIC(18,6)", IsRequired = true)]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount (Tax Exclusive). (Discount given based on Tax Exclusive Gross Total)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Price. (Tax Exclusive)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Stock Barcode. If Stock ID and UOM provided, Stock Barcode auto assigned accordingly. If Stock Barcode provided, Stock ID and UOM will be auto assigned accordingly.", DataType = "NVARCHAR(20)", IsRequired = false)]
        public string StockBarcode { get; set; }


        [DataMember]
        [ApiMember(Description="Item Gross Total in Local Currency.", IsRequired=true)]
        public decimal ItemLocalGrossTotal { get; set; }

        [DataMember]
        [ApiMember(Description="Item Discount Amount in Local Currency.", IsRequired=true)]
        public decimal ItemLocalDiscountAmount { get; set; }

        /// <summary>
        /// The only local-currency field here with a documented DataType. It has two decimals,
        /// while the document-currency tax amount is documented with six.
        /// </summary>
        [DataMember]
        [ApiMember(Description = "Item Tax Amount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        public decimal ItemLocalGSTAmount { get; set; }

        /// <summary>
        /// Local counterpart of the item total price; the local with-tax and without-tax pairs
        /// below follow it.
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Total Amount in Local Currency.", IsRequired=true)]
        public decimal ItemLocalTotalPrice { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [DataMember]
        [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", IsRequired = true)]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }
        /// <summary>
        /// Unattributed, as in each shape, so it is left out of the metadata but still mapped by
        /// OrmLite.
        /// </summary>
        public string ItemTaxInput { get; set; }
    }
}
