/*
 * Creates API keys for every stored user that has none. It reads the distinct owner ids already in
 * the ApiKey table and selects the UserAuth ids outside that set. For each one, the API key auth
 * provider generates keys, which are stored through the auth repository.
 */
using Funq;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Data;
using ServiceStack.OrmLite;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SelreVik.lib
{
    public class APIKeyHelper
    {
        /// <summary>
        /// One shared instance, created when the class is first used.
        /// </summary>
        private static APIKeyHelper _instance = new APIKeyHelper();

        public static APIKeyHelper GetInstance()
        {
            return _instance;
        }

        public void GenerateAPIKeyForNewUser()
        {
            IAppHost appHost = HostContext.AppHost;
            var provider = (ApiKeyAuthProvider)AuthenticateService.GetAuthProvider(ApiKeyAuthProvider.Name);

            using (IDbConnection apiKeyDb = HostContext.AppHost.GetContainer().Resolve<IDbConnectionFactory>().Open())
            {
                // Key owner ids are stored as strings and parsed to int to match UserAuth.Id; a
                // non-numeric id makes int.Parse throw.
                var userWithKeysIds = apiKeyDb.Column<string>(apiKeyDb.From<ApiKey>()
                    .SelectDistinct(x => x.UserAuthId))
                    .Map(int.Parse);

                // When no key exists at all, the Count == 0 test selects every user; otherwise
                // only users without keys are returned, so repeated calls add keys only for users
                // created since.
                var userWithoutKeysIds = apiKeyDb.Column<string>(
                    apiKeyDb.From<UserAuth>()
                          .Where(x => userWithKeysIds.Count == 0 || !userWithKeysIds.Contains(x.Id))
                          .Select(x => x.Id));

                var authRepo = (IManageApiKeys)appHost.TryResolve<IAuthRepository>();

                foreach (string userid in userWithoutKeysIds)
                {
                    List<ApiKey> newApiKeys = provider.GenerateNewApiKeys(userid.ToString());
                    authRepo.StoreAll(newApiKeys);

                }
            }

        }


    }
}
