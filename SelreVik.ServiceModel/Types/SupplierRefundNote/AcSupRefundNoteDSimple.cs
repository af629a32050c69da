/*
 * Gives a reduced view of the same supplier refund note detail rows. It carries only identifying,
 * quantity, price and total columns, plus two read-only e-invoice codes. Through its OrmLite alias
 * it maps to the table used by the full detail type, so it can read lines without loading every
 * amount and tax column.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.SupplierRefundNote
{
    /// <summary>
    /// The alias points OrmLite at the AcSupRefundNoteD table instead of a table named after this
    /// class. Reads and writes therefore reach the same rows as the full type.
    /// </summary>
    [Alias("AcSupRefundNoteD")]
    public class AcSupRefundNoteDSimple
    {
        /// <summary>
        /// The key is the same column as in the full type, so a row read through either class
        /// carries the same identifier.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(40)", Description = "Record ID. Recommend use GUID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupRefundNoteDID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Refund Note Number", IsRequired = true)]
        [DataMember]
        public string AcSupRefundNoteMID { get; set; }

        [ApiMember(DataType = "INT", Description = "Item Number", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(DataType = "NVARCHAR(40)", Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(DataType = "NUMERIC(18,4)", Description = "Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Discount Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        [ApiMember(DataType = "NUMERIC(18,2)", Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        /// <summary>
        /// Both e-invoice codes are marked read-only and optional here. Their values come from the
        /// stored row rather than from anything this class derives.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Item Classification Code (Read-Only)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "E-Invoice Item Tax Type Code (Read-Only)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }
        /// <summary>
        /// As in the full type, this property is serialized but has no [ApiMember] metadata.
        /// </summary>
        [DataMember]
        public string ItemTaxInput { get; set; }
    }
}
