/*
 * Declares the POST /auth/token contract for an OAuth2 client-credentials exchange. The request
 * carries grant type, client ID and secret under snake_case wire names, and the response returns
 * the access token, its type and its lifetime in seconds. A FluentValidation validator sets the
 * rules a request has to pass.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types.MeterReading
{
    /// <summary>OAuth2 client credentials → JWT token request.</summary>
    [Route("/auth/token", "POST",
        Summary = "OAuth2 client-credentials -> Bearer JWT (1h, permissions claim)")]
    public class AuthTokenRequest : IReturn<AuthTokenResponse>
    {
        [ApiMember(Description = "Must be 'client_credentials'", IsRequired = true)]
        [DataMember(Name = "grant_type")] public string grant_type { get; set; }
        [ApiMember(Description = "Client ID", IsRequired = true)]
        [DataMember(Name = "client_id")] public string client_id { get; set; }
        [ApiMember(Description = "Client Secret", IsRequired = true)]
        [DataMember(Name = "client_secret")] public string client_secret { get; set; }
    }

    [DataContract]
    public class AuthTokenResponse
    {
        [DataMember(Name = "access_token")] public string access_token { get; set; }
        [DataMember(Name = "token_type")] public string token_type { get; set; }
        [DataMember(Name = "expires_in")] public int expires_in { get; set; }
    }

    public class AuthTokenRequest_Validator : AbstractValidator<AuthTokenRequest>
    {
        public AuthTokenRequest_Validator()
        {
            // NotEmpty and Equal both run on this field, and WithMessage applies only to Equal. An
            // empty value therefore fails twice, once with the default NotEmpty message and once
            // with the custom one, while a wrong non-empty value fails only the Equal check.
            RuleFor(f => f.grant_type).NotEmpty().Equal("client_credentials").WithMessage("grant_type must be 'client_credentials'.");
            RuleFor(f => f.client_id).NotEmpty();
            RuleFor(f => f.client_secret).NotEmpty();
        }
    }
}
