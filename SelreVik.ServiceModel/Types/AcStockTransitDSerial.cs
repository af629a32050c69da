/*
 * Defines two row shapes for the same serial-number table, where each row is one serialized unit
 * of a stock transit detail line. AcStockTransitDSerial carries every column, including display
 * order, company, remarks, audit fields and matching data. AcStockTransitDSerialSimple carries
 * only the key, the header and item numbers that tie a row to its detail line, the stock and unit
 * IDs, the serial number and the quantity. Both read and write the same rows, but the simple shape
 * does so only through the columns it declares.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// The alias fixes the table name, so renaming the class does not move the data;
    /// AcStockTransitDSerialSimple below uses the same alias.
    /// </summary>
    [Alias("AcStockTransitDSerial")]
    public class AcStockTransitDSerial
    {
        /// <summary>
        /// [Required] and [PrimaryKey] make this a non-null unique key that nothing here generates,
        /// so the caller must supply a distinct value for each row.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Primary Key", IsRequired = true)]
        [DataMember]
        [Required]
        [PrimaryKey]
        public string AcStockTransitDSerialID { get; set; }

        /// <summary>
        /// Together with ItemNo, the header number says which detail line of a transit document
        /// this serial belongs to.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Transit Number", IsRequired = true)]
        [DataMember]
        [Required]
        public string AcStockTransitMID { get; set; }

        /// <summary>
        /// ItemNo is an int and can never be null, so [Required] here only adds a NOT NULL
        /// constraint to the column.
        /// </summary>
        [ApiMember(DataType = "INTEGER", Description = "Item Number (Referred to AcSupInvoiceD.ItemNo)",
            IsRequired = true)]
        [DataMember]
        [Required]
        public int ItemNo { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence. Default 0.", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Serial Number", IsRequired = true)]
        [DataMember]
        public string StockSerialNumber { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = false)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 2", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Each row is one serial-numbered unit, documented as quantity 1; the decimal type matches
        /// ItemQuantity on the detail line.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Item Quantity. Always 1.", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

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

        /// <summary>
        /// Documented as a single Y or N character; the Match fields below name the document type,
        /// number and item that this serial is matched against.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(1)", Description = "Match Is Active (Y/N)", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Type", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Match Document Number", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        [ApiMember(DataType = "INTEGER", Description = "Match Document Item Number", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }
    }

    /// <summary>
    /// Maps to the same table as AcStockTransitDSerial but declares fewer columns, so loading this
    /// type reads only these columns and saving it writes only these.
    /// </summary>
    [Alias("AcStockTransitDSerial")]
    public class AcStockTransitDSerialSimple
    {
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Primary Key", IsRequired = true)]
        [DataMember]
        [Required]
        [PrimaryKey]
        public string AcStockTransitDSerialID { get; set; }

        /// <summary>
        /// Marked [Required] for the table while the docs say not required. The foreign key is
        /// declared against AcStockTransitDSimple.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Transit Number", IsRequired = false)]
        [Required][ForeignKey(typeof(AcStockTransitDSimple))]
        [DataMember]
        public string AcStockTransitMID { get; set; }

        /// <summary>
        /// This field and AcStockTransitMID both point at AcStockTransitDSimple, whose
        /// AcStockTransitDSerial reference list holds rows of this type.
        /// </summary>
        [ApiMember(DataType = "INTEGER", Description = "Item Number (Referred to AcSupInvoiceD.ItemNo)", IsRequired = false)]
        [Required][ForeignKey(typeof(AcStockTransitDSimple))]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock ID", IsRequired = false)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = false)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Apart from the key, this is the only field documented as required in this shape.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Serial Number", IsRequired = true)]
        [DataMember]
        public string StockSerialNumber { get; set; }

        [ApiMember(DataType = "INT", Description = "Item Quantity. Always 1.", IsRequired = false)]
        [DataMember]
        public decimal ItemQuantity { get; set; }
    }
}
