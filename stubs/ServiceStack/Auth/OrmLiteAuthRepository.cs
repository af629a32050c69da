// Stand-in for ServiceStack.Auth.OrmLiteAuthRepository: users, roles/permissions and API keys in OrmLite tables on the registered IDbConnectionFactory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack.Data;
using ServiceStack.OrmLite;

namespace ServiceStack.Auth
{
    public abstract class OrmLiteAuthRepositoryBase<TUserAuth, TUserAuthDetails>
        : IUserAuthRepository, IManageRoles, IManageApiKeys, IRequiresSchema
        where TUserAuth : class, IUserAuth, new()
        where TUserAuthDetails : class, IUserAuthDetails, new()
    {
        static readonly string UserAuthTable = typeof(TUserAuth).Name;
        static readonly string UserAuthDetailsTable = typeof(TUserAuthDetails).Name;

        public abstract void Exec(Action<IDbConnection> fn);
        public abstract T Exec<T>(Func<IDbConnection, T> fn);

        public virtual void InitSchema()
        {
            Exec(db =>
            {
                db.CreateTableIfNotExists<TUserAuth>();
                db.CreateTableIfNotExists<TUserAuthDetails>();
                db.CreateTableIfNotExists<UserAuthRole>();
            });
            InitApiKeySchema();
        }

        public virtual void InitApiKeySchema() => Exec(db => db.CreateTableIfNotExists<ApiKey>());

        public virtual IUserAuth CreateUserAuth(IUserAuth newUser, string password)
        {
            newUser.ValidateNewUser(password);
            AssertNoExistingUser(newUser);

            var userAuth = ToUserAuth(newUser);
            userAuth.PopulatePasswordHashes(password);
            if (userAuth.CreatedDate == default(DateTime)) userAuth.CreatedDate = DateTime.UtcNow;
            userAuth.ModifiedDate = DateTime.UtcNow;

            userAuth.Id = (int)Exec(db => db.Insert(userAuth, selectIdentity: true));
            newUser.Id = userAuth.Id;
            return userAuth;
        }

        public virtual IUserAuth UpdateUserAuth(IUserAuth existingUser, IUserAuth newUser, string password)
        {
            if (existingUser == null) throw new ArgumentNullException(nameof(existingUser));
            newUser.ValidateNewUser(password);
            AssertNoExistingUser(newUser, existingUser);

            var userAuth = ToUserAuth(newUser);
            userAuth.Id = existingUser.Id;
            userAuth.PopulatePasswordHashes(password, existingUser);
            userAuth.CreatedDate = existingUser.CreatedDate;
            userAuth.ModifiedDate = DateTime.UtcNow;

            Exec(db => db.Update(userAuth));
            return userAuth;
        }

        public virtual void DeleteUserAuth(string userAuthId)
        {
            if (!int.TryParse(userAuthId, out var id))
                throw new ArgumentException("UserAuthId must be an integer: " + userAuthId, nameof(userAuthId));
            Exec(db =>
            {
                db.ExecuteSql($"DELETE FROM {UserAuthDetailsTable} WHERE UserAuthId = @id", new { id });
                db.ExecuteSql($"DELETE FROM {nameof(UserAuthRole)} WHERE UserAuthId = @id", new { id });
                db.ExecuteSql($"DELETE FROM {nameof(ApiKey)} WHERE UserAuthId = @userAuthId", new { userAuthId = id.ToString() });
                db.ExecuteSql($"DELETE FROM {UserAuthTable} WHERE Id = @id", new { id });
            });
        }

        public virtual IUserAuth GetUserAuth(string userAuthId)
        {
            if (!int.TryParse(userAuthId, out var id)) return null;
            return Exec(db => db.Select<TUserAuth>($"SELECT * FROM {UserAuthTable} WHERE Id = @id", new { id }).FirstOrDefault());
        }

        public virtual IUserAuth GetUserAuthByUserName(string userNameOrEmail)
        {
            if (string.IsNullOrEmpty(userNameOrEmail)) return null;
            return Exec(db =>
            {
                var user = db.Select<TUserAuth>($"SELECT * FROM {UserAuthTable} WHERE UserName = @name", new { name = userNameOrEmail }).FirstOrDefault();
                if (user == null && userNameOrEmail.Contains("@"))
                    user = db.Select<TUserAuth>($"SELECT * FROM {UserAuthTable} WHERE Email = @name", new { name = userNameOrEmail }).FirstOrDefault();
                return user;
            });
        }

        public virtual List<IUserAuth> GetUserAuths(string orderBy = null, int? skip = null, int? take = null)
        {
            IEnumerable<TUserAuth> users = Exec(db => db.Select<TUserAuth>());
            if (!string.IsNullOrEmpty(orderBy))
            {
                var prop = typeof(TUserAuth).GetProperty(orderBy.Trim());
                if (prop == null) throw new ArgumentException("Unknown column: " + orderBy, nameof(orderBy));
                users = users.OrderBy(u => prop.GetValue(u));
            }
            else users = users.OrderBy(u => u.Id);
            if (skip != null) users = users.Skip(skip.Value);
            if (take != null) users = users.Take(take.Value);
            return users.Cast<IUserAuth>().ToList();
        }

        public virtual bool TryAuthenticate(string userName, string password, out IUserAuth userAuth)
        {
            userAuth = GetUserAuthByUserName(userName);
            // This stub drops the needs-rehash flag and records nothing on success or failure.
            // ServiceStack records successful and invalid login attempts and rehashes outdated
            // password hashes.
            if (userAuth == null || !userAuth.VerifyPassword(password, out _))
            {
                userAuth = null;
                return false;
            }
            return true;
        }

        public virtual void AssignRoles(string userAuthId, ICollection<string> roles = null, ICollection<string> permissions = null)
        {
            var userAuth = (TUserAuth)GetUserAuth(userAuthId) ?? throw new ArgumentException("No user with Id " + userAuthId, nameof(userAuthId));
            userAuth.Roles = UserAuthRepositoryExtensions.AddMissing(userAuth.Roles, roles);
            userAuth.Permissions = UserAuthRepositoryExtensions.AddMissing(userAuth.Permissions, permissions);
            userAuth.ModifiedDate = DateTime.UtcNow;
            Exec(db => db.Update(userAuth));
        }

        public virtual bool ApiKeyExists(string apiKey) => GetApiKey(apiKey) != null;

        public virtual ApiKey GetApiKey(string apiKey)
        {
            if (string.IsNullOrEmpty(apiKey)) return null;
            return Exec(db => db.Select<ApiKey>($"SELECT * FROM {nameof(ApiKey)} WHERE Id = @apiKey", new { apiKey }).FirstOrDefault());
        }

        public virtual List<ApiKey> GetUserApiKeys(string userId)
        {
            var now = DateTime.UtcNow;
            return Exec(db => db.Select<ApiKey>($"SELECT * FROM {nameof(ApiKey)} WHERE UserAuthId = @userId", new { userId }))
                .Where(k => k.CancelledDate == null && (k.ExpiryDate == null || k.ExpiryDate > now))
                .OrderByDescending(k => k.CreatedDate).ToList();
        }

        public virtual void StoreAll(IEnumerable<ApiKey> apiKeys)
        {
            var list = apiKeys?.ToList() ?? new List<ApiKey>();
            if (list.Count > 0) Exec(db => db.InsertAll(list));
        }

        void AssertNoExistingUser(IUserAuth newUser, IUserAuth exceptFor = null)
        {
            foreach (var name in new[] { newUser.UserName, newUser.Email })
            {
                var existing = GetUserAuthByUserName(name);
                if (existing != null && (exceptFor == null || existing.Id != exceptFor.Id))
                    throw new ArgumentException($"User {name} already exists");
            }
        }

        static TUserAuth ToUserAuth(IUserAuth user) => user as TUserAuth ?? user.ConvertTo<TUserAuth>();
    }

