using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// Alias maps this class to the AcJallaFenOrderItem table despite its different name. One row
    /// per order line, linked to the order by AcJallaFenOrderMId.
    /// </summary>
    [Alias("AcJallaFenOrderItem")]
    public class JallaFenOrderItem
    {
        public string AcJallaFenOrderItemId { get; set; }
        public string AcJallaFenOrderMId { get; set; }
        public string OrderId { get; set; }
        public string AcJallaFenItemID { get; set; } // OriginalReferenceID
        public string JallaFenItemID { get; set; } // GrabItemID
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
        public int Quantity { get; set; }
        public int OriQuantity { get; set; }
        public int ItemNo { get; set; }
        public decimal Price { get; set; }
        public decimal Tax { get; set; }
        public string Specifications { get; set; }
        public string ItemStatus { get; set; }
    }
}
