// Stand-in for ServiceStack.Api.OpenApi OpenApiFeature: the OpenAPI 3 JSON of the registered operations at /openapi.
using System;
using ServiceStack.Host.Handlers;

namespace ServiceStack.Api.OpenApi
{
    public class OpenApiFeature : IPlugin
    {
        /// <summary>
        /// Unread: this stub serves no Swagger UI, unlike the library.
        /// </summary>
        public bool DisableSwaggerUI { get; set; }
        public string ApiVersion { get; set; } = "1.0";

        public void Register(IAppHost appHost)
        {
            appHost.RawHttpHandlers.Add(req => req.Verb == "GET" && req.PathInfo.TrimEnd('/').Equals("/openapi", StringComparison.OrdinalIgnoreCase)
                ? new CustomActionHandler((rq, rs) => rs.WriteToResponse(rq, OpenApiGenerator.Generate(appHost, rq, ApiVersion))) : null);
        }
    }
}
