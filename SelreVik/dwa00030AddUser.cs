/*
 * A WinForms dialog that creates an API user account with a username and password. The constructor
 * runs the designer setup, then throws away that layout and builds a new control tree in code: a
 * header, a padded page and a card holding a field table, a note and the save button. A click on
 * the button first validates the input, which reports problems by throwing ArgumentException. It
 * then stores a UserAuth with empty roles and permissions through the ServiceStack IAuthRepository
 * taken from the host container, and asks APIKeyHelper to generate a key. Results and errors
 * appear through ModernDialog, and the form closes only after a successful save.
 */
using System;
using System.Collections.Generic;
using System.Security.Policy;
using System.Windows.Forms;
using ServiceStack;
using ServiceStack.Auth;
using SelreVik.lib;

namespace SelreVik
{
    public class dwa00030AddUser : Form
    {
        private TextBox tb_Username;
        private TextBox tb_Password;
        private TextBox tb_ConfirmPassword;
        private Button btn_SaveUser;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem LCI_ConfirmPassword;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem LCI_btnSave;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        /// <summary>
        /// Holds designer components for Dispose to release. It is disposed only when it was
        /// created, which InitializeComponent does.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because ApplyModernLayout disposes the
        /// layoutControl1 it creates and keeps its form-level settings.
        /// </summary>
        public dwa00030AddUser()
        {
            InitializeComponent();
            ApplyModernLayout();
        }

