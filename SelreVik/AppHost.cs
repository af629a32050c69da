/*
 * Starts the web API as a self-hosted ServiceStack application and serves its bundled
 * documentation pages. AppHost fills in missing config keys, then Configure registers plugins, a
 * validation error filter and a response filter that turns failed response envelopes into real
 * HTTP status codes. Configure also sets up JWT and other auth providers, rate limiting, the
 * database dialect, license, evaluation and version-gate filters, and a default user.
 * EmbeddedWebUiPlugin maps fixed URL paths to resources embedded in this assembly. At registration
 * it checks that each resource exists and computes its length and SHA-256 ETag, and only then lets
 * its raw handler serve them.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Funq;
using ServiceStack;
using ServiceStack.Admin;
using ServiceStack.Api.OpenApi;
using ServiceStack.Auth;
using ServiceStack.Configuration;
using ServiceStack.Data;
using ServiceStack.FluentValidation.Results;
using ServiceStack.IO;
using ServiceStack.Host.Handlers;
using ServiceStack.OrmLite;
using ServiceStack.Validation;
using ServiceStack.Web;
using SelreVik.lib;
using SelreVik.lib.License;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web.Configuration;
using System.Web;
using System.Windows.Forms;

namespace SelreVik
{
    public class AppHost : AppSelfHostBase
    {
        private string _Username;
        private string _Password;
        private string _WebAPIToken;
        private const string APPSETTINGKEY_WEBAPI_APITOKEN = "WebAPIToken";
        private const string APPSETTINGKEY_WEBAPI_USERNAME = "WebAPIUsername";
        private const string APPSETTINGKEY_WEBAPI_PASSWORD = "WebAPIPassword";
        private const string APPSETTINGKEY_ENABLE_REQUEST_LOGGING = "EnableRequestLogging";


        //Tell Service Stack the name of your application
        public AppHost()
            : base(string.Format("SmartAcc {0} v{1} Build {2} - {3}", "GalsaRo Web API", "2026.2", "0001", ConfigurationManager.AppSettings["CustomerName"]), new Assembly[] { typeof(MyServices).Assembly })
        {
            // Runs before the three reads below so a fresh install reads the written defaults
            // rather than null.
            EnsureAppSettingNotNull();
            _Username = ConfigurationManager.AppSettings.Get(APPSETTINGKEY_WEBAPI_USERNAME);
            _Password = ConfigurationManager.AppSettings.Get(APPSETTINGKEY_WEBAPI_PASSWORD);
            _WebAPIToken = ConfigurationManager.AppSettings.Get(APPSETTINGKEY_WEBAPI_APITOKEN);
        }

        void EnsureAppSettingNotNull()
        {
            CheckConfigValue(APPSETTINGKEY_WEBAPI_USERNAME, "smart");
            CheckConfigValue(APPSETTINGKEY_WEBAPI_PASSWORD, "<WEBAPI_PASSWORD_PLACEHOLDER>");
            CheckConfigValue(APPSETTINGKEY_WEBAPI_APITOKEN, "<WEBAPI_TOKEN_PLACEHOLDER>");
            CheckConfigValue(APPSETTINGKEY_ENABLE_REQUEST_LOGGING, "Y");
            // The refresh is needed because ConfigurationManager caches appSettings; without it
            // the keys just saved would still read as null.
            ConfigurationManager.RefreshSection("appSettings");
        }

        private static void CheckConfigValue(string key, string defaultValue)
        {
            // Only an absent key gets the default, so an existing empty value is kept. Each
            // missing key triggers its own save of the config file.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (ConfigurationManager.AppSettings[key] == null)
            {
                config.AppSettings.Settings.Add(key, defaultValue);
                config.Save(ConfigurationSaveMode.Modified);
            }
        }

        //Configure your AppHost with the necessary configuration and dependencies your App needs
        public override void Configure(Container container)
        {

            // Debug mode includes stack traces in error responses.
            SetConfig(new HostConfig
            {
                DebugMode = true//set to debug mode so that the debug page will be shown when visiting "/api" or "/swagger" in a browser.
            });

            // Serves the embedded pages that the metadata links further down point to, such as
            // /ApiExplorer.html.
            Plugins.Add(new EmbeddedWebUiPlugin());
            Plugins.Add(new AdminFeature());

            // AutoQuery returns at most 100 rows per query, whatever limit the client asks for.
            Plugins.Add(new AutoQueryFeature
            {
                MaxLimit = 100
            });

            // Allow (CORS) cross-origin requests from browser-based clients.
            // Origins: "*" = allow any site that points its browser at this API.
            Plugins.Add(new CorsFeature(
                allowedOrigins: "*",
                allowedMethods: "GET, POST, PUT, DELETE, PATCH, OPTIONS, HEAD",
                allowedHeaders: "Content-Type, Allow, Authorization, Accept, X-*, *"));

            // OpenAPI / Swagger spec at /openapi (the spec file both Scalar and Postman import use).
            // DisableSwaggerUI = true: we host the Scalar explorer ourselves at /ApiExplorer.html
            // (ServiceStack's built-in /swagger-ui is Swagger-2 and misreads this OpenAPI-3 spec).
            Plugins.Add(new OpenApiFeature { DisableSwaggerUI = true });

            Plugins.Add(new PostmanFeature());

            // The custom filter decides only the shape of validation error responses; the
            // validators themselves come from RegisterValidators further down.
            Plugins.Add(new ValidationFeature
            {
                ErrorResponseFilter = (req, validationResult, errorResponse) =>
                {
                    // Requests outside /api/, or with no path, keep ServiceStack's default
                    // validation error response. For example, /api/orders gets the envelope and
                    // /json/reply/X does not.
                    if (req?.PathInfo == null || !req.PathInfo.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
                        return errorResponse;

                    // Each FluentValidation failure becomes one ApiErrorDetail that keeps its
                    // property name, message and error code.
                    var errors = validationResult.Errors.Select(e => new ApiErrorDetail
                    {
                        Field = e.PropertyName,
                        Message = e.ErrorMessage,
                        ErrorCode = e.ErrorCode
                    }).ToList();

                    // The default error response is discarded and replaced by the envelope built
                    // from these details.
                    return ApiResponseFactory.ValidationError<object>("Validation failed.", errors);
                }
            });

            if(IsRequestLoggingEnabled() == true)
            {
                var logDir = new FileSystemVirtualFiles(HostContext.Config.WebHostPhysicalPath);
                // The three CSV loggers share one root under the host's physical path. The general
                // one writes to requestlogs and the other two to VelriNix and JallaFen subfolders.
                // Each writes one file per day with a separate -errors file and flushes every 10
                // seconds.
                var fileLogger = new CsvRequestLogger(logDir, "requestlogs/{year}-{month}/{year}-{month}-{day}.csv", "requestlogs/{year}-{month}/{year}-{month}-{day}-errors.csv", TimeSpan.FromSeconds(10));
                var velriNixLogger = new CsvRequestLogger(logDir, "requestlogs/VelriNix/{year}-{month}/{year}-{month}-{day}.csv", "requestlogs/VelriNix/{year}-{month}/{year}-{month}-{day}-errors.csv", TimeSpan.FromSeconds(10));
                var jallaFenLogger = new CsvRequestLogger(logDir, "requestlogs/JallaFen/{year}-{month}/{year}-{month}-{day}.csv", "requestlogs/JallaFen/{year}-{month}/{year}-{month}-{day}-errors.csv", TimeSpan.FromSeconds(10));

                // All three loggers are handed to GrabTeeRequestLogger. Bodies and responses are
                // recorded, and reading the logs needs the Admin role.
                Plugins.Add(new RequestLogsFeature
                {
                    RequestLogger = new GrabTeeRequestLogger(fileLogger, velriNixLogger, jallaFenLogger),
                    EnableErrorTracking = true,
                    EnableRequestBodyTracking = true,
                    EnableResponseTracking = true,
                    RequiredRoles = new string[] { RoleNames.Admin }
                });
            }

            // Start-here entry points on the landing page (the badges row links).
            var metaLinks = GetPlugin<MetadataFeature>();
            // These relative links resolve to the paths that EmbeddedWebUiPlugin serves, so a
            // renamed asset needs its link renamed as well.
            metaLinks.AddPluginLink("IntegrationGuide.html", "Integration Guide - START HERE (how to connect, Postman import, daily sync)");
            metaLinks.AddPluginLink("APIReference.html", "API Reference (conventions, required parameters, module catalogue)");
            metaLinks.AddPluginLink("ApiExplorer.html", "API Explorer (Scalar - modern documentation and testing)");
            metaLinks.AddPluginLink("postman", "Postman Collection (in Postman: Import > Link > paste this URL)");

            // JWTs are signed with HS256 and expire after one hour. Without jwt.AuthKeyBase64, a
            // new random key is made at every start. Tokens issued before a restart then no longer
            // verify after it, and separate instances cannot verify each other's tokens.
            Plugins.Add(new AuthFeature(() => new AuthUserSession(),
                new IAuthProvider[] {
                    new ApiKeyAuthProvider(AppSettings) {RequireSecureConnection = false},     // http://url/auth/apikey?apikey=API_Key
                    new CredentialsAuthProvider(AppSettings), /* sign-in */
                    new BasicAuthProvider(), //Sign-in with Basic Auth
                    new JwtAuthProvider(AppSettings)
                    {
                        HashAlgorithm = "HS256",
                        RequireSecureConnection = false,
                        ExpireTokensIn = TimeSpan.FromHours(1),
                        SetBearerTokenOnAuthenticateResponse = true,   // optional (informational only)
                        AuthKeyBase64 = string.IsNullOrEmpty(AppSettings.GetString("jwt.AuthKeyBase64"))
                            ? CreateRandomAuthKeyBase64()
                            : AppSettings.GetString("jwt.AuthKeyBase64")
                    }

                }));

            // ClientRateLimitFilter's Filter runs as a global request filter on every request.
            GlobalRequestFilters.Add(new ClientRateLimitFilter().Filter);

            // Centralized response envelope:
            // Services remain to focus on business logic and return standard ApiResult<T>.
            // Filter only sets HTTP status code based on response envelope values.
            string enforcementScope = ConfigurationManager.AppSettings["EnvelopeRealHttpStatusScope"] ?? "all";
            // A missing setting counts as "all". The value is trimmed and compared ignoring case,
            // so " ALL " also applies the status to every route, while any other value such as
            // "api" limits it to /api/ paths.
            bool blnEnvelopeStatusAllRoutes = enforcementScope.Trim().Equals("all", StringComparison.OrdinalIgnoreCase);

            GlobalResponseFilters.Add((req, res, responseDto) =>
            {
                // Only a failed envelope with a status from 400 to 599 changes the response. For
                // example, Success false with 404 on /api/x sets 404, while Success false with 0
                // or 302, or any successful envelope, leaves the status as it was.
                if (responseDto is IApiResponseEnvelope envelope &&
                    envelope.Success == false &&
                    envelope.HttpStatusCode >= 400 &&
                    envelope.HttpStatusCode <= 599 &&
                    (blnEnvelopeStatusAllRoutes ||
                    (req.PathInfo != null &&
                    req.PathInfo.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))))
                {
                    // Only the status code changes; the envelope body is sent exactly as the
                    // service returned it.
                    res.StatusCode = envelope.HttpStatusCode;
                }
            });

            // This is the same MetadataFeature instance as metaLinks above, so this link joins the
            // same list.
            var meta = GetPlugin<MetadataFeature>();
            meta.AddPluginLink("RequestLogs/", "Request Logs");

            // The provider name is compared exactly and case-sensitively; SqlServer2008Dialect,
            // any other name or none all use SqlServerDialect.Provider. A missing GalsaRo entry
            // throws on the ProviderName read.
            if (System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ProviderName == "SqlServer2017Dialect")
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString(), SqlServer2017Dialect.Provider));
            else if (System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ProviderName == "SqlServer2016Dialect")
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString(), SqlServer2016Dialect.Provider));
            else if (System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ProviderName == "SqlServer2014Dialect")
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString(), SqlServer2014Dialect.Provider));
            else if (System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ProviderName == "SqlServer2012Dialect")
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString(), SqlServer2012Dialect.Provider));
            else if (System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ProviderName == "SqlServer2008Dialect")
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString(), SqlServerDialect.Provider));
            else
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString(), SqlServerDialect.Provider));

            //Register the validator
            container.RegisterValidators(typeof(CustomerValidator).Assembly);

            RegisterLicenseManager();

            var RequestFilterEvaluation = new GlobalRequestFilterEvaluationChecking(this);
            RequestFilterEvaluation.RegisterGlobalFilterEvalutionLimitation();

            // Hard version gate for GalsaRo clients
            new GalsaRoVersionGateFilter("2026.2")
                .Register(this);

            // Receives the container, which now holds the connection factory and validators
            // registered above.
            SmartUserAPI_Initializer SmartUserAPI_Initializer = new SmartUserAPI_Initializer(AppSettings);
            SmartUserAPI_Initializer.AddDefaultUserInDB(container);

            // Create APIKey for new user
            this.AfterInitCallbacks.Add(Host =>
            {
                // Any exception from key generation is written to debug output and swallowed, so
                // it cannot stop the host.
                try
                {
                    APIKeyHelper.GetInstance().GenerateAPIKeyForNewUser();
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("GenerateAPIKeyForNewUser skipped: " + ex.Message);
                }
            });
        }

        /// <summary>
        /// A registration error is reported in a dialog and not rethrown, so the host keeps
        /// starting without ISmartLicenseManager in the container.
        /// </summary>
        private void RegisterLicenseManager()
        {
            try
            {
                Container.Register<ISmartLicenseManager>(new SmartLicenseManager());
            }
            catch (Exception ex)
            {
                StartupPreparation.Close();

                // The dialog's owner is the first dwa00000 form that is not disposed, is visible
                // and is not fully transparent. When none qualifies, FirstOrDefault yields null,
                // and that null is what ShowError receives.
                var mainForm = Application.OpenForms
                    .OfType<dwa00000>()
                    .FirstOrDefault(form =>
                        !form.IsDisposed &&
                        form.Visible &&
                        form.Opacity > 0);

                ModernDialog.ShowError(mainForm, "License Manager", "License Manager Error", ex.Message);
            }
        }
        private bool IsRequestLoggingEnabled()
        {
            string value = ConfigurationManager.AppSettings[APPSETTINGKEY_ENABLE_REQUEST_LOGGING];
            // Only "Y" in any letter case enables logging; a missing key gives null and disables
            // it.
            return string.Equals(value, "Y", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Thirty-two bytes from the cryptographic generator give a 256-bit key, which Base64
        /// encodes as 44 characters.
        /// </summary>
        private static string CreateRandomAuthKeyBase64()
        {
            var key = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(key);
            return System.Convert.ToBase64String(key);
        }
    }


    /// <summary>
    /// Holds one Asset per URL path and answers matching requests before the raw handlers
    /// registered earlier. For a non-matching path the handler returns null, and the request
    /// continues through the normal pipeline.
    /// </summary>
    public sealed class EmbeddedWebUiPlugin : IPlugin
    {
        /// <summary>
        /// Resource names are this prefix plus the URL path without its leading slash, so
        /// /ApiExplorer.html maps to GalsaRo.WebUi/ApiExplorer.html.
        /// </summary>
        const string ResourcePrefix = "GalsaRo.WebUi/";

        public void Register(IAppHost appHost)
        {
            // AddAsset throws on a path already added, ignoring case, so every asset must appear
            // only once.
            AddAsset("ApiExplorer.html", "text/html; charset=utf-8");
            AddAsset("IntegrationGuide.html", "text/html; charset=utf-8");
            AddAsset("APIReference.html", "text/html; charset=utf-8");
            AddAsset("api.ico", "image/x-icon");
            AddAsset("Content/api-explorer.css", "text/css; charset=utf-8");
            AddAsset("Content/api-explorer.js", "application/javascript; charset=utf-8");
            AddAsset("Content/scalar/1.70.0/standalone.js", "application/javascript; charset=utf-8");
            AddAsset("Content/scalar/1.70.0/LICENSE.txt", "text/plain; charset=utf-8");
            AddAsset("Content/scalar/1.70.0/NOTICE.md", "text/plain; charset=utf-8");

            // Inserting at index 0 puts this handler ahead of any raw handlers already registered.
            appHost.RawHttpHandlers.Insert(0, request =>
            {
                Asset asset;
                // Paths are normalized and then looked up ignoring case, so
                // /content/../APIEXPLORER.html finds /ApiExplorer.html.
                var key = NormalizePath(request.PathInfo);
                if (key == null || !assets.TryGetValue(key, out asset))
                    return null;

                return new CustomActionHandler((req, res) => WriteAsset(req, res, asset));
            });

            // Validation runs after the handler is inserted. A missing resource throws out of
            // Register and stops startup, leaving resourcesReady false.
            foreach (var asset in assets.Values)
                ValidateAsset(asset);

            // Set only after every asset has its length and ETag; until then WriteAsset answers
            // 503.
            resourcesReady = true;
        }

        private readonly Assembly assembly = typeof(EmbeddedWebUiPlugin).Assembly;
        /// <summary>
        /// Keys are "/" plus the asset path and compare case-insensitively, matching the form
        /// NormalizePath produces.
        /// </summary>
        private readonly Dictionary<string, Asset> assets = new Dictionary<string, Asset>(StringComparer.OrdinalIgnoreCase);
        private bool resourcesReady;

        private void AddAsset(string path, string contentType)
        {
            assets.Add("/" + path, new Asset { ResourceName = ResourcePrefix + path, ContentType = contentType });
        }

        private void ValidateAsset(Asset asset)
        {
            // GetManifestResourceStream returns null when no resource has this name.
            using (var stream = assembly.GetManifestResourceStream(asset.ResourceName))
            {
                if (stream == null)
                    throw new InvalidOperationException("Missing embedded web UI resource: " + asset.ResourceName + ". Rebuild and deploy the complete application.");

                using (var sha256 = SHA256.Create())
                {
                    // Length and ETag are computed once here and reused for every response while
                    // the process runs.
                    asset.Length = stream.Length;
                    // The ETag is the SHA-256 of the resource in Base64, 44 characters long,
                    // wrapped in double quotes as HTTP requires.
                    asset.ETag = "\"" + Convert.ToBase64String(sha256.ComputeHash(stream)) + "\"";
                }
            }
        }

        private void WriteAsset(IRequest request, IResponse response, Asset asset)
        {
            // The handler writes the response itself, so the host's global response headers are
            // added explicitly.
            response.ApplyGlobalResponseHeaders();
            // nosniff tells browsers to keep the declared Content-Type instead of guessing one.
            response.AddHeader("X-Content-Type-Options", "nosniff");
            var isHead = string.Equals(request.Verb, "HEAD", StringComparison.OrdinalIgnoreCase);

            // Any verb other than GET or HEAD, for example POST, gets 405 with an Allow header and
            // an empty body.
            if (!isHead && !string.Equals(request.Verb, "GET", StringComparison.OrdinalIgnoreCase))
            {
                response.StatusCode = (int)System.Net.HttpStatusCode.MethodNotAllowed;
                response.AddHeader("Allow", "GET, HEAD");
                response.SetContentLength(0);
                return;
            }

            // no-store keeps caches from holding on to this temporary 503.
            if (!resourcesReady)
            {
                response.StatusCode = (int)System.Net.HttpStatusCode.ServiceUnavailable;
                response.AddHeader("Cache-Control", "no-store");
                response.SetContentLength(0);
                return;
            }

            response.ContentType = asset.ContentType;
            // no-cache together with an ETag lets a browser keep the file but revalidate it on
            // every use, receiving 304 while the file is unchanged.
            response.AddHeader("Cache-Control", "no-cache");
            response.AddHeader("ETag", asset.ETag);

            // A matching If-None-Match ends the response with 304 and no body.
            if (MatchesETag(request.Headers["If-None-Match"], asset.ETag))
            {
                response.StatusCode = (int)System.Net.HttpStatusCode.NotModified;
                return;
            }

            response.StatusCode = 200;
            // The length is set before the HEAD check, so HEAD reports the size that GET would
            // send.
            response.SetContentLength(asset.Length);

            if (isHead)
                return;

            // The resource is opened again for each response and copied straight to the output
            // stream.
            using (var stream = assembly.GetManifestResourceStream(asset.ResourceName))
            {
                if (stream == null)
                    throw new InvalidOperationException("The embedded web UI resource is unavailable.");

                stream.CopyTo(response.OutputStream);
            }
        }

        /// <summary>
        /// The header may list several comma-separated ETags; "*" matches anything and a W/ weak
        /// prefix is ignored. For example, W/"a", "b" checked against "b" fails on the first
        /// candidate and matches on the second.
        /// </summary>
        private static bool MatchesETag(string header, string etag)
        {
            if (string.IsNullOrEmpty(header))
                return false;

            foreach (var value in header.Split(','))
            {
                var candidate = value.Trim();
                if (candidate == "*")
                    return true;

                if (candidate.StartsWith("W/", StringComparison.Ordinal))
                    candidate = candidate.Substring(2);

                if (string.Equals(candidate, etag, StringComparison.Ordinal))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Turns backslashes into slashes, drops empty and "." segments, and lets ".." remove the
        /// previous segment. A ".." with nothing to remove returns null, so nothing is served. For
        /// example, \Content\.\api-explorer.css becomes /Content/api-explorer.css, /../x gives
        /// null, and / gives /, which matches no asset.
        /// </summary>
        private static string NormalizePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            var parts = new List<string>();
            foreach (var part in path.Replace('\\', '/').Split('/'))
            {
                if (part.Length == 0 || part == ".")
                    continue;

                if (part == "..")
                {
                    if (parts.Count == 0)
                        return null;

                    parts.RemoveAt(parts.Count - 1);
                    continue;
                }

                parts.Add(part);
            }

            return "/" + String.Join("/", parts);
        }

        /// <summary>
        /// AddAsset fills in the resource name and content type; ValidateAsset later fills in
        /// Length and ETag, which WriteAsset relies on.
        /// </summary>
        private sealed class Asset
        {
            public string ResourceName;
            public string ContentType;
            public long Length;
            public string ETag;
        }
    }
}
