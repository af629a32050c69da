/*
 * Adds lookup of a user's extra auth record and its basic auth key.
 */
using ServiceStack.Auth;
using SelreVik.ServiceModel.Types.UserDB;

namespace SelreVik.lib
{
	public interface ISmartAuthRepository : IAuthRepository
	{
		SmartUserAuth GetSmartUserAuth(string username);
		string GetBasicAuthKey(SmartUserAuth smartAuth);
	}
}
