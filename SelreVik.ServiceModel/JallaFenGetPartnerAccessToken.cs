/*
 * Posts client credentials, grant type and scope to the token route and expects the OAuth token
 * reply, which is declared in the global namespace.
 */
using ServiceStack;


[Api("JallaFen Get Partner Access Token")]
[Tag("JallaFen Module")]
[Route("/JallaFen/oauth/token", "POST")]
public class JallaFenGetPartnerAccessToken : IReturn<JallaFenOAuthTokenResponse>
{
    public string client_id { get; set; }

    public string client_secret { get; set; }

    public string grant_type { get; set; }

    public string scope { get; set; }
}
