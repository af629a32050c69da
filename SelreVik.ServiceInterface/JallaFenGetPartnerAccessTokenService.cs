using System;
using System.Linq;
using Microsoft.VisualBasic;
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using ServiceStack.Auth;
using ServiceStack.Configuration;
using System.Windows.Forms;

namespace SelreVik.ServiceInterface;

public class JallaFenGetPartnerAccessTokenService : Service
{
    /// <summary>
    /// Exchanges a partner's client_id and client_secret for the matching user's live API key,
    /// returned as a bearer token.
    /// </summary>
    public object Post(JallaFenGetPartnerAccessToken request)
    {
        // Validate input    
        if (string.IsNullOrEmpty(request.client_id) || string.IsNullOrEmpty(request.client_secret))
        {
            throw new ArgumentException("client_id and client_secret are required.");
        }

        // Fetch user authentication
        var authRepo = HostContext.AppHost.Container.Resolve<IAuthRepository>();
        // The client_id must be the username of a registered user; a null result means no such
        // user exists.
        var userAuth = authRepo.GetUserAuthByUserName(request.client_id); // username is the client_id

        if (userAuth == null)
        {
            throw new UnauthorizedAccessException("Invalid client_id.");
        }

        bool passwordValid;
        if (!userAuth.VerifyPassword(request.client_secret, out passwordValid))
        {
            throw new UnauthorizedAccessException("Invalid client_secret."); // password is client_secret
        }

        // Fetch live API key for user    
        var user = Db.Single<UserAuth>(ua => ua.UserName == request.client_id);
        // Only an uncancelled, unexpired key whose Environment is exactly "live" qualifies. The token lifetime is ten
        // years from the key's CreatedDate, so a key created four years ago gives an expires_in of
        // about six years in seconds.
        var now = DateTime.UtcNow;
        var apiKey = Db.Single<ServiceStack.Auth.ApiKey>(ak => ak.UserAuthId.ToString() == user.Id.ToString() && ak.Environment == "live"
            && ak.CancelledDate == null && (ak.ExpiryDate == null || ak.ExpiryDate > now));

        if (apiKey == null)
        {
            throw new UnauthorizedAccessException("No valid live API key found for the user.");
        }

        // Return token response    
        return new HttpResult(new JallaFenOAuthTokenResponse
        {
            access_token = apiKey.Id,
            token_type = "Bearer",
            expires_in = (int)(apiKey.CreatedDate.AddYears(10) - DateTime.UtcNow).TotalSeconds
        }, "application/json");
    }
}
