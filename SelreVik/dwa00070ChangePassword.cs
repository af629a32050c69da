/*
 * Runs a dialog that changes the password of the user whose name is passed to the constructor. The
 * constructor builds the designer layout, stores the name, then ApplyModernLayout throws that
 * layout away and builds a header, a white card with three masked text boxes, a "Show passwords"
 * checkbox, a helper note and the update button. A click goes through btn_ChangePassword_Click
 * into BeforeSaveIsValidate, which checks that the new and confirm entries match and then hands
 * the username, current password and new password to ManageUserHelper.UpdateUserPassword. Results
 * are reported with ModernDialog, and the form closes only after a successful update. The four
 * control fields are shared state: they are reassigned during layout and read again at save time.
 */
using System;
using System.Windows.Forms;

namespace SelreVik
{
    /// <summary>
    /// Dialog for changing the password of the user passed to the constructor. The designer layout
    /// is built, then replaced at runtime by ApplyModernLayout.
    /// </summary>
    public class dwa00070ChangePassword : Form
    {
        #region Properties
        /// <summary>
        /// Read-only after the constructor. It appears in the header text and is the user passed to
        /// UpdateUserPassword. A null name concatenates as empty text in the header.
        /// </summary>
        private readonly string _Username;
        #endregion

        #region Constructor
        /// <summary>
        /// InitializeComponent has to run first, because ApplyModernLayout disposes layoutControl1,
        /// which only InitializeComponent creates. In the other order that call would hit a null
        /// field.
        /// </summary>
        public dwa00070ChangePassword(string username)
        {
            InitializeComponent();
            _Username = username;
            // Must run after _Username is set, because the header text includes it.
            ApplyModernLayout();
        }
        #endregion

