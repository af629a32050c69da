using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using ServiceStack.OrmLite;
using System.Text.RegularExpressions;

namespace SelreVik
{
    public class SmartUpdaterInfo
    {
        public enum VersionStatus
        {
            DatabaseNotUpdate=1,ApplicationNotUpdate=2, DatabaseAndApplicationMatch=3,VersionNotFound=4
        }
        static SmartUpdaterInfo FInstance;
        string FProgramPath;

        public const string ParamProgramName = "ProgramName";
        public const string ParamProgramVersion = "ProgramVersion";
        public const string ParamProgramBuildNo = "ProgramBuild";
        public const string ParamProgramPath = "ProgramPath";
        public const string ParamCoverYearVersion = "CoverYearVersion";
        public const string SmartUpdaterPath = @"C:\EldeNix\SmartUpdater\SmartUpdater.exe";
        public const string DEBUG_SmartUpdaterPath = @"E:\Working Directory\SmartUpdater\SmartUpdater\bin\Debug\SmartUpdater.exe";
        public const string ProductName = "GalsaRo Web API";
        public const string ProductVersion = "2026.2";
        public const string ProductBuild = "0001";

        public const string GalsaRoCompatibleVersion = "2026.2";
        public const string UpdateScriptName = "GalsaRoWebAPI_Upgrade_2026_2_Build0001.sql";
        public const string UpgradeScriptName = "GalsaRoWebAPI_Upgrade_2026_2_Build0000.sql";
        const string SCRIPT_ROW_COLUMNS = "ProductVersion, ProductBuild, ScriptFileName, IsScriptRun, IsScriptRunHasError, ScriptRunCount, ScriptRunDate, ErrorLog";

        // Dialog owner: an owned dialog closes with its owner, so no dialog appears after the window behind it.
        static System.Windows.Forms.IWin32Window GetDialogOwner()
        {
            var form = System.Windows.Forms.Application.OpenForms.OfType<dwa00000>()
                .FirstOrDefault(f => !f.IsDisposed);
            if (form != null) form.PrepareForOwnedDialog();
            return form;
        }

        public string ProgramName
        {
            get { return "GalsaRoWebAPI"; }
        }

        public string ProgramVersion
        {
            get { return ProductVersion; }
        }

        public string ProgramBuildNo
        {
            get { return ProductBuild; }
        }
        public string ProgramPath
        {
            get { return FProgramPath; }
            set { FProgramPath = value; }
        }

        protected SmartUpdaterInfo()
        {
            ProgramPath = Application.ExecutablePath;
        }

        public static SmartUpdaterInfo Instance()
        {
            if (FInstance == null)
                FInstance = new SmartUpdaterInfo();

            return FInstance;
        }

        public string getProgramCommand()
        {
            return string.Format("{0}={1};{2}={3};{4}={5};{6}={7};{8}={9}",
                                 ParamProgramName, ProgramName,
                                 ParamProgramVersion, ProgramVersion,
                                 ParamProgramBuildNo, ProgramBuildNo,
                                 ParamProgramPath, ProgramPath,
                                 ParamCoverYearVersion, "9999"
                                 );
        }


