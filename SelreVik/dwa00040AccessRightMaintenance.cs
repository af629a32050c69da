/*
 * Shows one user's permission on each API action, grouped by module, and saves the Y/N choices
 * back to AcWebApiUserSecurityAs. The constructor swaps the designer layout for header, content
 * and footer panels, asks AccessRightHelper to prepare the user's records, and then fills
 * DS_Master with module rows and action rows through SqlDataAdapter. The module tree and the
 * action grid share DS_Master through two chained BindingSources, so focusing a module changes
 * which action rows the grid shows, and each check box edit lands directly in the action table.
 * Save writes only rows marked Modified, using OrmLite UpdateOnly, and then calls
 * AccessRightHelper to copy the permissions into the user's authentication record. _userId is set
 * once in the constructor and scopes both the load query and the updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using System.Data.SqlClient;
using DevExpress.XtraGrid.Views.Base;

using DevExpress.XtraGrid.Columns;
using System.Data.Common;
using System.Data.OleDb;
using ServiceStack;
using SelreVik.ServiceModel.Types.UserDB;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using ServiceStack.Data;
using ServiceStack.Auth;

using SelreVik.lib;
using DevExpress.XtraTreeList;

namespace SelreVik
{
    public partial class dwa00040AccessRightMaintenance : Form
    {
        /// <summary>
        /// This stays empty until SetPrivateFields runs in the constructor.
        /// </summary>
        string _userId = string.Empty;
        /// <summary>
        /// These names must match the TableName values set in InitializeComponent, since the
        /// adapters' table mappings and the bindings use them.
        /// </summary>
        const string TABLENAME_WEBAPI_OBJECTSECURITY_AS = "AcWebApiObjectSecurityAs";
        /// <summary>
        /// The module table is the parent side of Relation_AcWebApiObjectID and the table that
        /// bsModule points at, so the tree reads its rows from here.
        /// </summary>
        const string TABLENAME_WEBAPI_MODULE_D = "AcWebApiModuleD";
        /// <summary>
        /// Holds the module table and the action table. The grid is bound through the
        /// AcWebApiObjectID relation, so it lists only the actions of the module focused in the
        /// tree. Constraints are not enforced, so an action with no matching module still loads but
        /// appears under no module.
        /// </summary>
        private System.Data.DataSet DS_Master;
        /// <summary>
        /// Its primary key is AcWebApiObjectID, which is the column the relation joins on. The
        /// tree, by contrast, keys its nodes by AcWebApiModuleDID.
        /// </summary>
        private System.Data.DataTable DT_Module;
        /// <summary>
        /// The tree uses this column as its KeyFieldName, so each module node is identified by this
        /// value.
        /// </summary>
        private System.Data.DataColumn AcWebApiModuleDID;
        /// <summary>
        /// Shown read-only in the tree's Description column.
        /// </summary>
        private System.Data.DataColumn AcWebApiModuleDDesc;
        /// <summary>
        /// The tree's format rule paints the whole row light green when this value equals "0". The
        /// column itself is added to the tree but is not visible.
        /// </summary>
        private System.Data.DataColumn ParentID;

        public dwa00040AccessRightMaintenance(string userId)
        {
            // Builds the data set, the bindings and the designer layout. ApplyModernStyle then
            // takes that layout apart and reuses the tree and the grid.
            InitializeComponent();
            // Set again once the tables exist: Mono's BindingSource drops a DataMember set before.
            bsModule.DataMember = TABLENAME_WEBAPI_MODULE_D;
            // This is a relation name, not a table name. bsAccessRight therefore lists the child
            // rows of whichever module row is current in bsModule.
            bsAccessRight.DataMember = "Relation_AcWebApiObjectID";
            // Must come after InitializeComponent, because it detaches controls that
            // InitializeComponent created.
            ApplyModernStyle(userId);
            // This runs before LoadAccessRight, so whatever the helper writes for this user is in
            // place when the grid reads the user's records.
            new AccessRightHelper().SetDefaultValues_ForAccessRight(userId, false);
            // _userId must be set before LoadAccessRight, whose @UserID parameter reads it.
            SetPrivateFields(userId);
            // Modules are filled before actions so the AcWebApiObjectID relation finds parent rows
            // when the actions arrive.
            LoadDSModule();
            // Runs after the helper call, so rows the helper prepared for this user can join into
            // the IsAllow column.
            LoadAccessRight();
            // Expanding needs the module rows to be loaded first; on an empty tree it has nothing
            // to expand.
            ExpandTreeListModule();
        }

        /// <summary>
        /// Rebuilds the form's visible layout in code and keeps the data-bound tree and grid.
        /// userId is used only in the header text.
        /// </summary>
        private void ApplyModernStyle(string userId)
        {
            // Paired with ResumeLayout(true) at the end, so the many size and dock changes below
            // are laid out once rather than after each step.
            SuspendLayout();
            // Each layout item lets go of its control before the layout control is disposed.
            // Disposing a control also disposes its children, so the tree and grid are first taken
            // out of layoutControl1 to survive the Dispose call below.
            layoutControlItem1.Control = null;
            layoutControlItem2.Control = null;
            layoutControlItem3.Control = null;
            layoutControlItem4.Control = null;
            layoutControlItem5.Control = null;
            layoutControlItem6.Control = null;
            layoutControlItem7.Control = null;
            layoutControl1.Controls.Remove(tl_ModuleAccessRight);
            layoutControl1.Controls.Remove(GC_AccesRight);
            // Disposing the layout control also disposes the designer buttons that are still
            // inside it.
            layoutControl1.Dispose();
            // Removes whatever is left on the form, so the only top-level controls are the three
            // panels added at the end.
            Controls.Clear();

            // The designer's buttons stay inside layoutControl1 and are disposed with it, so fresh
            // buttons are made here and their Click handlers attached again.
            btn_ExpandAll = new Button();
            btn_ExpandAll.Click += new EventHandler(btn_ExpandAll_Click);
            btn_CollapseAll = new Button();
            btn_CollapseAll.Click += new EventHandler(btn_CollapseAll_Click);
            btn_AllowAll = new Button();
            btn_AllowAll.Click += new EventHandler(btn_AllowAll_Click);
            btn_DisallowAll = new Button();
            btn_DisallowAll.Click += new EventHandler(btn_DisallowAll_Click);
            btn_SaveUserAccessRight = new Button();
            btn_SaveUserAccessRight.Click += new EventHandler(btn_SaveUserAccessRight_Click);

            Text = "User Access Rights";
            var workingArea = Screen.PrimaryScreen.WorkingArea;
            // The form is capped at 960 by 640 and shrunk to fit the screen. For example, a 1366
            // by 728 working area gives 960 by 628. MinimumSize still wins on very small screens.
            ClientSize = new Size(Math.Min(960, workingArea.Width - 80), Math.Min(640, workingArea.Height - 100));
            // Together with the cap above, a working area smaller than 880 by 600 still yields an
            // 800 by 500 form.
            MinimumSize = new Size(800, 500);
            BackColor = ColorTranslator.FromHtml("#F4F7FB");

            // The header is a fixed 82-pixel strip holding two labels at absolute positions.
            var header = new DevExpress.XtraEditors.PanelControl();
            header.Dock = DockStyle.Top;
            header.Height = 82;
            header.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            header.Appearance.BackColor = Color.White;
            header.Appearance.Options.UseBackColor = true;
            header.Controls.Add(CreateLabel("User access rights", 26, 12, 16F, FontStyle.Bold, ColorTranslator.FromHtml("#1A2740")));
            // The user ID is shown verbatim, so the user can see whose rights are being edited.
            header.Controls.Add(CreateLabel("Choose a module, then allow or disallow the API actions available to user ID " + userId + ".", 28, 45, 9F, FontStyle.Regular, ColorTranslator.FromHtml("#64748B")));
            // Only Save is marked primary and only Disallow All is marked destructive; every other
            // button gets the neutral palette.
            StyleButton(btn_ExpandAll, "Expand All", false, false);
            StyleButton(btn_CollapseAll, "Collapse All", false, false);
            StyleButton(btn_AllowAll, "Allow All", false, false);
            StyleButton(btn_DisallowAll, "Disallow All", false, true);
            StyleButton(btn_SaveUserAccessRight, "Save Access Rights", true, false);

            // Each DevExpress appearance value takes effect only when its matching Use option is
            // set, which is why every colour and font below is followed by its Options flag.
            tl_ModuleAccessRight.Appearance.HeaderPanel.BackColor = ColorTranslator.FromHtml("#F1F5F9");
            tl_ModuleAccessRight.Appearance.HeaderPanel.ForeColor = ColorTranslator.FromHtml("#334155");
            tl_ModuleAccessRight.Appearance.HeaderPanel.Font = new Font("Segoe UI Semibold", 9.5F, FontStyle.Bold);
            tl_ModuleAccessRight.Appearance.HeaderPanel.Options.UseBackColor = true;
            tl_ModuleAccessRight.Appearance.HeaderPanel.Options.UseForeColor = true;
            tl_ModuleAccessRight.Appearance.HeaderPanel.Options.UseFont = true;
            tl_ModuleAccessRight.Appearance.Row.Font = new Font("Segoe UI", 9.5F);
            tl_ModuleAccessRight.Appearance.Row.ForeColor = ColorTranslator.FromHtml("#1E293B");
            tl_ModuleAccessRight.Appearance.Row.Options.UseFont = true;
            tl_ModuleAccessRight.Appearance.Row.Options.UseForeColor = true;
            tl_ModuleAccessRight.Appearance.FocusedRow.BackColor = ColorTranslator.FromHtml("#DBEAFE");
            tl_ModuleAccessRight.Appearance.FocusedRow.ForeColor = ColorTranslator.FromHtml("#1E40AF");
            tl_ModuleAccessRight.Appearance.FocusedRow.Options.UseBackColor = true;
            tl_ModuleAccessRight.Appearance.FocusedRow.Options.UseForeColor = true;
            // Hides the row indicator column on the left of the tree.
            tl_ModuleAccessRight.OptionsView.ShowIndicator = false;
            tl_ModuleAccessRight.RowHeight = 30;

            // The grid gets the same palette and row height as the tree, so the two panes line up
            // visually.
            GV_UserAccess.Appearance.HeaderPanel.BackColor = ColorTranslator.FromHtml("#F1F5F9");
            GV_UserAccess.Appearance.HeaderPanel.ForeColor = ColorTranslator.FromHtml("#334155");
            GV_UserAccess.Appearance.HeaderPanel.Font = new Font("Segoe UI Semibold", 9.5F, FontStyle.Bold);
            GV_UserAccess.Appearance.HeaderPanel.Options.UseBackColor = true;
            GV_UserAccess.Appearance.HeaderPanel.Options.UseForeColor = true;
            GV_UserAccess.Appearance.HeaderPanel.Options.UseFont = true;
            GV_UserAccess.Appearance.Row.Font = new Font("Segoe UI", 9.5F);
            GV_UserAccess.Appearance.Row.ForeColor = ColorTranslator.FromHtml("#1E293B");
            GV_UserAccess.Appearance.Row.Options.UseFont = true;
            GV_UserAccess.Appearance.Row.Options.UseForeColor = true;
            GV_UserAccess.Appearance.FocusedRow.BackColor = ColorTranslator.FromHtml("#DBEAFE");
            GV_UserAccess.Appearance.FocusedRow.ForeColor = ColorTranslator.FromHtml("#1E40AF");
            GV_UserAccess.Appearance.FocusedRow.Options.UseBackColor = true;
            GV_UserAccess.Appearance.FocusedRow.Options.UseForeColor = true;
            GV_UserAccess.OptionsView.ShowIndicator = false;
            // The designer already turns the group panel off; it is set again here alongside the
            // other grid options.
            GV_UserAccess.OptionsView.ShowGroupPanel = false;
            GV_UserAccess.RowHeight = 30;

            // AutoScroll on this panel is what shows scroll bars when the table inside reaches its
            // MinimumSize.
            var content = new DevExpress.XtraEditors.PanelControl();
            content.Dock = DockStyle.Fill;
            content.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            content.Appearance.BackColor = ColorTranslator.FromHtml("#F4F7FB");
            content.Appearance.Options.UseBackColor = true;
            content.Padding = new Padding(18, 16, 18, 8);
            content.AutoScroll = true;

            var panel = new TableLayoutPanel();
            panel.Dock = DockStyle.Fill;
            // Below 760 by 400 the table stops shrinking, and the AutoScroll content panel shows
            // scroll bars instead.
            panel.MinimumSize = new Size(760, 400);
            panel.BackColor = ColorTranslator.FromHtml("#F4F7FB");
            // A two-by-two table. Row 0 is a fixed 48 pixels for the titles, and row 1 takes the
            // rest. Each column gets half the width, tree on the left and grid on the right.
            panel.ColumnCount = 2;
            panel.RowCount = 2;
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            var treeTitle = new Panel();
            treeTitle.Dock = DockStyle.Fill;
            treeTitle.BackColor = Color.White;
            // Not docked, so it keeps its fixed position at the left of the title strip.
            var treeLabel = CreateLabel("API modules", 14, 14, 10F, FontStyle.Bold, ColorTranslator.FromHtml("#334155"));
            btn_CollapseAll.Size = new Size(110, 32);
            // Both buttons dock right, and docking runs from the last-added control. Expand All
            // takes the far right and Collapse All sits to its left.
            btn_CollapseAll.Dock = DockStyle.Right;
            btn_ExpandAll.Size = new Size(110, 32);
            btn_ExpandAll.Dock = DockStyle.Right;
            treeTitle.Controls.Add(treeLabel);
            treeTitle.Controls.Add(btn_CollapseAll);
            treeTitle.Controls.Add(btn_ExpandAll);

            var detailTitle = new Panel();
            detailTitle.Dock = DockStyle.Fill;
            detailTitle.BackColor = Color.White;
            detailTitle.Controls.Add(CreateLabel("Actions for the selected module", 14, 14, 10F, FontStyle.Bold, ColorTranslator.FromHtml("#334155")));
            tl_ModuleAccessRight.Dock = DockStyle.Fill;
            // The two 9-pixel margins give an 18-pixel gap between the tree and the grid.
            tl_ModuleAccessRight.Margin = new Padding(0, 0, 9, 0);
            GC_AccesRight.Dock = DockStyle.Fill;
            GC_AccesRight.Margin = new Padding(9, 0, 0, 0);

            // Holds Allow All and Disallow All, flowing left to right at the left edge of the
            // footer.
            var footerLeft = new FlowLayoutPanel();
            footerLeft.Dock = DockStyle.Left;
            footerLeft.Width = 300;
            footerLeft.BackColor = ColorTranslator.FromHtml("#F4F7FB");
            footerLeft.Padding = new Padding(0, 8, 0, 0);
            // StyleButton does not set a size, so each button is sized where it is placed.
            btn_AllowAll.Size = new Size(130, 40);
            btn_DisallowAll.Size = new Size(130, 40);
            footerLeft.Controls.Add(btn_AllowAll);
            footerLeft.Controls.Add(btn_DisallowAll);

            var footerRight = new FlowLayoutPanel();
            footerRight.Dock = DockStyle.Right;
            footerRight.Width = 350;
            // With right-to-left flow, Save sits at the far right and Cancel to its left.
            footerRight.FlowDirection = FlowDirection.RightToLeft;
            footerRight.BackColor = ColorTranslator.FromHtml("#F4F7FB");
            footerRight.Padding = new Padding(0, 8, 0, 0);
            btn_SaveUserAccessRight.Size = new Size(210, 40);
            // Only this button is created here and not by the designer. It closes the form without
            // saving, so unsaved grid edits are lost.
            var cancelButton = new Button();
            StyleButton(cancelButton, "Cancel", false, false);
            cancelButton.Size = new Size(120, 40);
            cancelButton.Click += (sender, args) => Close();
            footerRight.Controls.Add(btn_SaveUserAccessRight);
            footerRight.Controls.Add(cancelButton);

            // The arguments are column then row, which puts the titles in row 0 and the tree and
            // grid under them in row 1.
            panel.Controls.Add(treeTitle, 0, 0);
            panel.Controls.Add(detailTitle, 1, 0);
            panel.Controls.Add(tl_ModuleAccessRight, 0, 1);
            panel.Controls.Add(GC_AccesRight, 1, 1);

            // A 66-pixel strip docked to the bottom; its two flow panels dock to its left and
            // right edges.
            var footer = new DevExpress.XtraEditors.PanelControl();
            footer.Dock = DockStyle.Bottom;
            footer.Height = 66;
            footer.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            footer.Appearance.BackColor = ColorTranslator.FromHtml("#F4F7FB");
            footer.Appearance.Options.UseBackColor = true;
            footer.Padding = new Padding(18, 0, 18, 8);
            footer.Controls.Add(footerLeft);
            footer.Controls.Add(footerRight);

            content.Controls.Add(panel);
            // The Fill panel is added before footer and header because docking is laid out from
            // the last-added control back. Header and footer take their edges first, and the
            // content gets only the space left between them.
            Controls.Add(content);
            Controls.Add(footer);
            Controls.Add(header);
            AppThemeManager.ApplyTo(this);
            // true forces the pending layout to run now, before the data is loaded.
            ResumeLayout(true);
        }

        /// <summary>
        /// Returns an unparented label; the caller adds it to a panel.
        /// </summary>
        private static DevExpress.XtraEditors.LabelControl CreateLabel(string text, int x, int y, float size, FontStyle style, Color color)
        {
            var label = new DevExpress.XtraEditors.LabelControl();
            label.Text = text;
            // Labels are placed at fixed pixel positions because their parent panels do no layout.
            label.Location = new Point(x, y);
            label.Appearance.Font = new Font("Segoe UI", size, style);
            label.Appearance.ForeColor = color;
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            return label;
        }

        /// <summary>
        /// Chooses one of three palettes: primary is blue with white text, destructive is white
        /// with red text and a pink border, and otherwise it is white with slate text.
        /// </summary>
        private static void StyleButton(Button button, string text, bool primary, bool destructive)
        {
            button.Text = text;
            button.Font = new Font("Segoe UI Semibold", 9.5F, FontStyle.Bold);
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 1;
            button.BackColor = primary ? ColorTranslator.FromHtml("#2563EB") : Color.White;
            // When a button is marked primary, that takes precedence and any destructive flag has
            // no effect.
            button.ForeColor = primary ? Color.White : destructive ? ColorTranslator.FromHtml("#B91C1C") : ColorTranslator.FromHtml("#334155");
            button.FlatAppearance.BorderColor = primary ? ColorTranslator.FromHtml("#2563EB") : destructive ? ColorTranslator.FromHtml("#FECACA") : ColorTranslator.FromHtml("#CBD5E1");
        }

        /// <summary>
        /// The only place _userId is assigned.
        /// </summary>
        void SetPrivateFields(string userId)
        {
            _userId = userId;
        }

        /// <summary>
        /// Fills the module table. AcWebApiObjectID is selected so that the relation can match
        /// actions to modules.
        /// </summary>
        void LoadDSModule()
        {
            string strSQL = "SELECT AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID From AcWebApiModuleD";
            // Only the ConnectionString of this connection is read; the connection itself is never
            // opened here.
            IDbConnection database = HostContext.AppHost.Container.Resolve<IDbConnectionFactory>().CreateDbConnection();

            // Only the connection string is taken here. The adapter opens and closes its own
            // connection around Fill.
            IDataAdapter Adapter = new SqlDataAdapter(strSQL, database.ConnectionString);
            // "Table" is the adapter's default result name. Mapping it to the designer's table
            // name makes Fill write into the existing bound table instead of creating a new one.
            Adapter.TableMappings.Add("Table", TABLENAME_WEBAPI_MODULE_D);
            // Brings the table's schema into line with the query's result columns before any rows
            // arrive.
            Adapter.FillSchema(DS_Master, System.Data.SchemaType.Source);

            // Clearing before Fill keeps a reload from appending a second copy of every row.
            DS_Master.Tables[TABLENAME_WEBAPI_MODULE_D].Clear();
            Adapter.Fill(DS_Master);
        }

        /// <summary>
        /// Fills the action table with one row per action and this user's IsAllow value.
        /// getPermissionListFromDB also calls it to reread saved values.
        /// </summary>
        void LoadAccessRight()
        {
            string selectedUserId = _userId;
            // The LEFT JOIN keeps every action even when the user has no record for it. For such
            // rows IsAllow comes back as DBNull. Rows whose ID starts with the excluded prefix are
            // never shown, set by Allow All, or saved.
            string strSQL =
@"
SELECT objsec.*,usrsec.IsAllow FROM [AcWebApiObjectSecurityAs] objsec
 LEFT JOIN AcWebApiUserSecurityAs usrsec ON objsec.AcWebApiObjectSecurityID = usrsec.AcWebApiObjectSecurityID AND
 usrsec.AcWebApiUserID = @UserID
 WHERE objsec.AcWebApiObjectSecurityID NOT LIKE 'SupplierPurchaseOrderOrder-Transaction.%'";

            IDbConnection database = HostContext.AppHost.Container.Resolve<IDbConnectionFactory>().CreateDbConnection();

            SqlDataAdapter sqlAdapter = new SqlDataAdapter(strSQL, database.ConnectionString);
            // If _userId were null, the JOIN condition compares with NULL and matches nothing, so
            // every IsAllow would come back as DBNull.
            sqlAdapter.SelectCommand.Parameters.AddWithValue("@UserID", (object)selectedUserId ?? DBNull.Value);
            IDataAdapter Adapter = sqlAdapter;
            // Same mapping as for modules, so rows land in the designer's action table, which is
            // the child side of the relation.
            Adapter.TableMappings.Add("Table", TABLENAME_WEBAPI_OBJECTSECURITY_AS);
            Adapter.FillSchema(DS_Master, System.Data.SchemaType.Source);

            // Clearing also discards any edited rows and their Modified state.
            DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS].Clear();
            Adapter.Fill(DS_Master);
        }

        private void btn_SaveUserAccessRight_Click(object sender, EventArgs e)
        {
            // All save logic, including the permission copy, lives in SaveAccessRightToDB.
            SaveAccessRightToDB();
        }

        /// <summary>
        /// Walks every loaded action row, not just those in the focused module, and updates the
        /// user's record for each modified one.
        /// </summary>
        void SaveAccessRightToDB()
        {
            string userid = _userId;
            IDbConnection database = HostContext.AppHost.Container.Resolve<IDbConnectionFactory>().CreateDbConnection();
            try
            {
                // A single connection is opened and shared by all the updates in the loop.
                database.Open();
                foreach (DataRow row in DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS].Rows)
                {
                    // This ID, together with userid, picks the one AcWebApiUserSecurityAs row to
                    // update.
                    string objectSecurityID = row["AcWebApiObjectSecurityID"].ToString();
                    string isAllow = row["IsAllow"].ToString();

                    // Only rows edited since the last load or save are written. UpdateOnly changes
                    // existing AcWebApiUserSecurityAs rows for this user and inserts none. IsAllow
                    // is written as its string form: "Y", "N", or empty for DBNull.
                    if (row.RowState == DataRowState.Modified)
                    {
                        // Each call issues one UPDATE, filtered by user ID and object security ID.
                        // If no row matches, nothing is changed.
                        database.UpdateOnly<AcWebApiUserSecurityAs>(new Dictionary<string, object>()
                            {{ "IsAllow", isAllow }},
                            usrSec =>
                                usrSec.AcWebApiUserID == userid &&
                                usrSec.AcWebApiObjectSecurityID == objectSecurityID);
                    }
                }
                database.Close();

                // Changes are accepted only after every update has run. A second Save with no new
                // edits then writes nothing. If an update throws, this is skipped and the rows
                // stay Modified for the next attempt.
                DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS].AcceptChanges();
                // The message is passed as the dialog's headline, and the last argument adds a
                // detail line.
                string resultMsg = "User access right save!";
                ModernDialog.ShowSuccess(this, "User Access Right", resultMsg, "The selected API permissions were updated successfully.");
            }
            catch (Exception ex)
            {
                // ex.ToString() includes the exception type and stack trace in the dialog's detail
                // text.
                ModernDialog.ShowError(this, "User Access Right", "Unable to save access rights", ex.ToString());
            }
            // This sits outside the try, so the copy into the user's authentication permissions
            // runs after a failed save as well as a successful one.
            new AccessRightHelper().SavePermissionFromAcWebApiUserSecurityAs_IntoUserAuth(_userId);
        }

        /// <summary>
        /// Replaces the user's UserAuth permissions with the IDs allowed in the database. The steps
        /// run in order: clear, reload, then assign.
        /// </summary>
        private void SavePermissionIntoUserAuth()
        {
            // Permissions are cleared before the new list is assigned, so the result replaces the
            // user's permissions rather than adding to them.
            ClearPermissionForUser();
            List<string> permList = getPermissionListFromDB();
            IAuthRepository userAuthRepo = HostContext.AppHost.Resolve<IAuthRepository>();
            IUserAuth user = userAuthRepo.GetUserAuth(_userId);
            // Roles are passed as null, so only the permission list is handed to the repository.
            userAuthRepo.AssignRoles(user, null, permList);
        }

        /// <summary>
        /// Writes an empty Permissions value for the user. It runs only when _userId parses as an
        /// integer.
        /// </summary>
        private void ClearPermissionForUser()
        {
            int userId = -1;
            // The UserAuth Id is an integer. If _userId does not parse, a message is shown and
            // nothing is cleared.
            bool parsed = Int32.TryParse(_userId, out userId);
            if (!parsed)
            {
                MessageBox.Show(this,
                    "UserId can not be parse into integer. Unable to select user in UserAuth.",
                    "User Access Right",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            // The connection is opened by the factory and disposed when the using block ends.
            using (IDbConnection database = HostContext.AppHost.GetContainer().Resolve<IDbConnectionFactory>().Open())
            {
                database.UpdateOnly<UserAuth>(new Dictionary<string, object>() { { "Id", userId }, { "Permissions", string.Empty } }, (Action<IDbCommand>)null);
            }
        }

        /// <summary>
        /// Returns the AcWebApiObjectSecurityID of every loaded action whose IsAllow is "Y".
        /// Because it calls LoadAccessRight, it replaces the action table's contents as a side
        /// effect.
        /// </summary>
        List<string> getPermissionListFromDB()
        {
            // This reloads from the database, so the list reflects saved records rather than grid
            // edits. Clearing the table also drops any unsaved changes shown in the grid.
            LoadAccessRight();
            // With no allowed actions the list is empty, which gives the user no permissions.
            List<string> result = new List<string>();
            foreach (DataRow row in DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS].Rows)
            {
                string isAllow = row["IsAllow"].ToString();
                string objectSecurityID = row["AcWebApiObjectSecurityID"].ToString();
                // Only "Y" grants a permission. "N", empty, and DBNull all leave the action out.
                if (isAllow == "Y")
                {
                    result.Add(objectSecurityID);
                }
            }
            return result;
        }

        /// <summary>
        /// Collapses every node, so only root modules stay visible.
        /// </summary>
        private void btn_CollapseAll_Click(object sender, EventArgs e)
        {
            tl_ModuleAccessRight.CollapseAll();
        }

        private void btn_ExpandAll_Click(object sender, EventArgs e)
        {
            ExpandTreeListModule();
        }

        /// <summary>
        /// Shared by the constructor and the Expand All button.
        /// </summary>
        void ExpandTreeListModule()
        {
            tl_ModuleAccessRight.ExpandAll();
        }

        private void btn_AllowAll_Click(object sender, EventArgs e)
        {
            SetAllPermission(true);
        }

        private void btn_DisallowAll_Click(object sender, EventArgs e)
        {
            SetAllPermission(false);
        }

        /// <summary>
        /// This sets every loaded action in all modules, not only those of the focused module.
        /// Nothing reaches the database until Save is pressed.
        /// </summary>
        private void SetAllPermission(bool IsAllow)
        {
            // The whole action table is used, not bsAccessRight's filtered view, which is why all
            // modules are affected.
            DataTable dt = DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS];
            string fieldName = "IsAllow";
            // These match the check editor's ValueChecked and ValueUnchecked, so the grid shows
            // the new state as ticked or cleared.
            string strIsAllow = IsAllow ? "Y" : "N";
            foreach (DataRow row in dt.Rows)
            {
                // Rows changed here become Modified, so the next Save writes them.
                row[fieldName] = strIsAllow;
            }
        }

        /// <summary>
        /// Attached to the tree's KeyDown in InitializeComponent.
        /// </summary>
        private void tlModule_Keydown(object sender, KeyEventArgs e)
        {
            // Only the Left and Right arrows are handled; every other key passes through to the
            // tree unchanged.
            if (((e.KeyData == Keys.Right) | (e.KeyData == Keys.Left)))
            {
                // The cast relies on this handler being attached only to the TreeList.
                var tree = sender as DevExpress.XtraTreeList.TreeList;
                // With no focused node there is nothing to expand or collapse.
                if (tree.FocusedNode == null)
                    return;

                if (e.Control)
                {
                    if (tree.FocusedColumn == null) return;
                    int moveTo = tree.FocusedColumn.VisibleIndex;
                    if (e.KeyCode == Keys.Left)
                    {
                        if (moveTo > 0)
                            tree.FocusedColumn = tree.GetColumnByVisibleIndex(moveTo - 1);
                        e.Handled = true;
                    }
                    else if (e.KeyCode == Keys.Right)
                    {
                        DevExpress.XtraTreeList.Columns.TreeListColumn tmp = tree.GetColumnByVisibleIndex(moveTo + 1);
                        if (tmp != null)
                            tree.FocusedColumn = tmp;
                        e.Handled = true;
                    }
                }
                else

                    if (e.KeyCode == Keys.Left)
                {
                    // A plain Left collapses the focused node and a plain Right expands it.
                    // Handled stops the tree from also moving focus.
                    tree.FocusedNode.Expanded = false;
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Right)
                {
                    tree.FocusedNode.Expanded = true;
                    e.Handled = true;
                }
            }
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the two BindingSources, so they are disposed along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule formatRule1 = new DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule();
            DevExpress.XtraEditors.FormatConditionRuleValue formatRule1_Rule = new DevExpress.XtraEditors.FormatConditionRuleValue();
            this.DS_Master = new System.Data.DataSet();
            this.DT_Module = new System.Data.DataTable();
            this.AcWebApiModuleDID = new System.Data.DataColumn();
            this.AcWebApiModuleDDesc = new System.Data.DataColumn();
            this.ParentID = new System.Data.DataColumn();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataTable1 = new System.Data.DataTable();
            this.dataColumn6 = new System.Data.DataColumn();
            this.dataColumn7 = new System.Data.DataColumn();
            this.dataColumn8 = new System.Data.DataColumn();
            this.dataColumn9 = new System.Data.DataColumn();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.btn_DisallowAll = new System.Windows.Forms.Button();
            this.btn_AllowAll = new System.Windows.Forms.Button();
            this.btn_ExpandAll = new System.Windows.Forms.Button();
            this.btn_CollapseAll = new System.Windows.Forms.Button();
            this.btn_SaveUserAccessRight = new System.Windows.Forms.Button();
            this.GC_AccesRight = new DevExpress.XtraGrid.GridControl();
            this.bsAccessRight = new System.Windows.Forms.BindingSource(this.components);
            this.bsModule = new System.Windows.Forms.BindingSource(this.components);
            this.GV_UserAccess = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colAcWebApiObjectSecurityDesc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colIsAllow = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.tl_ModuleAccessRight = new DevExpress.XtraTreeList.TreeList();
            this.colAcWebApiModuleDID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colAcWebApiModuleDDesc = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colParentID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.LCG = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.DS_Master)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DT_Module)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GC_AccesRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsAccessRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsModule)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GV_UserAccess)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tl_ModuleAccessRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LCG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            this.SuspendLayout();
            // 
            // DS_Master
            // 
            this.DS_Master.DataSetName = "DS_Module";
            this.DS_Master.EnforceConstraints = false;
            this.DS_Master.Relations.AddRange(new System.Data.DataRelation[] {
            new System.Data.DataRelation("Relation_AcWebApiObjectID", "AcWebApiModuleD", "AcWebApiObjectSecurityAs", new string[] {
                        "AcWebApiObjectID"}, new string[] {
                        "AcWebApiObjectID"}, false)});
            this.DS_Master.Tables.AddRange(new System.Data.DataTable[] {
            this.DT_Module,
            this.dataTable1});
            // 
            // DT_Module
            // 
            this.DT_Module.Columns.AddRange(new System.Data.DataColumn[] {
            this.AcWebApiModuleDID,
            this.AcWebApiModuleDDesc,
            this.ParentID,
            this.dataColumn1});
            this.DT_Module.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.UniqueConstraint("Constraint1", new string[] {
                            "AcWebApiObjectID"}, true)});
            this.DT_Module.PrimaryKey = new System.Data.DataColumn[] {
        this.dataColumn1};
            this.DT_Module.TableName = "AcWebApiModuleD";
            // 
            // AcWebApiModuleDID
            // 
            this.AcWebApiModuleDID.ColumnName = "AcWebApiModuleDID";
            // 
            // AcWebApiModuleDDesc
            // 
            this.AcWebApiModuleDDesc.ColumnName = "AcWebApiModuleDDesc";
            // 
            // ParentID
            // 
            this.ParentID.ColumnName = "ParentID";
            // 
            // dataColumn1
            // 
            this.dataColumn1.AllowDBNull = false;
            this.dataColumn1.ColumnName = "AcWebApiObjectID";
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn6,
            this.dataColumn7,
            this.dataColumn8,
            this.dataColumn9});
            this.dataTable1.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.ForeignKeyConstraint("FK_WebApiModuleD_AcWebApiObjectID", "AcWebApiModuleD", new string[] {
                            "AcWebApiObjectID"}, new string[] {
                            "AcWebApiObjectID"}, System.Data.AcceptRejectRule.None, System.Data.Rule.Cascade, System.Data.Rule.Cascade)});
            this.dataTable1.TableName = "AcWebApiObjectSecurityAs";
            // 
            // dataColumn6
            // 
            this.dataColumn6.ColumnName = "AcWebApiObjectID";
            // 
            // dataColumn7
            // 
            this.dataColumn7.ColumnName = "AcWebApiObjectSecurityID";
            // 
            // dataColumn8
            // 
            this.dataColumn8.ColumnName = "AcWebApiObjectSecurityDesc";
            // 
            // dataColumn9
            // 
            this.dataColumn9.ColumnName = "IsAllow";
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.btn_DisallowAll);
            this.layoutControl1.Controls.Add(this.btn_AllowAll);
            this.layoutControl1.Controls.Add(this.btn_ExpandAll);
            this.layoutControl1.Controls.Add(this.btn_CollapseAll);
            this.layoutControl1.Controls.Add(this.btn_SaveUserAccessRight);
            this.layoutControl1.Controls.Add(this.GC_AccesRight);
            this.layoutControl1.Controls.Add(this.tl_ModuleAccessRight);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1104, 293, 812, 500);
            this.layoutControl1.Root = this.LCG;
            this.layoutControl1.Size = new System.Drawing.Size(1035, 620);
            this.layoutControl1.TabIndex = 2;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // btn_DisallowAll
            // 
            this.btn_DisallowAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btn_DisallowAll.Location = new System.Drawing.Point(284, 500);
            this.btn_DisallowAll.Margin = new System.Windows.Forms.Padding(0);
            this.btn_DisallowAll.Name = "btn_DisallowAll";
            this.btn_DisallowAll.Size = new System.Drawing.Size(206, 80);
            this.btn_DisallowAll.TabIndex = 10;
            this.btn_DisallowAll.Text = "Disallow All";
            this.btn_DisallowAll.UseVisualStyleBackColor = true;
            this.btn_DisallowAll.Click += new System.EventHandler(this.btn_DisallowAll_Click);
            // 
            // btn_AllowAll
            // 
            this.btn_AllowAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btn_AllowAll.Location = new System.Drawing.Point(40, 500);
            this.btn_AllowAll.Margin = new System.Windows.Forms.Padding(0);
            this.btn_AllowAll.Name = "btn_AllowAll";
            this.btn_AllowAll.Size = new System.Drawing.Size(184, 80);
            this.btn_AllowAll.TabIndex = 9;
            this.btn_AllowAll.Text = "Allow All";
            this.btn_AllowAll.UseVisualStyleBackColor = true;
            this.btn_AllowAll.Click += new System.EventHandler(this.btn_AllowAll_Click);
            // 
            // btn_ExpandAll
            // 
            this.btn_ExpandAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btn_ExpandAll.Location = new System.Drawing.Point(12, 12);
            this.btn_ExpandAll.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_ExpandAll.Name = "btn_ExpandAll";
            this.btn_ExpandAll.Size = new System.Drawing.Size(250, 44);
            this.btn_ExpandAll.TabIndex = 8;
            this.btn_ExpandAll.Text = "Expand All";
            this.btn_ExpandAll.UseVisualStyleBackColor = true;
            this.btn_ExpandAll.Click += new System.EventHandler(this.btn_ExpandAll_Click);
            // 
            // btn_CollapseAll
            // 
            this.btn_CollapseAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btn_CollapseAll.Location = new System.Drawing.Point(266, 12);
            this.btn_CollapseAll.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_CollapseAll.Name = "btn_CollapseAll";
            this.btn_CollapseAll.Size = new System.Drawing.Size(252, 44);
            this.btn_CollapseAll.TabIndex = 7;
            this.btn_CollapseAll.Text = "Collapse All";
            this.btn_CollapseAll.UseVisualStyleBackColor = true;
            this.btn_CollapseAll.Click += new System.EventHandler(this.btn_CollapseAll_Click);
            // 
            // btn_SaveUserAccessRight
            // 
            this.btn_SaveUserAccessRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 16.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_SaveUserAccessRight.Location = new System.Drawing.Point(670, 500);
            this.btn_SaveUserAccessRight.Margin = new System.Windows.Forms.Padding(0);
            this.btn_SaveUserAccessRight.Name = "btn_SaveUserAccessRight";
            this.btn_SaveUserAccessRight.Size = new System.Drawing.Size(325, 80);
            this.btn_SaveUserAccessRight.TabIndex = 6;
            this.btn_SaveUserAccessRight.Text = "Save";
            this.btn_SaveUserAccessRight.UseVisualStyleBackColor = true;
            this.btn_SaveUserAccessRight.Click += new System.EventHandler(this.btn_SaveUserAccessRight_Click);
            // 
            // GC_AccesRight
            // 
            this.GC_AccesRight.DataSource = this.bsAccessRight;
            this.GC_AccesRight.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.GC_AccesRight.Location = new System.Drawing.Point(522, 60);
            this.GC_AccesRight.MainView = this.GV_UserAccess;
            this.GC_AccesRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.GC_AccesRight.Name = "GC_AccesRight";
            this.GC_AccesRight.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.GC_AccesRight.Size = new System.Drawing.Size(501, 408);
            this.GC_AccesRight.TabIndex = 5;
            this.GC_AccesRight.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.GV_UserAccess});
            // 
            // bsAccessRight
            // 
            this.bsAccessRight.DataMember = "Relation_AcWebApiObjectID";
            this.bsAccessRight.DataSource = this.bsModule;
            // 
            // bsModule
            // 
            this.bsModule.DataMember = "AcWebApiModuleD";
            this.bsModule.DataSource = this.DS_Master;
            // 
            // GV_UserAccess
            // 
            this.GV_UserAccess.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colAcWebApiObjectSecurityDesc,
            this.colIsAllow});
            this.GV_UserAccess.GridControl = this.GC_AccesRight;
            this.GV_UserAccess.Name = "GV_UserAccess";
            this.GV_UserAccess.OptionsView.ShowGroupPanel = false;
            // 
            // colAcWebApiObjectSecurityDesc
            // 
            this.colAcWebApiObjectSecurityDesc.Caption = "Action";
            this.colAcWebApiObjectSecurityDesc.FieldName = "AcWebApiObjectSecurityDesc";
            this.colAcWebApiObjectSecurityDesc.MinWidth = 25;
            this.colAcWebApiObjectSecurityDesc.Name = "colAcWebApiObjectSecurityDesc";
            this.colAcWebApiObjectSecurityDesc.OptionsColumn.AllowEdit = false;
            this.colAcWebApiObjectSecurityDesc.OptionsColumn.ReadOnly = true;
            this.colAcWebApiObjectSecurityDesc.Visible = true;
            this.colAcWebApiObjectSecurityDesc.VisibleIndex = 0;
            this.colAcWebApiObjectSecurityDesc.Width = 93;
            // 
            // colIsAllow
            // 
            this.colIsAllow.Caption = "Acess Right";
            this.colIsAllow.ColumnEdit = this.repositoryItemCheckEdit1;
            this.colIsAllow.FieldName = "IsAllow";
            this.colIsAllow.MinWidth = 25;
            this.colIsAllow.Name = "colIsAllow";
            this.colIsAllow.Visible = true;
            this.colIsAllow.VisibleIndex = 1;
            this.colIsAllow.Width = 93;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.ValueChecked = "Y";
            this.repositoryItemCheckEdit1.ValueUnchecked = "N";
            // 
            // tl_ModuleAccessRight
            // 
            this.tl_ModuleAccessRight.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colAcWebApiModuleDID,
            this.colAcWebApiModuleDDesc,
            this.colParentID});
            this.tl_ModuleAccessRight.Cursor = System.Windows.Forms.Cursors.Default;
            this.tl_ModuleAccessRight.CustomizationFormBounds = new System.Drawing.Rectangle(782, 568, 322, 276);
            this.tl_ModuleAccessRight.DataSource = this.bsModule;
            this.tl_ModuleAccessRight.FixedLineWidth = 1;
            formatRule1.ApplyToRow = true;
            formatRule1.Column = this.colParentID;
            formatRule1.Name = "Format0";
            formatRule1_Rule.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            formatRule1_Rule.Appearance.Options.UseBackColor = true;
            formatRule1_Rule.Condition = DevExpress.XtraEditors.FormatCondition.Equal;
            formatRule1_Rule.Value1 = "0";
            formatRule1.Rule = formatRule1_Rule;
            this.tl_ModuleAccessRight.FormatRules.Add(formatRule1);
            this.tl_ModuleAccessRight.KeyFieldName = "AcWebApiModuleDID";
            this.tl_ModuleAccessRight.Location = new System.Drawing.Point(12, 60);
            this.tl_ModuleAccessRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tl_ModuleAccessRight.MinWidth = 21;
            this.tl_ModuleAccessRight.Name = "tl_ModuleAccessRight";
            this.tl_ModuleAccessRight.OptionsView.ShowIndentAsRowStyle = true;
            this.tl_ModuleAccessRight.Size = new System.Drawing.Size(506, 408);
            this.tl_ModuleAccessRight.TabIndex = 4;
            this.tl_ModuleAccessRight.TreeLevelWidth = 17;
            this.tl_ModuleAccessRight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tlModule_Keydown);
            // 
            // colAcWebApiModuleDID
            // 
            this.colAcWebApiModuleDID.Caption = "Module";
            this.colAcWebApiModuleDID.FieldName = "AcWebApiModuleDID";
            this.colAcWebApiModuleDID.MinWidth = 21;
            this.colAcWebApiModuleDID.Name = "colAcWebApiModuleDID";
            this.colAcWebApiModuleDID.OptionsColumn.AllowEdit = false;
            this.colAcWebApiModuleDID.OptionsColumn.ReadOnly = true;
            this.colAcWebApiModuleDID.Visible = true;
            this.colAcWebApiModuleDID.VisibleIndex = 0;
            // 
            // colAcWebApiModuleDDesc
            // 
            this.colAcWebApiModuleDDesc.Caption = "Description";
            this.colAcWebApiModuleDDesc.FieldName = "AcWebApiModuleDDesc";
            this.colAcWebApiModuleDDesc.MinWidth = 21;
            this.colAcWebApiModuleDDesc.Name = "colAcWebApiModuleDDesc";
            this.colAcWebApiModuleDDesc.OptionsColumn.AllowEdit = false;
            this.colAcWebApiModuleDDesc.OptionsColumn.ReadOnly = true;
            this.colAcWebApiModuleDDesc.Visible = true;
            this.colAcWebApiModuleDDesc.VisibleIndex = 1;
            // 
            // colParentID
            // 
            this.colParentID.FieldName = "ParentID";
            this.colParentID.Name = "colParentID";
            // 
            // LCG
            // 
            this.LCG.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.LCG.GroupBordersVisible = false;
            this.LCG.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem3,
            this.emptySpaceItem1,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.emptySpaceItem2,
            this.layoutControlItem6,
            this.layoutControlItem7});
            this.LCG.Name = "Root";
            this.LCG.Size = new System.Drawing.Size(1035, 620);
            this.LCG.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.tl_ModuleAccessRight;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(510, 412);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.GC_AccesRight;
            this.layoutControlItem2.Location = new System.Drawing.Point(510, 48);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(505, 412);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.btn_SaveUserAccessRight;
            this.layoutControlItem3.Location = new System.Drawing.Point(630, 460);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 30, 30);
            this.layoutControlItem3.Size = new System.Drawing.Size(385, 140);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(510, 460);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(120, 140);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.btn_CollapseAll;
            this.layoutControlItem4.Location = new System.Drawing.Point(254, 0);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(256, 48);
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.btn_ExpandAll;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(254, 48);
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem2.Location = new System.Drawing.Point(510, 0);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 2, 2);
            this.emptySpaceItem2.Size = new System.Drawing.Size(505, 48);
            this.emptySpaceItem2.Text = "emptySpaceItem1";
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.btn_AllowAll;
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 460);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 30, 30);
            this.layoutControlItem6.Size = new System.Drawing.Size(244, 140);
            this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem6.TextVisible = false;
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.btn_DisallowAll;
            this.layoutControlItem7.Location = new System.Drawing.Point(244, 460);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Padding = new DevExpress.XtraLayout.Utils.Padding(30, 30, 30, 30);
            this.layoutControlItem7.Size = new System.Drawing.Size(266, 140);
            this.layoutControlItem7.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem7.TextVisible = false;
            // 
            // dwa00040AccessRightMaintenance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1035, 620);
            this.Controls.Add(this.layoutControl1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "dwa00040AccessRightMaintenance";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Access Right";
            ((System.ComponentModel.ISupportInitialize)(this.DS_Master)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DT_Module)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GC_AccesRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsAccessRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsModule)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GV_UserAccess)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tl_ModuleAccessRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LCG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Disposed in ApplyModernStyle; the field still refers to the disposed control afterwards.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        /// <summary>
        /// Reassigned in ApplyModernStyle to a new Button, so this field no longer refers to the
        /// designer's instance.
        /// </summary>
        private System.Windows.Forms.Button btn_SaveUserAccessRight;
        /// <summary>
        /// Kept through the restyle, moved into the right-hand cell of the table, and still bound
        /// to bsAccessRight.
        /// </summary>
        private DevExpress.XtraGrid.GridControl GC_AccesRight;
        private DevExpress.XtraGrid.Views.Grid.GridView GV_UserAccess;
        /// <summary>
        /// Kept through the restyle, moved into the left-hand cell of the table, and still bound to
        /// bsModule.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList tl_ModuleAccessRight;
        private DevExpress.XtraLayout.LayoutControlGroup LCG;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colAcWebApiModuleDID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colAcWebApiModuleDDesc;
        /// <summary>
        /// The AcWebApiObjectID column of the module table; it does not allow DBNull and serves as
        /// the table's primary key.
        /// </summary>
        private System.Data.DataColumn dataColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn colAcWebApiObjectSecurityDesc;
        private DevExpress.XtraGrid.Columns.GridColumn colIsAllow;
        /// <summary>
        /// Maps a ticked box to "Y" and a cleared box to "N", which are the values Save and
        /// getPermissionListFromDB read.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        /// <summary>
        /// Points at the module table in DS_Master and is the parent source for bsAccessRight.
        /// </summary>
        private BindingSource bsModule;
        /// <summary>
        /// The action table. Its four columns are the object ID, the action ID, the action
        /// description and IsAllow.
        /// </summary>
        private DataTable dataTable1;
        private DataColumn dataColumn6;
        private DataColumn dataColumn7;
        private DataColumn dataColumn8;
        /// <summary>
        /// The IsAllow column, which the grid edits through the check editor and Save writes back.
        /// </summary>
        private DataColumn dataColumn9;
        /// <summary>
        /// Follows Relation_AcWebApiObjectID from bsModule's current row, which is what filters the
        /// grid.
        /// </summary>
        private BindingSource bsAccessRight;
        private Button btn_ExpandAll;
        private Button btn_CollapseAll;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private Button btn_DisallowAll;
        private Button btn_AllowAll;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        /// <summary>
        /// Not visible in the tree; the format rule reads this column to colour rows.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn colParentID;
    }
}
