// Stand-in for ServiceStack AuthFeature and its services: /auth, /auth/{provider} (incl. /auth/logout) and /apikeys, with the Authenticate and GetApiKeys DTOs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack.Auth;
using ServiceStack.Web;

namespace ServiceStack
{
    /// <summary>
    /// This stub keeps only provider, UserName, Password and RememberMe, while ServiceStack's
    /// Authenticate also carries fields such as AccessToken, Continue and Meta.
    /// </summary>
    [DataContract]
    public class Authenticate : IReturn<AuthenticateResponse>
    {
        [DataMember(Order = 1)] public string provider { get; set; }
        [DataMember(Order = 2)] public string UserName { get; set; }
        [DataMember(Order = 3)] public string Password { get; set; }
        [DataMember(Order = 4)] public bool? RememberMe { get; set; }
    }

    /// <summary>
    /// There is no RefreshToken, ReferrerUrl, ProfileUrl or Meta here, unlike ServiceStack's
    /// AuthenticateResponse.
    /// </summary>
    [DataContract]
    public class AuthenticateResponse : IHasResponseStatus
    {
        [DataMember(Order = 1)] public string UserId { get; set; }
        [DataMember(Order = 2)] public string SessionId { get; set; }
        [DataMember(Order = 3)] public string UserName { get; set; }
        [DataMember(Order = 4)] public string DisplayName { get; set; }
        [DataMember(Order = 5)] public string BearerToken { get; set; }
        [DataMember(Order = 6)] public List<string> Roles { get; set; }
        [DataMember(Order = 7)] public List<string> Permissions { get; set; }
        [DataMember(Order = 8)] public ResponseStatus ResponseStatus { get; set; }
    }

    [DataContract]
    public class GetApiKeys : IReturn<GetApiKeysResponse>
    {
        [DataMember(Order = 1)] public string Environment { get; set; }
    }

    [DataContract]
    public class GetApiKeysResponse : IHasResponseStatus
    {
        [DataMember(Order = 1)] public List<UserApiKey> Results { get; set; }
        [DataMember(Order = 2)] public ResponseStatus ResponseStatus { get; set; }
    }

    [DataContract]
    public class UserApiKey
    {
        [DataMember(Order = 1)] public string Key { get; set; }
        [DataMember(Order = 2)] public string KeyType { get; set; }
        [DataMember(Order = 3)] public string Environment { get; set; }
        [DataMember(Order = 4)] public DateTime? ExpiryDate { get; set; }
    }

    /// <summary>Registers the auth services and lets the providers build the session of each request from its own credentials.</summary>
    public class AuthFeature : IPlugin
    {
        static Func<IRequest, IAuthSession> registeredResolver;

        public AuthFeature(Func<IAuthSession> sessionFactory, IAuthProvider[] authProviders, string htmlRedirect = null)
        {
            SessionFactory = sessionFactory ?? throw new ArgumentNullException(nameof(sessionFactory));
            AuthProviders = authProviders ?? new IAuthProvider[0];
            HtmlRedirect = htmlRedirect;
        }

        public Func<IAuthSession> SessionFactory { get; }
        public IAuthProvider[] AuthProviders { get; }
        public string HtmlRedirect { get; set; }

        public void Register(IAppHost appHost)
        {
            SessionFeature.SessionFactory = SessionFactory;
            AuthenticateService.Init(SessionFactory, AuthProviders);

            // Only /auth and /auth/{provider} are mapped; ServiceStack also maps the /authenticate
            // routes and, by default, /assignroles and /unassignroles.
            appHost.RegisterService(typeof(AuthenticateService), "/auth", "/auth/{provider}");
            if (AuthProviders.Any(p => p is ApiKeyAuthProvider))
                appHost.RegisterService(typeof(GetApiKeysService), "/apikeys", "/apikeys/{Environment}");

            // Credentials sent with the request (Bearer JWT or API key, ?apikey=, HTTP Basic) give its session, ahead of the ss-id cookie.
            lock (SessionFeature.SessionResolvers)
            {
                if (registeredResolver != null) SessionFeature.SessionResolvers.Remove(registeredResolver);
                registeredResolver = AuthenticateService.AuthenticateRequest;
                SessionFeature.SessionResolvers.Insert(0, registeredResolver);
            }
        }
    }
}

