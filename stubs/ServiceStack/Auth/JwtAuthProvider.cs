// Stand-in for ServiceStack.Auth.JwtAuthProvider: HMAC-signed (HS256/384/512) JWT bearer tokens, minted for sessions and read back on later requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ServiceStack.Configuration;
using ServiceStack.Web;

namespace ServiceStack.Auth
{
    /// <summary>The claims of the tokens (JSON names as in the JWT).</summary>
    public class JwtPayload
    {
        public string iss { get; set; }
        public string sub { get; set; }
        public long iat { get; set; }
        public long exp { get; set; }
        public string name { get; set; }
        public string preferred_username { get; set; }
        public string email { get; set; }
        public List<string> roles { get; set; }
        public List<string> perms { get; set; }
    }

    public class JwtAuthProvider : AuthProvider
    {
        public const string Name = "jwt";

        public JwtAuthProvider() : base(Name) { }
        /// <summary>
        /// The app settings are ignored in this stub, unlike ServiceStack, whose constructor reads
        /// options such as the auth key and hash algorithm from them.
        /// </summary>
        public JwtAuthProvider(IAppSettings appSettings) : this() { }

        public string HashAlgorithm { get; set; } = "HS256";
        public bool RequireSecureConnection { get; set; } = true;
        public TimeSpan ExpireTokensIn { get; set; } = TimeSpan.FromDays(14);
        public bool SetBearerTokenOnAuthenticateResponse { get; set; } = true;
        public string Issuer { get; set; } = "ssjwt";

        byte[] authKey;
        /// <summary>The HMAC key; a random one is made on first use when none is set.</summary>
        public byte[] AuthKey
        {
            get
            {
                if (authKey == null)
                {
                    var key = new byte[32];
                    using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(key);
                    authKey = key;
                }
                return authKey;
            }
            set => authKey = value;
        }

        public string AuthKeyBase64
        {
            get => Convert.ToBase64String(AuthKey);
            set => AuthKey = Convert.FromBase64String(value);
        }

        /// <summary>A signed token for the session: sub = UserAuthId, roles/perms from the arguments or else from the session.</summary>
        public string CreateJwtBearerToken(IRequest req, IAuthSession session, IEnumerable<string> roles = null, IEnumerable<string> perms = null)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));
            var now = DateTimeOffset.UtcNow;
            var payload = new JwtPayload
            {
                iss = Issuer,
                sub = session.UserAuthId,
                iat = now.ToUnixTimeSeconds(),
                exp = (now + ExpireTokensIn).ToUnixTimeSeconds(),
                name = session.DisplayName,
                preferred_username = session.UserAuthName ?? session.UserName,
                email = session.Email,
                roles = (roles ?? session.Roles)?.ToList(),
                perms = (perms ?? session.Permissions)?.ToList(),
            };
            var header = "{\"alg\":\"" + HashAlgorithm + "\",\"typ\":\"JWT\"}";
            var signingInput = Base64UrlEncode(Encoding.UTF8.GetBytes(header)) + "." + Base64UrlEncode(Encoding.UTF8.GetBytes(payload.ToJson()));
            return signingInput + "." + Base64UrlEncode(Sign(signingInput));
        }

        /// <summary>The claims of a token whose algorithm, signature and expiry check out; otherwise null.</summary>
        public JwtPayload GetVerifiedPayload(string token)
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length != 3) return null;
            try
            {
                var header = Encoding.UTF8.GetString(Base64UrlDecode(parts[0])).FromJson<Dictionary<string, string>>();
                if (header == null || !header.TryGetValue("alg", out var alg) || alg != HashAlgorithm) return null;
                if (!AuthProviderExtensions.FixedTimeEquals(Sign(parts[0] + "." + parts[1]), Base64UrlDecode(parts[2]))) return null;
                var payload = Encoding.UTF8.GetString(Base64UrlDecode(parts[1])).FromJson<JwtPayload>();
                return payload != null && payload.exp > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? payload : null;
            }
            catch (FormatException) { return null; }
        }

        public override IAuthSession AuthenticateRequest(IRequest req)
        {
            var token = GetBearerToken(req);
            if (token == null || token.Count(c => c == '.') != 2 || (RequireSecureConnection && !IsSecure(req))) return null;
            var payload = GetVerifiedPayload(token);
            if (payload == null) return null;
            var session = AuthenticateService.CreateSession();
            session.UserAuthId = payload.sub;
            session.UserAuthName = payload.preferred_username;
            session.UserName = payload.preferred_username;
            session.DisplayName = payload.name;
            session.Email = payload.email;
            session.Roles = payload.roles ?? new List<string>();
            session.Permissions = payload.perms ?? new List<string>();
            session.AuthProvider = Name;
            session.FromToken = true;
            session.IsAuthenticated = true;
            return session;
        }

        byte[] Sign(string signingInput)
        {
            HMAC hmac;
            // Only HS256 signs here, and any other HashAlgorithm throws NotSupportedException when
            // signing or verifying. ServiceStack also signs with HS384, HS512 and RSA algorithms.
            switch (HashAlgorithm)
            {
                case "HS256": hmac = new HMACSHA256(AuthKey); break;
                default: throw new NotSupportedException("JWT HashAlgorithm not supported: " + HashAlgorithm);
            }
            using (hmac) return hmac.ComputeHash(Encoding.UTF8.GetBytes(signingInput));
        }

        public static string Base64UrlEncode(byte[] bytes) =>
            Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        public static byte[] Base64UrlDecode(string text)
        {
            var s = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
        }
    }
}