        public static void KillSmartUpdater()
        {
            var processes = Process.GetProcessesByName("SmartUpdater");
            foreach (var process in processes)
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        public static void OpenSmartUpdater()
        {
            KillSmartUpdater();

            try
            {
#if DEBUG
                Process.Start(DEBUG_SmartUpdaterPath, Instance().getProgramCommand());
#else
                Process.Start(SmartUpdaterPath, Instance().getProgramCommand());
#endif
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetDialogOwner(), ex.Message, "SmartUpdater.exe Not Found", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public static void InitSystemTablesAndData()
        {
            CreateSmartUpdaterTableToDB();
            CreateSmartUpdaterTableToDB_AcSystemWebAPI();
            InsertDefaultRecord_AcSystemWebAPI();
        }

        public static void CreateSmartUpdaterTableToDB()
        {
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.AppendLine("IF not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[AcSmartUpdaterWebAPI]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)");
            sbSQL.AppendLine("BEGIN");
            sbSQL.AppendLine("CREATE TABLE [dbo].[AcSmartUpdaterWebAPI](");
            sbSQL.AppendLine("[ProductName] [nvarchar](50) NOT NULL,");
            sbSQL.AppendLine("[ProductVersion] [nvarchar](20) NOT NULL,");
            sbSQL.AppendLine("[ProductBuild] [nvarchar](10) NOT NULL,");
            sbSQL.AppendLine("[ScriptSeq] [int] NOT NULL DEFAULT ((1)),");
            sbSQL.AppendLine("[ScriptFileName] [nvarchar](50) NOT NULL,");
            sbSQL.AppendLine("[IsScriptRun] [nvarchar](1) NOT NULL DEFAULT (N'N'),");
            sbSQL.AppendLine("[ScriptRunCount] [int] NOT NULL DEFAULT ((0)),");
            sbSQL.AppendLine("[IsScriptRunHasError] [nvarchar](1) NOT NULL DEFAULT (N'N'),");
            sbSQL.AppendLine("[ScriptRunDate] [datetime] NULL,");
            sbSQL.AppendLine("[ErrorLog] [nvarchar](4000) NULL,");
            sbSQL.AppendLine("CONSTRAINT [PK_AcSmartUpdaterWebAPI] PRIMARY KEY CLUSTERED");
            sbSQL.AppendLine("(");
            sbSQL.AppendLine("[ProductName] ASC,");
            sbSQL.AppendLine("[ProductVersion] ASC,");
            sbSQL.AppendLine("[ProductBuild] ASC,");
            sbSQL.AppendLine("[ScriptSeq] ASC");
            sbSQL.AppendLine(")");
            sbSQL.AppendLine(") ON [PRIMARY]");
            sbSQL.AppendLine("END");

            String cnStr = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection cn = new SqlConnection(cnStr);

            try
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand(sbSQL.ToString(), cn);
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetDialogOwner(), String.Format("{0}", ex.Message), "SmartUpdaterInfo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                cn.Close();
            }
        }

        public static void CreateSmartUpdaterTableToDB_AcSystemWebAPI()
        {
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.AppendLine("IF not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[AcSystemWebAPI]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)");
            sbSQL.AppendLine("BEGIN");
            sbSQL.AppendLine("CREATE TABLE [dbo].[AcSystemWebAPI](");
            sbSQL.AppendLine("[AcSystemID] [nvarchar](40) NOT NULL,");
            sbSQL.AppendLine("[SystemVersion] [nvarchar](20) NOT NULL,");
            sbSQL.AppendLine("[SystemBuildNumber] [nvarchar](10) NOT NULL,");
            sbSQL.AppendLine("[EditDate] [datetime] NULL,");
            sbSQL.AppendLine("CONSTRAINT [PK_AcSystemWebAPI] PRIMARY KEY CLUSTERED");
            sbSQL.AppendLine("(");
            sbSQL.AppendLine("[AcSystemID] ASC");
            sbSQL.AppendLine(")");
            sbSQL.AppendLine(") ON [PRIMARY]");
            sbSQL.AppendLine("END");

            String cnStr = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection cn = new SqlConnection(cnStr);

            try
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand(sbSQL.ToString(), cn);
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetDialogOwner(), String.Format("{0}", ex.Message), "SmartUpdaterInfo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                cn.Close();
            }
        }

        public static void InsertDefaultRecord_AcSystemWebAPI()
        {
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.AppendLine("IF not exists (SELECT * FROM AcSystemWebAPI)");
            sbSQL.AppendLine("BEGIN");
            sbSQL.AppendLine("INSERT INTO AcSystemWebAPI(AcSystemID,SystemVersion,SystemBuildNumber,EditDate)");
            sbSQL.AppendLine("VALUES(@AcSystemID,@SystemVersion,@SystemBuildNumber,GETDATE())");
            sbSQL.AppendLine("END");

            String cnStr = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection cn = new SqlConnection(cnStr);

            try
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand(sbSQL.ToString(), cn);
                cmd.Parameters.AddWithValue("AcSystemID", SmartUpdaterInfo.Instance().ProgramName);
                cmd.Parameters.AddWithValue("SystemVersion", "2020.1");
                cmd.Parameters.AddWithValue("SystemBuildNumber", "0000");
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                MessageBox.Show(GetDialogOwner(), String.Format("{0}", ex.Message), "SmartUpdaterInfo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                cn.Close();
            }
        }

        private static string GetSystemCurrentVersionWithBuildNumber()
        {
            String rString = String.Empty;
            String cnStr = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection cn = new SqlConnection(cnStr);

            try
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("SELECT * FROM AcSystemWebAPI WHERE AcSystemID=@AcSystemID", cn);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("AcSystemID", SmartUpdaterInfo.Instance().ProgramName);
                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    rString = String.Format("{0} Build {1}", dt.Rows[0]["SystemVersion"].ToString(), dt.Rows[0]["SystemBuildNumber"].ToString());
                }
                else
                    rString = String.Format("{0} Build {1}", ProductVersion, ProductBuild);


            }
            catch (Exception ex)
            {
                MessageBox.Show(GetDialogOwner(), String.Format("{0}", ex.Message), "SmartUpdaterInfo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                cn.Close();
            }

            return rString;
        }

