// Stand-in for the ServiceStack OpenAPI and Postman generators: builds both documents from the registered operations, [Route], [Api], [Tag], [ApiMember] and [ApiResponse].
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ServiceStack.Host;
using ServiceStack.Web;

namespace ServiceStack
{
    internal static class OpenApiGenerator
    {
        static readonly string[] BodyVerbs = { "POST", "PUT", "PATCH" };

        internal static string BaseUrl(IRequest req)
        {
            var uri = new Uri(req.AbsoluteUri);
            var path = req.PathInfo ?? "/";
            var basePath = uri.AbsolutePath.EndsWith(path, StringComparison.OrdinalIgnoreCase) ? uri.AbsolutePath.Substring(0, uri.AbsolutePath.Length - path.Length) : "";
            return uri.GetLeftPart(UriPartial.Authority) + basePath.TrimEnd('/');
        }

        /// <summary>Routes with their verbs; an operation without [Route] is listed at /json/reply/{Name}.</summary>
        internal static IEnumerable<Tuple<RestPath, string>> RouteVerbs(Operation op)
        {
            var routes = op.Routes.Count > 0 ? op.Routes : new List<RestPath> { new RestPath(op.RequestType, "/json/reply/" + op.Name) };
            foreach (var route in routes)
                foreach (var verb in route.Verbs ?? op.ImplementedVerbs)
                    yield return Tuple.Create(route, verb);
        }

        static string Description(Operation op) => op.RequestType.GetCustomAttribute<ApiAttribute>(true)?.Description;

        static string[] Tags(Operation op)
        {
            var tags = op.RequestType.GetCustomAttributes<TagAttribute>(true).Select(t => t.Name).Where(t => !string.IsNullOrEmpty(t)).ToArray();
            return tags.Length > 0 ? tags : new[] { "default" };
        }

        internal static IEnumerable<PropertyInfo> DtoProperties(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<IgnoreDataMemberAttribute>() == null
                    && Member(p)?.ExcludeInSchema != true);

        /// <summary>The first [ApiMember] of a property (a property may carry several).</summary>
        internal static ApiMemberAttribute Member(PropertyInfo p) => p.GetCustomAttributes<ApiMemberAttribute>().FirstOrDefault();

        internal static string JsonName(PropertyInfo p) => p.GetCustomAttribute<DataMemberAttribute>()?.Name ?? p.Name;

        public static Dictionary<string, object> Generate(IAppHost appHost, IRequest req, string version)
        {
            var schemas = new Dictionary<string, object>();
            var paths = new Dictionary<string, object>();
            var tagNames = new List<string>();
            foreach (var op in appHost.ServiceController.Operations)
            {
                var tags = Tags(op);
                tagNames.AddRange(tags.Where(t => !tagNames.Contains(t)));
                var i = 0;
                foreach (var rv in RouteVerbs(op))
                {
                    var route = rv.Item1;
                    var verb = rv.Item2;
                    var openApiPath = route.Path.Replace("*}", "}");
                    if (!paths.TryGetValue(openApiPath, out var pathItemObj)) paths[openApiPath] = pathItemObj = new Dictionary<string, object>();
                    var pathItem = (Dictionary<string, object>)pathItemObj;
                    var hasBody = BodyVerbs.Contains(verb);
                    var parameters = new List<object>();
                    foreach (var p in DtoProperties(op.RequestType))
                    {
                        var member = Member(p);
                        var isPath = route.Variables.Any(v => v.Equals(p.Name, StringComparison.OrdinalIgnoreCase));
                        if (!isPath && hasBody) continue;
                        var parameter = new Dictionary<string, object>
                        {
                            { "name", isPath ? route.Variables.First(v => v.Equals(p.Name, StringComparison.OrdinalIgnoreCase)) : member?.Name ?? JsonName(p) },
                            { "in", isPath ? "path" : "query" },
                            { "required", isPath || member?.IsRequired == true },
                            { "schema", Schema(p.PropertyType, schemas) },
                        };
                        if (member?.Description != null) parameter["description"] = member.Description;
                        parameters.Add(parameter);
                    }
                    var operation = new Dictionary<string, object>
                    {
                        { "tags", tags },
                        { "operationId", op.Name + (i++ == 0 ? "" : i.ToString()) },
                        { "summary", route.Summary ?? Description(op) ?? op.Name },
                    };
                    if (route.Notes != null) operation["description"] = route.Notes;
                    if (parameters.Count > 0) operation["parameters"] = parameters;
                    if (hasBody)
                        operation["requestBody"] = new Dictionary<string, object>
                        {
                            { "content", new Dictionary<string, object> { { "application/json", new Dictionary<string, object> { { "schema", Schema(op.RequestType, schemas) } } } } },
                        };
                    var responses = new Dictionary<string, object>();
                    var ok = new Dictionary<string, object> { { "description", "Success" } };
                    if (op.ResponseType != null)
                        ok["content"] = new Dictionary<string, object> { { "application/json", new Dictionary<string, object> { { "schema", Schema(op.ResponseType, schemas) } } } };
                    responses["200"] = ok;
                    foreach (var r in op.RequestType.GetCustomAttributes<ApiResponseAttribute>(true))
                        responses[r.StatusCode.ToString()] = new Dictionary<string, object> { { "description", r.Description ?? ((System.Net.HttpStatusCode)r.StatusCode).ToString() } };
                    operation["responses"] = responses;
                    pathItem[verb.ToLowerInvariant()] = operation;
                }
            }
            // The result is an OpenAPI 3.0.1 document, with components/schemas and requestBody.
            // ServiceStack's OpenApiFeature instead emits a Swagger 2.0 document, with definitions
            // and body parameters.
            return new Dictionary<string, object>
            {
                { "openapi", "3.0.1" },
                { "info", new Dictionary<string, object> { { "title", (appHost as ServiceStackHost)?.ServiceName ?? "ServiceStack" }, { "version", version } } },
                { "servers", new[] { new Dictionary<string, object> { { "url", BaseUrl(req) } } } },
                { "paths", paths },
                { "components", new Dictionary<string, object> { { "schemas", schemas } } },
                { "tags", tagNames.Select(t => new Dictionary<string, object> { { "name", t } }).ToList() },
            };
        }

