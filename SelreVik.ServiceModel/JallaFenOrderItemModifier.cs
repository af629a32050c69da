/*
 * Stores one modifier of an order line as a row of AcJallaFenOrderItemModifier. It is tied to its
 * line by AcJallaFenOrderItemId and to the whole order by AcJallaFenOrderMId, and it also keeps
 * ItemNo and OrderId.
 */
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel
{
    [Alias("AcJallaFenOrderItemModifier")]
    public class JallaFenOrderItemModifier
    {
        public string AcJallaFenOrderItemModifierId { get; set; }
        public string AcJallaFenOrderItemId { get; set; }
        public string AcJallaFenOrderMId { get; set; }
        public int ItemNo { get; set; }
        public string OrderId { get; set; }
        public string AcJallaFenModifierItemId { get; set; } // OriginalReferenceID
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal Tax { get; set; }
    }
}
