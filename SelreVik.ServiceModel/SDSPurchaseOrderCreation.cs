/*
 * POST /QuavilorSDS/request body for a purchase order: header fields plus item lines. Names are
 * camelCase to match the incoming keys. The date stays a string, and item amounts are nullable, so
 * an absent amount reads as null rather than 0.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Collections.Generic;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Quavilor SDS PO Creation API (Quavilor -> MD)")]
    [TagAttribute(Name = "Quavilor SDS Module")]
    [Route("/QuavilorSDS/request", "POST")]
    public class SDSPurchaseOrderCreation : IReturn<SDSPurchaseOrderCreationResponse>
    {
        public string poNumber { get; set; }
        public string siteCode { get; set; }
        public string orderDate { get; set; }
        public string deliveryMode { get; set; }
        public string paymentMethod { get; set; }
        public string comment { get; set; }
        /// <summary>
        /// Null if the sender omits items entirely.
        /// </summary>
        public List<SDSPurchaseOrderItem> items { get; set; }

        public class SDSPurchaseOrderItem
        {
            public string bundleCode { get; set; }
            public string modelCode { get; set; }
            public decimal? orderQuantity { get; set; }
            public decimal? price { get; set; }
            public decimal? discount { get; set; }
            public decimal? discountedPrice { get; set; }
            public decimal? totalPrice { get; set; }
            public string taxcode { get; set; }
        }
    }
}
