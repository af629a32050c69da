// Stand-in for ServiceStack's ServiceController and RestPath: services by request DTO, [Route] matching with verbs and {Field}/{Field*} variables, /json/reply/{Request}, and the filter/execute/respond steps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ServiceStack.Web;

namespace ServiceStack
{
    /// <summary>Marks a class whose Get/Post/Put/Delete/Patch/Any(TRequest) methods are services.</summary>
    public interface IService { }
}

namespace ServiceStack.Host
{
    public interface IServiceStackHandler
    {
        void ProcessRequest(IRequest httpReq, IResponse httpRes, string operationName);
    }

    public class Operation
    {
        public string Name => RequestType.Name;
        public Type RequestType { get; set; }
        public Type ResponseType => DtoUtils.GetResponseType(RequestType);
        public Type ServiceType { get; set; }
        /// <summary>Upper-case verb ("GET", ... or "ANY") to the service method.</summary>
        public Dictionary<string, MethodInfo> Actions { get; } = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Set instead of a service for handler-only operations (AutoQuery).</summary>
        public Func<IRequest, object, object> Handler { get; set; }
        public List<RestPath> Routes { get; } = new List<RestPath>();

        /// <summary>The verbs a client may use: the service's own, or GET/POST/PUT/DELETE for Any.</summary>
        public string[] ImplementedVerbs =>
            Handler != null || Actions.ContainsKey("ANY") ? new[] { "GET", "POST", "PUT", "DELETE" } : Actions.Keys.Select(k => k.ToUpperInvariant()).ToArray();
    }

    public class RestPath
    {
        readonly string[] segments;

        public RestPath(Type requestType, string path, string verbs = null, int priority = 0)
        {
            RequestType = requestType;
            Path = "/" + (path ?? "").Trim().Trim('/');
            Verbs = string.IsNullOrWhiteSpace(verbs) ? null
                : verbs.Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.ToUpperInvariant()).ToArray();
            Priority = priority;
            segments = Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            Variables = segments.Where(IsVariable).Select(s => s.Trim('{', '}').TrimEnd('*')).ToList();
            HasWildcard = segments.Length > 0 && segments[segments.Length - 1].EndsWith("*}");
        }

        public Type RequestType { get; }
        public string Path { get; }
        public string[] Verbs { get; }
        public int Priority { get; }
        public string Summary { get; set; }
        public string Notes { get; set; }
        public List<string> Variables { get; }
        public bool HasWildcard { get; }
        public int LiteralCount => segments.Count(s => !IsVariable(s));

        static bool IsVariable(string s) => s.StartsWith("{") && s.EndsWith("}");

        public bool AllowsVerb(string verb) => Verbs == null || Verbs.Contains(verb.ToUpperInvariant())
            || (verb.Equals("HEAD", StringComparison.OrdinalIgnoreCase) && Verbs.Contains("GET"));

