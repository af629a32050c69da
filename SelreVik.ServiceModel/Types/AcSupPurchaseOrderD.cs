/*
 * Describes one line of a purchase order as a data-transfer and storage shape for ServiceStack:
 * the [DataContract]/[DataMember] pairs set what is serialized, [ApiMember] feeds the API
 * metadata, and [PrimaryKey] gives OrmLite the row key. A line links to its order header through
 * AcSupPurchaseOrderMID. Each amount appears in several related forms: document currency and local
 * currency, with tax and without tax. The class holds no logic, so it does not check "required"
 * flags, Y/N values or whether the totals agree; whatever code fills an instance must keep those
 * fields consistent with each other.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
	/// <summary>
	/// Because the class opts in with [DataContract], only members marked [DataMember] are
	/// serialized; a new property left without that attribute will not travel over the wire.
	/// </summary>
	[DataContract]
    public class AcSupPurchaseOrderD
    {
        /// <summary>
        /// This string is the row key that OrmLite uses to find this line, so it must be unique
        /// across all lines, and setting it to a GUID string meets that. IsRequired only appears in
        /// the API metadata; an instance whose ID is still null is not rejected here.
        /// </summary>
        [ApiMember(Description="Record ID. Recommend use GUID", IsRequired=true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupPurchaseOrderDID { get; set; }

        /// <summary>
        /// This holds the ID of the parent order record rather than a display number, and lines
        /// that share a value belong to the same order.
        /// </summary>
        [ApiMember(Description="Purchase Order Number", IsRequired=true)]
        [DataMember]
        public string AcSupPurchaseOrderMID { get; set; }

        /// <summary>
        /// This is an int, so it keeps its default of 0 unless the caller sets it; it is kept apart
        /// from the display order below.
        /// </summary>
        [ApiMember(Description="Item Number", IsRequired=true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// The sequence is a decimal rather than an int, so a value such as 1.5 sorts between rows
        /// numbered 1 and 2.
        /// </summary>
        [ApiMember(Description="Item Display Sequence", IsRequired=true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description="Company ID", IsRequired=true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description="Stock ID", IsRequired=true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description="Stock UOM ID", IsRequired=true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// All money and quantity fields use decimal, so base-10 amounts such as 0.10 are stored
        /// exactly and are not rounded the way double values are.
        /// </summary>
        [ApiMember(Description="Item Unit Price", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description="Item Quantity", IsRequired=true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// The class does not work this out. The caller stores the product, for example a unit
        /// price of 12.50 times a quantity of 4 gives 50.00.
        /// </summary>
        [ApiMember(Description="Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// This is free text kept beside the numeric ItemDiscountAmount, and only the numeric
        /// amount appears in the total formulas.
        /// </summary>
        [ApiMember(Description="Item Discount Amount in text format.", IsRequired=true)]
        [DataMember]
        public string ItemDiscountType { get; set; }

        [ApiMember(Description="Item Discount Amount", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Following the stated formula with the earlier example, 50.00 minus a discount of 5.00
        /// gives 45.00. Nothing recomputes this value when the price, quantity or discount later
        /// changes.
        /// </summary>
        [ApiMember(Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// This is not defaulted in code. A decimal property starts at 0, so the caller has to set
        /// 1 explicitly to get the described default.
        /// </summary>
        [ApiMember(Description="Currency Rate. Default to 1", IsRequired=true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        /// <summary>
        /// With a currency rate of 1, each local-currency figure equals its document-currency
        /// partner, for example a gross total of 50.00 stays 50.00.
        /// </summary>
        [ApiMember(Description="Item Gross Total in Local Currency.", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        [ApiMember(Description="Item Discount Amount in Local Currency.", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        [ApiMember(Description="Item Total Amount in Local Currency.", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        [ApiMember(Description="Item Remark 1", IsRequired=true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description="Item Remark 2. RichText format", IsRequired=false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// A string defaults to null, so "N" has to be set explicitly. Any other text is accepted
        /// and stored as it is.
        /// </summary>
        [ApiMember(Description="Match Is Active. (Y/N). Always set to N", IsRequired=true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(Description="Match Document Type. Leave it blank", IsRequired=false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(Description="Match Document Number. Leave it blank", IsRequired=false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// The int default is 0, not 1, so a caller that follows this instruction must assign 1
        /// itself.
        /// </summary>
        [ApiMember(Description="Match Document Item Number. Set to 1", IsRequired=true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        [ApiMember(Description="Create By", IsRequired=true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// A DateTime that is not nullable defaults to DateTime.MinValue, so an unset create or
        /// edit date is stored as that value rather than as null.
        /// </summary>
        [ApiMember(Description="Create Date", IsRequired=true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description="Edit By", IsRequired=true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description="Edit Date", IsRequired=true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// The int default is already 0, so leaving the field unset meets this instruction.
        /// </summary>
        [ApiMember(Description="Record Stamp. Set to 0", IsRequired=true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(Description="Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", IsRequired=false)]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// This Y/N flag tells the caller which of the paired WithGST and WithoutGST prices is the
        /// entered one. The class does not derive one from the other.
        /// </summary>
        [ApiMember(Description="Is Item Price Tax Inclusive? (Y/N)", IsRequired=true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(Description="Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", IsRequired=true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        [ApiMember(Description="Tax Rate (%). Set to 0 if not applicable.", IsRequired=true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// This property carries the same description text as ItemUnitPrice, so the API metadata
        /// alone does not tell the two apart.
        /// </summary>
        [ApiMember(Description="Item Unit Price", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        /// <summary>
        /// Each "with tax" field has a "without tax" partner, and each has local-currency copies
        /// further down. A change to one amount usually means the caller must update the whole
        /// group.
        /// </summary>
        [ApiMember(Description="Item Unit Price with Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        [ApiMember(Description="Item Unit Price without Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        [ApiMember(Description="Item Gross Total with Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        [ApiMember(Description="Item Gross Total without Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description="Item Discount Amount with Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description="Item Discount Amount without Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description="Item Total Amount with Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        [ApiMember(Description="Item Total Amount without Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// The local tax amount below is the local-currency partner of this field. With a currency
        /// rate of 1, the two values match.
        /// </summary>
        [ApiMember(Description="Item Tax Amount", IsRequired=true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(Description="Item Taxable Amount in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        [ApiMember(Description="Item Gross Total with Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [ApiMember(Description="Item Gross Total without Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [ApiMember(Description="Item Discount Amount with Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [ApiMember(Description="Item Discount Amount without Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description="Item Total Amount with Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [ApiMember(Description="Item Total Amount without Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// These fields hold ledger account numbers as strings, so values such as 50030 keep any
        /// leading zeros and are compared as text.
        /// </summary>
        [ApiMember(Description="Account Number. Sales Account. Eg: 50030", IsRequired=true)]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(Description="Account Number. Tax Account. Eg: 42380", IsRequired=true)]
        [DataMember]
        public string AccountNoGST { get; set; }

        [ApiMember(Description="Account Department ID. Eg: COM", IsRequired=true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description="Account Job ID. Eg: NA", IsRequired=true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        /// <summary>
        /// This is optional in the metadata and is only needed when SST applies; otherwise it may
        /// stay null.
        /// </summary>
        [ApiMember(Description="Tariff ID. Provide it if SST Applicable.", IsRequired=false)]
        [DataMember]
        public string AcTariffID { get; set; }

        [ApiMember(Description="Stock Barcode", IsRequired=false)]
        [DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(Description="Item Remark 3", IsRequired=false)]
        [DataMember]
        public string ItemRemark3 { get; set; }

        [ApiMember(Description="Location ID", IsRequired=true)]
        [DataMember]
        public string AcLocationID { get; set; }
        /// <summary>
        /// This field is serialized but has no [ApiMember], so it does not show up in the generated
        /// API documentation.
        /// </summary>
        [DataMember]
        public string ItemTaxInput { get; set; }
    }
}
