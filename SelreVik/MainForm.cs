/*
 * Runs a desktop shell around a ServiceStack AppHost: the constructor starts the host at the
 * address in the MySelfHostIPAddress_Init setting, and the Start, Stop, Setup and Restart ribbon
 * buttons drive it afterwards. The window starts minimized and lives in the tray. FormClosing
 * cancels ordinary closes, so every real exit or restart first sets FCanCloseApplication and then
 * calls Application.Exit or Application.Restart. When first shown, the form opens the connection
 * configuration child window and initialises system tables and version data, reporting any failure
 * in a message box.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Configuration;
using ServiceStack;

namespace SelreVik
{
    public partial class MainForm : DevExpress.XtraEditors.XtraForm
    {
        public MainForm()
        {
            InitializeComponent();

            this.ShowInTaskbar = false;
            // Starting minimized with the tray icon visible keeps the form out of sight, and with
            // ShowInTaskbar off the tray icon is the only way back to it.
            DoMinimizeToTray();
            // Until a confirmed exit or restart sets this, FormClosing cancels every close except a
            // Windows logoff or shutdown, and the window stays in the tray.
            FCanCloseApplication = false;

            var strMySelfHostIPAddress = ConfigurationManager.AppSettings["MySelfHostIPAddress"].ToString();
            this.Text = string.Format("SmartAcc {0} v{1} Build {2}", "GalsaRo Web API", "2024.3", "0000");

            // SetTrayNotifyIconText reads strMySelfHostIPAddress_Init, which is already set here
            // because field initializers run before the constructor body.
            SetTrayNotifyIconText();

            //-- Spin up AppHost
            FappHost = new AppHost();
            // Init must run before Start. The host starts on the _Init address, while the browser
            // buttons open the separate MySelfHostIPAddress setting.
            FappHost.Init().Start(strMySelfHostIPAddress_Init);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
        }

        // --- BTN CLICK ---
        private void btnCheckUpdates_Click(object sender, EventArgs e)
        {
            SmartUpdaterInfo.OpenSmartUpdater();
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Runs on Shown rather than in the constructor, so the MDI child and any error box
            // appear only after the form has been created and shown.
            DoInitData();
        }

        private void btnOpenAPIUrl_Click(object sender, EventArgs e)
        {
            DoOpenAPIUrl();
        }

        private bool FCanCloseApplication;
        private AppHost FappHost;

        private void btnCheckUpdate_ItemClick(object sender, ItemClickEventArgs e)
        {
            SmartUpdaterInfo.OpenSmartUpdater();
        }

        private void btnOpenAPIUrl_ItemClick(object sender, ItemClickEventArgs e)
        {
            var strMySelfHostIPAddress = ConfigurationManager.AppSettings["MySelfHostIPAddress"].ToString();

            Process.Start(strMySelfHostIPAddress);
        }

        private void btnUserManagement_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoOpenUserManagement();
        }

        // System Tray
        private void nfiMain_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the tray icon toggles the window: a minimized form is restored and
            // centred, and any other state is minimized back to the tray.
            if (this.WindowState == FormWindowState.Minimized)
            {
                DoShowForm();
            }
            else
            {
                DoMinimizeToTray();
            }
        }
        /// <summary>
        /// Opens the configuration window as a tabbed MDI child, then initialises system tables and
        /// runs version control in that order. If the first call throws, the second is skipped, and
        /// the error text is shown without stopping the application.
        /// </summary>
        private void DoInitData()
        {
            //-- Configuration Database Connection Info
            var GalsaroWebAPIConfigInfo = new dwa00050ConfigInfo();
            GalsaroWebAPIConfigInfo.MdiParent = this;
            GalsaroWebAPIConfigInfo.Show();

            try
            {
                SmartUpdaterInfo.InitSystemTablesAndData();
                SmartUpdaterInfo.VersionControl();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    string.Format("Unable to initiate system default data. Please ensure database connection string is configured correctly.{0}{1}", Environment.NewLine, ex.Message),
                    "SmartUpdaterInfo",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void DoOpenAPIUrl()
        {
            var strMySelfHostIPAddress = ConfigurationManager.AppSettings["MySelfHostIPAddress"].ToString();
            Process.Start(strMySelfHostIPAddress);
        }

        private void DoOpenUserManagement()
        {
            var UserManagement = new dwa00020UserManagement();
            UserManagement.ShowDialog();
        }

        #region " SYSTEM TRAY "
        private void MinimizeToTrayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoMinimizeToTray();
        }

        /// <summary>
        /// This only minimizes and does not hide the form. Nothing in this form sets the tray icon
        /// back to invisible, so it stays shown from here on.
        /// </summary>
        private void DoMinimizeToTray()
        {
            this.WindowState = FormWindowState.Minimized;
            this.nfiMain.Visible = true;
        }

        private void DoShowForm()
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.CenterToScreen();
        }

        private void PropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoShowForm();
        }

        private void CloseApplicationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoCloseApplication();
        }

        /// <summary>
        /// Only a Yes answer sets the flag. It must be set before Application.Exit, which raises
        /// FormClosing, where a false flag would cancel the exit.
        /// </summary>
        private void DoCloseApplication()
        {
            if (MessageBox.Show("Are you sure you want to exit the program?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                FCanCloseApplication = true;
                Application.Exit();
            }
        }
        #endregion

        private void btnMinimized_ItemClick(object sender, ItemClickEventArgs e)
        {
            DoMinimizeToTray();
        }

        private void btnRestartConnection_ItemClick(object sender, ItemClickEventArgs e)
        {
            // As with exit, the flag is set first so that FormClosing lets Application.Restart
            // close this instance.
            if (MessageBox.Show("Are you sure you want to restart the program?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                FCanCloseApplication = true;
                Application.Restart();
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!FCanCloseApplication && e.CloseReason != CloseReason.WindowsShutDown)
            {
                e.Cancel = true;
            }
            else
            {
                // The host is stopped only on a real exit, restart or session end, never on a cancelled close.
                FappHost.Stop();
            }
        }

        /// <summary>
        /// Disposing the tray icon removes it from the notification area when the form goes away.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                nfiMain.Dispose();
            }
            base.Dispose(disposing);
        }

        private void btnSetupConnection_ItemClick(object sender, ItemClickEventArgs e)
        {
            var ConfigInfoSetting = new dwa00060ConfigInfoSetting();
            ConfigInfoSetting.ShowDialog();

            // ShowDialog blocks until the settings window closes. A restart happens only when that
            // window reports IsNeedRestart, with the close flag set so FormClosing allows it.
            if (ConfigInfoSetting.IsNeedRestart == true)
            {
                FCanCloseApplication = true;
                Application.Restart();
            }
        }

        private void btnStartConnection_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Starts the host again on the same _Init address used at startup.
            FappHost.Start(strMySelfHostIPAddress_Init);
        }

        private void btnStopConnection_ItemClick(object sender, ItemClickEventArgs e)
        {
            FappHost.Stop();
        }

        /// <summary>
        /// Host address read once when the form is created. The constructor, the Start button and
        /// the tray text all use this value, so a changed setting takes effect only after a
        /// restart.
        /// </summary>
        private string strMySelfHostIPAddress_Init = ConfigurationManager.AppSettings["MySelfHostIPAddress_Init"].ToString();

        private void SetTrayNotifyIconText()
        {
            var strCustomerName = ConfigurationManager.AppSettings["CustomerName"];
            var strMySelfHostIPAddress = GetPortNumberStringFromConfig();
            // The tooltip shows product, version with build, port and customer name. A missing
            // CustomerName setting yields null, which string.Format writes as empty text.
            var strTrayNotifyIconText = string.Format("{0} v{1} {2} {3}", "GalsaroWebAPI", "2024.3" + "B" + "0000", strMySelfHostIPAddress, strCustomerName);

            var strTrayNotifyIconShortText = String.Empty;
            // NotifyIcon.Text rejects strings over 63 characters. With a 4-digit port the prefix
            // "GalsaroWebAPI v2024.3B0000 8080 " uses 32, leaving 31 for the customer name.
            if (strTrayNotifyIconText.Length > 63)
            {
                strTrayNotifyIconShortText = strTrayNotifyIconText.Substring(0, 63);
            }
            else
            {
                strTrayNotifyIconShortText = strTrayNotifyIconText;
            }

            this.nfiMain.Text = strTrayNotifyIconShortText;
        }

        public string GetPortNumberStringFromConfig()
        {
            string strMySelfHostIPAddress = strMySelfHostIPAddress_Init;

            string str_MySelfHostPortNumber_Init = string.Empty;
            string strRegExp = @":([0-9]+)/";
            Match str_MySelfHost_Init_Match = Regex.Match(strMySelfHostIPAddress, strRegExp);
            // A failed match still reports both groups, so the capture count of group 1 is what
            // shows whether a port was found.
            if (str_MySelfHost_Init_Match.Groups.Count > 0)
            {
                CaptureCollection myCaptures = str_MySelfHost_Init_Match.Groups[1].Captures;
                if (myCaptures.Count > 0)
                {
                    str_MySelfHostPortNumber_Init = myCaptures[0].Value.ToString();
                }
            }

            return str_MySelfHostPortNumber_Init;
        }
    }
}
