/*
 * Holds one line of a supplier credit note as a plain data class. OrmLite maps it to a table
 * through its alias, ApiMember attributes describe each field in the service metadata, and
 * DataMember marks the serialized properties. It only carries values, and no property computes,
 * validates or refers to another.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.SupplierCreditNote
{
    /// <summary>
    /// The alias maps this class to the AcSupCreditNoteD table instead of a table named after the
    /// class.
    /// </summary>
    [Alias("AcSupCreditNoteD")]
    public class AcSupCreditNoteDSimple
    {
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember] public string AcSupCreditNoteMID { get; set; }

        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember] public int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember] public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember] public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember] public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember] public decimal ItemQuantity { get; set; }

        /// <summary>
        /// The totals are stored as given, and nothing here derives or checks them. For example, a
        /// unit price of 10.5000 and a quantity of 4 give a gross total of 42.00, and a discount of
        /// 2.00 leaves a total price of 40.00.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal ItemGrossTotal { get; set; }

        [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal ItemDiscountAmount { get; set; }

        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember] public decimal ItemTotalPrice { get; set; }

        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember] public string ItemRemark1 { get; set; }

        [ApiMember(Description = "Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember] public string MatchIsActive { get; set; }

        [ApiMember(Description = "Match Document Type. Valid Value: Supplier Invoice", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string MatchType { get; set; }

        [ApiMember(Description = "Match Document Number.", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string MatchDocumentNo { get; set; }

        /// <summary>
        /// This is required even when MatchIsActive is N. Being an int, it holds 0 if the caller
        /// never sets it.
        /// </summary>
        [ApiMember(Description = "Match Document Item Number. ", DataType = "INT", IsRequired = true)]
        [DataMember] public int MatchItemNo { get; set; }

        [ApiMember(Description = "E-Invoice Item Classification Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string AcEInvoiceItemClassificationID { get; set; }

        [ApiMember(Description = "E-Invoice Item Tax Type Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember] public string AcEInvoiceItemTaxTypeID { get; set; }
        /// <summary>
        /// Unlike the other properties, this one has no ApiMember or DataMember attribute, so it
        /// gets no description in the API metadata.
        /// </summary>
        public string ItemTaxInput { get; set; }
    }
}
