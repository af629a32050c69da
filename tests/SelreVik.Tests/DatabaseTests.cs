using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using SelreVik.ServiceInterface.lib;
using Xunit;

namespace SelreVik.Tests
{
    /// <summary>A second SQL Server stand-in with a fresh database that accepts only the login sa/standin.</summary>
    public sealed class LoginServer : IDisposable
    {
        public readonly int Port = ProgramFixture.FreePort();
        /// <summary>
        /// A unique temp file per instance, so every test class starts on an empty database.
        /// </summary>
        private readonly string FDbFile = Path.Combine(Path.GetTempPath(), "selrevik-login-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly Process FSql;

        public LoginServer()
        {
            FSql = ProgramFixture.StartSqlServer(Port, FDbFile, "sa standin");
        }

        /// <summary>
        /// The user and password are pasted into the string unescaped, so the values the tests pass
        /// must not contain ';'.
        /// </summary>
        public string ConnectionString(string user, string password) =>
            "Data Source=127.0.0.1," + Port + ";Initial Catalog=GalsaRo;User ID=" + user + ";Password=" + password + ";Connect Timeout=30";

        public void Dispose()
        {
            // Kill may throw if the process has already ended; the wait is capped at five seconds,
            // and failures are ignored so the file deletion still runs.
            try { FSql.Kill(); FSql.WaitForExit(5000); } catch { }
            try { File.Delete(FDbFile); } catch { }
        }
    }

    /// <summary>The program's own SqlClient paths (upgrade tables, start-up check, FuncLib) against the stand-in.</summary>
    [Collection("Program")]
    public class DatabaseTests : IClassFixture<LoginServer>
    {
        private readonly LoginServer FServer;

        public DatabaseTests(ProgramFixture program, LoginServer server)
        {
            FServer = server;
        }

        /// <summary>Runs the program's code with its GalsaRo connection string pointed elsewhere, then puts it back.</summary>
        private static T WithConnection<T>(string connectionString, Func<T> action)
        {
            // This is the setting already loaded into this process, which FuncLib and the start-up
            // check read, so changing it redirects them without touching the config file.
            var setting = ConfigurationManager.ConnectionStrings["GalsaRo"];
            var saved = setting.ConnectionString;
            setting.ConnectionString = connectionString;
            try { return action(); }
            finally { setting.ConnectionString = saved; }
        }

        /// <summary>
        /// Calls the private static GetDatabaseError on dwa00000 by reflection; the tests expect it
        /// to return the server's error text, or null once the connection succeeds.
        /// </summary>
        private static string StartupDatabaseError() =>
            (string)typeof(dwa00000).GetMethod("GetDatabaseError", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

        [Fact]
        public void Updater_tables_are_created_on_a_fresh_database_once_and_left_on_a_second_run()
        {
            var cs = FServer.ConnectionString("sa", "standin");
            // Formats both tables as
            // "systemRows:firstId:firstVersion|scriptRows:firstIsScriptRun"; with no script rows
            // the last part is empty, giving for example "1:GalsaRoWebAPI:2020.1|0:".
            string Rows() => WithConnection(cs, () =>
            {
                var system = FuncLib.OpenSQL("SELECT AcSystemID, SystemVersion FROM AcSystemWebAPI");
                var scripts = FuncLib.OpenSQL("SELECT ScriptFileName, IsScriptRun FROM AcSmartUpdaterWebAPI");
                return system.Rows.Count + ":" + system.Rows[0][0] + ":" + system.Rows[0][1] + "|" + scripts.Rows.Count + ":" + (scripts.Rows.Count > 0 ? scripts.Rows[0][1] : "");
            });

            // The first run on an empty database must create both tables, seed one system row and
            // leave the script table empty.
            WithConnection(cs, () => { SmartUpdaterInfo.InitSystemTablesAndData(); return 0; });
            Assert.Equal("1:GalsaRoWebAPI:2020.1|0:", Rows());

            // Adds a script row marked as run, so the second run below shows whether existing rows
            // survive.
            WithConnection(cs, () => FuncLib.OpenSQL("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun) VALUES (N'P', N'1', N'1', 1, N'kept.sql', N'Y')"));
            WithConnection(cs, () => { SmartUpdaterInfo.InitSystemTablesAndData(); return 0; });
            // Still one system row, and the inserted script row is kept with IsScriptRun 'Y', so a
            // second run neither reseeds nor clears.
            Assert.Equal("1:GalsaRoWebAPI:2020.1|1:Y", Rows());
        }

        [Theory]
        [InlineData("sa", "wrong")]
        [InlineData("nobody", "standin")]
        public void Refused_login_reaches_the_program_as_a_login_failure(string user, string password)
        {
            var cs = FServer.ConnectionString(user, password);
            // The start-up check must return the server's own text, which Summarize then has to
            // recognise as a refused login.
            var message = WithConnection(cs, StartupDatabaseError);
            Assert.StartsWith("Login failed for user '" + user + "'.", message);  // Mono's SqlException repeats the text on a second line
            Assert.Contains("rejected the login", DatabaseConnectionMessage.Summarize(message));
            // FuncLib must not swallow the refusal: it surfaces as a SqlException carrying the
            // server's login-failure number and class.
            var error = Assert.Throws<SqlException>(() => WithConnection(cs, () => FuncLib.OpenSQL("SELECT 1")));
            Assert.Equal(18456, error.Number);
            Assert.Equal(14, error.Class);

            // The same password with the user name in upper case must pass the start-up check, so
            // the refusals above come from the wrong password or the unknown user.
            Assert.Null(WithConnection(FServer.ConnectionString("SA", "standin"), StartupDatabaseError));
        }

        [Fact]
        public void Missing_table_reaches_the_program_as_an_invalid_object_name()
        {
            var error = Assert.Throws<SqlException>(() => FuncLib.OpenSQL("SELECT * FROM AcNoSuchTable WHERE 1 = 0"));
            Assert.Equal(208, error.Number);
            Assert.Equal("Invalid object name 'AcNoSuchTable'.", error.Errors[0].Message);
        }
    }
}
