/*
 * Request and response shapes for POST /JallaFen/oauth/token. Client credentials, grant type and
 * scope go in, and an access token, its type and an expires_in lifetime come back.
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

public class JallaFenOAuthTokenResponse
{
    public string access_token { get; set; }
    public string token_type { get; set; }
    public int expires_in { get; set; }
}
