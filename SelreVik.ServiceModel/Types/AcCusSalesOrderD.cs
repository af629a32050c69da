/*
 * Defines one line of a customer sales order as a plain data contract, linked to its order header
 * through AcCusSalesOrderMID. It holds stock, quantity and pricing, tax, currency, general-ledger
 * and audit fields. The class has no methods, so it computes nothing: gross, discount, tax, total
 * and local-currency figures are stored exactly as the caller sets them. The ServiceStack
 * ApiMember attributes only document each field for API metadata. PrimaryKey and DataMember drive
 * persistence and serialization.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Because the class opts into DataContract, serializers that honour it write only members
    /// marked DataMember. Every property here has one, so removing a DataMember silently drops that
    /// field from the wire.
    /// </summary>
    [DataContract]
    public class AcCusSalesOrderD
    {
        /// <summary>
        /// The ServiceStack.DataAnnotations PrimaryKey attribute makes this string the row key for
        /// OrmLite. Keys are not generated here, so the caller must give each line its own value
        /// before it is stored.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusSalesOrderDID { get; set; }


        /// <summary>
        /// Holds the header record's ID, which is how a line is grouped with its order; several
        /// line rows share one value.
        /// </summary>
        [ApiMember(Description = "Sales Order Number", IsRequired = true)]
        [DataMember]
        public string AcCusSalesOrderMID { get; set; }


        [ApiMember(Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }


        [ApiMember(Description = "Item Display Sequence", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }


        [ApiMember(Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }


        [ApiMember(Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }


        [ApiMember(Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }


        [ApiMember(Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }


        [ApiMember(Description = "Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }


        /// <summary>
        /// Not calculated here; the caller must keep it consistent, e.g. unit price 10 × quantity 3
        /// = 30.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }


        [ApiMember(Description = "Item Discount Amount in text format.", IsRequired = true)]
        [DataMember]
        public string ItemDiscountType { get; set; }


        [ApiMember(Description = "Item Discount Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }


        /// <summary>
        /// Continuing the example: gross 30 minus discount 5 gives 25. The class does not check
        /// this relation, so inconsistent values are stored as given.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }


        /// <summary>
        /// No conversion happens in this class; the local-currency fields that follow must be
        /// filled in by the caller alongside this rate.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }


        [ApiMember(Description = "Item Gross Total in Local Currency.", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }


        [ApiMember(Description = "Item Discount Amount in Local Currency.", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }


        [ApiMember(Description = "Item Total Amount in Local Currency.", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }


        [ApiMember(Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }


        [ApiMember(Description = "Item Remark 2. RichText format", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }


        /// <summary>
        /// Flags in this class are "Y"/"N" strings rather than bools, so any other text, or null,
        /// is accepted as-is.
        /// </summary>
        [ApiMember(Description = "Match Is Active. (Y/N). Always set to N", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }


        [ApiMember(Description = "Match Document Type. Leave it blank", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }


        [ApiMember(Description = "Match Document Number. Leave it blank", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }


        /// <summary>
        /// An int with no initializer, so it is 0 unless set, not the 1 the metadata asks for.
        /// </summary>
        [ApiMember(Description = "Match Document Item Number. Set to 1", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }


        [ApiMember(Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }


        /// <summary>
        /// DateTime is a non-nullable struct; if it is left unset it holds DateTime.MinValue rather
        /// than null, and that value is what gets serialized or stored.
        /// </summary>
        [ApiMember(Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }


        [ApiMember(Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }


        [ApiMember(Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }


        /// <summary>
        /// Being an int, this already defaults to 0 when the caller leaves it unset.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }


        [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }


        /// <summary>
        /// This string, the Y/N capital-goods flag and the percent below are independent inputs.
        /// Nothing here derives one tax figure from another.
        /// </summary>
        [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", IsRequired = true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }


        [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", IsRequired = true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }


        /// <summary>
        /// A percentage value rather than a fraction, per its metadata; 0 is the stated value when
        /// no tax applies.
        /// </summary>
        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }


        /// <summary>
        /// The input price and the with-tax and without-tax variants below are separate stored
        /// fields; none is derived from the others in this class.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }


        [ApiMember(Description = "Item Unit Price with Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }


        [ApiMember(Description = "Item Unit Price without Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }


        [ApiMember(Description = "Item Gross Total with Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }


        [ApiMember(Description = "Item Gross Total without Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }


        [ApiMember(Description = "Item Discount Amount with Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }


        [ApiMember(Description = "Item Discount Amount without Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }


        [ApiMember(Description = "Item Total Amount with Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }


        [ApiMember(Description = "Item Total Amount without Tax Inclusive", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }


        /// <summary>
        /// Tax amounts are supplied by the caller and are not checked against ItemGSTPercent.
        /// </summary>
        [ApiMember(Description = "Item Tax Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }


        [ApiMember(Description = "Item Taxable Amount in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }


        /// <summary>
        /// The local-currency with-tax and without-tax fields mirror the document-currency set
        /// above and likewise must be filled in explicitly.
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


        /// <summary>
        /// Account numbers are strings, so codes keep their exact text form rather than being
        /// parsed as numbers.
        /// </summary>
        [ApiMember(Description = "Account Number. Sales Account. Eg: 50030", IsRequired = true)]
        [DataMember]
        public string AccountNoItem { get; set; }


        [ApiMember(Description = "Account Number. Tax Account. Eg: 42380", IsRequired = true)]
        [DataMember]
        public string AccountNoGST { get; set; }


        [ApiMember(Description = "Account Department ID. Eg: COM", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }


        [ApiMember(Description = "Account Job ID. Eg: NA", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }


        /// <summary>
        /// The four online-channel fields are optional, and their metadata says to leave them
        /// blank.
        /// </summary>
        [ApiMember(Description = "Online Store's Channel ID. Leave it blank.", IsRequired = false)]
        [DataMember]
        public string AcDocumentChannelID { get; set; }


        [ApiMember(Description = "Online Store's Store ID. Leave it blank.", IsRequired = false)]
        [DataMember]
        public string AcDocumentChannelStoreID { get; set; }


        [ApiMember(Description = "Online Store's Channel ID. Leave it blank.", IsRequired = false)]
        [DataMember]
        public string AcDocumentChannelOrderID { get; set; }


        [ApiMember(Description = "Online Store's Order Item ID. Leave it blank.", IsRequired = false)]
        [DataMember]
        public string AcDocumentChannelOrderItemID { get; set; }


        /// <summary>
        /// Optional alongside AcTaxID; a null value is allowed.
        /// </summary>
        [ApiMember(Description = "Tariff ID. Provide it if SST Applicable.", IsRequired = false)]
        [DataMember]
        public string AcTariffID { get; set; }


        [ApiMember(Description = "Stock Barcode", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }


        [ApiMember(Description = "Item Remark 3", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }
    }
}
