// Stand-in for ServiceStack sessions and request filter attributes: IAuthSession, AuthUserSession, the ss-id cookie session store, RequestFilterAttribute.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using ServiceStack.Auth;
using ServiceStack.Web;

namespace ServiceStack.Auth
{
    public interface IAuthSession
    {
        string Id { get; set; }
        string UserAuthId { get; set; }
        string UserAuthName { get; set; }
        string UserName { get; set; }
        string DisplayName { get; set; }
        string Email { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string AuthProvider { get; set; }
        bool IsAuthenticated { get; set; }
        bool FromToken { get; set; }
        List<string> Roles { get; set; }
        List<string> Permissions { get; set; }
        DateTime CreatedAt { get; set; }
        DateTime LastModified { get; set; }
        bool HasRole(string role);
        bool HasPermission(string permission);
        bool IsAuthorized(string provider);
    }
}

namespace ServiceStack
{
    public class AuthUserSession : IAuthSession
    {
        public AuthUserSession()
        {
            Roles = new List<string>();
            Permissions = new List<string>();
            CreatedAt = LastModified = DateTime.UtcNow;
        }

        public string Id { get; set; }
        public string UserAuthId { get; set; }
        public string UserAuthName { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string AuthProvider { get; set; }
        public bool IsAuthenticated { get; set; }
        public bool FromToken { get; set; }
        public List<string> Roles { get; set; }
        public List<string> Permissions { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime LastModified { get; set; }
        public Dictionary<string, string> Meta { get; set; }

        /// <summary>Admin has every role; otherwise the role must be in Roles (case-insensitive).</summary>
        public virtual bool HasRole(string role) =>
            Roles != null && Roles.Any(r => string.Equals(r, role, StringComparison.OrdinalIgnoreCase) || r == "Admin");

        /// <summary>Admin has every permission; otherwise the permission must be in Permissions (case-insensitive).</summary>
        public virtual bool HasPermission(string permission) =>
            (Permissions != null && Permissions.Any(p => string.Equals(p, permission, StringComparison.OrdinalIgnoreCase)))
            || (Roles != null && Roles.Contains("Admin"));

        public virtual bool IsAuthorized(string provider) => IsAuthenticated;
    }

    /// <summary>Session store and factory used by IRequest.GetSession()/SaveSession().</summary>
    public static class SessionFeature
    {
        public const string SessionIdCookie = "ss-id";
        public const string RequestItemsSessionKey = "__session";

        /// <summary>Creates a new (unauthenticated) session when none exists; AuthFeature sets it.</summary>
        public static Func<IAuthSession> SessionFactory { get; set; } = () => new AuthUserSession();

        /// <summary>Tried in order before the cookie store (e.g. a bearer token or API key); the first non-null session wins for the request.</summary>
        public static List<Func<IRequest, IAuthSession>> SessionResolvers { get; } = new List<Func<IRequest, IAuthSession>>();

        public static TimeSpan DefaultSessionExpiry { get; set; } = TimeSpan.FromDays(14);

        internal static readonly ConcurrentDictionary<string, Tuple<IAuthSession, DateTime>> Store =
            new ConcurrentDictionary<string, Tuple<IAuthSession, DateTime>>();

        public static string CreateSessionId()
        {
            var bytes = new byte[15];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_');
        }
    }

    public static class SessionExtensions
    {
        /// <summary>The ss-id of the request: from the request cookie, else one already issued, else a new one set as a cookie on the response.</summary>
        public static string GetSessionId(this IRequest req)
        {
            if (req.Items.TryGetValue(SessionFeature.SessionIdCookie, out var id) && id is string s) return s;
            if (req.Cookies.TryGetValue(SessionFeature.SessionIdCookie, out var cookie) && !string.IsNullOrEmpty(cookie.Value))
                s = cookie.Value;
            else
            {
                s = SessionFeature.CreateSessionId();
                req.Response?.SetCookie(SessionFeature.SessionIdCookie, s);
            }
            req.Items[SessionFeature.SessionIdCookie] = s;
            return s;
        }

        public static IAuthSession GetSession(this IRequest req, bool reload = false)
        {
            if (req == null) return SessionFeature.SessionFactory();
            if (!reload && req.Items.TryGetValue(SessionFeature.RequestItemsSessionKey, out var cached) && cached is IAuthSession c) return c;
            IAuthSession session = null;
            foreach (var resolver in SessionFeature.SessionResolvers.ToArray())
                if ((session = resolver(req)) != null) break;
            if (session == null)
            {
                var id = req.GetSessionId();
                if (SessionFeature.Store.TryGetValue(id, out var entry))
                {
                    if (entry.Item2 > DateTime.UtcNow) session = entry.Item1;
                    else SessionFeature.Store.TryRemove(id, out _);
                }
                if (session == null)
                {
                    session = SessionFeature.SessionFactory();
                    session.Id = id;
                }
            }
            req.Items[SessionFeature.RequestItemsSessionKey] = session;
            return session;
        }

        public static void SaveSession(this IRequest req, IAuthSession session, TimeSpan? expiresIn = null)
        {
            if (session == null) return;
            var id = req.GetSessionId();
            session.Id = id;
            session.LastModified = DateTime.UtcNow;
            SessionFeature.Store[id] = Tuple.Create(session, DateTime.UtcNow + (expiresIn ?? SessionFeature.DefaultSessionExpiry));
            req.Items[SessionFeature.RequestItemsSessionKey] = session;
        }

        public static void RemoveSession(this IRequest req)
        {
            SessionFeature.Store.TryRemove(req.GetSessionId(), out _);
            req.Items.Remove(SessionFeature.RequestItemsSessionKey);
        }
    }

    [Flags]
    public enum ApplyTo
    {
        None = 0,
        All = int.MaxValue,
        Get = 1 << 0,
        Post = 1 << 1,
        Put = 1 << 2,
        Delete = 1 << 3,
        Patch = 1 << 4,
        Options = 1 << 5,
        Head = 1 << 6,
    }

    /// <summary>Run by the host before the service when on the request DTO, the service class or the service method; the chain stops once the response is closed.
    /// Priority &lt; 0 runs before the global request filters, the rest after them.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public abstract class RequestFilterAttribute : Attribute
    {
        protected RequestFilterAttribute() : this(ApplyTo.All) { }
        protected RequestFilterAttribute(ApplyTo applyTo) { ApplyTo = applyTo; }
        public int Priority { get; set; }
        public ApplyTo ApplyTo { get; set; }
        public abstract void Execute(IRequest req, IResponse res, object requestDto);
    }

    /// <summary>Run by the host after the service, before the response is written.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public abstract class ResponseFilterAttribute : Attribute
    {
        protected ResponseFilterAttribute() : this(ApplyTo.All) { }
        protected ResponseFilterAttribute(ApplyTo applyTo) { ApplyTo = applyTo; }
        public int Priority { get; set; }
        public ApplyTo ApplyTo { get; set; }
        public abstract void Execute(IRequest req, IResponse res, object responseDto);
    }
}