    public class OrmLiteAuthRepository<TUserAuth, TUserAuthDetails> : OrmLiteAuthRepositoryBase<TUserAuth, TUserAuthDetails>
        where TUserAuth : class, IUserAuth, new()
        where TUserAuthDetails : class, IUserAuthDetails, new()
    {
        public IDbConnectionFactory DbFactory { get; }
        public string NamedConnection { get; }

        public OrmLiteAuthRepository(IDbConnectionFactory dbFactory) : this(dbFactory, null) { }

        public OrmLiteAuthRepository(IDbConnectionFactory dbFactory, string namedConnection = null)
        {
            DbFactory = dbFactory ?? throw new ArgumentNullException(nameof(dbFactory));
            // The stand-in factory has one connection string; a named one cannot be served.
            if (namedConnection != null) throw new NotSupportedException("Named connections are not supported: " + namedConnection);
            NamedConnection = namedConnection;
        }

        public override void Exec(Action<IDbConnection> fn)
        {
            using (var db = DbFactory.OpenDbConnection()) fn(db);
        }

        public override T Exec<T>(Func<IDbConnection, T> fn)
        {
            using (var db = DbFactory.OpenDbConnection()) return fn(db);
        }
    }

    public class OrmLiteAuthRepository : OrmLiteAuthRepository<UserAuth, UserAuthDetails>
    {
        public OrmLiteAuthRepository(IDbConnectionFactory dbFactory) : base(dbFactory) { }
        public OrmLiteAuthRepository(IDbConnectionFactory dbFactory, string namedConnection = null) : base(dbFactory, namedConnection) { }
    }
}
