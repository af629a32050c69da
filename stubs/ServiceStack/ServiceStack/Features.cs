// Stand-in for the small ServiceStack plugins: CorsFeature, AdminFeature, and FileSystemVirtualFiles (ServiceStack.IO).
using System;
using System.IO;
using ServiceStack.Host.Handlers;

namespace ServiceStack
{
    /// <summary>Adds the CORS headers to every response and answers OPTIONS preflight requests.</summary>
    public class CorsFeature : IPlugin
    {
        public const string DefaultMethods = "GET, POST, PUT, DELETE, PATCH, OPTIONS, HEAD";
        public const string DefaultHeaders = "Content-Type";

        public CorsFeature(string allowedOrigins = "*", string allowedMethods = DefaultMethods, string allowedHeaders = DefaultHeaders,
            bool allowCredentials = false, string exposeHeaders = null, int? maxAge = null)
        {
            AllowedOrigins = allowedOrigins;
            AllowedMethods = allowedMethods;
            AllowedHeaders = allowedHeaders;
            AllowCredentials = allowCredentials;
            ExposeHeaders = exposeHeaders;
            MaxAge = maxAge;
        }

        public string AllowedOrigins { get; }
        public string AllowedMethods { get; }
        public string AllowedHeaders { get; }
        public bool AllowCredentials { get; }
        public string ExposeHeaders { get; }
        public int? MaxAge { get; }

        public void Register(IAppHost appHost)
        {
            var headers = appHost.Config.GlobalResponseHeaders;
            if (AllowedOrigins != null) headers["Access-Control-Allow-Origin"] = AllowedOrigins;
            if (AllowedMethods != null) headers["Access-Control-Allow-Methods"] = AllowedMethods;
            if (AllowedHeaders != null) headers["Access-Control-Allow-Headers"] = AllowedHeaders;
            if (AllowCredentials) headers["Access-Control-Allow-Credentials"] = "true";
            if (ExposeHeaders != null) headers["Access-Control-Expose-Headers"] = ExposeHeaders;
            if (MaxAge != null) headers["Access-Control-Max-Age"] = MaxAge.Value.ToString();
            appHost.RawHttpHandlers.Add(req => req.Verb == "OPTIONS"
                ? new CustomActionHandler((rq, rs) => { rs.StatusCode = 200; rs.SetContentLength(0); rs.EndRequest(); })
                : null);
        }
    }
}

namespace ServiceStack.Admin
{
    /// <summary>The admin UI plugin; registered by the host, it adds nothing here.</summary>
    public class AdminFeature : IPlugin
    {
        /// <summary>
        /// Empty body, so no admin pages or services are added, whereas the library's AdminFeature
        /// serves the Admin UI and its admin services.
        /// </summary>
        public void Register(IAppHost appHost) { }
    }
}

namespace ServiceStack.IO
{
    /// <summary>
    /// Six members only; the library's IVirtualFiles also extends IVirtualPathProvider and adds
    /// stream, folder and batch operations.
    /// </summary>
    public interface IVirtualFiles
    {
        string RootDirectoryPath { get; }
        bool FileExists(string virtualPath);
        string ReadAllText(string virtualPath);
        void WriteFile(string virtualPath, string contents);
        void AppendFile(string virtualPath, string contents);
        void DeleteFile(string virtualPath);
    }

    /// <summary>Files under a root directory, addressed by '/'-separated paths; folders are created as needed.</summary>
    public class FileSystemVirtualFiles : IVirtualFiles
    {
        public FileSystemVirtualFiles(string rootDirectoryPath)
        {
            // A root that does not exist is accepted here and created on the first write, whereas
            // the library's constructor throws when the root directory does not exist.
            RootDirectoryPath = Path.GetFullPath(string.IsNullOrEmpty(rootDirectoryPath) ? AppDomain.CurrentDomain.BaseDirectory : rootDirectoryPath);
        }

        public string RootDirectoryPath { get; }

        public string GetPath(string virtualPath)
        {
            var path = Path.GetFullPath(Path.Combine(RootDirectoryPath, virtualPath.TrimStart('/', '\\').Replace('/', Path.DirectorySeparatorChar)));
            if (!path.StartsWith(RootDirectoryPath, StringComparison.Ordinal)) throw new ArgumentException("Path outside the root: " + virtualPath);
            return path;
        }

        public bool FileExists(string virtualPath) => File.Exists(GetPath(virtualPath));
        public string ReadAllText(string virtualPath) => File.ReadAllText(GetPath(virtualPath));

        public void WriteFile(string virtualPath, string contents)
        {
            var path = GetPath(virtualPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, contents);
        }

        public void AppendFile(string virtualPath, string contents)
        {
            var path = GetPath(virtualPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, contents);
        }

        public void DeleteFile(string virtualPath) => File.Delete(GetPath(virtualPath));
    }
}
