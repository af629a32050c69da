using System;
using System.Linq;
using ServiceStack;
using ServiceStack.Auth;
using SelreVik.ServiceInterface.Engines;
using SelreVik.ServiceModel.Types.MeterReading;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Issues an API access token (JWT) from a client ID + secret, validated
    /// against the database.
    ///
    /// Validates the credential, takes its permissions and emits a signed JWT
    /// carrying exactly those permissions. The subject of the token is the
    /// client ID.
    ///
    /// The response body is a raw OAuth2 token object (no ApiResponse envelope)
    /// with access_token / token_type / expires_in at the top level.
    /// </summary>
    public class AuthTokenService : ServiceStack.Service
    {
        private readonly ClientCredentialValidator _cred = new ClientCredentialValidator();

        public object Post(AuthTokenRequest request)
        {
            // Accept client credentials either in the request body
            // or from HTTP Basic: Authorization: Basic base64(client_id:client_secret)
            if (string.IsNullOrEmpty(request.client_id) || string.IsNullOrEmpty(request.client_secret))
            {
                // HTTP Basic
                var auth = Request.Headers["Authorization"];
                // The header is read only when the body lacks one of the two fields, and a field
                // already in the body wins over the header.
                if (!string.IsNullOrEmpty(auth) && auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        // Substring(6) drops "Basic ". Invalid base64 throws, and the catch below
                        // swallows it.
                        var raw = System.Text.Encoding.UTF8.GetString(
                            Convert.FromBase64String(auth.Substring(6).Trim()));
                        int colon = raw.IndexOf(':');
                        // colon > 0 requires a non-empty client ID. The split is on the first
                        // colon, so the secret may itself contain colons. "id:" gives an empty
                        // secret, which is left to the validator.
                        if (colon > 0)
                        {
                            if (string.IsNullOrEmpty(request.client_id))     request.client_id     = raw.Substring(0, colon);
                            if (string.IsNullOrEmpty(request.client_secret)) request.client_secret = raw.Substring(colon + 1);
                        }
                    }
                    catch { /* malformed Basic header -> fails validation below */ }
                }
            }

            var validator = new AuthTokenRequest_Validator();
            var v = validator.Validate(request);
            // Failures use OAuth2 error codes (invalid_request, invalid_client, server_error)
            // rather than the ApiResponse envelope.
            if (!v.IsValid)
                throw new HttpError(400, "invalid_request",
                    string.Join("; ", v.Errors.Select(e => e.ErrorMessage)));

            var result = _cred.Validate(Db, request.client_id, request.client_secret);
            if (!result.IsValid)
                throw new HttpError(401, "invalid_client", "Invalid client credentials.");

            // The "jwt" auth provider must be registered in the host, or every token request fails
            // with 500.
            var jwtProvider = AuthenticateService.GetAuthProvider("jwt") as JwtAuthProvider;
            if (jwtProvider == null)
                throw new HttpError(500, "server_error", "JWT provider is not configured.");

            // ServiceStack writes the JWT "sub" claim from UserAuthId, so identify
            // the client by its client ID.
            var session = new AuthUserSession
            {
                UserAuthId     = result.Credential.AcClientID,   // -> jwt "sub"
                UserAuthName   = result.Credential.AcClientID,
                UserName       = result.Credential.AcClientID,
                DisplayName    = result.Credential.AcClientID,
                IsAuthenticated= true,
                Permissions    = result.Permissions
            };

            // The token carries exactly the credential's permissions. expires_in below is a fixed
            // 60 * 60 = 3600 seconds.
            string token = jwtProvider.CreateJwtBearerToken(Request, session, null, result.Permissions);

            // Raw OAuth2 token object — not wrapped in ApiResponse.
            return new AuthTokenResponse
            {
                access_token = token,
                token_type = "Bearer",
                expires_in = 60 * 60
            };
        }
    }
}
