// Stand-in for SLR.SmartLicenseReader: a licence reader that never finds a licence (no product, no cover, expired).
using System;

namespace SLR
{
    /// <summary>
    /// Reads no licence file and accepts no key: every product lookup fails, so every check
    /// refuses and SmartLicenseManager reports Evaluation.
    /// </summary>
    public class SmartLicenseReader
    {
        /// <summary>Always false: no licence is found for any product.</summary>
        public bool FindLicenseByName(string productName) => false;

        public bool ProductIsActivate() => false;

        public bool CoverIsSubscribe() => false;

        /// <summary>No cover: 0 days left.</summary>
        public int CoverDaysToExpire() => 0;

        /// <summary>GalsaRo Web API subscriptions held: none.</summary>
        public int GalsaRo_Web_API() => 0;

        /// <summary>No subscription: the earliest date, always in the past.</summary>
        public DateTime GalsaRo_Web_API_ExpiryDate() => DateTime.MinValue;
    }
}
