/*
 * Drives the program's start path under xUnit. ProgramStart writes a config file for each test
 * with a free HTTP port and a connection string, can launch a SQL Server process, then creates a
 * fresh AppDomain and unwraps a MainWindow proxy inside it. MainWindow runs the main form on its
 * own STA thread. Its waits and UI actions reach that thread through Form.Invoke, while
 * ScreenDriver answers and logs the dialogs. StartPathTests covers an upgrade, a restart and a
 * shutdown, and also a start with no database. MainWindowTests shares one started program through
 * a class fixture, so its tests act on the same live form, config file and service.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace SelreVik.Tests
{
    /// <summary>
    /// The program's start path as Program.Main runs it behind the ServiceStack licence check: the hidden main form
    /// dwa00000 on its own UI thread. dwa00000 starts its own AppHost, and one process holds one ServiceStack host,
    /// so each start runs in its own AppDomain with its own config file (settings on a free port, the connection
    /// string on its own SQL Server stand-in, or on a port where none listens).
    /// </summary>
    public sealed class ProgramStart : IDisposable
    {
        /// <summary>
        /// Serves as a dialog title inside the answers; the upgrade test presets Yes for the dialog
        /// that bears this title.
        /// </summary>
        public const string Title = "SmartAcc GalsaRo Web API v2026.2 Build 0001";
        /// <summary>
        /// Each instance takes its own free port, so separate starts never share a listener. The
        /// trailing slash lets HttpClient resolve relative paths such as hello/x beneath this
        /// address.
        /// </summary>
        public readonly string BaseUrl = "http://127.0.0.1:" + ProgramFixture.FreePort() + "/";
        /// <summary>
        /// The name is unique to each instance, and StartAgain reuses the file, so settings that
        /// one run saves (such as CustomerName) are read by the next run.
        /// </summary>
        public readonly string ConfigFile = Path.Combine(Path.GetTempPath(), "selrevik-start-" + Guid.NewGuid().ToString("N") + ".config");
        // The stand-in names its database after the file, as the connection string does.
        private readonly string FDbFile = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "selrevik-start-" + Guid.NewGuid().ToString("N"))).FullName, "GalsaRo.db");
        /// <summary>
        /// Built in the constructor from a second free port. Scalar and the connection-setup test
        /// read the server address back out of it.
        /// </summary>
        public readonly string ConnectionString;
        private readonly string[] FAnswers;
        /// <summary>
        /// Null when the constructor is told the database is down, which is why Dispose uses
        /// null-conditional calls on it.
        /// </summary>
        private readonly Process FSql;
        /// <summary>
        /// Null until the first StartAgain; every later start finds it set and ends the previous
        /// program first.
        /// </summary>
        private AppDomain FDomain;
        /// <summary>
        /// A proxy to the MainWindow object in FDomain; only serialisable or MarshalByRefObject
        /// values cross on calls through it.
        /// </summary>
        public MainWindow Window { get; private set; }
        // The browser and file-explorer stand-ins on PATH as start.sh puts them; Mono runs a URL as the program named after it.
        private static readonly string FDesktop = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "desktop");
        /// <summary>
        /// Runs once per test process before any instance exists. Environment variables are
        /// process-wide, so every program domain sees the extended PATH.
        /// </summary>
        static ProgramStart()
        {
            // Prepending makes these folders win over any same-named programs already on PATH.
            Environment.SetEnvironmentVariable("PATH", FDesktop + ":" + Path.Combine(ProgramFixture.RepoRoot, "stubs", "Desktop") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <param name="answers">"dialog title=DialogResult" for the dialogs the start will show</param>
        public ProgramStart(bool databaseUp, params string[] answers)
        {
            // Kept so that StartAgain replays the same dialog answers on every start.
            FAnswers = answers;
            int sqlPort = ProgramFixture.FreePort();
            // When databaseUp is false nothing listens on sqlPort, and Connect Timeout=5 bounds
            // how long each failed connection attempt takes.
            ConnectionString = "Data Source=127.0.0.1," + sqlPort + ";Initial Catalog=GalsaRo;User ID=sa;Password=standin;Connect Timeout=5";
            if (databaseUp) FSql = ProgramFixture.StartSqlServer(sqlPort, FDbFile);
            // Starts from the test assembly's own config so every other setting matches. Only the
            // host-address keys and the first connection string are then rewritten.
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            foreach (var add in config.Root.Element("appSettings").Elements("add").Where(a => ((string)a.Attribute("key")).StartsWith("MySelfHostIPAddress")))
                add.SetAttributeValue("value", BaseUrl);
            // Only the first add element under connectionStrings changes; any later entries keep
            // their values.
            config.Root.Element("connectionStrings").Element("add").SetAttributeValue("connectionString", ConnectionString);
            config.Save(ConfigFile);
            var site = Directory.CreateDirectory(Path.Combine(FDesktop, "http:", new Uri(BaseUrl).Authority)).FullName;
            foreach (var page in new[] { "ApiExplorer.html", "IntegrationGuide.html" })
                File.Copy(Path.Combine(ProgramFixture.RepoRoot, "stubs", "Desktop", "browser"), Path.Combine(site, page), true);
            // The constructor returns with the program already running, so tests can use Window at
            // once.
            StartAgain();
        }

        /// <summary>Starts the program (again) in a new AppDomain, on the same config file and database.</summary>
        public void StartAgain()
        {
            // Ending the previous program first releases the listener on BaseUrl before the new
            // host binds the same address.
            if (FDomain != null) Exit();
            // ApplicationBase matches the test domain so the same assemblies load.
            // ConfigurationFile points the new domain at this instance's rewritten settings.
            FDomain = AppDomain.CreateDomain("SelreVik-" + Guid.NewGuid().ToString("N"), null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = ConfigFile });
            // Builds MainWindow inside the new domain and returns a transparent proxy, so the form
            // and host that Start creates belong to that domain.
            Window = (MainWindow)FDomain.CreateInstanceAndUnwrap(typeof(MainWindow).Assembly.FullName, typeof(MainWindow).FullName);
            // Blocks until the main form has a handle, its thread has failed, or a minute has
            // passed.
            Window.Start(FAnswers);
        }

        /// <summary>
        /// Returns a new client on each call, so a test after a restart isn't tied to a client made
        /// earlier.
        /// </summary>
        public HttpClient Client()
        {
            var client = new HttpClient { BaseAddress = new Uri(BaseUrl) };
            // Every request carries Basic credentials for the default user, the one the upgrade
            // test grants rights to.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("smart:smart123")));
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        /// <summary>
        /// Opens a new connection for each query and closes it before returning.
        /// </summary>
        public string Scalar(string sql)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(ConnectionString))
            using (var command = new System.Data.SqlClient.SqlCommand(sql, connection))
            {
                connection.Open();
                // Convert.ToString turns null or DBNull into an empty string and a number into its
                // text, so COUNT(*) compares as "16".
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>Ends the program; its AppDomain stays loaded (unloading domains that ran the program crashes Mono 6.8 later).</summary>
        private void Exit()
        {
            // Failures are swallowed so that Dispose still goes on to stop SQL Server and delete
            // the files.
            try { Window.Exit(); } catch { }
        }

        public void Dispose()
        {
            Exit();
            // Waits at most five seconds for the killed process to exit before its database folder
            // is deleted.
            try { FSql?.Kill(); FSql?.WaitForExit(5000); } catch { }
            // Deletes the whole temporary folder made for the database file, then the config file;
            // errors are ignored so cleanup never fails a test.
            try { Directory.Delete(Path.GetDirectoryName(FDbFile), true); File.Delete(ConfigFile); } catch { }
        }
    }

    /// <summary>Lives in the program's AppDomain: starts dwa00000 as Program.Main does and works it from the tests.</summary>
    public sealed class MainWindow : MarshalByRefObject
    {
        /// <summary>
        /// Created on FThread; other threads reach it only through Invoke.
        /// </summary>
        private dwa00000 FForm;
        private ScreenDriver FDriver;
        /// <summary>
        /// Set on the UI thread when creating or showing the form throws; Start rethrows it to the
        /// test.
        /// </summary>
        private Exception FFailure;
        private Thread FThread;

        public void Start(string[] answers)
        {
            // Set either when the form's handle exists or when the thread finishes, whichever
            // comes first.
            var ready = new ManualResetEvent(false);
            FThread = new Thread(() =>
            {
                try
                {
                    // Program.Main runs from the exe's folder; here the scripts are found beside the program's assembly.
                    SmartUpdaterInfo.Instance().ProgramPath = typeof(AppHost).Assembly.Location;
                    // Answers are registered before the form exists, so dialogs shown while the
                    // form loads are already answered.
                    FDriver = new ScreenDriver();
                    foreach (var answer in answers)
                        FDriver.Answer(answer.Split('=')[0], (DialogResult)Enum.Parse(typeof(DialogResult), answer.Split('=')[1]));
                    FForm = new dwa00000();
                    // Zero opacity and Visible false keep the form off screen, while ShowDialog
                    // still runs a message loop on this thread.
                    FForm.Opacity = 0;
                    FForm.Visible = false;
                    // HandleCreated fires once ShowDialog creates the window, the earliest point
                    // at which Invoke on FForm can work.
                    FForm.HandleCreated += delegate { ready.Set(); };
                    // Blocks this thread in a modal loop until the form closes; the end of this
                    // thread is what Ended observes.
                    FForm.ShowDialog();
                }
                catch (Exception ex) { FFailure = ex; }
                // Also reached after the dialog closes or after a failure, so Start doesn't wait
                // out its timeout when the thread dies early.
                ready.Set();
            });
            // WinForms needs a single-threaded apartment on its UI thread.
            FThread.SetApartmentState(ApartmentState.STA);
            FThread.Start();
            // Waits at most a minute and doesn't itself report a timeout.
            ready.WaitOne(60000);
            // Wrapping the text of the failure in a plain Exception passes the full trace across
            // the domain boundary as a string.
            if (FFailure != null) throw new Exception(FFailure.ToString());
        }

        public string[] Dialogs { get { return FDriver.Log; } }
        public string DialogText { get { return FDriver.LogText; } }
        /// <summary>
        /// Each read waits up to thirty seconds for the UI thread to finish and reports whether it
        /// did; once the thread has ended, reads return true at once.
        /// </summary>
        public bool Ended { get { return FThread.Join(30000); } }

        /// <summary>Waits until a form whose log line contains the text has been seen.</summary>
        public string WaitForDialog(string text)
        {
            // Polls the driver's log every 100 ms for up to 60 seconds and returns the first line
            // containing the text.
            var end = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < end)
            {
                var line = FDriver.Log.FirstOrDefault(l => l.Contains(text));
                if (line != null) return line;
                Thread.Sleep(100);
            }
            // The message lists every line seen, so a failing test shows which dialogs did appear.
            throw new TimeoutException(text + " not seen; seen: " + string.Join("\n", FDriver.Log));
        }

        /// <summary>Waits until the overview tab shows the text and returns all it shows.</summary>
        public string WaitForOverview(string text)
        {
            string shown = null;
            // Each pump step reads all texts of the first dwa00050ConfigInfo MDI child on the UI
            // thread. With no such child the read gives an empty string and waiting goes on. shown
            // keeps the last read, so the caller gets the whole overview.
            ScreenDriver.Pump(() => (shown = Run(f => f.MdiChildren.OfType<dwa00050ConfigInfo>().Select(ScreenDriver.Texts).FirstOrDefault())).Contains(text));
            return shown;
        }

        /// <summary>Access rights of the user: Allow all, Save.</summary>
        public void AllowAll(string userId)
        {
            // The screen is built and pressed on the UI thread. Allow all comes before Save so
            // that Save writes the granted rights, and using disposes the screen afterwards.
            FForm.Invoke(new Action(() =>
            {
                using (var rights = new dwa00040AccessRightMaintenance(userId))
                {
                    ScreenDriver.Press(rights, "btn_AllowAll_Click");
                    ScreenDriver.Press(rights, "btn_SaveUserAccessRight_Click");
                }
            }));
        }

        /// <summary>The connection setup dialog on the server given, one button pressed; returns what it showed.</summary>
        public string ConnectionSetup(string server, string handler)
        {
            return (string)FForm.Invoke(new Func<string>(() =>
            {
                // Counts the existing log lines so that only lines produced by this call are
                // returned.
                int seen = FDriver.Log.Length;
                using (var setup = new dwa00060ConfigInfoSetting())
                {
                    setup.Show();
                    // Waits until the dialog has filled in a server name itself, so its own
                    // loading can't overwrite the value set next.
                    ScreenDriver.Pump(() => ScreenDriver.Field<DevExpress.XtraEditors.TextEdit>(setup, "txtServerName").Text != "");
                    ScreenDriver.Field<DevExpress.XtraEditors.TextEdit>(setup, "txtServerName").Text = server;
                    ScreenDriver.Field<DevExpress.XtraEditors.TextEdit>(setup, "txtCustomerName").Text = "Screens Co";
                    // Holds the inner ComboBox's item list; the load-databases handler fills it,
                    // and the later read sees those items.
                    var databases = ScreenDriver.Field<DevExpress.XtraEditors.ComboBoxEdit>(setup, "cmbDatabase").Controls.OfType<ComboBox>().Single().Items;
                    ScreenDriver.Press(setup, handler);
                    // Stops once more than one new log line has appeared or the database list has
                    // items.
                    ScreenDriver.Pump(() => FDriver.Log.Length > seen + 1 || databases.Count > 0);
                    // The result has the new log lines, then IsNeedRestart, then the comma-joined
                    // databases, which tests match as in "Databases=GalsaRo,master".
                    return string.Join("\n", FDriver.Log.Skip(seen)) + "\nIsNeedRestart=" + setup.IsNeedRestart + "\nDatabases=" + string.Join(",", databases.Cast<object>());
                }
            }));
        }

        /// <summary>Runs a function of the main form on its UI thread and returns its result as text.</summary>
        public string Run(Func<dwa00000, object> function) { return Convert.ToString(FForm.Invoke(new Func<object>(() => function(FForm)))); }

        /// <summary>Presses a handler of the main form; dialogs it opens are answered by the driver.</summary>
        public void Press(string handler) { FForm.Invoke(new Action(() => ScreenDriver.Press(FForm, handler))); }

        /// <summary>Sends WM_CLOSE to the program's close-request window, as an installer or updater does.</summary>
        public void Exit()
        {
            // Returns quietly if the UI thread has ended or the form is missing or disposed, so a
            // second Exit does nothing.
            if (!FThread.IsAlive || FForm == null || FForm.IsDisposed) return;
            FForm.Invoke(new Action(() =>
            {
                // The close-request window is a private NativeWindow field. Its non-public WndProc
                // is invoked through reflection with a message built on the window's own handle,
                // so the program handles it as if the message had arrived.
                var window = ScreenDriver.Field<NativeWindow>(FForm, "FCloseRequestWindow");
                window.GetType().GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { Message.Create(window.Handle, 0x0010, IntPtr.Zero, IntPtr.Zero) });
            }));
        }
    }

    public class StartPathTests
    {
        [Fact]
        public void Fresh_database_is_upgraded_the_overview_shows_the_api_answers_and_the_next_start_asks_nothing()
        {
            // Both answers are preset: Yes to the upgrade prompt and Yes to the dialog titled with
            // Title.
            using (var start = new ProgramStart(true, "Database Upgrade Required=Yes", ProgramStart.Title + "=Yes"))
            {
                Assert.Contains("This Web API needs a newer database", start.Window.WaitForDialog("Database Upgrade Required"));
                start.Window.WaitForDialog("Applying the required database update scripts");
                // Run returns a bool as text, so the wait ends when the form is enabled again and
                // no dwa00010UpdateProgress form remains open.
                ScreenDriver.Pump(() => start.Window.Run(f => f.Enabled && !Application.OpenForms.OfType<dwa00010UpdateProgress>().Any()) == "True");
                Assert.Contains("Local API: Online (HTTP 200)", start.Window.WaitForOverview("Service healthy"));
                // Counts the update scripts recorded as run without error.
                Assert.Equal("16", start.Scalar("SELECT COUNT(*) FROM AcSmartUpdaterWebAPI WHERE IsScriptRun='Y' AND IsScriptRunHasError='N'"));
                Assert.Equal("2026.2 0001", start.Scalar("SELECT SystemVersion + ' ' + SystemBuildNumber FROM AcSystemWebAPI WHERE AcSystemID='GalsaRoWebAPI'"));

                // The host started before the upgrade made the security catalogue, so the default user has no rights
                // yet: the access-right screen (Allow all, Save) grants them.
                var userId = start.Scalar("SELECT Id FROM UserAuth WHERE UserName='smart'");
                start.Window.AllowAll(userId);
                var client = start.Client();
                var name = "start" + Guid.NewGuid().ToString("N");
                var hello = ProgramFixture.Send(client, HttpMethod.Get, "hello/" + name);
                Assert.Equal(HttpStatusCode.OK, hello.StatusCode);
                Assert.Contains(name, hello.Content.ReadAsStringAsync().Result);
                Assert.Contains("CustomerAreas", client.GetStringAsync("metadata").Result);
                // The log sits in a folder named yyyy-MM and a file named yyyy-MM-dd.csv, both
                // taken from the current local date.
                var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "requestlogs", DateTime.Now.ToString("yyyy-MM"), DateTime.Now.ToString("yyyy-MM-dd") + ".csv");
                ScreenDriver.Pump(() => File.Exists(log) && ReadShared(log).Contains(name));

                // Tray menu "Close Application", confirmed: the program ends and its service stops.
                start.Window.Press("CloseApplicationToolStripMenuItem_Click");
                // True means the form's modal loop returned and its UI thread finished.
                Assert.True(start.Window.Ended);
                // With the program ended its listener is gone, so the request must fail.
                Assert.ThrowsAny<Exception>(() => start.Client().GetStringAsync("hello/again").Result);

                // Restarts on the same config and database; the upgrade is already recorded, so no
                // upgrade prompt may appear.
                start.StartAgain();
                start.Window.WaitForOverview("Service healthy");
                Assert.DoesNotContain(start.Window.Dialogs, d => d.StartsWith("Database Upgrade Required"));
                Assert.Equal(HttpStatusCode.OK, ProgramFixture.Send(start.Client(), HttpMethod.Get, "hello/again").StatusCode);
            }
        }

        [Fact]
        public void Database_down_shows_the_error_and_opens_the_connection_setup_without_a_service()
        {
            // No SQL Server is started, so the connection string points at a port where nothing
            // listens.
            using (var start = new ProgramStart(false))
            {
                Assert.Contains("Database connection unavailable", start.Window.WaitForDialog("Database connection:"));
                start.Window.WaitForDialog("Configuration setup:");
                // No service started, so any request fails.
                Assert.ThrowsAny<Exception>(() => start.Client().GetStringAsync("hello/x").Result);
                start.Window.Exit();
                Assert.True(start.Window.Ended);
            }
        }

        private static string ReadShared(string file)
        {
            // FileShare.ReadWrite lets the file open while another handle holds it open for
            // writing.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream).ReadToEnd();
        }
    }

    /// <summary>One started program (fresh database, upgraded) for the main window's jobs.</summary>
    public sealed class StartedProgram : IDisposable
    {
        /// <summary>
        /// Only the upgrade prompt is answered; Dispose ends this shared program after every
        /// MainWindowTests test has run.
        /// </summary>
        public readonly ProgramStart Start = new ProgramStart(true, "Database Upgrade Required=Yes");

        public StartedProgram()
        {
            // Tests begin only once the overview reports a healthy service.
            Start.Window.WaitForOverview("Service healthy");
        }

        public void Dispose() { Start.Dispose(); }
    }

    /// <summary>
    /// xUnit builds one StartedProgram for the whole class, so the tests act on the same program
    /// and can see each other's changes to the form and the config file.
    /// </summary>
    public class MainWindowTests : IClassFixture<StartedProgram>
    {
        private readonly ProgramStart FStart;

        public MainWindowTests(StartedProgram program)
        {
            FStart = program.Start;
        }

        /// <summary>
        /// Reads the config file from disk on each call, so it sees what the program saved; Single
        /// throws if the key is absent or repeated.
        /// </summary>
        private string Setting(string key)
        {
            var config = XDocument.Load(FStart.ConfigFile);
            return (string)config.Root.Element("appSettings").Elements("add").Single(a => (string)a.Attribute("key") == key).Attribute("value");
        }

        [Fact]
        public void Connection_setup_lists_databases_tests_a_good_and_a_bad_server_and_save_writes_the_settings_and_asks_for_a_restart()
        {
            // Takes the host,port pair from the connection string, so the dialog targets the
            // running SQL Server.
            var server = new System.Data.SqlClient.SqlConnectionStringBuilder(FStart.ConnectionString).DataSource;
            Assert.Contains("Databases=GalsaRo,master", FStart.Window.ConnectionSetup(server, "btnLoadDatabases_Click"));
            Assert.Contains("Connection successful", FStart.Window.ConnectionSetup(server, "btnTestConnection_Click"));
            // A new free port gives an address where nothing listens.
            Assert.Contains("Connection failed", FStart.Window.ConnectionSetup("127.0.0.1," + ProgramFixture.FreePort(), "btnTestConnection_Click"));
            var saved = FStart.Window.ConnectionSetup(server, "btn_save_Click");
            Assert.Contains("Settings saved", saved);
            Assert.Contains("IsNeedRestart=True", saved);
            Assert.Equal("Screens Co", Setting("CustomerName"));
        }

        [Fact]
        public void Overview_real_http_status_option_is_saved_to_the_config_file()
        {
            // Setting Checked on the UI thread runs the checkbox's change handling; unchecked must
            // save api and checked must save all.
            FStart.Window.Run(f => ScreenDriver.Field<CheckBox>(f.MdiChildren.OfType<dwa00050ConfigInfo>().Single(), "chkRealHttpStatusAllApis").Checked = false);
            Assert.Equal("api", Setting("EnvelopeRealHttpStatusScope"));
            FStart.Window.Run(f => ScreenDriver.Field<CheckBox>(f.MdiChildren.OfType<dwa00050ConfigInfo>().Single(), "chkRealHttpStatusAllApis").Checked = true);
            Assert.Equal("all", Setting("EnvelopeRealHttpStatusScope"));
        }

        [Fact]
        public void Overview_health_help_explains_what_each_probe_found()
        {
            // Returns null because Run needs a result; the help dialog is answered and logged by
            // the driver.
            FStart.Window.Run(f => { ScreenDriver.Press(f.MdiChildren.OfType<dwa00050ConfigInfo>().Single(), "healthHelp_Click"); return null; });
            var help = FStart.Window.Dialogs.Last(d => d.StartsWith("Why is the service status showing this colour?"));
            Assert.Contains("SERVICE HEALTH DIAGNOSTICS", help);
            Assert.Contains("Address: " + FStart.BaseUrl, help);
        }

        [Fact]
        public void License_status_shows_evaluation_with_its_five_conditions()
        {
            FStart.Window.Press("btnLicenseInfo_ItemClick");
            var status = FStart.Window.Dialogs.Last(d => d.StartsWith("License Status:"));
            Assert.Contains("(Evaluation mode)", status);
            Assert.Contains("1. GalsaRo license", status);
            Assert.Contains("5. GalsaRo Web API active | GalsaRo Web API is expired.", status);
        }

        [Fact]
        public void Dark_mode_toggle_switches_the_theme_and_keeps_the_choice()
        {
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EldeNix Solutions", "GalsaRo WebAPI", "theme.txt");
            var before = FStart.Window.Run(f => AppThemeManager.IsDarkMode);
            // ^= true flips the switch and yields its new value. The second flip restores it, so
            // later tests keep the original theme.
            var toggled = FStart.Window.Run(f => ScreenDriver.Field<DevExpress.XtraBars.BarToggleSwitchItem>(f, "btnDarkMode").Checked ^= true);
            var saved = File.ReadAllText(file);
            FStart.Window.Run(f => ScreenDriver.Field<DevExpress.XtraBars.BarToggleSwitchItem>(f, "btnDarkMode").Checked ^= true);
            Assert.NotEqual(before, toggled);
            Assert.NotEqual(saved, File.ReadAllText(file));
            Assert.Equal(before, FStart.Window.Run(f => AppThemeManager.IsDarkMode));
        }

        [Fact]
        public void Tray_minimise_and_show_and_the_window_close_box_does_not_end_the_program()
        {
            // Xvfb has no window manager to iconify a window, so the minimised state itself is not observable here.
            FStart.Window.Press("btnMinimized_ItemClick");
            // After minimising, the tray icon must be visible.
            Assert.Equal("True", FStart.Window.Run(f => ScreenDriver.Field<NotifyIcon>(f, "nfiMain").Visible));
            FStart.Window.Press("PropertiesToolStripMenuItem_Click");
            Assert.Equal("Normal True", FStart.Window.Run(f => f.WindowState + " " + f.Visible));
            // Closing the main form must leave it neither disposed nor hidden, and the service
            // must still answer.
            FStart.Window.Run(f => { f.Close(); return null; });
            Assert.Equal("False True", FStart.Window.Run(f => f.IsDisposed + " " + f.Visible));
            Assert.Contains("CustomerAreas", FStart.Client().GetStringAsync("metadata").Result);
        }

        [Fact]
        public void Stop_and_start_take_the_service_down_and_up()
        {
            var client = FStart.Client();
            FStart.Window.Press("btnStopConnection_ItemClick");
            // The client made before the stop must fail once the service is down.
            Assert.ThrowsAny<Exception>(() => client.GetStringAsync("metadata").Result);
            FStart.Window.Press("btnStartConnection_ItemClick");
            // A new client is used after the start.
            Assert.Contains("CustomerAreas", FStart.Client().GetStringAsync("metadata").Result);
        }

        [Fact]
        public void Users_button_opens_the_user_list_and_updates_reaches_its_smartupdater_call()
        {
            FStart.Window.Press("btnUserManagement_ItemClick");
            Assert.Contains(FStart.Window.Dialogs, d => d.Contains("| smart |"));
            FStart.Window.Press("btnCheckUpdate_ItemClick");
            // SmartUpdater.exe is not rebuilt: the program's own Process.Start call reports it missing.
            Assert.Contains("SmartUpdater.exe Not Found: OK | Cannot find the specified file", FStart.Window.DialogText);
        }

        [Fact]
        public void Api_explorer_and_request_logs_hand_the_page_and_the_folder_to_the_browser_and_file_explorer()
        {
            // A log file unique to this test. DESKTOP_LOG goes into the process environment, so
            // the programs on PATH that the clicks start inherit it; the test waits for exactly
            // two lines.
            var log = Path.Combine(Path.GetTempPath(), "selrevik-desktop-" + Guid.NewGuid().ToString("N") + ".log");
            Environment.SetEnvironmentVariable("DESKTOP_LOG", log);
            FStart.Window.Press("btnOpenSwaggerUI_ItemClick");
            FStart.Window.Press("btnOpenRequestLogsFolder_ItemClick");
            ScreenDriver.Pump(() => File.Exists(log) && File.ReadAllLines(log).Length == 2);
            // The page's status comes from the program's own host, still serving after the clicks.
            Assert.Contains("browser: " + FStart.BaseUrl + "ApiExplorer.html HTTP 200", File.ReadAllLines(log));
            // The file explorer must receive the requestlogs folder under the base directory.
            Assert.Contains("explorer.exe: " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "requestlogs"), File.ReadAllLines(log));
            File.Delete(log);
        }
    }
}
