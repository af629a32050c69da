/*
 * Describes one line of a supplier goods return as a flat, serializable record with ServiceStack
 * API metadata. Each property carries an ApiMember entry for the service's metadata and a
 * DataMember mark. AcSupGoodsReturnNoteDID is the OrmLite key, and AcSupGoodsReturnNoteMID ties
 * the line to its header. No property computes anything: gross, discount, tax and local-currency
 * figures are stored exactly as the caller sets them, so keeping them consistent rests on whoever
 * fills the record.
 */
namespace SelreVik.ServiceModel.Types
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using ServiceStack;
    using ServiceStack.DataAnnotations;
    using ServiceStack.Logging;
    using ServiceStack.Web;

    /// <summary>
    /// Because the class is marked [DataContract], serializers that follow data-contract rules emit
    /// only members marked [DataMember]; a new property added without that mark would drop out of
    /// those payloads.
    /// </summary>
    [DataContract]
    public class AcSupGoodsReturnNoteD
    {
        /// <summary>
        /// The ID is a caller-supplied string rather than a generated number, and OrmLite's
        /// [PrimaryKey] makes it the key for lookups, updates and deletes by ID, so each line needs
        /// a value no other row uses.
        /// </summary>
        [ApiMember(DataType="NVARCHAR(40)", Description="Record ID. Recommend use GUID", IsRequired=true)]
        [DataMember]
        [PrimaryKey]
        public string AcSupGoodsReturnNoteDID { get; set; }

        /// <summary>
        /// IsRequired in ApiMember only flags the field as required in the API metadata; it does
        /// not by itself reject a null value.
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Goods Return Number", IsRequired=true)]
        [DataMember]
        public string AcSupGoodsReturnNoteMID { get; set; }

        [ApiMember(DataType="INT", Description="Item Number", IsRequired=true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        /// Being a decimal with two places, it can take values such as 1.50 between 1.00 and 2.00,
        /// independent of the integer ItemNo.
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Display Sequence", IsRequired=true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Company ID", IsRequired=true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Stock ID", IsRequired=true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Stock UOM ID", IsRequired=true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Unit price and quantity keep four decimal places while the gross total keeps two, so a
        /// product such as 12.3456 x 2.0000 = 24.6912 fits a NUMERIC(18,2) value only as 24.69.
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Unit Price", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Quantity", IsRequired=true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// With unit price 12.5000 and quantity 4.0000 the gross total is 50.00; nothing in this
        /// class checks that the stored value matches the product.
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// Held as free text, separate from the numeric ItemDiscountAmount below; nothing here
        /// parses one from the other.
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount in text format.", IsRequired=true)]
        [DataMember]
        public string ItemDiscountType { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Item Discount Amount", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        /// <summary>
        /// Continuing the example, a gross of 50.00 less a discount of 5.00 gives 45.00.
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// As a non-nullable decimal the rate is 0, not 1, when a payload omits it, so the
        /// documented default of 1 has to be set by the caller.
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,6)", Description="Currency Rate. Default to 1", IsRequired=true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Gross Total in Local Currency.", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount in Local Currency.", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Amount in Local Currency.", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        [ApiMember(DataType="NVARCHAR(MAX)", Description="Item Remark 1", IsRequired=true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Item Remark 2. RichText format", IsRequired=false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Y/N flags are plain strings; no check here limits them to one character or to the
        /// letters Y and N.
        /// </summary>
        [ApiMember(DataType="NVARCHAR(1)", Description="Match Is Active. (Y/N). Always set to N", IsRequired=true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Match Document Type. Leave it blank", IsRequired=false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Match Document Number. Leave it blank", IsRequired=false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Int fields default to 0 when omitted, so MatchItemNo needs an explicit 1, while Stamp's
        /// documented 0 is already the default.
        /// </summary>
        [ApiMember(DataType="INT", Description="Match Document Item Number. Set to 1", IsRequired=true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Create By", IsRequired=true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// An omitted DateTime stays at DateTime.MinValue, which lies before the start of the SQL
        /// Server DATETIME range, so both create and edit dates must be filled before saving to
        /// such a column.
        /// </summary>
        [ApiMember(DataType="DATETIME", Description="Create Date", IsRequired=true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Edit By", IsRequired=true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType="DATETIME", Description="Edit Date", IsRequired=true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(DataType="INT", Description="Record Stamp. Set to 0", IsRequired=true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Location ID", IsRequired=true)]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", IsRequired=false)]
        [DataMember]
        public string AcTaxID { get; set; }

        [ApiMember(DataType="NVARCHAR(1)", Description="Is Item Price Tax Inclusive? (Y/N)", IsRequired=true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }

        [ApiMember(DataType="NVARCHAR(1)", Description="Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", IsRequired=true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }

        /// <summary>
        /// The rate is a percentage, so six percent is stored as 6, not 0.06.
        /// </summary>
        [ApiMember(Description="Tax Rate (%). Set to 0 if not applicable.", IsRequired=true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Unit Price", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }

        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Unit Price with Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Unit Price without Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }

        /// <summary>
        /// Each with-tax field pairs with a without-tax field; at a 6 percent rate, a tax-inclusive
        /// gross of 106.00 corresponds to 100.00 without tax and 6.00 of tax.
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Gross Total with Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Gross Total without Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount with Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount without Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Amount with Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Amount without Tax Inclusive", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Tax Amount", IsRequired=true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Taxable Amount in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }

        /// <summary>
        /// The local-currency fields mirror the with-tax and without-tax figures above; no
        /// conversion through ItemCurrencyRate happens in this class.
        /// </summary>
        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Gross Total with Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Gross Total without Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount with Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount without Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Amount with Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Amount without Tax Inclusive in Local Currency", IsRequired=true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Account numbers are strings, so codes keep any leading zeros and compare as text.
        /// </summary>
        [ApiMember(DataType="NVARCHAR(20)", Description="Account Number. Sales Account. Eg: 50030", IsRequired=true)]
        [DataMember]
        public string AccountNoItem { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Account Number. Tax Account. Eg: 42380", IsRequired=true)]
        [DataMember]
        public string AccountNoGST { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Account Department ID. Eg: COM", IsRequired=true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Account Job ID. Eg: NA", IsRequired=true)]
        [DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Tariff ID. Provide it if SST Applicable.", IsRequired=false)]
        [DataMember]
        public string AcTariffID { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Stock Barcode", IsRequired=false)]
        [DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(DataType="NVARCHAR(MAX)", Description="Item Remark 3", IsRequired=false)]
        [DataMember]
        public string ItemRemark3 { get; set; }
        /// <summary>
        /// Serialized through its [DataMember] mark, but it carries no ApiMember description, data
        /// type or required flag.
        /// </summary>
        [DataMember]
        public string ItemTaxInput { get; set; }
    }
}
