// Stand-in for ServiceStack request logs: RequestLogEntry, RequestLogsFeature (/requestlogs), the in-memory rolling logger and CsvRequestLogger writing daily CSV files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ServiceStack.Host.Handlers;
using ServiceStack.IO;
using ServiceStack.Text;
using ServiceStack.Web;

namespace ServiceStack
{
    public class RequestLogEntry
    {
        public long Id { get; set; }
        public string TraceId { get; set; }
        public string OperationName { get; set; }
        public DateTime DateTime { get; set; }
        public int StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public string HttpMethod { get; set; }
        public string AbsoluteUri { get; set; }
        public string PathInfo { get; set; }
        public string RequestBody { get; set; }
        public object RequestDto { get; set; }
        public string UserAuthId { get; set; }
        public string SessionId { get; set; }
        public string IpAddress { get; set; }
        public string ForwardedFor { get; set; }
        public string Referer { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public Dictionary<string, string> FormData { get; set; }
        public Dictionary<string, string> Items { get; set; }
        public object Session { get; set; }
        public object ResponseDto { get; set; }
        public object ErrorResponse { get; set; }
        public string ExceptionSource { get; set; }
        public TimeSpan RequestDuration { get; set; }
        public Dictionary<string, string> Meta { get; set; }
    }

    public class RequestLogsResponse
    {
        public List<RequestLogEntry> Results { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    /// <summary>Logs every service request through RequestLogger and serves the latest entries at /requestlogs to RequiredRoles.</summary>
    public class RequestLogsFeature : IPlugin
    {
        public IRequestLogger RequestLogger { get; set; }
        public string AtRestPath { get; set; } = "/requestlogs";
        public bool EnableSessionTracking { get; set; }
        public bool EnableRequestBodyTracking { get; set; }
        public bool EnableResponseTracking { get; set; }
        public bool EnableErrorTracking { get; set; } = true;
        public bool LimitToServiceRequests { get; set; } = true;
        public string[] RequiredRoles { get; set; } = { "Admin" };
        public Type[] ExcludeRequestDtoTypes { get; set; }
        // Sign-in bodies are hidden by default; Authenticate is declared in ServiceStack.Auth, which builds on this assembly.
        public Type[] HideRequestBodyForRequestDtoTypes { get; set; } = { Type.GetType("ServiceStack.Authenticate, ServiceStack.Auth") };
        public int? Capacity { get; set; }

        public void Register(IAppHost appHost)
        {
            var logger = RequestLogger ?? (RequestLogger = new InMemoryRollingRequestLogger(Capacity));
            logger.EnableSessionTracking = EnableSessionTracking;
            logger.EnableRequestBodyTracking = EnableRequestBodyTracking;
            logger.EnableResponseTracking = EnableResponseTracking;
            logger.EnableErrorTracking = EnableErrorTracking;
            logger.LimitToServiceRequests = LimitToServiceRequests;
            logger.RequiredRoles = RequiredRoles;
            if (ExcludeRequestDtoTypes != null) logger.ExcludeRequestDtoTypes = ExcludeRequestDtoTypes;
            if (HideRequestBodyForRequestDtoTypes != null) logger.HideRequestBodyForRequestDtoTypes = HideRequestBodyForRequestDtoTypes;

            appHost.Container.Register(logger);
            if (appHost is ServiceStackHost host)
                host.OnEndRequestCallbacks.Add((req, dto, response, elapsed) =>
                {
                    if (dto != null && !(dto is RequestLogsResponse)) logger.Log(req, dto, response, elapsed);
                });
            appHost.RawHttpHandlers.Add(req => req.Verb == "GET" && req.PathInfo.TrimEnd('/').Equals(AtRestPath, StringComparison.OrdinalIgnoreCase)
                ? new CustomActionHandler(WriteLogs) : null);
        }

        void WriteLogs(IRequest req, IResponse res)
        {
            var roles = RequestLogger.RequiredRoles ?? new string[0];
            if (roles.Length > 0)
            {
                var session = req.GetSession();
                if (session == null || !session.IsAuthenticated)
                    throw HttpError.Unauthorized("Not Authenticated");
                if (!roles.All(session.HasRole))
                    throw HttpError.Forbidden("Invalid Role");
            }
            // Only "take" is read from the query string here. ServiceStack's request logs service
            // also accepts skip and several filters, such as by operation, user, session or errors
            // only.
            int? take = int.TryParse(req.QueryString["take"], out var t) ? t : (int?)null;
            res.WriteToResponse(req, new RequestLogsResponse { Results = RequestLogger.GetLatestLogs(take) });
        }
    }

    /// <summary>Keeps the latest entries in memory (newest last), up to a capacity.</summary>
    public class InMemoryRollingRequestLogger : IRequestLogger
    {
        public const int DefaultCapacity = 1000;
        readonly int capacity;
        readonly LinkedList<RequestLogEntry> entries = new LinkedList<RequestLogEntry>();
        long requestId;

        public InMemoryRollingRequestLogger(int? capacity = null) { this.capacity = capacity ?? DefaultCapacity; }

        public bool EnableSessionTracking { get; set; }
        public bool EnableRequestBodyTracking { get; set; }
        public bool EnableResponseTracking { get; set; }
        public bool EnableErrorTracking { get; set; } = true;
        public bool LimitToServiceRequests { get; set; } = true;
        public string[] RequiredRoles { get; set; }
        public Func<IRequest, bool> SkipLogging { get; set; }
        public Type[] ExcludeRequestDtoTypes { get; set; } = { typeof(RequestLogsResponse) };
        public Type[] HideRequestBodyForRequestDtoTypes { get; set; } = new Type[0];
        public Action<IRequest, RequestLogEntry> RequestLogFilter { get; set; }
        public Func<object, bool> IgnoreFilter { get; set; }
        public Func<DateTime> CurrentDateFn { get; set; } = () => DateTime.UtcNow;

        public virtual void Log(IRequest request, object requestDto, object response, TimeSpan elapsed)
        {
            if (request == null || SkipLogging?.Invoke(request) == true) return;
            var dtoType = requestDto?.GetType();
            if (dtoType != null && ExcludeRequestDtoTypes != null && ExcludeRequestDtoTypes.Contains(dtoType)) return;
            var entry = CreateEntry(request, requestDto, response, elapsed, dtoType);
            RequestLogFilter?.Invoke(request, entry);
            lock (entries)
            {
                entries.AddLast(entry);
                while (entries.Count > capacity) entries.RemoveFirst();
            }
            OnLogged(entry);
        }

        protected virtual void OnLogged(RequestLogEntry entry) { }

        public static bool IsError(object response, IRequest request) =>
            response is Exception || (request.Response != null && request.Response.StatusCode >= 400)
            || (response is IHasResponseStatus hs && hs.ResponseStatus?.ErrorCode != null);

        protected RequestLogEntry CreateEntry(IRequest request, object requestDto, object response, TimeSpan elapsed, Type dtoType)
        {
            var hideBody = dtoType != null && HideRequestBodyForRequestDtoTypes != null && HideRequestBodyForRequestDtoTypes.Contains(dtoType);
            var entry = new RequestLogEntry
            {
                Id = Interlocked.Increment(ref requestId),
                OperationName = request.OperationName,
                DateTime = CurrentDateFn(),
                RequestDuration = elapsed,
                HttpMethod = request.Verb,
                AbsoluteUri = request.AbsoluteUri,
                PathInfo = request.PathInfo,
                IpAddress = request.UserHostAddress,
                ForwardedFor = request.GetHeader("X-Forwarded-For"),
                Referer = request.GetHeader("Referer"),
                Headers = request.Headers.AllKeys.Where(k => k != null && !k.Equals("Authorization", StringComparison.OrdinalIgnoreCase)).ToDictionary(k => k, k => request.Headers[k]),
                StatusCode = request.Response?.StatusCode ?? 0,
                StatusDescription = request.Response?.StatusDescription,
            };
            if (!hideBody)
            {
                entry.RequestDto = requestDto;
                if (EnableRequestBodyTracking) entry.RequestBody = request.GetRawBody();
                if (request.FormData.Count > 0) entry.FormData = request.FormData.AllKeys.Where(k => k != null).ToDictionary(k => k, k => request.FormData[k]);
            }
            if (request.Items.TryGetValue(SessionFeature.RequestItemsSessionKey, out var s) && s is Auth.IAuthSession session)
            {
                entry.UserAuthId = session.UserAuthId;
                entry.SessionId = session.Id;
                if (EnableSessionTracking) entry.Session = session;
            }
            if (IsError(response, request))
            {
                if (EnableErrorTracking)
                {
                    entry.ErrorResponse = response is Exception ex ? ex.ToResponseStatus() : response;
                    entry.ExceptionSource = (response as Exception)?.Source;
                }
            }
            else if (EnableResponseTracking && IgnoreFilter?.Invoke(response) != true)
                entry.ResponseDto = response is HttpResult hr ? hr.Response : response;
            return entry;
        }

        /// <summary>The latest entries, newest first.</summary>
        public virtual List<RequestLogEntry> GetLatestLogs(int? take)
        {
            lock (entries)
                return entries.Reverse().Take(take ?? entries.Count).ToList();
        }
    }

    /// <summary>Appends the entries as CSV rows to files named by date patterns ({year}, {month}, {day}); errors also go to the error file.</summary>
    public class CsvRequestLogger : InMemoryRollingRequestLogger
    {
        readonly IVirtualFiles files;
        readonly string requestLogsPattern;
        readonly string errorLogsPattern;
        readonly List<RequestLogEntry> pending = new List<RequestLogEntry>();
        readonly Timer timer;

        public CsvRequestLogger(IVirtualFiles files = null, string requestLogsPattern = null, string errorLogsPattern = null, TimeSpan? appendEvery = null)
        {
            this.files = files ?? new FileSystemVirtualFiles(HostContext.Config.WebHostPhysicalPath);
            this.requestLogsPattern = requestLogsPattern ?? "requestlogs/{year}-{month}/{year}-{month}-{day}.csv";
            this.errorLogsPattern = errorLogsPattern ?? "requestlogs/{year}-{month}/{year}-{month}-{day}-errors.csv";
            var every = appendEvery ?? TimeSpan.FromSeconds(1);
            timer = new Timer(_ => Flush(), null, every, every);
        }

        protected override void OnLogged(RequestLogEntry entry)
        {
            lock (pending) pending.Add(entry);
        }

        /// <summary>Writes the pending entries now (also run by the timer).</summary>
        public void Flush()
        {
            List<RequestLogEntry> batch;
            lock (pending)
            {
                if (pending.Count == 0) return;
                batch = pending.ToList();
                pending.Clear();
            }
            lock (files)
            {
                try
                {
                    foreach (var day in batch.GroupBy(e => e.DateTime.Date))
                    {
                        Append(PathFor(requestLogsPattern, day.Key), day.ToList());
                        var errors = day.Where(e => e.ErrorResponse != null).ToList();
                        if (errors.Count > 0) Append(PathFor(errorLogsPattern, day.Key), errors);
                    }
                }
                catch (Exception ex) { System.Diagnostics.Trace.TraceError("CsvRequestLogger: " + ex.Message); }
            }
        }

        static string PathFor(string pattern, DateTime date) =>
            pattern.Replace("{year}", date.ToString("yyyy")).Replace("{month}", date.ToString("MM")).Replace("{day}", date.ToString("dd"));

        void Append(string path, List<RequestLogEntry> entries)
        {
            var csv = CsvSerializer.SerializeToCsv(entries);
            if (files.FileExists(path))
            {
                var firstLineEnd = csv.IndexOf('\n');
                csv = firstLineEnd >= 0 ? csv.Substring(firstLineEnd + 1) : "";
            }
            files.AppendFile(path, csv);
        }
    }
}
