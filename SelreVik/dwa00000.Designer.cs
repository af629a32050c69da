using DevExpress.XtraEditors;

namespace SelreVik
{
    partial class dwa00000
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dwa00000));
            this.ribbonControl1 = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.btnMinimized = new DevExpress.XtraBars.BarButtonItem();
            this.btnSetupConnection = new DevExpress.XtraBars.BarButtonItem();
            this.btnStartConnection = new DevExpress.XtraBars.BarButtonItem();
            this.btnStopConnection = new DevExpress.XtraBars.BarButtonItem();
            this.btnRestartConnection = new DevExpress.XtraBars.BarButtonItem();
            this.btnCheckUpdate = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenAPIUrl = new DevExpress.XtraBars.BarButtonItem();
            this.btnUserManagement = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenSwaggerUI = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenIntegrationGuide = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenRequestLogsFolder = new DevExpress.XtraBars.BarButtonItem();
            this.btnDarkMode = new DevExpress.XtraBars.BarToggleSwitchItem();
            this.btnLicenseInfo = new DevExpress.XtraBars.BarButtonItem();
            this.rbpMain = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.rbgFile = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rbgConnection = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rbgApplication = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rbgAppearance = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rbgLicenseInformation = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.nfiMain = new System.Windows.Forms.NotifyIcon(this.components);
            this.mnuSystemTray = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MinimizeToTrayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.CloseApplicationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xtraTabbedMdiManager1 = new DevExpress.XtraTabbedMdi.XtraTabbedMdiManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl1)).BeginInit();
            this.mnuSystemTray.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabbedMdiManager1)).BeginInit();
            this.SuspendLayout();
            this.ribbonControl1.AllowMinimizeRibbon = false;
            this.ribbonControl1.ExpandCollapseItem.Id = 0;
            this.ribbonControl1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbonControl1.ExpandCollapseItem,
            this.btnMinimized,
            this.btnSetupConnection,
            this.btnStartConnection,
            this.btnStopConnection,
            this.btnRestartConnection,
            this.btnCheckUpdate,
            this.btnOpenAPIUrl,
            this.btnUserManagement,
            this.btnOpenSwaggerUI,
            this.btnOpenIntegrationGuide,
            this.btnOpenRequestLogsFolder,
            this.btnDarkMode,
            this.btnLicenseInfo,
            this.ribbonControl1.SearchEditItem});
            this.ribbonControl1.Location = new System.Drawing.Point(0, 0);
            this.ribbonControl1.MaxItemId = 14;
            this.ribbonControl1.Name = "ribbonControl1";
            this.ribbonControl1.OptionsMenuMinWidth = 283;
            this.ribbonControl1.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.rbpMain});
            this.ribbonControl1.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonControl1.ShowDisplayOptionsMenuButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonControl1.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonControl1.ShowPageHeadersInFormCaption = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonControl1.ShowQatLocationSelector = false;
            this.ribbonControl1.ShowToolbarCustomizeItem = false;
            this.ribbonControl1.Size = new System.Drawing.Size(1080, 132);
            this.ribbonControl1.Toolbar.ShowCustomizeItem = false;
            this.ribbonControl1.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            this.btnMinimized.Caption = "Minimize";
            this.btnMinimized.Id = 1;
            this.btnMinimized.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnMinimized.ImageOptions.Image")));
            this.btnMinimized.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnMinimized.ImageOptions.LargeImage")));
            this.btnMinimized.Name = "btnMinimized";
            this.btnMinimized.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnMinimized_ItemClick);
            this.btnSetupConnection.Caption = "Setup";
            this.btnSetupConnection.Id = 2;
            this.btnSetupConnection.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSetupConnection.ImageOptions.Image")));
            this.btnSetupConnection.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnSetupConnection.ImageOptions.LargeImage")));
            this.btnSetupConnection.Name = "btnSetupConnection";
            this.btnSetupConnection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSetupConnection_ItemClick);
            this.btnStartConnection.Caption = "Start";
            this.btnStartConnection.Id = 3;
            this.btnStartConnection.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnStartConnection.ImageOptions.Image")));
            this.btnStartConnection.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnStartConnection.ImageOptions.LargeImage")));
            this.btnStartConnection.Name = "btnStartConnection";
            this.btnStartConnection.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInCustomizing;
            this.btnStartConnection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnStartConnection_ItemClick);
            this.btnStopConnection.Caption = "Stop";
            this.btnStopConnection.Id = 4;
            this.btnStopConnection.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnStopConnection.ImageOptions.Image")));
            this.btnStopConnection.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnStopConnection.ImageOptions.LargeImage")));
            this.btnStopConnection.Name = "btnStopConnection";
            this.btnStopConnection.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInCustomizing;
            this.btnStopConnection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnStopConnection_ItemClick);
            this.btnRestartConnection.Caption = "Restart";
            this.btnRestartConnection.Id = 5;
            this.btnRestartConnection.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnRestartConnection.ImageOptions.Image")));
            this.btnRestartConnection.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnRestartConnection.ImageOptions.LargeImage")));
            this.btnRestartConnection.Name = "btnRestartConnection";
            this.btnRestartConnection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnRestartConnection_ItemClick);
            this.btnCheckUpdate.Caption = "Check Updates";
            this.btnCheckUpdate.Id = 6;
            this.btnCheckUpdate.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnCheckUpdate.ImageOptions.Image")));
            this.btnCheckUpdate.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnCheckUpdate.ImageOptions.LargeImage")));
            this.btnCheckUpdate.Name = "btnCheckUpdate";
            this.btnCheckUpdate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnCheckUpdate_ItemClick);
            this.btnOpenAPIUrl.Caption = "Open API Url";
            this.btnOpenAPIUrl.Id = 7;
            this.btnOpenAPIUrl.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenAPIUrl.ImageOptions.Image")));
            this.btnOpenAPIUrl.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnOpenAPIUrl.ImageOptions.LargeImage")));
            this.btnOpenAPIUrl.Name = "btnOpenAPIUrl";
            this.btnOpenAPIUrl.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnOpenAPIUrl_ItemClick);
            this.btnUserManagement.Caption = "User Management";
            this.btnUserManagement.Id = 8;
            this.btnUserManagement.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnUserManagement.ImageOptions.Image")));
            this.btnUserManagement.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnUserManagement.ImageOptions.LargeImage")));
            this.btnUserManagement.Name = "btnUserManagement";
            this.btnUserManagement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnUserManagement_ItemClick);
            this.btnOpenSwaggerUI.Caption = "API Explorer";
            this.btnOpenSwaggerUI.Id = 9;
            this.btnOpenSwaggerUI.Name = "btnOpenSwaggerUI";
            this.btnOpenSwaggerUI.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnOpenSwaggerUI_ItemClick);
            this.btnOpenIntegrationGuide.Caption = "Integration Guide";
            this.btnOpenIntegrationGuide.Id = 10;
            this.btnOpenIntegrationGuide.Name = "btnOpenIntegrationGuide";
            this.btnOpenIntegrationGuide.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnOpenIntegrationGuide_ItemClick);
            this.btnOpenRequestLogsFolder.Caption = "Request Logs Folder";
            this.btnOpenRequestLogsFolder.Id = 11;
            this.btnOpenRequestLogsFolder.Name = "btnOpenRequestLogsFolder";
            this.btnOpenRequestLogsFolder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnOpenRequestLogsFolder_ItemClick);
            this.btnDarkMode.Caption = "Dark Mode";
            this.btnDarkMode.EditorToThumbWidthRatio = 1.75F;
            this.btnDarkMode.Id = 12;
            this.btnDarkMode.Name = "btnDarkMode";
            this.btnDarkMode.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDarkMode_CheckedChanged);
            this.btnLicenseInfo.Caption = "License Status";
            this.btnLicenseInfo.Id = 13;
            this.btnLicenseInfo.Name = "btnLicenseInfo";
            this.btnLicenseInfo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnLicenseInfo_ItemClick);
            this.rbpMain.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.rbgFile,
            this.rbgConnection,
            this.rbgApplication,
            this.rbgAppearance,
            this.rbgLicenseInformation});
            this.rbpMain.Name = "rbpMain";
            this.rbpMain.Text = "Main";
            this.rbgFile.ItemLinks.Add(this.btnMinimized);
            this.rbgFile.Name = "rbgFile";
            this.rbgFile.Text = "File";
            this.rbgConnection.ItemLinks.Add(this.btnSetupConnection);
            this.rbgConnection.ItemLinks.Add(this.btnStartConnection);
            this.rbgConnection.ItemLinks.Add(this.btnStopConnection);
            this.rbgConnection.ItemLinks.Add(this.btnRestartConnection);
            this.rbgConnection.Name = "rbgConnection";
            this.rbgConnection.Text = "Connection";
            this.rbgApplication.ItemLinks.Add(this.btnUserManagement);
            this.rbgApplication.ItemLinks.Add(this.btnOpenAPIUrl);
            this.rbgApplication.ItemLinks.Add(this.btnOpenSwaggerUI);
            this.rbgApplication.ItemLinks.Add(this.btnOpenIntegrationGuide);
            this.rbgApplication.ItemLinks.Add(this.btnOpenRequestLogsFolder);
            this.rbgApplication.ItemLinks.Add(this.btnCheckUpdate, true);
            this.rbgApplication.Name = "rbgApplication";
            this.rbgApplication.Text = "Application";
            this.rbgAppearance.ItemLinks.Add(this.btnDarkMode);
            this.rbgAppearance.Name = "rbgAppearance";
            this.rbgAppearance.Text = "Appearance";
            this.rbgLicenseInformation.Name = "rbgLicenseInformation";
            this.rbgLicenseInformation.ItemLinks.Add(this.btnLicenseInfo);
            this.rbgLicenseInformation.Text = "License Information";
            this.nfiMain.ContextMenuStrip = this.mnuSystemTray;
            this.nfiMain.Icon = ((System.Drawing.Icon)(resources.GetObject("nfiMain.Icon")));
            this.nfiMain.Text = "Smart GalsaRo Web API";
            this.nfiMain.DoubleClick += new System.EventHandler(this.nfiMain_DoubleClick);
            this.mnuSystemTray.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mnuSystemTray.ShowImageMargin = false;
            this.mnuSystemTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MinimizeToTrayToolStripMenuItem,
            this.PropertiesToolStripMenuItem,
            this.ToolStripSeparator1,
            this.CloseApplicationToolStripMenuItem});
            this.mnuSystemTray.Name = "mnuSystemTray";
            this.mnuSystemTray.Size = new System.Drawing.Size(168, 76);
            this.MinimizeToTrayToolStripMenuItem.Name = "MinimizeToTrayToolStripMenuItem";
            this.MinimizeToTrayToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.MinimizeToTrayToolStripMenuItem.Text = "Minimize to Tray";
            this.MinimizeToTrayToolStripMenuItem.Click += new System.EventHandler(this.MinimizeToTrayToolStripMenuItem_Click);
            this.PropertiesToolStripMenuItem.Name = "PropertiesToolStripMenuItem";
            this.PropertiesToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.PropertiesToolStripMenuItem.Text = "Show";
            this.PropertiesToolStripMenuItem.Click += new System.EventHandler(this.PropertiesToolStripMenuItem_Click);
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(164, 6);
            this.CloseApplicationToolStripMenuItem.Name = "CloseApplicationToolStripMenuItem";
            this.CloseApplicationToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.CloseApplicationToolStripMenuItem.Text = "Close Application";
            this.CloseApplicationToolStripMenuItem.Click += new System.EventHandler(this.CloseApplicationToolStripMenuItem_Click);
            this.xtraTabbedMdiManager1.MdiParent = this;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1080, 720);
            this.ControlBox = false;
            this.Controls.Add(this.ribbonControl1);
            this.DoubleBuffered = true;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("dwa00000.IconOptions.Icon")));
            this.IsMdiContainer = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dwa00000";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SmartAcc GalsaRo Web API";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dwa00000_FormClosing);
            this.Load += new System.EventHandler(this.dwa00000_Load);
            this.Shown += new System.EventHandler(this.dwa00000_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl1)).EndInit();
            this.mnuSystemTray.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabbedMdiManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl1;
        private DevExpress.XtraBars.Ribbon.RibbonPage rbpMain;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rbgFile;
        private DevExpress.XtraBars.BarButtonItem btnMinimized;
        private DevExpress.XtraBars.BarButtonItem btnSetupConnection;
        private DevExpress.XtraBars.BarButtonItem btnStartConnection;
        private DevExpress.XtraBars.BarButtonItem btnStopConnection;
        private DevExpress.XtraBars.BarButtonItem btnRestartConnection;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rbgConnection;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rbgApplication;
        private DevExpress.XtraBars.BarButtonItem btnOpenSwaggerUI;
        private DevExpress.XtraBars.BarButtonItem btnOpenIntegrationGuide;
        private DevExpress.XtraBars.BarButtonItem btnOpenRequestLogsFolder;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rbgLicenseInformation;
        private DevExpress.XtraBars.BarButtonItem btnLicenseInfo;
        private DevExpress.XtraBars.BarButtonItem btnCheckUpdate;
        private DevExpress.XtraBars.BarButtonItem btnOpenAPIUrl;
        private DevExpress.XtraBars.BarButtonItem btnUserManagement;
        private DevExpress.XtraBars.BarToggleSwitchItem btnDarkMode;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rbgAppearance;
        internal System.Windows.Forms.NotifyIcon nfiMain;
        internal System.Windows.Forms.ContextMenuStrip mnuSystemTray;
        internal System.Windows.Forms.ToolStripMenuItem MinimizeToTrayToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem PropertiesToolStripMenuItem;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
        internal System.Windows.Forms.ToolStripMenuItem CloseApplicationToolStripMenuItem;
        private DevExpress.XtraTabbedMdi.XtraTabbedMdiManager xtraTabbedMdiManager1;

    }
}
