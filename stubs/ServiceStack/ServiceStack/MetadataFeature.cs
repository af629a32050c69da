// Stand-in for ServiceStack MetadataFeature: the /metadata page listing the operations, their routes and the plugin links.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using ServiceStack.Host.Handlers;

namespace ServiceStack
{
    public class MetadataFeature : IPlugin
    {
        /// <summary>href to title, shown on the metadata page.</summary>
        public Dictionary<string, string> PluginLinks { get; } = new Dictionary<string, string>();

        public void Register(IAppHost appHost)
        {
            // Only the index page at /metadata or /json/metadata is served, and any ?op= query is
            // ignored, whereas the library's MetadataFeature also serves per-operation and
            // per-format pages.
            appHost.RawHttpHandlers.Add(req =>
            {
                var path = req.PathInfo.TrimEnd('/');
                return req.Verb == "GET" && (path.Equals("/metadata", StringComparison.OrdinalIgnoreCase) || path.Equals("/json/metadata", StringComparison.OrdinalIgnoreCase))
                    ? new CustomActionHandler((rq, rs) => WritePage(appHost, rs)) : null;
            });
        }

        void WritePage(IAppHost appHost, IResponse res)
        {
            var name = (appHost as ServiceStackHost)?.ServiceName ?? "ServiceStack";
            var sb = new StringBuilder();
            sb.Append("<!doctype html><html><head><meta charset=\"utf-8\"><title>").Append(WebUtility.HtmlEncode(name)).Append("</title></head><body>");
            sb.Append("<h1>").Append(WebUtility.HtmlEncode(name)).Append("</h1>");
            if (PluginLinks.Count > 0)
            {
                sb.Append("<h3>Plugin Links</h3><ul id=\"plugin-links\">");
                foreach (var link in PluginLinks)
                    sb.Append("<li><a href=\"").Append(WebUtility.HtmlEncode(link.Key)).Append("\">").Append(WebUtility.HtmlEncode(link.Value)).Append("</a></li>");
                sb.Append("</ul>");
            }
            sb.Append("<h3>Operations</h3><table id=\"operations\"><tr><th>Operation</th><th>Routes</th></tr>");
            foreach (var op in appHost.ServiceController.Operations)
            {
                var routes = op.Routes.Select(r => (r.Verbs != null ? string.Join(",", r.Verbs) : "ANY") + " " + r.Path)
                    .Concat(new[] { string.Join(",", op.ImplementedVerbs) + " /json/reply/" + op.Name });
                sb.Append("<tr><td>").Append(WebUtility.HtmlEncode(op.Name)).Append("</td><td>")
                  .Append(string.Join("<br>", routes.Select(WebUtility.HtmlEncode))).Append("</td></tr>");
            }
            sb.Append("</table></body></html>");
            res.ContentType = "text/html; charset=utf-8";
            res.WriteToResponse(null, sb.ToString());
        }
    }

    public static class MetadataUtils
    {
        public static MetadataFeature AddPluginLink(this MetadataFeature feature, string href, string title)
        {
            if (feature != null) feature.PluginLinks[href] = title;
            return feature;
        }
    }
}