        private void ApplyModernLayout()
        {
            // Layout is held off until the whole control tree is rebuilt, then run once.
            SuspendLayout();

            // Remove the original DevExpress layout shell and replace it with a
            // WinForms TableLayoutPanel.
            layoutControl1.Dispose();
            // Empties the form so only the tree built below is shown, with nothing left from the
            // designer.
            Controls.Clear();

            // These replace the designer-built fields, whose controls were children of the
            // disposed layout control.
            tb_Username = new TextBox();
            tb_Password = new TextBox();
            tb_ConfirmPassword = new TextBox();
            btn_SaveUser = new Button();

            // The button from InitializeComponent went away with the old layout, so this new
            // instance needs its own Click handler or saving never runs.
            btn_SaveUser.Click += btn_SaveUser_Click;

            // Replaces the designer's 605x228 client size. The minimum size keeps the fixed 92 px
            // header and 237 px field block from being clipped when the window shrinks.
            ClientSize = new System.Drawing.Size(600, 500);
            MinimumSize = new System.Drawing.Size(560, 470);
            BackColor = System.Drawing.Color.FromArgb(244, 247, 251);
            Text = @"Add New User";

            var header = CreateHeader("Add new user", "Create API credentials first, then assign permissions from Manage Access.");
            var page = CreatePage();
            var card = CreateCard();

            // The username box is the only one created with visible text. The two password boxes
            // start masked until the checkbox below is ticked.
            ConfigureTextBox(tb_Username, false);
            ConfigureTextBox(tb_Password, true);
            ConfigureTextBox(tb_ConfirmPassword, true);

            // Docked to the top with a fixed height, so whatever card space remains below it goes
            // to the bottom-docked note and button.
            var form = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 237,
                ColumnCount = 1,
                RowCount = 7
            };
            // Rows pair as label then field through AddField: 0/1, 2/3, 4/5, with row 6 holding
            // the show-passwords box. The heights add up to 233, within the panel's 237.
            form.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
            form.RowStyles.Add(new RowStyle(SizeType.Absolute, 42));
            form.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
            form.RowStyles.Add(new RowStyle(SizeType.Absolute, 42));
            form.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
            form.RowStyles.Add(new RowStyle(SizeType.Absolute, 42));
            form.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));

            // Each call takes the label's row, and the text box goes one row below it. For
            // example, 2 puts "Password" in row 2 and tb_Password in row 3.
            AddField(form, 0, "Username", tb_Username);
            AddField(form, 2, "Password", tb_Password);
            AddField(form, 4, "Confirm password", tb_ConfirmPassword);

            var showPasswords = new DevExpress.XtraEditors.CheckEdit
            {
                Text = @"Show passwords",
                Dock = DockStyle.Fill
            };
            showPasswords.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            showPasswords.Properties.Appearance.Options.UseFont = true;
            // Ticking the box sets UseSystemPasswordChar to false on both password boxes so their
            // text shows. Unticking masks them again, while the username box is left as it is.
            showPasswords.CheckedChanged += (sender, args) =>
            {
                var show = showPasswords.Checked;
                tb_Password.UseSystemPasswordChar = !show;
                tb_ConfirmPassword.UseSystemPasswordChar = !show;
            };
            form.Controls.Add(showPasswords, 0, 6);

            // The caption replaces the designer's "Save New User". StylePrimaryButton swaps in a
            // flat, borderless blue style.
            btn_SaveUser.Text = @"Create User";
            StylePrimaryButton(btn_SaveUser);
            btn_SaveUser.Dock = DockStyle.Bottom;
            btn_SaveUser.Height = 42;

            // The 0,0 position is passed only because CreateLabel needs one. Bottom docking then
            // places the label, and vertical auto-size with wrapping lets the long sentence span
            // several lines.
            var note = CreateLabel("The password is stored securely as an authentication hash. Permissions are configured separately.", 0, 0, 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.Color.FromArgb(100, 116, 139));
            note.Dock = DockStyle.Bottom;
            note.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            note.Height = 44;
            note.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;

            card.Controls.Add(form);
            card.Controls.Add(note);
            // Added last, the button claims the card's bottom edge and the note docks just above
            // it.
            card.Controls.Add(btn_SaveUser);
            page.Controls.Add(card);
            // Controls added last dock first, so the header takes the top 92 px and the page fills
            // what is left; adding them in the other order would put the page under the header.
            Controls.Add(page);
            Controls.Add(header);

            // Runs once every new control is attached, so the whole rebuilt tree is in place when
            // the theme is applied.
            AppThemeManager.ApplyTo(this);
            // Passing true makes the suspended docking run at once over the complete tree.
            ResumeLayout(true);
        }

        /// <summary>
        /// Places the title at (26,17) in 16 pt bold and the description at (28,52) in 9.5 pt, both
        /// at fixed positions inside the 92 px white strip.
        /// </summary>
        private static DevExpress.XtraEditors.PanelControl CreateHeader(string title, string description)
        {
            var header = new DevExpress.XtraEditors.PanelControl { Dock = DockStyle.Top, Height = 92, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
            header.Appearance.BackColor = System.Drawing.Color.White;
            header.Appearance.Options.UseBackColor = true;
            header.Controls.Add(CreateLabel(title, 26, 17, 16, System.Drawing.FontStyle.Bold, System.Drawing.Color.FromArgb(26, 39, 64)));
            header.Controls.Add(CreateLabel(description, 28, 52, 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.Color.FromArgb(100, 116, 139)));
            return header;
        }

        /// <summary>
        /// The padding leaves a light-grey margin of 24/20/24/22 px around the card, which fills
        /// the rest of the page.
        /// </summary>
        private static DevExpress.XtraEditors.PanelControl CreatePage()
        {
            var page = new DevExpress.XtraEditors.PanelControl { Dock = DockStyle.Fill, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
            page.Appearance.BackColor = System.Drawing.Color.FromArgb(244, 247, 251);
            page.Appearance.Options.UseBackColor = true;
            page.Padding = new Padding(24, 20, 24, 22);
            return page;
        }

        /// <summary>
        /// The card's own padding insets the field table, the note and the button from its simple
        /// border.
        /// </summary>
        private static DevExpress.XtraEditors.PanelControl CreateCard()
        {
            var card = new DevExpress.XtraEditors.PanelControl { Dock = DockStyle.Fill, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple };
            card.Appearance.BackColor = System.Drawing.Color.White;
            card.Appearance.Options.UseBackColor = true;
            card.Padding = new Padding(24, 18, 24, 20);
            return card;
        }

        /// <summary>
        /// Builds a new Font on each call. The UseFont and UseForeColor flags must be set, or the
        /// DevExpress label ignores the font and colour it was given.
        /// </summary>
        private static DevExpress.XtraEditors.LabelControl CreateLabel(string text, int x, int y, float size, System.Drawing.FontStyle style, System.Drawing.Color color)
        {
            var label = new DevExpress.XtraEditors.LabelControl { Text = text, Location = new System.Drawing.Point(x, y) };
            label.Appearance.Font = new System.Drawing.Font("Segoe UI", size, style);
            label.Appearance.ForeColor = color;
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            return label;
        }

        /// <summary>
        /// Fill docking sizes the box to its table cell. With the 3 px and 5 px margins, a 42 px
        /// row leaves about 34 px for the box itself.
        /// </summary>
        private static void ConfigureTextBox(TextBox field, bool password)
        {
            field.Dock = DockStyle.Fill;
            field.Margin = new Padding(0, 3, 0, 5);
            field.Font = new System.Drawing.Font("Segoe UI", 10F);
            field.BorderStyle = BorderStyle.FixedSingle;
            field.UseSystemPasswordChar = password;
        }

        /// <summary>
        /// The label and the field go into column 0 of adjacent rows, so the caller must pass an
        /// even row that has a free row after it.
        /// </summary>
        private static void AddField(TableLayoutPanel form, int labelRow, string labelText, TextBox field)
        {
            var label = CreateLabel(labelText, 0, 0, 9F, System.Drawing.FontStyle.Bold, System.Drawing.Color.FromArgb(71, 85, 105));
            label.Dock = DockStyle.Fill;
            form.Controls.Add(label, 0, labelRow);
            form.Controls.Add(field, 0, labelRow + 1);
        }

        /// <summary>
        /// The colours only show because FlatStyle is Flat and the border size is zero.
        /// </summary>
        private static void StylePrimaryButton(Button button)
        {
            button.Font = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Bold);
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            button.ForeColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Validation failures surface as ArgumentException and end the click here; only input that
        /// passes reaches DoSaveUser.
        /// </summary>
        private void btn_SaveUser_Click(object sender, EventArgs e)
        {
            try
            {
                BeforeSaveIsValidate();
            }
            catch (ArgumentException argExc)
            {
                ModernDialog.ShowError(this, "Invalid add user information", "Unable to create user", argExc.Message);
                return;
            }

            DoSaveUser();
        }

        /// <summary>
        /// Returns nothing on success, and every failure is reported as one ArgumentException
        /// thrown at the end.
        /// </summary>
        private void BeforeSaveIsValidate()
        {
            var errorMsg = new System.Text.StringBuilder();

            var password = tb_Password.Text.ToString();
            var confirmPassword = tb_ConfirmPassword.Text.ToString();
            // Ordinal, case-sensitive and untrimmed comparison. Two empty passwords match and pass
            // this check.
            if (!password.Equals(confirmPassword))
            {
                errorMsg.AppendLine("Password and confirm password is not same.");
            }

            // The username is trimmed first, so a name made only of spaces, such as "   ", becomes
            // length 0 and is rejected.
            var username = tb_Username.Text.Trim();
            if (username.Length < 1)
            {
                errorMsg.AppendLine("Username can not be empty.");
            }

            // Both messages are collected before throwing so the user sees every problem at once.
            if (errorMsg.Length > 0)
            {
                throw new ArgumentException(errorMsg.ToString());
            }
        }

        /// <summary>
        /// Reads the boxes again instead of taking the validated values, so it must run only after
        /// BeforeSaveIsValidate has passed.
        /// </summary>
        private void DoSaveUser()
		{
			var username = tb_Username.Text.Trim();
			// The stored password is trimmed, while the match check used untrimmed text, so
			// leading or trailing spaces are dropped.
			var password = tb_Password.Text.Trim();
			// Roles and permissions start empty; access is granted from another screen.
			var permissions = new List<string>();
			var roles = new List<string>();

			AddUser(username, password, roles, permissions);
		}

		/// <summary>
		/// Copies the ToString text of each checked item in CheckedItems order. It returns an empty
		/// list when nothing is checked.
		/// </summary>
		private List<string> GetStringCheckedListOfCheckListBox(CheckedListBox checkedListBox)
		{
			var items = new List<string>();

			var enumerator = checkedListBox.CheckedItems.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var item = enumerator.Current;
				items.Add(item.ToString());
			}

			return items;
		}

		/// <summary>
		/// Any exception other than ArgumentException is not caught here and leaves this method.
		/// </summary>
		private void AddUser(string username, string password, List<string> role, List<string> permissions)
		{
			// Needs the ServiceStack host to be initialised in this process before this form
			// saves.
			var authRepo = HostContext.Container.Resolve<IAuthRepository>();

			try
			{
				// Only the username, roles and permissions are set here. The password is not part
				// of the object and goes to the repository separately.
				var newUser = new UserAuth
				{
					UserName = username,
					Roles = role,
					Permissions = permissions
				};

				// Runs before the dates are set and before anything is stored, so a rejected user
				// leaves nothing behind.
				newUser.ValidateNewUser();
				// DateTime.Today keeps only the local date, with the time at midnight.
				newUser.CreatedDate = DateTime.Today;
				newUser.ModifiedDate = DateTime.Today;
				// The plain password goes to the repository together with the user, and the
				// repository is what stores it.
				authRepo.CreateUserAuth(newUser, password);

				// Create API Key for this new user
				var apiKeyHelper = APIKeyHelper.GetInstance();
				// The account is already stored at this point, so an ArgumentException from key
				// generation shows the error dialog even though the user exists.
				apiKeyHelper.GenerateAPIKeyForNewUser();

				ModernDialog.ShowSuccess(this, "Add New User", "User created", string.Format("Successfully added new user: {0}", username));

				// The form closes only on success; after an error it stays open for correction.
				Close();
			}
			catch (ArgumentException argExc)
			{
                // The message joins the username and the exception text. For example, a failure
                // for "admin" reads "Username: admin . Error Message: " followed by the
                // exception's message.
                ModernDialog.ShowError(this, "Add User Error", "Unable to create user", string.Format("Username: {0} . Error Message: {1}", username, argExc.Message));
            }
		}

        /// <summary>
        /// Releases the designer container when one exists, then lets the base Form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout, which ApplyModernLayout discards. The form's StartPosition
        /// and auto-scale settings set here still apply afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tb_Username = new TextBox();
            tb_Password = new TextBox();
            tb_ConfirmPassword = new TextBox();
            btn_SaveUser = new Button();
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            LCI_ConfirmPassword = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            LCI_btnSave = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)LCI_ConfirmPassword).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)LCI_btnSave).BeginInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem4).BeginInit();
            SuspendLayout();
            // 
            // tb_Username
            // 
            tb_Username.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            tb_Username.Location = new System.Drawing.Point(149, 17);
            tb_Username.Margin = new Padding(3, 2, 3, 2);
            tb_Username.Name = "tb_Username";
            tb_Username.Size = new System.Drawing.Size(444, 25);
            tb_Username.TabIndex = 0;
            // 
            // tb_Password
            // 
            tb_Password.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            tb_Password.Location = new System.Drawing.Point(149, 56);
            tb_Password.Margin = new Padding(3, 2, 3, 2);
            tb_Password.Name = "tb_Password";
            tb_Password.Size = new System.Drawing.Size(444, 25);
            tb_Password.TabIndex = 1;
            tb_Password.UseSystemPasswordChar = true;
            // 
            // tb_ConfirmPassword
            // 
            tb_ConfirmPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            tb_ConfirmPassword.Location = new System.Drawing.Point(149, 95);
            tb_ConfirmPassword.Margin = new Padding(3, 2, 3, 2);
            tb_ConfirmPassword.Name = "tb_ConfirmPassword";
            tb_ConfirmPassword.Size = new System.Drawing.Size(444, 25);
            tb_ConfirmPassword.TabIndex = 2;
            tb_ConfirmPassword.UseSystemPasswordChar = true;
            // 
            // btn_SaveUser
            // 
            btn_SaveUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btn_SaveUser.Location = new System.Drawing.Point(134, 147);
            btn_SaveUser.Margin = new Padding(3, 2, 3, 2);
            btn_SaveUser.Name = "btn_SaveUser";
            btn_SaveUser.Size = new System.Drawing.Size(323, 51);
            btn_SaveUser.TabIndex = 10;
            btn_SaveUser.Text = "Save New User";
            btn_SaveUser.UseVisualStyleBackColor = true;
            btn_SaveUser.Click += btn_SaveUser_Click;
            // 
            // layoutControl1
            // 
            layoutControl1.Controls.Add(btn_SaveUser);
            layoutControl1.Controls.Add(tb_ConfirmPassword);
            layoutControl1.Controls.Add(tb_Username);
            layoutControl1.Controls.Add(tb_Password);
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.Root = layoutControlGroup1;
            layoutControl1.Size = new System.Drawing.Size(605, 228);
            layoutControl1.TabIndex = 11;
            layoutControl1.Text = "layoutControl1";
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
                LCI_ConfirmPassword,
                layoutControlItem1,
                layoutControlItem2,
                LCI_btnSave,
                emptySpaceItem3,
                emptySpaceItem4});
            layoutControlGroup1.Name = "Root";
            layoutControlGroup1.Size = new System.Drawing.Size(605, 228);
            layoutControlGroup1.TextVisible = false;
            // 
            // LCI_ConfirmPassword
            // 
            LCI_ConfirmPassword.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10F);
            LCI_ConfirmPassword.AppearanceItemCaption.Options.UseFont = true;
            LCI_ConfirmPassword.AppearanceItemCaption.Options.UseTextOptions = true;
            LCI_ConfirmPassword.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            LCI_ConfirmPassword.Control = tb_ConfirmPassword;
            LCI_ConfirmPassword.Location = new System.Drawing.Point(0, 78);
            LCI_ConfirmPassword.Name = "LCI_ConfirmPassword";
            LCI_ConfirmPassword.Size = new System.Drawing.Size(585, 39);
            LCI_ConfirmPassword.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 5);
            LCI_ConfirmPassword.Text = "Confirm Password";
            LCI_ConfirmPassword.TextSize = new System.Drawing.Size(133, 21);
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10F);
            layoutControlItem1.AppearanceItemCaption.Options.UseFont = true;
            layoutControlItem1.AppearanceItemCaption.Options.UseTextOptions = true;
            layoutControlItem1.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            layoutControlItem1.Control = tb_Password;
            layoutControlItem1.Location = new System.Drawing.Point(0, 39);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new System.Drawing.Size(585, 39);
            layoutControlItem1.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 5);
            layoutControlItem1.Text = "Password";
            layoutControlItem1.TextSize = new System.Drawing.Size(133, 21);
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10F);
            layoutControlItem2.AppearanceItemCaption.Options.UseFont = true;
            layoutControlItem2.AppearanceItemCaption.Options.UseTextOptions = true;
            layoutControlItem2.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            layoutControlItem2.Control = tb_Username;
            layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new System.Drawing.Size(585, 39);
            layoutControlItem2.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 5);
            layoutControlItem2.Text = "Username";
            layoutControlItem2.TextSize = new System.Drawing.Size(133, 21);
            // 
            // LCI_btnSave
            // 
            LCI_btnSave.Control = btn_SaveUser;
            LCI_btnSave.Location = new System.Drawing.Point(122, 117);
            LCI_btnSave.Name = "LCI_btnSave";
            LCI_btnSave.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 20, 20);
            LCI_btnSave.Size = new System.Drawing.Size(327, 91);
            LCI_btnSave.TextSize = new System.Drawing.Size(0, 0);
            LCI_btnSave.TextVisible = false;
            // 
            // emptySpaceItem3
            // 
            emptySpaceItem3.AllowHotTrack = false;
            emptySpaceItem3.CustomizationFormText = "emptySpaceItem1";
            emptySpaceItem3.Location = new System.Drawing.Point(449, 117);
            emptySpaceItem3.Name = "emptySpaceItem3";
            emptySpaceItem3.Size = new System.Drawing.Size(136, 91);
            emptySpaceItem3.Text = "emptySpaceItem1";
            emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem4
            // 
            emptySpaceItem4.AllowHotTrack = false;
            emptySpaceItem4.CustomizationFormText = "emptySpaceItem1";
            emptySpaceItem4.Location = new System.Drawing.Point(0, 117);
            emptySpaceItem4.Name = "emptySpaceItem4";
            emptySpaceItem4.Size = new System.Drawing.Size(122, 91);
            emptySpaceItem4.Text = "emptySpaceItem1";
            emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // dwa00030AddUser
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(605, 228);
            Controls.Add(layoutControl1);
            Margin = new Padding(3, 2, 3, 2);
            Name = "dwa00030AddUser";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add New User";
            ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
            ((System.ComponentModel.ISupportInitialize)LCI_ConfirmPassword).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).EndInit();
            ((System.ComponentModel.ISupportInitialize)LCI_btnSave).EndInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem3).EndInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem4).EndInit();
            ResumeLayout(false);
        }
	}
}
