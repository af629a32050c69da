/*
 * Offers a narrower view of the same goods return lines: the OrmLite [Alias] maps it onto the
 * AcSupGoodsReturnNoteD table, so reads through it fetch only the header link, item number, stock,
 * price, quantity, totals, first remark and ItemTaxInput columns.
 */
namespace SelreVik.ServiceModel.Types
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using ServiceStack;
    using ServiceStack.DataAnnotations;
    using ServiceStack.Logging;
    using ServiceStack.Web;

    /// <summary>
    /// Without [DataContract] on the class, data-contract serializers treat it as a plain type and
    /// include every public read/write property, whether or not it has [DataMember].
    /// </summary>
    [Alias("AcSupGoodsReturnNoteD")]
    public class AcSupGoodsReturnNoteDSimple
    {
        [ApiMember(DataType="NVARCHAR(20)", Description="Goods Return Number", IsRequired=true)]
        [DataMember]
        public string AcSupGoodsReturnNoteMID { get; set; }

        [ApiMember(DataType="INT", Description="Item Number", IsRequired=true)]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Stock ID", IsRequired=true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(DataType="NVARCHAR(20)", Description="Stock UOM ID", IsRequired=true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Unit Price", IsRequired=true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(DataType="NUMERIC(18,4)", Description="Item Quantity", IsRequired=true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Gross Total. [Item Unit Price] x [Item Quantity]", IsRequired=true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Discount Amount", IsRequired=true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }

        [ApiMember(DataType="NUMERIC(18,2)", Description="Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired=true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }

        [ApiMember(DataType="NVARCHAR(MAX)", Description="Item Remark 1", IsRequired=true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// Has neither ApiMember nor DataMember, so it carries no API description, yet it is still
        /// serialized as a public property.
        /// </summary>
        public string ItemTaxInput { get; set; }
    }
}
