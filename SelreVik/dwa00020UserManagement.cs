/*
 * Builds the user administration window and keeps it in sync with the UserAuth and ApiKey tables.
 * The constructor throws away the designer's panels and rebuilds the screen as a header plus a
 * split workspace: a details card with read-only fields and action buttons on one side, and a grid
 * card on the other. One adapter runs two SELECTs into dsUserAuth, linked by a user-id relation.
 * bs_UserAuth drives the grid, the navigator and the username and permission fields, and bs_ApiKey
 * follows it to show the API key. Every button works on the current row, then opens a dialog or
 * calls ManageUserHelper and reloads through RefreshData.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using ServiceStack.Data;
using SelreVik.lib;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SelreVik
{
    public partial class dwa00020UserManagement : System.Windows.Forms.Form
    {
        /// <summary>
        /// Used for its ConnectionString and disposed on close; the adapter opens its own
        /// connection from that string.
        /// </summary>
        private IDbConnection _db;
        /// <summary>
        /// Kept as the interface, so FormClosed casts it to IDisposable before disposing it.
        /// </summary>
        private IDataAdapter _dataAdapter;
        /// <summary>
        /// Created in ConfigureActionToolTips and disposed in the FormClosed handler.
        /// </summary>
        private ToolTip _actionToolTip;

        public dwa00020UserManagement()
        {
            InitializeComponent();
            // Must run before the data setup, because it creates btn_CopyApiKey, and
            // LoadDataIntoDataSet then calls UpdateActionState, which sets that button's Enabled.
            ApplyModernLayout();
            ConfigureDataSetWIthDBSource();
            // Comes after loading because the bindings need bs_UserAuth's DataMember and the
            // relation-based DataMember of bs_ApiKey to exist already.
            textBoxDataBnding();
            bs_UserAuth.CurrentChanged += bs_UserAuth_CurrentChanged;
            FormClosed += dwa00020UserManagement_FormClosed;
            // The CurrentChanged handler is attached only after the first load, so the button
            // state is set once more here.
            UpdateActionState();
        }

        private void ApplyModernLayout()
        {
            SuspendLayout();
            // Removes the designer's panel1 and panel2 from the form; the designer controls used
            // later are re-parented into the new cards below.
            Controls.Clear();

            BackColor = Color.FromArgb(244, 247, 251);
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // Caps the client area at 1180x700 but keeps a margin inside the screen; a 1366x728
            // working area gives 1180x628.
            ClientSize = new Size(Math.Min(1180, workingArea.Width - 80), Math.Min(700, workingArea.Height - 100));
            MinimumSize = new Size(820, 500);

            PanelControl header = new PanelControl { Dock = DockStyle.Top, Height = 88, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
            header.Appearance.BackColor = Color.White;
            header.Appearance.Options.UseBackColor = true;
            header.Controls.Add(CreateLabel("User management", 24, 16, 16F, FontStyle.Bold, Color.FromArgb(26, 39, 64)));
            header.Controls.Add(CreateLabel("Create users, manage API access, and maintain credentials", 26, 49, 9.5F, FontStyle.Regular, Color.FromArgb(101, 116, 139)));

            PanelControl body = new PanelControl { Dock = DockStyle.Fill, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
            body.Appearance.BackColor = Color.FromArgb(244, 247, 251);
            body.Appearance.Options.UseBackColor = true;
            body.Padding = new Padding(24);
            body.AutoScroll = true;

            SplitContainer workspace = new SplitContainer();
            // An explicit starting size leaves room for a 425 splitter distance plus both 340
            // minimums (1100 - 18 - 340 = 742) before docking resizes the control.
            workspace.Size = new Size(1100, 560);
            workspace.Dock = DockStyle.Fill;
            workspace.MinimumSize = new Size(700, 0);
            workspace.BackColor = Color.FromArgb(244, 247, 251);
            workspace.BorderStyle = BorderStyle.None;
            workspace.SplitterDistance = 425;
            workspace.SplitterWidth = 18;
            // The details card keeps its width when the window resizes; the grid panel takes up
            // the change.
            workspace.FixedPanel = FixedPanel.Panel1;
            workspace.Panel1MinSize = 340;
            workspace.Panel2MinSize = 340;
            workspace.Panel1.Padding = Padding.Empty;
            workspace.Panel2.Padding = Padding.Empty;
            workspace.Panel1.Controls.Add(BuildSelectedUserCard());
            workspace.Panel2.Controls.Add(BuildUserListCard());
            // Pulls the splitter left when the workspace shrinks, so the grid panel keeps its 340
            // minimum. At width 700 the limit is 700 - 18 - 340 = 342, so a distance of 425
            // becomes 342. At width 650 the limit is 292, below Panel1MinSize, so nothing is
            // changed.
            Action fitWorkspace = () =>
            {
                // SizeChanged can fire during construction, before a window handle exists; the
                // Shown handler repeats the fit once one does.
                if (!IsHandleCreated) return;
                int maximum = workspace.ClientSize.Width - workspace.SplitterWidth - workspace.Panel2MinSize;
                if (maximum >= workspace.Panel1MinSize && workspace.SplitterDistance > maximum)
                    workspace.SplitterDistance = maximum;
            };
            workspace.SizeChanged += (sender, args) => fitWorkspace();
            Shown += (sender, args) => fitWorkspace();

            body.Controls.Add(workspace);
            // Body is added before header because the control added last is docked first, so the
            // header claims the top and the Fill body takes the rest.
            Controls.Add(body);
            Controls.Add(header);

            ConfigureActionToolTips();
            AppThemeManager.ApplyTo(this);
            ResumeLayout(true);
        }

        /// <summary>
        /// Builds the details card as a one-column table with fixed row heights inside a scrolling
        /// viewport, and places the designer's text editors and buttons into it.
        /// </summary>
        private Control BuildSelectedUserCard()
        {
            UserCard card = CreateCard();
            Panel details = new Panel { Name = "SelectedUserViewport", Dock = DockStyle.Fill, BackColor = Color.White, AutoScroll = true };
            TableLayoutPanel layout = new TableLayoutPanel
            {
                Name = "SelectedUserDetails",
                Dock = DockStyle.Top,
                BackColor = Color.White,
                ColumnCount = 1
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Twelve rows in order: title, subtitle, username label and field, permissions label
            // and field (68 high), API key label and field, two copy buttons, actions heading, and
            // the 2x2 button grid (84). They sum to 476, the table height; the viewport scrolls
            // when the card is shorter.
            int[] rowHeights = { 26, 34, 22, 34, 28, 68, 28, 34, 42, 42, 34, 84 };
            layout.RowCount = rowHeights.Length;
            layout.Height = rowHeights.Sum();
            foreach (int height in rowHeights) layout.RowStyles.Add(new RowStyle(SizeType.Absolute, height));
            AddDetailControl(layout, CreateLabel("Selected user", 0, 0, 11F, FontStyle.Bold, Color.FromArgb(26, 39, 64)), 0);
            AddDetailControl(layout, CreateLabel("Credentials and access for this account.", 0, 0, 9.5F, FontStyle.Regular, Color.FromArgb(100, 116, 139)), 1);

            ConfigureDetailField(txtUsername);
            ConfigureDetailField(txtPermission);
            ConfigureDetailField(txtApikeyID);
            txtPermission.Properties.WordWrap = true;
            txtPermission.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            // The permissions editor shows a vertical scroll bar only when its wrapped text
            // overflows, so the check reruns on each text or size change.
            txtPermission.TextChanged += (sender, args) => UpdatePermissionScrollBar();
            txtPermission.SizeChanged += (sender, args) => UpdatePermissionScrollBar();
            AddDetailField(layout, "Username", txtUsername, 2);
            AddDetailField(layout, "Permissions", txtPermission, 4);
            AddDetailField(layout, "API key", txtApikeyID, 6);

            // This button is not created by InitializeComponent, so it is created and wired here.
            btn_CopyApiKey = new DevExpress.XtraEditors.SimpleButton { Name = "btn_CopyApiKey", Text = "Copy API key" };
            StyleButton(btn_CopyApiKey, false, false);
            btn_CopyApiKey.Click += btn_CopyApiKey_Click;
            AddDetailControl(layout, btn_CopyApiKey, 8);
            // Set after AddDetailControl, because that call resets Margin to empty.
            btn_CopyApiKey.Margin = new Padding(0, 8, 0, 0);
            // Its Click handler is wired in the designer code, unlike the API key button.
            btn_CopyBasicAuth.Text = "Copy Basic Auth key";
            StyleButton(btn_CopyBasicAuth, false, false);
            AddDetailControl(layout, btn_CopyBasicAuth, 9);
            btn_CopyBasicAuth.Margin = new Padding(0, 8, 0, 0);
            AddDetailControl(layout, CreateLabel("Account actions", 0, 0, 10F, FontStyle.Bold, Color.FromArgb(26, 39, 64)), 10);

            TableLayoutPanel actions = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = Padding.Empty, ColumnCount = 2, RowCount = 2 };
            actions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            actions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            actions.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            actions.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            actions.BackColor = Color.White;

            btn_AddUser.Text = "Add user";
            btn_UserAccessManagement.Text = "Manage access";
            btn_ChangePassword.Text = "Change password";
            btn_deleteUser.Text = "Delete user";
            StyleButton(btn_AddUser, true, false);
            StyleButton(btn_UserAccessManagement, false, false);
            StyleButton(btn_ChangePassword, false, false);
            StyleButton(btn_deleteUser, false, true);
            btn_AddUser.Margin = new Padding(0, 0, 4, 8);
            btn_UserAccessManagement.Margin = new Padding(4, 0, 0, 8);
            btn_ChangePassword.Margin = new Padding(0, 0, 4, 8);
            btn_deleteUser.Margin = new Padding(4, 0, 0, 8);
            actions.Controls.Add(btn_AddUser, 0, 0);
            actions.Controls.Add(btn_UserAccessManagement, 1, 0);
            actions.Controls.Add(btn_ChangePassword, 0, 1);
            actions.Controls.Add(btn_deleteUser, 1, 1);
            AddDetailControl(layout, actions, 11);
            details.Controls.Add(layout);
            card.Controls.Add(details);
            return card;
        }

        /// <summary>
        /// Builds the grid card: a header with title and hint, and a content panel holding the
        /// read-only grid with the navigator below it.
        /// </summary>
        private Control BuildUserListCard()
        {
            UserCard card = CreateCard();
            Panel header = new Panel { Dock = DockStyle.Top, Size = new Size(385, 60), BackColor = Color.White };
            header.Controls.Add(CreateLabel("API users", 0, 0, 11F, FontStyle.Bold, Color.FromArgb(26, 39, 64)));
            LabelControl helper = CreateLabel("Select a user to view their credentials and access.", 0, 27, 9.5F, FontStyle.Regular, Color.FromArgb(100, 116, 139));
            // Fixed size, no wrapping and left-right anchoring keep the hint on one line within
            // the card's width.
            helper.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            helper.Size = new Size(385, 28);
            helper.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            helper.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            header.Controls.Add(helper);

            dGV_UserAuth.Dock = DockStyle.Fill;
            dGV_UserAuth.BackgroundColor = Color.White;
            dGV_UserAuth.BorderStyle = BorderStyle.None;
            dGV_UserAuth.EnableHeadersVisualStyles = false;
            dGV_UserAuth.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dGV_UserAuth.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dGV_UserAuth.ColumnHeadersHeight = 36;
            dGV_UserAuth.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(241, 245, 249);
            dGV_UserAuth.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(51, 65, 85);
            dGV_UserAuth.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI Semibold", 9.5F, FontStyle.Bold);
            dGV_UserAuth.ColumnHeadersDefaultCellStyle.Padding = new Padding(8, 0, 6, 0);
            dGV_UserAuth.DefaultCellStyle.BackColor = Color.White;
            dGV_UserAuth.DefaultCellStyle.ForeColor = Color.FromArgb(30, 41, 59);
            dGV_UserAuth.DefaultCellStyle.Font = new Font("Segoe UI", 9.5F);
            dGV_UserAuth.DefaultCellStyle.Padding = new Padding(8, 0, 6, 0);
            dGV_UserAuth.DefaultCellStyle.SelectionBackColor = Color.FromArgb(219, 234, 254);
            dGV_UserAuth.DefaultCellStyle.SelectionForeColor = Color.FromArgb(30, 64, 175);
            dGV_UserAuth.RowTemplate.Height = 38;
            dGV_UserAuth.GridColor = Color.FromArgb(226, 232, 240);
            dGV_UserAuth.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dGV_UserAuth.RowHeadersVisible = false;
            dGV_UserAuth.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dGV_UserAuth.MultiSelect = false;
            // The grid is for viewing and selecting only; edits happen through the dialogs the
            // buttons open.
            dGV_UserAuth.ReadOnly = true;
            dGV_UserAuth.AllowUserToAddRows = false;
            dGV_UserAuth.AllowUserToDeleteRows = false;
            dGV_UserAuth.AllowUserToResizeRows = false;
            dGV_UserAuth.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            bindingNavi.Dock = DockStyle.Bottom;
            bindingNavi.GripStyle = ToolStripGripStyle.Hidden;
            bindingNavi.BackColor = Color.White;
            bindingNavi.Padding = new Padding(4);
            // Draws the navigator's background and separators in theme colours and draws no
            // border.
            bindingNavi.Renderer = new NavigationRenderer();

            Panel cardContent = new Panel { Dock = DockStyle.Fill, Padding = Padding.Empty, BackColor = Color.White };
            // The grid is added before the navigator so the navigator, added last, docks first at
            // the bottom and the Fill grid takes the rest.
            cardContent.Controls.Add(dGV_UserAuth);
            cardContent.Controls.Add(bindingNavi);
            card.Controls.Add(cardContent);
            // Same docking order: the Top header is added last so it docks before the Fill
            // content.
            card.Controls.Add(header);
            return card;
        }

        /// <summary>
        /// Size is only a starting value; the Fill dock then sizes the card to its splitter panel.
        /// </summary>
        private static UserCard CreateCard()
        {
            UserCard card = new UserCard();
            card.Size = new Size(425, 600);
            card.Dock = DockStyle.Fill;
            card.BackColor = Color.White;
            card.Padding = new Padding(20, 18, 20, 18);
            return card;
        }

        /// <summary>
        /// Bold text uses the Semibold family in bold style, while any other style uses regular
        /// Segoe UI. The x and y position matters only where the label is not docked later.
        /// </summary>
        private static LabelControl CreateLabel(string text, int x, int y, float size, FontStyle style, Color color)
        {
            LabelControl label = new LabelControl();
            label.Text = text;
            label.Location = new Point(x, y);
            label.BackColor = Color.Transparent;
            label.Appearance.Font = new Font(style == FontStyle.Bold ? "Segoe UI Semibold" : "Segoe UI", size, style);
            label.Appearance.ForeColor = color;
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            return label;
        }

        /// <summary>
        /// AutoHeight is turned off so the fixed table row decides the editor's height; the
        /// designer's caption text is cleared because the table holds separate labels.
        /// </summary>
        private static void ConfigureDetailField(DevExpress.XtraEditors.TextEdit field)
        {
            field.Properties.AutoHeight = false;
            field.Properties.AdvancedModeOptions.Label = string.Empty;
            field.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            field.Properties.Appearance.BackColor = Color.FromArgb(248, 250, 252);
            field.Properties.Appearance.ForeColor = Color.FromArgb(30, 41, 59);
            field.Properties.Appearance.Font = new Font("Segoe UI", 9.5F);
            field.Properties.Appearance.Options.UseBackColor = true;
            field.Properties.Appearance.Options.UseForeColor = true;
            field.Properties.Appearance.Options.UseFont = true;
        }

        /// <summary>
        /// Measures the text wrapped at the editor's width less 10 and compares it with the client
        /// height less 8. With a 68-high editor, text over 60 px shows the bar. The Math.Max(1,
        /// ...) keeps the width positive for very narrow editors.
        /// </summary>
        private void UpdatePermissionScrollBar()
        {
            int width = Math.Max(1, txtPermission.ClientSize.Width - 10);
            int contentHeight = TextRenderer.MeasureText(txtPermission.Text, txtPermission.Properties.Appearance.Font, new Size(width, int.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding).Height;
            System.Windows.Forms.ScrollBars scrollBars = contentHeight > txtPermission.ClientSize.Height - 8 ? System.Windows.Forms.ScrollBars.Vertical : System.Windows.Forms.ScrollBars.None;
            // Only a changed value is written, so repeated text and size events leave an unchanged
            // setting alone.
            if (txtPermission.Properties.ScrollBars != scrollBars) txtPermission.Properties.ScrollBars = scrollBars;
        }

        /// <summary>
        /// Docks the control to fill its table cell with no margin; labels stop auto-sizing so the
        /// text can be centred vertically in the fixed row.
        /// </summary>
        private static void AddDetailControl(TableLayoutPanel details, Control control, int row)
        {
            control.Dock = DockStyle.Fill;
            control.Margin = Padding.Empty;
            LabelControl label = control as LabelControl;
            if (label != null)
            {
                label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
                label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            }
            details.Controls.Add(control, 0, row);
        }

        /// <summary>
        /// Puts a caption in the given row and the editor in the row below, so each field uses two
        /// rows.
        /// </summary>
        private static void AddDetailField(TableLayoutPanel details, string labelText, DevExpress.XtraEditors.TextEdit field, int row)
        {
            LabelControl label = CreateLabel(labelText, 0, 0, 9.5F, FontStyle.Regular, Color.FromArgb(71, 85, 105));
            AddDetailControl(details, label, row);
            AddDetailControl(details, field, row + 1);
        }

        /// <summary>
        /// Primary buttons get a blue background, white text and no border. Destructive ones get
        /// red text. Others keep the skin background (UseBackColor is false) with slate text.
        /// </summary>
        private static void StyleButton(DevExpress.XtraEditors.SimpleButton button, bool primary, bool destructive)
        {
            button.Dock = DockStyle.Fill;
            button.Appearance.Font = new Font("Segoe UI", 9.5F);
            button.Appearance.BackColor = primary ? Color.FromArgb(37, 99, 235) : Color.Empty;
            button.Appearance.ForeColor = primary ? Color.White : (destructive ? Color.FromArgb(185, 28, 28) : Color.FromArgb(51, 65, 85));
            button.Appearance.Options.UseFont = true;
            button.Appearance.Options.UseBackColor = primary;
            button.Appearance.Options.UseForeColor = true;
            button.ButtonStyle = primary ? DevExpress.XtraEditors.Controls.BorderStyles.NoBorder : DevExpress.XtraEditors.Controls.BorderStyles.Default;
        }

        /// <summary>
        /// Every action button gets a tooltip, so this must run after btn_CopyApiKey is created in
        /// BuildSelectedUserCard.
        /// </summary>
        private void ConfigureActionToolTips()
        {
            _actionToolTip = new ToolTip();
            _actionToolTip.SetToolTip(btn_AddUser, "Create a new API user account.");
            _actionToolTip.SetToolTip(btn_UserAccessManagement, "Choose the API permissions available to this user.");
            _actionToolTip.SetToolTip(btn_ChangePassword, "Set a new password for the selected user.");
            _actionToolTip.SetToolTip(btn_deleteUser, "Permanently delete the selected user account.");
            _actionToolTip.SetToolTip(btn_CopyBasicAuth, "Copy the selected user's Basic Authentication header value.");
            _actionToolTip.SetToolTip(btn_CopyApiKey, "Copy the selected user's API key (used as the Bearer token).");
        }

        private void ConfigureDataSetWIthDBSource()
        {
            // Needs the ServiceStack host to be set up, with an IDbConnectionFactory registered,
            // before this form is built.
            Funq.Container container = ServiceStack.HostContext.Container;
            IDbConnectionFactory dbFactory = container.Resolve<IDbConnectionFactory>();
            _db = dbFactory.CreateDbConnection();
            // One batch returns two result sets, which the adapter names Table and Table1; the
            // mappings below load them into the UserAuth and ApiKey tables.
            var _dataAdapter = new SqlDataAdapter("SELECT id,UserName,Permissions FROM UserAuth; " + "SELECT id,UserAuthId from ApiKey;", _db.ConnectionString);
            this._dataAdapter = _dataAdapter;
            _dataAdapter.TableMappings.Add("Table", "UserAuth");
            _dataAdapter.TableMappings.Add("Table1", "ApiKey");
            LoadDataIntoDataSet();
        }

        /// <summary>
        /// Rebuilds the DataSet from scratch: Reset drops the old tables and relation, FillSchema
        /// rebuilds them through the table mappings, and Fill loads the rows. Then the binding
        /// sources, grid and navigator are pointed at the result.
        /// </summary>
        private void LoadDataIntoDataSet()
        {
            dsUserAuth.Reset();
            _dataAdapter.FillSchema(dsUserAuth, SchemaType.Mapped);
            // A column's DataType can change only while the table holds no rows, hence before
            // Fill. Id is made a string so it can pair with ApiKey.UserAuthId in the relation
            // below, which needs both columns to be of one type.
            dsUserAuth.Tables["UserAuth"].Columns["Id"].DataType = typeof(string);
            _dataAdapter.Fill(dsUserAuth);
            // The final false creates no constraints, so ApiKey rows without a matching user do
            // not make the load fail.
            dsUserAuth.Relations.Add("UserAuth_ApiKey",
                            dsUserAuth.Tables["UserAuth"].Columns["Id"],
                             dsUserAuth.Tables["ApiKey"].Columns["UserAuthId"], false);

            bs_UserAuth.DataSource = dsUserAuth;
            bs_UserAuth.DataMember = "UserAuth";
            bs_ApiKey.DataSource = bs_UserAuth;
            // Binding through the relation name makes bs_ApiKey list only the ApiKey rows of the
            // current user, and it follows each change of row in bs_UserAuth.
            bs_ApiKey.DataMember = dsUserAuth.Relations["UserAuth_ApiKey"].RelationName;
            dGV_UserAuth.AutoGenerateColumns = true;
            dGV_UserAuth.DataSource = bs_UserAuth;
            bindingNavi.BindingSource = bs_UserAuth;
            ConfigureUserGridColumns();
            UpdateActionState();
        }

        /// <summary>
        /// Hides the id column and gives user name and permissions fill weights of 38 and 62; with
        /// a 600 px grid that is about 228 and 372 px. The null checks skip any column that does
        /// not exist.
        /// </summary>
        private void ConfigureUserGridColumns()
        {
            if (dGV_UserAuth.Columns["id"] != null)
                dGV_UserAuth.Columns["id"].Visible = false;
            if (dGV_UserAuth.Columns["UserName"] != null)
            {
                dGV_UserAuth.Columns["UserName"].HeaderText = "User name";
                dGV_UserAuth.Columns["UserName"].FillWeight = 38F;
            }
            if (dGV_UserAuth.Columns["Permissions"] != null)
            {
                dGV_UserAuth.Columns["Permissions"].HeaderText = "Permissions";
                dGV_UserAuth.Columns["Permissions"].FillWeight = 62F;
            }
        }

        /// <summary>
        /// The fields follow the current row. The API key field shows the first related ApiKey row
        /// and is empty when the user has none.
        /// </summary>
        private void textBoxDataBnding()
        {
            txtUsername.DataBindings.Add("Text", bs_UserAuth, "UserName");
            txtPermission.DataBindings.Add("Text", bs_UserAuth, "Permissions");
            txtApikeyID.DataBindings.Add("Text", bs_ApiKey, "Id");
        }

        private void btn_AddUser_Click(object sender, EventArgs e)
        {
            dwa00030AddUser displayWidget = new dwa00030AddUser();
            displayWidget.ShowDialog(this);
            // Reloads whether the dialog added a user or was cancelled.
            RefreshData();

        }

        private void btn_UserAccessManagement_Click(object sender, EventArgs e)
        {
            DataRowView currentRow = bs_UserAuth.Current as DataRowView;
            if (currentRow == null)
            {
                ShowSelectUserMessage();
                return;
            }

            // The row's Id, already a string from the schema change, is the value handed to the
            // access-rights dialog.
            string userID = currentRow["Id"].ToString();
            dwa00040AccessRightMaintenance accessRightMaintWidget = new dwa00040AccessRightMaintenance(userID);
            accessRightMaintWidget.ShowDialog(this);
            RefreshData();
        }

        /// <summary>
        /// Reloads the rows without rebuilding the schema. Clear keeps the tables and the relation,
        /// so the bindings and bs_ApiKey stay valid.
        /// </summary>
        private void RefreshData()
        {

            // The grid is detached before clearing so it does not track each row being removed and
            // added.
            dGV_UserAuth.CurrentCell = null;
            dGV_UserAuth.DataSource = null;
            try
            {
                dsUserAuth.Clear();
                _dataAdapter.Fill(dsUserAuth);
            }
            finally
            {
                // Re-attached in finally, so the grid gets its source back even when Fill throws;
                // the exception still reaches the caller.
                dGV_UserAuth.DataSource = bs_UserAuth;
            }
            ConfigureUserGridColumns();
            UpdateActionState();

        }

        private void btn_deleteUser_Click(object sender, EventArgs e)
        {
            DoDeleteUser();
            // Runs even when the user was not chosen, the delete was cancelled or it failed.
            RefreshData();
        }

        private void DoDeleteUser()
        {
            // The name comes from the bound text box, so it is empty when no row is current.
            string userName = GetCurrentUsername();
            if (string.IsNullOrWhiteSpace(userName))
            {
                ShowSelectUserMessage();
                return;
            }

            bool answer = ModernDialog.ConfirmDelete(this, userName);

            if (!answer)
            {
                return;
            }

            try
            {
                ManageUserHelper manageUserHelper = new ManageUserHelper();
                manageUserHelper.DeleteUser(userName);
                ModernDialog.ShowSuccess(this, "Delete user", "User deleted", string.Format("The account '{0}' was removed successfully.", userName));
            }
            catch (Exception exc)
            {
                // Any failure is shown as the full exception text and is not rethrown.
                MessageBox.Show(this, exc.ToString());
            }
        }

        private void btn_CopyBasicAuth_Click(object sender, EventArgs e)
        {
            string userName = GetCurrentUsername();
            if (string.IsNullOrWhiteSpace(userName))
            {
                ShowSelectUserMessage();
                return;
            }

            string basicAuthKey;
            try
            {
                ManageUserHelper manageUserHelper = new ManageUserHelper();
                // Both catch blocks show an error and return without copying anything.
                basicAuthKey = manageUserHelper.GetBasicAuthKey(userName);
            }
            catch (NullReferenceException exc)
            {
                ModernDialog.ShowError(this, "Basic Authentication", "Unable to generate key", exc.Message);
                return;
            }
            catch (Exception exc)
            {
                ModernDialog.ShowError(this, "Basic Authentication", "Unable to generate key", "Could not generate the Basic Authentication key for '" + userName + "'." + System.Environment.NewLine + System.Environment.NewLine + exc.Message + System.Environment.NewLine + System.Environment.NewLine + "If this account was created by an older version, use Change Password once (the same password is fine) to regenerate its stored credential, then try again.");
                return;
            }

            if (string.IsNullOrEmpty(basicAuthKey))
            {
                ModernDialog.ShowError(this, "Basic Authentication", "Unable to generate key", "Could not generate the Basic Authentication key for '" + userName + "': the stored credential is empty.");
                return;
            }

            try
            {
                // copy: true keeps the data on the clipboard after the application exits; the call
                // makes up to 10 attempts 100 ms apart before it throws.
                Clipboard.SetDataObject(basicAuthKey, true, 10, 100);
                ModernDialog.ShowSuccess(this, "Basic Authentication", "Key copied", "The Basic Authentication key is ready to paste from the clipboard.");
            }
            catch
            {
                // Another process holds the clipboard, preventing the copy.
                ModernDialog.ShowError(this, "Basic Authentication", "Clipboard unavailable", "The key was generated, but another program is holding the Windows clipboard (remote-desktop tools often do). Please try again.");
            }
        }

        private void btn_CopyApiKey_Click(object sender, EventArgs e)
        {
            string userName = GetCurrentUsername();
            if (string.IsNullOrWhiteSpace(userName))
            {
                ShowSelectUserMessage();
                return;
            }

            // The API key belongs to the account that is currently displayed, so it is
            // read straight from the bound text box.
            string apiKey = txtApikeyID.Text == null ? string.Empty : txtApikeyID.Text.Trim();
            // Empty when the current user has no related ApiKey row.
            if (string.IsNullOrEmpty(apiKey))
            {
                MessageBox.Show(this, "The account '" + userName + "' has no API key on record.");
                return;
            }

            try
            {
                // Same retry settings as the Basic Auth copy: up to 10 attempts, 100 ms apart.
                Clipboard.SetDataObject(apiKey, true, 10, 100);
                ModernDialog.ShowSuccess(this, "API key", "Key copied", "The API key is ready to paste from the clipboard.");
            }
            catch
            {
                // Another process holds the clipboard, so the copy did not happen.
                MessageBox.Show(this, "Another program is holding the Windows clipboard (remote-desktop tools often do). Please try again.");
            }
        }

        private void btn_ChangePassword_Click(object sender, EventArgs e)
        {
            string userName = GetCurrentUsername();
            if (string.IsNullOrWhiteSpace(userName))
            {
                ShowSelectUserMessage();
                return;
            }

            dwa00070ChangePassword changePasswordWidget = new dwa00070ChangePassword(userName);
            changePasswordWidget.ShowDialog(this);
            // Reloads after the dialog closes, whatever it did.
            RefreshData();
        }

        /// <summary>
        /// Returns the trimmed text of the bound username field, with null turned into an empty
        /// string; callers treat empty as no selection.
        /// </summary>
        private string GetCurrentUsername()
        {
            return txtUsername.Text == null ? string.Empty : txtUsername.Text.Trim();
        }

        private void bs_UserAuth_CurrentChanged(object sender, EventArgs e)
        {
            UpdateActionState();
        }

        /// <summary>
        /// Only Add user stays enabled with no row current; the five buttons that need a user
        /// follow whether bs_UserAuth has a current row.
        /// </summary>
        private void UpdateActionState()
        {
            DataRowView currentRow = bs_UserAuth.Current as DataRowView;
            bool hasSelection = currentRow != null;
            btn_UserAccessManagement.Enabled = hasSelection;
            btn_ChangePassword.Enabled = hasSelection;
            btn_deleteUser.Enabled = hasSelection;
            btn_CopyBasicAuth.Enabled = hasSelection;
            btn_CopyApiKey.Enabled = hasSelection;
        }

        private void ShowSelectUserMessage()
        {
            MessageBox.Show(this, "Select a user from the list before continuing.", "User management", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void dwa00020UserManagement_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {

            // IDataAdapter does not declare Dispose, so the cast reaches the SqlDataAdapter's own
            // disposal.
            IDisposable concreteDataAdapter = _dataAdapter as IDisposable;
            if (concreteDataAdapter != null) concreteDataAdapter.Dispose();
            if (_db != null) _db.Dispose();
            if (_actionToolTip != null) _actionToolTip.Dispose();
        }

        /// <summary>
        /// A panel that paints itself as a rounded white card with a thin border. DoubleBuffered
        /// cuts flicker, and ResizeRedraw repaints the whole card on resize so the corners are
        /// redrawn.
        /// </summary>
        private sealed class UserCard : Panel
        {
            public UserCard()
            {
                DoubleBuffered = true;
                ResizeRedraw = true;
            }
            protected override void OnPaintBackground(PaintEventArgs e)
            {
                // Filling first with the parent's colour makes the area outside the rounded
                // corners match what lies behind the card.
                e.Graphics.Clear(Parent == null ? AppThemeManager.WindowColor : Parent.BackColor);
                // One pixel is taken off each side so the border pen stays inside the control.
                Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
                // Below 16 px the 16 px corner arcs would not fit, so only the background fill is
                // drawn.
                if (bounds.Width < 16 || bounds.Height < 16) return;
                using (GraphicsPath path = new GraphicsPath())
                {
                    // The four arcs go top-left (from 180°), top-right (270°), bottom-right (0°)
                    // and bottom-left (90°), each sweeping 90°; CloseFigure then joins them with
                    // straight edges.
                    path.AddArc(bounds.Left, bounds.Top, 16, 16, 180, 90);
                    path.AddArc(bounds.Right - 16, bounds.Top, 16, 16, 270, 90);
                    path.AddArc(bounds.Right - 16, bounds.Bottom - 16, 16, 16, 0, 90);
                    path.AddArc(bounds.Left, bounds.Bottom - 16, 16, 16, 90, 90);
                    path.CloseFigure();
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    using (Brush brush = new SolidBrush(BackColor)) e.Graphics.FillPath(brush, path);
                    using (Pen pen = new Pen(AppThemeManager.IsDarkMode ? AppThemeManager.BorderColor : Color.FromArgb(226, 232, 240))) e.Graphics.DrawPath(pen, path);
                }
            }
        }

        /// <summary>
        /// Gives the navigator a flat look: a plain background, thin themed separators and no
        /// border.
        /// </summary>
        private sealed class NavigationRenderer : ToolStripProfessionalRenderer
        {
            protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
            {
                using (Pen pen = new Pen(AppThemeManager.BorderColor))
                {
                    if (e.Vertical)
                    {
                        int x = e.Item.Width / 2;
                        // Keeps the vertical line clear of the ends. For a 27 px item, 27 / 5 is
                        // 5, so the line runs from y 5 to 21 at x = width / 2.
                        int padding = Math.Max(4, e.Item.Height / 5);
                        e.Graphics.DrawLine(pen, x, padding, x, e.Item.Height - padding - 1);
                    }
                    else
                    {
                        int y = e.Item.Height / 2;
                        // Horizontal separators run across the middle with 4 px left clear at each
                        // end.
                        e.Graphics.DrawLine(pen, 4, y, e.Item.Width - 5, y);
                    }
                }
            }

            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                // Fills with the strip's BackColor, which BuildUserListCard sets to white.
                e.Graphics.Clear(e.ToolStrip.BackColor);
            }

            /// <summary>
            /// Left empty so no border is drawn around the navigator.
            /// </summary>
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
            }
        }

    }
}
