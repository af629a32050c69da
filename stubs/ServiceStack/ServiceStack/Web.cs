// Stand-in for ServiceStack.Web (ServiceStack.Interfaces): the request/response abstractions of the host and the request logger contract.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;

namespace ServiceStack
{
    // IRequest and IResponse live in namespace ServiceStack (not ServiceStack.Web as in the library) because callers such as
    // ClientRateLimitFilter.cs name them while importing only `ServiceStack`; every caller that names them imports `ServiceStack`.
    public interface IRequest
    {
        object OriginalRequest { get; }
        IResponse Response { get; }
        string OperationName { get; set; }
        string Verb { get; }
        string PathInfo { get; }
        string AbsoluteUri { get; }
        string RawUrl { get; }
        string ContentType { get; }
        string UserAgent { get; }
        string UserHostAddress { get; }
        string RemoteIp { get; }
        bool IsLocal { get; }
        NameValueCollection Headers { get; }
        NameValueCollection QueryString { get; }
        NameValueCollection FormData { get; }
        IDictionary<string, Cookie> Cookies { get; }
        Dictionary<string, object> Items { get; }
        object Dto { get; set; }
        Stream InputStream { get; }
        string GetRawBody();
        string GetHeader(string headerName);
    }

    public interface IResponse
    {
        object OriginalResponse { get; }
        IRequest Request { get; }
        int StatusCode { get; set; }
        string StatusDescription { get; set; }
        string ContentType { get; set; }
        Stream OutputStream { get; }
        object Dto { get; set; }
        bool IsClosed { get; }
        bool HasStarted { get; }
        Dictionary<string, object> Items { get; }
        void AddHeader(string name, string value);
        void RemoveHeader(string name);
        string GetHeader(string name);
        void SetContentLength(long contentLength);
        /// <summary>Sets (value != null) or deletes (value == null) a cookie on path "/"; no expiry means a session cookie.</summary>
        void SetCookie(string name, string value, DateTime? expiresAt = null, bool httpOnly = true);
        void Write(string text);
        void Flush();
        void Close();
    }
}

namespace ServiceStack.Web
{
    public interface IHttpRequest : IRequest
    {
        string HttpMethod { get; }
        IHttpResponse HttpResponse { get; }
    }

    public interface IHttpResponse : IResponse
    {
    }

    public interface IRequestLogger
    {
        bool EnableSessionTracking { get; set; }
        bool EnableRequestBodyTracking { get; set; }
        bool EnableResponseTracking { get; set; }
        bool EnableErrorTracking { get; set; }
        bool LimitToServiceRequests { get; set; }
        string[] RequiredRoles { get; set; }
        Func<IRequest, bool> SkipLogging { get; set; }
        Type[] ExcludeRequestDtoTypes { get; set; }
        Type[] HideRequestBodyForRequestDtoTypes { get; set; }
        Action<IRequest, RequestLogEntry> RequestLogFilter { get; set; }
        Func<object, bool> IgnoreFilter { get; set; }
        Func<DateTime> CurrentDateFn { get; set; }
        void Log(IRequest request, object requestDto, object response, TimeSpan elapsed);
        List<RequestLogEntry> GetLatestLogs(int? take);
    }
}