        /// <summary>Matches a path (verbs aside); the variables are URL-decoded.</summary>
        public bool IsMatch(string pathInfo, out Dictionary<string, string> vars)
        {
            vars = null;
            var parts = (pathInfo ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (HasWildcard ? parts.Length < segments.Length - 1 : parts.Length != segments.Length) return false;
            var found = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < segments.Length; i++)
            {
                var seg = segments[i];
                if (!IsVariable(seg))
                {
                    if (!string.Equals(seg, parts[i], StringComparison.OrdinalIgnoreCase)) return false;
                    continue;
                }
                var name = seg.Trim('{', '}');
                if (name.EndsWith("*"))
                {
                    found[name.TrimEnd('*')] = Uri.UnescapeDataString(string.Join("/", parts.Skip(i)));
                    break;
                }
                found[name] = Uri.UnescapeDataString(parts[i]);
            }
            vars = found;
            return true;
        }
    }

    public class RouteMatch
    {
        public Operation Operation { get; set; }
        public RestPath RestPath { get; set; }
    }

    public class ServiceController
    {
        static readonly string[] VerbNames = { "GET", "POST", "PUT", "DELETE", "PATCH", "OPTIONS", "HEAD", "ANY" };

        readonly ServiceStackHost appHost;
        readonly object sync = new object();

        public ServiceController(ServiceStackHost appHost) { this.appHost = appHost; }

        public Dictionary<Type, Operation> OperationsMap { get; } = new Dictionary<Type, Operation>();
        public List<Operation> Operations { get { lock (sync) return OperationsMap.Values.OrderBy(o => o.Name).ToList(); } }
        public List<RestPath> RestPaths { get; } = new List<RestPath>();

        public static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
        }

        public Operation GetOperation(string name)
        {
            lock (sync) return OperationsMap.Values.FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public void RegisterService(Type serviceType, params string[] atRestPaths)
        {
            foreach (var method in serviceType.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                var verb = method.Name.ToUpperInvariant();
                if (verb.EndsWith("ASYNC")) verb = verb.Substring(0, verb.Length - 5);
                var ps = method.GetParameters();
                if (!VerbNames.Contains(verb) || ps.Length != 1 || method.IsGenericMethodDefinition) continue;
                var requestType = ps[0].ParameterType;
                if (requestType.IsPrimitive || requestType == typeof(string) || requestType == typeof(object)) continue;
                var op = GetOrAddOperation(requestType, atRestPaths);
                op.ServiceType = serviceType;
                op.Actions[verb] = method;
            }
        }

        /// <summary>Registers a request DTO served by a handler instead of a service (e.g. AutoQuery).</summary>
        public Operation RegisterHandler(Type requestType, Func<IRequest, object, object> handler)
        {
            var op = GetOrAddOperation(requestType, null);
            if (op.ServiceType == null) op.Handler = handler;
            return op;
        }

        Operation GetOrAddOperation(Type requestType, string[] extraPaths)
        {
            lock (sync)
            {
                if (!OperationsMap.TryGetValue(requestType, out var op))
                {
                    op = new Operation { RequestType = requestType };
                    OperationsMap[requestType] = op;
                    foreach (var route in requestType.GetCustomAttributes<RouteAttribute>(true))
                        AddRoute(op, new RestPath(requestType, route.Path, route.Verbs, route.Priority) { Summary = route.Summary, Notes = route.Notes });
                }
                foreach (var path in extraPaths ?? new string[0])
                    if (!op.Routes.Any(r => string.Equals(r.Path, "/" + path.Trim('/'), StringComparison.OrdinalIgnoreCase)))
                        AddRoute(op, new RestPath(requestType, path));
                return op;
            }
        }

        void AddRoute(Operation op, RestPath path)
        {
            op.Routes.Add(path);
            RestPaths.Add(path);
        }

        /// <summary>The best route for a verb and path: higher Priority, then more literal segments, then an explicit verb, then no wildcard; else /json/reply/{Request}.</summary>
        public RouteMatch FindRoute(string verb, string pathInfo, out Dictionary<string, string> pathVars)
        {
            pathVars = null;
            RestPath best = null;
            Dictionary<string, string> bestVars = null;
            lock (sync)
            {
                foreach (var rp in RestPaths)
                {
                    if (!rp.AllowsVerb(verb) || !rp.IsMatch(pathInfo, out var vars)) continue;
                    if (best == null || Score(rp) > Score(best)) { best = rp; bestVars = vars; }
                }
                if (best != null)
                {
                    pathVars = bestVars;
                    return new RouteMatch { Operation = OperationsMap[best.RequestType], RestPath = best };
                }
            }
            var parts = (pathInfo ?? "").Trim('/').Split('/');
            // Only the json format is recognised, and oneway is routed the same way as reply.
            // ServiceStack also answers predefined routes for other formats such as /xml/reply and
            // /jsv/reply.
            if (parts.Length == 3 && parts[0].Equals("json", StringComparison.OrdinalIgnoreCase)
                && (parts[1].Equals("reply", StringComparison.OrdinalIgnoreCase) || parts[1].Equals("oneway", StringComparison.OrdinalIgnoreCase)))
            {
                var op = GetOperation(parts[2]);
                if (op != null) return new RouteMatch { Operation = op };
            }
            return null;
        }

        static long Score(RestPath rp) =>
            ((long)(rp.Priority + 1000) << 24) + (rp.LiteralCount << 8) + (rp.Verbs != null ? 4 : 0) + (rp.HasWildcard ? 0 : 2);

        /// <summary>Runs filters, validation and the service for a bound request DTO, then writes the result.</summary>
        public object Execute(Operation op, object dto, IRequest req, IResponse res)
        {
            var method = FindAction(op, req.Verb);
            if (method == null && op.Handler == null)
                throw new NotImplementedException("Could not find method named " + req.Verb + "(" + op.Name + ") or Any(" + op.Name + ") on Service " + op.ServiceType?.Name);

            var attrs = op.RequestType.GetCustomAttributes<RequestFilterAttribute>(true)
                .Concat(op.ServiceType?.GetCustomAttributes<RequestFilterAttribute>(true) ?? Enumerable.Empty<RequestFilterAttribute>())
                .Concat(method?.GetCustomAttributes<RequestFilterAttribute>(true) ?? Enumerable.Empty<RequestFilterAttribute>())
                .Where(a => AppliesTo(a.ApplyTo, req.Verb)).OrderBy(a => a.Priority).ToList();

            foreach (var attr in attrs.Where(a => a.Priority < 0))
            {
                attr.Execute(req, res, dto);
                if (res.IsClosed) return null;
            }
            foreach (var filter in appHost.GlobalRequestFilters.ToArray())
            {
                filter(req, res, dto);
                if (res.IsClosed) return null;
            }
            foreach (var attr in attrs.Where(a => a.Priority >= 0))
            {
                attr.Execute(req, res, dto);
                if (res.IsClosed) return null;
            }

            var response = op.Handler != null ? op.Handler(req, dto) : Invoke(op.ServiceType, method, dto, req, res);
            if (res.IsClosed) return response;

            var responseAttrs = (op.ServiceType?.GetCustomAttributes<ResponseFilterAttribute>(true) ?? Enumerable.Empty<ResponseFilterAttribute>())
                .Concat(method?.GetCustomAttributes<ResponseFilterAttribute>(true) ?? Enumerable.Empty<ResponseFilterAttribute>())
                .Where(a => AppliesTo(a.ApplyTo, req.Verb)).OrderBy(a => a.Priority);
            foreach (var attr in responseAttrs)
            {
                attr.Execute(req, res, response);
                if (res.IsClosed) return response;
            }
            foreach (var filter in appHost.GlobalResponseFilters.ToArray())
            {
                filter(req, res, response);
                if (res.IsClosed) return response;
            }
            res.WriteToResponse(req, response);
            return response;
        }

        static MethodInfo FindAction(Operation op, string verb)
        {
            verb = verb.ToUpperInvariant();
            if (op.Actions.TryGetValue(verb, out var m)) return m;
            if (verb == "HEAD" && op.Actions.TryGetValue("GET", out m)) return m;
            return op.Actions.TryGetValue("ANY", out m) ? m : null;
        }

        static bool AppliesTo(ApplyTo applyTo, string verb)
        {
            if (applyTo == ApplyTo.All) return true;
            return Enum.TryParse(verb, true, out ApplyTo v) && (applyTo & v) != 0;
        }

        object Invoke(Type serviceType, MethodInfo method, object dto, IRequest req, IResponse res)
        {
            var service = appHost.Container.CreateInstance(serviceType);
            if (service is Service s) s.Request = req;
            try
            {
                object result;
                try { result = method.Invoke(service, new[] { dto }); }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
                if (result is Task task)
                {
                    // A task result is waited on synchronously here, so the calling thread blocks
                    // until the service finishes; ServiceStack awaits async services instead.
                    try { task.GetAwaiter().GetResult(); }
                    catch (Exception) { throw; }
                    var resultProp = task.GetType().GetProperty("Result");
                    result = resultProp != null && task.GetType().IsGenericType && resultProp.PropertyType.Name != "VoidTaskResult" ? resultProp.GetValue(task) : null;
                }
                return result;
            }
            finally
            {
                (service as IDisposable)?.Dispose();
            }
        }
    }
}