        public static void RegisterScript()
        {
            string currentVersionWithBuildNumber = GetSystemCurrentVersionWithBuildNumber();
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.AppendLine("DELETE AcSmartUpdaterWebAPI WHERE ProductName = @ProductName AND IsScriptRun = 'N' AND IsScriptRunHasError = 'N' AND (ProductVersion + ' Build ' + ProductBuild) > @SystemCurrentVersionWithBuildNumber");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, Instance().ProgramVersion, "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, Instance().ProgramVersion, "0000", UpgradeScriptName));
            sbSQL.AppendLine("END");

            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, Instance().ProgramVersion, Instance().ProgramBuildNo));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, Instance().ProgramVersion, Instance().ProgramBuildNo, UpdateScriptName));
            sbSQL.AppendLine("END");

            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2026.1", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2026.1", "0000", @"GalsaRoWebAPI_Upgrade_2026_1_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();

            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2025.4", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2025.4", "0000", @"GalsaRoWebAPI_Upgrade_2025_4_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2025.3", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2025.3", "0000", @"GalsaRoWebAPI_Upgrade_2025_3_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2025.2", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2025.2", "0000", @"GalsaRoWebAPI_Upgrade_2025_2_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2025.1", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2025.1", "0000", @"GalsaRoWebAPI_Upgrade_2025_1_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2024.4", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2024.4", "0000", @"GalsaRoWebAPI_Upgrade_2024_4_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2024.3", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2024.3", "0000", @"GalsaRoWebAPI_Upgrade_2024_3_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2024.2", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2024.2", "0000", @"GalsaRoWebAPI_Upgrade_2024_2_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2024.1", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2024.1", "0000", @"GalsaRoWebAPI_Upgrade_2024_1_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2023.3", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2023.3", "0000", @"GalsaRoWebAPI_Upgrade_2023_3_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2023.1", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2023.1", "0000", @"GalsaRoWebAPI_Upgrade_2023_1_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2022.1", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2022.1", "0000", @"GalsaRoWebAPI_Upgrade_2022_1_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2021.2", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2021.2", "0000", @"GalsaRoWebAPI_Upgrade_2021_2_Build0000.sql"));
            sbSQL.AppendLine("END");
            sbSQL.AppendLine();
            sbSQL.AppendLine(String.Format("IF NOT EXISTS (SELECT 1 FROM AcSmartUpdaterWebAPI WHERE ProductName = N'{0}' AND ProductVersion = N'{1}' AND ProductBuild = N'{2}') BEGIN",
                Instance().ProgramName, "2020.2", "0000"));
            sbSQL.AppendLine("INSERT INTO AcSmartUpdaterWebAPI (ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName, IsScriptRun, ScriptRunCount, IsScriptRunHasError, ScriptRunDate, ErrorLog)");
            sbSQL.AppendLine(String.Format("VALUES (N'{0}', N'{1}', N'{2}', 1, N'{3}', N'N',0, N'N', NULL, NULL)",
                Instance().ProgramName, "2020.2", "0000", @"GalsaRoWebAPI_Upgrade_2020_2_Build0000.sql"));
            sbSQL.AppendLine("END");

            /// Execute
            String cnStr = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection cn = new SqlConnection(cnStr);

            try
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand(sbSQL.ToString(), cn);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("ProductName", Instance().ProgramName);
                cmd.Parameters.AddWithValue("SystemCurrentVersionWithBuildNumber", currentVersionWithBuildNumber);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetDialogOwner(), String.Format("{0}", ex.Message), "SmartUpdaterInfo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                cn.Close();
            }
        }

        static string[] VersionChecking()
        {
            String[] rString = new String[2];

            /// check for the availability of AcSystemWebAPI table
            String cnStr = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection cn = new SqlConnection(cnStr);

            try
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("select 1 as rCount from sys.objects where name = 'AcSystemWebAPI' and type_desc = 'USER_TABLE'", cn);
                cmd.CommandTimeout = 600;
                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    cmd = new SqlCommand("Select * From AcSystemWebAPI Where AcSystemID=@AcSystemID", cn);
                    cmd.Parameters.AddWithValue("AcSystemID", SmartUpdaterInfo.Instance().ProgramName);
                    DataTable dt2 = new DataTable();
                    SqlDataAdapter da2 = new SqlDataAdapter(cmd);
                    da2.Fill(dt2);
                    if (dt2.Rows.Count > 0)
                    {
                        decimal xVersion = Convert.ToDecimal(dt2.Rows[0]["SystemVersion"]);
                        decimal xBuildNo = Convert.ToDecimal(dt2.Rows[0]["SystemBuildNumber"]);

                        RegisterScript();

                        if (xVersion < Convert.ToDecimal(SmartUpdaterInfo.ProductVersion) | (xVersion == Convert.ToDecimal(SmartUpdaterInfo.ProductVersion) & xBuildNo < Convert.ToDecimal(SmartUpdaterInfo.ProductBuild)))
                            rString[0] = SmartUpdaterInfo.VersionStatus.DatabaseNotUpdate.ToString();
                        else if (xVersion == Convert.ToDecimal(SmartUpdaterInfo.ProductVersion) & xBuildNo == Convert.ToDecimal(SmartUpdaterInfo.ProductBuild))
                            rString[0] = SmartUpdaterInfo.VersionStatus.DatabaseAndApplicationMatch.ToString();
                        else if (xVersion == Convert.ToDecimal(SmartUpdaterInfo.ProductVersion) & xBuildNo == Convert.ToDecimal(SmartUpdaterInfo.ProductBuild))
                            rString[0] = SmartUpdaterInfo.VersionStatus.DatabaseAndApplicationMatch.ToString();
                        else
                        {
                            rString[0] = SmartUpdaterInfo.VersionStatus.ApplicationNotUpdate.ToString();
                        }

                        rString[1] = String.Format("{0} Build {1}", dt2.Rows[0]["SystemVersion"].ToString(), dt2.Rows[0]["SystemBuildNumber"].ToString());
                    }
                    else
                    {
                        rString[0] = SmartUpdaterInfo.VersionStatus.VersionNotFound.ToString();
                        rString[1] = "Unknown";
                    }
                }
                else
                {
                    rString[0] = SmartUpdaterInfo.VersionStatus.VersionNotFound.ToString();
                    rString[1] = "Unknown";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetDialogOwner(), String.Format("{0}", ex.Message), "SmartUpdaterInfo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                cn.Close();
            }

            return rString;
        }

        public static void VersionControl()
        {
            string applicationVersion = String.Format("{0} Build {1}", ProductVersion, ProductBuild);
            try
            {
                String[] rString = VersionChecking();
                string databaseVersionInfo = DescribeVersions(rString[1], applicationVersion);

                if (rString[0] == VersionStatus.DatabaseNotUpdate.ToString() || rString[0] == VersionStatus.VersionNotFound.ToString())
                {
                    bool performUpgrade = ModernDialog.ConfirmYesNo(
                        GetDialogOwner(),
                        "Database Upgrade Required",
                        "This Web API needs a newer database.",
                        databaseVersionInfo + Environment.NewLine + Environment.NewLine + "Upgrade the database now? Back up the database first if other EldeNix products share it.",
                        "Yes",
                        "No");
                    if (!performUpgrade)
                    {
                        ModernDialog.ShowInfo(GetDialogOwner(), "Database Upgrade Required", "The Web API will close now.", "Start it again when you are ready to upgrade the database.");
                        Application.Exit();
                        return;
                    }

                    if (rString[0] == VersionStatus.VersionNotFound.ToString())
                        RegisterScript();
                    RunUpdateScript();
                }
                else if (rString[0] == VersionStatus.ApplicationNotUpdate.ToString())
                {
                    bool openSmartUpdater = ModernDialog.ConfirmYesNo(
                        GetDialogOwner(),
                        "Web API Update Required",
                        "The database is newer than this Web API.",
                        databaseVersionInfo + Environment.NewLine + Environment.NewLine + "Open SmartUpdater to update the Web API now?",
                        "Yes",
                        "No");
                    if (openSmartUpdater)
                    {
                        OpenSmartUpdater();
                        Application.Exit();
                        return;
                    }

                    ModernDialog.ShowInfo(GetDialogOwner(), "Web API Update Required", "The Web API will close now.", "Update the Web API with SmartUpdater, then start it again.");
                    Application.Exit();
                    return;
                }

                // Re-check after any step above. recorded != expected is otherwise indistinguishable: genuine drift, or a
                // failed script we have retried by policy so the row shows IsScriptRun = 'N'.
                rString = VersionChecking();
                string versionComparison = DescribeVersions(rString[1], applicationVersion);

                if (rString[0] != VersionStatus.DatabaseAndApplicationMatch.ToString())
                {
                    DataRow failedRow = FindFailedScriptRow();
                    if (failedRow != null)
                    {
                        CloseWithProblem("Database Upgrade Failed", "The upgrade script did not complete.",
                            "Please contact EldeNix support. The Web API will close now.",
                            versionComparison + Environment.NewLine + DescribeScript(failedRow));
                        return;
                    }

                    string missingScriptPath = FindMissingScriptFile();
                    if (missingScriptPath != null)
                    {
                        CloseWithProblem("Upgrade Script Missing", "The upgrade script file was not found.",
                            "Copy the script from the release package into the application folder, then start the Web API again. The Web API will close now.",
                            versionComparison + Environment.NewLine + "Script: " + Path.GetFileName(missingScriptPath) + Environment.NewLine + "Expected in: " + Path.GetDirectoryName(missingScriptPath));
                        return;
                    }

                    CloseWithProblem("Database Version Mismatch", "The database does not match this Web API.",
                        "No upgrade script is available to fix it. Please contact EldeNix support. The Web API will close now.",
                        versionComparison);
                    return;
                }

                // Version confirmed, but could not have been verified while a hand-run script was still unrecorded — check now.
                DataTable scriptRows = GetScriptRowsForThisVersion();
                foreach (DataRow row in scriptRows.Rows)
                {
                    if (row["IsScriptRunHasError"].ToString() == "Y")
                    {
                        CloseWithProblem("Database Upgrade Failed", "The upgrade script did not complete.",
                            "Please contact EldeNix support. The Web API will close now.",
                            versionComparison + Environment.NewLine + DescribeScript(row));
                        return;
                    }
                    if (row["IsScriptRun"].ToString() == "N")
                    {
                        CloseWithProblem("Database Upgrade Incomplete", "An upgrade script is recorded as not run.",
                            String.Format("The database already shows {0}. If the script was run manually, mark it as run. Otherwise contact EldeNix support. The Web API will close now.", rString[1]),
                            versionComparison + Environment.NewLine + DescribeScript(row));
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                CloseWithProblem("Database Version Check Failed", "The database version could not be checked.",
                    "Please contact EldeNix support. The Web API will close now.",
                    "Web API version: " + applicationVersion + Environment.NewLine + "Error: " + ex.Message);
            }
        }

        static void CloseWithProblem(string title, string headingText, string message, string details)
        {
            ModernDialog.ShowClosing(GetDialogOwner(), title, headingText, message, details);
            Application.Exit();
        }

        static string DescribeVersions(string databaseVersion, string applicationVersion)
        {
            return "Database version: " + (string.IsNullOrEmpty(databaseVersion) ? "unknown" : databaseVersion) + Environment.NewLine +
                   "Web API version: " + applicationVersion;
        }

        static string DescribeScript(DataRow row)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Script: " + row["ScriptFileName"]);
            sb.AppendLine("Recorded as: " + (row["IsScriptRun"].ToString() == "Y" ? "run" : "not run"));
            sb.AppendLine("Attempts: " + row["ScriptRunCount"]);
            if (!(row["ScriptRunDate"] == DBNull.Value)) sb.AppendLine(String.Format("Last run: {0:dd MMM yyyy HH:mm}", row["ScriptRunDate"]));
            string error = row["ErrorLog"] == DBNull.Value ? string.Empty : row["ErrorLog"].ToString().Trim();
            if (error.Length > 0) sb.AppendLine("Error: " + error);
            return sb.ToString().TrimEnd();
        }

        static DataTable GetScriptRowsForThisVersion()
        {
            DataTable dt = new DataTable();
            using (SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString()))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("SELECT " + SCRIPT_ROW_COLUMNS + " FROM AcSmartUpdaterWebAPI WHERE ProductName = @ProductName AND ProductVersion = @ProductVersion AND (ProductBuild = '0000' OR ProductBuild = @ProductBuild) ORDER BY ProductBuild, ScriptSeq", cn);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("ProductName", SmartUpdaterInfo.Instance().ProgramName);
                cmd.Parameters.AddWithValue("ProductVersion", ProductVersion);
                cmd.Parameters.AddWithValue("ProductBuild", SmartUpdaterInfo.ProductBuild);
                new SqlDataAdapter(cmd).Fill(dt);
            }
            return dt;
        }

        static DataRow FindFailedScriptRow()
        {
            DataTable dt = new DataTable();
            using (SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString()))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("SELECT TOP 1 " + SCRIPT_ROW_COLUMNS + " FROM AcSmartUpdaterWebAPI WHERE ProductName = @ProductName AND IsScriptRunHasError = 'Y' ORDER BY ScriptRunDate DESC, ProductVersion DESC, ProductBuild DESC", cn);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("ProductName", SmartUpdaterInfo.Instance().ProgramName);
                new SqlDataAdapter(cmd).Fill(dt);
            }
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        // The pending script the update would run next, if its file is missing from the application folder; null otherwise.
        static string FindMissingScriptFile()
        {
            string scriptFolder = Path.GetDirectoryName(Instance().ProgramPath);
            string current = GetSystemCurrentVersionWithBuildNumber();
            DataTable dt = new DataTable();
            string recordedVersion = null;
            using (SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ToString()))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("SELECT ProductVersion, ProductBuild, ScriptFileName FROM AcSmartUpdaterWebAPI WHERE ProductName = @ProductName AND IsScriptRun = 'N' AND ScriptRunCount <= 3 AND (ProductVersion + ' Build ' + ProductBuild) > @Current ORDER BY ProductVersion, ProductBuild, ScriptSeq", cn);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("ProductName", SmartUpdaterInfo.Instance().ProgramName);
                cmd.Parameters.AddWithValue("Current", current);
                new SqlDataAdapter(cmd).Fill(dt);

                SqlCommand cmdRecorded = new SqlCommand("SELECT TOP 1 ProductVersion + ' Build ' + ProductBuild FROM AcSmartUpdaterWebAPI WHERE ProductName = @ProductName AND IsScriptRun = 'Y' AND IsScriptRunHasError = 'N' ORDER BY ProductVersion DESC, ProductBuild DESC", cn);
                cmdRecorded.CommandTimeout = 600;
                cmdRecorded.Parameters.AddWithValue("ProductName", SmartUpdaterInfo.Instance().ProgramName);
                object recorded = cmdRecorded.ExecuteScalar();
                if (recorded != null && recorded != DBNull.Value) recordedVersion = recorded.ToString();
            }

            foreach (DataRow row in dt.Rows)
            {
                string scriptVersion = String.Format("{0} Build {1}", row["ProductVersion"], row["ProductBuild"]);
                // Behind the recorded version: a stale leftover row rather than a pending script.
                if (recordedVersion != null && String.Compare(scriptVersion, recordedVersion, StringComparison.OrdinalIgnoreCase) <= 0) continue;

                string scriptPath = Path.Combine(scriptFolder, row["ScriptFileName"].ToString());
                if (!File.Exists(scriptPath)) return scriptPath;
            }
            return null;
        }

        public static void RunUpdateScript()
        {
            StringBuilder sbSQL = new StringBuilder();
            StringBuilder sbSQL1 = sbSQL;
            sbSQL1.AppendLine("SELECT ProductName, ProductVersion, ProductBuild, ScriptSeq, ScriptFileName ");
            sbSQL1.AppendLine("FROM AcSmartUpdaterWebAPI ");
            sbSQL1.AppendLine("WHERE IsScriptRun='N' AND ScriptRunCount<=3 AND ProductName=@ProductName ");
            sbSQL1.AppendLine("AND (ProductVersion + ' Build ' + ProductBuild) > @SystemCurrentVersionWithBuildNumber ");
            sbSQL1.AppendLine("ORDER BY ProductVersion, ProductBuild, ScriptSeq");

            string cnStr = ConfigurationManager.ConnectionStrings["GalsaRo"].ToString();
            SqlConnection cn = new SqlConnection(cnStr);

            try
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand(sbSQL.ToString(), cn);
                cmd.CommandTimeout = 600;
                cmd.Parameters.AddWithValue("ProductName", SmartUpdaterInfo.Instance().ProgramName);
                cmd.Parameters.AddWithValue("SystemCurrentVersionWithBuildNumber", GetSystemCurrentVersionWithBuildNumber());
                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);

                // Skip scripts already applied, so a mid-chain failure does not re-run earlier, already-recorded scripts.
                StringBuilder sbRunSql = new StringBuilder();
                StringBuilder sb0 = sbRunSql;
                sb0.AppendLine("SELECT TOP 1 ProductVersion+' Build '+ ProductBuild As rRecord ");
                sb0.AppendLine("FROM AcSmartUpdaterWebAPI ");
                sb0.AppendLine("WHERE IsScriptRun='Y' AND IsScriptRunHasError='N' AND ProductName=@ProductName ");
                sb0.AppendLine("ORDER BY ProductVersion DESC, ProductBuild DESC");
                SqlCommand cmd0 = new SqlCommand(sbRunSql.ToString(), cn);
                cmd0.CommandTimeout = 600;
                cmd0.Parameters.AddWithValue("ProductName", SmartUpdaterInfo.Instance().ProgramName);
                DataTable dtRunningVersion = new DataTable();
                SqlDataAdapter da0 = new SqlDataAdapter(cmd0);
                da0.Fill(dtRunningVersion);

                IWin32Window dialogOwner = GetDialogOwner();
                Form ownerForm = dialogOwner as Form;
                bool ownerWasEnabled = ownerForm != null && ownerForm.Enabled;
                using (dwa00010UpdateProgress progress = new dwa00010UpdateProgress())
                {
                    try
                    {
                        if (ownerForm != null) ownerForm.Enabled = false;

                        foreach (DataRow row in dt.Rows)
                        {
                            if (dtRunningVersion.Rows.Count > 0)
                            {
                                string thisVersionBuild = String.Format("{0} Build {1}", row["ProductVersion"].ToString(), row["ProductBuild"].ToString());
                                if (String.Compare(thisVersionBuild, dtRunningVersion.Rows[0]["rRecord"].ToString(), StringComparison.OrdinalIgnoreCase) <= 0)
                                {
                                    continue; // already applied, skip without re-execution or progress update
                                }
                            }

                            string FileNameWithPath = Path.GetDirectoryName(SmartUpdaterInfo.Instance().ProgramPath) + @"\" + row["ScriptFileName"].ToString();
                            if (File.Exists(FileNameWithPath))
                            {
                                Regex regex = new Regex(@"^[ \t]*GO[ \t]*\r?$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                                string[] sqlStatementContent = regex.Split(File.ReadAllText(FileNameWithPath));
                                string errorLog_string = string.Empty;

                                int masterNumeration = 1;
                                int masterRowCount = sqlStatementContent.Length;
                                progress.lblProgress.Text = "-";
                                progress.pbarMaster.Maximum = masterRowCount;
                                progress.pbarMaster.Value = 0;
                                progress.pbarMaster.Step = 1;
                                progress.RefreshProgressDisplay();

                                if (!progress.Visible) progress.Show(dialogOwner);

                                foreach (var sqlItem in sqlStatementContent)
                                {
                                    progress.lblProgress.Text = String.Format("Please wait while system perform upgrading of database...[{0}/{1}]", masterNumeration.ToString(), masterRowCount.ToString());
                                    progress.pbarMaster.PerformStep();
                                    progress.RefreshProgressDisplay();
                                    Application.DoEvents();

                                    if (sqlItem.ToString() != string.Empty)
                                    {
                                        try
                                        {
                                            SqlCommand cmdS = new SqlCommand(sqlItem, cn);
                                            cmdS.CommandType = CommandType.Text;
                                            cmdS.CommandTimeout = 600;
                                            cmdS.ExecNonQuery();
                                        }
                                        catch (Exception ex)
                                        {
                                            errorLog_string = ex.Message;
                                            break; // stop statement loop
                                        }
                                    }

                                    masterNumeration++;
                                }

                                // success
                                if (errorLog_string == string.Empty)
                                {
                                    SqlCommand cmd1 = new SqlCommand("UPDATE AcSmartUpdaterWebAPI SET IsScriptRun=@IsScriptRun,ScriptRunCount=ScriptRunCount+1,IsScriptRunHasError=@IsScriptRunHasError,ScriptRunDate=GetDate(),ErrorLog='' WHERE ProductName=@ProductName AND ProductVersion = @ProductVersion AND ProductBuild=@ProductBuild AND ScriptSeq=@ScriptSeq", cn);
                                    cmd1.Parameters.AddWithValue("IsScriptRun", "Y");
                                    cmd1.Parameters.AddWithValue("IsScriptRunHasError", "N");
                                    cmd1.Parameters.AddWithValue("ProductName", row["ProductName"].ToString());
                                    cmd1.Parameters.AddWithValue("ProductVersion", row["ProductVersion"].ToString());
                                    cmd1.Parameters.AddWithValue("ProductBuild", row["ProductBuild"].ToString());
                                    cmd1.Parameters.AddWithValue("ScriptSeq", row["ScriptSeq"].ToString());

                                    cmd1.ExecNonQuery();
                                }
                                else
                                {
                                    SqlCommand cmd1 = new SqlCommand("UPDATE AcSmartUpdaterWebAPI SET ScriptRunCount=ScriptRunCount+1,IsScriptRunHasError=@IsScriptRunHasError,ErrorLog=@ErrorLog,ScriptRunDate=GetDate() WHERE ProductName=@ProductName AND ProductVersion = @ProductVersion AND ProductBuild=@ProductBuild AND ScriptSeq=@ScriptSeq", cn);
                                    cmd1.Parameters.AddWithValue("IsScriptRunHasError", "Y");
                                    if (errorLog_string.Length > 4000) errorLog_string = errorLog_string.Substring(0, 4000); // Truncate error message to 4000 chars (DB limit)
                                    cmd1.Parameters.AddWithValue("ErrorLog", errorLog_string);
                                    cmd1.Parameters.AddWithValue("ProductName", row["ProductName"].ToString());
                                    cmd1.Parameters.AddWithValue("ProductVersion", row["ProductVersion"].ToString());
                                    cmd1.Parameters.AddWithValue("ProductBuild", row["ProductBuild"].ToString());
                                    cmd1.Parameters.AddWithValue("ScriptSeq", row["ScriptSeq"].ToString());

                                    cmd1.ExecNonQuery();
                                    break; // Break the loop if any script failed
                                }
                            }
                        }
                    }
                    finally
                    {
                        try
                        {
                            if (ownerForm != null && !ownerForm.IsDisposed) ownerForm.Enabled = ownerWasEnabled;
                        }
                        finally
                        {
                            if (!progress.IsDisposed) progress.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetDialogOwner(), String.Format("{0}", ex.Message), "SmartUpdaterInfo", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                cn.Close();
            }
        }
    }
}
