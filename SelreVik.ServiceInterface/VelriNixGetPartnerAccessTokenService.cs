/*
 * Issues a bearer token to a partner through a client-credentials exchange. The caller's client_id
 * is looked up as a user name, client_secret is checked against that user's stored password, and
 * the user's live API key is returned as the access token. The checks run in a fixed order and
 * each failure throws, so the first failed check decides which error the caller sees.
 */
using System;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types.UserDB;
using ServiceStack.Auth;

namespace SelreVik.ServiceInterface
{
    public class VelriNixGetPartnerAccessTokenService : Service
    {
        #region POST (Get Access Token)
        public object Post(VelriNixGetPartnerAccessToken request)
        {
            // The endpoint is gated by an allow row for this api id, not by the caller's identity,
            // so if no such row exists every request is refused before the credentials are read.
            var apiSecurity = Db.Single<AcWebApiUserSecurityAs>(x =>
                x.AcWebApiObjectSecurityID == "VelriNixGetPartnerAccessToken.POST" &&
                x.IsAllow == "Y");

            if (apiSecurity == null)
                throw new UnauthorizedAccessException("No permission allowed for this api.");

            if (string.IsNullOrEmpty(request.client_id) || string.IsNullOrEmpty(request.client_secret))
                throw new ArgumentException("client_id and client_secret are required.");

            var authRepo = HostContext.AppHost.Container.Resolve<IAuthRepository>();
            var userAuth = authRepo.GetUserAuthByUserName(request.client_id);

            if (userAuth == null)
                throw new UnauthorizedAccessException("Invalid client_id.");

            // Only the match result is used; the second value from VerifyPassword is discarded.
            bool passwordMatch = userAuth.VerifyPassword(request.client_secret, out _);
            if (!passwordMatch)
                throw new UnauthorizedAccessException("Invalid client_secret.");

            // The user row is read again through OrmLite to get the Id that the key lookup below
            // matches on.
            var user = Db.Single<UserAuth>(ua => ua.UserName == request.client_id);
            if (user == null)
                throw new UnauthorizedAccessException("Invalid client_id.");

            // Only an uncancelled, unexpired key in the "live" environment is issued. The ids are compared as strings.
            var now = DateTime.UtcNow;
            var apiKey = Db.Single<ApiKey>(ak =>
                ak.UserAuthId.ToString() == user.Id.ToString() &&
                ak.Environment == "live" &&
                ak.CancelledDate == null && (ak.ExpiryDate == null || ak.ExpiryDate > now));

            if (apiKey == null)
                throw new UnauthorizedAccessException("No valid live API key found for the user.");

            return new HttpResult(new VelriNixOAuthTokenResponse
            {
                access_token = apiKey.Id,
                token_type = "Bearer",
                expires_in = (int)(apiKey.CreatedDate.AddYears(10) - DateTime.UtcNow).TotalSeconds
            }, "application/json");
        }
        #endregion
    }
}
