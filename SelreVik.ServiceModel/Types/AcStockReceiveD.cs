/*
 * Represents one line of a stock receive document, tying a stock item, unit of measure and
 * quantity to the receive header AcStockReceiveMID, with unit and total cost and price. It is the
 * full-width shape of the AcStockReceiveD table, which AcStockReceiveDSimple also maps to with
 * fewer columns. Totals are plain stored values: nothing here multiplies unit values by quantity,
 * so whoever fills the object must keep them in step.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcStockReceiveD
    {
        /// <summary>
        /// A GUID in its usual 36-character text form fits the 40-character width.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)")]
        [PrimaryKey]
        [DataMember]
        public string AcStockReceiveDID { get; set; }

        [ApiMember(IsRequired = true, Description = "Stock Receive Document Number", DataType = "NVARCHAR(20)")]
        [DataMember]
        public string AcStockReceiveMID { get; set; }

        /// <summary>
        /// The line number within one receive document; ItemDisplaySeq below is a separate decimal,
        /// so screen order can be set apart from this number.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Item Number", DataType = "INT")]
        [DataMember]
        public int ItemNo { get; set; }

		[ApiMember(IsRequired = true, Description = "Item Display Sequence", DataType = "NUMERIC(18,2)")]
		[DataMember]
		public decimal ItemDisplaySeq{ get; set; }

        [ApiMember(IsRequired = true, Description = "Company ID", DataType = "NVARCHAR(20)")]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(IsRequired = true, Description = "Stock ID", DataType = "NVARCHAR(40)")]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(IsRequired = true, Description = "Stock UOM ID", DataType = "NVARCHAR(20)")]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Unit values and quantity are given four decimal places in the metadata, totals two.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Item Unit Price", DataType = "NUMERIC(18,4)")]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(IsRequired = true, Description = "Item Unit Cost", DataType = "NUMERIC(18,4)")]
        [DataMember]
        public decimal ItemUnitCost { get; set; }

        [ApiMember(IsRequired = true, Description = "Item Quantity", DataType = "NUMERIC(18,4)")]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Example: unit cost 1.2345 × quantity 3 = 3.7035, which as a two-place total is 3.70;
        /// this class does no rounding and keeps whatever decimal it is given.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Item Total Cost. [(Unit Cost x Quantity)]", DataType = "NUMERIC(18,2)")]
        [DataMember]
        public decimal ItemTotalCost { get; set; }

        /// <summary>
        /// Same rule for price: unit price 2.50 × quantity 4 gives 10.00, set by the caller.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Item Total Price. [(Unit Price x Quantity)]", DataType = "NUMERIC(18,2)")]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        [ApiMember(IsRequired = true, Description = "Item Remark 1", DataType = "NVARCHAR(MAX)")]
        [DataMember]
        public string ItemRemark1 { get; set; }

        [ApiMember(IsRequired = false, Description = "Item Remark 2. RichText format", DataType = "NVARCHAR(20)")]
        [DataMember]
        public string ItemRemark2 { get; set; }

        [ApiMember(IsRequired = true, Description = "Create By", DataType = "NVARCHAR(20)")]
        [DataMember]
        public string CreateBy { get; set; }

        [ApiMember(IsRequired = true, Description = "Create Date", DataType = "DATETIME")]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(IsRequired = true, Description = "Edit By", DataType = "NVARCHAR(20)")]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(IsRequired = true, Description = "Edit Date", DataType = "DATETIME")]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// An int left unset is 0.
        /// </summary>
        [ApiMember(IsRequired = true, Description = "Record Stamp. Set to 0", DataType = "INT")]
        [DataMember]
        public int Stamp { get; set; }

        /// <summary>
        /// Barcode and ItemRemark3 are optional by their metadata and may be left null.
        /// </summary>
        [ApiMember(IsRequired = false, Description = "Stock Barcode", DataType = "NVARCHAR(40)")]
        [DataMember]
        public string StockBarcode { get; set; }

        [ApiMember(IsRequired = false, Description = "Item Remark 3", DataType = "NVARCHAR(MAX)")]
        [DataMember]
        public string ItemRemark3 { get; set; }
    }
}
