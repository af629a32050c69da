/*
 * Accepts only the exact strings "Y" and "N". Null, lowercase or padded values such as "y" or " Y"
 * all return false.
 */
using ServiceStack.FluentValidation;
namespace SelreVik.ServiceModel.Types
{
    public class YNValidator: IYesNoValidator
    {
        public bool ValidYesOrNo(string strYN)
        {
            bool retResult = false;

            if (strYN == null)
                retResult = false;
            else if (strYN == "Y" || strYN == "N")
                retResult = true;
            else
                retResult = false;


            return retResult;
        }

        
    }
}
