/*
 * Generic envelope that carries a success flag, an HTTP status, a code and message, per-field
 * errors, the typed Data payload, a response time and a stack trace.
 */
using System.Collections.Generic;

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
