/*
 * Maps the AcApiClientCredential table, with one row per API client keyed by its client ID. Each
 * row holds a hash of the client secret rather than the secret itself, along with the tenant,
 * database alias, permissions claim, per-minute rate limit, active flag, creation time and an
 * optional expiry.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types.MeterReading
{
    /// <summary>API client credential — stores client_id and client_secret hash</summary>
    [Alias("AcApiClientCredential")]
    public class AcApiClientCredential
    {
        [PrimaryKey]
        [DataMember] public string AcClientID { get; set; } // = client_id
        [DataMember] public string SecretHash { get; set; }
        [DataMember] public string AcTenantID { get; set; }
        [DataMember] public string AcDatabaseAliasID { get; set; }
        [DataMember] public string Permissions { get; set; } // permissions claim of the token
        [DataMember] public int RateLimitPerMin { get; set; }
        [DataMember] public string IsActive { get; set; }
        [DataMember] public DateTime? ExpiresAt { get; set; }
        [DataMember] public DateTime CreatedAt { get; set; }
    }
}
