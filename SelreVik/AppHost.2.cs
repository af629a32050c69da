/*
 * Starts the web API as a self-hosted ServiceStack application. The constructor makes sure the web
 * API username, password, token and logging keys exist in the executable's config file, writing
 * defaults for missing ones, and then reads the credentials. Configure registers the plugins and
 * picks the OrmLite SQL Server dialect from the GalsaRo connection string's provider name. It then
 * registers validators, the license manager and the evaluation-mode request filter, seeds a
 * default user and schedules API key generation after init. Request logging is decided once inside
 * Configure, so a change to its setting takes effect only on the next start.
 */
using Funq;
using ServiceStack;
using ServiceStack.Admin;
using ServiceStack.Api.OpenApi;
using ServiceStack.Api.Swagger;
using ServiceStack.Auth;
using ServiceStack.Configuration;
using ServiceStack.Data;
using ServiceStack.IO;
using ServiceStack.OrmLite;
using ServiceStack.OrmLite.SqlServer;
using ServiceStack.Text;
using ServiceStack.Validation;
using SelreVik.lib;
using SelreVik.lib.License;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel.Types;
using System;
using System.Configuration;
using System.Data.SqlClient;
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

        /// <summary>
        /// The title is built before the constructor body runs, so CustomerName is read before any
        /// defaults are written. A missing CustomerName formats as an empty string, giving a title
        /// that ends in "- ".
        /// </summary>
        public AppHost()
            : base(string.Format("SmartAcc {0} v{1} Build {2} - {3}", "GalsaRo Web API", "2024.3", "0000", ConfigurationManager.AppSettings["CustomerName"]), typeof(MyServices).Assembly)
        {
            // Runs before the three reads below so they see the written defaults instead of null.
            EnsureAppSettingNotNull();
            _Username = ConfigurationManager.AppSettings.Get(APPSETTINGKEY_WEBAPI_USERNAME);
            _Password = ConfigurationManager.AppSettings.Get(APPSETTINGKEY_WEBAPI_PASSWORD);
            _WebAPIToken = ConfigurationManager.AppSettings.Get(APPSETTINGKEY_WEBAPI_APITOKEN);
        }

        private void EnsureAppSettingNotNull()
        {
            CheckConfigValue(APPSETTINGKEY_WEBAPI_USERNAME, "smart");
            CheckConfigValue(APPSETTINGKEY_WEBAPI_PASSWORD, "CHANGE_ME_PASSWORD");
            CheckConfigValue(APPSETTINGKEY_WEBAPI_APITOKEN, "CHANGE_ME_API_TOKEN");
            CheckConfigValue(APPSETTINGKEY_ENABLE_REQUEST_LOGGING, "Y");
            // ConfigurationManager caches appSettings, so without this refresh the keys just saved
            // to disk would still read as null.
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// Only an absent key gets the default; an existing key, even one with an empty value, is
        /// left as it is. Each missing key saves the file separately, so a first run with all four
        /// keys missing writes the file four times.
        /// </summary>
        private static void CheckConfigValue(string key, string defaultValue)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (ConfigurationManager.AppSettings[key] == null)
            {
                config.AppSettings.Settings.Add(key, defaultValue);
                config.Save(ConfigurationSaveMode.Modified);
            }
        }


        /// <summary>
        ///     Application specific configuration
        ///     This method should initialize any IoC resources utilized by your web service classes.
        /// </summary>
        /// <param name="container"></param>
        public override void Configure(Container container)
        {
            // Debug mode puts stack traces into error responses.
            this.SetConfig(new HostConfig
            {
                DebugMode = true, //Show StackTraces in service responses during development
            });

            Plugins.Add(new AdminFeature());

            //limit result if requested.
            Plugins.Add(new AutoQueryFeature { MaxLimit = 100 });

            //allow origin for HTTP GET / POST request
            Plugins.Add(new CorsFeature(
                allowOriginWhitelist: "*",
                allowedMethods: "GET, POST, PUT, DELETE, PATCH, OPTIONS, HEAD",
                allowedHeaders: "Content-Type, Allow, Authorization, Accept, X-*, *"
                ));

            Plugins.Add(new SwaggerFeature());
            Plugins.Add(new OpenApiFeature());
            Plugins.Add(new PostmanFeature());
            // Runs the validators registered below against incoming request DTOs before the
            // service executes.
            Plugins.Add(new ValidationFeature());

            //register http request logs
            if (IsRequestLoggingEnabled())
            {
                // Logs go to CSV files under the host's physical path, one file per day inside a
                // folder per month, with errors in a separate -errors file, flushed every 10
                // seconds. Request and response bodies are recorded, and viewing the logs needs
                // the Admin role.
                Plugins.Add(new RequestLogsFeature
                {
                    RequestLogger = new CsvRequestLogger(files: new FileSystemVirtualFiles(HostContext.Config.WebHostPhysicalPath),
                                                         requestLogsPattern: "requestlogs/{year}-{month}/{year}-{month}-{day}.csv",     //Change CSV log folder and file pattern
                                                         errorLogsPattern: "requestlogs/{year}-{month}/{year}-{month}-{day}-errors.csv",                 //Change CSV error log folder and file pattern
                                                         flushInterval: TimeSpan.FromSeconds(10)),                                       //reduce default flush interval to every 10 sec
                    EnableErrorTracking = true,
                    EnableRequestBodyTracking = true,
                    EnableResponseTracking = true,
                    RequiredRoles = new string[] { RoleNames.Admin }
                });

            }

            //Configure Authentication
            Plugins.Add(new AuthFeature(() => new AuthUserSession(),

                    new IAuthProvider[] {
                    new ApiKeyAuthProvider(AppSettings) {RequireSecureConnection = false},      //Allow Http Request to access or test while using in production for clent service consumption.
                    new CredentialsAuthProvider(AppSettings), /* Sign-in with UserName/Password credentials */
                    new BasicAuthProvider()
                    } //end IAuthProvider[]

                )); //end AuthFeature 

            this.GetPlugin<MetadataFeature>().AddPluginLink("RequestLogs/", "Request Logs");

            //Hint: Framework auto wire DB instance by container.
            string ConnectionString = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            // Both reads assume a GalsaRo connection string exists. If it is missing, the indexer
            // returns null and the ToString call above throws, stopping Configure.
            string ProviderName = ConfigurationManager.ConnectionStrings["GalsaRo"].ProviderName;
            // The provider name is matched exactly and case-sensitively. "SqlServer2008Dialect", a
            // differently cased name such as "sqlserver2017dialect", or no name at all each fall
            // through to SqlServerDialect.Provider.
            if (ProviderName == "SqlServer2017Dialect")
            {
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConnectionString, SqlServer2017Dialect.Provider)); //Easy for local testing
            }
            else if (ProviderName == "SqlServer2016Dialect")
            {
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConnectionString, SqlServer2016Dialect.Provider)); //Easy for local testing
            }
            else if (ProviderName == "SqlServer2014Dialect")
            {
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConnectionString, SqlServer2014Dialect.Provider)); //Easy for local testing
            }
            else if (ProviderName == "SqlServer2012Dialect")
            {
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConnectionString, SqlServer2012Dialect.Provider)); //Easy for local testing
            }
            else if (ProviderName == "SqlServer2008Dialect")
            {
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConnectionString, SqlServerDialect.Provider)); //Easy for local testing
            }
            else
            {   //For most work, we use 2008 as it is most common.
                container.Register<IDbConnectionFactory>(new OrmLiteConnectionFactory(ConnectionString, SqlServerDialect.Provider)); //Easy for local testing
            }

            // Registers every validator found in the assembly that contains CustomerValidator.
            container.RegisterValidators(typeof(CustomerValidator).Assembly);

            //Register License Manager
            RegisterLicenseManager();

            //Register Request Filter for Evaluation Mode Checking
            GlobalRequestFilterEvaluationChecking globalFilterEvalChecking = new GlobalRequestFilterEvaluationChecking(this);
            globalFilterEvalChecking.RegisterGlobalFilterEvalutionLimitation();

            // Receives the container, which by now holds the connection factory, validators and
            // license manager registered above.
            var api = new SmartUserAPI_Initializer(AppSettings);
            api.AddDefaultUserInDB(container);

            // Runs once the host has finished initializing; an exception from
            // GenerateAPIKeyForNewUser is not caught here.
            this.AfterInitCallbacks.Add(host =>
            {
                var api_key = APIKeyHelper.GetInstance().GenerateAPIKeyForNewUser();
            });

        }

        /// <summary>
        /// A registration failure is shown in a message box and not rethrown, so startup continues
        /// without ISmartLicenseManager in the container.
        /// </summary>
        private void RegisterLicenseManager()
        {
            try
            {
                Container.Register<ISmartLicenseManager>(new SmartLicenseManager());
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("License Manager Error: {0}", ex.Message), "License Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private bool IsRequestLoggingEnabled()
        { 
            // Only "Y" in any letter case enables logging; "Yes", "1" or "true" all disable it.
            return String.Equals(ConfigurationManager.AppSettings[ APPSETTINGKEY_ENABLE_REQUEST_LOGGING], "Y",StringComparison.OrdinalIgnoreCase);
        }
    }
}
