// Stand-in for ServiceStack PostmanFeature: a Postman v2.1 collection of the registered operations at /postman.
using System;
using ServiceStack.Host.Handlers;

namespace ServiceStack
{
    public class PostmanFeature : IPlugin
    {
        public string AtRestPath { get; set; } = "/postman";

        public void Register(IAppHost appHost)
        {
            appHost.RawHttpHandlers.Add(req => req.Verb == "GET" && req.PathInfo.TrimEnd('/').Equals(AtRestPath, StringComparison.OrdinalIgnoreCase)
                ? new CustomActionHandler((rq, rs) => rs.WriteToResponse(rq, OpenApiGenerator.Postman(appHost, rq))) : null);
        }
    }
}
