/*
 * Defines how stock adjustment detail lines are stored, along with the RFID tag serials attached
 * to each line and trimmed views for reading and posting lines. Three line classes alias the same
 * detail table, and two serial classes alias the same serial table. OrmLite therefore reads or
 * writes only the columns that each class declares. The full line and the GET view each hold a
 * list of serial rows, and that list is not a column of the line table. The POST view instead
 * carries bare serial number strings in a list marked NotMapped. A line's totals are its unit
 * value times its quantity, then signed by the factor that comes from its adjustment type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.Model;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Stored form of one adjustment line. The class has no DataContract attribute, so ServiceStack
    /// serializes every public property. That includes the reference list at the bottom, even
    /// though it lacks a DataMember attribute.
    /// </summary>
    [Alias("AcRFIDCyrivelStockAdjustmentD")]
    public class AcRFIDCyrivelStockAdjustmentD
    {
        /// <summary>
        /// Together with AcRFIDCyrivelStockAdjustmentMID this forms a composite primary key, so the
        /// line ID only has to be unique within one document.
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentDID { get; set; }

        /// <summary>
        /// Holds the header's document number. It has the same name, type and width as the primary
        /// key of AcRFIDCyrivelStockAdjustmentM, so every line of a document carries the same value
        /// here.
        /// </summary>
        [ApiMember(Description = "Stock Adjustment Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentMID { get; set; }

        /// <summary>
        /// Serial rows carry their own document number and ItemNo, matching these two fields of a
        /// line. Changing ItemNo on a line therefore leaves its serial rows pointing at a number
        /// the line no longer has.
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 ItemNo { get; set; }

        /// <summary>
        /// Display order is a decimal and separate from ItemNo, so lines can be ordered without
        /// touching their item numbers. For example, a line with 1.50 sorts between lines with 1.00
        /// and 2.00.
        /// </summary>
        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCompanyID { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public String AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Adjustment Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentTypeID { get; set; }

        /// <summary>
        /// ItemPlusMinus and ItemAdjustmentFactor give the same direction in two forms: '+' pairs
        /// with 1 and '-' with -1. Both are derived from the adjustment type, so they must be
        /// changed together with it or they disagree.
        /// </summary>
        [ApiMember(Description = "Adjustment Type (+ or -) based on AcRFIDCyrivelStockAdjustmentTypeID", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public String ItemPlusMinus { get; set; }

        [ApiMember(Description = "Adjustment Factor (1 or -1) based on AcRFIDCyrivelStockAdjustmentTypeID", DataType = "INT", IsRequired = false)]
        [DataMember]
        public Int32 ItemAdjustmentFactor { get; set; }

        /// <summary>
        /// Unit price and unit cost are kept side by side with four decimal places each. The two
        /// price totals below use the price, and the two cost totals use the cost.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public Decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Unit Cost", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public Decimal ItemUnitCost { get; set; }

        /// <summary>
        /// Quantity keeps four decimal places, and both simple views expect it to be positive. The
        /// direction of a line comes from its factor, not from the sign of its quantity.
        /// </summary>
        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public Decimal ItemQuantity { get; set; }

        /// <summary>
        /// Totals hold two decimal places, while unit values and quantity hold four. A product such
        /// as 1.2345 × 3 = 3.7035 has more places than this column keeps.
        /// </summary>
        [ApiMember(Description = "Item Total Cost. [(Unit Cost x Quantity)]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal ItemTotalCost { get; set; }

        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity)]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal ItemTotalPrice { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public String ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String ItemRemark2 { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String EditBy { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 Stamp { get; set; }

        /// <summary>
        /// Signed totals apply the factor after the product. A unit cost of 2.5000 times a quantity
        /// of 4 gives 10.00, and with factor -1 the stored value is -10.00. The header totals are
        /// described as built from these signed columns, so a removal line lowers the document
        /// total.
        /// </summary>
        [ApiMember(Description = "Item Total Cost with Adjustment Factor. [(Unit Cost x Quantity) * ItemAdjustmentFactor]", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public Decimal ItemTotalCostWithAdjustmentFactor { get; set; }

        [ApiMember(Description = "Item Total Price with Adjustment Factor. [(Unit Price x Quantity) * ItemAdjustmentFactor]", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public Decimal ItemTotalPriceWithAdjustmentFactor { get; set; }

        [ApiMember(Description = "Stock Barcode", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String StockBarcode { get; set; }

        [ApiMember(Description = "Item Remark 3", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public String ItemRemark3 { get; set; }

        /// <summary>
        /// Because of the Reference attribute, OrmLite keeps this list out of the line table and
        /// fills it only when references are loaded or saved. Its element type is the full serial
        /// row, including the match fields.
        /// </summary>
        [ApiMember(Description = "Item Mifare Transaction List.", DataType = "List", IsRequired = false)]
        [Reference]
        public List<AcRFIDCyrivelStockAdjustmentDSerial> AcRFIDCyrivelStockAdjustmentDSerialSimples { get; set; }
    }

    /// <summary>
    /// Read view of a line over the same table as the full class. It leaves out company, display
    /// sequence, the sign fields, prices, totals and audit columns, so anything needing those must
    /// query through the full class.
    /// </summary>
    [Alias("AcRFIDCyrivelStockAdjustmentD")]
    public class AcRFIDCyrivelStockAdjustmentDGETSimple
    {
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentDID { get; set; }

        [ApiMember(Description = "Stock Adjustment Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public String AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcStockUOMID { get; set; }

        [ApiMember(Description = "Stock Adjustment Type ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentTypeID { get; set; }

        /// <summary>
        /// The quantity is expected to be positive because the sign is carried by the adjustment
        /// type, not by this value.
        /// </summary>
        [ApiMember(Description = "Item Quantity. Always positive input expected.", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public Decimal ItemQuantity { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public String ItemRemark1 { get; set; }


        /// <summary>
        /// These tag serials are loaded by reference, and they link back to this class through the
        /// foreign key on AcRFIDCyrivelStockAdjustmentDSerialSimple.
        /// </summary>
        [ApiMember(Description = "RFID Cyrivel Stock Adjustment RFID Serial List.", DataType = "List", IsRequired = false)]
        [Reference]
        public List<AcRFIDCyrivelStockAdjustmentDSerialSimple> AcRFIDCyrivelStockAdjustmentDSerialSimples { get; set; }
    }

    /// <summary>
    /// Stored form of one RFID tag serial under a line. Its key is the serial row ID alone. The
    /// document number and ItemNo only locate the owning line and do not form part of the key.
    /// </summary>
    [Alias("AcRFIDCyrivelStockAdjustmentDSerial")]
    public class AcRFIDCyrivelStockAdjustmentDSerial
    {
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentDSerialID { get; set; }

        [ApiMember(Description = "Stock Adjustment Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentMID { get; set; }

        /// <summary>
        /// Together with AcRFIDCyrivelStockAdjustmentMID, this number points at the line the serial
        /// belongs to.
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 ItemNo { get; set; }

        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCompanyID { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(80)", IsRequired = true)]
        [DataMember]
        public String AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcStockUOMID { get; set; }

        /// <summary>
        /// Each row holds one tag serial number of up to 60 characters. A line with several tags
        /// has one serial row per tag.
        /// </summary>
        [ApiMember(Description = "RFID Serial Number", DataType = "NVARCHAR(60)", IsRequired = true)]
        [DataMember]
        public String RFIDSerialNumber { get; set; }

        /// <summary>
        /// Serial quantity is a whole number, unlike the four-decimal quantity on the line.
        /// </summary>
        [ApiMember(Description = "Item Quantity", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 ItemQuantity { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public String ItemRemark1 { get; set; }

        [ApiMember(Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String ItemRemark2 { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String CreateBy { get; set; }

        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String EditBy { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        [ApiMember(Description = "Record Stamp. Set to 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 Stamp { get; set; }

        /// <summary>
        /// The four Match fields record how this serial ties to an item on another document: the
        /// type of match, that document's number, its item number, and a two-character flag for
        /// whether the match is active.
        /// </summary>
        [ApiMember(Description = "Indicates whether the match is active or not", DataType = "NVARCHAR(2)", IsRequired = true)]
        [DataMember]
        public String MatchIsActive { get; set; }

        [ApiMember(Description = "Type of the match", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public String MatchType { get; set; }

        [ApiMember(Description = "Document number of the match", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public String MatchDocumentNo { get; set; }

        [ApiMember(Description = "Item number of the match", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 MatchItemNo { get; set; }
    }

    /// <summary>
    /// A reduced serial shape that is returned inside AcRFIDCyrivelStockAdjustmentDGETSimple.
    /// </summary>
    [Alias("AcRFIDCyrivelStockAdjustmentDSerial")]
    public class AcRFIDCyrivelStockAdjustmentDSerialSimple
    {
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentDSerialID { get; set; }

        /// <summary>
        /// The foreign key points to the reduced line type, not to the full one, so reference
        /// loading works only from AcRFIDCyrivelStockAdjustmentDGETSimple.
        /// </summary>
        [ApiMember(Description = "Stock Adjustment Document Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [ServiceStack.DataAnnotations.ForeignKey(typeof(AcRFIDCyrivelStockAdjustmentDGETSimple))]
        [DataMember]
        public String AcRFIDCyrivelStockAdjustmentMID { get; set; }

        /// <summary>
        /// Only the key, document number, item, stock, serial number and quantity columns are read
        /// through this view. Match, remark and audit columns are reachable only through the full
        /// serial class.
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 ItemNo { get; set; }

        [ApiMember(Description = "Item Display Sequence", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal ItemDisplaySeq { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCompanyID { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public String AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcStockUOMID { get; set; }

        [ApiMember(Description = "RFID Serial Number", DataType = "NVARCHAR(60)", IsRequired = true)]
        [DataMember]
        public String RFIDSerialNumber { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 ItemQuantity { get; set; }
    }

    /// <summary>
    /// Input shape for posting a line. It has no record ID, document number, company, adjustment
    /// type, prices, totals or audit fields, so these must come from elsewhere before a full line
    /// can be stored.
    /// </summary>
    [Alias("AcRFIDCyrivelStockAdjustmentD")]
    public class AcRFIDCyrivelStockAdjustmentDPOSTSimple
    {
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public Int32 ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public String AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcStockUOMID { get; set; }

        [ApiMember(Description = "Item Quantity. Always positive input expected.", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public Decimal ItemQuantity { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public String ItemRemark1 { get; set; }

        /// <summary>
        /// NotMapped marks this list as not being a column of the aliased line table. Each entry is
        /// a plain serial number string rather than a serial row, so it carries no IDs, quantities
        /// or match data of its own.
        /// </summary>
        [ApiMember(Description = "RFID Serial Numbers", DataType = "List<NVARCHAR(60)>", IsRequired = true)]
        [DataMember]
        [NotMapped]
        public List<String> RFIDSerialNumbers { get; set; }
    }
}
