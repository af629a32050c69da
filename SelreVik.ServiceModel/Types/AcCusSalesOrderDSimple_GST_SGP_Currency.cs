/*
 * Describes one sales order line for both storage and the API. The Alias attribute maps the class
 * to the AcCusSalesOrderD table, so OrmLite reads and writes it there. Each property's ApiMember
 * feeds its description, SQL type and required flag into the service metadata. The class has no
 * logic. Amounts come in parallel sets: tax-exclusive, tax-inclusive, and the same again in local
 * currency. Whatever fills them must keep each set consistent with the formulas in the
 * descriptions.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;


namespace SelreVik.ServiceModel.Types
{
	[Alias("AcCusSalesOrderD")]
	public class AcCusSalesOrderDSimple_GST_SGP_Currency
    {
        [ApiMember(Description = "Sales Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCusSalesOrderMID { get; set; }

        /// <summary>
        /// ItemNo has no key or index attribute here, so the uniqueness within a document that its
        /// description asks for is not checked by this class.
        /// </summary>
        [ApiMember(Description = "Item Number. Unique in a document.", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Item Unit Price (Tax Exclusive Price)", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Per its description, a unit price of 12.5000 times quantity 4 gives a gross of 50.00.
        /// NUMERIC(18,2) is metadata only, so rounding from the four-place price to two places is
        /// left to whoever sets the value.
        /// </summary>
        [ApiMember(Description = "Item Gross Total (Tax Exlusive). [Item Unit Price] x [Item Quantity]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount (Discount given based on Tax Exclusive Gross Total)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// AcTaxID is the only tax field marked not required. Nothing here limits it to the SGP
        /// codes its description names.
        /// </summary>
        [ApiMember(Description = "Tax Code. SGP GST Tax Codes Only", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// ItemGSTPercent is a non-nullable decimal, so a line with no AcTaxID still carries a
        /// rate, 0 unless set.
        /// </summary>
        [ApiMember(Description = "Tax Rate.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        [ApiMember(Description = "Tax Amount", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount - Tax Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }
        
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Account No Item", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// A one-character string expected to be Y or N. Nothing here checks it, so any other
        /// value, or null, is held as given.
        /// </summary>
        [ApiMember(Description = "Item Unit Price is GST Inclusive? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        /// <summary>
        /// The price as entered. ItemUnitPriceWithGST and ItemUnitPriceWithoutGST hold both forms,
        /// and ItemIsGSTInclusive decides which of them matches this input.
        /// </summary>
        [ApiMember(Description = "Item Unit Price Input (If ItemIsGSTInclusive = Y, provide Unit Price with Tax Inclusive; If ItemIsGSTInclusive = Y, provide Unit Price with Tax Exclusive )", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        [ApiMember(Description = "Item Unit Price (Tax Inclusive)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        /// <summary>
        /// Per its description, a tax-inclusive unit price of 10.90 with quantity 2 gives 21.80.
        /// This total and the unit prices carry six decimal places, finer than the two-place
        /// discounts and totals.
        /// </summary>
        [ApiMember(Description = "Item Gross Total (Tax Inclusive), [ItemUnitPriceWithGST] x [Quantity]", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Item Discount Amount (Tax Inclusive). (Discount given based on Tax Inclusive Gross Total)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Item Total Price. (Tax Inclusive)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Item Unit Price (Tax Exclusive)", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        [ApiMember(Description = "Item Gross Total (Tax Exclusive), [ItemUnitPriceWithoutGST] x [Quantity]", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// Each WithoutGST field pairs with a WithGST field of the same role, so a change to how
        /// one side is computed needs the matching change on the other.
        /// </summary>
        [ApiMember(Description = "Item Discount Amount (Tax Exclusive). (Discount given based on Tax Exclusive Gross Total)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Item Total Price. (Tax Exclusive)", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// This class only carries the barcode. The two-way assignment with AcStockID and
        /// AcStockUOMID that the description promises happens wherever the line is processed, not
        /// here.
        /// </summary>
        [ApiMember(Description = "Stock Barcode. If Stock ID and UOM provided, Stock Barcode auto assigned accordingly. If Stock Barcode provided, Stock ID and UOM will be auto assigned accordingly.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }

        /// <summary>
        /// Local-currency amounts have no DataType in their ApiMember, unlike ItemLocalGSTAmount,
        /// so the metadata shows no SQL type for them. No exchange rate is held here, so they must
        /// arrive already converted.
        /// </summary>
        [ApiMember(Description = "Item Gross Total in Local Currency.", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount in Local Currency.", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }
        
        [ApiMember(Description = "Item Tax Amount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        [ApiMember(Description = "Item Total Amount in Local Currency.", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        /// <summary>
        /// The local with-tax and without-tax fields repeat the document-currency ones one for one,
        /// so every field added to one set needs its counterpart in the other.
        /// </summary>
        [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }
    }
}
