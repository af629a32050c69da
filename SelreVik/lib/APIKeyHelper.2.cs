/*
 * Gives API keys to every user account that has none. A shared instance reads the user ids already
 * present in the API key table and selects the user ids not among them. It then asks the API key
 * provider to generate a key set for each of those users and stores the keys through the auth
 * repository, which must also manage keys.
 */
using System;
using System.Linq;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types.UserDB;

namespace SelreVik.lib
{
	public class APIKeyHelper
	{
		private static APIKeyHelper _instance = new APIKeyHelper();

		public static APIKeyHelper GetInstance()
		{
			return _instance;
		}

		/**
		 * This snippet of code is run through smart API install program to generate API key for new user.
		 */
		public void GenerateAPIKeyForNewUser()
		{
			var appHost = HostContext.AppHost;

			var apiKeyProvider = (ApiKeyAuthProvider)AuthenticateService.GetAuthProvider(ApiKeyAuthProvider.Name);

			using (var db = appHost.GetContainer().Resolve<IDbConnectionFactory>().Open())
			{
				// assume API key never disabled, so get id list from all users that has API key data
				var usersWithAPIKeysUserId = db.Column<string>(db.From<ApiKey>().SelectDistinct(x => x.UserAuthId)).Map(int.Parse);

				// fetch users who have no API key
				var usersWithoutAPIKeysId = db.Column<string>(db.From<UserAuth>()
					.Where(x => usersWithAPIKeysUserId.Count == 0 || !usersWithAPIKeysUserId.Contains(x.Id))
					.Select(x => x.Id));

				// generate API key for users without API key yet
				var apiKeyRepository = (IManageApiKeys)appHost.TryResolve<IAuthRepository>();
				foreach (var userId in usersWithoutAPIKeysId)
				{
					// Only users without keys are selected, so once their keys are stored a second
					// call generates nothing.
					var apiKeys = apiKeyProvider.GenerateNewApiKeys((userId).ToString());
					apiKeyRepository.StoreAll(apiKeys);
				}
			}
		}
	}
}
