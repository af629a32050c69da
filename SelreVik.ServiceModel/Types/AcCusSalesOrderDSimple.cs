/*
 * Holds a reduced sales-order line: the fields marked compulsory plus three extras. The OrmLite
 * Alias maps it onto the same table as the full line type, so it reads and writes a subset of that
 * row's columns. It has no methods and computes no totals, so the gross and total figures it
 * carries are stored as given.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// With this Alias, OrmLite uses the AcCusSalesOrderD table name instead of the class name. Row
    /// ID, tax, currency and audit columns are not members of this class, so this type cannot set
    /// them.
    /// </summary>
    [Alias("AcCusSalesOrderD")]
    public class AcCusSalesOrderDSimple
    {
        //Must provide
        [ApiMember(Description = "Sales Order Number", IsRequired = true)]
        [DataMember]
        public string AcCusSalesOrderMID { get; set; }


        /// <summary>
        /// Unlike the full type's metadata, this one states that ItemNo must not repeat within one
        /// order; nothing in this class enforces it.
        /// </summary>
        [ApiMember(Description = "Item Number. Unique in a document.", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }


        [ApiMember(Description = "Stock ID", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }


        [ApiMember(Description = "Stock UOM ID", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }


        [ApiMember(Description = "Item Unit Price", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }


        [ApiMember(Description = "Item Quantity", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }


        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [ Item Quantity ]", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }


        [ApiMember(Description = "Item Discount Amount", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }


        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }


        [ApiMember(Description = "Item Remark 1", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }

        //--------- Above is Compulsory ---------
        public string AcAccountDepartmentID { get; set; }
        /// <summary>
        /// These trailing members carry neither ApiMember nor DataMember, so they appear in no API
        /// metadata documentation, unlike the compulsory fields above.
        /// </summary>
        public string AccountNoItem { get; set; }
        public string ItemRemark3 { get; set; }
    }
}