namespace ServiceStack.Auth
{
    public class AuthenticateService : Service
    {
        public const string LogoutAction = "logout";

        static Func<IAuthSession> sessionFactory = () => new AuthUserSession();
        static IAuthProvider[] authProviders = new IAuthProvider[0];

        public static IAuthProvider[] AuthProviders => authProviders;

        internal static void Init(Func<IAuthSession> factory, IAuthProvider[] providers)
        {
            sessionFactory = factory;
            authProviders = providers;
        }

        public static IAuthSession CreateSession() => sessionFactory();

        public static IAuthProvider GetAuthProvider(string provider) =>
            authProviders.FirstOrDefault(p => string.Equals(p.Provider, provider, StringComparison.OrdinalIgnoreCase));

        public static JwtAuthProvider GetJwtAuthProvider() => authProviders.OfType<JwtAuthProvider>().FirstOrDefault();

        /// <summary>The session given by the credentials the request carries, from the first provider that accepts them; null when none does.</summary>
        public static IAuthSession AuthenticateRequest(IRequest req)
        {
            foreach (var provider in authProviders.OfType<AuthProvider>())
            {
                var session = provider.AuthenticateRequest(req);
                if (session != null) return session;
            }
            return null;
        }

        public object Any(Authenticate request)
        {
            var providerName = request.provider;
            if (string.IsNullOrEmpty(providerName))
            {
                var current = Request.GetSession();
                if (current == null || !current.IsAuthenticated) throw HttpError.Unauthorized("Not Authenticated");
                return ToResponse(current);
            }

            if (string.Equals(providerName, LogoutAction, StringComparison.OrdinalIgnoreCase))
            {
                // Logout here only removes the session, whereas ServiceStack hands it to the
                // provider's Logout, which also deletes the session cookies.
                Request.RemoveSession();
                return new AuthenticateResponse();
            }

            var provider = GetAuthProvider(providerName) as AuthProvider
                ?? throw HttpError.NotFound($"No configuration was added for OAuth provider '{providerName}'");
            var session = provider.Authenticate(Request, request)
                ?? throw HttpError.Unauthorized("Invalid UserName or Password");

            // A sign-in over an existing ss-id gets a new id, so a known cookie cannot be taken over.
            if (Request.Cookies.ContainsKey(SessionFeature.SessionIdCookie))
            {
                Request.RemoveSession();
                var id = SessionFeature.CreateSessionId();
                Request.Items[SessionFeature.SessionIdCookie] = id;
                Request.Response?.SetCookie(SessionFeature.SessionIdCookie, id);
            }
            Request.SaveSession(session);
            return ToResponse(session);
        }

        AuthenticateResponse ToResponse(IAuthSession session)
        {
            var jwt = GetJwtAuthProvider();
            return new AuthenticateResponse
            {
                UserId = session.UserAuthId,
                SessionId = session.Id,
                UserName = session.UserAuthName ?? session.UserName,
                DisplayName = session.DisplayName,
                Roles = session.Roles,
                Permissions = session.Permissions,
                BearerToken = jwt != null && jwt.SetBearerTokenOnAuthenticateResponse ? jwt.CreateJwtBearerToken(Request, session) : null,
            };
        }
    }

    [Authenticate]
    public class GetApiKeysService : Service
    {
        public object Any(GetApiKeys request)
        {
            var session = Request.GetSession();
            var repo = AuthProvider.AuthRepository as IManageApiKeys
                ?? throw new NotSupportedException("The auth repository does not store API keys");
            // An empty Environment lists keys of every environment, and cancelled or expired keys
            // stay in; ServiceStack falls back to a default environment and drops those keys.
            var keys = repo.GetUserApiKeys(session.UserAuthId)
                .Where(k => string.IsNullOrEmpty(request.Environment) || string.Equals(k.Environment, request.Environment, StringComparison.OrdinalIgnoreCase));
            return new GetApiKeysResponse
            {
                Results = keys.Select(k => new UserApiKey { Key = k.Id, KeyType = k.KeyType, Environment = k.Environment, ExpiryDate = k.ExpiryDate }).ToList(),
            };
        }
    }
}
