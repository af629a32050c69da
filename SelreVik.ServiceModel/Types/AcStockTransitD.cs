using System;
using System.Runtime.Serialization;
using ServiceStack;
using System.Collections.Generic;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Header-less line record for one item on a stock transit document. Because the class carries
    /// [DataContract], only members marked [DataMember] are serialized, so the serial list at the
    /// end is left out of the wire format and is filled only by reference loading.
    /// </summary>
    [DataContract]
    public class AcStockTransitD
    {
        /// <summary>
        /// Primary key of the line table. It is independent of AcStockTransitMID and ItemNo, so one
        /// document/item pair can still exist under two different IDs unless callers keep it
        /// unique.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcStockTransitDID { get; set; }

        /// <summary>
        ///     Document No. (Header)
        ///     Required
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock Transit Document Number", IsRequired = true)]
        [DataMember]
        public string AcStockTransitMID { get; set; }

        /// <summary>
        ///     Item Number
        ///     Required Default 0
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        /// <summary>
        ///     Item Display Sequence
        ///     Required Default 0
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Display Sequence", IsRequired = true)]
        [DataMember]
        public decimal ItemDisplaySeq { get; set; }

        /// <summary>
        ///     Company ID
        ///     Required
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        ///     Stock ID
        ///     Required
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        /// <summary>
        ///     UOM ID
        ///     Required
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        ///     Unit Selling Price
        ///     Suggested/Default from Stock UOM Unit Price
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        /// <summary>
        ///     Unit Cost
        ///     Suggested/Default from Stock UOM Unit Cost
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Cost", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitCost { get; set; }

        /// <summary>
        ///     Item Quantity
        ///     Required
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        ///     Total Cost
        ///     Suggested/Default from OrderQty * Unit Cost
        ///     NOTE: TotalCost may or may not includes the Transit F.
        ///     Refer to Stock Transit Settings for specific.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Cost. [(Unit Cost x Quantity)]",
            IsRequired = true)]
        [DataMember]
        public decimal ItemTotalCost { get; set; }

        /// <summary>
        ///     Total Price
        ///     Suggested/Default from OrderQty * Unit Price
        ///     NOTE: TotalPrice may or may not includes the Transit F.
        ///     Refer to Stock Transit Settings for specific.
        /// </summary>
        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Price. [(Unit Price x Quantity)]",
            IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// Documented as required, but no annotation here enforces it. A null value passes through
        /// the type unchanged.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Stored as NVARCHAR(20) in the docs, so the text held here is limited to 20 characters at
        /// the column.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Item Remark 2. RichText format", IsRequired = false)]
        [DataMember]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// The line-level match fields point at another document's line. MatchDocumentNo and
        /// MatchItemNo are read together as one reference.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR", Description = "MatchIsActive", IsRequired = true)]
        [DataMember]
        public string MatchIsActive { get; set; }

        /// <summary>
        /// The column length is not stated in the docs. The serial record documents the same field
        /// as NVARCHAR(20).
        /// </summary>
        [ApiMember(DataType = "NVARCHAR", Description = "MatchType", IsRequired = false)]
        [DataMember]
        public string MatchType { get; set; }

        /// <summary>
        /// Paired with MatchItemNo. An int cannot be null, so an unmatched line still carries a
        /// MatchItemNo, which is 0 unless set.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR", Description = "MatchDocumentNo", IsRequired = false)]
        [DataMember]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Required, so it is always sent. Readers can tell there is no match only from
        /// MatchDocumentNo or MatchIsActive, not from this value.
        /// </summary>
        [ApiMember(DataType = "INT", Description = "MatchItemNo", IsRequired = true)]
        [DataMember]
        public int MatchItemNo { get; set; }

        /// <summary>
        ///     Create By
        ///     Not Required
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Create By", IsRequired = true)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        ///     Create Date
        ///     Not Required
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Create Date", IsRequired = true)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        /// <summary>
        ///     Edit By
        ///     Not Required
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Edit By", IsRequired = true)]
        [DataMember]
        public string EditBy { get; set; }

        /// <summary>
        ///     Edit Date
        ///     Not Required
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "DATETIME", Description = "Edit Date", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        ///     Stamp for the record. Always 0
        ///     Set By System
        /// </summary>
        [ApiMember(DataType = "INT", Description = "Record Stamp. Set to 0", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// Optional barcode. It is carried alongside AcStockID and is never used to look up the
        /// stock here.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock Barcode", IsRequired = false)]
        [DataMember]
        public string StockBarcode { get; set; }

        /// <summary>
        /// NVARCHAR(MAX), unlike Remark 2, so long text fits here.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 3", IsRequired = false)]
        [DataMember]
        public string ItemRemark3 { get; set; }

        // Optional for fetching. IGNORE this field for POST/PUT/DELETE
        [ApiMember(DataType = "List", Description = "Stock Transit Serial List.", IsRequired = false)]
        [Reference]
        public List<AcStockTransitDSerial> AcSupInvoiceDSerialSimple { get; set; }
    }
}
