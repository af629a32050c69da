/*
 * Defines the POST contract that exchanges client_id, client_secret, grant_type and scope for an
 * access token, and the reply that carries it. Field names keep the OAuth 2.0 snake_case spelling.
 */
using ServiceStack;
using System.Runtime.Serialization;
using ApiResult = ServiceStack.ApiResult<string>;

namespace SelreVik.ServiceModel
{
    [Api("VelriNix Get Partner Access Token")]
    [Tag("VelriNix Module")]
    [Route("/velrinix/oauth/token", "POST")]
    public class VelriNixGetPartnerAccessToken : IReturn<VelriNixOAuthTokenResponse>
    {
        [DataMember]
        public string client_id { get; set; }
        [DataMember]
        public string client_secret { get; set; }
        [DataMember]
        public string grant_type { get; set; }
        [DataMember]
        public string scope { get; set; }
    }


    public class VelriNixOAuthTokenResponse
    {
        [DataMember]
        public string access_token { get; set; }
        [DataMember]
        public string token_type { get; set; }
        /// <summary>
        /// Token lifetime in seconds under OAuth 2.0; add it to the time the reply arrived to get
        /// the expiry time.
        /// </summary>
        [DataMember]
        public int expires_in { get; set; }
    }
}
