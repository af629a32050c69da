/*
 * Shows and edits the application's settings: a customer name, two service URLs, a request-logging
 * flag, and a SQL Server connection string kept under a named entry in the executable's
 * configuration file. The constructor runs the designer's InitializeComponent and then
 * BuildModernLayout, which clears the designer arrangement and re-hosts the designer editors,
 * together with new database editors, in a header, a scrolling page and a footer. When the form is
 * shown, DoInitData fills the editors through ConfigurationManager and keeps the parsed connection
 * string in FConnectionStringBuilder. BuildConnectionStringFromFields starts from a copy of that
 * parsed string. The load, test and save handlers each disable all three buttons while their
 * asynchronous connection runs. Save writes the configuration only after a test connection opens.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace SelreVik
{
    public partial class dwa00060ConfigInfoSetting : basedClass.smartScreenBase
    {
        /// <summary>
        /// The first four are appSettings keys and CONNECTIONSTRING_NAME is the connectionStrings
        /// entry name; DoInitData reads them and SaveSetting writes them, so renaming one changes
        /// both the entry that is loaded and the entry that is saved.
        /// </summary>
        const string MYSELFHOST_IPADDRESS_INIT = "MySelfHostIPAddress_Init";
        const string MYSELFHOST_IPADDRESS = "MySelfHostIPAddress";
        const string CUSTOMER_NAME = "CustomerName";
        const string CONNECTIONSTRING_NAME = "GalsaRo";
        const string ENABLE_REQUEST_LOGGING = "EnableRequestLogging";
        /// <summary>
        /// These editors are created in code by BuildModernLayout, not by the designer, so they
        /// stay null until the constructor has run it.
        /// </summary>
        private TextEdit txtServerName;
        private ComboBoxEdit cmbDatabase;
        private TextEdit txtUsername;
        private TextEdit txtPassword;
        private CheckEdit chkWindowsAuthentication;
        private SimpleButton btnLoadDatabases;
        private SimpleButton btnTestConnection;
        /// <summary>
        /// Set by DoInitData from the stored connection string; while it is null,
        /// BuildConnectionStringFromFields starts from an empty builder instead.
        /// </summary>
        private System.Data.SqlClient.SqlConnectionStringBuilder FConnectionStringBuilder;
        /// <summary>
        /// The containers are kept as fields so UpdateSetupLayout can reposition them each time the
        /// page is resized.
        /// </summary>
        private Panel FSetupPage;
        private Panel FSetupHeader;
        private Panel FSetupFooter;
        private TableLayoutPanel FSetupContent;
        private TableLayoutPanel FSetupHeading;
        private TableLayoutPanel FSetupActions;
        /// <summary>
        /// True only while UpdateSetupLayout is running; it stops a nested call from starting a
        /// second pass partway through the first.
        /// </summary>
        private bool FUpdatingLayout;

        /// <summary>
        /// The fallback is used only when the key is absent; a key that exists with an empty value
        /// returns the empty string.
        /// </summary>
        private static string GetAppSetting(string key, string fallback = "")
        {
            var value = ConfigurationManager.AppSettings[key];
            return value ?? fallback;
        }

        /// <summary>
        /// Set to true only by a successful save, just before Close; it stays false when the form
        /// is closed in any other way.
        /// </summary>
        public bool IsNeedRestart { get; set; }

        public dwa00060ConfigInfoSetting()
        {
            // InitializeComponent must run first, because BuildModernLayout reuses
            // txtCustomerName, txtHostAddressInit, txtHostAddress, txtEnableRequestLogging and
            // btn_save, which it creates.
            InitializeComponent();
            BuildModernLayout();
        }

        private void BuildModernLayout()
        {
            SuspendLayout();
            // This clears every designer control from the form. Only the editors and the button
            // reused below are added back, so txtConnectionString and the designer labels stay out
            // of the layout.
            Controls.Clear();

            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            SizeGripStyle = SizeGripStyle.Hide;

            // The size is clamped to the primary screen's working area. For example, a 1366x728
            // area gives a client size of 780x648, and a 700x600 area gives a client size of
            // 640x520 and a minimum size of 680x500.
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(780, workingArea.Width - 60), Math.Min(650, workingArea.Height - 80));
            MinimumSize = new Size(Math.Min(680, workingArea.Width), Math.Min(500, workingArea.Height));

            txtServerName = new TextEdit();
            cmbDatabase = new ComboBoxEdit();
            txtUsername = new TextEdit();
            txtPassword = new TextEdit();
            chkWindowsAuthentication = new CheckEdit();
            btnLoadDatabases = new SimpleButton();
            btnTestConnection = new SimpleButton();

            ConfigureTextField(txtCustomerName);
            ConfigureTextField(txtHostAddressInit);
            ConfigureTextField(txtHostAddress);
            ConfigureTextField(txtServerName);
            ConfigureTextField(cmbDatabase);
            ConfigureTextField(txtUsername);
            ConfigureTextField(txtPassword);

            // Masks the typed password with a filled circle character.
            txtPassword.Properties.PasswordChar = '\u25CF';
            // Standard style lets the user type a database name as well as pick one that
            // btnLoadDatabases_Click has loaded.
            cmbDatabase.Properties.TextEditStyle = TextEditStyles.Standard;

            ConfigureCheckField(chkWindowsAuthentication, "Use Windows Authentication");
            // Keeps the username and password editors enabled only while SQL Server authentication
            // is selected.
            chkWindowsAuthentication.CheckedChanged += chkWindowsAuthentication_CheckedChanged;
            ConfigureCheckField(txtEnableRequestLogging, "Enabled");

            btnLoadDatabases.Text = "Load Databases";
            btnLoadDatabases.Dock = DockStyle.Fill;
            btnLoadDatabases.Margin = new Padding(10, 4, 0, 4);
            ConfigureActionButton(btnLoadDatabases);
            btnLoadDatabases.Click += btnLoadDatabases_Click;

            btnTestConnection.Text = "Test Connection";
            btnTestConnection.Size = new Size(140, 38);
            ConfigureActionButton(btnTestConnection);
            btnTestConnection.Click += btnTestConnection_Click;

            // A doubled ampersand shows as a single "&", because a lone one would mark a mnemonic
            // key.
            btn_save.Text = "Save && Restart";
            btn_save.Size = new Size(148, 38);
            btn_save.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            btn_save.Appearance.Font = new Font("Segoe UI Semibold", 10F, FontStyle.Bold);
            btn_save.Appearance.BackColor = Color.FromArgb(37, 99, 235);
            btn_save.Appearance.ForeColor = Color.White;
            btn_save.Appearance.Options.UseFont = true;
            btn_save.Appearance.Options.UseBackColor = true;
            btn_save.Appearance.Options.UseForeColor = true;

            FSetupHeader = new Panel();
            FSetupHeader.Dock = DockStyle.Top;
            FSetupHeader.Height = 86;
            FSetupHeader.BackColor = Color.White;
            FSetupHeader.TabStop = false;

            // Two rows: the title takes a fixed 34 pixels and the description fills the rest of
            // the 86-pixel header.
            FSetupHeading = new TableLayoutPanel();
            FSetupHeading.ColumnCount = 1;
            FSetupHeading.RowCount = 2;
            FSetupHeading.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
            FSetupHeading.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            LabelControl headerLabel = CreateHeaderLabel("Configuration setup", 0, 0, 16F, FontStyle.Bold, Color.FromArgb(26, 39, 64));
            LabelControl descriptionLabel = CreateHeaderLabel("Service addresses and SQL Server connection", 0, 0, 9.5F, FontStyle.Regular, Color.FromArgb(101, 116, 139));
            headerLabel.Dock = DockStyle.Fill;
            descriptionLabel.Dock = DockStyle.Fill;

            FSetupHeading.Controls.Add(headerLabel, 0, 0);
            FSetupHeading.Controls.Add(descriptionLabel, 0, 1);
            FSetupHeader.Controls.Add(FSetupHeading);

            FSetupPage = new Panel();
            FSetupPage.Dock = DockStyle.Fill;
            FSetupPage.BackColor = Color.White;
            FSetupPage.AutoScroll = true;
            FSetupPage.TabIndex = 0;

            // Column 0 holds the labels, column 1 stretches, and the 135-pixel column 2 holds
            // btnLoadDatabases on row 8. Fields added with spanField set also cover column 2.
            FSetupContent = new TableLayoutPanel();
            FSetupContent.BackColor = Color.White;
            FSetupContent.Size = new Size(732, 438);
            FSetupContent.MinimumSize = new Size(590, 438);
            FSetupContent.Margin = Padding.Empty;
            FSetupContent.ColumnCount = 3;
            FSetupContent.RowCount = 12;
            FSetupContent.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            FSetupContent.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            FSetupContent.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 135F));

            // The twelve absolute heights add up to 438 (28+42+42+42+34+20+28+42+42+34+42+42),
            // which matches the fixed content height set above, so adding a row means raising
            // RowCount, this list and that height together.
            foreach (float rowHeight in new float[] { 28F, 42F, 42F, 42F, 34F, 20F, 28F, 42F, 42F, 34F, 42F, 42F })
            {
                FSetupContent.RowStyles.Add(new RowStyle(SizeType.Absolute, rowHeight));
            }

            AddSectionHeading(FSetupContent, 0, "Service settings");
            AddFormRow(FSetupContent, 1, "Customer name", txtCustomerName, true);
            AddFormRow(FSetupContent, 2, "Listening address", txtHostAddressInit, true);
            AddFormRow(FSetupContent, 3, "Access URL", txtHostAddress, true);
            AddFormRow(FSetupContent, 4, "Request logging", txtEnableRequestLogging, true);

            // Fills the 20-pixel row 5; the 9-pixel top margin pushes the 1-pixel line roughly to
            // the middle of that row.
            Panel sectionSeparator = new Panel();
            sectionSeparator.Dock = DockStyle.Top;
            sectionSeparator.Height = 1;
            sectionSeparator.Margin = new Padding(0, 9, 0, 0);
            sectionSeparator.BackColor = Color.FromArgb(226, 232, 240);
            FSetupContent.Controls.Add(sectionSeparator, 0, 5);
            FSetupContent.SetColumnSpan(sectionSeparator, 3);

            AddSectionHeading(FSetupContent, 6, "Database connection");
            AddFormRow(FSetupContent, 7, "SQL Server", txtServerName, true);
            // Not spanned, so column 2 of this row stays free for the Load Databases button added
            // next.
            AddFormRow(FSetupContent, 8, "Database", cmbDatabase, false);
            FSetupContent.Controls.Add(btnLoadDatabases, 2, 8);
            AddFormRow(FSetupContent, 9, "Authentication", chkWindowsAuthentication, true);
            AddFormRow(FSetupContent, 10, "Username", txtUsername, true);
            AddFormRow(FSetupContent, 11, "Password", txtPassword, true);

            FSetupPage.Controls.Add(FSetupContent);

            FSetupFooter = new Panel();
            FSetupFooter.Dock = DockStyle.Bottom;
            FSetupFooter.Height = 76;
            FSetupFooter.BackColor = Color.White;
            FSetupFooter.TabIndex = 1;

            Panel footerSeparator = new Panel();
            footerSeparator.Dock = DockStyle.Top;
            footerSeparator.Height = 1;
            footerSeparator.BackColor = Color.FromArgb(226, 232, 240);
            FSetupFooter.Controls.Add(footerSeparator);

            // The right column is fixed at 304 pixels, which fits the buttons: 148 for save, plus
            // a 10-pixel gap, plus 140 for the test button, makes 298.
            FSetupActions = new TableLayoutPanel();
            FSetupActions.ColumnCount = 2;
            FSetupActions.RowCount = 1;
            FSetupActions.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            FSetupActions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            FSetupActions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 304F));

            LabelControl footerLabel = CreateHeaderLabel("Changes take effect after restarting.", 0, 0, 9F, FontStyle.Regular, Color.FromArgb(101, 116, 139));
            footerLabel.Dock = DockStyle.Fill;
            footerLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            footerLabel.Margin = new Padding(0, 0, 16, 0);
            FSetupActions.Controls.Add(footerLabel, 0, 0);

            FlowLayoutPanel actionButtons = new FlowLayoutPanel();
            actionButtons.Dock = DockStyle.Fill;
            actionButtons.Margin = Padding.Empty;
            // With right-to-left flow, the first button added (btn_save) sits at the right edge
            // and btnTestConnection sits to its left; btn_save's 10-pixel left margin makes the
            // gap between them.
            actionButtons.FlowDirection = FlowDirection.RightToLeft;
            actionButtons.WrapContents = false;
            btn_save.Margin = new Padding(10, 0, 0, 0);
            btnTestConnection.Margin = Padding.Empty;
            actionButtons.Controls.Add(btn_save);
            actionButtons.Controls.Add(btnTestConnection);
            FSetupActions.Controls.Add(actionButtons, 1, 0);
            FSetupFooter.Controls.Add(FSetupActions);

            // TabIndex orders controls only among siblings in the same container. The fields are
            // numbered 0–9 inside FSetupContent and the buttons 0–1 inside their flow panel, while
            // FSetupPage (0) and FSetupFooter (1) put the fields ahead of the buttons.
            txtCustomerName.TabIndex = 0;
            txtHostAddressInit.TabIndex = 1;
            txtHostAddress.TabIndex = 2;
            txtEnableRequestLogging.TabIndex = 3;
            txtServerName.TabIndex = 4;
            cmbDatabase.TabIndex = 5;
            btnLoadDatabases.TabIndex = 6;
            chkWindowsAuthentication.TabIndex = 7;
            txtUsername.TabIndex = 8;
            txtPassword.TabIndex = 9;
            btnTestConnection.TabIndex = 0;
            btn_save.TabIndex = 1;

            // Docked controls are laid out in reverse z-order, so the header and footer, added
            // after the page, claim their edges first and the Fill page takes the space left
            // between them.
            Controls.Add(FSetupPage);
            Controls.Add(FSetupHeader);
            Controls.Add(FSetupFooter);
            // Recenters the content whenever the scrolling page changes size.
            FSetupPage.SizeChanged += (sender, args) => UpdateSetupLayout();
            AppThemeManager.ApplyTo(this);
            ResumeLayout(true);
            // Runs a first positioning pass directly instead of waiting for a size change.
            UpdateSetupLayout();
        }

        #region "Override/ hide design from this auto generated by .net"
        /// <summary>
        /// components holds only the designer's non-visual components; base.Dispose releases the
        /// form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Centers the content grid horizontally in the page and aligns the heading and the footer
        /// actions to the same left edge and width. At scale 1 with a page 1000 pixels wide, side
        /// is 24, the width is max(590, min(920, 952)) = 920 and the left edge is 40. At 600 pixels
        /// the width is held at 590 and the left edge at 24, and AutoScroll then adds a horizontal
        /// scrollbar.
        /// </summary>
        private void UpdateSetupLayout()
        {
            if (FUpdatingLayout || FSetupContent == null) return;

            FUpdatingLayout = true;
            try
            {
                // Takes the ratio of column 0's current width to the 150 pixels it was built with,
                // so any scaling applied to the grid also scales the offsets; with no scaling the
                // ratio is 1.
                float scale = FSetupContent.ColumnStyles[0].Width / 150F;
                int side = (int)Math.Round(24F * scale);
                int contentWidth = Math.Max(
                    FSetupContent.MinimumSize.Width,
                    Math.Min((int)Math.Round(920F * scale), FSetupPage.ClientSize.Width - (side * 2)));
                int contentLeft = Math.Max(side, (FSetupPage.ClientSize.Width - contentWidth) / 2);
                // AutoScrollPosition is zero or negative once the page is scrolled, so adding it
                // keeps the grid at its scrolled place instead of snapping it back to the top.
                Point scrollPosition = FSetupPage.AutoScrollPosition;
                FSetupContent.SetBounds(
                    contentLeft + scrollPosition.X,
                    scrollPosition.Y,
                    contentWidth,
                    FSetupContent.Height);
                // Adds the side gap on the right and 18 scaled pixels below to the scrollable
                // extent.
                FSetupPage.AutoScrollMargin = new Size(side, (int)Math.Round(18F * scale));
                // Places the heading and the actions inside the fixed 86-pixel header and 76-pixel
                // footer. At scale 1, the heading gets y 14 and height 58, and the actions get y
                // 19 and height 38.
                FSetupHeading.SetBounds(contentLeft, (int)Math.Round(14F * scale), contentWidth, FSetupHeader.Height - (int)Math.Round(28F * scale));
                FSetupActions.SetBounds(contentLeft, (int)Math.Round(19F * scale), contentWidth, FSetupFooter.Height - (int)Math.Round(38F * scale));
                FSetupPage.PerformLayout();
            }
            finally
            {
                FUpdatingLayout = false;
            }
        }

        /// <summary>
        /// Adds a bold heading that spans all three columns of the given row.
        /// </summary>
        private static void AddSectionHeading(TableLayoutPanel layout, int row, string text)
        {
            LabelControl heading = CreateHeaderLabel(text, 0, 0, 10.5F, FontStyle.Bold, Color.FromArgb(26, 39, 64));
            heading.Dock = DockStyle.Fill;
            layout.Controls.Add(heading, 0, row);
            layout.SetColumnSpan(heading, 3);
        }

        /// <summary>
        /// Fills the check box's cell with no margin and gives it a caption in a 10-point font.
        /// </summary>
        private static void ConfigureCheckField(CheckEdit field, string caption)
        {
            field.Text = caption;
            field.Dock = DockStyle.Fill;
            field.Margin = Padding.Empty;
            field.Properties.Appearance.Font = new Font("Segoe UI", 10F);
            field.Properties.Appearance.ForeColor = Color.FromArgb(30, 41, 59);
            field.Properties.Appearance.Options.UseFont = true;
            field.Properties.Appearance.Options.UseForeColor = true;
        }

        private static void ConfigureActionButton(SimpleButton button)
        {
            button.Appearance.Font = new Font("Segoe UI", 9.5F);
            button.Appearance.Options.UseFont = true;
        }

        /// <summary>
        /// x and y only set Location, which every caller here overrides with Dock Fill; a bold
        /// style switches the font to the Semibold face.
        /// </summary>
        private static LabelControl CreateHeaderLabel(
            string text,
            int x,
            int y,
            float size,
            FontStyle style,
            Color color)
        {
            LabelControl label = new LabelControl();
            label.Text = text;
            label.Location = new Point(x, y);
            label.AutoSizeMode = LabelAutoSizeMode.Horizontal;
            label.AutoEllipsis = true;
            label.Margin = Padding.Empty;
            label.TabStop = false;
            label.Appearance.Font = new Font(
                style == FontStyle.Bold ? "Segoe UI Semibold" : "Segoe UI",
                size,
                style);
            label.Appearance.ForeColor = color;
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            label.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            return label;
        }

        /// <summary>
        /// AutoHeight off lets the editor take its row height minus the 4-pixel top and bottom
        /// margins, which is 34 pixels for a 42-pixel row.
        /// </summary>
        private static void ConfigureTextField(TextEdit field)
        {
            field.Dock = DockStyle.Fill;
            field.Margin = new Padding(0, 4, 0, 4);
            field.Properties.AutoHeight = false;
            field.Properties.BorderStyle = BorderStyles.NoBorder;
            field.Properties.Appearance.Font = new Font("Segoe UI", 10F);
            field.Properties.Appearance.Options.UseFont = true;
        }

        /// <summary>
        /// Right-hand margin of 14 pixels keeps the label text clear of the field next to it; long
        /// text is cut with an ellipsis.
        /// </summary>
        private static LabelControl CreateFieldLabel(string text)
        {
            LabelControl label = new LabelControl();
            label.Text = text;
            label.AutoSizeMode = LabelAutoSizeMode.Horizontal;
            label.AutoEllipsis = true;
            label.TabStop = false;
            label.Dock = DockStyle.Fill;
            label.Margin = new Padding(0, 0, 14, 0);
            label.Appearance.Font = new Font("Segoe UI", 9.5F);
            label.Appearance.ForeColor = Color.FromArgb(51, 65, 85);
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            label.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            return label;
        }

        /// <summary>
        /// The label always goes in column 0 and the field in column 1; spanField stretches the
        /// field across column 2 as well.
        /// </summary>
        private static void AddFormRow(
            TableLayoutPanel form,
            int row,
            string labelText,
            Control field,
            bool spanField)
        {
            form.Controls.Add(CreateFieldLabel(labelText), 0, row);
            form.Controls.Add(field, 1, row);
            if (spanField) form.SetColumnSpan(field, 2);
        }

        /// <summary>
        /// Loading on Shown means FConnectionStringBuilder stays null from construction until the
        /// form first appears.
        /// </summary>
        private void dwa00050ConfigInfo_Shown(object sender, EventArgs e)
        {
            DoInitData();
        }

        /// <summary>
        /// A missing logging key falls back to "N", and the box is checked only for "Y" in any
        /// letter case. A missing connection entry is parsed as an empty string, which leaves the
        /// database fields blank and Windows authentication unchecked.
        /// </summary>
        private void DoInitData()
        {
            var hostAddressInit = GetAppSetting(MYSELFHOST_IPADDRESS_INIT);
            var hostAddress = GetAppSetting(MYSELFHOST_IPADDRESS);
            var customerName = GetAppSetting(CUSTOMER_NAME);
            var enableRequestLogging = GetAppSetting(ENABLE_REQUEST_LOGGING, "N");
            txtCustomerName.Text = customerName;
            txtHostAddressInit.Text = hostAddressInit;
            txtHostAddress.Text = hostAddress;
            txtEnableRequestLogging.Checked = enableRequestLogging.Equals("Y", StringComparison.OrdinalIgnoreCase);
            var connectionSetting = ConfigurationManager.ConnectionStrings[CONNECTIONSTRING_NAME];
            // Kept so that a later save or test starts from the stored keywords and not only from
            // the fields shown.
            FConnectionStringBuilder = new SqlConnectionStringBuilder(
                connectionSetting == null ? string.Empty : connectionSetting.ConnectionString);
            txtServerName.Text = FConnectionStringBuilder.DataSource;
            cmbDatabase.Text = FConnectionStringBuilder.InitialCatalog;
            txtUsername.Text = FConnectionStringBuilder.UserID;
            txtPassword.Text = FConnectionStringBuilder.Password;
            chkWindowsAuthentication.Checked = FConnectionStringBuilder.IntegratedSecurity;
            // Called directly so the username and password editors match the loaded authentication
            // mode even when setting Checked did not change its value.
            UpdateAuthenticationFields();
        }

        /// <summary>
        /// The field values are read before anything is awaited. Validation and the test open both
        /// come before SaveSetting, so a validation error or a failed connection leaves the
        /// configuration file untouched. ArgumentException is caught first because it derives from
        /// Exception.
        /// </summary>
        private async void btn_save_Click(object sender, EventArgs e)
        {
            var customerName = txtCustomerName.Text;
            var hostAddressInit = txtHostAddressInit.Text;
            var hostAddress = txtHostAddress.Text;
            var enableRequestLogging = txtEnableRequestLogging.Checked ? "Y" : "N";
            try
            {
                SetConnectionActionsEnabled(false);
                // Adds a trailing slash to both URLs through the ref arguments, or throws an
                // ArgumentException naming the empty field.
                CheckHostAddressUrl(ref hostAddressInit, ref hostAddress);
                // This string is the one that gets saved; the 5-second timeout is set only on the
                // copy below, so it is used for the test and not written to the file.
                string connectionString = BuildConnectionStringFromFields(requireDatabase: true);
                var builder = new SqlConnectionStringBuilder(connectionString);
                builder.ConnectTimeout = 5;
                using (var connection = new System.Data.SqlClient.SqlConnection(builder.ConnectionString))
                {
                    // Opening and immediately closing the connection proves the server, database
                    // and credentials are accepted before anything is written.
                    await connection.OpenAsync();
                }
                SaveSetting(customerName, hostAddressInit, hostAddress, connectionString, enableRequestLogging);
                ModernDialog.ShowSuccess(
                    this,
                    "Configuration setup",
                    "Settings saved",
                    "The application must restart to apply the new configuration.");
                // Set before Close so the flag can be read once the form has closed.
                IsNeedRestart = true;
                Close();
            }
            catch (ArgumentException ex)
            {
                ModernDialog.ShowError(
                    this,
                    "Configuration setup",
                    "Check the configuration",
                    ex.Message);
            }
            catch (Exception ex)
            {
                ModernDialog.ShowError(
                    this,
                    "Configuration setup",
                    "Settings not saved",
                    "The existing settings were kept. "
                        + DatabaseConnectionMessage.Summarize(ex.Message),
                    ex.Message);
            }
            finally
            {
                SetConnectionActionsEnabled(true);
            }
        }

        /// <summary>
        /// Checks the fields in order: server, then database when required, then username when SQL
        /// Server authentication is chosen. Each failure is an ArgumentException whose message the
        /// handlers show. Because the builder starts from the stored string, keywords with no
        /// editor on this form carry over, while data source, catalog and credentials are replaced.
        /// </summary>
        private string BuildConnectionStringFromFields(bool requireDatabase = true)
        {
            var server = txtServerName.Text.Trim();
            var database = cmbDatabase.Text.Trim();
            if (string.IsNullOrWhiteSpace(server))
                throw new ArgumentException("SQL Server is required.");
            if (requireDatabase && string.IsNullOrWhiteSpace(database))
                throw new ArgumentException("Database is required.");
            if (!chkWindowsAuthentication.Checked &&
                string.IsNullOrWhiteSpace(txtUsername.Text))
                throw new ArgumentException("Username is required when SQL Server Authentication is used.");

            var builder = FConnectionStringBuilder == null
                ? new SqlConnectionStringBuilder()
                : new SqlConnectionStringBuilder(FConnectionStringBuilder.ConnectionString);
            builder.DataSource = server;
            // Assigned even when empty, which happens only when requireDatabase is false, as for
            // the database list.
            builder.InitialCatalog = database;
            builder.IntegratedSecurity = chkWindowsAuthentication.Checked;
            if (chkWindowsAuthentication.Checked)
            {
                // Windows authentication clears the stored user and password so they are not kept
                // in the string.
                builder.UserID = string.Empty;
                builder.Password = string.Empty;
            }
            else
            {
                builder.UserID = txtUsername.Text.Trim();
                // The password is taken untrimmed and may be empty; only the username must be
                // non-blank.
                builder.Password = txtPassword.Text;
            }
            return builder.ConnectionString;
        }

        private void chkWindowsAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            UpdateAuthenticationFields();
        }

        /// <summary>
        /// The values typed while the editors are disabled stay in the boxes, but
        /// BuildConnectionStringFromFields ignores them whenever Windows authentication is checked.
        /// </summary>
        private void UpdateAuthenticationFields()
        {
            bool enable = !chkWindowsAuthentication.Checked;
            txtUsername.Enabled = enable;
            txtPassword.Enabled = enable;
        }

        /// <summary>
        /// Fills the database list with the names of online databases, sorted by name. The list is
        /// cleared first, so a failed load leaves it empty while the typed text stays, and the
        /// drop-down opens only after a successful read.
        /// </summary>
        private async void btnLoadDatabases_Click(object sender, EventArgs e)
        {
            try
            {
                SetConnectionActionsEnabled(false);
                cmbDatabase.Properties.Items.Clear();
                var builder = new SqlConnectionStringBuilder(BuildConnectionStringFromFields(false));
                // Connects to master so the list can be read whether the database field is empty
                // or names a database that does not exist.
                builder.InitialCatalog = "master";
                builder.ConnectTimeout = 5;
                using (var connection = new System.Data.SqlClient.SqlConnection(builder.ConnectionString))
                using (var command = new System.Data.SqlClient.SqlCommand(
                    "SELECT [name] FROM sys.databases "
                    + "WHERE [state_desc] = 'ONLINE' ORDER BY [name]", connection))
                {
                    await connection.OpenAsync();
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        // After each await the handler resumes on the UI thread, so the items can
                        // be added to the combo box directly.
                        while (await reader.ReadAsync())
                            cmbDatabase.Properties.Items.Add(reader.GetString(0));
                    }
                }
                cmbDatabase.ShowPopup();
            }
            catch (Exception ex)
            {
                ModernDialog.ShowError(
                    this,
                    "Database connection",
                    "Unable to load databases",
                    "The database list could not be retrieved. "
                        + DatabaseConnectionMessage.Summarize(ex.Message),
                    ex.Message);
            }
            finally { SetConnectionActionsEnabled(true); }
        }

        /// <summary>
        /// Runs the same validation and 5-second open as save but writes nothing. Validation errors
        /// land in the general catch here and are shown as a failed connection.
        /// </summary>
        private async void btnTestConnection_Click(object sender, EventArgs e)
        {
            try
            {
                SetConnectionActionsEnabled(false);
                var builder = new SqlConnectionStringBuilder(BuildConnectionStringFromFields(true));
                builder.ConnectTimeout = 5;
                using (var connection = new System.Data.SqlClient.SqlConnection(builder.ConnectionString))
                {
                    await connection.OpenAsync();
                }
                ModernDialog.ShowSuccess(
                    this,
                    "Database connection",
                    "Connection successful",
                    "The server accepted the supplied database credentials.");
            }
            catch (Exception ex)
            {
                ModernDialog.ShowError(
                    this,
                    "Database connection",
                    "Connection failed",
                    DatabaseConnectionMessage.Summarize(ex.Message),
                    ex.Message);
            }
            finally { SetConnectionActionsEnabled(true); }
        }

        /// <summary>
        /// One switch covers all three buttons, so none can start while another's connection is
        /// still running; the wait cursor shows while they are disabled.
        /// </summary>
        private void SetConnectionActionsEnabled(bool enabled)
        {
            btnLoadDatabases.Enabled = enabled;
            btnTestConnection.Enabled = enabled;
            btn_save.Enabled = enabled;
            Cursor = enabled ? Cursors.Default : Cursors.WaitCursor;
        }

        /// <summary>
        /// "Access Via" is checked first, so when both URLs are empty only its message is shown;
        /// each message names the field's label on the designer form.
        /// </summary>
        private static void CheckHostAddressUrl(ref string hostAddressInit, ref string hostAddress)
        {
            try
            {
                hostAddress = CheckUrlEndWithForwardSlash(hostAddress);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException("'Access Via' URL is empty.");
            }

            try
            {
                hostAddressInit = CheckUrlEndWithForwardSlash(hostAddressInit);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException("'Listening on' URL is empty.");
            }
        }

        /// <summary>
        /// Writes the four appSettings keys in one save of the configuration file, then the
        /// connection string in a second save; it is static, so it needs no form instance.
        /// </summary>
        public static void SaveSetting(string customerName,
                                       string hostAddressInit,
                                       string hostAddress,
                                       string ConnectionString,
                                       string enableRequestLogging)
        {
            var keyValuePairs = new Dictionary<string, string>();

            keyValuePairs.Add(CUSTOMER_NAME, customerName);
            keyValuePairs.Add(MYSELFHOST_IPADDRESS_INIT, hostAddressInit);
            keyValuePairs.Add(MYSELFHOST_IPADDRESS, hostAddress);
            keyValuePairs.Add(ENABLE_REQUEST_LOGGING, enableRequestLogging);
            UpdateAppSetting(keyValuePairs);

            SaveConnectionString(ConnectionString);
        }

        /// <summary>
        /// Updates the entry named by CONNECTIONSTRING_NAME, creating it when it is missing.
        /// </summary>
        private static void SaveConnectionString(string connectionString)
        {
            // Opens the configuration file of the running executable, not the per-user settings.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Get the connectionStrings section.
            ConnectionStringsSection csSection = config.GetSection("connectionStrings") as ConnectionStringsSection;
            // When the section is absent, nothing is written and no error is raised.
            if (csSection != null)
            {
                var entry = csSection.ConnectionStrings[CONNECTIONSTRING_NAME];
                if (entry == null)
                    csSection.ConnectionStrings.Add(new ConnectionStringSettings(CONNECTIONSTRING_NAME, connectionString));
                else
                    entry.ConnectionString = connectionString;
                // Save the configuration file.
                config.Save();

                // Force a reload of a changed section.
                ConfigurationManager.RefreshSection("connectionStrings");
            }
        }

        /// <summary>
        /// Existing keys in appSettings are overwritten and missing ones are added. The file is
        /// saved once after all keys are set.
        /// </summary>
        public static void UpdateAppSetting(Dictionary<string, string> keyValuePairs)
        {
            // The file is opened once and saved once for all the pairs. Refreshing the section
            // afterwards makes later reads such as GetAppSetting return the new values within this
            // run.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            foreach (var keyValuePair in keyValuePairs)
            {
                string key = keyValuePair.Key;
                string value = keyValuePair.Value;
                var setting = config.AppSettings.Settings[key];
                if (setting == null)
                    config.AppSettings.Settings.Add(key, value);
                else
                    setting.Value = value;
            }
            config.Save();

            // Force a reload of a changed section.
            ConfigurationManager.RefreshSection("appSettings");
        }

        public static string CheckUrlEndWithForwardSlash(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                throw new ArgumentException("Url is empty.");

            // The input is not trimmed, so this looks at the raw last character.
            String port = url.Substring(url.Length - 1);

            if (!(port.Equals("/")))
            {
                // Adds the character if it doesn't exist
                url = url + "/";
            }
            return url;
        }
    }
}
