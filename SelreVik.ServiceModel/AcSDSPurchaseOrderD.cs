/*
 * One line of a purchase order, mapped to table AcSDSPurchaseOrderD with a string key, alongside
 * header and audit columns.
 */
using ServiceStack.DataAnnotations;
using System;

namespace SelreVik.ServiceModel
{
    [Alias("AcSDSPurchaseOrderD")]
    public class AcSDSPurchaseOrderD
    {
        [PrimaryKey]
        public string AcSDSPurchaseOrderDID { get; set; }
        /// <summary>
        /// Holds the AcSDSPurchaseOrderMID of the AcSDSPurchaseOrderM header row this line belongs
        /// to. No attribute here enforces the link.
        /// </summary>
        public string AcSDSPurchaseOrderMID { get; set; }
        public int ItemNo { get; set; }
        public string BundleCode { get; set; }
        public string ModelCode { get; set; }
        /// <summary>
        /// Amounts are non-nullable decimals, so a row built without a value holds 0.
        /// </summary>
        public decimal OrderQuantity { get; set; }
        public decimal Price { get; set; }
        public decimal Discount { get; set; }
        public decimal DiscountedPrice { get; set; }
        public decimal TotalPrice { get; set; }
        public string TaxCode { get; set; }
        public string CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public string EditBy { get; set; }
        public DateTime? EditDate { get; set; }
        public int Stamp { get; set; }
    }
}
