/*
 * Checks whether the SQL Server database named by the "GalsaRo" connection string matches this
 * application's version and build. It moves the database forward by running upgrade SQL files that
 * sit beside the executable. AcSystemWebAPI holds each program's current database version, and
 * AcSmartUpdaterWebAPI lists every upgrade script with whether it ran, how often and whether it
 * failed. VersionControl drives the flow: VersionChecking (which also calls RegisterScript)
 * decides the status, the user is asked, then RunUpdateScript runs or the external SmartUpdater is
 * launched, and a recheck plus a scan of this version's script rows ends it. Every database method
 * opens its own connection, shows any caught exception in a message box and returns normally, so
 * callers carry on after a failure.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using ServiceStack.OrmLite;

namespace SelreVik
{
    /// <summary>
    /// Holds this program's version constants and path, plus static routines that compare them with
    /// the database. Instances come only through Instance(), because the constructor is protected.
    /// </summary>
    public class SmartUpdaterInfo
    {
        /// <summary>
        /// Passed to Process.Start by OpenSmartUpdater. KillSmartUpdater does not use this path; it
        /// finds running copies by the process name "SmartUpdater".
        /// </summary>
        public const string SmartUpdaterPath = "C:\\SmartAcc\\SmartUpdater\\SmartUpdater.exe";
        /// <summary>
        /// OpenSmartUpdater passes SmartUpdaterPath, not this path, so changing this value does not
        /// affect the launch.
        /// </summary>
        public const string DEBUG_SmartUpdaterPath = "E:\\Working Directory\\SmartUpdater\\SmartUpdater\\bin\\Debug\\SmartUpdater.exe";

        /// <summary>
        /// VersionChecking returns the member name as text (via ToString), not the number.
        /// VersionControl branches by comparing against ToString of the same members.
        /// </summary>
        public enum VersionStatus { DatabaseNotUpdate = 1, ApplicationNotUpdate = 2, DatabaseAndApplicationMatch = 3, VersionNotFound = 4 };

        public const string ProductName = "GalsaRo Web API";
        /// <summary>
        /// Compared in two ways: as a decimal in VersionChecking ("2024.3" becomes 2024.3), and as
        /// text in the SQL filters of RegisterScript and RunUpdateScript, where it is joined as
        /// "2024.3 Build 0000".
        /// </summary>
        public const string ProductVersion = "2024.3";
        /// <summary>
        /// VersionChecking converts this to a decimal, so "0000" is 0. VersionControl instead
        /// matches it as text against the ProductBuild column and the '0000' literal.
        /// </summary>
        public const string ProductBuild = "0000";
        public const string GalsaRoCompatibleVersion = "2021.3 Build 0003";

        // For RegisterScript.
        public const string UpdateScriptName = "GalsaRoWebAPI_Upgrade_2024_3_Build0000.sql";
        // For SmartUpdater.
        public const string UpgradeScriptName = "GalsaRoWebAPI_Upgrade_2024_3_Build0000.sql";

        /// <summary>
        /// Keys of the key=value pairs that getProgramCommand joins with semicolons to form the
        /// SmartUpdater argument string.
        /// </summary>
        public const string ParamProgramName = "ProgramName";
        public const string ParamProgramVersion = "ProgramVersion";
        public const string ParamProgramBuildNo = "ProgramBuild";
        public const string ParamProgramPath = "ProgramPath";
        public const string ParamCoverYearVersion = "CoverYearVersion";

        /// <summary>
        /// The single shared instance, created on the first call to Instance().
        /// </summary>
        private static SmartUpdaterInfo FInstance;

        /// <summary>
        /// Backing field for ProgramPath. The constructor fills it with the running executable's
        /// full path, and RunUpdateScript looks for script files in that file's directory.
        /// </summary>
        private string FProgramPath;

        /// <summary>
        /// Fixed text used as the ProductName key in AcSmartUpdaterWebAPI and as AcSystemID in
        /// AcSystemWebAPI, so every query in this class is scoped to this one program.
        /// </summary>
        public string ProgramName
        {
            get
            {
                return "GalsaRoWebAPI";
            }
        }

        public string ProgramVersion
        {
            get
            {
                return ProductVersion;
            }
        }

        public string ProgramBuildNo
        {
            get
            {
                return ProductBuild;
            }
        }

        /// <summary>
        /// Settable. getProgramCommand and RunUpdateScript read the current value on each call, so
        /// a change affects later calls only.
        /// </summary>
        public string ProgramPath
        {
            get { return FProgramPath; }
            set { FProgramPath = value; }
        }

        /// <summary>
        /// Uses the Windows Forms executable path; RunUpdateScript later takes the directory part
        /// of it to locate script files.
        /// </summary>
        protected SmartUpdaterInfo()
        {
            ProgramPath = System.Windows.Forms.Application.ExecutablePath;
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards. The
        /// static database methods call this to get ProgramName and ProgramPath.
        /// </summary>
        public static SmartUpdaterInfo Instance()
        {
            if (FInstance == null) { FInstance = new SmartUpdaterInfo(); }

            return FInstance;
        }

        public string getProgramCommand()
        {
            // Builds the updater's argument string. For example:
            // "ProgramName=GalsaRoWebAPI;ProgramVersion=2024.3;ProgramBuild=0000;ProgramPath=<exe
            // path>;CoverYearVersion=9999".
            return string.Format("{0}={1};{2}={3};{4}={5};{6}={7};{8}={9}",
                ParamProgramName, ProgramName,
                ParamProgramVersion, ProgramVersion,
                ParamProgramBuildNo, ProgramBuildNo,
                ParamProgramPath, ProgramPath, ParamCoverYearVersion, "9999");
        }

        /// <summary>
        /// Kills every running process named SmartUpdater and waits for each one to exit, so the
        /// process list is clear before OpenSmartUpdater starts a new copy. Exceptions from Kill
        /// are not caught here.
        /// </summary>
        public static void KillSmartUpdater()
        {
            foreach (System.Diagnostics.Process aprocess in System.Diagnostics.Process.GetProcessesByName("SmartUpdater"))
            {
                aprocess.Kill();
                aprocess.WaitForExit();
            }
        }

        public static void OpenSmartUpdater()
        {
            // Runs first so a previously started updater is gone before the new one is launched
            // with fresh arguments.
            KillSmartUpdater();
            try
            {
                // Passes the semicolon-separated argument string. Any exception from Start, for
                // example when no file exists at SmartUpdaterPath, is shown and swallowed, so the
                // caller continues.
                System.Diagnostics.Process.Start(SmartUpdaterPath, SmartUpdaterInfo.Instance().getProgramCommand());
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "SmartUpdater.exe Not Found", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); ;
            }
        }

        /// <summary>
        /// Order matters: both tables are created before the default row goes into AcSystemWebAPI.
        /// Each step catches its own errors, so a failed step does not stop the next one.
        /// </summary>
        public static void InitSystemTablesAndData()
        {
            SmartUpdaterInfo.CreateSmartUpdaterTableToDB();
            SmartUpdaterInfo.CreateSmartUpdaterTableToDB_AcSystemWebAPI();
            SmartUpdaterInfo.InsertDefaultRecord_AcSystemWebAPI();
        }

        /// <summary>
        /// Creates AcSmartUpdaterWebAPI only when dbo.sysobjects has no user table of that name, so
        /// calling it on every start is harmless. Each row tracks one script: whether it ran (Y/N),
        /// how many attempts were made, whether the last attempt failed, and up to 4000 characters
        /// of error text.
        /// </summary>
        public static void CreateSmartUpdaterTableToDB()
        {
            #region Script.
            StringBuilder script = new StringBuilder();
            script.AppendLine("IF not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[AcSmartUpdaterWebAPI]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)");
            script.AppendLine("BEGIN");
            script.AppendLine("CREATE TABLE [dbo].[AcSmartUpdaterWebAPI](");
            script.AppendLine("[ProductName] [nvarchar](50) NOT NULL,");
            script.AppendLine("[ProductVersion] [nvarchar](20) NOT NULL,");
            script.AppendLine("[ProductBuild] [nvarchar](10) NOT NULL,");
            script.AppendLine("[ScriptSeq] [int] NOT NULL DEFAULT ((1)),");
            script.AppendLine("[ScriptFileName] [nvarchar](50) NOT NULL,");
            script.AppendLine("[IsScriptRun] [nvarchar](1) NOT NULL DEFAULT (N'N'),");
            script.AppendLine("[ScriptRunCount] [int] NOT NULL DEFAULT ((0)),");
            script.AppendLine("[IsScriptRunHasError] [nvarchar](1) NOT NULL DEFAULT (N'N'),");
            script.AppendLine("[ScriptRunDate] [datetime] NULL,");
            script.AppendLine("[ErrorLog] [nvarchar](4000) NULL,");
            // This key (ProductName, ProductVersion, ProductBuild, ScriptSeq) is what
            // RegisterScript's IF NOT EXISTS blocks check and what RunUpdateScript's UPDATE
            // statements target.
            script.AppendLine("CONSTRAINT [PK_AcSmartUpdaterWebAPI] PRIMARY KEY CLUSTERED");
            script.AppendLine("(");
            script.AppendLine("[ProductName] ASC,");
            script.AppendLine("[ProductVersion] ASC,");
            script.AppendLine("[ProductBuild] ASC,");
            script.AppendLine("[ScriptSeq] ASC");
            script.AppendLine(")");
            script.AppendLine(") ON [PRIMARY]");
            script.AppendLine("END");
            #endregion

            // Built from the "GalsaRo" entry in the application config; the connection is closed
            // in the finally block whether or not the command succeeds.
            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(script.ToString(), conn);
                // CommandTimeout is in seconds; most commands in this class use 600.
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Shown and swallowed, so InitSystemTablesAndData still goes on to the next step.
                System.Windows.Forms.MessageBox.Show(string.Format("{0}", ex.Message), "SmartUpdaterInfo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Creates AcSystemWebAPI, keyed by AcSystemID, under the same existence check. It holds
        /// the database's current version and build per program and is what VersionChecking and
        /// GetSystemCurrentVersionWithBuildNumber read.
        /// </summary>
        public static void CreateSmartUpdaterTableToDB_AcSystemWebAPI()
        {
            #region Script.
            StringBuilder script = new StringBuilder();
            script.AppendLine("IF not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[AcSystemWebAPI]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)");
            script.AppendLine("BEGIN");
            script.AppendLine("CREATE TABLE [dbo].[AcSystemWebAPI](");
            script.AppendLine("[AcSystemID] [nvarchar](40) NOT NULL,");
            script.AppendLine("[SystemVersion] [nvarchar](20) NOT NULL,");
            script.AppendLine("[SystemBuildNumber] [nvarchar](10) NOT NULL,");
            script.AppendLine("[EditDate] [datetime] NULL,");
            script.AppendLine("CONSTRAINT [PK_AcSystemWebAPI] PRIMARY KEY CLUSTERED");
            script.AppendLine("(");
            script.AppendLine("[AcSystemID] ASC");
            script.AppendLine(")");
            script.AppendLine(") ON [PRIMARY]");
            script.AppendLine("END");
            #endregion

            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(script.ToString(), conn);
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("{0}", ex.Message), "SmartUpdaterInfo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Inserts a starting row only when AcSystemWebAPI has no rows at all, whatever their
        /// AcSystemID. Running it again leaves existing data unchanged.
        /// </summary>
        public static void InsertDefaultRecord_AcSystemWebAPI()
        {
            #region Script.
            StringBuilder script = new StringBuilder();
            script.AppendLine("IF not exists (SELECT * FROM AcSystemWebAPI)");
            script.AppendLine("BEGIN");
            script.AppendLine("INSERT INTO AcSystemWebAPI(AcSystemID,SystemVersion,SystemBuildNumber,EditDate)");
            script.AppendLine("VALUES(@AcSystemID,@SystemVersion,@SystemBuildNumber,GETDATE())");
            script.AppendLine("END");
            #endregion

            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(script.ToString(), conn);
                cmd.Parameters.AddWithValue("AcSystemID", Instance().ProgramName);
                // The starting version is the fixed text "2020.1", not ProductVersion. For a new
                // database, VersionChecking then finds 2020.1 < 2024.3 and reports
                // DatabaseNotUpdate, and RunUpdateScript picks up registered scripts above "2020.1
                // Build 0000", such as "2020.2 Build 0000".
                cmd.Parameters.AddWithValue("SystemVersion", "2020.1");
                cmd.Parameters.AddWithValue("SystemBuildNumber", ProductBuild);
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("{0}", ex.Message), "SmartUpdaterInfo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Returns the database's version as "&lt;SystemVersion&gt; Build
        /// &lt;SystemBuildNumber&gt;", for example "2024.2 Build 0000", so it can be compared as
        /// text against the same shape built in SQL. With no row for this program, it falls back to
        /// this application's own version. If the query throws, the error is shown and an empty
        /// string is returned.
        /// </summary>
        private static string GetSystemCurrentVersionWithBuildNumber()
        {
            string aCurrentVersion = string.Empty;

            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("SELECT * FROM AcSystemWebAPI WHERE AcSystemID=@AcSystemID", conn);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("AcSystemID", Instance().ProgramName);

                DataTable ds = new DataTable();
                SqlDataAdapter adpt = new SqlDataAdapter(cmd);
                adpt.Fill(ds);

                if (ds.Rows.Count > 0)
                {
                    aCurrentVersion = string.Format("{0} Build {1}", ds.Rows[0]["SystemVersion"].ToString(), ds.Rows[0]["SystemBuildNumber"].ToString());
                }
                else
                {
                    aCurrentVersion = string.Format("{0} Build {1}", ProductVersion, ProductBuild);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("{0}", ex.Message), "SmartUpdaterInfo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                conn.Close();
            }
            return aCurrentVersion;
        }

        /// <summary>
        /// Rebuilds this program's list of upgrade scripts in AcSmartUpdaterWebAPI. All blocks run
        /// as one batch in one command, with the database's current version as the only parameter.
        /// </summary>
        public static void RegisterScript()
        {
            #region Script
            StringBuilder script = new StringBuilder();
            // First removes this program's rows that have neither run nor failed and are newer
            // than the database, compared as text. With current "2024.2 Build 0000", the row
            // "2024.3 Build 0000" is deleted and then re-inserted below, while "2024.1 Build 0000"
            // stays. Rows already run or marked failed are kept.
            script.AppendLine(string.Format("DELETE AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND IsScriptRun = 'N' AND IsScriptRunHasError = 'N' AND (ProductVersion + ' Build ' + ProductBuild) > @SystemCurrentVersionWithBuildNumber", Instance().ProgramName));
            script.AppendLine();
            // Each block inserts a script row only if its (program, version, build) key is absent,
            // with ScriptSeq 1, not run, zero attempts and no error. Existing rows, including
            // their run state, are never overwritten.
            script.AppendLine(string.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN", Instance().ProgramName, Instance().ProgramVersion, ProductBuild));
            script.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            script.AppendLine(string.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)", Instance().ProgramName, Instance().ProgramVersion, ProductBuild, UpdateScriptName));
            script.AppendLine("END");
            script.AppendLine();
            // ProgramBuildNo returns ProductBuild, so this key is the same as the block above.
            // After that block the row already exists, and no second row is added.
            script.AppendLine(string.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN", Instance().ProgramName, Instance().ProgramVersion, Instance().ProgramBuildNo));
            script.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            script.AppendLine(string.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)", Instance().ProgramName, Instance().ProgramVersion, Instance().ProgramBuildNo, UpgradeScriptName));
            script.AppendLine("END");
            script.AppendLine();
            // Older releases follow the same pattern with fixed version text and file names. A
            // further release needs one more block with its version and file name.
            script.AppendLine(string.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN", Instance().ProgramName, "2024.2", ProductBuild));
            script.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            script.AppendLine(string.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)", Instance().ProgramName, "2024.2", ProductBuild, "GalsaRoWebAPI_Upgrade_2024_2_Build0000.sql"));
            script.AppendLine("END");
            script.AppendLine();
            script.AppendLine(string.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN", Instance().ProgramName, "2024.1", ProductBuild));
            script.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            script.AppendLine(string.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)", Instance().ProgramName, "2024.1", ProductBuild, "GalsaRoWebAPI_Upgrade_2024_1_Build0000.sql"));
            script.AppendLine("END");
            script.AppendLine();
            script.AppendLine(string.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN", Instance().ProgramName, "2023.3", ProductBuild));
            script.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            script.AppendLine(string.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)", Instance().ProgramName, "2023.3", ProductBuild, "GalsaRoWebAPI_Upgrade_2023_3_Build0000.sql"));
            script.AppendLine("END");
            script.AppendLine();
            script.AppendLine(string.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN", Instance().ProgramName, "2023.1", ProductBuild));
            script.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            script.AppendLine(string.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)", Instance().ProgramName, "2023.1", ProductBuild, "GalsaRoWebAPI_Upgrade_2023_1_Build0000.sql"));
            script.AppendLine("END");
            script.AppendLine();
            script.AppendLine(string.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN", Instance().ProgramName, "2022.1", ProductBuild));
            script.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            script.AppendLine(string.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)", Instance().ProgramName, "2022.1", ProductBuild, "GalsaRoWebAPI_Upgrade_2022_1_Build0000.sql"));
            script.AppendLine("END");
            script.AppendLine();
            script.AppendLine(string.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN", Instance().ProgramName, "2021.2", ProductBuild));
            script.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            script.AppendLine(string.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)", Instance().ProgramName, "2021.2", ProductBuild, "GalsaRoWebAPI_Upgrade_2021_2_Build0000.sql"));
            script.AppendLine("END");
            script.AppendLine();
            script.AppendLine(string.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN", Instance().ProgramName, "2020.2", ProductBuild));
            script.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            script.AppendLine(string.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)", Instance().ProgramName, "2020.2", ProductBuild, "GalsaRoWebAPI_Upgrade_2020_2_Build0000.sql"));
            script.AppendLine("END");
            #endregion

            // Read through its own connection before the batch runs. It supplies
            // @SystemCurrentVersionWithBuildNumber to the DELETE at the top of the batch.
            string aCurrentVersion = SmartUpdaterInfo.GetSystemCurrentVersionWithBuildNumber();

            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(script.ToString(), conn);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("SystemCurrentVersionWithBuildNumber", aCurrentVersion ?? string.Empty);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("{0}", ex.Message), "SmartUpdaterInfo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Returns a two-item array. Item [0] is a VersionStatus name, and item [1] is the database
        /// version text (such as "2024.2 Build 0000") or "Unknown". If an exception is caught, both
        /// items stay null.
        /// </summary>
        private static string[] VersionChecking()
        {
            string[] aVersion = new string[2];
            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            try
            {
                conn.Open();

                // Checks that AcSystemWebAPI exists before querying it, so a database without the
                // table yields VersionNotFound instead of a query error.
                SqlCommand cmd = new SqlCommand("select 1 as rCount from sys.objects where name = 'AcSystemWebAPI' and type_desc = 'USER_TABLE'", conn);
                cmd.CommandTimeout = 600;
                DataTable ds = new DataTable();
                SqlDataAdapter adpt = new SqlDataAdapter(cmd);
                adpt.Fill(ds);

                if (ds.Rows.Count > 0)
                {

                    SqlCommand cmdControl = new SqlCommand("Select * From AcSystemWebAPI Where AcSystemID=@AcSystemID", conn);
                    cmdControl.Parameters.AddWithValue("AcSystemID", Instance().ProgramName);
                    DataTable ds2 = new DataTable();
                    SqlDataAdapter adpt2 = new SqlDataAdapter(cmdControl);
                    adpt2.Fill(ds2);

                    if (ds2.Rows.Count > 0)
                    {
                        // Both columns are converted to decimal for the comparison below, so
                        // "2024.2" becomes 2024.2 and "0000" becomes 0.
                        decimal DatabaseVersion = Convert.ToDecimal(ds2.Rows[0]["SystemVersion"]);
                        decimal DatabaseBuild = Convert.ToDecimal(ds2.Rows[0]["SystemBuildNumber"]);

                        // Refreshes the script list whenever a version row exists, before any
                        // status is decided. This happens on every check, including the recheck in
                        // VersionControl.
                        SmartUpdaterInfo.RegisterScript();

                        // DatabaseVersion "<" SmartUpdaterInfo.ProductVersion | DatabaseVersion "=" SmartUpdaterInfo.ProductVersion AND DatabaseBuild "<" SmartUpdaterInfo.ProductBuild
                        if ((DatabaseVersion < Convert.ToDecimal(SmartUpdaterInfo.ProductVersion)) || ((DatabaseVersion == Convert.ToDecimal(SmartUpdaterInfo.ProductVersion)) && (DatabaseBuild < Convert.ToDecimal(SmartUpdaterInfo.ProductBuild))))
                        {
                            // For example, database 2024.2 against application 2024.3, or the same
                            // version with a lower build.
                            aVersion[0] = SmartUpdaterInfo.VersionStatus.DatabaseNotUpdate.ToString();
                        }
                        // DatabaseVersion "=" SmartUpdaterInfo.ProductVersion AND DatabaseBuild "=" SmartUpdaterInfo.ProductBuild
                        else if ((DatabaseVersion == Convert.ToDecimal(SmartUpdaterInfo.ProductVersion)) && (DatabaseBuild == Convert.ToDecimal(SmartUpdaterInfo.ProductBuild)))
                        {
                            aVersion[0] = SmartUpdaterInfo.VersionStatus.DatabaseAndApplicationMatch.ToString();
                        }
                        else
                        {
                            // Reached when the database is ahead, for example database 2025.1
                            // against application 2024.3, or the same version with a higher build.
                            aVersion[0] = SmartUpdaterInfo.VersionStatus.ApplicationNotUpdate.ToString();
                        }
                        // Built from the original strings, not the decimals, so "0000" keeps its
                        // four digits in the messages.
                        aVersion[1] = string.Format("{0} Build {1}", ds2.Rows[0]["SystemVersion"].ToString(), ds2.Rows[0]["SystemBuildNumber"].ToString());
                    }
                    else
                    {
                        // The table exists but has no row for this program's AcSystemID.
                        aVersion[0] = SmartUpdaterInfo.VersionStatus.VersionNotFound.ToString();
                        aVersion[1] = "Unknown";
                    }
                }
                else
                {
                    // The AcSystemWebAPI table does not exist.
                    aVersion[0] = SmartUpdaterInfo.VersionStatus.VersionNotFound.ToString();
                    aVersion[1] = "Unknown";
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("{0}", ex.Message), "SmartUpdaterInfo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                conn.Close();
            }
            return aVersion;
        }

        /// <summary>
        /// Startup gate. It decides from VersionChecking whether to upgrade the database, launch
        /// the external updater or stop. It then requires a matching version and clean script rows
        /// for this version. Refusals show a message, then call Application.Restart (or
        /// Application.Exit after launching the updater) before returning.
        /// </summary>
        public static void VersionControl()
        {
            try
            {
                // If VersionChecking caught an error, both items are null and no branch below
                // matches. The recheck's message then calls ToString on a null item and throws,
                // ending in the outer catch, which shows the error and restarts.
                string[] aVersion = VersionChecking();

                StringBuilder aDetail = new StringBuilder();
                if (aVersion[0] == SmartUpdaterInfo.VersionStatus.DatabaseNotUpdate.ToString())
                {
                    aDetail.AppendFormat("The login database is not updated.{0}{0}", Environment.NewLine);
                    aDetail.AppendFormat("Database version: {0}{1}", aVersion[1], Environment.NewLine);
                    aDetail.AppendFormat("Application version: {0} Build {1}{2}{2}", ProductVersion, ProductBuild, Environment.NewLine);
                    aDetail.AppendFormat("Do you want to perform database upgrade now?{0}{0}{0}", Environment.NewLine);
                    aDetail.AppendLine("*WARNING*");
                    aDetail.AppendLine("Please make sure all related product is compatible with the new database version, other product might encounter error if the database version is not compatible, user is also recommended to back up their database before performing database upgrade if user is unsure about the product compatibility.");

                    // The default button is No (Button2), so pressing Enter declines the upgrade.
                    if (System.Windows.Forms.MessageBox.Show(aDetail.ToString(), "Database Not Updated", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // After the scripts run, control falls through to the recheck below rather
                        // than returning.
                        RunUpdateScript();
                    }
                    else
                    {
                        aDetail.Clear();
                        aDetail.AppendFormat("Unable to login to database that is not match with the application version.{0}{0}", Environment.NewLine);
                        aDetail.AppendFormat("Database version: {0}{1}", aVersion[1].ToString(), Environment.NewLine);
                        aDetail.AppendFormat("Application version: {0} Build {1}{2}{2}", ProductVersion, ProductBuild, Environment.NewLine);
                        aDetail.AppendLine("Please perform database upgrade.");

                        System.Windows.Forms.MessageBox.Show(aDetail.ToString(), "Database Not Updated", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        // The return keeps the rest of this method from running after the restart
                        // is requested.
                        System.Windows.Forms.Application.Restart();
                        return;
                    }
                }
                else if (aVersion[0] == SmartUpdaterInfo.VersionStatus.ApplicationNotUpdate.ToString())
                {
                    aDetail.Clear();
                    aDetail.AppendFormat("The application is not updated.{0}{0}", Environment.NewLine);
                    aDetail.AppendFormat("Database version: {0}{1}", aVersion[1].ToString(), Environment.NewLine);
                    aDetail.AppendFormat("Application version: {0} Build {1}{2}{2}", ProductVersion, ProductBuild, Environment.NewLine);
                    aDetail.AppendLine("Do you want to perform system upgrade now?");

                    if (System.Windows.Forms.MessageBox.Show(aDetail.ToString(), "Application Not Updated", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Launches the external updater (which first kills any running copy), then
                        // exits this application.
                        SmartUpdaterInfo.OpenSmartUpdater();
                        System.Windows.Forms.Application.Exit();
                        return;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Unable to login to database that is not match with the application version." + Environment.NewLine + Environment.NewLine + "Database version: " + aVersion[1].ToString() + Environment.NewLine + "Application version: " + SmartUpdaterInfo.ProductVersion + " Build" + SmartUpdaterInfo.ProductBuild + Environment.NewLine + Environment.NewLine + "Please perform system upgrade.", "Application Not Updated", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        System.Windows.Forms.Application.Restart();
                        return;
                    }
                }
                else if (aVersion[0] == SmartUpdaterInfo.VersionStatus.VersionNotFound.ToString())
                {
                    // Same prompt as the DatabaseNotUpdate case, but with "Unknown" as the
                    // database version.
                    if (System.Windows.Forms.MessageBox.Show("The login database is not updated." + Environment.NewLine + Environment.NewLine + "Database version: " + aVersion[1].ToString() + Environment.NewLine + "Application version: " + SmartUpdaterInfo.ProductVersion + " Build" + SmartUpdaterInfo.ProductBuild + Environment.NewLine + Environment.NewLine + "Do you want to perform database upgrade now?" + Environment.NewLine + Environment.NewLine + Environment.NewLine + "*WARNING*" + Environment.NewLine + "Please make sure all related product is compatible with the new database version, other product might encounter error if the database version is not compatible, user is also recommended to back up their database before performing database upgrade if user is unsure about the product compatibility.", "Database Not Updated", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // RegisterScript is called here because VersionChecking registers scripts
                        // only when a version row exists. With no row, the current version falls
                        // back to this application's version, so only newer scripts are selected.
                        // If AcSystemWebAPI itself is missing, that lookup returns an empty
                        // string, and every row compares greater than it.
                        SmartUpdaterInfo.RegisterScript();
                        RunUpdateScript();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Unable to login to database that is not match with the application version." + Environment.NewLine + Environment.NewLine + "Database version: " + aVersion[1].ToString() + Environment.NewLine + "Application version: " + SmartUpdaterInfo.ProductVersion + " Build" + SmartUpdaterInfo.ProductBuild + Environment.NewLine + Environment.NewLine + "Please perform database upgrade.", "Database Not Updated", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        System.Windows.Forms.Application.Restart();
                        return;
                    }
                }

                // Rechecks after any upgrade. A database that still does not report
                // DatabaseAndApplicationMatch stops the program here.
                aVersion = VersionChecking();

                if (aVersion[0] != SmartUpdaterInfo.VersionStatus.DatabaseAndApplicationMatch.ToString())
                {
                    System.Windows.Forms.MessageBox.Show("Unable to login to database that is not match with the application version." + Environment.NewLine + Environment.NewLine + "Database version: " + aVersion[1].ToString() + Environment.NewLine + "Application version: " + SmartUpdaterInfo.ProductVersion + " Build" + SmartUpdaterInfo.ProductBuild + Environment.NewLine + Environment.NewLine + "Please contact your system admin.", "Database and Application Not Compatible", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    System.Windows.Forms.Application.Restart();
                    return;
                }
                else
                {
                    SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
                    try
                    {
                        conn.Open();

                        // Reads this exact version's script rows whose build is '0000' or this
                        // application's build. With ProductBuild "0000", both conditions select
                        // the same rows.
                        SqlCommand cmd2 = new SqlCommand("Select ProductVersion,ProductBuild,ScriptFileName,IsScriptRun,IsScriptRunHasError From AcSmartUpdaterWebAPI Where ProductName = @ProductName And ProductVersion=@ProductVersion And ((ProductBuild = '0000') Or (ProductBuild = @ProductBuild) )", conn);
                        cmd2.CommandTimeout = 600;
                        cmd2.Parameters.AddWithValue("ProductVersion", ProductVersion);
                        cmd2.Parameters.AddWithValue("ProductBuild", ProductBuild);
                        cmd2.Parameters.AddWithValue("ProductName", Instance().ProgramName);
                        SqlDataAdapter adpt2 = new SqlDataAdapter(cmd2);
                        DataTable ds2 = new DataTable();
                        adpt2.Fill(ds2);

                        StringBuilder aError = new StringBuilder();
                        foreach (DataRow dr2 in ds2.Rows)
                        {
                            // Rows for this build get the "upgrade script" wording. The else
                            // branch can only see '0000' rows, and only when ProductBuild is not
                            // "0000".
                            if (dr2["ProductBuild"].ToString() == ProductBuild)
                            {
                                // A row not yet run is reported as not run even if an earlier
                                // attempt failed; only rows marked run are checked for the error
                                // flag.
                                if (dr2["IsScriptRun"].ToString() == "N")
                                {
                                    aError.AppendLine("The upgrade script \"" + dr2["ScriptFileName"].ToString() + "\" is not run. Please make sure the upgrade script has run completely.");
                                }
                                else
                                {
                                    if (dr2["IsScriptRunHasError"].ToString() == "Y")
                                    {
                                        // Looked up as "ScriptfileName"; DataRow column lookup
                                        // falls back to a case-insensitive match, so this reads
                                        // ScriptFileName.
                                        aError.AppendLine(dr2["ScriptfileName"].ToString() + " consist of error. Please contact vendor.");
                                    }
                                }
                            }
                            else
                            {
                                if (dr2["IsScriptRun"].ToString() == "N")
                                {
                                    aError.AppendLine("The update script \"" + dr2["ScriptFileName"].ToString() + "\" is not run. Please make sure the update script has run completely.");
                                }
                                else
                                {
                                    if (dr2["IsScriptRunHasError"].ToString() == "Y")
                                    {
                                        aError.AppendLine(dr2["ScriptfileName"].ToString() + " consist of error. Please contact vendor.");
                                    }
                                }
                            }
                        }

                        // Any collected message shows one combined error box and restarts. An
                        // empty builder lets the method end normally.
                        if (aError.Length > 0)
                        {
                            System.Windows.Forms.MessageBox.Show(aError.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            System.Windows.Forms.Application.Restart();
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(string.Format("{0}", ex.Message), "SmartUpdaterInfo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions not handled inside VersionChecking or the row check, shows
                // them with a compatibility note, and restarts.
                System.Windows.Forms.MessageBox.Show(string.Format("Error checking compatible version.{0}{0}{1}", Environment.NewLine, ex.Message) + Environment.NewLine + "Please make sure all related product is compatible.", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                System.Windows.Forms.Application.Restart();
            }
        }

        /// <summary>
        /// Runs pending upgrade script files in version order over one connection, stopping at the
        /// first script that fails. Each attempted script's row is marked as run or failed; a
        /// missing file leaves its row untouched.
        /// </summary>
        public static void RunUpdateScript()
        {
            #region Script.
            StringBuilder script = new StringBuilder();
            script.AppendLine("SELECT ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName ");
            script.AppendLine("FROM AcSmartUpdaterWebAPI ");
            // Selects rows not yet run with at most 3 earlier attempts, so a failing script is
            // tried up to four times (counts 0 to 3). Failed rows are retried because
            // IsScriptRunHasError is not filtered here.
            script.AppendLine("WHERE IsScriptRun='N' AND ScriptRunCount<=3 AND ProductName=@ProductName ");
            // Uses the same text comparison as RegisterScript: with the database at "2023.3 Build
            // 0000", rows from "2024.1 Build 0000" up are chosen. Ordering on the text columns
            // runs "2024.1" before "2024.2".
            script.AppendLine("AND (ProductVersion + ' Build ' + ProductBuild) > @SystemCurrentVersionWithBuildNumber ");
            script.AppendLine("ORDER BY ProductVersion, ProductBuild, ScriptSeq");

            StringBuilder script2 = new StringBuilder();
            // Finds the newest script that ran cleanly, as "<version> Build <build>". In the loop,
            // rows at or below it are skipped even if still marked not run.
            script2.AppendLine("SELECT TOP 1 ProductVersion+' Build '+ ProductBuild As rRecord ");
            script2.AppendLine("FROM AcSmartUpdaterWebAPI ");
            script2.AppendLine("WHERE IsScriptRun='Y' AND IsScriptRunHasError='N' AND ProductName=@ProductName ");
            script2.AppendLine("ORDER BY ProductVersion DESC, ProductBuild DESC");
            #endregion

            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ToString());
            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(script.ToString(), conn);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("ProductName", Instance().ProgramName);
                // Fetched through a separate connection before this query runs.
                cmd.Parameters.AddWithValue("SystemCurrentVersionWithBuildNumber", GetSystemCurrentVersionWithBuildNumber());
                DataTable ds = new DataTable();
                SqlDataAdapter adpt = new SqlDataAdapter(cmd);
                adpt.Fill(ds);

                SqlCommand cmd2 = new SqlCommand(script2.ToString(), conn);
                cmd2.CommandTimeout = 600;
                cmd2.Parameters.AddWithValue("ProductName", Instance().ProgramName);
                DataTable ds2 = new DataTable();
                SqlDataAdapter adpt2 = new SqlDataAdapter(cmd2);
                adpt2.Fill(ds2);

                // One progress window is reused for every script. Each file resets the label and
                // bar and shows the window again, and it is closed after the loop.
                dwa00010UpdateProgress FMsg = new dwa00010UpdateProgress();

                foreach (DataRow dr in ds.Rows)
                {
                    // Runs a row when nothing has run cleanly yet, or when its version text sorts
                    // after the last clean one (ordinal, ignoring case). For example, "2024.2
                    // Build 0000" is greater than "2024.1 Build 0000", so it runs.
                    if ((ds2.Rows.Count == 0) || (string.Compare(string.Format("{0} Build {1}", dr["ProductVersion"].ToString(), dr["ProductBuild"].ToString()), ds2.Rows[0]["rRecord"].ToString(), StringComparison.OrdinalIgnoreCase) > 0))
                    {
                        // Script files are looked up in the directory of ProgramPath. A missing
                        // file is skipped without updating its row or attempt count.
                        string aFileName = System.IO.Path.GetDirectoryName(SmartUpdaterInfo.Instance().ProgramPath) + @"\" + dr["ScriptFileName"].ToString();
                        if (System.IO.File.Exists(aFileName))
                        {
                            // Splits the file into batches at lines that hold only GO (any case,
                            // optional spaces or tabs, optional carriage return). GO is a batch
                            // separator for SQL tools, not T-SQL, so it cannot be sent inside a
                            // command.
                            Regex splitter = new Regex(@"^[ \t]*GO[ \t]*\r?$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                            string[] commands = splitter.Split(System.IO.File.ReadAllText(aFileName));

                            string aErrorMessage = string.Empty;
                            // aPNo numbers the batches from 1 for the label. aTotalNos also counts
                            // empty pieces, which are skipped but still advance the bar.
                            int aPNo = 1; int aTotalNos = commands.Length;
                            FMsg.lblProgress.Text = "-";
                            FMsg.pbarMaster.Maximum = aTotalNos;
                            FMsg.pbarMaster.Value = 0;
                            FMsg.pbarMaster.Step = 1;
                            FMsg.Show();
                            foreach (string command in commands)
                            {
                                FMsg.lblProgress.Text = string.Format("Please wait while system perform upgrading of database...[{0}/{1}]", aPNo.ToString(), aTotalNos.ToString());
                                FMsg.pbarMaster.PerformStep();
                                // Processes pending window messages so the progress window
                                // repaints between batches, because the batches run on the UI
                                // thread.
                                System.Windows.Forms.Application.DoEvents();

                                if (command.ToString() != string.Empty)
                                {
                                    try
                                    {
                                        SqlCommand cmdScript = new SqlCommand(command, conn);
                                        cmdScript.CommandType = CommandType.Text;
                                        cmdScript.CommandTimeout = 600;
                                        // Each batch runs on the shared connection without a
                                        // transaction. The first failing batch records its message
                                        // and stops this file, and batches already run stay
                                        // applied.
                                        cmdScript.ExecNonQuery();
                                    }
                                    catch (Exception ex)
                                    {
                                        aErrorMessage = ex.Message;
                                        break;
                                    }
                                }
                                aPNo += 1;
                            }

                            // On success, the row is marked run, its error flag and log are
                            // cleared, and one attempt is added.
                            if (aErrorMessage == string.Empty)
                            {
                                SqlCommand cmd1 = new SqlCommand("UPDATE AcSmartUpdaterWebAPI SET IsScriptRun=@IsScriptRun,ScriptRunCount=ScriptRunCount+1,IsScriptRunHasError=@IsScriptRunHasError,ScriptRunDate=GetDate(),ErrorLog='' WHERE ProductName=@ProductName AND ProductVersion = @ProductVersion AND ProductBuild=@ProductBuild AND ScriptSeq=@ScriptSeq", conn);
                                cmd1.Parameters.AddWithValue("IsScriptRun", "Y");
                                cmd1.Parameters.AddWithValue("IsScriptRunHasError", "N");
                                cmd1.Parameters.AddWithValue("ProductName", dr["ProductName"].ToString());
                                cmd1.Parameters.AddWithValue("ProductVersion", dr["ProductVersion"].ToString());
                                cmd1.Parameters.AddWithValue("ProductBuild", dr["ProductBuild"].ToString());
                                cmd1.Parameters.AddWithValue("ScriptSeq", dr["ScriptSeq"].ToString());
                                cmd1.ExecNonQuery();
                            }
                            else
                            {
                                // On failure, IsScriptRun stays N so a later call can retry. One
                                // attempt is added, and the message is cut to fit the
                                // 4000-character ErrorLog column.
                                SqlCommand cmd1 = new SqlCommand("UPDATE AcSmartUpdaterWebAPI SET ScriptRunCount=ScriptRunCount+1,IsScriptRunHasError=@IsScriptRunHasError,ErrorLog=@ErrorLog,ScriptRunDate=GetDate() WHERE ProductName=@ProductName AND ProductVersion = @ProductVersion AND ProductBuild=@ProductBuild AND ScriptSeq=@ScriptSeq", conn);
                                cmd1.Parameters.AddWithValue("IsScriptRunHasError", "Y");
                                if (aErrorMessage.Length > 4000)
                                {
                                    aErrorMessage = aErrorMessage.Substring(0, 4000);
                                }
                                cmd1.Parameters.AddWithValue("ErrorLog", aErrorMessage);

                                cmd1.Parameters.AddWithValue("ProductName", dr["ProductName"].ToString());
                                cmd1.Parameters.AddWithValue("ProductVersion", dr["ProductVersion"].ToString());
                                cmd1.Parameters.AddWithValue("ProductBuild", dr["ProductBuild"].ToString());
                                cmd1.Parameters.AddWithValue("ScriptSeq", dr["ScriptSeq"].ToString());
                                cmd1.ExecNonQuery();
                                // Stops processing later rows, so no newer script runs on top of a
                                // failed one.
                                break;
                            }
                        }
                    }
                }
                FMsg.Close();
            }
            catch (Exception ex)
            {
                // Exceptions outside a batch, such as a file read or a row update failure, end the
                // run here and are shown in a message box.
                System.Windows.Forms.MessageBox.Show(string.Format("{0}", ex.Message), "SmartUpdaterInfo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
