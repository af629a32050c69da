/*
 * Reports whether a flag string is exactly "Y" or "N". The comparison is case-sensitive, so null,
 * "y", "Yes" and " Y" all return false.
 */
namespace SelreVik.ServiceModel.Types
{
    public class YNValidator : IYesNoValidator
    {
        public bool ValidYesOrNo(string strYN)
        {
            bool blnResult = false;

            if (strYN == null)
            {
                blnResult = false;
            }
            else
            {
                if (strYN == "Y" || strYN == "N")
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
