/*
 * Declares three single-method interfaces, each taking a string and returning whether that string
 * is an acceptable value.
 */
namespace SelreVik.ServiceModel.Types
{
    public interface IGenderValidator
    {
        bool ValidGender(string strGender);
    }

    public interface IPriceCodeValidator
    {
        bool ValidPriceCode(string strPriceCode);
    }

    public interface IYesNoValidator
    {
        bool ValidYesOrNo(string strYN);
    }
}
