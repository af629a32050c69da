// Stand-in for the ServiceStack host (ServiceStackHost, IAppHost, IPlugin, HostConfig, HostContext): service registration, plugins, filters and the request pipeline.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Funq;
using ServiceStack.Configuration;
using ServiceStack.Host;
using ServiceStack.Web;

namespace ServiceStack
{
    public interface IPlugin
    {
        void Register(IAppHost appHost);
    }

    public interface IAppHost : IResolver
    {
        Container Container { get; }
        IAppSettings AppSettings { get; }
        HostConfig Config { get; }
        List<IPlugin> Plugins { get; }
        List<Action<IRequest, IResponse, object>> GlobalRequestFilters { get; }
        List<Action<IRequest, IResponse, object>> GlobalResponseFilters { get; }
        /// <summary>Tried first for every request; the first non-null handler answers it.</summary>
        List<Func<IHttpRequest, IServiceStackHandler>> RawHttpHandlers { get; }
        List<Action<IAppHost>> AfterInitCallbacks { get; }
        ServiceController ServiceController { get; }
        /// <summary>Registers a service (its request DTOs from its Get/Post/.../Any methods), adding the given routes to each of its request DTOs.</summary>
        void RegisterService(Type serviceType, params string[] atRestPaths);
        T GetPlugin<T>() where T : class, IPlugin;
    }

    public static class AppHostExtensions
    {
        public static Container GetContainer(this IAppHost appHost) => appHost.Container;
    }

    public class HostConfig
    {
        public bool DebugMode { get; set; }
        public string WebHostPhysicalPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        public string WebHostUrl { get; set; }
        public string DefaultContentType { get; set; } = MimeTypes.Json;
        public Dictionary<string, string> GlobalResponseHeaders { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Vary", "Accept" },
            { "X-Powered-By", "ServiceStack" },
        };
        /// <summary>Status codes for exception types (checked after HttpError and the built-in mappings).</summary>
        public Dictionary<Type, int> MapExceptionToStatusCode { get; set; } = new Dictionary<Type, int>();
    }

    public static class HostContext
    {
        public static ServiceStackHost AppHost => ServiceStackHost.Instance;
        /// <summary>
        /// With no host started, Container and TryResolve give null or default and Config gives a
        /// new HostConfig here, where ServiceStack's HostContext throws because no AppHost has been
        /// initialized.
        /// </summary>
        public static Container Container => AppHost?.Container;
        public static HostConfig Config => AppHost?.Config ?? new HostConfig();
        public static IAppSettings AppSettings => AppHost?.AppSettings ?? new AppSettings();
        public static bool DebugMode => AppHost?.Config.DebugMode == true;
        public static T TryResolve<T>() => AppHost != null ? AppHost.TryResolve<T>() : default(T);
        public static T Resolve<T>() => AppHost.Resolve<T>();
    }

    public abstract class ServiceStackHost : IAppHost, IDisposable
    {
        public static ServiceStackHost Instance { get; protected set; }

        protected ServiceStackHost(string serviceName, params Assembly[] assembliesWithServices)
        {
            ServiceName = serviceName;
            ServiceAssemblies = assembliesWithServices?.ToList() ?? new List<Assembly>();
            Container = new Container();
            Container.Register<IResolver>(Container);
            AppSettings = new AppSettings();
            Config = new HostConfig();
            ServiceController = new ServiceController(this);
            Plugins = new List<IPlugin> { new MetadataFeature() };
        }

        public string ServiceName { get; set; }
        public List<Assembly> ServiceAssemblies { get; }
        public Container Container { get; }
        public IAppSettings AppSettings { get; set; }
        public HostConfig Config { get; private set; }
        public ServiceController ServiceController { get; }
        public List<IPlugin> Plugins { get; }
        public List<Action<IRequest, IResponse, object>> GlobalRequestFilters { get; } = new List<Action<IRequest, IResponse, object>>();
        public List<Action<IRequest, IResponse, object>> GlobalResponseFilters { get; } = new List<Action<IRequest, IResponse, object>>();
        public List<Func<IHttpRequest, IServiceStackHandler>> RawHttpHandlers { get; } = new List<Func<IHttpRequest, IServiceStackHandler>>();
        public List<Action<IAppHost>> AfterInitCallbacks { get; } = new List<Action<IAppHost>>();
        /// <summary>Called with every handled request once its response is complete (request logs).</summary>
        public List<Action<IRequest, object, object, TimeSpan>> OnEndRequestCallbacks { get; } = new List<Action<IRequest, object, object, TimeSpan>>();
        public DateTime? StartedAt { get; private set; }
        public bool IsInitialized { get; private set; }

        public abstract void Configure(Container container);

        public virtual void SetConfig(HostConfig config) => Config = config ?? new HostConfig();

        /// <summary>Registers the services of the host's assemblies, runs Configure, then registers every plugin and runs AfterInitCallbacks.</summary>
        public virtual ServiceStackHost Init()
        {
            if (IsInitialized) return this;
            Instance = this;
            foreach (var assembly in ServiceAssemblies)
                foreach (var type in ServiceController.GetLoadableTypes(assembly))
                    if (typeof(IService).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition)
                        ServiceController.RegisterService(type);
            Configure(Container);
            var registered = new HashSet<IPlugin>();
            for (var i = 0; i < Plugins.Count; i++)
            {
                var plugin = Plugins[i];
                if (!registered.Add(plugin)) continue;
                plugin.Register(this);
            }
            IsInitialized = true;
            foreach (var callback in AfterInitCallbacks.ToArray())
                callback(this);
            return this;
        }

