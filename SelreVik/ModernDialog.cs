/*
 * Builds the application's modal message dialogs in code, using DevExpress XtraForm, LabelControl
 * and SimpleButton on top of WinForms. Apart from CreateBusyDialog, every public method follows
 * the same path: create a form and an icon bitmap inside using blocks, place the icon, heading,
 * text and buttons at fixed pixel positions, call AppThemeManager.ApplyTo once all controls are
 * added, then show the form modally and dispose it when ShowDialog returns. The confirmation
 * methods return true only when the dialog result is Yes. ConfirmYesNo and ShowClosing size their
 * height from the text through MeasureWrappedHeight. ShowInfo and ShowError call
 * PrepareStandaloneDialog so that an ownerless dialog still comes to the front.
 */
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SelreVik
{
    static class ModernDialog
    {
        /// <summary>
        /// When a dialog has no owner, puts it in the taskbar and brings it to the front once it is
        /// shown. The Shown handler sets TopMost to true, activates the form and raises it, then
        /// restores the TopMost value it saved first, so the form ends up in front without staying
        /// topmost. With a non-null owner the method returns at once and the dialog stays out of
        /// the taskbar. Callers must call it after their own ShowInTaskbar = false line, or that
        /// line would undo the taskbar change.
        /// </summary>
        private static void PrepareStandaloneDialog(Form dialog, IWin32Window owner)
        {
            if (owner != null)
                return;
            dialog.ShowInTaskbar = true;
            dialog.Shown += delegate
            {
                bool top = dialog.TopMost;
                dialog.TopMost = true;
                dialog.Activate();
                dialog.BringToFront();
                dialog.TopMost = top;
            };
        }

        /// <summary>
        /// Shows a modal information dialog with one OK button. When description is null, empty or
        /// whitespace, the body text falls back to a fixed sentence. The method returns only after
        /// the dialog is closed.
        /// </summary>
        public static void ShowInfo(IWin32Window owner, string title, string message,
            string description = null)
        {
            // The form and the bitmap are both disposed when ShowDialog returns. The PictureBox
            // only needs the bitmap while the dialog is on screen.
            using (XtraForm dialog = new XtraForm())
            using (Bitmap icon = CreateInfoIcon(44))
            {
                dialog.Text = title;
                dialog.ClientSize = new Size(430, 175);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                // With no owner there is no parent to center on, so the form centers on the screen
                // instead.
                dialog.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                // Ownerless calls turn this back on in PrepareStandaloneDialog, which runs later.
                dialog.ShowInTaskbar = false;
                PictureBox iconBox = new PictureBox();
                iconBox.Image = icon;
                iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
                // The 48×48 box is larger than the 44-pixel icon, and CenterImage leaves an even
                // 2-pixel margin around it.
                iconBox.Bounds = new Rectangle(22, 31, 48, 48);
                LabelControl heading = new LabelControl();
                heading.Text = message;
                heading.Location = new Point(86, 29);
                heading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold);
                heading.Appearance.ForeColor = Color.FromArgb(30, 64, 175);
                heading.Appearance.Options.UseFont = true;
                heading.Appearance.Options.UseForeColor = true;
                LabelControl detail = new LabelControl();
                detail.Text = string.IsNullOrWhiteSpace(description) ? "The application is already active." : description;
                // The label has fixed bounds but grows vertically to fit wrapped text. A long
                // description can therefore run down toward the OK button at y 121.
                detail.AutoSizeMode = LabelAutoSizeMode.Vertical;
                detail.Bounds = new Rectangle(87, 57, 315, 42);
                detail.Appearance.Font = new Font("Segoe UI", 9F);
                detail.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
                detail.Appearance.Options.UseFont = true;
                detail.Appearance.Options.UseForeColor = true;
                detail.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                SimpleButton okButton = new SimpleButton();
                okButton.Text = "OK";
                okButton.Size = new Size(90, 32);
                okButton.Location = new Point(312, 121);
                okButton.DialogResult = DialogResult.OK;
                // The same OK button is both AcceptButton and CancelButton, so Enter and Esc both
                // close the dialog with DialogResult.OK.
                dialog.AcceptButton = okButton;
                dialog.CancelButton = okButton;
                dialog.Controls.Add(iconBox);
                dialog.Controls.Add(heading);
                dialog.Controls.Add(detail);
                dialog.Controls.Add(okButton);
                // Called after every control has been added and before the form is shown.
                AppThemeManager.ApplyTo(dialog);
                PrepareStandaloneDialog(dialog, owner);
                // ShowDialog without an argument is used for the ownerless case.
                // PrepareStandaloneDialog has already made that form show in the taskbar and come
                // to the front.
                if (owner == null)
                    dialog.ShowDialog();
                else
                    dialog.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Shows a modal success dialog with a single OK button. A blank description is replaced by
        /// a fixed completion sentence. This method does not call PrepareStandaloneDialog and
        /// always calls ShowDialog(owner), including when owner is null. Its StartPosition is
        /// CenterParent in every case.
        /// </summary>
        public static void ShowSuccess(IWin32Window owner, string title, string message,
            string description = null)
        {
            using (XtraForm dialog = new XtraForm())
            using (Bitmap icon = CreateSuccessIcon(44))
            {
                dialog.Text = title;
                dialog.ClientSize = new Size(390, 170);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                PictureBox iconBox = new PictureBox();
                iconBox.Image = icon;
                iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
                iconBox.Bounds = new Rectangle(22, 31, 48, 48);
                LabelControl heading = new LabelControl();
                heading.Text = message;
                heading.Location = new Point(86, 29);
                heading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold);
                heading.Appearance.ForeColor = Color.FromArgb(22, 101, 52);
                heading.Appearance.Options.UseFont = true;
                heading.Appearance.Options.UseForeColor = true;
                LabelControl detail = new LabelControl();
                detail.Text = string.IsNullOrWhiteSpace(description)
                    ? "The operation completed successfully."
                    : description;
                detail.AutoSizeMode = LabelAutoSizeMode.Vertical;
                // This dialog is 40 pixels narrower than ShowInfo, so the body label is 275 wide
                // and the OK button sits at x 272. That leaves the same 28-pixel right margin (390
                // − 272 − 90).
                detail.Bounds = new Rectangle(87, 57, 275, 40);
                detail.Appearance.Font = new Font("Segoe UI", 9F);
                detail.Appearance.ForeColor = Color.FromArgb(100, 116, 139);
                detail.Appearance.Options.UseFont = true;
                detail.Appearance.Options.UseForeColor = true;
                detail.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                SimpleButton okButton = new SimpleButton();
                okButton.Text = "OK";
                okButton.Size = new Size(90, 32);
                okButton.Location = new Point(272, 116);
                okButton.DialogResult = DialogResult.OK;
                dialog.AcceptButton = okButton;
                dialog.CancelButton = okButton;
                dialog.Controls.Add(iconBox);
                dialog.Controls.Add(heading);
                dialog.Controls.Add(detail);
                dialog.Controls.Add(okButton);
                AppThemeManager.ApplyTo(dialog);
                dialog.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Convenience overload with no technical details. It passes null, so the dialog uses the
        /// compact layout without the details toggle.
        /// </summary>
        public static void ShowError(IWin32Window owner, string title, string headingText, string message)
        {
            ShowError(owner, title, headingText, message, null);
        }

        /// <summary>
        /// Showing an error dialog that can also expand to exception/technical details.
        /// </summary>
        public static void ShowError(IWin32Window owner, string title, string headingText,
            string message, string technicalDetails)
        {
            // The layout is fixed before any control is created. Only the message length and the
            // presence of technical details decide the size.
            using (XtraForm dialog = new XtraForm())
            using (Bitmap icon = CreateErrorIcon(44))
            {
                bool hasDetails = !string.IsNullOrWhiteSpace(technicalDetails);
                // A message counts as detailed only when there are no technical details and it has
                // more than 120 characters. A null or empty message is never detailed.
                bool detailedMessage = !hasDetails && !string.IsNullOrEmpty(message) && message.Length > 120;
                // Three sizes are possible. With details the form is 480×205. With a detailed
                // message it is 500×215. Otherwise it is 420×175. With details open, the height
                // grows to expandedHeight, 390.
                int dialogWidth = hasDetails ? 480 : (detailedMessage ? 500 : 420);
                int compactHeight = hasDetails ? 205 : (detailedMessage ? 215 : 175);
                int expandedHeight = 390;
                dialog.Text = title;
                dialog.ClientSize = new Size(dialogWidth, compactHeight);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                PictureBox iconBox = new PictureBox();
                iconBox.Image = icon;
                iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
                iconBox.Bounds = new Rectangle(22, 32, 48, 48);
                LabelControl heading = new LabelControl();
                heading.Text = headingText;
                heading.Location = new Point(86, 29);
                heading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold);
                heading.Appearance.ForeColor = Color.FromArgb(185, 28, 28);
                heading.Appearance.Options.UseFont = true;
                heading.Appearance.Options.UseForeColor = true;
                LabelControl text = new LabelControl();
                text.Text = message;
                text.AutoSizeMode = LabelAutoSizeMode.Vertical;
                // The label is 113 pixels narrower than the form: 87 on the left and 26 on the
                // right. For a 480-wide form that gives 367. The height follows the same three
                // cases: 64, 90 or 52.
                text.Bounds = new Rectangle(87, 57, dialogWidth - 113, hasDetails ? 64 : (detailedMessage ? 90 : 52));
                text.Appearance.Font = new Font("Segoe UI", 9F);
                text.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
                text.Appearance.Options.UseFont = true;
                text.Appearance.Options.UseForeColor = true;
                text.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                SimpleButton okButton = new SimpleButton();
                okButton.Text = "OK";
                okButton.Size = new Size(90, 32);
                // The OK button is anchored 118 from the right and 54 from the bottom. For the
                // 480×205 layout it lands at (362, 151). The details toggle moves it again
                // whenever the height changes.
                okButton.Location = new Point(dialogWidth - 118, compactHeight - 54);
                okButton.DialogResult = DialogResult.OK;
                SimpleButton detailsButton = null;
                LabelControl technicalHeading = null;
                TextBox technicalText = null;
                // The technical-details controls exist only when there is text to show. The later
                // Controls.Add and the toggle handler rely on that null check.
                if (hasDetails)
                {
                    detailsButton = new SimpleButton();
                    detailsButton.Text = "Show details";
                    detailsButton.Size = new Size(110, 32);
                    detailsButton.Location = new Point(87, compactHeight - 54);
                    technicalHeading = new LabelControl();
                    technicalHeading.Text = "Technical details";
                    // The heading at y 132 and the text box from y 157 to 322 lie below the
                    // compact OK button. They stay hidden until the form is expanded to 390, where
                    // the buttons move to y 336.
                    technicalHeading.Location = new Point(87, 132);
                    technicalHeading.Appearance.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
                    technicalHeading.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
                    technicalHeading.Appearance.Options.UseFont = true;
                    technicalHeading.Appearance.Options.UseForeColor = true;
                    technicalHeading.Visible = false;
                    technicalText = new TextBox();
                    technicalText.Text = technicalDetails;
                    technicalText.ReadOnly = true;
                    technicalText.Multiline = true;
                    technicalText.ScrollBars = ScrollBars.Vertical;
                    technicalText.WordWrap = true;
                    technicalText.Bounds = new Rectangle(87, 157, dialogWidth - 113, 165);
                    technicalText.Visible = false;
                    // A captured local that the Click handler flips, so the expanded state lives
                    // only in this closure.
                    bool detailsVisible = false;
                    // Each click flips visibility, the button caption, the form height and both
                    // button positions together. Expanding from 205 to 390 moves both buttons from
                    // y 151 to y 336, and a second click puts them back.
                    detailsButton.Click += delegate
                    {
                        detailsVisible = !detailsVisible;
                        technicalHeading.Visible = detailsVisible;
                        technicalText.Visible = detailsVisible;
                        detailsButton.Text = detailsVisible ? "Hide details" : "Show details";
                        dialog.ClientSize = new Size(dialogWidth, detailsVisible ? expandedHeight : compactHeight);
                        detailsButton.Location = new Point(87, (detailsVisible ? expandedHeight : compactHeight) - 54);
                        okButton.Location = new Point(dialogWidth - 118, (detailsVisible ? expandedHeight : compactHeight) - 54);
                    };
                }

                dialog.AcceptButton = okButton;
                dialog.CancelButton = okButton;
                dialog.Controls.Add(iconBox);
                dialog.Controls.Add(heading);
                dialog.Controls.Add(text);
                // detailsButton is non-null exactly when hasDetails is true, so the three detail
                // controls are added together or not at all.
                if (detailsButton != null)
                {
                    dialog.Controls.Add(detailsButton);
                    dialog.Controls.Add(technicalHeading);
                    dialog.Controls.Add(technicalText);
                }
                dialog.Controls.Add(okButton);
                AppThemeManager.ApplyTo(dialog);
                // Runs only after the layout is complete. For an ownerless error it makes the
                // dialog show in the taskbar and come to the front.
                PrepareStandaloneDialog(dialog, owner);
                if (owner == null)
                    dialog.ShowDialog();
                else
                    dialog.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Asks the user to confirm a restart with Cancel and Restart buttons. Only the Restart
        /// button returns DialogResult.Yes. Cancel, Esc and closing the window all give other
        /// results, so each of them returns false.
        /// </summary>
        public static bool ConfirmRestart(IWin32Window owner)
        {
            using (XtraForm dialog = new XtraForm())
            using (Bitmap icon = CreateWarningIcon(44))
            {
                dialog.Text = "Restart service";
                dialog.ClientSize = new Size(440, 185);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                PictureBox iconBox = new PictureBox();
                iconBox.Image = icon;
                iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
                iconBox.Bounds = new Rectangle(22, 32, 48, 48);
                LabelControl heading = new LabelControl();
                heading.Text = "Restart GalsaRo Web API?";
                heading.Location = new Point(86, 29);
                heading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold);
                heading.Appearance.ForeColor = Color.FromArgb(180, 83, 9);
                heading.Appearance.Options.UseFont = true;
                heading.Appearance.Options.UseForeColor = true;
                LabelControl message = new LabelControl();
                message.Text = "The API service will be briefly unavailable while the application restarts.";
                message.AutoSizeMode = LabelAutoSizeMode.Vertical;
                message.Bounds = new Rectangle(87, 58, 325, 42);
                message.Appearance.Font = new Font("Segoe UI", 9F);
                message.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
                message.Appearance.Options.UseFont = true;
                message.Appearance.Options.UseForeColor = true;
                message.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                SimpleButton cancelButton = new SimpleButton();
                cancelButton.Text = "Cancel";
                cancelButton.Size = new Size(90, 32);
                // Cancel sits at x 224 and Restart at x 324. Restart ends at 414, leaving a
                // 26-pixel margin inside the 440-wide form.
                cancelButton.Location = new Point(224, 126);
                cancelButton.DialogResult = DialogResult.Cancel;
                SimpleButton restartButton = new SimpleButton();
                restartButton.Text = "Restart";
                restartButton.Size = new Size(90, 32);
                restartButton.Location = new Point(324, 126);
                restartButton.DialogResult = DialogResult.Yes;
                restartButton.Appearance.BackColor = Color.FromArgb(37, 99, 235);
                restartButton.Appearance.ForeColor = Color.White;
                restartButton.Appearance.Options.UseBackColor = true;
                restartButton.Appearance.Options.UseForeColor = true;
                // No AcceptButton is set, so Enter activates whichever button has focus rather
                // than a fixed default.
                dialog.CancelButton = cancelButton;
                dialog.Controls.Add(iconBox);
                dialog.Controls.Add(heading);
                dialog.Controls.Add(message);
                dialog.Controls.Add(cancelButton);
                dialog.Controls.Add(restartButton);
                AppThemeManager.ApplyTo(dialog);
                // Focus starts on Cancel, so pressing Enter straight away cancels instead of
                // restarting.
                dialog.ActiveControl = cancelButton;
                return dialog.ShowDialog(owner) == DialogResult.Yes;
            }
        }

        /// <summary>
        /// Asks whether to delete the named user. It returns true only when the Delete button,
        /// which carries DialogResult.Yes, is pressed.
        /// </summary>
        public static bool ConfirmDelete(IWin32Window owner, string username)
        {
            using (XtraForm dialog = new XtraForm())
            using (Bitmap icon = CreateWarningIcon(44))
            {
                dialog.Text = "Delete confirmation";
                dialog.ClientSize = new Size(420, 185);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                PictureBox iconBox = new PictureBox();
                iconBox.Image = icon;
                iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
                iconBox.Bounds = new Rectangle(22, 32, 48, 48);
                LabelControl heading = new LabelControl();
                heading.Text = "Delete user?";
                heading.Location = new Point(86, 29);
                heading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F,
                    FontStyle.Bold);
                heading.Appearance.ForeColor = Color.FromArgb(185, 28, 28);
                heading.Appearance.Options.UseFont = true;
                heading.Appearance.Options.UseForeColor = true;
                LabelControl message = new LabelControl();
                // String concatenation treats a null username as empty, which yields "Confirm
                // delete user ?".
                message.Text = "Confirm delete user " + username + "?";
                message.AutoSizeMode = LabelAutoSizeMode.Vertical;
                message.Bounds = new Rectangle(87, 58, 300, 38);
                message.Appearance.Font = new Font("Segoe UI", 9F);
                message.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
                message.Appearance.Options.UseFont = true;
                message.Appearance.Options.UseForeColor = true;
                message.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                SimpleButton cancelButton = new SimpleButton();
                cancelButton.Text = "Cancel";
                cancelButton.Size = new Size(90, 32);
                cancelButton.Location = new Point(204, 126);
                cancelButton.DialogResult = DialogResult.Cancel;
                SimpleButton deleteButton = new SimpleButton();
                deleteButton.Text = "Delete";
                deleteButton.Size = new Size(90, 32);
                deleteButton.Location = new Point(304, 126);
                // Delete is colored like the destructive buttons elsewhere in this class. Focus
                // still starts on Cancel, so a quick Enter does not delete.
                deleteButton.DialogResult = DialogResult.Yes;
                deleteButton.Appearance.BackColor = Color.FromArgb(220, 38, 38);
                deleteButton.Appearance.ForeColor = Color.White;
                deleteButton.Appearance.Options.UseBackColor = true;
                deleteButton.Appearance.Options.UseForeColor = true;
                dialog.CancelButton = cancelButton;
                dialog.Controls.Add(iconBox);
                dialog.Controls.Add(heading);
                dialog.Controls.Add(message);
                dialog.Controls.Add(cancelButton);
                dialog.Controls.Add(deleteButton);
                AppThemeManager.ApplyTo(dialog);
                dialog.ActiveControl = cancelButton;
                return dialog.ShowDialog(owner) == DialogResult.Yes;
            }
        }

        /// <summary>
        /// Asks whether to exit. The caller supplies the window title while the heading and body
        /// text are fixed. The result is true only when Exit, mapped to DialogResult.Yes, is
        /// pressed.
        /// </summary>
        public static bool ConfirmExit(IWin32Window owner, string title)
        {
            using (XtraForm dialog = new XtraForm())
            using (Bitmap icon = CreateWarningIcon(44))
            {
                dialog.Text = title;
                dialog.ClientSize = new Size(430, 185);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                PictureBox iconBox = new PictureBox();
                iconBox.Image = icon;
                iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
                iconBox.Bounds = new Rectangle(22, 32, 48, 48);
                LabelControl heading = new LabelControl();
                heading.Text = "Exit GalsaRo Web API?";
                heading.Location = new Point(86, 29);
                heading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold);
                heading.Appearance.ForeColor = Color.FromArgb(180, 83, 9);
                heading.Appearance.Options.UseFont = true;
                heading.Appearance.Options.UseForeColor = true;
                LabelControl message = new LabelControl();
                message.Text = "Are you sure you want to exit the program? The API service will stop.";
                message.AutoSizeMode = LabelAutoSizeMode.Vertical;
                message.Bounds = new Rectangle(87, 58, 315, 42);
                message.Appearance.Font = new Font("Segoe UI", 9F);
                message.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
                message.Appearance.Options.UseFont = true;
                message.Appearance.Options.UseForeColor = true;
                message.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                SimpleButton cancelButton = new SimpleButton();
                cancelButton.Text = "Cancel";
                cancelButton.Size = new Size(90, 32);
                cancelButton.Location = new Point(214, 126);
                cancelButton.DialogResult = DialogResult.Cancel;
                SimpleButton exitButton = new SimpleButton();
                exitButton.Text = "Exit";
                exitButton.Size = new Size(90, 32);
                exitButton.Location = new Point(314, 126);
                exitButton.DialogResult = DialogResult.Yes;
                exitButton.Appearance.BackColor = Color.FromArgb(220, 38, 38);
                exitButton.Appearance.ForeColor = Color.White;
                exitButton.Appearance.Options.UseBackColor = true;
                exitButton.Appearance.Options.UseForeColor = true;
                dialog.CancelButton = cancelButton;
                dialog.Controls.Add(iconBox);
                dialog.Controls.Add(heading);
                dialog.Controls.Add(message);
                dialog.Controls.Add(cancelButton);
                dialog.Controls.Add(exitButton);
                AppThemeManager.ApplyTo(dialog);
                dialog.ActiveControl = cancelButton;
                return dialog.ShowDialog(owner) == DialogResult.Yes;
            }
        }

        /// <summary>
        /// General yes/no confirmation whose height follows the wrapped length of the message. The
        /// caller supplies both button captions. It returns true only for the Yes button.
        /// </summary>
        public static bool ConfirmYesNo(IWin32Window owner, string title, string headingText, string message,
            string yesText, string noText)
        {
            using (XtraForm dialog = new XtraForm())
            using (Bitmap icon = CreateWarningIcon(44))
            using (Font measureFont = new Font("Segoe UI", 9F))
            {
                const int messageLeft = 87;
                // The message area is 387 wide (500 − 113), the same 87-pixel left and 26-pixel
                // right inset used in ShowError.
                const int messageWidth = 500 - 113;
                const int messageTop = 58;
                // Example: a one-line message that measures 16 pixels becomes 24 after padding,
                // then is raised to the 40-pixel minimum. buttonTop is then 58 + 40 + 18 = 116 and
                // the dialog height is 116 + 32 + 22 = 170.
                int messageHeight = MeasureWrappedHeight(message, measureFont, messageWidth, 40);
                int buttonTop = messageTop + messageHeight + 18;
                int dialogHeight = buttonTop + 32 + 22;
                dialog.Text = title;
                dialog.ClientSize = new Size(500, dialogHeight);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = owner == null
                    ? FormStartPosition.CenterScreen
                    : FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                PictureBox iconBox = new PictureBox();
                iconBox.Image = icon;
                iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
                iconBox.Bounds = new Rectangle(22, 32, 48, 48);
                LabelControl heading = new LabelControl();
                heading.Text = headingText;
                heading.Location = new Point(86, 29);
                heading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold);
                heading.Appearance.ForeColor = Color.FromArgb(180, 83, 9);
                heading.Appearance.Options.UseFont = true;
                heading.Appearance.Options.UseForeColor = true;
                LabelControl messageLabel = new LabelControl();
                messageLabel.Text = message;
                messageLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
                messageLabel.Bounds = new Rectangle(messageLeft, messageTop, messageWidth, messageHeight);
                messageLabel.Appearance.Font = new Font("Segoe UI", 9F);
                messageLabel.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
                messageLabel.Appearance.Options.UseFont = true;
                messageLabel.Appearance.Options.UseForeColor = true;
                messageLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                SimpleButton noButton = new SimpleButton();
                noButton.Text = noText;
                noButton.Size = new Size(90, 32);
                // No sits at x 282 and Yes at x 382, leaving 28 pixels to the right edge at 500.
                noButton.Location = new Point(500 - 218, buttonTop);
                noButton.DialogResult = DialogResult.No;
                SimpleButton yesButton = new SimpleButton();
                yesButton.Text = yesText;
                yesButton.Size = new Size(90, 32);
                yesButton.Location = new Point(500 - 118, buttonTop);
                yesButton.DialogResult = DialogResult.Yes;
                yesButton.Appearance.BackColor = Color.FromArgb(37, 99, 235);
                yesButton.Appearance.ForeColor = Color.White;
                yesButton.Appearance.Options.UseBackColor = true;
                yesButton.Appearance.Options.UseForeColor = true;
                // Esc gives No, and closing the window gives Cancel. Both compare unequal to Yes,
                // so both return false.
                dialog.CancelButton = noButton;
                dialog.Controls.Add(iconBox);
                dialog.Controls.Add(heading);
                dialog.Controls.Add(messageLabel);
                dialog.Controls.Add(noButton);
                dialog.Controls.Add(yesButton);
                AppThemeManager.ApplyTo(dialog);
                // Focus starts on the No button, so an immediate Enter answers no.
                dialog.ActiveControl = noButton;
                // Uses the parameterless ShowDialog when there is no owner. This method does not
                // call PrepareStandaloneDialog.
                return (owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner)) == DialogResult.Yes;
            }
        }

        /// <summary>
        /// Shows an error-styled notice with a Close button. It can also show a read-only details
        /// box and a Copy details button. The form height is computed from the measured message and
        /// whether details are present.
        /// </summary>
        public static void ShowClosing(IWin32Window owner, string title, string headingText,
            string message, string details)
        {
            using (XtraForm dialog = new XtraForm())
            using (Bitmap icon = CreateErrorIcon(44))
            using (Font measureFont = new Font("Segoe UI", 9F))
            {
                bool hasDetails = !string.IsNullOrWhiteSpace(details);
                const int dialogWidth = 520;
                const int messageLeft = 87;
                const int messageWidth = dialogWidth - 113;
                const int messageTop = 58;
                const int messageGap = 10;
                const int detailsGap = 18;
                const int buttonHeight = 32;
                const int bottomPadding = 22;
                const int detailHeight = 110;
                // Worked example with a 40-pixel message. detailTop is 58 + 40 + 10 = 108. With
                // details, the block ends at 108 + 110 = 218, buttons sit at 236 and the form is
                // 290 tall. Without details, the block ends at 98, buttons sit at 116 and the form
                // is 170 tall.
                int messageHeight = MeasureWrappedHeight(message, measureFont, messageWidth, 40);
                int detailTop = messageTop + messageHeight + messageGap;
                int detailBlockHeight = hasDetails ? detailTop + detailHeight : messageTop + messageHeight;
                int buttonTop = detailBlockHeight + detailsGap;
                int dialogHeight = buttonTop + buttonHeight + bottomPadding;
                dialog.Text = title;
                dialog.ClientSize = new Size(dialogWidth, dialogHeight);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                PictureBox iconBox = new PictureBox();
                iconBox.Image = icon;
                iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
                iconBox.Bounds = new Rectangle(22, 32, 48, 48);
                LabelControl heading = new LabelControl();
                heading.Text = headingText;
                heading.Location = new Point(86, 29);
                heading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold);
                heading.Appearance.ForeColor = Color.FromArgb(185, 28, 28);
                heading.Appearance.Options.UseFont = true;
                heading.Appearance.Options.UseForeColor = true;
                LabelControl text = new LabelControl();
                text.Text = message;
                text.AutoSizeMode = LabelAutoSizeMode.Vertical;
                text.Bounds = new Rectangle(messageLeft, messageTop, messageWidth, messageHeight);
                text.Appearance.Font = new Font("Segoe UI", 9F);
                text.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
                text.Appearance.Options.UseFont = true;
                text.Appearance.Options.UseForeColor = true;
                text.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                TextBox technicalText = null;
                SimpleButton copyButton = null;
                // The text box and the copy button are created only for non-blank details. The
                // same hasDetails test guards adding them to the form.
                if (hasDetails)
                {
                    technicalText = new TextBox();
                    technicalText.Text = details;
                    technicalText.ReadOnly = true;
                    technicalText.Multiline = true;
                    technicalText.ScrollBars = ScrollBars.Vertical;
                    technicalText.WordWrap = true;
                    technicalText.Font = new Font("Segoe UI", 9F);
                    technicalText.Bounds = new Rectangle(messageLeft, detailTop, messageWidth, detailHeight);
                    copyButton = new SimpleButton();
                    copyButton.Text = "Copy details";
                    copyButton.Size = new Size(110, 32);
                    copyButton.Location = new Point(messageLeft, buttonTop);
                    // The copied text is the title, heading, message, a blank line, then the
                    // details, one per line. Any clipboard exception is swallowed, so on failure
                    // the caption simply stays "Copy details".
                    copyButton.Click += delegate
                    {
                        try
                        {
                            Clipboard.SetText(title + Environment.NewLine + headingText + Environment.NewLine
                                + message + Environment.NewLine + Environment.NewLine + details);
                            copyButton.Text = "Copied";
                        }
                        catch
                        {
                        }
                    };
                }
                SimpleButton okButton = new SimpleButton();
                okButton.Text = "Close";
                okButton.Size = new Size(90, 32);
                // The Close button is anchored 118 from the right (x 402) on the same row as the
                // copy button, which starts at the message's left edge.
                okButton.Location = new Point(dialogWidth - 118, buttonTop);
                okButton.DialogResult = DialogResult.OK;
                okButton.Appearance.BackColor = Color.FromArgb(220, 38, 38);
                okButton.Appearance.ForeColor = Color.White;
                okButton.Appearance.Options.UseBackColor = true;
                okButton.Appearance.Options.UseForeColor = true;
                // Close is both AcceptButton and CancelButton and also starts with focus, so
                // Enter, Esc and a click all end the dialog the same way.
                dialog.AcceptButton = okButton;
                dialog.CancelButton = okButton;
                dialog.Controls.Add(iconBox);
                dialog.Controls.Add(heading);
                dialog.Controls.Add(text);
                if (hasDetails)
                {
                    dialog.Controls.Add(technicalText);
                    dialog.Controls.Add(copyButton);
                }
                dialog.Controls.Add(okButton);
                AppThemeManager.ApplyTo(dialog);
                dialog.ActiveControl = okButton;
                if (owner == null)
                    dialog.ShowDialog();
                else
                    dialog.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Returns the height a word-wrapped text needs at the given width, plus 8 pixels of slack,
        /// and never less than minimumHeight. Width is fixed and height is effectively unbounded,
        /// so the text wraps instead of being cut. A null or empty text skips measurement and
        /// returns the minimum. For example, text measuring 48 pixels gives 56, and text measuring
        /// 20 pixels with a minimum of 40 gives 40.
        /// </summary>
        private static int MeasureWrappedHeight(string text, Font font, int width, int minimumHeight)
        {
            if (string.IsNullOrEmpty(text))
                return minimumHeight;
            Size measured = TextRenderer.MeasureText(text, font, new Size(width, Int32.MaxValue),
                TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
            return Math.Max(minimumHeight, measured.Height + 8);
        }

        /// <summary>
        /// Builds a progress dialog with an animated marquee bar but does not show it. The caller
        /// owns the returned form, and must show it, close it and dispose it.
        /// </summary>
        public static XtraForm CreateBusyDialog(string title, string headingText, string message)
        {
            XtraForm dialog = new XtraForm();
            // The icon cannot live in a using block because the form outlives this method. Hooking
            // Disposed ties the bitmap's lifetime to the form's, so disposing the form also
            // releases the bitmap.
            Bitmap busyIcon = CreateInfoIcon(44);
            dialog.Disposed += delegate
            {
                busyIcon.Dispose();
            };
            dialog.Text = title;
            dialog.ClientSize = new Size(420, 150);
            dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.MaximizeBox = false;
            dialog.MinimizeBox = false;
            // Without a control box the title bar has no close button, and the form has no buttons
            // of its own. It closes only when the caller closes it.
            dialog.ControlBox = false;
            dialog.ShowInTaskbar = false;
            PictureBox iconBox = new PictureBox();
            iconBox.Image = busyIcon;
            iconBox.SizeMode = PictureBoxSizeMode.CenterImage;
            iconBox.Bounds = new Rectangle(22, 31, 48, 48);
            LabelControl heading = new LabelControl();
            heading.Text = headingText;
            heading.Location = new Point(86, 29);
            heading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold);
            heading.Appearance.ForeColor = Color.FromArgb(30, 64, 175);
            heading.Appearance.Options.UseFont = true;
            heading.Appearance.Options.UseForeColor = true;
            LabelControl detail = new LabelControl();
            detail.Text = message;
            detail.AutoSizeMode = LabelAutoSizeMode.Vertical;
            detail.Bounds = new Rectangle(87, 57, 305, 36);
            detail.Appearance.Font = new Font("Segoe UI", 9F);
            detail.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
            detail.Appearance.Options.UseFont = true;
            detail.Appearance.Options.UseForeColor = true;
            detail.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            ProgressBar progress = new ProgressBar();
            // Marquee style animates continuously and needs no progress value from the caller.
            progress.Style = ProgressBarStyle.Marquee;
            progress.MarqueeAnimationSpeed = 24;
            progress.Bounds = new Rectangle(87, 106, 305, 10);
            dialog.Controls.Add(iconBox);
            dialog.Controls.Add(heading);
            dialog.Controls.Add(detail);
            dialog.Controls.Add(progress);
            AppThemeManager.ApplyTo(dialog);
            return dialog;
        }

        /// <summary>
        /// Shows the license report as a status header, one row per check, a note about the running
        /// service and Copy and Close buttons. The form height grows with report.Checks.Count.
        /// </summary>
        public static void ShowLicenseStatus(IWin32Window owner,
            SelreVik.lib.License.LicenseStatusReport report)
        {
            // These two flags choose among three states used for the icon, heading text, heading
            // color and body text. Licensed comes first. Otherwise, not activated gives the
            // warning variant and activated but not licensed gives the error variant.
            bool licensed = report.CurrentMode == SelreVik.lib.License.SmartLicenseMode.Licensed;
            bool activated = report.ProductActivated;
            const int checksTop = 126;
            const int rowHeight = 46;
            // Each check row takes 46 pixels starting at y 126. With 5 checks the notes start at
            // 126 + 230 + 12 = 368 and the form is 368 + 46 + 56 = 470 tall. With no checks the
            // notes start at 138 and the form is 240 tall.
            int notesTop = checksTop + report.Checks.Count * rowHeight + 12;
            const int notesHeight = 46;
            const int bottomPadding = 56;
            int dialogHeight = notesTop + notesHeight + bottomPadding;
            using (XtraForm dialog = new XtraForm())
            using (Bitmap statusIcon = licensed ? CreateSuccessIcon(44) : (!activated ? CreateWarningIcon(44) : CreateErrorIcon(44)))
            using (Bitmap passIcon = CreateSuccessIcon(20))
            using (Bitmap failIcon = CreateErrorIcon(20))
            {
                dialog.Text = "License Status";
                dialog.ClientSize = new Size(560, dialogHeight);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;

                PictureBox statusIconBox = new PictureBox();
                statusIconBox.Image = statusIcon;
                statusIconBox.SizeMode = PictureBoxSizeMode.CenterImage;
                statusIconBox.Bounds = new Rectangle(22, 28, 48, 48);
                LabelControl statusHeading = new LabelControl();
                statusHeading.Text = licensed ? "License valid - running in Licensed mode"
                    : (!activated ? "No activated GalsaRo license found"
                        : "Running in EVALUATION mode");
                statusHeading.Location = new Point(86, 26);
                statusHeading.Appearance.Font = new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold);
                statusHeading.Appearance.ForeColor = licensed
                    ? Color.FromArgb(22, 101, 52)
                    : (!activated ? Color.FromArgb(180, 83, 9) : Color.FromArgb(185, 28, 28));
                statusHeading.Appearance.Options.UseFont = true;
                statusHeading.Appearance.Options.UseForeColor = true;
                LabelControl statusDetail = new LabelControl();
                // The licensed text adds a "Registered to" sentence only when RegisteredTo is not
                // null or empty.
                statusDetail.Text = licensed
                    ? "All five license conditions pass." + (string.IsNullOrEmpty(report.RegisteredTo)
                        ? "" : " Registered to " + report.RegisteredTo + ".")
                    : (!activated
                        ? "The API could not find an activated GalsaRo license on this computer, "
                          + "so every request is treated as an evaluation copy."
                        : "One or more conditions below fail. API calls are rejected with HTTP 403 "
                          + "once the database holds more than 500 stock card or 500 GL transaction records.");
                statusDetail.AutoSizeMode = LabelAutoSizeMode.Vertical;
                statusDetail.Bounds = new Rectangle(87, 52, 447, 58);
                statusDetail.Appearance.Font = new Font("Segoe UI", 9F);
                statusDetail.Appearance.ForeColor = Color.FromArgb(71, 85, 105);
                statusDetail.Appearance.Options.UseFont = true;
                statusDetail.Appearance.Options.UseForeColor = true;
                statusDetail.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                dialog.Controls.Add(statusIconBox);
                dialog.Controls.Add(statusHeading);
                dialog.Controls.Add(statusDetail);

                for (int i = 0; i < report.Checks.Count; i++)
                {
                    SelreVik.lib.License.LicenseCheckResult check = report.Checks[i];
                    int rowTop = checksTop + i * rowHeight;
                    PictureBox rowIcon = new PictureBox();
                    // Pass or fail affects both the row icon and the name color. The detail text
                    // is shown as given.
                    rowIcon.Image = check.Passed ? passIcon : failIcon;
                    rowIcon.SizeMode = PictureBoxSizeMode.CenterImage;
                    rowIcon.Bounds = new Rectangle(30, rowTop + 1, 22, 22);
                    LabelControl checkName = new LabelControl();
                    checkName.Text = string.Format("{0}. {1}", i + 1, check.Name);
                    checkName.Location = new Point(60, rowTop);
                    checkName.Appearance.Font = new Font("Segoe UI Semibold", 9.5F, FontStyle.Bold);
                    checkName.Appearance.ForeColor = check.Passed
                        ? Color.FromArgb(30, 41, 59) : Color.FromArgb(185, 28, 28);
                    checkName.Appearance.Options.UseFont = true;
                    checkName.Appearance.Options.UseForeColor = true;
                    LabelControl checkDetail = new LabelControl();
                    checkDetail.Text = check.Detail;
                    checkDetail.AutoSizeMode = LabelAutoSizeMode.Vertical;
                    checkDetail.Bounds = new Rectangle(60, rowTop + 21, 470, 18);
                    checkDetail.Appearance.Font = new Font("Segoe UI", 8.75F);
                    checkDetail.Appearance.ForeColor = Color.FromArgb(100, 116, 139);
                    checkDetail.Appearance.Options.UseFont = true;
                    checkDetail.Appearance.Options.UseForeColor = true;
                    dialog.Controls.Add(rowIcon);
                    dialog.Controls.Add(checkName);
                    dialog.Controls.Add(checkDetail);
                }

                LabelControl notes = new LabelControl();
                string modeText;
                // No enforced mode means the service is not running. Otherwise RestartRequired
                // picks between a note that the running service still uses the mode it loaded and
                // a note that it is applying this license.
                if (!report.EnforcedMode.HasValue)
                    modeText = "The API service is not running, so this reflects the license file only.";
                else if (report.RestartRequired)
                    modeText = string.Format("The running service loaded the license at startup and is still in {0} mode. "
                        + "Restart the service to apply the license shown above.", report.EnforcedMode.Value);
                else
                    modeText = string.Format("The running service is applying this license ({0} mode).",
                        report.EnforcedMode.Value);
                // A read error is appended to whichever mode note was chosen, separated by two
                // spaces.
                if (!string.IsNullOrEmpty(report.ReadError))
                    modeText += "  Read error: " + report.ReadError;
                notes.Text = modeText;
                notes.AutoSizeMode = LabelAutoSizeMode.Vertical;
                notes.Bounds = new Rectangle(30, notesTop, 500, 44);
                notes.Appearance.Font = new Font("Segoe UI", 8.75F);
                // The notes color depends only on RestartRequired, not on the licensed state.
                notes.Appearance.ForeColor = report.RestartRequired
                    ? Color.FromArgb(180, 83, 9) : Color.FromArgb(100, 116, 139);
                notes.Appearance.Options.UseFont = true;
                notes.Appearance.Options.UseForeColor = true;
                notes.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                dialog.Controls.Add(notes);

                SimpleButton copyButton = new SimpleButton();
                copyButton.Text = "Copy details";
                copyButton.Size = new Size(110, 32);
                // Both buttons are placed 50 pixels above the bottom edge, so they move down with
                // the computed height.
                copyButton.Location = new Point(30, dialogHeight - 50);
                copyButton.Click += delegate
                {
                    try
                    {
                        // The copy argument set to true keeps the text on the clipboard after the
                        // application exits. The call retries up to 10 times, 100 ms apart, before
                        // throwing. A failure switches the caption to "Copy failed".
                        Clipboard.SetDataObject(report.ToClipboardText(), true, 10, 100);
                        copyButton.Text = "Copied";
                    }
                    catch
                    {
                        copyButton.Text = "Copy failed";
                    }
                };
                SimpleButton closeButton = new SimpleButton();
                closeButton.Text = "Close";
                closeButton.Size = new Size(90, 32);
                closeButton.Location = new Point(442, dialogHeight - 50);
                closeButton.DialogResult = DialogResult.OK;
                dialog.AcceptButton = closeButton;
                dialog.CancelButton = closeButton;
                dialog.Controls.Add(copyButton);
                dialog.Controls.Add(closeButton);

                AppThemeManager.ApplyTo(dialog);
                if (owner == null)
                    dialog.ShowDialog();
                else
                    dialog.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Draws a round check-mark icon at the given pixel size. The caller owns and disposes the
        /// returned bitmap. Every coordinate and the pen width are fractions of size, so the same
        /// shape works at 20 and 44 pixels. At 44 the pen is 3.96 wide and the check runs from
        /// (11.88, 23.32) through (19.36, 30.8) to (33, 14.96).
        /// </summary>
        private static Bitmap CreateSuccessIcon(int size)
        {
            // The 32-bit ARGB format starts fully transparent, so only the circle and the mark are
            // visible on the dialog background.
            Bitmap bitmap = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(34, 197, 94)))
            using (Pen pen = new Pen(Color.White, size * 0.09F))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // The circle is inset by 1 pixel on every side so its anti-aliased edge is not
                // clipped at the bitmap border.
                graphics.FillEllipse(brush, 1, 1, size - 2, size - 2);
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                graphics.DrawLines(pen, new PointF[]
                {
                    new PointF(size * 0.27F, size * 0.53F),
                    new PointF(size * 0.44F, size * 0.70F),
                    new PointF(size * 0.75F, size * 0.34F)
                });
            }

            return bitmap;
        }

        /// <summary>
        /// Draws an info-style icon: a filled circle with a small ring near the top and a vertical
        /// stroke below it. The stroke runs from 43% to 72% of the height. The bitmap belongs to
        /// the caller.
        /// </summary>
        private static Bitmap CreateInfoIcon(int size)
        {
            Bitmap bitmap = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(37, 99, 235)))
            using (Pen pen = new Pen(Color.White, size * 0.085F))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillEllipse(brush, 1, 1, size - 2, size - 2);
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                // The 6%-wide ellipse drawn with a wide pen reads as a dot. At size 44 it is 2.64
                // across with a 3.74-pixel pen.
                graphics.DrawEllipse(pen, size * 0.47F, size * 0.23F, size * 0.06F, size * 0.06F);
                graphics.DrawLine(pen, size * 0.50F, size * 0.43F, size * 0.50F, size * 0.72F);
            }

            return bitmap;
        }

        /// <summary>
        /// Draws an error icon: a filled circle crossed by two diagonal strokes from 33% to 67% of
        /// the size, forming an X. The caller must dispose the returned bitmap.
        /// </summary>
        private static Bitmap CreateErrorIcon(int size)
        {
            Bitmap bitmap = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(220, 38, 38)))
            using (Pen pen = new Pen(Color.White, size * 0.085F))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillEllipse(brush, 1, 1, size - 2, size - 2);
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                graphics.DrawLine(pen, size * 0.33F, size * 0.33F, size * 0.67F, size * 0.67F);
                graphics.DrawLine(pen, size * 0.67F, size * 0.33F, size * 0.33F, size * 0.67F);
            }

            return bitmap;
        }

        /// <summary>
        /// Draws a warning icon: the same layout as the info icon turned upside down, with the
        /// stroke from 26% to 57% of the height and the dot ring at 70%. The caller owns the
        /// returned bitmap.
        /// </summary>
        private static Bitmap CreateWarningIcon(int size)
        {
            Bitmap bitmap = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(245, 158, 11)))
            using (Pen pen = new Pen(Color.White, size * 0.085F))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillEllipse(brush, 1, 1, size - 2, size - 2);
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                graphics.DrawLine(pen, size * 0.50F, size * 0.26F, size * 0.50F, size * 0.57F);
                graphics.DrawEllipse(pen, size * 0.47F, size * 0.70F, size * 0.06F,
                    size * 0.06F);
            }

            return bitmap;
        }
    }
}
