/*
 * Declares the shapes of goods receive note line items and their serial numbers, used both as
 * ServiceStack payloads and as OrmLite table mappings. AcSupGoodsReceiveNoteD is a full detail
 * line with tax, local-currency and ledger fields, and AcSupGoodsReceiveNoteDSerial stores one
 * serial number per row, tied to a detail line by note number plus ItemNo. The two Simple classes
 * are aliased onto those same tables with fewer columns, and the simple detail carries its serial
 * rows as an OrmLite reference list. The classes hold only auto-properties, so every total, rate
 * and flag is whatever the caller assigns, and the formulas in the ApiMember descriptions hold
 * only if callers keep them.
 */
using System;
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// With [DataContract] on the class, contract-aware serializers send only [DataMember]
    /// properties, and every property below has one. There is no Alias, so OrmLite takes the table
    /// name from the class name, which is the same table that AcSupGoodsReceiveNoteDSimple aliases.
    /// The DataType text in each ApiMember is documentation for the API metadata and does not set
    /// the OrmLite column type.
    /// </summary>
    [DataContract]
    public class AcSupGoodsReceiveNoteD
    {
        /// <summary>
        /// Primary key of the row. The note number and ItemNo below also pick out the line within
        /// its note, and serial rows link to a line by that pair rather than by this ID.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupGoodsReceiveNoteDID { get; set; }
        [ApiMember(Description = "Goods Receive Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupGoodsReceiveNoteMID { get; set; }
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }
        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }
        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Price and quantity are described with four decimals and the totals with two, so a
        /// product such as 1.2345 x 3 = 3.7035 is wider than the two-decimal total described for
        /// it.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }
        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }
        /// <summary>
        /// Not computed here. For example, a unit price of 12.5000 and a quantity of 4.0000 give a
        /// gross total of 50.00, which the caller must assign.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }
        /// <summary>
        /// Free text kept beside ItemDiscountAmount. Nothing in the class links the two, and only
        /// the amount appears in the total formula.
        /// </summary>
        [ApiMember(Description = "Item Discount Amount in text format.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public string ItemDiscountType { get; set; }
        [ApiMember(Description = "Item Discount Amount", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }
        /// <summary>
        /// Continuing the example, a gross of 50.00 less a discount of 5.00 gives 45.00. The class
        /// does not enforce this arithmetic.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }
        /// <summary>
        /// A new instance starts at 0, not 1, because the default named in the description is not
        /// applied here. Callers must set the rate themselves.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public decimal ItemCurrencyRate { get; set; }
        /// <summary>
        /// The local-currency amounts are separate stored values. Nothing here recomputes them from
        /// the foreign amounts and ItemCurrencyRate when either one changes.
        /// </summary>
        [ApiMember(Description = "Item Gross Total in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }
        [ApiMember(Description = "Item Discount Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }
        [ApiMember(Description = "Item Total Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        [ApiMember(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }
        /// <summary>
        /// The Y/N flags are plain strings, so nothing limits them to one character or to Y and N,
        /// and a new instance leaves them null rather than "N".
        /// </summary>
        [ApiMember(Description = "Match Is Active. (Y/N). Always set to N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }
        [ApiMember(Description = "Match Document Type. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }
        [ApiMember(Description = "Match Document Number. Leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }
        /// <summary>
        /// An int defaults to 0, so the value 1 asked for in the description must be set
        /// explicitly.
        /// </summary>
        [ApiMember(Description = "Match Document Item Number. Set to 1", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }
        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }
        /// <summary>
        /// DateTime is not nullable, so an unset date is DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }
        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
        /// <summary>
        /// The int default of 0 already matches the value this description asks for.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }
        [ApiMember(Description = "Tax ID. Provide if SST/GST applicable. Otherwise leave it blank", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTaxID { get; set; }
        /// <summary>
        /// Stored only as a flag. The class does not use it to choose between the with-tax and
        /// without-tax price fields below.
        /// </summary>
        [ApiMember(Description = "Is Item Price Tax Inclusive? (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsGSTInclusive { get; set; }
        [ApiMember(Description = "Is Item Categorized as Capital Goods? (Y/N). Set to N if not applicable.", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string ItemIsCapitalGoods { get; set; }
        /// <summary>
        /// A percentage, so 6 means six percent, not 0.06. It is the only numeric field here whose
        /// ApiMember gives no DataType.
        /// </summary>
        [ApiMember(Description = "Tax Rate (%). Set to 0 if not applicable.", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTPercent { get; set; }
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceInput { get; set; }
        /// <summary>
        /// Each with-tax and without-tax pair is stored independently. Nothing keeps it consistent
        /// with ItemGSTPercent, ItemIsGSTInclusive or the other pairs.
        /// </summary>
        [ApiMember(Description = "Item Unit Price with Tax Inclusive", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithGST { get; set; }
        [ApiMember(Description = "Item Unit Price without Tax Inclusive", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPriceWithoutGST { get; set; }
        [ApiMember(Description = "Item Gross Total with Tax Inclusive", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithGST { get; set; }
        [ApiMember(Description = "Item Gross Total without Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotalWithoutGST { get; set; }
        [ApiMember(Description = "Item Discount Amount with Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithGST { get; set; }
        [ApiMember(Description = "Item Discount Amount without Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmountWithoutGST { get; set; }
        [ApiMember(Description = "Item Total Amount with Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithGST { get; set; }
        [ApiMember(Description = "Item Total Amount without Tax Inclusive", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPriceWithoutGST { get; set; }
        [ApiMember(Description = "Item Tax Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGSTAmount { get; set; }
        /// <summary>
        /// The local-currency tax block mirrors the foreign-currency block above, field for field,
        /// and likewise holds only what the caller assigns.
        /// </summary>
        [ApiMember(Description = "Item Taxable Amount in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGSTAmount { get; set; }
        [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }
        [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }
        [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }
        [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }
        [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }
        [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }
        /// <summary>
        /// Ledger coding for the line: item and tax account numbers plus department and job IDs,
        /// all stored as strings.
        /// </summary>
        [ApiMember(Description = "Account Number. Sales Account. Eg: 50030", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoItem { get; set; }
        [ApiMember(Description = "Account Number. Tax Account. Eg: 42380", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AccountNoGST { get; set; }
        [ApiMember(Description = "Account Department ID. Eg: COM", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }
        [ApiMember(Description = "Account Job ID. Eg: NA", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcAccountJobID { get; set; }
        /// <summary>
        /// Optional, like AcTaxID. Both are null unless the caller sets them.
        /// </summary>
        [ApiMember(Description = "Tariff ID. Provide it if SST Applicable.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcTariffID { get; set; }
        [ApiMember(Description = "Stock Barcode", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }
        [ApiMember(Description = "Item Remark 3", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }
        /// <summary>
        /// It has a [DataMember] but no ApiMember, so it is serialized like the rest but has no
        /// description in the API metadata.
        /// </summary>
        [DataMember]
        public string ItemTaxInput { get; set; }
    }

    /// <summary>
    /// One row for each serial number of a detail line. The Alias matches the class name, so it
    /// names the table that AcSupGoodsReceiveNoteDSerialSimple also maps to.
    /// </summary>
    [Alias("AcSupGoodsReceiveNoteDSerial")]
    public class AcSupGoodsReceiveNoteDSerial
    {
        /// <summary>
        /// [Required] from ServiceStack.DataAnnotations makes OrmLite create the column as NOT
        /// NULL, in addition to the primary key.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [PrimaryKey]
        [Required]
        [DataMember]
        public string AcSupGoodsReceiveNoteDSerialID { get; set; }

        /// <summary>
        /// Together with ItemNo, this identifies the detail line that the serial belongs to.
        /// </summary>
        [ApiMember(Description = "Supplier Goods Receive Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [Required]
        [DataMember]
        public string AcSupGoodsReceiveNoteMID { get; set; }

        [ApiMember(Description = "Item Number (Referred to AcSupGoodsReceiveNoteD.ItemNo)", DataType = "INTEGER", IsRequired = true)]
        [Required]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Item Display Sequence. Default 0.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Serial Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string StockSerialNumber { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Each row records a single serial, and its quantity is described as always 1. The decimal
        /// type does not restrict the value to 1.
        /// </summary>
        [ApiMember(Description = "Item Quantity. Always 1.", DataType = "INT", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// The int default already gives the 0 that this description requires.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// Unlike the detail class, these match fields carry no fixed values in their descriptions.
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
    }

    /// <summary>
    /// A narrower view of the same serial table, with no primary key and no audit fields. It serves
    /// as the child type in AcSupGoodsReceiveNoteDSimple's reference list.
    /// </summary>
    [Alias("AcSupGoodsReceiveNoteDSerial")]
    public class AcSupGoodsReceiveNoteDSerialSimple
    {
        /// <summary>
        /// [Required] makes this key pair NOT NULL for OrmLite regardless of the IsRequired=false
        /// shown in the metadata. Each [ForeignKey] names the simple detail type, whose alias
        /// points at the AcSupGoodsReceiveNoteD table.
        /// </summary>
        [ApiMember(Description = "Supplier Goods Receive Note Number", DataType = "NVARCHAR(20)", IsRequired = false)]
        [Required]
        [ForeignKey(typeof(AcSupGoodsReceiveNoteDSimple))]
        [DataMember]
        public string AcSupGoodsReceiveNoteMID { get; set; }

        [ApiMember(Description = "Item Number (Referred to AcSupGoodsReceiveNoteD.ItemNo)", DataType = "INTEGER", IsRequired = false)]
        [Required]
        [ForeignKey(typeof(AcSupGoodsReceiveNoteDSimple))]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// The serial number is the only member of this class described as required in the API
        /// metadata.
        /// </summary>
        [ApiMember(Description = "Stock Serial Number", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string StockSerialNumber { get; set; }

        /// <summary>
        /// Decimal like the full serial class, and likewise described as always 1.
        /// </summary>
        [ApiMember(Description = "Item Quantity. Always 1.", DataType = "INT", IsRequired = false)]
        [DataMember]
        public decimal ItemQuantity { get; set; }
    }

    /// <summary>
    /// A slim projection of the AcSupGoodsReceiveNoteD table with the key pair, stock, pricing and
    /// first remark. It omits the tax, currency, ledger and audit columns.
    /// </summary>
    [Alias("AcSupGoodsReceiveNoteD")]
    public class AcSupGoodsReceiveNoteDSimple
    {
        /// <summary>
        /// This member and ItemNo are the values the serial rows' foreign keys refer to. The class
        /// declares no [PrimaryKey] of its own.
        /// </summary>
        [ApiMember(Description = "Goods Receive Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupGoodsReceiveNoteMID { get; set; }
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }
        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }
        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }
        [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// An OrmLite reference, not a column: OrmLite's reference-loading and reference-saving
        /// calls fill and write it from the serial table, and it stays null otherwise. The class
        /// has no [DataContract], so the list is serialized even without a [DataMember].
        /// </summary>
        [Reference]
        [ApiMember(Description = "Supplier Goods Receive Note Serial List.", DataType = "List", IsRequired = false)]
        public List<AcSupGoodsReceiveNoteDSerialSimple> AcSupGoodsReceiveNoteDSerial { get; set; }
        /// <summary>
        /// The same column as ItemTaxInput in the full detail class, carried over into this
        /// projection.
        /// </summary>
        [DataMember]
        public string ItemTaxInput { get; set; }
    }
}
