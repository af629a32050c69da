/*
 * Defines one line of a customer quotation as a plain data object. ServiceStack can describe it in
 * its API metadata, the data-contract serializer can carry it, and ServiceStack's data layer can
 * map it through its single primary key. Every member is an auto-property with no logic, so
 * prices, totals, tax splits and local-currency amounts are stored exactly as a caller sets them
 * and are never recomputed here. The line is tied to its quotation by the master's quotation
 * number it carries, and the master's document totals are described as sums over these line
 * values.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    #region Class: AcCusQuotationD | Quotation Detail
    /// <summary>
    /// With the data-contract attribute on the class, only members marked as data members are
    /// serialized. Every property here carries that mark, so a property added without it is left
    /// out of serialized payloads.
    /// </summary>
    [DataContract]
    public class AcCusQuotationD
    {
        /// <summary>
        /// Marked as the primary key, so each line needs its own record ID. It is a string set by
        /// the caller, and nothing here generates one when it is left null.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true), PrimaryKey, DataMember]
        public string AcCusQuotationDID { get; set; }

        /// <summary>
        /// Holds the value the master type uses as its primary key. No foreign-key attribute is
        /// declared, so the link to the quotation rests only on matching values.
        /// </summary>
        [ApiMember(Description = "Quotation Number", IsRequired = true), DataMember]
        public string AcCusQuotationMID { get; set; }

        [ApiMember(Description = "Item Number", IsRequired = true), DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// Kept apart from ItemNo and typed as decimal, so the display order can hold a value such
        /// as 1.5 without touching the item number.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", IsRequired = true), DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Company ID", IsRequired = true), DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Stock ID", IsRequired = true), DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", IsRequired = true), DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Item Unit Price", IsRequired = true), DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", IsRequired = true), DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Not computed from the price and quantity properties, so a caller must set it: a unit
        /// price of 12.50 and a quantity of 4 give 50.00.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true), DataMember]
        public decimal ItemGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount in text format.", IsRequired = true), DataMember]
        public string ItemDiscountType { get; set; }

        [ApiMember(Description = "Item Discount Amount", IsRequired = true), DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Continuing that example, a 5.00 ItemDiscountAmount gives 50.00 - 5.00 = 45.00. Each
        /// setter accepts any value, so keeping the three fields consistent falls to the caller.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true), DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// An unset decimal here is 0, not the 1 the description names as the default, so callers
        /// must set it explicitly.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true), DataMember]
        public decimal ItemCurrencyRate { get; set; }

        [ApiMember(Description = "Item Gross Total in Local Currency.", IsRequired = true), DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount in Local Currency.", IsRequired = true), DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Item Total Amount in Local Currency.", IsRequired = true), DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        [ApiMember(Description = "Item Remark 1", IsRequired = true), DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2. RichText format", IsRequired = false), DataMember]
        public string ItemRemark2 { get; set; }

        [ApiMember(Description = "Create By", IsRequired = true), DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// The property is not nullable, so an unset date serializes as DateTime.MinValue rather
        /// than being absent.
        /// </summary>
        [ApiMember(Description = "Create Date", IsRequired = true), DataMember]
        public System.DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", IsRequired = true), DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Edit Date", IsRequired = true), DataMember]
        public System.DateTime EditDate { get; set; }

        [ApiMember(Description = "Record Stamp. Set to 0", IsRequired = true), DataMember]
        public int Stamp { get; set; }

        [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", IsRequired = false), DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// Y/N flags are plain strings, so any text or null is accepted, and code reading them must
        /// compare against the exact letters the descriptions give.
        /// </summary>
        [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", IsRequired = true), DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", IsRequired = true), DataMember]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// Held as a percentage, so 6 means six per cent. The description asks for 0 when no tax
        /// applies.
        /// </summary>
        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true), DataMember]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// Sits alongside the with-tax and without-tax unit prices below, and none of the three is
        /// derived from another inside this class.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", IsRequired = true), DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        [ApiMember(Description = "Item Unit Price with Tax Inclusive", IsRequired = true), DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        [ApiMember(Description = "Item Unit Price without Tax Inclusive", IsRequired = true), DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        [ApiMember(Description = "Item Gross Total with Tax Inclusive", IsRequired = true), DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Item Gross Total without Tax Inclusive", IsRequired = true), DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Item Discount Amount with Tax Inclusive", IsRequired = true), DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Item Discount Amount without Tax Inclusive", IsRequired = true), DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Item Total Amount with Tax Inclusive", IsRequired = true), DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Item Total Amount without Tax Inclusive", IsRequired = true), DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        [ApiMember(Description = "Item Tax Amount", IsRequired = true), DataMember]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(Description = "Item Taxable Amount in Local Currency", IsRequired = true), DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", IsRequired = true), DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", IsRequired = true), DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", IsRequired = true), DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", IsRequired = true), DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", IsRequired = true), DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", IsRequired = true), DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Account numbers are strings, so codes like the examples in the descriptions keep their
        /// exact text, including any leading zeros.
        /// </summary>
        [ApiMember(Description = "Account Number. Sales Account. Eg: 50030", IsRequired = true), DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(Description = "Account Number. Tax Account. Eg: 42380", IsRequired = true), DataMember]
        public string AccountNoGST { get; set; }

        [ApiMember(Description = "Account Department ID. Eg: COM", IsRequired = true), DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", IsRequired = true), DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(Description = "Tariff ID. Provide it if SST Applicable.", IsRequired = false), DataMember]
        public string AcTariffID { get; set; }

        /// <summary>
        /// The optional trailing fields are strings and stay null when a client omits them.
        /// </summary>
        [ApiMember(Description = "Stock Barcode", IsRequired = false), DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(Description = "Item Remark 3", IsRequired = false), DataMember]
        public string ItemRemark3 { get; set; }
    }
    #endregion
}
