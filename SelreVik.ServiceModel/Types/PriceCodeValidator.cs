/*
 * Accepts a price code only when it is one of the single-character strings "1" through "5". Each
 * comparison is an exact string match, so null, "0", "6", "01" and " 1" all return false.
 */
namespace SelreVik.ServiceModel.Types
{
    public class PriceCodeValidator : IPriceCodeValidator
    {
        public bool ValidPriceCode(string strPriceCode)
        {
            bool blnResult = false;

            if (strPriceCode == null)
            {
                blnResult = false;
            }
            else
            {
                if (strPriceCode == "1" || strPriceCode == "2" || strPriceCode == "3" || strPriceCode == "4" ||
                    strPriceCode == "5")
                {
                    blnResult = true;
                }
                else
                {
                    blnResult = false;
                }
            }

            return blnResult;
        }
    }
}
