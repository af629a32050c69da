// Stand-in for ServiceStack's response helpers (HttpExtensions, HttpResponseExtensionsInternal) and CustomActionHandler: writing DTOs as JSON and ending requests.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ServiceStack.Host;
using ServiceStack.Text;
using ServiceStack.Web;

namespace ServiceStack
{
    public static class HttpExtensions
    {
        /// <summary>Ends the response: nothing more is written and the rest of the pipeline is skipped.</summary>
        public static void EndRequest(this IResponse httpRes, bool skipHeaders = false)
        {
            if (!skipHeaders) httpRes.ApplyGlobalResponseHeaders();
            httpRes.Close();
        }
    }

    public static class HttpResponseExtensionsInternal
    {
        public static void ApplyGlobalResponseHeaders(this IResponse httpRes)
        {
            var config = HostContext.AppHost?.Config;
            if (config == null || httpRes.HasStarted) return;
            foreach (var header in config.GlobalResponseHeaders)
                httpRes.AddHeader(header.Key, header.Value);
        }

        /// <summary>Writes a result: HttpResult/HttpError status, headers and body; strings and bytes as they are; anything else as JSON. Leaves the response open.</summary>
        public static bool WriteToResponse(this IResponse res, IRequest req, object result, CancellationToken token = default(CancellationToken))
        {
            if (res.IsClosed) return false;
            var body = result;
            if (result is HttpResult httpResult)
            {
                if (!res.HasStarted)
                {
                    res.StatusCode = httpResult.Status;
                    if (httpResult.StatusDescription != null) res.StatusDescription = httpResult.StatusDescription;
                    foreach (var header in httpResult.Headers) res.AddHeader(header.Key, header.Value);
                    if (httpResult.ContentType != null) res.ContentType = httpResult.ContentType;
                }
                body = httpResult.Response;
            }
            else if (result is HttpError httpError)
            {
                if (!res.HasStarted) res.StatusCode = httpError.Status;
                body = httpError.Response ?? new ErrorResponse { ResponseStatus = HostContext.AppHost?.CreateResponseStatus(httpError) ?? new ResponseStatus(httpError.ErrorCode, httpError.Message) };
            }

            if (body == null)
            {
                if (!res.HasStarted && res.StatusCode == 200 && !(result is HttpResult)) res.StatusCode = 204;
                return true;
            }

            byte[] bytes;
            if (body is byte[] raw) { bytes = raw; SetDefaultContentType(res, "application/octet-stream"); }
            else if (body is Stream stream)
            {
                SetDefaultContentType(res, "application/octet-stream");
                if (!IsHead(req)) stream.CopyTo(res.OutputStream);
                return true;
            }
            else if (body is string text) { bytes = Encoding.UTF8.GetBytes(text); SetDefaultContentType(res, "text/plain; charset=utf-8"); }
            else
            {
                // Any other body is always written as JSON here, unlike ServiceStack, which
                // serializes it in the format negotiated for the request.
                bytes = Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(body, body.GetType()));
                SetDefaultContentType(res, MimeTypes.Json + "; charset=utf-8");
            }
            if (res.Dto == null) res.Dto = body;
            if (!res.HasStarted) res.SetContentLength(bytes.Length);
            if (!IsHead(req)) res.OutputStream.Write(bytes, 0, bytes.Length);
            return true;
        }

        static bool IsHead(IRequest req) => req != null && string.Equals(req.Verb, "HEAD", StringComparison.OrdinalIgnoreCase);

        static void SetDefaultContentType(IResponse res, string contentType)
        {
            if (!res.HasStarted && string.IsNullOrEmpty(res.ContentType)) res.ContentType = contentType;
        }
    }
}

namespace ServiceStack.Host.Handlers
{
    /// <summary>A raw handler running an action on the request and response.</summary>
    public class CustomActionHandler : IServiceStackHandler
    {
        public CustomActionHandler(Action<IRequest, IResponse> action)
        {
            Action = action ?? throw new ArgumentNullException(nameof(action));
        }

        public Action<IRequest, IResponse> Action { get; }

        public virtual void ProcessRequest(IRequest httpReq, IResponse httpRes, string operationName)
        {
            Action(httpReq, httpRes);
        }
    }
}
