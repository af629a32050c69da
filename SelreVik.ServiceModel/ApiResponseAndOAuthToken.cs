/*
 * Declares, in the global namespace, a generic envelope that pairs a payload of any type with a
 * success flag, HTTP status, code, message and per-field errors, plus an OAuth token reply.
 */
using System.Collections.Generic;

#region Response wrapper

public class ApiResponse<T> : IApiResponseEnvelope
{
    public bool Success { get; set; }
    public int HttpStatusCode { get; set; }
    public string Code { get; set; }
    public string Message { get; set; }
    public List<ApiErrorDetail> Errors { get; set; }
    public T Data { get; set; }
    public string ResponseTime { get; set; }
    public string StackTrace { get; set; }
}

public class ApiErrorDetail
{
    public string Field { get; set; }
    public string Message { get; set; }
    public string ErrorCode { get; set; }
}
#endregion

#region Response DTO
public class JallaFenOAuthTokenResponse
{
    /// <summary>
    /// The lowercase snake_case names match the field names of a standard OAuth 2.0 token reply, so
    /// a JSON reply binds without any mapping.
    /// </summary>
    public string access_token { get; set; }

    public string token_type { get; set; }

    public int expires_in { get; set; }


}
#endregion
