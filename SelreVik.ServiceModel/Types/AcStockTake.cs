/*
 * Defines the stock-take document as a header (AcStockTakeM) and detail lines (AcStockTakeD). Each
 * has a Simple variant aliased to the same table for working on a subset of its columns. Detail
 * rows join their header through AcStockTakeMID by value, and are numbered and ordered within a
 * document by ItemNo and ItemDisplaySeq. Each line records old, new and variance quantities, both
 * in its own UOM and accumulated in the stock's UOM. None of these values, nor the header totals,
 * are computed here: every one is a stored property that the writing code must keep consistent.
 */
using ServiceStack;
using System;
using System.Runtime.Serialization;

using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    #region Table: AcStockTakeM
    /// <summary>
    /// Only [DataMember] properties serialize under [DataContract]. OrmLite takes the table name
    /// from the class name, AcStockTakeM, which the Simple class aliases.
    /// </summary>
    [DataContract]
    public class AcStockTakeM
    {
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Take Document Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockTakeMID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(DataType = "DATE", Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// These totals are stored with two documented decimals, and nothing in this type fills
        /// them from the detail lines.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Total Cost detail.ItemTotalCostWithTakeFactor", IsRequired = true)]
        [DataMember]
        public Decimal DocumentTotalCost { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Total Cost detail.ItemTotalPriceWithTakeFactor", IsRequired = true)]
        [DataMember]
        public Decimal DocumentTotalPrice { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Reference Number", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Document Remark", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Document Note", IsRequired = false)]
        [DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// The cancel and hold flags are one-character strings with no default set in code, so they
        /// start as null rather than the documented N until assigned.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "Is Cancel. Obsoleted. Default N", IsRequired = true)]
        [DataMember]
        public string IsCancel { get; set; }

        [ApiMember(DataType = "NVARCHAR(1)", Description = "Is Hold. Obsoleted. Default N", IsRequired = true)]
        [DataMember]
        public string IsHold { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// An unset DateTime here is DateTime.MinValue, which lies below the range of the
        /// documented DATETIME type, so both audit dates must be assigned before an insert.
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
    }
    #endregion

    #region Table: AcStockTakeM Simple
    /// <summary>
    /// Aliased to AcStockTakeM, so OrmLite uses the same table while this class drops the two
    /// totals, the note and the cancel and hold flags. An update through it writes only the columns
    /// it declares. With no [DataContract] on the class, serializers treat it as a plain object and
    /// ignore the [DataMember] marks for selection. That changes nothing here, since every property
    /// carries one.
    /// </summary>
    [Alias("AcStockTakeM")]
    public class AcStockTakeMSimple
    {
        /// <summary>
        /// This is the same key as AcStockTakeM, so a row read through either class is the same
        /// record.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Take Document Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockTakeMID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Location ID", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(DataType = "DATE", Description = "Document Date", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Reference Number", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Document Remark", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(DataType = "INT", Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
    }

    #endregion

    #region Table: AcStockTakeD
    /// <summary>
    /// One counted line of a stock take; several lines can share one AcStockTakeMID.
    /// </summary>
    [DataContract]
    public class AcStockTakeD
    {
        /// <summary>
        /// A GUID in its 36-character string form fits the documented 40-character limit.
        /// PrimaryKey makes this ID the OrmLite by-id key, independent of document and item number.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockTakeDID { get; set; }

        /// <summary>
        /// Links the line to its header by value only, since this type declares no foreign-key
        /// attribute.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Take Document Number", IsRequired = true)]
        [DataMember]
        public string AcStockTakeMID { get; set; }

        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public Int32 ItemNo { get; set; }

        /// <summary>
        /// ItemNo is a whole number, while this sequence is a decimal, so a value such as 1.5 can
        /// sort a line between 1 and 2 without renumbering the others.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence", IsRequired = true)]
        [DataMember]
        public Decimal ItemDisplaySeq { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Cost", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitCost { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity Old", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantityOld { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity New", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantityNew { get; set; }

        /// <summary>
        /// The variance is a separate stored value that nothing here derives from ItemQuantityOld
        /// and ItemQuantityNew, so writers must set all three together.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Variance", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantityVariance { get; set; }

        /// <summary>
        /// Stored, not calculated. The description gives unit cost times quantity, and with four
        /// documented decimals on the unit cost against two here, 1.2345 x 3 = 3.7035 must be
        /// rounded to fit, for example to 3.70.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Cost. [(Unit Cost x Quantity)]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalCost { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Price. [(Unit Price x Quantity)]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// Marked required in metadata only; as a string it still defaults to null.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Item Remark 2. RichText format", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(DataType = "INT", Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Barcode", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 3", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }

        /// <summary>
        /// These three accumulate the new, old and variance quantities in the stock's UOM rather
        /// than the line's AcStockUOMID. No conversion factor is held on this type, so the values
        /// are stored exactly as the writer supplies them.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity New Accumulate By Stock In UOM", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantityNewAccumulateByStockInUOM { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity Old Accumulate By Stock In UOM", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantityOldAccumulateByStockInUOM { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity Variance Accumulate By Stock In UOM", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantityVarianceAccumulateByStockInUOM { get; set; }
    }
    #endregion

    #region Table: AcStockTakeD Simple
    /// <summary>
    /// Aliased to AcStockTakeD, so reads through it fetch only the key, header link, item number,
    /// stock, UOM, new quantity and first remark. An update through it writes only those columns,
    /// leaving costs, prices, old quantity and variance as they were.
    /// </summary>
    [Alias("AcStockTakeD")]
    [DataContract]
    public class AcStockTakeDSimple
    {
        /// <summary>
        /// This is the same key as AcStockTakeD, so the Simple row and the full row are one record.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockTakeDID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Take Document Number", IsRequired = true)]
        [DataMember]
        public string AcStockTakeMID { get; set; }

        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public Int32 ItemNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Changing ItemQuantityNew through this class does not touch ItemQuantityVariance,
        /// ItemTotalCost or the accumulated quantities, which keep whatever the full row held.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "New Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantityNew { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
    }
    #endregion
}
