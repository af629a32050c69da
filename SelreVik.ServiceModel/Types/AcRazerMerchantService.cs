/*
 * Same settings shape as AcRazerInvoiceStore with three differences: no MerchantSecretKey,
 * PaymentLinkExpiredInDays held as a string instead of an int, and an extra Stamp string. Copying
 * between the two types therefore means converting the day count between text and number.
 */
using System;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    public class AcRazerMerchantService
    {
        public string AcRazerInvoiceStoreID { get; set; }

        public string AcRazerInvoiceStoreDesc { get; set; }
        public string AcCompanyID { get; set; }
        public string AcLocationID { get; set; }
        public string AcTerminalID { get; set; }
        public string IsActive { get; set; }
        public string MerchantID { get; set; }
        public string MerchantKey { get; set; }
        public string IsSandBox { get; set; }
        public string ServiceUrlSandbox { get; set; }
        public string ServiceUrlProduction { get; set; }
        public string IsPaymentLinkNeverExpired { get; set; }
        /// <summary>
        /// Text here, so "30" has to be parsed to become the int 30 on AcRazerInvoiceStore, and
        /// text that is not a number has no int form.
        /// </summary>
        public string PaymentLinkExpiredInDays { get; set; }
        public string PaymentLinkEmailSubject { get; set; }
        public string AcPaymentCode { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public string EditBy { get; set; }
        public DateTime EditDate { get; set; }
        public string Stamp { get; set; }

    }
}
