// Stand-in for the ServiceStack auth request filters: [Authenticate], [RequiredPermission], [RequiresAnyPermission], [RequiredRole], and RoleNames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ServiceStack.Auth;
using ServiceStack.Configuration;
using ServiceStack.Web;

namespace ServiceStack.Configuration
{
    public static class RoleNames
    {
        /// <summary>A user with this role has every role and permission.</summary>
        public const string Admin = "Admin";
    }
}

namespace ServiceStack
{
    /// <summary>401 unless the request has an authenticated session (from the ss-id cookie or the credentials it carries).</summary>
    public class AuthenticateAttribute : RequestFilterAttribute
    {
        public AuthenticateAttribute() { Priority = -100; }

        public override void Execute(IRequest req, IResponse res, object requestDto) => AssertAuthenticated(req);

        internal static IAuthSession AssertAuthenticated(IRequest req)
        {
            var session = req.GetSession();
            if (session != null && session.IsAuthenticated) return session;
            var error = HttpError.Unauthorized("Not Authenticated");
            if (AuthenticateService.AuthProviders.Any(p => p is BasicAuthProvider))
                error.Headers["WWW-Authenticate"] = "Basic realm=\"/auth/" + BasicAuthProvider.Name + "\"";
            throw error;
        }

        /// <summary>The roles and permissions to check: the stored user's current ones for a signed-in user, the session's for a token.</summary>
        internal static void GetRolesAndPermissions(IRequest req, IAuthSession session, out List<string> roles, out List<string> permissions)
        {
            roles = session.Roles;
            permissions = session.Permissions;
            if (session.FromToken || !int.TryParse(session.UserAuthId, out _)) return;
            if (!(AuthProvider.AuthRepository is IUserAuthRepository repo)) return;
            const string key = "__authUser";
            if (!req.Items.TryGetValue(key, out var cached))
                req.Items[key] = cached = repo.GetUserAuth(session.UserAuthId);
            var user = cached as IUserAuth;
            roles = user?.Roles;
            permissions = user?.Permissions;
        }

        internal static bool Contains(List<string> list, string item) =>
            list != null && list.Any(x => string.Equals(x, item, StringComparison.OrdinalIgnoreCase));

        internal static void Check(IRequest req, Func<List<string>, List<string>, bool> isAllowed, string message)
        {
            var session = AssertAuthenticated(req);
            GetRolesAndPermissions(req, session, out var roles, out var permissions);
            if (Contains(roles, RoleNames.Admin) || isAllowed(roles ?? new List<string>(), permissions ?? new List<string>())) return;
            throw new HttpError(HttpStatusCode.Forbidden, "Forbidden", message);
        }
    }

    /// <summary>401 without a session, 403 unless the user has every permission (or the Admin role).</summary>
    public class RequiredPermissionAttribute : RequestFilterAttribute
    {
        public RequiredPermissionAttribute(params string[] permissions)
        {
            RequiredPermissions = permissions?.ToList() ?? new List<string>();
            Priority = -80;
        }

        public List<string> RequiredPermissions { get; set; }

        public override void Execute(IRequest req, IResponse res, object requestDto) =>
            AuthenticateAttribute.Check(req, (roles, perms) => RequiredPermissions.All(p => AuthenticateAttribute.Contains(perms, p)), "Invalid Permission");
    }

    /// <summary>401 without a session, 403 unless the user has one of the permissions (or the Admin role).</summary>
    public class RequiresAnyPermissionAttribute : RequestFilterAttribute
    {
        public RequiresAnyPermissionAttribute(params string[] permissions)
        {
            RequiredPermissions = permissions?.ToList() ?? new List<string>();
            Priority = -80;
        }

        public List<string> RequiredPermissions { get; set; }

        public override void Execute(IRequest req, IResponse res, object requestDto) =>
            AuthenticateAttribute.Check(req, (roles, perms) => RequiredPermissions.Any(p => AuthenticateAttribute.Contains(perms, p)), "Invalid Permission");
    }

    /// <summary>401 without a session, 403 unless the user has every role (or the Admin role).</summary>
    public class RequiredRoleAttribute : RequestFilterAttribute
    {
        public RequiredRoleAttribute(params string[] roles)
        {
            RequiredRoles = roles?.ToList() ?? new List<string>();
            Priority = -80;
        }

        public List<string> RequiredRoles { get; set; }

        public override void Execute(IRequest req, IResponse res, object requestDto) =>
            AuthenticateAttribute.Check(req, (roles, perms) => RequiredRoles.All(r => AuthenticateAttribute.Contains(roles, r)), "Invalid Role");
    }
}
