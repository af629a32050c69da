/*
 * Shows a fixed-size progress dialog for applying database update scripts. The constructor first
 * runs the designer setup, which creates the progress bar and the status labels, and then rebuilds
 * the form: it removes every control and puts only the progress bar and status label back, inside
 * a styled card under a title bar. Callers set pbarMaster's Value and Maximum and lblProgress's
 * Text directly, then call RefreshProgressDisplay to update the percentage text. The Load handler
 * replaces the window title.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils;

namespace SelreVik
{
    public class dwa00010UpdateProgress : Form
    {
        /// <summary>
        /// Created in BuildModernLayout rather than by the designer, and only updated through
        /// RefreshProgressDisplay.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl FPercentageLabel;
        private Label label1;
        /// <summary>
        /// Public so the caller can drive Value and Maximum; the percentage label does not follow
        /// these until RefreshProgressDisplay is called.
        /// </summary>
        public ProgressBar pbarMaster;
        public Label lblProgress;
        private IContainer components = null;

        public dwa00010UpdateProgress()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it reuses pbarMaster and lblProgress; in
            // the reverse order both would still be null.
            BuildModernLayout();
        }

        //=====code start [modern update progress layout] =====
        private void BuildModernLayout()
        {
            SuspendLayout();
            // Clears the designer's controls, so label1 is not shown any more; only lblProgress
            // and pbarMaster are added back below.
            Controls.Clear();

            ClientSize = new Size(620, 250);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            BackColor = Color.FromArgb(244, 247, 251);

            PanelControl titleBar = new PanelControl { Dock = DockStyle.Top, Height = 82, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
            titleBar.Appearance.BackColor = Color.White;
            titleBar.Appearance.Options.UseBackColor = true;
            titleBar.Controls.Add(CreateLabel("Updating database", 26, 16, 16F, FontStyle.Bold, Color.FromArgb(26, 39, 64)));
            titleBar.Controls.Add(CreateLabel("Applying the required database update scripts", 28, 49, 9.5F, FontStyle.Regular, Color.FromArgb(100, 116, 139)));

            PanelControl body = new PanelControl { Dock = DockStyle.Fill, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
            body.Appearance.BackColor = Color.FromArgb(244, 247, 251);
            body.Appearance.Options.UseBackColor = true;
            body.Padding = new Padding(24, 20, 24, 22);

            PanelControl card = new PanelControl { Dock = DockStyle.Fill, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple };
            card.Appearance.BackColor = Color.White;
            card.Appearance.Options.UseBackColor = true;

            // The designer turned AutoSize on, and it must be off for the fixed bounds to hold
            // when the text changes.
            lblProgress.AutoSize = false;
            lblProgress.Font = new Font("Segoe UI", 9.5F);
            lblProgress.ForeColor = Color.FromArgb(71, 85, 105);
            lblProgress.SetBounds(22, 18, 485, 38);
            lblProgress.TextAlign = ContentAlignment.MiddleLeft;
            lblProgress.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

            FPercentageLabel = CreateLabel("0%", 510, 18, 10F, FontStyle.Bold, Color.FromArgb(37, 99, 235));
            FPercentageLabel.AutoSizeMode = LabelAutoSizeMode.Horizontal;
            FPercentageLabel.Size = new Size(42, 38);
            FPercentageLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            FPercentageLabel.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            FPercentageLabel.Anchor = AnchorStyles.Right | AnchorStyles.Top;

            pbarMaster.SetBounds(22, 65, 530, 18);
            pbarMaster.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            pbarMaster.Style = ProgressBarStyle.Continuous;

            DevExpress.XtraEditors.LabelControl hintLabel = CreateLabel("Do not close the application while database changes are being applied.", 22, 94, 8.5F, FontStyle.Regular, Color.FromArgb(100, 116, 139));

            card.Controls.Add(lblProgress);
            card.Controls.Add(FPercentageLabel);
            card.Controls.Add(pbarMaster);
            card.Controls.Add(hintLabel);
            body.Controls.Add(card);

            // The fill panel is added before the title bar because WinForms docks the last-added
            // control first, so the title bar takes the top 82 pixels and the body fills the rest;
            // in the other order the body would lie under the title bar.
            Controls.Add(body);
            Controls.Add(titleBar);

            AppThemeManager.ApplyTo(this);

            ResumeLayout(true);
        }

        /// <summary>
        /// The UseFont and UseForeColor flags make the label use the font and colour set here.
        /// </summary>
        private static DevExpress.XtraEditors.LabelControl CreateLabel(string text, int x, int y, float size, FontStyle style, Color color)
        {
            DevExpress.XtraEditors.LabelControl label = new DevExpress.XtraEditors.LabelControl();
            label.Text = text;
            label.Location = new Point(x, y);
            label.Appearance.Font = new Font("Segoe UI", size, style);
            label.Appearance.ForeColor = color;
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            return label;
        }

        public void RefreshProgressDisplay()
        {
            // A Maximum of zero or less gives 0 instead of a division by zero. With Value 37 and
            // Maximum 120, 3700 / 120 is about 30.83, which shows as 31%. Math.Round rounds halves
            // to even, so Value 1 and Maximum 8 give 12.5 and show as 12%.
            int percentageCompleted = pbarMaster.Maximum <= 0 ? 0 : (int)Math.Round((pbarMaster.Value * 100.0) / pbarMaster.Maximum);
            FPercentageLabel.Text = percentageCompleted + "%";
        }
        //=====code end =====

        private void dwa00010UpdateProgress_Load(object sender, EventArgs e)
        {
            // Load runs after the constructor, so this replaces the designer's "Updating Progress"
            // title.
            this.Text = string.Format("SmartAcc {0} v{1} Build {2}", "GalsaRo Web API", "2026.2", "0001");
        }
        protected override void Dispose(bool disposing)
        {
            // Nothing shown assigns components, so it stays null and only the base dispose runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.pbarMaster = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pbarMaster
            // 
            this.pbarMaster.Location = new System.Drawing.Point(21, 51);
            this.pbarMaster.Name = "pbarMaster";
            this.pbarMaster.Size = new System.Drawing.Size(420, 23);
            this.pbarMaster.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Status:";
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.Location = new System.Drawing.Point(79, 32);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(10, 13);
            this.lblProgress.TabIndex = 2;
            this.lblProgress.Text = "-";
            // 
            // dwa00010UpdateProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(479, 118);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pbarMaster);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dwa00010UpdateProgress";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Updating Progress";
            this.Load += new System.EventHandler(this.dwa00010UpdateProgress_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
