/*
 * Hosts an HTTP API service inside a form that lives in the system tray and exposes ribbon
 * commands to manage it. The constructor checks the SQL Server connection with a short timeout and
 * creates and starts the AppHost only if that check succeeds. Once the form is shown, DoInitData
 * runs on the UI thread: it opens the configuration overview and then either seeds the database or
 * reports the startup error and offers the connection settings dialog. FCanCloseApplication is
 * shared by every exit path; FormClosing refuses user closes until it is set, then stops the host,
 * hides the tray icon and ends owned license agents. The ribbon icons are drawn at runtime in a
 * 32-unit design space and scaled to the requested size.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ServiceStack;
using ServiceStack.Logging;
using ServiceStack.OrmLite;
using System.Data.SqlClient;
using SelreVik.lib.License;
using WinApp = System.Windows.Forms.Application;

namespace SelreVik
{
    public partial class dwa00000 : XtraForm
    {
        /// <summary>
        /// Null when the startup database check failed, until Start creates it. Every other use
        /// checks for null first.
        /// </summary>
        private AppHost FappHost;
        /// <summary>
        /// Null means a test connection opened. Otherwise it holds the exception message, which
        /// DoInitData reports.
        /// </summary>
        private string FStartupDbError;
        /// <summary>
        /// Set to true only just before a deliberate exit: a restart, a confirmed close, or an
        /// external close request. While it is false, FormClosing cancels closes started by the
        /// user.
        /// </summary>
        private bool FCanCloseApplication = false;
        /// <summary>
        /// Re-entrancy guard. Setting btnDarkMode.Checked in code raises CheckedChanged, and this
        /// flag makes the handler ignore that event.
        /// </summary>
        private bool FUpdatingThemeToggle = false;
        /// <summary>
        /// Created once in Shown with DoCloseFromExternalRequest as its callback, and disposed in
        /// Dispose.
        /// </summary>
        private CloseRequestWindow FCloseRequestWindow;

        /// <summary>
        /// The address the host listens on. GetPortNumberStringFromConfig also parses it. ToString
        /// is called on the setting's value, so the key must be present when the form is
        /// constructed.
        /// </summary>
        string strMySelfHostIPAddress_Init = System.Configuration.ConfigurationManager.AppSettings["MySelfHostIPAddress_Init"].ToString();

        /// <summary>
        /// The order matters here. Controls must exist before the toggle and styles are set. The
        /// database is checked before the host is created, so a bad connection leaves FappHost null
        /// and the service unstarted.
        /// </summary>
        public dwa00000()
        {
            InitializeComponent();
            // The guard keeps this initial assignment from calling AppThemeManager.SetDarkMode
            // again.
            FUpdatingThemeToggle = true;
            btnDarkMode.Checked = AppThemeManager.IsDarkMode;
            FUpdatingThemeToggle = false;
            ApplyModernShellStyle();
            ShowInTaskbar = false;

            // The window starts minimized with only the tray icon visible. ShowInTaskbar is false,
            // so nothing appears in the taskbar.
            this.DoMinimizeToTray();
            FCanCloseApplication = false;

            string strMySelfHostIPAddress = System.Configuration.ConfigurationManager.AppSettings["MySelfHostIPAddress"].ToString();

            this.Text = string.Format("SmartAcc {0} v{1} Build {2}", "GalsaRo Web API", "2026.2", "0001");

            this.SetTrayNotifyIconText();
            // Startup progress text. CompleteStartupPreparation closes it later.
            StartupPreparation.SetStatus("Checking the database connection...");
            FStartupDbError = GetDatabaseError();
            if (FStartupDbError == null)
            {
                StartupPreparation.SetStatus("Starting the API service...");
                FappHost = new AppHost();
                // The service binds to the _Init address. The browser commands use the separate
                // MySelfHostIPAddress setting.
                FappHost.Init().Start(strMySelfHostIPAddress_Init);
            }
        }

        /// <summary>
        /// Returns null if a connection opens and the error message if not. Any exception becomes a
        /// message, including one from a missing "GalsaRo" connection string entry.
        /// </summary>
        private static string GetDatabaseError()
        {
            try
            {
                SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["GalsaRo"].ConnectionString);
                // A 3-second timeout keeps the constructor from blocking for the SqlClient default
                // of 15 seconds when the server is unreachable.
                csb.ConnectTimeout = 3;
                using (SqlConnection conn = new SqlConnection(csb.ConnectionString))
                {
                    // The connection is only opened and disposed. This checks reachability and
                    // login, not the schema.
                    conn.Open();
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Setting the flag first lets the closes that Restart triggers pass FormClosing. Each
        /// cleanup step has its own empty catch, so a failing step still leads to Restart.
        /// </summary>
        private void DoRestartApplication()
        {
            FCanCloseApplication = true;
            try
            {
                nfiMain.Visible = false;
            }
            catch
            {
            }

            try
            {
                // The running host is stopped before the new instance starts.
                if (FappHost != null) FappHost.Stop();
            }
            catch
            {
            }

            global::System.Windows.Forms.Application.Restart();
        }

        /// <summary>
        /// Replaces the captions and group titles set in the designer at runtime, and applies
        /// sizing, icons and the theme.
        /// </summary>
        private void ApplyModernShellStyle()
        {
            BackColor = Color.FromArgb(244, 247, 251);

            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // The minimum size is clamped to the primary working area. On a 1366x728 area it
            // becomes 960x680; on an 800x600 area it becomes 800x600.
            MinimumSize = new Size(Math.Min(960, workingArea.Width), Math.Min(680, workingArea.Height));

            ribbonControl1.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            ribbonControl1.OptionsAnimation.PageCategoryShowAnimation = DevExpress.Utils.DefaultBoolean.False;
            xtraTabbedMdiManager1.HeaderButtons = DevExpress.XtraTab.TabButtons.None;
            xtraTabbedMdiManager1.HeaderButtonsShowMode = DevExpress.XtraTab.TabButtonShowMode.WhenNeeded;

            btnMinimized.Caption = "Minimize to Tray";
            btnSetupConnection.Caption = "Connection Setup";
            btnRestartConnection.Caption = "Restart Service";
            btnOpenAPIUrl.Caption = "API Home";
            // Hides API Home on the ribbon; it shows only while the ribbon is being customized.
            btnOpenAPIUrl.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInCustomizing;
            btnOpenSwaggerUI.Caption = "API Explorer";
            btnOpenIntegrationGuide.Caption = "Integration Guide";
            btnOpenRequestLogsFolder.Caption = "Request Logs";
            btnUserManagement.Caption = "Users";
            btnUserManagement.Hint = "Manage API users and access rights";
            btnOpenIntegrationGuide.Caption = "API Guide";
            btnCheckUpdate.Caption = "Updates";

            // Gives every listed command the same large 82-pixel tile and the same font.
            // btnDarkMode is a toggle switch, so it is left out.
            foreach (DevExpress.XtraBars.BarButtonItem item in new[] { btnMinimized, btnSetupConnection, btnRestartConnection, btnUserManagement, btnOpenSwaggerUI, btnOpenIntegrationGuide, btnOpenRequestLogsFolder, btnCheckUpdate, btnLicenseInfo })
            {
                item.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
                item.LargeWidth = 82;
                item.ItemAppearance.Normal.Font = new Font("Segoe UI", 9f);
                item.ItemAppearance.Normal.Options.UseFont = true;
            }

            // Each icon is drawn twice: 16 pixels for the small image and 32 for the large one.
            btnOpenSwaggerUI.ImageOptions.Image = CreateSwaggerIcon(16);
            btnOpenSwaggerUI.ImageOptions.LargeImage = CreateSwaggerIcon(32);
            btnOpenSwaggerUI.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            btnOpenSwaggerUI.Hint = "Open Scalar to browse and test the API";

            btnOpenIntegrationGuide.ImageOptions.Image = CreateGuideIcon(16);
            btnOpenIntegrationGuide.ImageOptions.LargeImage = CreateGuideIcon(32);
            btnOpenIntegrationGuide.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            btnOpenIntegrationGuide.Hint = "Open the API integration guide";

            btnOpenRequestLogsFolder.ImageOptions.Image = CreateLogsIcon(16);
            btnOpenRequestLogsFolder.ImageOptions.LargeImage = CreateLogsIcon(32);
            btnOpenRequestLogsFolder.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            btnOpenRequestLogsFolder.Hint = "Open the request logs folder";

            btnLicenseInfo.ImageOptions.Image = CreateLicenseIcon(16);
            btnLicenseInfo.ImageOptions.LargeImage = CreateLicenseIcon(32);
            btnLicenseInfo.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            btnLicenseInfo.Hint = "Check the five license conditions the API service needs to run in Licensed mode";

            rbgFile.Text = "Window";
            rbgConnection.Text = "Service";
            rbgApplication.Text = "Tools";
            rbgLicenseInformation.Text = "License";
            btnDarkMode.Hint = "Switch between WXI light and dark appearance";
            AppThemeManager.ApplyTo(this);
            // The tray context menu is a WinForms strip, not a control on the form, so it is
            // themed separately.
            AppThemeManager.ApplyTo(mnuSystemTray);
        }

        /// <summary>
        /// If the palette cannot be applied, the toggle reverts to the actual theme under the guard
        /// and an error is shown. On success, only the tray menu needs explicit re-theming.
        /// </summary>
        private void btnDarkMode_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (FUpdatingThemeToggle) return;

            bool applied = AppThemeManager.SetDarkMode(btnDarkMode.Checked);
            if (applied)
            {
                AppThemeManager.ApplyTo(mnuSystemTray);
            }
            else
            {
                FUpdatingThemeToggle = true;
                btnDarkMode.Checked = AppThemeManager.IsDarkMode;
                FUpdatingThemeToggle = false;
                ModernDialog.ShowError(this, "Appearance", "Unable to change theme", "The selected DevExpress WXI palette is not available. The current appearance was kept.");
            }
        }

        /// <summary>
        /// Draws a card with three text lines and a round check badge in 32x32 coordinates. At size
        /// 16 the transform halves everything, so the 24x18 card becomes 12x9 pixels. The caller
        /// owns the returned bitmap.
        /// </summary>
        private static Bitmap CreateLicenseIcon(int size)
        {
            Bitmap bitmap = CreateIconCanvas(size);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Pen framePen = new Pen(Color.FromArgb(5, 150, 105), 1.8f))
            using (Pen mintPen = new Pen(Color.FromArgb(52, 211, 153), 1.4f))
            using (SolidBrush mintBrush = new SolidBrush(Color.FromArgb(209, 250, 229)))
            using (SolidBrush greenBrush = new SolidBrush(Color.FromArgb(5, 150, 105)))
            using (Pen check = new Pen(Color.White, 1.6f))
            {
                PrepareIconGraphics(graphics, size);
                graphics.FillRectangle(mintBrush, 4f, 5f, 24f, 18f);
                graphics.DrawRectangle(framePen, 4f, 5f, 24f, 18f);
                graphics.DrawLine(mintPen, 8f, 10f, 24f, 10f);
                graphics.DrawLine(mintPen, 8f, 14f, 20f, 14f);
                graphics.DrawLine(mintPen, 8f, 18f, 16f, 18f);
                // The badge spans 19 to 29 on both axes and overlaps the card's lower-right
                // corner. The check stroke is drawn inside it.
                graphics.FillEllipse(greenBrush, 19f, 17f, 10f, 10f);
                check.StartCap = LineCap.Round;
                check.EndCap = LineCap.Round;
                graphics.DrawLines(check, new[] { new PointF(21.5f, 22f), new PointF(23.5f, 24f), new PointF(26.8f, 20f) });
            }
            return bitmap;
        }

        /// <summary>
        /// Draws a window frame with a title bar, two dots, and three connected nodes, using the
        /// same 32-unit space as the other icons.
        /// </summary>
        private static Bitmap CreateSwaggerIcon(int size)
        {
            Bitmap bitmap = CreateIconCanvas(size);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Pen pen = new Pen(Color.FromArgb(37, 99, 235), 1.8f))
            using (Pen innerPen = new Pen(Color.FromArgb(96, 165, 250), 1.4f))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(37, 99, 235)))
            {
                PrepareIconGraphics(graphics, size);
                graphics.DrawRectangle(pen, 3.5f, 5.5f, 25f, 21f);
                graphics.DrawLine(pen, 4f, 10f, 28f, 10f);
                graphics.FillEllipse(brush, 6f, 7f, 1.8f, 1.8f);
                graphics.FillEllipse(brush, 9f, 7f, 1.8f, 1.8f);
                graphics.DrawLine(innerPen, 10f, 19f, 16f, 15f);
                graphics.DrawLine(innerPen, 16f, 15f, 22f, 20f);
                graphics.FillEllipse(brush, 7.5f, 16.5f, 5f, 5f);
                graphics.FillEllipse(brush, 13.5f, 12.5f, 5f, 5f);
                graphics.FillEllipse(brush, 19.5f, 17.5f, 5f, 5f);
            }
            return bitmap;
        }

        /// <summary>
        /// Draws an open book. Two filled page polygons share a spine at x 15.5, with two text
        /// lines on each page.
        /// </summary>
        private static Bitmap CreateGuideIcon(int size)
        {
            Bitmap bitmap = CreateIconCanvas(size);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Pen pen = new Pen(Color.FromArgb(124, 58, 237), 1.8f))
            using (Pen innerPen = new Pen(Color.FromArgb(167, 139, 250), 1.3f))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(237, 233, 254)))
            {
                PrepareIconGraphics(graphics, size);
                PointF[] left = { new PointF(3.5f, 7f), new PointF(14.8f, 9f), new PointF(14.8f, 26f), new PointF(3.5f, 23.5f) };
                PointF[] right = { new PointF(16.2f, 9f), new PointF(28.5f, 6.5f), new PointF(28.5f, 23.5f), new PointF(16.2f, 26f) };
                graphics.FillPolygon(brush, left);
                graphics.FillPolygon(brush, right);
                graphics.DrawPolygon(pen, left);
                graphics.DrawPolygon(pen, right);
                graphics.DrawLine(pen, 15.5f, 9f, 15.5f, 26f);
                graphics.DrawLine(innerPen, 6.5f, 12f, 12f, 13f);
                graphics.DrawLine(innerPen, 6.5f, 16f, 12f, 17f);
                graphics.DrawLine(innerPen, 19f, 12.5f, 25.5f, 11f);
                graphics.DrawLine(innerPen, 19f, 16.5f, 25.5f, 15f);
            }
            return bitmap;
        }

        /// <summary>
        /// Draws a folder outline whose tab rises on the left, with three shortening text lines
        /// inside.
        /// </summary>
        private static Bitmap CreateLogsIcon(int size)
        {
            Bitmap bitmap = CreateIconCanvas(size);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Pen pen = new Pen(Color.FromArgb(217, 119, 6), 1.8f))
            using (Pen innerPen = new Pen(Color.FromArgb(245, 158, 11), 1.5f))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(254, 243, 199)))
            {
                PrepareIconGraphics(graphics, size);
                PointF[] folder = { new PointF(3.5f, 9f), new PointF(12f, 9f), new PointF(14.5f, 12f), new PointF(28.5f, 12f), new PointF(27f, 26f), new PointF(4.5f, 26f) };
                graphics.FillPolygon(brush, folder);
                graphics.DrawPolygon(pen, folder);
                graphics.DrawLine(pen, 4f, 12f, 28f, 12f);
                graphics.DrawLine(innerPen, 9f, 16.5f, 23f, 16.5f);
                graphics.DrawLine(innerPen, 9f, 20f, 20f, 20f);
                graphics.DrawLine(innerPen, 9f, 23.5f, 17f, 23.5f);
            }
            return bitmap;
        }

        /// <summary>
        /// 32-bit ARGB, so pixels that are never drawn stay transparent on the ribbon.
        /// </summary>
        private static Bitmap CreateIconCanvas(int size)
        {
            return new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// The scale must be set before any drawing, because the icon coordinates assume a 32-unit
        /// square. Size 16 gives a factor of 0.5.
        /// </summary>
        private static void PrepareIconGraphics(Graphics graphics, int size)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            graphics.ScaleTransform(size / 32f, size / 32f);
        }

        private void dwa00000_Load(object sender, EventArgs e)
        {
        }

        private void btnCheckUpdates_Click(object sender, EventArgs e)
        {
            SmartUpdaterInfo.OpenSmartUpdater();
        }

        /// <summary>
        /// BeginInvoke queues DoInitData behind the current message, so the Shown event finishes
        /// before startup work runs.
        /// </summary>
        private void dwa00000_Shown(object sender, EventArgs e)
        {
            if (FCloseRequestWindow == null) FCloseRequestWindow = new CloseRequestWindow(this.Text, DoCloseFromExternalRequest);
            BeginInvoke(new Action(DoInitData));
        }

        private void btnOpenAPIUrl_Click(object sender, EventArgs e)
        {
            DoOpenAPIUrl();
        }

        private void btnCheckUpdate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SmartUpdaterInfo.OpenSmartUpdater();
        }

        private void btnLicenseInfo_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoShowLicenseStatus();
        }

        /// <summary>
        /// Uses the license manager registered in the running host, or null if there is no host.
        /// The busy dialog is modal while the report is read on a background task, and the results
        /// are examined after ShowDialog returns.
        /// </summary>
        private void DoShowLicenseStatus()
        {
            ISmartLicenseManager enforced = null;
            if (FappHost != null)
            {
                try
                {
                    // Resolution failures are swallowed, so the report is read with a null
                    // manager.
                    enforced = FappHost.Container.TryResolve<ISmartLicenseManager>();
                }
                catch
                {
                }
            }

            SelreVik.lib.License.LicenseStatusReport report = null;
            Exception failure = null;
            using (DevExpress.XtraEditors.XtraForm busy = ModernDialog.CreateBusyDialog("License Status", "Checking license", "Reading the license and checking the five conditions..."))
            {
                // Work starts only after the dialog has been shown, so its handle exists when the
                // continuation calls BeginInvoke.
                busy.Shown += delegate (object sender, EventArgs e)
                {
                    DateTime shownAt = DateTime.UtcNow;
                    Task.Factory.StartNew(delegate ()
                    {
                        try
                        {
                            report = SelreVik.lib.License.LicenseStatusReport.Read(enforced);
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                        }

                        // Keeps the busy dialog visible for at least 300 ms. If the read takes 120
                        // ms, the task sleeps another 180 ms; if it takes 400 ms, remaining is
                        // negative and there is no sleep.
                        int remaining = 300 - (int)(DateTime.UtcNow - shownAt).TotalMilliseconds;
                        if (remaining > 0) Thread.Sleep(remaining);
                    }).ContinueWith(delegate (Task task)
                    {
                        try
                        {
                            busy.BeginInvoke(new Action(busy.Close));
                        }
                        catch
                        {
                        }
                    });
                };
                busy.ShowDialog(this);
            }

            // A failure takes precedence. If neither a report nor a failure was set, nothing is
            // shown.
            if (failure != null)
                ModernDialog.ShowError(this, "License Status", "Unable to read the license", failure.Message);
            else if (report != null)
                ModernDialog.ShowLicenseStatus(this, report);
        }

        private void btnOpenAPIUrl_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string strMySelfHostIPAddress = System.Configuration.ConfigurationManager.AppSettings["MySelfHostIPAddress"].ToString();
            // Opens the configured address with the shell's default handler.
            Process.Start(strMySelfHostIPAddress);
        }

        private void btnUserManagement_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoOpenUserManagement();
        }

        /// <summary>
        /// Toggles the window: a minimized window is shown, and any other state goes back to the
        /// tray.
        /// </summary>
        private void nfiMain_DoubleClick(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                DoShowForm();
            }
            else
            {
                this.DoMinimizeToTray();
            }
        }

        /// <summary>
        /// An existing configuration child is reused instead of opening a duplicate. Otherwise one
        /// is opened before any error dialog, so it is already in place behind the dialog.
        /// </summary>
        private void DoInitData()
        {
            StartupPreparation.SetStatus("Preparing the service overview...");

            foreach (Form child in MdiChildren)
            {
                if (child is dwa00050ConfigInfo)
                {
                    child.Activate();
                    CompleteStartupPreparation();
                    return;
                }
            }

            dwa00050ConfigInfo configInfo = new dwa00050ConfigInfo();
            configInfo.MdiParent = this;
            configInfo.Show();

            // Startup failed the connection check. The window is shown so the error and the
            // settings dialog have a visible owner, and a restart runs only if the settings report
            // it is needed.
            if (FStartupDbError != null)
            {
                CompleteStartupPreparation();
                DoShowForm();
                ModernDialog.ShowError(this, "Database connection", "Database connection unavailable", DatabaseConnectionMessage.Summarize(FStartupDbError), FStartupDbError);
                dwa00060ConfigInfoSetting setting = new dwa00060ConfigInfoSetting();
                setting.StartPosition = FormStartPosition.CenterScreen;
                setting.ShowDialog(this);
                if (setting.IsNeedRestart) DoRestartApplication();
            }
            else
            {
                try
                {
                    StartupPreparation.SetStatus("Preparing database components...");
                    // Seeds the required tables and data. Startup status closes before
                    // VersionControl runs. An exception from either call leads to the catch.
                    SmartUpdaterInfo.InitSystemTablesAndData();
                    StartupPreparation.SetStatus("Finalizing the service workspace...");
                    CompleteStartupPreparation();
                    SmartUpdaterInfo.VersionControl();
                }
                catch (Exception ex)
                {
                    CompleteStartupPreparation();
                    DoShowForm();
                    // The connection itself worked here, so this message points at the database
                    // choice or account rights rather than at reachability.
                    ModernDialog.ShowError(this, "Database initialization", "Database initialization failed", "The API connected to SQL Server but could not initialize its required data. Check the selected database and account permissions.", ex.Message);
                    dwa00060ConfigInfoSetting setting = new dwa00060ConfigInfoSetting();
                    setting.StartPosition = FormStartPosition.CenterScreen;
                    setting.ShowDialog(this);
                    if (setting.IsNeedRestart) DoRestartApplication();
                }
            }
        }

        /// <summary>
        /// Other forms call this before showing a dialog owned by this form. It closes the startup
        /// status and brings the window out of the tray or minimized state.
        /// </summary>
        internal void PrepareForOwnedDialog()
        {
            CompleteStartupPreparation();
            if (!Visible || WindowState == FormWindowState.Minimized) DoShowForm();
        }

        private void CompleteStartupPreparation()
        {
            // Restores full opacity if it was lowered, then repaints before the startup status
            // closes.
            if (Opacity < 1) Opacity = 1;
            ribbonControl1.Refresh();
            Refresh();
            StartupPreparation.Close();
        }

        private void DoOpenAPIUrl()
        {
            string strMySelfHostIPAddress = System.Configuration.ConfigurationManager.AppSettings["MySelfHostIPAddress"].ToString();
            Process.Start(strMySelfHostIPAddress);
        }

        private string GetApiBaseUrl()
        {
            string strMySelfHostIPAddress = System.Configuration.ConfigurationManager.AppSettings["MySelfHostIPAddress"].ToString();
            if (!strMySelfHostIPAddress.EndsWith("/")) strMySelfHostIPAddress += "/";
            return strMySelfHostIPAddress;
        }

        private void btnOpenSwaggerUI_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Process.Start(GetApiBaseUrl() + "ApiExplorer.html");
        }

        private void btnOpenIntegrationGuide_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Process.Start(GetApiBaseUrl() + "IntegrationGuide.html");
        }

        private void btnOpenRequestLogsFolder_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The folder sits under the application's base directory. CreateDirectory does nothing
            // if it exists, so Explorer always opens a real folder.
            string logsDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "requestlogs");
            Directory.CreateDirectory(logsDir);
            Process.Start("explorer.exe", logsDir);
        }

        private void DoOpenUserManagement()
        {
            dwa00020UserManagement frmUserManagement = new dwa00020UserManagement();
            frmUserManagement.ShowDialog(this);
        }

        private void MinimizeToTrayToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            this.DoMinimizeToTray();
        }

        /// <summary>
        /// Minimizes the window and shows the tray icon. The form stays out of the taskbar.
        /// </summary>
        private void DoMinimizeToTray()
        {
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.nfiMain.Visible = true;
        }

        /// <summary>
        /// Restores from minimized, centers and activates the window.
        /// </summary>
        private void DoShowForm()
        {
            Show();

            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;

            CenterToScreen();
            Activate();
            BringToFront();

            bool wasTopMost = TopMost;
            // Turning TopMost on and back to its old value raises the window above other
            // applications without leaving it topmost.
            TopMost = true;
            TopMost = wasTopMost;
            Focus();
        }

        private void PropertiesToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            DoShowForm();
        }

        private void CloseApplicationToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            DoCloseApplication();
        }

        /// <summary>
        /// The window is shown first so the confirmation has a visible owner. The flag is set only
        /// after the user confirms; declining leaves it false.
        /// </summary>
        private void DoCloseApplication()
        {
            if (WindowState == FormWindowState.Minimized || !Visible)
                DoShowForm();

            if (ModernDialog.ConfirmExit(this, Text))
            {
                FCanCloseApplication = true;
                WinApp.Exit();
            }
        }

        private void btnMinimized_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoMinimizeToTray();
        }

        private void btnRestartConnection_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Restarts only after the user confirms.
            if (ModernDialog.ConfirmRestart(this)) DoRestartApplication();
        }

        /// <summary>
        /// Exits without confirmation, because the request comes from outside through the
        /// close-request window.
        /// </summary>
        private void DoCloseFromExternalRequest()
        {
            FCanCloseApplication = true;
            WinApp.Exit();
        }

        /// <summary>
        /// Only UserClosing is cancelled while the flag is false. Other reasons, such as
        /// Application.Exit or a Windows shutdown, always run cleanup. Each cleanup step has its
        /// own catch, so one failure does not skip the rest.
        /// </summary>
        private void dwa00000_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!FCanCloseApplication && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            else
            {
                try
                {
                    if (FappHost != null) FappHost.Stop();
                }
                catch
                {
                }

                try
                {
                    nfiMain.Visible = false;
                }
                catch
                {
                }

                try
                {
                    LicenseAgentGuard.TerminateOwned();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Also disposes the tray icon and the close-request window, which is null if the form was
        /// never shown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.nfiMain.Dispose();
                if (FCloseRequestWindow != null) FCloseRequestWindow.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Modal connection settings. The application restarts only if the dialog reports that a
        /// restart is needed.
        /// </summary>
        private void btnSetupConnection_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            dwa00060ConfigInfoSetting frmSetting = new dwa00060ConfigInfoSetting();
            frmSetting.ShowDialog(this);

            if (frmSetting.IsNeedRestart) DoRestartApplication();
        }

        /// <summary>
        /// Creates and initializes the host on first use, then starts it on the _Init address. The
        /// designer makes this command, like Stop, visible only while the ribbon is being
        /// customized.
        /// </summary>
        private void btnStartConnection_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (this.FappHost == null)
                this.FappHost = new AppHost().Init() as AppHost;

            this.FappHost.Start(strMySelfHostIPAddress_Init);
        }

        private void btnStopConnection_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Does nothing if no host was ever created.
            if (this.FappHost != null)
                this.FappHost.Stop();
        }

        /// <summary>
        /// Builds the tray tooltip from a fixed label, the listening port and the CustomerName
        /// setting. A missing setting adds nothing, because null concatenates as empty.
        /// </summary>
        private void SetTrayNotifyIconText()
        {
            string strCompanyName = System.Configuration.ConfigurationManager.AppSettings["CustomerName"];
            string strPortNumber = this.GetPortNumberStringFromConfig();

            string strTrayIconText =
                "GalsaroWebAPI v2026.2B0001 " +
                strPortNumber + " " +
                strCompanyName;

            string strTrayIconTextInReal = string.Empty;
            // Cut to the 63-character limit that NotifyIcon.Text enforces on .NET Framework. A
            // 70-character string keeps its first 63 characters.
            if (strTrayIconText.Length > 63)
                strTrayIconTextInReal = strTrayIconText.Substring(0, 63);
            else
                strTrayIconTextInReal = strTrayIconText;

            this.nfiMain.Text = strTrayIconTextInReal;
        }

        public string GetPortNumberStringFromConfig()
        {
            string strMySelfHostIPAddress_Init = this.strMySelfHostIPAddress_Init;
            string strPortNumber = string.Empty;

            string input = strMySelfHostIPAddress_Init;
            string pattern = @":([0-9]+)/";
            Match match = Regex.Match(input, pattern);

            // When there is no match, group 1 has no captures, so the empty string is returned.
            if (match.Groups.Count > 0)
            {
                CaptureCollection myCaptures = match.Groups[1].Captures;
                if (myCaptures.Count > 0)
                {
                    strPortNumber = myCaptures[0].Value.ToString();
                }
            }

            return strPortNumber;
        }
    }
}
