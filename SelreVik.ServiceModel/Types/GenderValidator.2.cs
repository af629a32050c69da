/*
 * Accepts a gender code only when it is exactly "F" or "M". Null or any other value returns false,
 * because the flag starts false and is set true only on a match.
 */
namespace SelreVik.ServiceModel.Types
{
    public class GenderValidator : IGenderValidator
    {
        public bool ValidGender(string strGender)
        {
            bool blnIsValid = false;

            if (strGender == null)
            {
                blnIsValid = false;
            }
            else
            {
                // String equality here is ordinal and case-sensitive, so "f", " M" and "Male" are
                // all rejected.
                if (strGender == "F" || strGender == "M")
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
