/*
 * Accepts a gender code only when it is exactly "F" or "M". The match is case-sensitive, so null
 * and any other string, such as "f" or "M ", return false.
 */
namespace SelreVik.ServiceModel.Types
{
    public class GenderValidator : IGenderValidator
    {
        public bool ValidGender(string strGender)
        {
            bool blnResult = false;

            if (strGender == null)
            {
                blnResult = false;
            }
            else
            {
                if (strGender == "F" || strGender == "M")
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
