/*
 * Settings for one payment-link store scoped by company, location and terminal: merchant
 * credentials, a Y/N choice between sandbox and production service URLs, the link expiry rule, the
 * email subject and the payment code. Flags are Y/N strings, and no member carries PrimaryKey or
 * ApiMember.
 */
using System;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    public class AcRazerInvoiceStore
    {
        public string AcRazerInvoiceStoreID { get; set; }

        public string AcRazerInvoiceStoreDesc { get; set; }
        public string AcCompanyID { get; set; }
        public string AcLocationID { get; set; }
        public string AcTerminalID { get; set; }
        public string IsActive { get; set; }
        public string MerchantID { get; set; }
        public string MerchantKey { get; set; }
        public string MerchantSecretKey { get; set; }
        public string IsSandBox { get; set; }
        public string ServiceUrlSandbox { get; set; }
        public string ServiceUrlProduction { get; set; }
        public string IsPaymentLinkNeverExpired { get; set; }
        /// <summary>
        /// Days as an int, so a value never set reads as 0.
        /// </summary>
        public int PaymentLinkExpiredInDays { get; set; }
        public string PaymentLinkEmailSubject { get; set; }
        public string AcPaymentCode { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public string EditBy { get; set; }
        public DateTime EditDate { get; set; }

    }
}
