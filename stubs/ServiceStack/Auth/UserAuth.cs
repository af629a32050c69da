// Stand-in for ServiceStack.Auth user POCOs (ServiceStack.Interfaces/ServiceStack): the UserAuth, UserAuthDetails, UserAuthRole and ApiKey tables.
using System;
using System.Collections.Generic;
using ServiceStack.DataAnnotations;

namespace ServiceStack.Auth
{
    public interface IUserAuthDetailsExtended
    {
        string UserName { get; set; }
        string DisplayName { get; set; }
        string Email { get; set; }
    }

    public interface IUserAuth : IUserAuthDetailsExtended
    {
        int Id { get; set; }
        string Salt { get; set; }
        string PasswordHash { get; set; }
        List<string> Roles { get; set; }
        List<string> Permissions { get; set; }
        DateTime CreatedDate { get; set; }
        DateTime ModifiedDate { get; set; }
    }

    public interface IUserAuthDetails : IUserAuthDetailsExtended
    {
        int Id { get; set; }
        int UserAuthId { get; set; }
        string Provider { get; set; }
        string UserId { get; set; }
    }

    /// <summary>
    /// This stub has only some of ServiceStack's UserAuth columns. The real class also holds name,
    /// contact, lock-out and login-attempt fields, so a table created from this type has a
    /// different schema.
    /// </summary>
    public class UserAuth : IUserAuth
    {
        [AutoIncrement]
        public int Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public string Salt { get; set; }
        public string PasswordHash { get; set; }
        public List<string> Roles { get; set; } = new List<string>();
        public List<string> Permissions { get; set; } = new List<string>();
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    /// <summary>A user's sign-in at an outside provider; kept for the schema, the providers here sign in against UserAuth.</summary>
    public class UserAuthDetails : IUserAuthDetails
    {
        [AutoIncrement]
        public int Id { get; set; }
        public int UserAuthId { get; set; }
        public string Provider { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    public class UserAuthRole
    {
        [AutoIncrement]
        public int Id { get; set; }
        public int UserAuthId { get; set; }
        public string Role { get; set; }
        public string Permission { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    /// <summary>An API key; Id is the key itself.</summary>
    public class ApiKey
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string UserAuthId { get; set; }
        public string Environment { get; set; }
        public string KeyType { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public DateTime? CancelledDate { get; set; }
        public string Notes { get; set; }
    }
}
