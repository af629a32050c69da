/*
 * Header row of a received purchase order, mapped to table AcSDSPurchaseOrderM and keyed by a
 * string ID. Its fields follow SDSPurchaseOrderCreation's top-level fields, plus company,
 * processing status, error details and audit columns.
 */
using ServiceStack.DataAnnotations;
using System;

namespace SelreVik.ServiceModel
{
    [Alias("AcSDSPurchaseOrderM")]
    public class AcSDSPurchaseOrderM
    {
        [PrimaryKey]
        public string AcSDSPurchaseOrderMID { get; set; }
        public string PONumber { get; set; }
        public string SiteCode { get; set; }
        /// <summary>
        /// The order date is kept both as a DateTime and as text. The request carries orderDate as
        /// a string.
        /// </summary>
        public DateTime OrderDate { get; set; }
        public string OrderDateString { get; set; }
        public string DeliveryMode { get; set; }
        public string PaymentMethod { get; set; }
        public string Comment { get; set; }
        public string AcCompanyID { get; set; }
        public string ProcessStatus { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Non-nullable, unlike CreateDate, so it is DateTime.MinValue if never set.
        /// </summary>
        public DateTime ReceivedDate { get; set; }
        public string CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public string EditBy { get; set; }
        public DateTime? EditDate { get; set; }
        public int Stamp { get; set; }
    }
}
