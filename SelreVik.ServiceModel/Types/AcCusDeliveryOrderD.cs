/*
 * Defines the data contracts that ServiceStack serializes and OrmLite maps to tables: an area
 * lookup record, a full delivery order line, and a reduced line view that reads the same table.
 * All three are plain auto-properties with no logic, so no total, tax or currency figure is
 * computed or checked here. Whoever fills a record must keep related amounts consistent with each
 * other before it is sent or saved. The ApiMember attributes only describe fields in the API
 * metadata and do not enforce that a required field is present.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Area lookup record. Because the class carries DataContract, the DataContract-aware
    /// serializers include only members marked DataMember, so a new property needs that attribute
    /// to appear on the wire.
    /// </summary>
    [DataContract]
    public class AcArea
    {
        /// <summary>
        /// The key is a string with no generator, so callers must choose a unique area ID before
        /// inserting.
        /// </summary>
        [ApiMember(Description = "Area ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcAreaID { get; set; }

        [ApiMember(Description = "Description", IsRequired = true)]
        [DataMember]
        public string AcAreaDesc { get; set; }

        /// <summary>
        /// Audit columns. The DateTime fields are not nullable, so a record sent without them
        /// carries DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        public string CreateBy { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public string EditBy { get; set; }

        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// An int that defaults to 0 when left unset.
        /// </summary>
        [DataMember]
        public int Stamp { get; set; }
    }

    /// <summary>
    /// One line of a delivery order, holding quantity and pricing, tax-inclusive and tax-exclusive
    /// variants, local-currency copies and posting accounts. Lines link to their order through
    /// AcCusDeliveryOrderMID and not through any enforced relation here.
    /// </summary>
    [DataContract]
    public class AcCusDeliveryOrderD
    {
        /// <summary>
        /// Primary key supplied by the caller; nothing here generates a GUID, so two lines given
        /// the same ID collide on insert.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusDeliveryOrderDID { get; set; }

        /// <summary>
        /// Holds the order number of the parent document; every line of one order shares this
        /// value.
        /// </summary>
        [ApiMember(Description = "Delivery Order Number", IsRequired = true)]
        [DataMember]
        public string AcCusDeliveryOrderMID { get; set; }

        [ApiMember(Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// A decimal, not an int, so a value such as 1.5 can sort between lines displayed at 1 and
        /// 2 without renumbering ItemNo.
        /// </summary>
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
        /// Stored, not derived: for a unit price of 12.50 and a quantity of 4 the caller must set
        /// 50.00, and the property will hold whatever figure it is given.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// Despite its name, this is a string, separate from the decimal ItemDiscountAmount below,
        /// so the text and the number can disagree unless the caller keeps them aligned.
        /// </summary>
        [ApiMember(Description = "Item Discount Amount in text format.", IsRequired = true)]
        [DataMember]
        public string ItemDiscountType { get; set; }

        [ApiMember(Description = "Item Discount Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Continuing the example, a discount of 5.00 on a gross total of 50.00 gives 45.00 here; a
        /// discount larger than the gross is not rejected.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// The rate is not applied anywhere in this type; the Local fields below are set
        /// independently and must be filled to match it.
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
        /// Y/N flags in this class are strings, so any text, including lowercase or empty, is
        /// accepted by the type itself.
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

        [ApiMember(Description = "Match Document Item Number. Set to 1", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        [ApiMember(Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }

        /// <summary>
        /// Tells which of the paired WithGST and WithoutGST figures below the entered price already
        /// represents.
        /// </summary>
        [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", IsRequired = true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", IsRequired = true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        /// <summary>
        /// The unit price, gross, discount and total fields below come in tax-inclusive and
        /// tax-exclusive pairs, with local-currency copies. None is calculated from another, so
        /// changing one amount means updating its partners too.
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

        [ApiMember(Description = "Item Tax Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(Description = "Item Taxable Amount in Local Currency", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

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
        /// Account, department and job codes are free strings; the examples in the descriptions
        /// show their shape, but nothing checks them against any chart of accounts.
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

    /// <summary>
    /// Alias maps this class to the AcCusDeliveryOrderD table, so OrmLite reads the same rows with
    /// only these columns. It carries no record ID property, so a row loaded through it cannot be
    /// traced back to its AcCusDeliveryOrderDID.
    /// </summary>
    [Alias("AcCusDeliveryOrderD")]
    public class AcCusDeliveryOrderDSimple
    {
        [ApiMember(Description = "Delivery Order Number", IsRequired = true)]
        [DataMember]
        public string AcCusDeliveryOrderMID { get; set; }

        [ApiMember(Description = "Item Number. Unique in a document.", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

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

        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        [ApiMember(Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// Serial entries for this line. The parent number and ItemNo are the only fields in this
        /// view that link it to the line.
        /// </summary>
        public System.Collections.Generic.List<AcCusDeliveryOrderDSerialSimple> AcCusDeliveryOrderDSerial { get; set; }
        /// <summary>
        /// These match fields have no DataMember or ApiMember attributes, unlike the properties
        /// above.
        /// </summary>
        public string MatchDocumentNo { get; set; }
        public string MatchIsActive { get; set; }
        public int MatchItemNo { get; set; }
        public string MatchType { get; set; }
    }
}
