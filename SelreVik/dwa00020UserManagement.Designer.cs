namespace SelreVik
{
    partial class dwa00020UserManagement
    {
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dwa00020UserManagement));
            this.dGV_UserAuth = new System.Windows.Forms.DataGridView();
            this.dsUserAuth = new System.Data.DataSet();
            this.bs_UserAuth = new System.Windows.Forms.BindingSource(this.components);
            this.btn_AddUser = new DevExpress.XtraEditors.SimpleButton();
            this.btn_deleteUser = new DevExpress.XtraEditors.SimpleButton();
            this.bs_ApiKey = new System.Windows.Forms.BindingSource(this.components);
            this.btn_UserAccessManagement = new DevExpress.XtraEditors.SimpleButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btn_CopyBasicAuth = new DevExpress.XtraEditors.SimpleButton();
            this.btn_ChangePassword = new DevExpress.XtraEditors.SimpleButton();
            this.txtApikeyID = new DevExpress.XtraEditors.TextEdit();
            this.txtPermission = new DevExpress.XtraEditors.MemoEdit();
            this.txtUsername = new DevExpress.XtraEditors.TextEdit();
            this.bindingNavi = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorCountItem = new System.Windows.Forms.ToolStripLabel();
            this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMovePreviousItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorPositionItem = new System.Windows.Forms.ToolStripTextBox();
            this.bindingNavigatorSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorMoveNextItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.dGV_UserAuth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsUserAuth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bs_UserAuth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bs_ApiKey)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtApikeyID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPermission.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUsername.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavi)).BeginInit();
            this.bindingNavi.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dGV_UserAuth
            // 
            this.dGV_UserAuth.AutoGenerateColumns = false;
            this.dGV_UserAuth.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dGV_UserAuth.DataSource = this.dsUserAuth;
            this.dGV_UserAuth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dGV_UserAuth.Location = new System.Drawing.Point(0, 0);
            this.dGV_UserAuth.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dGV_UserAuth.Name = "dGV_UserAuth";
            this.dGV_UserAuth.RowHeadersWidth = 51;
            this.dGV_UserAuth.RowTemplate.Height = 24;
            this.dGV_UserAuth.Size = new System.Drawing.Size(670, 587);
            this.dGV_UserAuth.TabIndex = 0;
            // 
            // dsUserAuth
            // 
            this.dsUserAuth.DataSetName = "UserAuthDS";
            // 
            // bs_UserAuth
            // 
            this.bs_UserAuth.DataSource = this.dsUserAuth;
            this.bs_UserAuth.Position = 0;
            // 
            // btn_AddUser
            // 
            this.btn_AddUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.btn_AddUser.Location = new System.Drawing.Point(39, 322);
            this.btn_AddUser.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_AddUser.Name = "btn_AddUser";
            this.btn_AddUser.Size = new System.Drawing.Size(158, 57);
            this.btn_AddUser.TabIndex = 5;
            this.btn_AddUser.Text = "Add New User";
            this.btn_AddUser.Click += new System.EventHandler(this.btn_AddUser_Click);
            // 
            // btn_deleteUser
            // 
            this.btn_deleteUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.btn_deleteUser.Location = new System.Drawing.Point(396, 322);
            this.btn_deleteUser.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_deleteUser.Name = "btn_deleteUser";
            this.btn_deleteUser.Size = new System.Drawing.Size(158, 57);
            this.btn_deleteUser.TabIndex = 6;
            this.btn_deleteUser.Text = "Delete User";
            this.btn_deleteUser.Click += new System.EventHandler(this.btn_deleteUser_Click);
            // 
            // bs_ApiKey
            // 
            this.bs_ApiKey.DataSource = this.dsUserAuth;
            this.bs_ApiKey.Position = 0;
            // 
            // btn_UserAccessManagement
            // 
            this.btn_UserAccessManagement.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.btn_UserAccessManagement.Location = new System.Drawing.Point(218, 322);
            this.btn_UserAccessManagement.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_UserAccessManagement.Name = "btn_UserAccessManagement";
            this.btn_UserAccessManagement.Size = new System.Drawing.Size(158, 57);
            this.btn_UserAccessManagement.TabIndex = 13;
            this.btn_UserAccessManagement.Text = "User Access Management";
            this.btn_UserAccessManagement.Click += new System.EventHandler(this.btn_UserAccessManagement_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelControl3);
            this.panel1.Controls.Add(this.labelControl2);
            this.panel1.Controls.Add(this.labelControl1);
            this.panel1.Controls.Add(this.btn_CopyBasicAuth);
            this.panel1.Controls.Add(this.btn_ChangePassword);
            this.panel1.Controls.Add(this.txtApikeyID);
            this.panel1.Controls.Add(this.txtPermission);
            this.panel1.Controls.Add(this.txtUsername);
            this.panel1.Controls.Add(this.bindingNavi);
            this.panel1.Controls.Add(this.btn_AddUser);
            this.panel1.Controls.Add(this.btn_UserAccessManagement);
            this.panel1.Controls.Add(this.btn_deleteUser);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(587, 587);
            this.panel1.TabIndex = 14;
            // 
            // btn_CopyBasicAuth
            // 
            this.btn_CopyBasicAuth.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btn_CopyBasicAuth.Location = new System.Drawing.Point(39, 269);
            this.btn_CopyBasicAuth.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_CopyBasicAuth.Name = "btn_CopyBasicAuth";
            this.btn_CopyBasicAuth.Size = new System.Drawing.Size(515, 37);
            this.btn_CopyBasicAuth.TabIndex = 19;
            this.btn_CopyBasicAuth.Text = "Copy Basic Auth Key";
            this.btn_CopyBasicAuth.Click += new System.EventHandler(this.btn_CopyBasicAuth_Click);
            // 
            // btn_ChangePassword
            // 
            this.btn_ChangePassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.btn_ChangePassword.Location = new System.Drawing.Point(39, 383);
            this.btn_ChangePassword.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_ChangePassword.Name = "btn_ChangePassword";
            this.btn_ChangePassword.Size = new System.Drawing.Size(158, 57);
            this.btn_ChangePassword.TabIndex = 18;
            this.btn_ChangePassword.Text = "Change Password";
            this.btn_ChangePassword.Click += new System.EventHandler(this.btn_ChangePassword_Click);
            // 
            // txtApikeyID
            // 
            this.txtApikeyID.EditValue = "";
            this.txtApikeyID.Location = new System.Drawing.Point(39, 207);
            this.txtApikeyID.Margin = new System.Windows.Forms.Padding(4);
            this.txtApikeyID.Name = "txtApikeyID";
            this.txtApikeyID.Properties.AdvancedModeOptions.Label = "API Key";
            this.txtApikeyID.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtApikeyID.Properties.Appearance.Options.UseFont = true;
            this.txtApikeyID.Properties.ReadOnly = true;
            this.txtApikeyID.Properties.UseAdvancedMode = DevExpress.Utils.DefaultBoolean.False;
            this.txtApikeyID.Size = new System.Drawing.Size(515, 28);
            this.txtApikeyID.TabIndex = 17;
            // 
            // txtPermission
            // 
            this.txtPermission.EditValue = "";
            this.txtPermission.Location = new System.Drawing.Point(39, 144);
            this.txtPermission.Margin = new System.Windows.Forms.Padding(4);
            this.txtPermission.Name = "txtPermission";
            this.txtPermission.Properties.AdvancedModeOptions.Label = "Permission";
            this.txtPermission.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtPermission.Properties.Appearance.Options.UseFont = true;
            this.txtPermission.Properties.ReadOnly = true;
            this.txtPermission.Properties.UseAdvancedMode = DevExpress.Utils.DefaultBoolean.False;
            this.txtPermission.Size = new System.Drawing.Size(515, 28);
            this.txtPermission.TabIndex = 16;
            // 
            // txtUsername
            // 
            this.txtUsername.EditValue = "";
            this.txtUsername.Location = new System.Drawing.Point(39, 81);
            this.txtUsername.Margin = new System.Windows.Forms.Padding(4);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Properties.AdvancedModeOptions.Label = "Username";
            this.txtUsername.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtUsername.Properties.Appearance.Options.UseFont = true;
            this.txtUsername.Properties.ReadOnly = true;
            this.txtUsername.Properties.UseAdvancedMode = DevExpress.Utils.DefaultBoolean.False;
            this.txtUsername.Size = new System.Drawing.Size(515, 28);
            this.txtUsername.TabIndex = 15;
            // 
            // bindingNavi
            // 
            this.bindingNavi.AddNewItem = this.bindingNavigatorAddNewItem;
            this.bindingNavi.BindingSource = this.bs_UserAuth;
            this.bindingNavi.CountItem = this.bindingNavigatorCountItem;
            this.bindingNavi.DeleteItem = this.bindingNavigatorDeleteItem;
            this.bindingNavi.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.bindingNavi.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorMoveFirstItem,
            this.bindingNavigatorMovePreviousItem,
            this.bindingNavigatorSeparator,
            this.bindingNavigatorPositionItem,
            this.bindingNavigatorCountItem,
            this.bindingNavigatorSeparator1,
            this.bindingNavigatorMoveNextItem,
            this.bindingNavigatorMoveLastItem,
            this.bindingNavigatorSeparator2,
            this.bindingNavigatorAddNewItem,
            this.bindingNavigatorDeleteItem});
            this.bindingNavi.Location = new System.Drawing.Point(0, 0);
            this.bindingNavi.MoveFirstItem = this.bindingNavigatorMoveFirstItem;
            this.bindingNavi.MoveLastItem = this.bindingNavigatorMoveLastItem;
            this.bindingNavi.MoveNextItem = this.bindingNavigatorMoveNextItem;
            this.bindingNavi.MovePreviousItem = this.bindingNavigatorMovePreviousItem;
            this.bindingNavi.Name = "bindingNavi";
            this.bindingNavi.PositionItem = this.bindingNavigatorPositionItem;
            this.bindingNavi.Size = new System.Drawing.Size(587, 27);
            this.bindingNavi.TabIndex = 14;
            this.bindingNavi.Text = "bindingNavigator1";
            // 
            // bindingNavigatorAddNewItem
            // 
            this.bindingNavigatorAddNewItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorAddNewItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorAddNewItem.Image")));
            this.bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
            this.bindingNavigatorAddNewItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorAddNewItem.Size = new System.Drawing.Size(29, 24);
            this.bindingNavigatorAddNewItem.Text = "Add new";
            this.bindingNavigatorAddNewItem.Visible = false;
            // 
            // bindingNavigatorCountItem
            // 
            this.bindingNavigatorCountItem.Name = "bindingNavigatorCountItem";
            this.bindingNavigatorCountItem.Size = new System.Drawing.Size(45, 24);
            this.bindingNavigatorCountItem.Text = "of {0}";
            this.bindingNavigatorCountItem.ToolTipText = "Total number of items";
            // 
            // bindingNavigatorDeleteItem
            // 
            this.bindingNavigatorDeleteItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorDeleteItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorDeleteItem.Image")));
            this.bindingNavigatorDeleteItem.Name = "bindingNavigatorDeleteItem";
            this.bindingNavigatorDeleteItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorDeleteItem.Size = new System.Drawing.Size(29, 24);
            this.bindingNavigatorDeleteItem.Text = "Delete";
            this.bindingNavigatorDeleteItem.Visible = false;
            // 
            // bindingNavigatorMoveFirstItem
            // 
            this.bindingNavigatorMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveFirstItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveFirstItem.Image")));
            this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
            this.bindingNavigatorMoveFirstItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveFirstItem.Size = new System.Drawing.Size(29, 24);
            this.bindingNavigatorMoveFirstItem.Text = "Move first";
            // 
            // bindingNavigatorMovePreviousItem
            // 
            this.bindingNavigatorMovePreviousItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMovePreviousItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMovePreviousItem.Image")));
            this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
            this.bindingNavigatorMovePreviousItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMovePreviousItem.Size = new System.Drawing.Size(29, 24);
            this.bindingNavigatorMovePreviousItem.Text = "Move previous";
            // 
            // bindingNavigatorSeparator
            // 
            this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
            this.bindingNavigatorSeparator.Size = new System.Drawing.Size(6, 27);
            // 
            // bindingNavigatorPositionItem
            // 
            this.bindingNavigatorPositionItem.AccessibleName = "Position";
            this.bindingNavigatorPositionItem.AutoSize = false;
            this.bindingNavigatorPositionItem.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bindingNavigatorPositionItem.Name = "bindingNavigatorPositionItem";
            this.bindingNavigatorPositionItem.Size = new System.Drawing.Size(49, 27);
            this.bindingNavigatorPositionItem.Text = "1";
            this.bindingNavigatorPositionItem.ToolTipText = "Current position";
            // 
            // bindingNavigatorSeparator1
            // 
            this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
            this.bindingNavigatorSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // bindingNavigatorMoveNextItem
            // 
            this.bindingNavigatorMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveNextItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveNextItem.Image")));
            this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
            this.bindingNavigatorMoveNextItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveNextItem.Size = new System.Drawing.Size(29, 24);
            this.bindingNavigatorMoveNextItem.Text = "Move next";
            // 
            // bindingNavigatorMoveLastItem
            // 
            this.bindingNavigatorMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveLastItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveLastItem.Image")));
            this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
            this.bindingNavigatorMoveLastItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveLastItem.Size = new System.Drawing.Size(29, 24);
            this.bindingNavigatorMoveLastItem.Text = "Move last";
            // 
            // bindingNavigatorSeparator2
            // 
            this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
            this.bindingNavigatorSeparator2.Size = new System.Drawing.Size(6, 27);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.dGV_UserAuth);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(587, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(670, 587);
            this.panel2.TabIndex = 15;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Location = new System.Drawing.Point(39, 57);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(75, 21);
            this.labelControl1.TabIndex = 20;
            this.labelControl1.Text = "Username";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Location = new System.Drawing.Point(39, 116);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(80, 21);
            this.labelControl2.TabIndex = 21;
            this.labelControl2.Text = "Permission";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl3.Appearance.Options.UseFont = true;
            this.labelControl3.Location = new System.Drawing.Point(39, 179);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(58, 21);
            this.labelControl3.TabIndex = 22;
            this.labelControl3.Text = "API Key";
            // 
            // dwa00020UserManagement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1257, 587);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "dwa00020UserManagement";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "User Management";
            ((System.ComponentModel.ISupportInitialize)(this.dGV_UserAuth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsUserAuth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bs_UserAuth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bs_ApiKey)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtApikeyID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPermission.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUsername.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavi)).EndInit();
            this.bindingNavi.ResumeLayout(false);
            this.bindingNavi.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dGV_UserAuth;
        private System.Data.DataSet dsUserAuth;
        private System.Windows.Forms.BindingSource bs_UserAuth;
        private DevExpress.XtraEditors.SimpleButton btn_AddUser;
        private DevExpress.XtraEditors.SimpleButton btn_deleteUser;
        private System.Windows.Forms.BindingSource bs_ApiKey;
        private DevExpress.XtraEditors.SimpleButton btn_UserAccessManagement;
        private DevExpress.XtraEditors.SimpleButton btn_CopyApiKey;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.BindingNavigator bindingNavi;
        private System.Windows.Forms.ToolStripButton bindingNavigatorAddNewItem;
        private System.Windows.Forms.ToolStripLabel bindingNavigatorCountItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorDeleteItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveFirstItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMovePreviousItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator;
        private System.Windows.Forms.ToolStripTextBox bindingNavigatorPositionItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator1;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveNextItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorMoveLastItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator2;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraEditors.TextEdit txtApikeyID;
        private DevExpress.XtraEditors.MemoEdit txtPermission;
        private DevExpress.XtraEditors.TextEdit txtUsername;
        private DevExpress.XtraEditors.SimpleButton btn_CopyBasicAuth;
        private DevExpress.XtraEditors.SimpleButton btn_ChangePassword;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
    }
}
