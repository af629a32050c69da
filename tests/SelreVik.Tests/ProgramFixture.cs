using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ServiceStack;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelreVik.Tests
{
    /// <summary>
    /// The SQL Server stand-in on a free 127.0.0.1 port with a fresh database file, the program's settings pointed
    /// at it, the database upgraded by the program's own upgrade path and the program's own AppHost started.
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        public static readonly string RepoRoot = FindRepoRoot();
        /// <summary>
        /// SqlPort and BaseUrl each ask FreePort for their own port, so the database and the web
        /// host listen on different ones.
        /// </summary>
        public readonly int SqlPort = FreePort();
        public readonly string DbFile = Path.Combine(Path.GetTempPath(), "selrevik-test-" + Guid.NewGuid().ToString("N") + ".db");
        public readonly string BaseUrl = "http://127.0.0.1:" + FreePort() + "/";
        public AppHost Host { get; private set; }
        private readonly Process FSql;

        public ProgramFixture()
        {
            FSql = StartSqlServer(SqlPort, DbFile);
            PointConnection("Data Source=127.0.0.1," + SqlPort + ";Initial Catalog=GalsaRo;User ID=sa;Password=standin;Connect Timeout=30");
            // The program path is set before the update calls that follow; the tables are then
            // created, the scripts registered and then run, in that order.
            SmartUpdaterInfo.Instance().ProgramPath = typeof(AppHost).Assembly.Location;
            SmartUpdaterInfo.InitSystemTablesAndData();
            SmartUpdaterInfo.RegisterScript();
            SmartUpdaterInfo.RunUpdateScript();
            // The host starts only after the database is fully upgraded, so the first request
            // already sees the final schema.
            Host = new AppHost();
            Host.Init().Start(BaseUrl);
        }

        /// <summary>Starts the SQL Server stand-in; with a login ("user password") it refuses every other login.</summary>
        public static Process StartSqlServer(int port, string dbFile, string login = null)
        {
            var dll = Path.Combine(RepoRoot, "stubs", "SqlServer", "bin", "Debug", "net10.0", "SqlServer.dll");
            // Standard output is redirected so that the first line can be read below as the
            // start-up signal.
            var process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port + " \"" + dbFile + "\"" + (login == null ? "" : " " + login)) { UseShellExecute = false, RedirectStandardOutput = true });
            string started = process.StandardOutput.ReadLine();
            if (started == null || !started.Contains("listening"))
                throw new InvalidOperationException("The SQL Server stand-in did not start: " + dll);
            return process;
        }

        /// <summary>
        /// Points the program's connection string at the stand-in: in this process's config file, as the setup dialog
        /// does, and in the setting already loaded, which Mono does not reload on RefreshSection.
        /// </summary>
        public static void PointConnection(string connectionString)
        {
            // Opens this process's own config file by path and saves only the modified section.
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile }, ConfigurationUserLevel.None);
            config.ConnectionStrings.ConnectionStrings["GalsaRo"].ConnectionString = connectionString;
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.ConnectionStrings["GalsaRo"].ConnectionString = connectionString;
        }

        /// <summary>
        /// With user null no Authorization header is set, which the sign-in helper needs in order
        /// to post credentials itself.
        /// </summary>
        public HttpClient Client(string user = "smart", string password = "smart123")
        {
            var client = new HttpClient { BaseAddress = new Uri(BaseUrl) };
            if (user != null)
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)));
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        public static HttpResponseMessage Send(HttpClient client, HttpMethod method, string path, object body = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null) request.Content = new StringContent(body.ToJson(), Encoding.UTF8, "application/json");
            // Blocks on the send; a non-success status is returned as a response, not thrown, so
            // callers assert on StatusCode.
            return client.SendAsync(request).Result;
        }

        public static int FreePort()
        {
            // Port 0 lets the operating system pick an unused port, which is read back and
            // released so the caller can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string FindRepoRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "SelreVik.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        public void Dispose()
        {
            // Each clean-up step has its own try, so a failure in one still lets the others run;
            // Host can be null.
            try { Host?.Stop(); } catch { }
            try { FSql.Kill(); FSql.WaitForExit(5000); } catch { }
            try { File.Delete(DbFile); } catch { }
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }
}
