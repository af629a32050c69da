// Stand-in for the ServiceStack auth providers: IAuthProvider, AuthProvider, CredentialsAuthProvider, BasicAuthProvider, ApiKeyAuthProvider.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ServiceStack.Configuration;
using ServiceStack.Web;

namespace ServiceStack.Auth
{
    public interface IAuthProvider
    {
        string Provider { get; }
    }

    public abstract class AuthProvider : IAuthProvider
    {
        protected AuthProvider(string provider) { Provider = provider; }

        public string Provider { get; set; }

        /// <summary>Sign-in at /auth/{provider}: the authenticated session, or null when the credentials are refused.</summary>
        public virtual IAuthSession Authenticate(IRequest req, Authenticate request) => AuthenticateRequest(req);

        /// <summary>Credentials carried by the request itself (header or query string): the authenticated session, or null.</summary>
        public virtual IAuthSession AuthenticateRequest(IRequest req) => null;

        public static IAuthRepository AuthRepository => HostContext.Container?.TryResolve<IAuthRepository>();

        /// <summary>A new authenticated session for a stored user.</summary>
        protected IAuthSession CreateSession(IUserAuth user)
        {
            var session = AuthenticateService.CreateSession();
            session.UserAuthId = user.Id.ToString();
            session.UserAuthName = user.UserName ?? user.Email;
            session.UserName = user.UserName;
            session.DisplayName = user.DisplayName ?? user.UserName;
            session.Email = user.Email;
            session.Roles = user.Roles?.ToList() ?? new List<string>();
            session.Permissions = user.Permissions?.ToList() ?? new List<string>();
            session.AuthProvider = Provider;
            session.IsAuthenticated = true;
            return session;
        }

        protected IAuthSession TryAuthenticate(string userName, string password)
        {
            var repo = AuthRepository;
            if (repo == null || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password)) return null;
            return repo.TryAuthenticate(userName, password, out var user) ? CreateSession(user) : null;
        }

        protected static bool IsSecure(IRequest req) =>
            req.AbsoluteUri != null && req.AbsoluteUri.StartsWith("https:", StringComparison.OrdinalIgnoreCase);

        /// <summary>The token of an "Authorization: Bearer ..." header, or null.</summary>
        public static string GetBearerToken(IRequest req)
        {
            var auth = req.GetHeader("Authorization");
            return auth != null && auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : null;
        }
    }

    /// <summary>User name and password posted to /auth/credentials, checked against the IAuthRepository.</summary>
    public class CredentialsAuthProvider : AuthProvider
    {
        public const string Name = "credentials";

        public CredentialsAuthProvider() : base(Name) { }
        public CredentialsAuthProvider(IAppSettings appSettings) : this() { }

        public override IAuthSession Authenticate(IRequest req, Authenticate request) =>
            TryAuthenticate(request?.UserName, request?.Password);
    }

    /// <summary>HTTP Basic credentials on each request (and at /auth/basic).</summary>
    public class BasicAuthProvider : AuthProvider
    {
        public const string Name = "basic";

        public BasicAuthProvider() : base(Name) { }
        public BasicAuthProvider(IAppSettings appSettings) : this() { }

        public override IAuthSession AuthenticateRequest(IRequest req)
        {
            var auth = req.GetHeader("Authorization");
            if (auth == null || !auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
            string raw;
            try { raw = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim())); }
            catch (FormatException) { return null; }
            var colon = raw.IndexOf(':');
            return colon > 0 ? TryAuthenticate(raw.Substring(0, colon), raw.Substring(colon + 1)) : null;
        }
    }

    /// <summary>API keys (table ApiKey) sent as "Authorization: Bearer {key}" or "?apikey={key}".</summary>
    public class ApiKeyAuthProvider : AuthProvider
    {
        public const string Name = "apikey";

        public ApiKeyAuthProvider() : base(Name) { }
        public ApiKeyAuthProvider(IAppSettings appSettings) : this() { }

        public bool RequireSecureConnection { get; set; } = true;
        public string[] Environments { get; set; } = { "live", "test" };
        public string[] KeyTypes { get; set; } = { "secret" };
        public int KeySizeBytes { get; set; } = 24;
        public TimeSpan? ExpireKeysAfter { get; set; }

        /// <summary>One new key per environment (default: Environments) and key type, for the user; not stored.</summary>
        public List<ApiKey> GenerateNewApiKeys(string userId, params string[] environments)
        {
            var now = DateTime.UtcNow;
            var envs = environments != null && environments.Length > 0 ? environments : Environments;
            return (from env in envs
                    from keyType in KeyTypes
                    select new ApiKey
                    {
                        Id = CreateApiKey(),
                        UserAuthId = userId,
                        Environment = env,
                        KeyType = keyType,
                        CreatedDate = now,
                        ExpiryDate = ExpireKeysAfter != null ? now + ExpireKeysAfter.Value : (DateTime?)null,
                    }).ToList();
        }

        string CreateApiKey()
        {
            var bytes = new byte[KeySizeBytes];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return JwtAuthProvider.Base64UrlEncode(bytes);
        }

        public override IAuthSession Authenticate(IRequest req, Authenticate request) =>
            SessionForKey(req, req.QueryString?["apikey"] ?? GetBearerToken(req) ?? request?.Password);

        public override IAuthSession AuthenticateRequest(IRequest req)
        {
            var key = req.QueryString?["apikey"];
            if (string.IsNullOrEmpty(key))
            {
                key = GetBearerToken(req);
                if (key != null && key.Count(c => c == '.') == 2) return null; // a JWT, not an API key
            }
            return SessionForKey(req, key);
        }

        IAuthSession SessionForKey(IRequest req, string key)
        {
            if (string.IsNullOrEmpty(key) || (RequireSecureConnection && !IsSecure(req))) return null;
            var repo = AuthRepository;
            var apiKey = (repo as IManageApiKeys)?.GetApiKey(key);
            if (apiKey == null || apiKey.CancelledDate != null || (apiKey.ExpiryDate != null && apiKey.ExpiryDate <= DateTime.UtcNow))
                return null;
            var user = repo.GetUserAuth(apiKey.UserAuthId);
            return user != null ? CreateSession(user) : null;
        }
    }
}
