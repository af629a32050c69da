/*
 * Accepts a price code only when it is exactly one of the strings "1" through "5". Null or any
 * other value returns false, because the flag starts false and is set true only on a match.
 */
namespace SelreVik.ServiceModel.Types
{
    public class PriceCodeValidator : IPriceCodeValidator
    {
        public bool ValidPriceCode(string strPriceCode)
        {
            bool blnIsValid = false;

            if (strPriceCode == null)
            {
                blnIsValid = false;
            }
            else
            {
                // These are whole-string, case-sensitive matches, so "01", "6", " 3" and "3 " all
                // fail.
                if (strPriceCode == "1" || strPriceCode == "2" || strPriceCode == "3" || strPriceCode == "4" || strPriceCode == "5")
                {
                    blnIsValid = true;
                }
                else
                {
                    blnIsValid = false;
                }
            }

            return blnIsValid;
        }
    }
}
