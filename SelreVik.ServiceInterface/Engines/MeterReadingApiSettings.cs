using System;
using System.Configuration;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// appSettings of the meter reading and rental API.
    /// </summary>
    public static class MeterReadingApiSettings
    {
        /// <summary>
        /// MeterReadingApi.ApplyCustomerTaxCode: Y/true puts the customer's tax code on invoice lines;
        /// otherwise (the default) the meter stock's SST supply code is used.
        /// </summary>
        public static bool ApplyCustomerTaxCode()
        {
            var value = (ConfigurationManager.AppSettings["MeterReadingApi.ApplyCustomerTaxCode"] ?? "").Trim();
            return value.Equals("Y", StringComparison.OrdinalIgnoreCase) || value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
