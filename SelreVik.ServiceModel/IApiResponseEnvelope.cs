/// <summary>
/// What the response filter reads from any ApiResponse envelope to set the HTTP status code.
/// </summary>
public interface IApiResponseEnvelope
{
    bool Success { get; }
    int HttpStatusCode { get; }
}
