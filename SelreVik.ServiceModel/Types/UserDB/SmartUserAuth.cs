using System;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.UserDB
{
    /// <summary>
    /// Holds each API user's password, encrypted, so that its Basic Auth key can be shown again.
    /// </summary>
    public class SmartUserAuth
    {
        public SmartUserAuth()
        {
        }

        public SmartUserAuth(string username, string password)
        {
            Username = username;
            Password = password;
        }

        [PrimaryKey]
        public string Username { get; set; }
        public string Password { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? EditDate { get; set; }
    }
}