        public virtual ServiceStackHost Start(string urlBase) { StartedAt = DateTime.UtcNow; return this; }
        public virtual void Stop() { }

        public virtual void Dispose()
        {
            Stop();
            if (Instance == this) Instance = null;
        }

        public virtual T Resolve<T>() => Container.Resolve<T>();
        public virtual T TryResolve<T>() => Container.TryResolve<T>();

        public T GetPlugin<T>() where T : class, IPlugin => Plugins.OfType<T>().FirstOrDefault();

        public void RegisterService(Type serviceType, params string[] atRestPaths) => ServiceController.RegisterService(serviceType, atRestPaths);

        /// <summary>The whole request pipeline for one HTTP request; the response is closed when it returns.</summary>
        public virtual void ProcessRequest(IHttpRequest req, IHttpResponse res)
        {
            var watch = Stopwatch.StartNew();
            object dto = null, response = null;
            Operation op = null;
            try
            {
                res.ApplyGlobalResponseHeaders();
                foreach (var raw in RawHttpHandlers.ToArray())
                {
                    var handler = raw(req);
                    if (handler == null) continue;
                    handler.ProcessRequest(req, res, req.OperationName);
                    return;
                }

                var match = ServiceController.FindRoute(req.Verb, req.PathInfo, out var pathVars);
                if (match == null)
                {
                    if (req.PathInfo == "/" || req.PathInfo == "")
                    {
                        res.StatusCode = 302;
                        res.AddHeader("Location", req.AbsoluteUri.TrimEnd('/') + "/metadata");
                        return;
                    }
                    throw new HttpError(HttpStatusCode.NotFound, "NotFound", "Handler for Request not found (404): " + req.Verb + " " + req.PathInfo);
                }
                op = match.Operation;
                req.OperationName = op.Name;
                dto = RequestBinder.CreateRequest(op.RequestType, req, pathVars);
                req.Dto = dto;
                response = ServiceController.Execute(op, dto, req, res);
            }
            catch (Exception ex)
            {
                response = ex;
                if (!res.IsClosed) HandleException(req, res, dto, op, ex);
            }
            finally
            {
                if (op != null)
                    foreach (var callback in OnEndRequestCallbacks.ToArray())
                        try { callback(req, dto, response, watch.Elapsed); } catch (Exception logEx) { Debug.WriteLine("request log failed: " + logEx.Message); }
                res.Close();
            }
        }

        /// <summary>Status of an exception: HttpError's own, 400 for argument/validation errors, 401/403/404/405 for the matching framework exceptions, else 500.</summary>
        public virtual int GetStatusCode(Exception ex)
        {
            if (ex is HttpError httpError) return httpError.Status;
            foreach (var pair in Config.MapExceptionToStatusCode)
                if (pair.Key.IsInstanceOfType(ex)) return pair.Value;
            if (ex is ArgumentException || ex is FormatException || ex is System.Runtime.Serialization.SerializationException) return 400;
            if (ex is System.Security.Authentication.AuthenticationException) return 401;
            if (ex is UnauthorizedAccessException) return 403;
            if (ex is FileNotFoundException || ex is KeyNotFoundException) return 404;
            if (ex is NotImplementedException || ex is NotSupportedException) return 405;
            if (ex is TimeoutException) return 408;
            return 500;
        }

        public virtual ResponseStatus CreateResponseStatus(Exception ex)
        {
            if (ex is HttpError httpError && httpError.ResponseStatus != null) return httpError.ResponseStatus;
            if (ex is FluentValidation.ValidationException vex)
            {
                var errors = vex.Errors.Select(e => new ResponseError { ErrorCode = e.ErrorCode ?? "ValidationException", FieldName = e.PropertyName, Message = e.ErrorMessage }).ToList();
                var first = errors.FirstOrDefault();
                return new ResponseStatus(first?.ErrorCode ?? "ValidationException", first?.Message ?? ex.Message) { Errors = errors };
            }
            var status = new ResponseStatus(DtoUtils.ErrorCodeOf(ex), ex.Message);
            if (Config.DebugMode) status.StackTrace = ex.ToString();
            return status;
        }

        /// <summary>Writes an exception as its status with the request's response DTO (or ErrorResponse) carrying the ResponseStatus.</summary>
        public virtual void HandleException(IRequest req, IResponse res, object requestDto, Operation op, Exception ex)
        {
            if (ex is TargetInvocationException tie && tie.InnerException != null) ex = tie.InnerException;
            if (ex is AggregateException ae && ae.InnerExceptions.Count == 1) ex = ae.InnerException;
            var statusCode = GetStatusCode(ex);
            if (statusCode >= 500) Trace.TraceError("ServiceStack: " + req.Verb + " " + req.PathInfo + ": " + ex);
            var status = CreateResponseStatus(ex);
            object errorDto = (ex as HttpError)?.Response
                ?? (requestDto != null ? DtoUtils.CreateResponseDto(requestDto, status) : new ErrorResponse { ResponseStatus = status });
            try
            {
                res.StatusCode = statusCode;
                res.StatusDescription = ex is HttpError h && h.StatusDescription != null ? h.StatusDescription : DtoUtils.ErrorCodeOf(ex);
                if (ex is HttpError he)
                    foreach (var header in he.Headers) res.AddHeader(header.Key, header.Value);
            }
            catch (InvalidOperationException) { }
            res.WriteToResponse(req, errorDto);
        }

        public virtual void OnAfterInit() { }
    }
}