        #region Layout
        private void ApplyModernLayout()
        {
            // Paired with ResumeLayout(true) at the end, so the form lays out once with all new
            // controls in place instead of after each Add.
            SuspendLayout();
            // Disposing the designer layout also disposes the text boxes and button it holds. The
            // fields are then pointed at fresh controls, so designer settings such as names and
            // tab order do not carry over.
            layoutControl1.Dispose();
            // After this the form has no children until background and header are added near the
            // end of the method.
            Controls.Clear();
            tb_OldPassword = new TextBox();
            tb_NewPassword = new TextBox();
            tb_ConfirmPassword = new TextBox();
            btn_ChangePassword = new Button();
            // The designer's Click wiring belonged to the disposed button, so the new button needs
            // its own handler.
            btn_ChangePassword.Click += new EventHandler(this.btn_ChangePassword_Click);
            // This replaces the designer's 605x228 client size. MinimumSize covers the whole
            // window, frame included, so the form can't be dragged below 560x470.
            ClientSize = new System.Drawing.Size(600, 500);
            MinimumSize = new System.Drawing.Size(560, 470);
            BackColor = System.Drawing.Color.FromArgb(244, 247, 251);
            Text = "Change Password";
            // The header is a fixed 92 px strip. Its two labels are not docked, so they stay at
            // the x/y positions given to CreateLabel, at 17 px and 52 px from the top.
            var header = new DevExpress.XtraEditors.PanelControl
            {
                Dock = DockStyle.Top,
                Height = 92,
                BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder
            };
            header.Appearance.BackColor = System.Drawing.Color.White;
            header.Appearance.Options.UseBackColor = true;
            header.Controls.Add(CreateLabel("Change password", 26, 17, 16F, System.Drawing.FontStyle.Bold, System.Drawing.Color.FromArgb(26, 39, 64)));
            // An empty username renders as "for user ''."
            header.Controls.Add(CreateLabel("Update the credentials for user '" + _Username + "'.", 28, 52, 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.Color.FromArgb(100, 116, 139)));
            var background = new DevExpress.XtraEditors.PanelControl
            {
                Dock = DockStyle.Fill,
                BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder,
                Padding = new System.Windows.Forms.Padding(24, 20, 24, 22)
            };
            background.Appearance.BackColor = System.Drawing.Color.FromArgb(244, 247, 251);
            background.Appearance.Options.UseBackColor = true;
            // The card's padding nests inside the background's padding. The field table therefore
            // starts 24 + 24 = 48 px from the form's left edge, plus the card's border.
            var card = new DevExpress.XtraEditors.PanelControl
            {
                Dock = DockStyle.Fill,
                BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple,
                Padding = new System.Windows.Forms.Padding(24, 18, 24, 20)
            };
            card.Appearance.BackColor = System.Drawing.Color.White;
            card.Appearance.Options.UseBackColor = true;
            ConfigurePasswordField(tb_OldPassword);
            ConfigurePasswordField(tb_NewPassword);
            ConfigurePasswordField(tb_ConfirmPassword);
            // Rows 0, 2 and 4 hold labels, rows 1, 3 and 5 hold the text boxes (see AddField), and
            // row 6 holds the checkbox.
            var form = new System.Windows.Forms.TableLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 237,
                ColumnCount = 1,
                RowCount = 7
            };
            // The seven absolute rows add up to 25+42+32+25+42+25+42 = 233 px, which fits inside
            // the table's fixed 237 px height.
            form.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            form.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 42F));
            form.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            form.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            form.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 42F));
            form.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            form.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 42F));
            AddField(form, 0, "Current password", tb_OldPassword);
            AddField(form, 2, "New password", tb_NewPassword);
            AddField(form, 4, "Confirm new password", tb_ConfirmPassword);
            var showPasswords = new DevExpress.XtraEditors.CheckEdit
            {
                Text = "Show passwords",
                Dock = DockStyle.Fill
            };
            showPasswords.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            showPasswords.Properties.Appearance.Options.UseFont = true;
            // One checkbox unmasks or masks all three fields together. Unchecked means masked,
            // matching ConfigurePasswordField.
            showPasswords.CheckedChanged += (sender, args) =>
            {
                // The handler reads the fields when the event fires, not when it was attached. It
                // therefore acts on the new text boxes created above.
                bool show = showPasswords.Checked;
                tb_OldPassword.UseSystemPasswordChar = !show;
                tb_NewPassword.UseSystemPasswordChar = !show;
                tb_ConfirmPassword.UseSystemPasswordChar = !show;
            };
            form.Controls.Add(showPasswords, 0, 6);
            // The button is docked to the bottom at a fixed 42 px. A flat style with no border
            // lets the BackColor fill the whole button face.
            btn_ChangePassword.Text = "Update Password";
            btn_ChangePassword.Dock = DockStyle.Bottom;
            btn_ChangePassword.Height = 42;
            btn_ChangePassword.Font = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Bold);
            btn_ChangePassword.FlatStyle = FlatStyle.Flat;
            btn_ChangePassword.FlatAppearance.BorderSize = 0;
            btn_ChangePassword.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            btn_ChangePassword.ForeColor = System.Drawing.Color.White;
            var helper = CreateLabel(
                "Enter the current password, then confirm the replacement password before saving.",
                0,
                0,
                8.5F,
                System.Drawing.FontStyle.Regular,
                System.Drawing.Color.FromArgb(100, 116, 139));
            // With AutoSizeMode None the label keeps the fixed 44 px height and wraps the sentence
            // across the card's width instead of growing to one line.
            helper.Dock = DockStyle.Bottom;
            helper.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            helper.Height = 44;
            helper.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            // WinForms docks from the last added control back to the first. The button takes the
            // bottom edge, the helper sits above it, and the field table docks to the top.
            card.Controls.Add(form);
            card.Controls.Add(helper);
            card.Controls.Add(btn_ChangePassword);
            background.Controls.Add(card);
            // The header is added after the Fill panel so it claims the top edge before the panel
            // fills the rest.
            Controls.Add(background);
            Controls.Add(header);
            // This runs after the control tree is complete and before layout resumes.
            AppThemeManager.ApplyTo(this);
            ResumeLayout(true);
        }

        /// <summary>
        /// x and y only matter for undocked labels such as the header ones. Callers that dock the
        /// label pass 0, 0.
        /// </summary>
        private static DevExpress.XtraEditors.LabelControl CreateLabel(string text, int x, int y, float size, System.Drawing.FontStyle style, System.Drawing.Color color)
        {
            // Setting the Use* options makes the label use this Appearance font and color instead
            // of its defaults.
            var label = new DevExpress.XtraEditors.LabelControl
            {
                Text = text,
                Location = new System.Drawing.Point(x, y)
            };
            label.Appearance.Font = new System.Drawing.Font("Segoe UI", size, style);
            label.Appearance.ForeColor = color;
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            return label;
        }

        /// <summary>
        /// Every field starts masked. Only the "Show passwords" checkbox clears the mask.
        /// </summary>
        private static void ConfigurePasswordField(TextBox field)
        {
            // Dock Fill sizes each box to its table cell. The margin leaves 3 px above and 5 px
            // below inside that cell.
            field.Dock = DockStyle.Fill;
            field.Margin = new System.Windows.Forms.Padding(0, 3, 0, 5);
            field.Font = new System.Drawing.Font("Segoe UI", 10F);
            field.BorderStyle = BorderStyle.FixedSingle;
            field.UseSystemPasswordChar = true;
        }

        /// <summary>
        /// The label goes in labelRow and the field in the row directly below it.
        /// </summary>
        private static void AddField(System.Windows.Forms.TableLayoutPanel form, int labelRow, string labelText, TextBox field)
        {
            // Each field label is 9 pt bold and fills its label row.
            var label = CreateLabel(labelText, 0, 0, 9F, System.Drawing.FontStyle.Bold, System.Drawing.Color.FromArgb(71, 85, 105));
            label.Dock = DockStyle.Fill;
            form.Controls.Add(label, 0, labelRow);
            form.Controls.Add(field, 0, labelRow + 1);
        }

        /// <summary>
        /// Only ArgumentException is caught here. Failures from the update itself are handled
        /// inside BeforeSaveIsValidate.
        /// </summary>
        private void btn_ChangePassword_Click(object sender, EventArgs e)
        {
            // ArgumentException thrown by UpdateUserPassword is already caught by the general
            // catch inside BeforeSaveIsValidate. It reaches this handler only from code outside
            // that try block, such as constructing ManageUserHelper or showing a dialog.
            try
            {
                BeforeSaveIsValidate();
            }
            catch (ArgumentException ex)
            {
                ModernDialog.ShowError(this, "Invalid password information", "Unable to change password", ex.Message);
            }
        }
        #endregion

        #region Save User

        #region Member

        private void BeforeSaveIsValidate()
        {
            // TextBox.Text returns an empty string rather than null, so Equals below can't fail on
            // a null receiver.
            var password = this.tb_NewPassword.Text.ToString();
            var repassword = this.tb_ConfirmPassword.Text.ToString();

            // string.Equals is ordinal and case-sensitive. Two empty entries count as matching and
            // go on to the update.
            if (!password.Equals(repassword))
            {
                // On a mismatch nothing is saved and the dialog stays open.
                ModernDialog.ShowError(this, "Change Password", "Passwords do not match", "New password and confirm password is not the same.");
            }
            else
            {
                // A new helper is created for each attempt. Its construction sits outside the try,
                // so failures here propagate to btn_ChangePassword_Click.
                var userHelper = new lib.ManageUserHelper();

                try
                {
                    // Arguments are passed as username, current password, new password. The
                    // current password is not checked here, so an empty value is passed on
                    // unchanged.
                    userHelper.UpdateUserPassword(_Username, tb_OldPassword.Text, tb_NewPassword.Text);
                    // The success dialog is shown with this form as owner before Close runs, so
                    // the message appears while the form is still open.
                    ModernDialog.ShowSuccess(this, "Change Password", "Password updated", "User updated with new password");
                    // The dialog closes only after a successful update. On any failure it stays
                    // open so the user can retry.
                    Close();
                }
                catch (UnauthorizedAccessException ex)
                {
                    // UnauthorizedAccessException from the update is reported as a wrong current
                    // password, using the exception's own message.
                    ModernDialog.ShowError(this, "Change Password", "Current password is incorrect", ex.Message);
                }
                catch (Exception ex)
                {
                    // Other failures show ex.ToString(), which includes the exception type and
                    // stack trace.
                    ModernDialog.ShowError(this, "Change Password", "Unable to change password", ex.ToString());
                }
            }
        }
        #endregion

        #endregion

        #region Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // With disposing false, as from a finalizer, only the base cleanup runs and managed
            // components are left alone.
            if (disposing)
            {
                // components is never assigned in this file, so it may still be null here.
                components?.Dispose();
            }
            // Control.Dispose also disposes the child controls, so the header, background, card
            // and the replacement fields are released here.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tb_OldPassword = new System.Windows.Forms.TextBox();
            this.tb_NewPassword = new System.Windows.Forms.TextBox();
            this.tb_ConfirmPassword = new System.Windows.Forms.TextBox();
            this.btn_ChangePassword = new System.Windows.Forms.Button();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.LCI_ConfirmPassword = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.LCI_OldPassword = new DevExpress.XtraLayout.LayoutControlItem();
            this.LCI_btnSave = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LCI_ConfirmPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LCI_OldPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LCI_btnSave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            this.SuspendLayout();
            // 
            // tb_OldPassword
            // 
            this.tb_OldPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tb_OldPassword.Location = new System.Drawing.Point(157, 17);
            this.tb_OldPassword.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tb_OldPassword.Name = "tb_Username";
            this.tb_OldPassword.Size = new System.Drawing.Size(436, 25);
            this.tb_OldPassword.TabIndex = 0;
            // 
            // tb_NewPassword
            // 
            this.tb_NewPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tb_NewPassword.Location = new System.Drawing.Point(157, 56);
            this.tb_NewPassword.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tb_NewPassword.Name = "tb_Password";
            this.tb_NewPassword.Size = new System.Drawing.Size(436, 25);
            this.tb_NewPassword.TabIndex = 1;
            this.tb_NewPassword.UseSystemPasswordChar = true;
            // 
            // tb_ConfirmPassword
            // 
            this.tb_ConfirmPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.tb_ConfirmPassword.Location = new System.Drawing.Point(157, 95);
            this.tb_ConfirmPassword.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tb_ConfirmPassword.Name = "tb_ConfirmPassword";
            this.tb_ConfirmPassword.Size = new System.Drawing.Size(436, 25);
            this.tb_ConfirmPassword.TabIndex = 2;
            this.tb_ConfirmPassword.UseSystemPasswordChar = true;
            // 
            // btn_ChangePassword
            // 
            this.btn_ChangePassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_ChangePassword.Location = new System.Drawing.Point(134, 147);
            this.btn_ChangePassword.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btn_ChangePassword.Name = "btn_SaveUser";
            this.btn_ChangePassword.Size = new System.Drawing.Size(323, 51);
            this.btn_ChangePassword.TabIndex = 10;
            this.btn_ChangePassword.Text = "Change Password";
            this.btn_ChangePassword.UseVisualStyleBackColor = true;
            this.btn_ChangePassword.Click += new System.EventHandler(this.btn_ChangePassword_Click);
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.btn_ChangePassword);
            this.layoutControl1.Controls.Add(this.tb_ConfirmPassword);
            this.layoutControl1.Controls.Add(this.tb_OldPassword);
            this.layoutControl1.Controls.Add(this.tb_NewPassword);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(605, 228);
            this.layoutControl1.TabIndex = 11;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.LCI_ConfirmPassword,
            this.layoutControlItem1,
            this.LCI_OldPassword,
            this.LCI_btnSave,
            this.emptySpaceItem3,
            this.emptySpaceItem4});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new System.Drawing.Size(605, 228);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // LCI_ConfirmPassword
            // 
            this.LCI_ConfirmPassword.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10F);
            this.LCI_ConfirmPassword.AppearanceItemCaption.Options.UseFont = true;
            this.LCI_ConfirmPassword.AppearanceItemCaption.Options.UseTextOptions = true;
            this.LCI_ConfirmPassword.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.LCI_ConfirmPassword.Control = this.tb_ConfirmPassword;
            this.LCI_ConfirmPassword.Location = new System.Drawing.Point(0, 78);
            this.LCI_ConfirmPassword.Name = "LCI_ConfirmPassword";
            this.LCI_ConfirmPassword.Size = new System.Drawing.Size(585, 39);
            this.LCI_ConfirmPassword.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 5);
            this.LCI_ConfirmPassword.Text = "Confirm Password";
            this.LCI_ConfirmPassword.TextSize = new System.Drawing.Size(133, 21);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10F);
            this.layoutControlItem1.AppearanceItemCaption.Options.UseFont = true;
            this.layoutControlItem1.AppearanceItemCaption.Options.UseTextOptions = true;
            this.layoutControlItem1.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.layoutControlItem1.Control = this.tb_NewPassword;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 39);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(585, 39);
            this.layoutControlItem1.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 5);
            this.layoutControlItem1.Text = "Password";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(133, 21);
            // 
            // LCI_OldPassword
            // 
            this.LCI_OldPassword.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 10F);
            this.LCI_OldPassword.AppearanceItemCaption.Options.UseFont = true;
            this.LCI_OldPassword.AppearanceItemCaption.Options.UseTextOptions = true;
            this.LCI_OldPassword.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.LCI_OldPassword.Control = this.tb_OldPassword;
            this.LCI_OldPassword.Location = new System.Drawing.Point(0, 0);
            this.LCI_OldPassword.Name = "LCI_OldPassword";
            this.LCI_OldPassword.Size = new System.Drawing.Size(585, 39);
            this.LCI_OldPassword.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 5);
            this.LCI_OldPassword.Text = "Old Password";
            this.LCI_OldPassword.TextSize = new System.Drawing.Size(133, 21);
            // 
            // LCI_btnSave
            // 
            this.LCI_btnSave.Control = this.btn_ChangePassword;
            this.LCI_btnSave.Location = new System.Drawing.Point(122, 117);
            this.LCI_btnSave.Name = "LCI_btnSave";
            this.LCI_btnSave.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 20, 20);
            this.LCI_btnSave.Size = new System.Drawing.Size(327, 91);
            this.LCI_btnSave.TextSize = new System.Drawing.Size(0, 0);
            this.LCI_btnSave.TextVisible = false;
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem3.Location = new System.Drawing.Point(449, 117);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(136, 91);
            this.emptySpaceItem3.Text = "emptySpaceItem1";
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            this.emptySpaceItem4.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem4.Location = new System.Drawing.Point(0, 117);
            this.emptySpaceItem4.Name = "emptySpaceItem4";
            this.emptySpaceItem4.Size = new System.Drawing.Size(122, 91);
            this.emptySpaceItem4.Text = "emptySpaceItem1";
            this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // dwa00070ChangePassword
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(605, 228);
            this.Controls.Add(this.layoutControl1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "dwa00070ChangePassword";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add New User";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LCI_ConfirmPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LCI_OldPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LCI_btnSave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Assigned twice: InitializeComponent creates the designer box, and ApplyModernLayout
        /// replaces it with the box the user types into. BeforeSaveIsValidate reads the
        /// replacement.
        /// </summary>
        private System.Windows.Forms.TextBox tb_OldPassword;
        private System.Windows.Forms.TextBox tb_NewPassword;
        private System.Windows.Forms.TextBox tb_ConfirmPassword;
        /// <summary>
        /// The replacement button's Click handler is attached in ApplyModernLayout. The designer's
        /// handler went away with the disposed original.
        /// </summary>
        private System.Windows.Forms.Button btn_ChangePassword;
        /// <summary>
        /// Disposed in ApplyModernLayout, but the field still holds the reference afterwards.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        /// <summary>
        /// This and the layout items below are used only inside InitializeComponent to build the
        /// designer layout that ApplyModernLayout discards.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem LCI_ConfirmPassword;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem LCI_OldPassword;
        private DevExpress.XtraLayout.LayoutControlItem LCI_btnSave;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
    }
}
