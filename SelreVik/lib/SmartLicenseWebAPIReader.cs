/*
 * Answers license questions for the products in _productList by loading each product's license
 * into a new SLR.SmartLicenseReader and querying it. Every check follows the same pattern. It
 * builds a fresh reader per product on every call, so each answer reflects the license as it is
 * read at that moment, and the loop stops at the first product that passes. With one entry in the
 * list, each check reads exactly one license.
 */
using System;
using System.Collections.Generic;


namespace SelreVik.lib
{
    public class SmartLicenseWebAPIReader
    {
        /// <summary>
        /// Adding a name here makes every check return true as soon as any listed product passes
        /// it.
        /// </summary>
        List<string> _productList = new List<string> { "GalsaRo" };


        public bool IsLicenseActive()
        {
            bool result = false;

            foreach (string productName in _productList)
            {
                SLR.SmartLicenseReader SLReader = new SLR.SmartLicenseReader();
                this.ReadLicenseFile(SLReader, productName);
                if (SLReader.ProductIsActivate())
                {
                    result = true;
                }

                if (result)
                {
                    break;
                }
            }

            return result;

        }

        public bool CheckCoverIsSubscribe()
        {
            bool result = false;

            foreach (string productName in _productList)
            {
                var SLReader = new SLR.SmartLicenseReader();
                this.ReadLicenseFile(SLReader, productName);
                result = SLReader.CoverIsSubscribe();
                if (result)
                {
                    break;
                }
            }

            return result;
        }

        public bool CheckCoverIsActive()
        {
            bool result = false;

            foreach (string productName in _productList)
            {
                var SLReader = new SLR.SmartLicenseReader();
                this.ReadLicenseFile(SLReader, productName);

                var gapDays = SLReader.CoverDaysToExpire();
                // Zero days left counts as not active; only a positive count passes.
                result = gapDays > 0;
                if (result)
                {
                    break;
                }
            }

            return result;

        }

        public bool CheckGalsaRoWebAPIIsSubscribed()
        {
            bool result = false;

            foreach (string productName in _productList)
            {
                var SLReader = new SLR.SmartLicenseReader();
                this.ReadLicenseFile(SLReader, productName);

                // Passes only when the reader returns a value above zero.
                result = SLReader.GalsaRo_Web_API() > 0;
                if (result)
                {
                    break;
                }
            }

            return result;
        }


        public bool CheckGalsaRoWebAPIIsActive()
        {
            bool result = false;

            foreach (string productName in _productList)
            {
                var SLReader = new SLR.SmartLicenseReader();
                this.ReadLicenseFile(SLReader, productName);

                // Compared with today's date at midnight, so an expiry date of today still passes.
                result = (SLReader.GalsaRo_Web_API_ExpiryDate() >= DateTime.Today);
                if (result)
                {
                    break;
                }
            }

            return result;
        }

        private void ReadLicenseFile(SLR.SmartLicenseReader smartLicenseReader, string productName)
        {
            // Every check goes through this single lookup by product name before querying the
            // reader.
            smartLicenseReader.FindLicenseByName(productName);
        }
    }
}
