/*
 * Decides whether an API client may call in. Validate loads the credential row by client ID and
 * applies the active, expiry and secret checks in that order. Only after all of them pass does it
 * parse the stored permission list. SecretMatches hashes the presented secret and accepts either
 * stored encoding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types.MeterReading;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Checks a client_id/client_secret pair against AcApiClientCredential: the client must be active
    /// (IsActive 'Y'), not expired, and the SHA-256 of the secret (hex or Base64) must equal SecretHash.
    /// </summary>
    public class ClientCredentialValidator
    {
        public class Result
        {
            public bool IsValid { get; set; }
            public AcApiClientCredential Credential { get; set; }
            public List<string> Permissions { get; set; }
        }

        public Result Validate(IDbConnection db, string clientId, string clientSecret)
        {
            // Every rejection returns this one object, so the caller never learns which check
            // failed and always gets an empty, non-null permission list.
            var invalid = new Result { IsValid = false, Permissions = new List<string>() };
            if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(clientSecret)) return invalid;

            var cred = db.Select<AcApiClientCredential>(x => x.AcClientID == clientId).FirstOrDefault();
            if (cred == null) return invalid;
            // The flag is trimmed and compared ignoring case, so " y " passes. Null or any other
            // value is rejected.
            if (!string.Equals((cred.IsActive ?? "").Trim(), "Y", StringComparison.OrdinalIgnoreCase)) return invalid;
            // Expiry uses local time and includes the boundary, so a row expiring exactly now
            // fails. A null ExpiresAt never expires.
            if (cred.ExpiresAt.HasValue && cred.ExpiresAt.Value <= DateTime.Now) return invalid;
            if (!SecretMatches(clientSecret, cred.SecretHash)) return invalid;

            // Permissions are split on commas, semicolons and whitespace, and empty pieces are
            // dropped, so "read, write;read" gives read and write. Distinct compares
            // case-sensitively, so "Read" and "read" are both kept.
            return new Result
            {
                IsValid = true,
                Credential = cred,
                Permissions = (cred.Permissions ?? "")
                    .Split(new[] { ',', ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Trim()).Distinct().ToList()
            };
        }

        private static bool SecretMatches(string secret, string storedHash)
        {
            if (string.IsNullOrWhiteSpace(storedHash)) return false;
            byte[] hash;
            using (var sha = SHA256.Create())
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(secret));
            // Each byte becomes two lowercase hex digits, giving 64 characters. The
            // case-insensitive compare below accepts a stored hash in either case.
            var hex = string.Concat(hash.Select(b => b.ToString("x2")));
            var stored = storedHash.Trim();
            // Base64 is case-sensitive, so that form is compared ordinally.
            return string.Equals(stored, hex, StringComparison.OrdinalIgnoreCase)
                || string.Equals(stored, Convert.ToBase64String(hash), StringComparison.Ordinal);
        }
    }
}
