using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Stock Transfer Detail
    /// </summary>
    [DataContract()]
    public partial class AcStockTransferD
    {
        /// <summary>
        /// Record ID. Recommend use GUID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Record ID. Recommend use GUID", DataType="NVARCHAR(40)", IsRequired=true)]
        [PrimaryKey]
        public string AcStockTransferDID { get; set; }

        /// <summary>
        /// Stock Transfer Document Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Transfer Document Number", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcStockTransferMID { get; set; }

        /// <summary>
        /// Item Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Number", DataType="INT", IsRequired=true)]
        public int ItemNo { get; set; }

        /// <summary>
        /// Item Display Sequence
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Display Sequence", DataType="NUMERIC(18,2)", IsRequired=true)]
        public decimal ItemDisplaySeq { get; set; }

        /// <summary>
        /// Company ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Company ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// Stock ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock ID", DataType="NVARCHAR(40)", IsRequired=true)]
        public string AcStockID { get; set; }

        /// <summary>
        /// Stock UOM ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock UOM ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Item Unit Cost
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Unit Cost", DataType="NUMERIC(18,4)", IsRequired=true)]
        public decimal ItemUnitPrice { get; set; }

        /// <summary>
        /// Item Unit Price
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Unit Price", DataType="NUMERIC(18,4)", IsRequired=true)]
        public decimal ItemUnitCost { get; set; }

        /// <summary>
        /// Item Quantity
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Quantity", DataType="NUMERIC(18,4)", IsRequired=true)]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Item Total Cost. [(Unit Cost x Quantity)]
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Total Cost. [(Unit Cost x Quantity)]", DataType="NUMERIC(18,2)", IsRequired=true)]
        public decimal ItemTotalCost { get; set; }

        /// <summary>
        /// Item Total Price. [(Unit Price x Quantity)]
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Total Price. [(Unit Price x Quantity)]", DataType="NUMERIC(18,2)", IsRequired=true)]
        public decimal ItemTotalPrice { get; set; }

        /// <summary>
        /// Item Remark 1
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Remark 1", DataType="NVARCHAR(MAX)", IsRequired=true)]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Item Remark 2. RichText format
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Remark 2. RichText format", DataType="NVARCHAR(20)", IsRequired=false)]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Match Is Active
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Is Active", DataType="NVARCHAR(1)", IsRequired=true)]
        public string MatchIsActive { get; set; }

        /// <summary>
        /// Match Type
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Type", DataType="NVARCHAR(20)", IsRequired=true)]
        public string MatchType { get; set; }

        /// <summary>
        /// Match Document No
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Document No", DataType="NVARCHAR(20)", IsRequired=true)]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Match Item No
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Item No", DataType="INT", IsRequired=true)]
        public int MatchItemNo { get; set; }

        /// <summary>
        /// Create By
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create By", DataType="NVARCHAR(20)", IsRequired=true)]
        public string CreateBy { get; set; }

        /// <summary>
        /// Create Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Edit By
        /// </summary>
        [DataMember]
        [ApiMember(Description="Edit By", DataType="NVARCHAR(20)", IsRequired=true)]
        public string EditBy { get; set; }

        /// <summary>
        /// Edit Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Edit Date", DataType="DATETIME", IsRequired=true)]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Record Stamp. Set to 0
        /// </summary>
        [DataMember]
        [ApiMember(Description="Record Stamp. Set to 0", DataType="INT", IsRequired=true)]
        public int Stamp { get; set; }

        /// <summary>
        /// Stock Barcode
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Barcode", DataType="NVARCHAR(40)", IsRequired=false)]
        public string StockBarcode { get; set; }

        /// <summary>
        /// Item Remark 3
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Remark 3", DataType="NVARCHAR(MAX)", IsRequired=false)]
        public string ItemRemark3 { get; set; }

        /// <summary>
        /// Stock Transfer Serial List.
        /// </summary>
        [ApiMember(Description="Stock Transfer Serial List.", DataType="List", IsRequired=false)]
        [Reference]
        public List<AcStockTransferDSerial> AcStockTransferDSerial { get; set; }
    }

    [Alias("AcStockTransferDSerial")]
    public partial class AcStockTransferDSerial
    {
        /// <summary>
        /// Primary key of one serial row, stored as NVARCHAR(40) and marked both PrimaryKey and
        /// Required, so every serial row needs its own non-null ID. The row does not hold
        /// AcStockTransferDID. It points to its detail line through AcStockTransferMID plus ItemNo,
        /// so these two values must match the owning AcStockTransferD. One detail line can own many
        /// serial rows through the AcStockTransferDSerial list, one row for each StockSerialNumber,
        /// and each row carries an ItemQuantity of 1.
        /// </summary>
        [DataMember]
        [ApiMember(Description="Primary Key", DataType="NVARCHAR(40)", IsRequired=true)]
        [PrimaryKey]
        [Required]
        public string AcStockTransferDSerialID { get; set; }

        /// <summary>
        /// Stock Transfer Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Transfer Number", DataType="NVARCHAR(20)", IsRequired=true)]
        [Required]
        public string AcStockTransferMID { get; set; }

        /// <summary>
        /// Item Number (Referred to AcSupInvoiceD.ItemNo)
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Number (Referred to AcSupInvoiceD.ItemNo)", DataType="INTEGER", IsRequired=true)]
        [Required]
        public int ItemNo { get; set; }

        /// <summary>
        /// Item Display Sequence. Default 0.
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Display Sequence. Default 0.", DataType="NUMERIC(18,2)", IsRequired=true)]
        public decimal ItemDisplaySeq { get; set; }

        /// <summary>
        /// Company ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Company ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// Stock ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcStockID { get; set; }

        /// <summary>
        /// Stock UOM ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock UOM ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Stock Serial Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Serial Number", DataType="NVARCHAR(40)", IsRequired=true)]
        public string StockSerialNumber { get; set; }

        /// <summary>
        /// Item Remark 1
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Remark 1", DataType="NVARCHAR(MAX)", IsRequired=false)]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Item Remark 2
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Remark 2", DataType="NVARCHAR(MAX)", IsRequired=false)]
        public string ItemRemark2 { get; set; }

        /// <summary>
        /// Item Quantity. Always 1.
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Quantity. Always 1.", DataType="INT", IsRequired=true)]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Create By
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create By", DataType="NVARCHAR(20)", IsRequired=true)]
        public string CreateBy { get; set; }

        /// <summary>
        /// Create Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Edit By
        /// </summary>
        [DataMember]
        [ApiMember(Description="Edit By", DataType="NVARCHAR(20)", IsRequired=true)]
        public string EditBy { get; set; }

        /// <summary>
        /// Create Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Record Stamp. Always 0
        /// </summary>
        [DataMember]
        [ApiMember(Description="Record Stamp. Always 0", DataType="INT", IsRequired=true)]
        public int Stamp { get; set; }

        /// <summary>
        /// Match Is Active (Y/N)
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Is Active (Y/N)", DataType="NVARCHAR(1)", IsRequired=true)]
        public string MatchIsActive { get; set; }

        /// <summary>
        /// Match Document Type
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Document Type", DataType="NVARCHAR(20)", IsRequired=false)]
        public string MatchType { get; set; }

        /// <summary>
        /// Match Document Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Document Number", DataType="NVARCHAR(20)", IsRequired=false)]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Match Document Item Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Document Item Number", DataType="INTEGER", IsRequired=true)]
        public int MatchItemNo { get; set; }
    }

    [Alias("AcStockTransferDSerial")]
    public partial class AcStockTransferDSerialSimple
    {
        /// <summary>
        /// Stock Transfer Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Transfer Number", DataType="NVARCHAR(20)", IsRequired=false)]
        [Required]
        [ForeignKey(typeof(AcStockTransferDSimple))]
        public string AcStockTransferMID { get; set; }

        /// <summary>
        /// Item Number (Referred to AcSupInvoiceD.ItemNo)
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Number (Referred to AcSupInvoiceD.ItemNo)", DataType="INTEGER", IsRequired=false)]
        [Required]
        [ForeignKey(typeof(AcStockTransferDSimple))]
        public int ItemNo { get; set; }

        /// <summary>
        /// Stock ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock ID", DataType="NVARCHAR(20)", IsRequired=false)]
        public string AcStockID { get; set; }

        /// <summary>
        /// Stock UOM ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock UOM ID", DataType="NVARCHAR(20)", IsRequired=false)]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Stock Serial Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Serial Number", DataType="NVARCHAR(40)", IsRequired=true)]
        public string StockSerialNumber { get; set; }

        /// <summary>
        /// Item Quantity. Always 1.
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Quantity. Always 1.", DataType="INT", IsRequired=false)]
        public decimal ItemQuantity { get; set; }
    }

    [Alias("AcStockTransferD")]
    public partial class AcStockTransferDSimple
    {
        /// <summary>
        /// Record ID. Recommend use GUID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Record ID. Recommend use GUID", DataType="NVARCHAR(40)", IsRequired=true)]
        [PrimaryKey]
        public string AcStockTransferDID { get; set; }

        /// <summary>
        /// Stock Transfer Document Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Transfer Document Number", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcStockTransferMID { get; set; }

        /// <summary>
        /// Item Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Number", DataType="INT", IsRequired=true)]
        public int ItemNo { get; set; }

        /// <summary>
        /// Stock ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock ID", DataType="NVARCHAR(40)", IsRequired=true)]
        public string AcStockID { get; set; }

        /// <summary>
        /// Stock UOM ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock UOM ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Item Quantity
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Quantity", DataType="NUMERIC(18,4)", IsRequired=true)]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Item Remark 1
        /// </summary>
        [DataMember]
        [ApiMember(Description="Item Remark 1", DataType="NVARCHAR(MAX)", IsRequired=true)]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Match Is Active
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Is Active", DataType="NVARCHAR(1)", IsRequired=true)]
        public string MatchIsActive { get; set; }

        /// <summary>
        /// Match Type
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Type", DataType="NVARCHAR(20)", IsRequired=true)]
        public string MatchType { get; set; }

        /// <summary>
        /// Match Document No
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Document No", DataType="NVARCHAR(20)", IsRequired=true)]
        public string MatchDocumentNo { get; set; }

        /// <summary>
        /// Match Item No
        /// </summary>
        [DataMember]
        [ApiMember(Description="Match Item No", DataType="INT", IsRequired=true)]
        public int MatchItemNo { get; set; }

        /// <summary>
        /// Stock Transfer Serial List.
        /// </summary>
        [ApiMember(Description="Stock Transfer Serial List.", DataType="List", IsRequired=false)]
        [Reference]
        public List<AcStockTransferDSerialSimple> AcStockTransferDSerial { get; set; }
    }

    /// <summary>
    /// Stock Transfer Master
    /// </summary>
    [DataContract()]
    public partial class AcStockTransferM
    {
        /// <summary>
        /// Stock Transfer Document Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Transfer Document Number", DataType="NVARCHAR(20)", IsRequired=true)]
        [PrimaryKey]
        public string AcStockTransferMID { get; set; }

        /// <summary>
        /// Location ID From
        /// </summary>
        [DataMember]
        [ApiMember(Description="Location ID From", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcLocationIDFrom { get; set; }

        /// <summary>
        /// Location ID To
        /// </summary>
        [DataMember]
        [ApiMember(Description="Location ID To", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcLocationIDTo { get; set; }

        /// <summary>
        /// Document Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Document Date", DataType="DATE", IsRequired=true)]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Total Cost detail
        /// </summary>
        [DataMember]
        [ApiMember(Description="Total Cost detail", DataType="NUMERIC(18,2)", IsRequired=true)]
        public decimal DocumentTotalCost { get; set; }

        /// <summary>
        /// Total Price detail
        /// </summary>
        [DataMember]
        [ApiMember(Description="Total Price detail", DataType="NUMERIC(18,2)", IsRequired=true)]
        public decimal DocumentTotalPrice { get; set; }

        /// <summary>
        /// Reference Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Reference Number", DataType="NVARCHAR(20)", IsRequired=false)]
        public string RefDocumentNo { get; set; }

        /// <summary>
        /// Document Remark
        /// </summary>
        [DataMember]
        [ApiMember(Description="Document Remark", DataType="NVARCHAR(100)", IsRequired=false)]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// Extra Remark 1
        /// </summary>
        [DataMember]
        [ApiMember(Description="Extra Remark 1", DataType="NVARCHAR(100)", IsRequired=false)]
        public string ExtraRemark1 { get; set; }

        /// <summary>
        /// Extra Remark 2
        /// </summary>
        [DataMember]
        [ApiMember(Description="Extra Remark 2", DataType="NVARCHAR(100)", IsRequired=false)]
        public string ExtraRemark2 { get; set; }

        /// <summary>
        /// Extra Remark 3
        /// </summary>
        [DataMember]
        [ApiMember(Description="Extra Remark 3", DataType="NVARCHAR(100)", IsRequired=false)]
        public string ExtraRemark3 { get; set; }

        /// <summary>
        /// Extra Remark 4
        /// </summary>
        [DataMember]
        [ApiMember(Description="Extra Remark 4", DataType="NVARCHAR(100)", IsRequired=false)]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// Document Note
        /// </summary>
        [DataMember]
        [ApiMember(Description="Document Note", DataType="NVARCHAR(MAX)", IsRequired=false)]
        public string DocumentNote { get; set; }

        /// <summary>
        /// Is Cancel. Obsoleted. Default N
        /// </summary>
        [DataMember]
        [ApiMember(Description="Is Cancel. Obsoleted. Default N", DataType="NVARCHAR(1)", IsRequired=true)]
        public string IsCancel { get; set; }

        /// <summary>
        /// Ship From Address 1
        /// </summary>
        [DataMember]
        [ApiMember(Description="Ship From Address 1", DataType="NVARCHAR(100)", IsRequired=true)]
        public string ShipFromAddress1 { get; set; }

        /// <summary>
        /// Ship From Address 2
        /// </summary>
        [DataMember]
        [ApiMember(Description="Ship From Address 2", DataType="NVARCHAR(100)", IsRequired=true)]
        public string ShipFromAddress2 { get; set; }

        /// <summary>
        /// Ship From Address 3
        /// </summary>
        [DataMember]
        [ApiMember(Description="Ship From Address 3", DataType="NVARCHAR(100)", IsRequired=true)]
        public string ShipFromAddress3 { get; set; }

        /// <summary>
        /// Ship From Address 4
        /// </summary>
        [DataMember]
        [ApiMember(Description="Ship From Address 4", DataType="NVARCHAR(100)", IsRequired=true)]
        public string ShipFromAddress4 { get; set; }

        /// <summary>
        /// Ship From Phone 1
        /// </summary>
        [DataMember]
        [ApiMember(Description="Ship From Phone 1", DataType="NVARCHAR(100)", IsRequired=true)]
        public string ShipFromPhone1 { get; set; }

        /// <summary>
        /// Ship From Phone 2
        /// </summary>
        [DataMember]
        [ApiMember(Description="Ship From Phone 2", DataType="NVARCHAR(100)", IsRequired=true)]
        public string ShipFromPhone2 { get; set; }

        /// <summary>
        /// Ship From Fax
        /// </summary>
        [DataMember]
        [ApiMember(Description="Ship From Fax", DataType="NVARCHAR(100)", IsRequired=true)]
        public string ShipFromFax { get; set; }

        /// <summary>
        /// Vehicle ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Vehicle ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcVehicleID { get; set; }

        /// <summary>
        /// Driver ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Driver ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcDriverID { get; set; }

        /// <summary>
        /// Create By
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create By", DataType="NVARCHAR(20)", IsRequired=true)]
        public string CreateBy { get; set; }

        /// <summary>
        /// Create Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Edit By
        /// </summary>
        [DataMember]
        [ApiMember(Description="Edit By", DataType="NVARCHAR(20)", IsRequired=true)]
        public string EditBy { get; set; }

        /// <summary>
        /// Create Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Record Stamp. Always 0
        /// </summary>
        [DataMember]
        [ApiMember(Description="Record Stamp. Always 0", DataType="INT", IsRequired=true)]
        public int Stamp { get; set; }
    }

    [DataContract()]
    [Alias("AcStockTransferM")]
    public partial class AcStockTransferMSimple
    {
        /// <summary>
        /// Stock Transfer Document Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Stock Transfer Document Number", DataType="NVARCHAR(20)", IsRequired=true)]
        [PrimaryKey]
        public string AcStockTransferMID { get; set; }

        /// <summary>
        /// Location ID From
        /// </summary>
        [DataMember]
        [ApiMember(Description="Location ID From", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcLocationIDFrom { get; set; }

        /// <summary>
        /// Location ID To
        /// </summary>
        [DataMember]
        [ApiMember(Description="Location ID To", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcLocationIDTo { get; set; }

        /// <summary>
        /// Document Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Document Date", DataType="DATE", IsRequired=true)]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Reference Number
        /// </summary>
        [DataMember]
        [ApiMember(Description="Reference Number", DataType="NVARCHAR(20)", IsRequired=false)]
        public string RefDocumentNo { get; set; }

        /// <summary>
        /// Document Remark
        /// </summary>
        [DataMember]
        [ApiMember(Description="Document Remark", DataType="NVARCHAR(100)", IsRequired=false)]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// Extra Remark 1
        /// </summary>
        [DataMember]
        [ApiMember(Description="Extra Remark 1", DataType="NVARCHAR(100)", IsRequired=false)]
        public string ExtraRemark1 { get; set; }

        /// <summary>
        /// Extra Remark 2
        /// </summary>
        [DataMember]
        [ApiMember(Description="Extra Remark 2", DataType="NVARCHAR(100)", IsRequired=false)]
        public string ExtraRemark2 { get; set; }

        /// <summary>
        /// Extra Remark 3
        /// </summary>
        [DataMember]
        [ApiMember(Description="Extra Remark 3", DataType="NVARCHAR(100)", IsRequired=false)]
        public string ExtraRemark3 { get; set; }

        /// <summary>
        /// Extra Remark 4
        /// </summary>
        [DataMember]
        [ApiMember(Description="Extra Remark 4", DataType="NVARCHAR(100)", IsRequired=false)]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// Vehicle ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Vehicle ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcVehicleID { get; set; }

        /// <summary>
        /// Driver ID
        /// </summary>
        [DataMember]
        [ApiMember(Description="Driver ID", DataType="NVARCHAR(20)", IsRequired=true)]
        public string AcDriverID { get; set; }

        /// <summary>
        /// Create By
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create By", DataType="NVARCHAR(20)", IsRequired=true)]
        public string CreateBy { get; set; }

        /// <summary>
        /// Create Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Edit By
        /// </summary>
        [DataMember]
        [ApiMember(Description="Edit By", DataType="NVARCHAR(20)", IsRequired=true)]
        public string EditBy { get; set; }

        /// <summary>
        /// Create Date
        /// </summary>
        [DataMember]
        [ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// Record Stamp. Always 0
        /// </summary>
        [DataMember]
        [ApiMember(Description="Record Stamp. Always 0", DataType="INT", IsRequired=true)]
        public int Stamp { get; set; }
        [DataMember]
        public string IsCancel { get; set; }
    }
}
