// Stand-in for the ServiceStack auth repository contracts and their extension methods (ServiceStack.Auth.IAuthRepository, IUserAuthRepository, IManageRoles, IManageApiKeys, UserAuthRepositoryExtensions).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ServiceStack
{
    public interface IRequiresSchema
    {
        /// <summary>Creates the tables the implementation needs when they are missing.</summary>
        void InitSchema();
    }

    public static class RequiresSchemaProviders
    {
        public static void InitSchema(this Auth.IAuthRepository authRepo)
        {
            (authRepo as IRequiresSchema)?.InitSchema();
        }
    }
}

namespace ServiceStack.Auth
{
    public interface IAuthRepository
    {
        IUserAuth GetUserAuthByUserName(string userNameOrEmail);
        bool TryAuthenticate(string userName, string password, out IUserAuth userAuth);
    }

    public interface IUserAuthRepository : IAuthRepository
    {
        IUserAuth CreateUserAuth(IUserAuth newUser, string password);
        IUserAuth UpdateUserAuth(IUserAuth existingUser, IUserAuth newUser, string password);
        void DeleteUserAuth(string userAuthId);
        IUserAuth GetUserAuth(string userAuthId);
        List<IUserAuth> GetUserAuths(string orderBy = null, int? skip = null, int? take = null);
    }

    public interface IManageRoles
    {
        /// <summary>Adds the roles and permissions the user lacks and stores the user.</summary>
        void AssignRoles(string userAuthId, ICollection<string> roles = null, ICollection<string> permissions = null);
    }

    public interface IManageApiKeys
    {
        void InitApiKeySchema();
        bool ApiKeyExists(string apiKey);
        ApiKey GetApiKey(string apiKey);
        List<ApiKey> GetUserApiKeys(string userId);
        void StoreAll(IEnumerable<ApiKey> apiKeys);
    }

    public static class UserAuthRepositoryExtensions
    {
        // 3 to 20 letters or digits, '.', '_' or '-' between them.
        static readonly Regex ValidUserName = new Regex(@"^(?=.{3,20}$)[A-Za-z0-9]+([._-][A-Za-z0-9]+)*$", RegexOptions.Compiled);

        static IUserAuthRepository AsUserAuthRepository(IAuthRepository authRepo) =>
            authRepo as IUserAuthRepository ?? throw new NotSupportedException("The auth repository does not manage users: " + authRepo?.GetType().Name);

        public static IUserAuth CreateUserAuth(this IAuthRepository authRepo, IUserAuth newUser, string password) =>
            AsUserAuthRepository(authRepo).CreateUserAuth(newUser, password);

        public static IUserAuth UpdateUserAuth(this IAuthRepository authRepo, IUserAuth existingUser, IUserAuth newUser, string password) =>
            AsUserAuthRepository(authRepo).UpdateUserAuth(existingUser, newUser, password);

        public static void DeleteUserAuth(this IAuthRepository authRepo, string userAuthId) =>
            AsUserAuthRepository(authRepo).DeleteUserAuth(userAuthId);

        public static IUserAuth GetUserAuth(this IAuthRepository authRepo, string userAuthId) =>
            AsUserAuthRepository(authRepo).GetUserAuth(userAuthId);

        public static List<IUserAuth> GetUserAuths(this IAuthRepository authRepo, string orderBy = null, int? skip = null, int? take = null) =>
            AsUserAuthRepository(authRepo).GetUserAuths(orderBy, skip, take);

        public static void AssignRoles(this IAuthRepository authRepo, IUserAuth userAuth, ICollection<string> roles = null, ICollection<string> permissions = null)
        {
            if (userAuth == null) throw new ArgumentNullException(nameof(userAuth));
            if (!(authRepo is IManageRoles manageRoles))
                throw new NotSupportedException("The auth repository does not manage roles: " + authRepo?.GetType().Name);
            manageRoles.AssignRoles(userAuth.Id.ToString(), roles, permissions);
            // Keep the caller's object in step with the stored row.
            userAuth.Roles = AddMissing(userAuth.Roles, roles);
            userAuth.Permissions = AddMissing(userAuth.Permissions, permissions);
        }

        internal static List<string> AddMissing(List<string> existing, IEnumerable<string> toAdd)
        {
            var list = existing ?? new List<string>();
            foreach (var item in toAdd ?? Enumerable.Empty<string>())
                if (!string.IsNullOrEmpty(item) && !list.Contains(item))
                    list.Add(item);
            return list;
        }

        /// <summary>Checks a user before it is stored: a user name or e-mail, and a well-formed user name.</summary>
        public static void ValidateNewUser(this IUserAuth newUser)
        {
            if (newUser == null) throw new ArgumentNullException(nameof(newUser));
            if (string.IsNullOrEmpty(newUser.UserName) && string.IsNullOrEmpty(newUser.Email))
                throw new ArgumentNullException("UserName", "UserName or Email is required");
            if (!string.IsNullOrEmpty(newUser.UserName) && !ValidUserName.IsMatch(newUser.UserName))
                throw new ArgumentException("UserName contains invalid characters or is not 3 to 20 characters long", "UserName");
        }

        public static void ValidateNewUser(this IUserAuth newUser, string password)
        {
            if (string.IsNullOrEmpty(password))
                throw new ArgumentNullException(nameof(password), "Password is required");
            newUser.ValidateNewUser();
        }
    }
}