        static Dictionary<string, object> Schema(Type type, Dictionary<string, object> schemas)
        {
            var nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null) type = nullable;
            if (type == typeof(string) || type == typeof(char) || type == typeof(TimeSpan)) return Simple("string", null);
            if (type == typeof(Guid)) return Simple("string", "uuid");
            if (type == typeof(DateTime) || type == typeof(DateTimeOffset)) return Simple("string", "date-time");
            if (type == typeof(bool)) return Simple("boolean", null);
            if (type == typeof(int) || type == typeof(short) || type == typeof(byte) || type == typeof(sbyte) || type == typeof(ushort)) return Simple("integer", "int32");
            if (type == typeof(long) || type == typeof(uint) || type == typeof(ulong)) return Simple("integer", "int64");
            if (type == typeof(float)) return Simple("number", "float");
            if (type == typeof(double) || type == typeof(decimal)) return Simple("number", "double");
            if (type == typeof(byte[])) return Simple("string", "byte");
            if (type.IsEnum) return new Dictionary<string, object> { { "type", "string" }, { "enum", Enum.GetNames(type) } };
            if (type == typeof(object) || (type.Namespace ?? "").StartsWith("System")
                && !typeof(IEnumerable).IsAssignableFrom(type)) return Simple("object", null);
            if (typeof(IDictionary).IsAssignableFrom(type) || type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)))
            {
                var args = type.IsGenericType ? type.GetGenericArguments() : new Type[0];
                return new Dictionary<string, object> { { "type", "object" }, { "additionalProperties", args.Length == 2 ? Schema(args[1], schemas) : Simple("object", null) } };
            }
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                var element = type.IsArray ? type.GetElementType()
                    : type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0] ?? typeof(object);
                return new Dictionary<string, object> { { "type", "array" }, { "items", Schema(element, schemas) } };
            }
            var name = SchemaName(type);
            if (!schemas.ContainsKey(name))
            {
                var props = new Dictionary<string, object>();
                var required = new List<string>();
                var schema = new Dictionary<string, object> { { "type", "object" }, { "properties", props } };
                schemas[name] = schema;
                var description = type.GetCustomAttribute<ApiAttribute>(true)?.Description;
                if (description != null) schema["description"] = description;
                foreach (var p in DtoProperties(type))
                {
                    var member = Member(p);
                    var propSchema = new Dictionary<string, object>(Schema(p.PropertyType, schemas));
                    if (member?.Description != null)
                    {
                        if (propSchema.ContainsKey("$ref")) propSchema = new Dictionary<string, object> { { "allOf", new[] { propSchema } } };
                        propSchema["description"] = member.Description;
                    }
                    props[JsonName(p)] = propSchema;
                    if (member?.IsRequired == true) required.Add(JsonName(p));
                }
                if (required.Count > 0) schema["required"] = required;
            }
            return new Dictionary<string, object> { { "$ref", "#/components/schemas/" + name } };
        }

        static string SchemaName(Type type) => type.IsGenericType
            ? type.Name.Substring(0, type.Name.IndexOf('`')) + "_" + string.Join("_", type.GetGenericArguments().Select(SchemaName))
            : type.Name;

        static Dictionary<string, object> Simple(string type, string format)
        {
            var schema = new Dictionary<string, object> { { "type", type } };
            if (format != null) schema["format"] = format;
            return schema;
        }

        /// <summary>A Postman v2.1 collection: one folder per tag, one request per route and verb, {{baseUrl}} as a collection variable.</summary>
        public static Dictionary<string, object> Postman(IAppHost appHost, IRequest req)
        {
            var folders = new Dictionary<string, List<object>>();
            foreach (var op in appHost.ServiceController.Operations)
                foreach (var rv in RouteVerbs(op))
                {
                    var route = rv.Item1;
                    var verb = rv.Item2;
                    var segments = route.Path.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => s.StartsWith("{") ? ":" + s.Trim('{', '}').TrimEnd('*') : s).ToList();
                    var hasBody = BodyVerbs.Contains(verb);
                    var query = hasBody ? new List<object>() : DtoProperties(op.RequestType)
                        .Where(p => !route.Variables.Any(v => v.Equals(p.Name, StringComparison.OrdinalIgnoreCase)))
                        .Select(p => (object)new Dictionary<string, object> { { "key", JsonName(p) }, { "value", "" }, { "disabled", true },
                            { "description", Member(p)?.Description ?? "" } }).ToList();
                    var url = new Dictionary<string, object>
                    {
                        { "raw", "{{baseUrl}}/" + string.Join("/", segments) },
                        { "host", new[] { "{{baseUrl}}" } },
                        { "path", segments },
                        { "query", query },
                        { "variable", route.Variables.Select(v => new Dictionary<string, object> { { "key", v }, { "value", "" } }).ToList() },
                    };
                    var request = new Dictionary<string, object>
                    {
                        { "method", verb },
                        { "header", new[] { new Dictionary<string, object> { { "key", "Accept" }, { "value", "application/json" } } } },
                        { "url", url },
                        { "description", route.Notes ?? route.Summary ?? Description(op) ?? "" },
                    };
                    if (hasBody)
                    {
                        var sample = DtoProperties(op.RequestType).Where(p => !route.Variables.Any(v => v.Equals(p.Name, StringComparison.OrdinalIgnoreCase)))
                            .Select(JsonName).Distinct().ToList();
                        request["header"] = new[]
                        {
                            new Dictionary<string, object> { { "key", "Accept" }, { "value", "application/json" } },
                            new Dictionary<string, object> { { "key", "Content-Type" }, { "value", "application/json" } },
                        };
                        request["body"] = new Dictionary<string, object>
                        {
                            { "mode", "raw" },
                            { "raw", "{" + string.Join(",", sample.Select(k => "\n  \"" + k + "\": null")) + (sample.Count > 0 ? "\n" : "") + "}" },
                            { "options", new Dictionary<string, object> { { "raw", new Dictionary<string, object> { { "language", "json" } } } } },
                        };
                    }
                    var tag = Tags(op)[0];
                    if (!folders.TryGetValue(tag, out var items)) folders[tag] = items = new List<object>();
                    items.Add(new Dictionary<string, object> { { "name", verb + " " + route.Path }, { "request", request } });
                }
            var name = (appHost as ServiceStackHost)?.ServiceName ?? "ServiceStack";
            return new Dictionary<string, object>
            {
                { "info", new Dictionary<string, object>
                    {
                        { "_postman_id", Guid.NewGuid().ToString() },
                        { "name", name },
                        { "schema", "https://schema.getpostman.com/json/collection/v2.1.0/collection.json" },
                    } },
                { "item", folders.OrderBy(f => f.Key).Select(f => new Dictionary<string, object> { { "name", f.Key }, { "item", f.Value } }).ToList() },
                { "variable", new[] { new Dictionary<string, object> { { "key", "baseUrl" }, { "value", BaseUrl(req) } } } },
            };
        }
    }
}
