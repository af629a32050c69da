// Stand-in for ServiceStack's self-host (AppSelfHostBase) on System.Net.HttpListener, with its request and response wrappers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using ServiceStack.Host;
using ServiceStack.Web;

namespace ServiceStack
{
    public abstract class AppSelfHostBase : ServiceStackHost
    {
        System.Net.HttpListener listener;
        string basePath = "/";

        protected AppSelfHostBase(string serviceName, params Assembly[] assembliesWithServices)
            : base(serviceName, assembliesWithServices) { }

        public bool IsStarted => listener != null && listener.IsListening;

        /// <summary>Listens on an http://host:port/[path/] prefix; requests are served on pool threads.</summary>
        public override ServiceStackHost Start(string urlBase)
        {
            if (!IsInitialized) Init();
            Stop();
            if (!urlBase.EndsWith("/")) urlBase += "/";
            var uri = new Uri(urlBase.Replace("*", "localhost").Replace("+", "localhost"));
            basePath = uri.AbsolutePath;
            if (Config.WebHostUrl == null) Config.WebHostUrl = urlBase.TrimEnd('/');
            var l = new System.Net.HttpListener();
            l.Prefixes.Add(urlBase);
            l.Start();
            listener = l;
            base.Start(urlBase);
            var thread = new Thread(() => Listen(l)) { IsBackground = true, Name = "AppSelfHostBase " + urlBase };
            thread.Start();
            return this;
        }

        void Listen(System.Net.HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext context;
                try { context = l.GetContext(); }
                catch (Exception) { if (!l.IsListening) return; continue; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                var res = new ListenerResponse(context.Response);
                var req = new ListenerRequest(context, basePath, res);
                res.Request = req;
                ProcessRequest(req, res);
            }
            catch (Exception ex)
            {
                Trace.TraceError("AppSelfHostBase: " + ex);
                try { context.Response.StatusCode = 500; context.Response.Close(); } catch { }
            }
        }

        public override void Stop()
        {
            var l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
        }
    }
}

namespace ServiceStack.Host
{
    /// <summary>An HttpListener request; the body is read once and kept.</summary>
    public class ListenerRequest : IHttpRequest
    {
        readonly HttpListenerContext context;
        readonly HttpListenerRequest request;
        byte[] body;
        NameValueCollection formData, queryString;
        Dictionary<string, Cookie> cookies;

        public ListenerRequest(HttpListenerContext context, string basePath, IHttpResponse response)
        {
            this.context = context;
            request = context.Request;
            HttpResponse = response;
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (basePath.Length > 1 && path.StartsWith(basePath.TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
                path = path.Substring(basePath.TrimEnd('/').Length);
            PathInfo = path.Length == 0 ? "/" : path;
            UserHostAddress = request.RemoteEndPoint?.Address.ToString();
        }

        public object OriginalRequest => context;
        public IResponse Response => HttpResponse;
        public IHttpResponse HttpResponse { get; }
        public string OperationName { get; set; }
        public string Verb => request.HttpMethod.ToUpperInvariant();
        public string HttpMethod => Verb;
        public string PathInfo { get; }
        public string AbsoluteUri => request.Url.AbsoluteUri;
        public string RawUrl => request.RawUrl;
        public string ContentType => request.ContentType;
        public string UserAgent => request.UserAgent;
        public string UserHostAddress { get; }
        public string RemoteIp => GetHeader("X-Forwarded-For")?.Split(',')[0].Trim() ?? UserHostAddress;
        public bool IsLocal => request.IsLocal;
        public NameValueCollection Headers => request.Headers;
        public NameValueCollection QueryString => queryString ?? (queryString = ParseQuery(request.Url.Query));
        public Dictionary<string, object> Items { get; } = new Dictionary<string, object>();
        public object Dto { get; set; }

        public IDictionary<string, Cookie> Cookies
        {
            get
            {
                if (cookies != null) return cookies;
                var map = new Dictionary<string, Cookie>();
                foreach (Cookie c in request.Cookies) map[c.Name] = c;
                return cookies = map;
            }
        }

        // Not HttpUtility: on Mono it starts System.Web's configuration, which replaces the app.config connection strings.
        static NameValueCollection ParseQuery(string query)
        {
            var map = new NameValueCollection();
            foreach (var pair in (query ?? "").TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
                map.Add(Decode(parts[0]), parts.Length > 1 ? Decode(parts[1]) : "");
            }
            return map;
        }

        public NameValueCollection FormData
        {
            get
            {
                if (formData != null) return formData;
                var ct = ContentType ?? "";
                formData = ct.IndexOf("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase) >= 0
                    ? ParseQuery(GetRawBody()) : new NameValueCollection();
                return formData;
            }
        }

        byte[] Body
        {
            get
            {
                if (body != null) return body;
                if (!request.HasEntityBody) return body = new byte[0];
                using (var ms = new MemoryStream())
                {
                    request.InputStream.CopyTo(ms);
                    return body = ms.ToArray();
                }
            }
        }

        public Stream InputStream => new MemoryStream(Body, false);
        public string GetRawBody() => (request.ContentEncoding ?? Encoding.UTF8).GetString(Body);
        public string GetHeader(string headerName) => request.Headers[headerName];
    }

    /// <summary>An HttpListener response; headers and status are sent when the body starts.</summary>
    public class ListenerResponse : IHttpResponse
    {
        readonly HttpListenerResponse response;
        bool started;

        public ListenerResponse(HttpListenerResponse response)
        {
            this.response = response;
            response.StatusCode = 200;
        }

        public object OriginalResponse => response;
        public IRequest Request { get; set; }
        public int StatusCode { get => response.StatusCode; set { if (!started) response.StatusCode = value; } }
        public string StatusDescription { get => response.StatusDescription; set { if (!started && value != null) response.StatusDescription = value.Replace("\r", " ").Replace("\n", " "); } }
        public string ContentType { get => response.ContentType; set { if (!started) response.ContentType = value; } }
        public object Dto { get; set; }
        public bool IsClosed { get; private set; }
        public bool HasStarted => started;
        public Dictionary<string, object> Items { get; } = new Dictionary<string, object>();

        public Stream OutputStream
        {
            get
            {
                started = true;
                return response.OutputStream;
            }
        }

        public void AddHeader(string name, string value)
        {
            if (started) return;
            if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) response.ContentType = value;
            else if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) response.ContentLength64 = long.Parse(value);
            else response.Headers[name] = value;
        }

        public void RemoveHeader(string name) { if (!started) response.Headers.Remove(name); }
        public string GetHeader(string name) => response.Headers[name];
        public void SetContentLength(long contentLength) { if (!started) response.ContentLength64 = contentLength; }

        public void SetCookie(string name, string value, DateTime? expiresAt = null, bool httpOnly = true)
        {
            if (started) return;
            var cookie = new Cookie(name, value ?? "", "/") { HttpOnly = httpOnly };
            if (value == null) cookie.Expires = DateTime.UtcNow.AddDays(-1);
            else if (expiresAt != null) cookie.Expires = expiresAt.Value;
            var header = cookie.Name + "=" + cookie.Value + "; path=/" + (cookie.Expires != DateTime.MinValue ? "; expires=" + cookie.Expires.ToUniversalTime().ToString("R") : "") + (httpOnly ? "; HttpOnly" : "");
            response.Headers.Add("Set-Cookie", header);
        }

        public void Write(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Flush() { if (started) response.OutputStream.Flush(); }

        public void Close()
        {
            if (IsClosed) return;
            IsClosed = true;
            try { response.Close(); } catch (Exception) { }
        }
    }
}
