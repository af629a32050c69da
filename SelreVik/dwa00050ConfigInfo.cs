/*
 * Builds a configuration status screen that shows connection settings from the application config
 * and keeps checking whether the API service answers. The constructor runs the designer setup and
 * then BuildModernLayout, which clears the designer's placement and puts the same controls into a
 * header plus a card of table layouts. When the form is first shown, DoInitData fills the fields
 * from the config, and BeginHealthMonitoring probes the local and public addresses on thread-pool
 * tasks every 10 seconds. Results go into two shared fields that feed the header labels and the
 * help dialog. Toggling the checkbox writes a setting back to the executable's config file.
 */
using DevExpress.XtraEditors;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using ServiceStack;

namespace SelreVik
{
    /// <summary>
    /// Fields marked F hold state built in code after InitializeComponent. The other control fields
    /// come from the designer and are later re-parented into the new layout.
    /// </summary>
    public class dwa00050ConfigInfo : SelreVik.basedClass.smartScreenBase
    {
        /// <summary>
        /// The same appSettings key is read in DoInitData and written by the checkbox handler, so
        /// both agree on which entry holds the "all"/"api" scope.
        /// </summary>
        const string APPSETTINGKEY_ENVELOPE_REAL_HTTP_STATUS_SCOPE = "EnvelopeRealHttpStatusScope";
        /// <summary>
        /// The timer is created lazily by BeginHealthMonitoring and disposed in OnFormClosed; it is
        /// not added to components.
        /// </summary>
        private Timer FHealthTimer;
        private LabelControl FOverallStatus;
        private LabelControl FLocalStatus;
        private LabelControl FPublicStatus;
        /// <summary>
        /// Latest probe results. They are null until the first check completes, and
        /// UpdateHealthDisplay, SetEndpointLabel and AppendDiagnostic treat null as "still
        /// checking".
        /// </summary>
        private HealthCheckResult FLocalResult;
        private HealthCheckResult FPublicResult;
        private TableLayoutPanel FHeaderLayout;
        private TableLayoutPanel FHeadingLayout;
        private TableLayoutPanel FStatusLayout;
        /// <summary>
        /// Starts false, matching the wide header built in BuildModernLayout, so UpdateHeaderLayout
        /// only rearranges cells when the width actually crosses the 820-pixel threshold.
        /// </summary>
        private bool FCompactHeader;
        private TextEdit txtCustomerName;
        private TextEdit txtHostAddressInit;
        private TextEdit txtHostAddress;
        private TextEdit txtDatabaseName;
        private TextEdit txtConfigFileLocation;
        private LabelControl labelControl1;
        private LabelControl labelControl2;
        private LabelControl labelControl3;
        private LabelControl labelControl4;
        private LabelControl labelControl5;
        private LabelControl labelControl6;
        private LabelControl txtEnableRequestLogging;
        private LabelControl labelControl7;
        private CheckBox chkRealHttpStatusAllApis;
        /// <summary>
        /// Set while DoInitData assigns the checkbox so that the resulting CheckedChanged event
        /// does not save the config or show a message box.
        /// </summary>
        private bool FIsLoadingConfig = false;
        /// <summary>
        /// Guards against overlapping checks: a timer tick that arrives while probes are still
        /// awaiting returns immediately instead of starting a second pair.
        /// </summary>
        private bool FHealthCheckRunning = false;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Panel that paints itself as a rounded card with a thin border; used as the white
        /// container for the details table.
        /// </summary>
        private sealed class OverviewCard : Panel
        {
            public OverviewCard()
            {
                // Double buffering avoids flicker and ResizeRedraw repaints the whole card on
                // resize, so the rounded corners are redrawn at the new edges instead of leaving
                // old ones behind.
                DoubleBuffered = true;
                ResizeRedraw = true;
            }

            protected override void OnPaintBackground(PaintEventArgs e)
            {
                // Clearing with the parent's colour makes the pixels outside the rounded corners
                // match the surrounding page; with no parent the theme's window colour is used.
                e.Graphics.Clear(Parent == null ? AppThemeManager.WindowColor : Parent.BackColor);
                // One pixel is taken off each dimension so the right and bottom border strokes
                // fall inside the client area and are not clipped.
                Rectangle bounds = new Rectangle(
                    0,
                    0,
                    Width - 1,
                    Height - 1);

                // Each corner arc needs a 16-pixel square, so smaller cards are left cleared with
                // no card shape drawn.
                if (bounds.Width < 16 || bounds.Height < 16)
                    return;

                using (GraphicsPath path = new GraphicsPath())
                {
                    // Four 90-degree arcs with start angles 180, 270, 0 and 90 run clockwise from
                    // top-left to bottom-left; GraphicsPath joins consecutive arcs with straight
                    // lines, giving a rectangle whose corners have an 8-pixel radius.
                    path.AddArc(
                        bounds.Left,
                        bounds.Top,
                        16,
                        16,
                        180,
                        90);
                    path.AddArc(
                        bounds.Right - 16,
                        bounds.Top,
                        16,
                        16,
                        270,
                        90);
                    path.AddArc(
                        bounds.Right - 16,
                        bounds.Bottom - 16,
                        16,
                        16,
                        0,
                        90);
                    path.AddArc(
                        bounds.Left,
                        bounds.Bottom - 16,
                        16,
                        16,
                        90,
                        90);
                    path.CloseFigure();

                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    // The fill uses the card's own BackColor (white here), while the clear above
                    // used the parent's, which is what makes the corners visible.
                    using (Brush brush = new SolidBrush(BackColor))
                        e.Graphics.FillPath(brush, path);
                    // In dark mode the theme border colour is used; otherwise a fixed light grey
                    // outline is drawn.
                    using (Pen pen = new Pen(
                        AppThemeManager.IsDarkMode ?
                            AppThemeManager.BorderColor :
                            Color.FromArgb(226, 232, 240)))
                    {
                        e.Graphics.DrawPath(pen, path);
                    }
                }
            }
        }

        /// <summary>
        /// Immutable probe outcome: setters are private, so instances come only from the three
        /// factory methods below. Reachable means the server answered at all, while Healthy
        /// additionally requires a non-5xx status.
        /// </summary>
        private sealed class HealthCheckResult
        {
            public string Name { get; private set; }
            public string Endpoint { get; private set; }
            public bool Reachable { get; private set; }
            public bool Healthy { get; private set; }
            public string ShortStatus { get; private set; }
            public string Reason { get; private set; }
            public string Guidance { get; private set; }

            /// <summary>
            /// Used for any HTTP response, including error statuses taken from a WebException, so
            /// Reachable is always true here.
            /// </summary>
            public static HealthCheckResult FromHttp(
                string name,
                string endpoint,
                int statusCode)
            {
                // Anything below 500 counts as online because the server answered. For example,
                // 404 gives "Online (HTTP 404)" and healthy, while 503 gives "API error (HTTP
                // 503)" and unhealthy.
                bool healthy = statusCode < 500;

                return new HealthCheckResult
                {
                    Name = name,
                    Endpoint = endpoint,
                    Reachable = true,
                    Healthy = healthy,
                    ShortStatus = healthy ?
                        "Online (HTTP " + statusCode.ToString() + ")" :
                        "API error (HTTP " + statusCode.ToString() + ")",
                    Reason = healthy ?
                        "The address responded successfully." :
                        "The server responded, but returned an internal server error.",
                    Guidance = healthy ?
                        "No action is required." :
                        "Review the request/error logs and confirm that the database and other dependencies are available."
                };
            }

            /// <summary>
            /// Used when no HTTP response was obtained, such as a missing address, DNS, timeout,
            /// TLS or connection error; both flags are false.
            /// </summary>
            public static HealthCheckResult Failure(
                string name,
                string endpoint,
                string reason,
                string guidance)
            {
                return new HealthCheckResult
                {
                    Name = name,
                    Endpoint = endpoint,
                    Reachable = false,
                    Healthy = false,
                    ShortStatus = "Unavailable",
                    Reason = reason,
                    Guidance = guidance
                };
            }

            /// <summary>
            /// Produces the public result without a second request when the public address points
            /// at the same loopback port as the local listener. It copies Reachable and Healthy
            /// from the local result and reuses its guidance when unhealthy.
            /// </summary>
            public static HealthCheckResult SameAsLocal(
                string endpoint,
                HealthCheckResult local)
            {
                // A null local result is reported as an unavailable public check rather than
                // copied.
                if (local == null)
                {
                    return Failure(
                        "Public access",
                        endpoint,
                        "The local check has not completed.",
                        "Wait for the next health check.");
                }

                return new HealthCheckResult
                {
                    Name = "Public access",
                    Endpoint = endpoint,
                    Reachable = local.Reachable,
                    Healthy = local.Healthy,
                    ShortStatus = local.Healthy ?
                        "Same as local (online)" :
                        "Same as local (unavailable)",
                    Reason = "The configured public address is a loopback address using the same local port.",
                    Guidance = local.Healthy ?
                        "No action is required." :
                        local.Guidance
                };
            }
        }

        /// <summary>
        /// InitializeComponent must run first because BuildModernLayout styles and re-parents the
        /// controls it creates.
        /// </summary>
        public dwa00050ConfigInfo()
        {
            // This call is required by the designer.
            InitializeComponent();

            // Add any initialization after the InitializeComponent() call.
            BuildModernLayout();
        }

        /// <summary>
        /// Restyles the designer controls, clears the form, and rebuilds the page as a docked
        /// header above a scrolling content panel that holds the details card. It ends by applying
        /// the theme and choosing wide or compact header mode for the current width.
        /// </summary>
        private void BuildModernLayout()
        {
            SuspendLayout();
            BackColor = Color.FromArgb(244, 247, 251);
            AutoScroll = false;

            // Field labels and texts set here replace the designer's captions, since these same
            // control instances are re-added below.
            ConfigureReadOnlyField(txtCustomerName);
            ConfigureReadOnlyField(txtHostAddressInit);
            ConfigureReadOnlyField(txtHostAddress);
            ConfigureReadOnlyField(txtDatabaseName);
            ConfigureReadOnlyField(txtConfigFileLocation);

            ConfigureFieldLabel(labelControl1, "Customer");
            ConfigureFieldLabel(labelControl2, "Listening address");
            ConfigureFieldLabel(labelControl3, "Local access URL");
            ConfigureFieldLabel(labelControl4, "Database");
            ConfigureFieldLabel(labelControl5, "Configuration file");
            ConfigureFieldLabel(labelControl6, "Request logging");
            ConfigureFieldLabel(labelControl7, "HTTP error responses");
            ConfigureFieldLabel(txtEnableRequestLogging, "Checking configuration...");
            // This label shows a status value rather than a caption, so its right margin is
            // removed to align with the value column.
            txtEnableRequestLogging.Margin = Padding.Empty;
            ConfigureCheckBox(chkRealHttpStatusAllApis,
                "Use real HTTP status codes for all APIs");

            // Removes the designer-placed controls from the form; they are added again inside the
            // table layouts, where docking replaces their designer locations and sizes.
            Controls.Clear();

            // In wide mode the header is 104 pixels: 76 pixels after the 18 and 10 vertical
            // padding, which exactly fits the status rows of 32 + 22 + 22. The second row starts
            // at 0 and only opens up in compact mode.
            FHeaderLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 104,
                Padding = new Padding(24, 18, 24, 10),
                BackColor = BackColor,
                ColumnCount = 2,
                RowCount = 2
            };
            FHeaderLayout.ColumnStyles.Add(new ColumnStyle(
                SizeType.Percent,
                100F));
            FHeaderLayout.ColumnStyles.Add(new ColumnStyle(
                SizeType.Absolute,
                340F));
            FHeaderLayout.RowStyles.Add(new RowStyle(
                SizeType.Percent,
                100F));
            FHeaderLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                0F));

            // The heading takes a 38-pixel row and the subtitle the rest of the cell.
            FHeadingLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Margin = Padding.Empty,
                ColumnCount = 1,
                RowCount = 2
            };
            FHeadingLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                38F));
            FHeadingLayout.RowStyles.Add(new RowStyle(
                SizeType.Percent,
                100F));

            LabelControl pageHeading = CreateLabel(
                "API service overview",
                Point.Empty,
                new Font("Segoe UI Semibold", 18F, FontStyle.Bold),
                Color.FromArgb(26, 39, 64));
            pageHeading.Dock = DockStyle.Fill;

            LabelControl pageSubtitle = CreateLabel(
                "Monitor service health and review your connection settings.",
                Point.Empty,
                new Font("Segoe UI", 9.5F),
                Color.FromArgb(101, 116, 139));
            pageSubtitle.Dock = DockStyle.Fill;
            pageSubtitle.Appearance.TextOptions.WordWrap =
                DevExpress.Utils.WordWrap.NoWrap;
            FHeadingLayout.Controls.Add(pageHeading, 0, 0);
            FHeadingLayout.Controls.Add(pageSubtitle, 0, 1);

            // Initial placeholder texts remain until the first check calls UpdateHealthDisplay.
            FOverallStatus = CreateStatusLabel("●  Checking service", true);
            FLocalStatus = CreateStatusLabel("Local API: checking...", false);
            FPublicStatus = CreateStatusLabel("Public access: checking...", false);

            // Opens a dialog with the reason and suggested action for each check.
            SimpleButton healthHelp = new SimpleButton
            {
                Text = "?",
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Size = new Size(28, 28),
                Margin = Padding.Empty,
                ToolTip = "Why is the service status green, amber, or red?"
            };
            healthHelp.Click += healthHelp_Click;

            // The left padding separates the status block from the heading in wide mode;
            // UpdateHeaderLayout sets it to 0 when the block moves under the heading.
            FStatusLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Margin = Padding.Empty,
                Padding = new Padding(16, 0, 0, 0),
                ColumnCount = 2,
                RowCount = 3
            };
            FStatusLayout.ColumnStyles.Add(new ColumnStyle(
                SizeType.Percent,
                100F));
            FStatusLayout.ColumnStyles.Add(new ColumnStyle(
                SizeType.Absolute,
                32F));
            FStatusLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                32F));
            FStatusLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                22F));
            FStatusLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                22F));
            FStatusLayout.Controls.Add(FOverallStatus,
                0,
                0);
            FStatusLayout.Controls.Add(healthHelp,
                1,
                0);
            FStatusLayout.Controls.Add(FLocalStatus,
                0,
                1);
            FStatusLayout.SetColumnSpan(FLocalStatus, 2);
            FStatusLayout.Controls.Add(FPublicStatus,
                0,
                2);
            FStatusLayout.SetColumnSpan(FPublicStatus, 2);

            FHeaderLayout.Controls.Add(FHeadingLayout, 0, 0);
            FHeaderLayout.Controls.Add(FStatusLayout, 1, 0);
            // Re-evaluates wide versus compact layout whenever the header width changes.
            FHeaderLayout.SizeChanged += delegate
            {
                UpdateHeaderLayout();
            };

            Panel contentArea = new Panel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                BackColor = BackColor,
                Padding = new Padding(24, 8, 24, 24)
            };

            // Height 390 minus 36 pixels of vertical padding leaves 354 for the table. The fixed
            // rows below add up to 322 (26 + 5×36 + 20 + 30 + 32 + 34), so the final percent row
            // holding the restart hint gets 32 pixels.
            OverviewCard detailsCard = new OverviewCard
            {
                Dock = DockStyle.Top,
                Height = 390,
                MinimumSize = new Size(620, 390),
                BackColor = Color.White,
                Padding = new Padding(22, 18, 22, 18)
            };

            // Column 0 holds 168-pixel captions and column 1 the values. Eleven rows: heading,
            // five connection fields, divider, heading, request logging, checkbox and hint.
            TableLayoutPanel detailLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                ColumnCount = 2,
                RowCount = 11
            };
            detailLayout.ColumnStyles.Add(new ColumnStyle(
                SizeType.Absolute,
                168F));
            detailLayout.ColumnStyles.Add(new ColumnStyle(
                SizeType.Percent,
                100F));
            detailLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                26F));
            // One 36-pixel row for each of the five connection detail rows added at rows 1 to 5.
            for (int i = 0; i < 5; i++)
                detailLayout.RowStyles.Add(new RowStyle(
                    SizeType.Absolute,
                    36F));
            detailLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                20F));
            detailLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                30F));
            detailLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                32F));
            detailLayout.RowStyles.Add(new RowStyle(
                SizeType.Absolute,
                34F));
            detailLayout.RowStyles.Add(new RowStyle(
                SizeType.Percent,
                100F));

            AddSectionHeading(
                detailLayout,
                0,
                "Connection details");

            AddDetailRow(detailLayout, 1, labelControl1, txtCustomerName);
            AddDetailRow(detailLayout, 2, labelControl2, txtHostAddressInit);
            AddDetailRow(detailLayout, 3, labelControl3, txtHostAddress);
            AddDetailRow(detailLayout, 4, labelControl4, txtDatabaseName);
            AddDetailRow(detailLayout, 5, labelControl5, txtConfigFileLocation);

            // Row 6 is a one-pixel line spanning both columns that separates connection details
            // from runtime settings.
            Panel divider = new Panel
            {
                Dock = DockStyle.Top,
                Height = 1,
                Margin = new Padding(0, 9, 0, 0),
                BackColor = Color.FromArgb(226, 232, 240)
            };
            detailLayout.Controls.Add(divider, 0, 6);
            detailLayout.SetColumnSpan(divider, 2);

            AddSectionHeading(detailLayout, 7, "Runtime settings");
            AddDetailRow(detailLayout, 8, labelControl6, txtEnableRequestLogging);
            AddDetailRow(detailLayout, 9, labelControl7, chkRealHttpStatusAllApis);

            LabelControl hint = CreateLabel(
                "Restart the service to apply changes to HTTP error responses.",
                Point.Empty,
                new Font("Segoe UI", 9F),
                Color.FromArgb(101, 116, 139));
            hint.Dock = DockStyle.Fill;
            hint.Appearance.TextOptions.WordWrap =
                DevExpress.Utils.WordWrap.NoWrap;
            // The hint sits in the value column, under the checkbox it refers to.
            detailLayout.Controls.Add(hint, 1, 10);

            detailsCard.Controls.Add(detailLayout);
            contentArea.Controls.Add(detailsCard);

            // Add the filling page area first, then the top header last.
            Controls.Add(contentArea);
            // WinForms lays out docked controls from the end of the Controls collection, so the
            // header, added last, claims its top strip before the Fill panel takes the remaining
            // space. In the reverse order the content would cover the header's area.
            Controls.Add(FHeaderLayout);
            AppThemeManager.ApplyTo(this);
            // Runs once directly because no SizeChanged may occur before the first layout, so a
            // narrow initial width still selects compact mode.
            UpdateHeaderLayout();
            ResumeLayout(true);
        }

        /// <summary>
        /// Switches the header between two arrangements at an 820-pixel client width. Wide mode
        /// places the status block in a 340-pixel right column. Compact mode collapses that column,
        /// grows the header to 176 pixels and moves the status block into an 80-pixel second row
        /// under the heading, with both spanning two columns.
        /// </summary>
        private void UpdateHeaderLayout()
        {
            bool compact = FHeaderLayout.ClientSize.Width < 820;
            // Returns early when the mode is unchanged, so ordinary resizes do not trigger a
            // relayout.
            if (compact == FCompactHeader)
                return;

            // The flag is stored before Height changes, so the SizeChanged raised by the height
            // change re-enters this method, sees the same mode and returns.
            FCompactHeader = compact;
            FHeaderLayout.SuspendLayout();
            // Compact height 176 minus 28 pixels of padding leaves 148 pixels. The 80-pixel status
            // row holds 76 pixels of status rows, and 68 remain for the 38-pixel heading row and
            // the subtitle.
            FHeaderLayout.Height = compact ? 176 : 104;
            FHeaderLayout.ColumnStyles[1].Width = compact ? 0F : 340F;
            FHeaderLayout.RowStyles[1].Height = compact ? 80F : 0F;
            FHeaderLayout.SetCellPosition(
                FStatusLayout,
                compact ?
                    new TableLayoutPanelCellPosition(0, 1) :
                    new TableLayoutPanelCellPosition(1, 0));
            FHeaderLayout.SetColumnSpan(FHeadingLayout, compact ? 2 : 1);
            FHeaderLayout.SetColumnSpan(FStatusLayout, compact ? 2 : 1);
            FStatusLayout.Padding = new Padding(compact ? 0 : 16, 0, 0, 0);
            FHeaderLayout.ResumeLayout(true);
        }

        /// <summary>
        /// Adds a bold heading label across both columns of the given row.
        /// </summary>
        private static void AddSectionHeading(
            TableLayoutPanel layout,
            int row,
            string text)
        {
            LabelControl heading = CreateLabel(
                text,
                Point.Empty,
                new Font("Segoe UI Semibold", 10.5F, FontStyle.Bold),
                Color.FromArgb(26, 39, 64));
            heading.Dock = DockStyle.Fill;
            layout.Controls.Add(heading, 0, row);
            layout.SetColumnSpan(heading, 2);
        }

        /// <summary>
        /// The prominent variant is the overall status pill: fixed at 204×28 with a light
        /// background and not docked, so it keeps its size inside the 32-pixel row. The other
        /// variants fill their cells.
        /// </summary>
        private static LabelControl CreateStatusLabel(
            string text,
            bool prominent)
        {
            LabelControl label = CreateLabel(
                text,
                Point.Empty,
                new Font(
                    prominent ? "Segoe UI Semibold" : "Segoe UI",
                    9F,
                    prominent ? FontStyle.Bold : FontStyle.Regular),
                Color.FromArgb(101, 116, 139));
            label.Dock = prominent ? DockStyle.None : DockStyle.Fill;
            if (prominent)
            {
                label.Size = new Size(204, 28);
                label.Padding = new Padding(10, 0, 10, 0);
                label.Appearance.BackColor =
                    Color.FromArgb(241, 245, 249);
                label.Appearance.Options.UseBackColor = true;
            }
            return label;
        }

        /// <summary>
        /// Disabling auto-size with AutoEllipsis on means long text is cut off with an ellipsis
        /// inside the label's cell instead of growing the label.
        /// </summary>
        private static LabelControl CreateLabel(
            string text,
            Point location,
            Font font,
            Color color)
        {
            LabelControl label = new LabelControl
            {
                Text = text,
                Location = location,
                AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None,
                AutoEllipsis = true,
                Margin = Padding.Empty
            };
            label.Appearance.Font = font;
            label.Appearance.ForeColor = color;
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            label.Appearance.TextOptions.VAlignment =
                DevExpress.Utils.VertAlignment.Center;
            return label;
        }

        /// <summary>
        /// AutoHeight is turned off so that Dock Fill can size the editor to its row.
        /// UseReadOnlyAppearance is off so these read-only editors keep the white background and
        /// dark text set here.
        /// </summary>
        private static void ConfigureReadOnlyField(TextEdit field)
        {
            field.Dock = DockStyle.Fill;
            field.Margin = new Padding(0, 2, 0, 2);
            field.Properties.AutoHeight = false;
            field.Properties.ReadOnly = true;
            field.Properties.UseReadOnlyAppearance = false;
            field.Properties.BorderStyle =
                DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            field.Properties.Appearance.BackColor = Color.White;
            field.Properties.Appearance.ForeColor =
                Color.FromArgb(30, 41, 59);
            field.Properties.Appearance.Font =
                new Font("Segoe UI", 10F);
            field.Properties.Appearance.Options.UseBackColor = true;
            field.Properties.Appearance.Options.UseForeColor = true;
            field.Properties.Appearance.Options.UseFont = true;
        }

        /// <summary>
        /// Applies the caption style and replaces the label's text; the right margin leaves a
        /// 16-pixel gap before the value column.
        /// </summary>
        private static void ConfigureFieldLabel(
            LabelControl label,
            string text)
        {
            label.Text = text;
            label.Dock = DockStyle.Fill;
            label.AutoSizeMode =
                DevExpress.XtraEditors.LabelAutoSizeMode.None;
            label.AutoEllipsis = true;
            label.Margin = new Padding(0, 0, 16, 0);
            label.Appearance.Font = new Font("Segoe UI", 9.5F);
            label.Appearance.ForeColor = Color.FromArgb(101, 116, 139);
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            label.Appearance.TextOptions.VAlignment =
                DevExpress.Utils.VertAlignment.Center;
        }

        /// <summary>
        /// AutoSize is turned off so the checkbox fills its docked cell instead of keeping the
        /// designer's auto-sized bounds.
        /// </summary>
        private static void ConfigureCheckBox(CheckBox checkBox, string text)
        {
            checkBox.Text = text;
            checkBox.Dock = DockStyle.Fill;
            checkBox.Margin = Padding.Empty;
            checkBox.AutoSize = false;
            checkBox.Font = new Font("Segoe UI", 10F);
            checkBox.ForeColor = Color.FromArgb(30, 41, 59);
            checkBox.BackColor = Color.White;
            checkBox.FlatStyle = FlatStyle.Standard;
        }

        /// <summary>
        /// Puts a caption in column 0 and its value control in column 1 of the given row.
        /// </summary>
        private static void AddDetailRow(
            TableLayoutPanel layout,
            int row,
            Control label,
            Control value)
        {
            layout.Controls.Add(label, 0, row);
            layout.Controls.Add(value, 1, row);
        }

        /// <summary>
        /// While the form is an MDI child, a close requested by the user is cancelled, so the form
        /// stays open and monitoring continues. Other close reasons, or a form without an MDI
        /// parent, go through to the base class.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing &&
                MdiParent != null)
            {
                e.Cancel = true;
                return;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Stops further timer ticks once the form is closed; a probe already running still
        /// completes, and RefreshHealthStatusAsync checks IsDisposed before touching the labels.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (FHealthTimer != null)
                FHealthTimer.Dispose();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Reads appSettings, the config file path and the connection string into the display
        /// fields and sets the checkbox. Missing settings become empty strings, except
        /// EnableRequestLogging, which defaults to "N".
        /// </summary>
        private void DoInitData()
        {
            string MySelfHostIPAddress_Init =
                ConfigurationManager.AppSettings["MySelfHostIPAddress_Init"] ??
                string.Empty;
            string MySelfHostIPAddress =
                ConfigurationManager.AppSettings["MySelfHostIPAddress"] ??
                string.Empty;
            string CustomerName = ConfigurationManager.AppSettings["CustomerName"] ?? string.Empty;
            // This is the path of the config file the AppDomain loaded, which is the file
            // ConfigurationManager reads from.
            string ConfigFile =
                AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            string EnableRequestLogging =
                ConfigurationManager.AppSettings["EnableRequestLogging"] ?? "N";

            txtCustomerName.Text = CustomerName;
            txtHostAddressInit.Text = MySelfHostIPAddress_Init;
            txtHostAddress.Text = MySelfHostIPAddress;
            txtConfigFileLocation.Text = ConfigFile;

            // Only "Y" in any case enables logging. For example, "y" shows Enabled, while "yes",
            // "N" or a missing key show Disabled.
            bool requestLoggingEnabled =
                EnableRequestLogging.Equals(
                    "Y",
                    StringComparison.OrdinalIgnoreCase);
            txtEnableRequestLogging.Text =
                requestLoggingEnabled ? "Enabled" : "Disabled";
            txtEnableRequestLogging.Appearance.ForeColor =
                requestLoggingEnabled ?
                    Color.FromArgb(22, 121, 72) :
                    Color.FromArgb(101, 116, 139);
            AppThemeManager.ApplyTo(txtEnableRequestLogging);

            // Real HTTP Status (All APIs) checkbox
            FIsLoadingConfig = true;
            string scopeRaw =
                ConfigurationManager.AppSettings[
                    APPSETTINGKEY_ENVELOPE_REAL_HTTP_STATUS_SCOPE];
            // A missing or empty scope is treated as "all", so the box starts checked. Any other
            // value, after trimming and ignoring case, leaves it unchecked. For example, " ALL "
            // checks it and "api" unchecks it.
            if (string.IsNullOrEmpty(scopeRaw))
                scopeRaw = "all";
            chkRealHttpStatusAllApis.Checked =
                scopeRaw.Trim().Equals(
                    "all",
                    StringComparison.OrdinalIgnoreCase);
            FIsLoadingConfig = false;

            // Get Database name from the connection string
            string connectionString =
                ConfigurationManager.ConnectionStrings[
                    "GalsaRo"
                ].ConnectionString;
            // SqlConnectionStringBuilder maps both the "Initial Catalog" and "Database" keywords
            // to InitialCatalog, which is empty when neither is present.
            SqlConnectionStringBuilder builder =
                new SqlConnectionStringBuilder(connectionString);
            string dbName = builder.InitialCatalog;
            txtDatabaseName.Text = dbName;
        }

        /// <summary>
        /// Shown occurs once, after the form is first displayed, so the config is read and
        /// monitoring starts only when the page is actually visible.
        /// </summary>
        private void dwa00050ConfigInfo_Shown(
            object sender,
            EventArgs e)
        {
            DoInitData();
            BeginHealthMonitoring();
        }

        /// <summary>
        /// Creates and starts the 10-second timer on the first call only, then runs an immediate
        /// check so the status does not wait for the first tick. The timer is a Windows Forms
        /// timer, so ticks and the awaits resume on the UI thread.
        /// </summary>
        private async void BeginHealthMonitoring()
        {
            if (FHealthTimer == null)
            {
                FHealthTimer = new Timer();
                FHealthTimer.Interval = 10000;
                FHealthTimer.Tick += async delegate
                {
                    await RefreshHealthStatusAsync();
                };
                FHealthTimer.Start();
            }
            await RefreshHealthStatusAsync();
        }

        /// <summary>
        /// Runs one health round. The local and public probes start together on thread-pool tasks,
        /// the results are awaited back on the UI thread, stored in the shared fields, and shown.
        /// Because the flag is only touched on the UI thread, no lock is needed.
        /// </summary>
        private async Task RefreshHealthStatusAsync()
        {
            if (FHealthCheckRunning || IsDisposed)
                return;

            FHealthCheckRunning = true;
            try
            {
                string localUrl = GetLocalHealthUrl();
                // The public probe uses the same MySelfHostIPAddress setting that DoInitData shows
                // as the local access URL.
                string publicUrl =
                    ConfigurationManager.AppSettings["MySelfHostIPAddress"];

                Task<HealthCheckResult> localCheck = Task.Run(
                    delegate
                    {
                        return ProbeEndpoint(
                            localUrl,
                            "Local API",
                            true);
                    });
                // When the public address is a loopback address on the local listener's port and
                // scheme, no second request is made and the public result is copied from the local
                // one.
                Task<HealthCheckResult> publicCheck =
                    IsSameLocalEndpoint(localUrl, publicUrl) ?
                        null :
                        Task.Run(
                            delegate
                            {
                                return ProbeEndpoint(
                                    publicUrl,
                                    "Public access",
                                    false);
                            });

                FLocalResult = await localCheck;
                FPublicResult = publicCheck == null ?
                    HealthCheckResult.SameAsLocal(
                        publicUrl,
                        FLocalResult) :
                    await publicCheck;

                // The form can be closed or its handle destroyed while the probes run, so the
                // labels are updated only if it is still usable.
                if (!IsDisposed && IsHandleCreated)
                    UpdateHealthDisplay();
            }
            finally
            {
                // Cleared in finally so that an exception during a round still allows later ticks
                // to run.
                FHealthCheckRunning = false;
            }
        }

        private static string GetLocalHealthUrl()
        {
            string listeningUrl =
                ConfigurationManager.AppSettings["MySelfHostIPAddress_Init"] ??
                string.Empty;

            listeningUrl = listeningUrl
                .Replace("://*:", "://127.0.0.1:")
                .Replace("://+:", "://127.0.0.1:");
            return listeningUrl;
        }

        /// <summary>
        /// Both addresses must parse as absolute URIs; an empty or unparsable public address
        /// returns false, so it is probed and reported on its own. Ports compare as resolved by
        /// Uri, so a URL with no port uses the scheme default, such as 80 for http.
        /// </summary>
        private static bool IsSameLocalEndpoint(
            string localUrl,
            string publicUrl)
        {
            Uri local;
            Uri configured;
            if (!Uri.TryCreate(localUrl, UriKind.Absolute, out local) ||
                !Uri.TryCreate(publicUrl, UriKind.Absolute, out configured))
            {
                return false;
            }

            return configured.IsLoopback &&
                local.Port == configured.Port &&
                string.Equals(
                    local.Scheme,
                    configured.Scheme,
                    StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sends one GET and turns the outcome into a result without throwing. Only the local probe
        /// passes true for the certificate flag.
        /// </summary>
        private static HealthCheckResult ProbeEndpoint(
            string endpoint,
            string name,
            bool trustAnyCertificate)
        {
            if (string.IsNullOrWhiteSpace(endpoint))
            {
                return HealthCheckResult.Failure(
                    name,
                    endpoint,
                    "Address is not configured.",
                    "Open Connection Setup and enter a valid URL, then restart the application.");
            }

            try
            {
                HttpWebRequest request =
                    WebRequest.CreateHttp(endpoint);
                request.Method = "GET";
                // The 3.5-second limits apply to getting the response and to reading it, so a
                // round normally finishes well inside the 10-second timer interval.
                request.Timeout = 3500;
                request.ReadWriteTimeout = 3500;
                request.AllowAutoRedirect = true;
                request.UserAgent = "SelreVik-HealthMonitor";

                if (trustAnyCertificate)
                {
                    request.ServerCertificateValidationCallback =
                        delegate
                        {
                            // Local HTTPS commonly uses a self-signed local certificate.
                            // The health monitor only verifies liveness, not trust identity.
                            return true;
                        };
                }

                using (HttpWebResponse response =
                    (HttpWebResponse)request.GetResponse())
                {
                    return HealthCheckResult.FromHttp(
                        name,
                        endpoint,
                        (int)response.StatusCode);
                }
            }
            catch (WebException ex)
            {
                // HttpWebRequest throws for error statuses such as 404 or 500, but the exception
                // still carries the response. Taking its status code here classifies the server as
                // reachable, and disposing it releases the connection.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    using (response)
                    {
                        return HealthCheckResult.FromHttp(
                            name,
                            endpoint,
                            (int)response.StatusCode);
                    }
                }

                // With no response available, the transport failure kind selects a specific reason
                // and guidance; unlisted kinds fall back to the exception message.
                switch (ex.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        return HealthCheckResult.Failure(
                            name,
                            endpoint,
                            "DNS name could not be resolved.",
                            "Check the DNS name, internet connection, and DNS record. Try nslookup from this computer.");
                    case WebExceptionStatus.Timeout:
                        return HealthCheckResult.Failure(
                            name,
                            endpoint,
                            "The connection timed out.",
                            "Confirm the server is running, then check firewall, router port forwarding, and network latency.");
                    case WebExceptionStatus.TrustFailure:
                    case WebExceptionStatus.SecureChannelFailure:
                        return HealthCheckResult.Failure(
                            name,
                            endpoint,
                            "The HTTPS certificate could not be trusted.",
                            "Check the certificate expiry date, hostname, certificate chain, and TLS configuration.");
                    case WebExceptionStatus.ConnectFailure:
                        return HealthCheckResult.Failure(
                            name,
                            endpoint,
                            "The server refused or could not accept the connection.",
                            "Check that the API is running on the configured port and that no firewall or another process is blocking it.");
                    default:
                        return HealthCheckResult.Failure(
                            name,
                            endpoint,
                            ex.Message,
                            "Verify the configured address, API process, port, firewall, and network connection.");
                }
            }
            catch (Exception ex)
            {
                return HealthCheckResult.Failure(
                    name,
                    endpoint,
                    ex.Message,
                    "Verify the configured address and review the application logs for more information.");
            }
        }

        /// <summary>
        /// Decides the overall colour. Red means the local result is missing or unreachable. Green
        /// means local and public are both healthy, which includes a public result copied from a
        /// healthy local one. Amber covers the rest, such as a local 5xx or a failing public
        /// address.
        /// </summary>
        private void UpdateHealthDisplay()
        {
            SetEndpointLabel(FLocalStatus, "Local API", FLocalResult);
            SetEndpointLabel(
                FPublicStatus,
                "Public access",
                FPublicResult);

            if (FLocalResult == null ||
                !FLocalResult.Reachable)
            {
                SetOverallStatus(
                    "●  Service unavailable",
                    Color.FromArgb(185, 28, 28),
                    Color.FromArgb(254, 226, 226));
            }
            else if (FLocalResult.Healthy &&
                FPublicResult != null &&
                FPublicResult.Healthy)
            {
                SetOverallStatus(
                    "●  Service healthy",
                    Color.FromArgb(22, 121, 72),
                    Color.FromArgb(226, 246, 235));
            }
            else
            {
                SetOverallStatus(
                    "●  Needs attention",
                    Color.FromArgb(180, 83, 9),
                    Color.FromArgb(254, 243, 199));
            }
        }

        private void SetOverallStatus(
            string text,
            Color foreground,
            Color background)
        {
            FOverallStatus.Text = text;
            FOverallStatus.Appearance.ForeColor = foreground;
            FOverallStatus.Appearance.BackColor = background;
            FOverallStatus.Appearance.Options.UseForeColor = true;
            FOverallStatus.Appearance.Options.UseBackColor = true;
            AppThemeManager.ApplyTo(FOverallStatus);
        }

        /// <summary>
        /// The label shows "name: status", or "checking..." while the result is null. The tooltip
        /// repeats the full text because long statuses are ellipsized. Healthy and pending results
        /// stay grey, and any completed unhealthy result turns red.
        /// </summary>
        private static void SetEndpointLabel(
            LabelControl label,
            string name,
            HealthCheckResult result)
        {
            bool healthy = result != null && result.Healthy;
            label.Text = string.Format(
                "{0}: {1}",
                name,
                result == null ? "checking..." : result.ShortStatus);
            label.ToolTip = label.Text;
            label.Appearance.ForeColor =
                healthy ? Color.FromArgb(101, 116, 139) :
                (result == null ?
                    Color.FromArgb(101, 116, 139) :
                    Color.FromArgb(185, 28, 28));
            label.Appearance.Options.UseForeColor = true;
            AppThemeManager.ApplyTo(label);
        }

        /// <summary>
        /// Builds a plain-text report from the stored results. The timestamp is the moment the
        /// dialog opens, not when the last probe finished.
        /// </summary>
        private void healthHelp_Click(object sender, EventArgs e)
        {
            StringBuilder details = new StringBuilder();
            details.AppendLine("SERVICE HEALTH DIAGNOSTICS");
            details.AppendLine("Last checked: " +
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            details.AppendLine();
            AppendDiagnostic(details, FLocalResult);
            details.AppendLine();
            AppendDiagnostic(details, FPublicResult);
            details.AppendLine();
            details.AppendLine(
                "Green means both addresses respond. Amber means the local API is running but another check needs attention. Red means the local API listener cannot be reached.");

            DevExpress.XtraEditors.XtraMessageBox.Show(
                this,
                details.ToString(),
                "Why is the service status showing this colour?",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Writes the name in upper case, followed by the address, reason and suggested action; a
        /// null result prints a single pending line.
        /// </summary>
        private static void AppendDiagnostic(
            StringBuilder text,
            HealthCheckResult result)
        {
            if (result == null)
            {
                text.AppendLine("Check is still running.");
                return;
            }

            text.AppendLine(result.Name.ToUpperInvariant() + ": " +
                result.ShortStatus);
            text.AppendLine("Address: " + result.Endpoint);
            text.AppendLine("Reason: " + result.Reason);
            text.AppendLine("Suggested action: " + result.Guidance);
        }

        /// <summary>
        /// Writes "all" when checked and "api" when cleared to the executable's config file, adding
        /// the key if it is absent. RefreshSection makes later ConfigurationManager reads in this
        /// process see the new value. The running service picks it up only after a restart, as the
        /// message says.
        /// </summary>
        private void chkRealHttpStatusAllApis_CheckedChanged(
            object sender,
            EventArgs e)
        {
            if (FIsLoadingConfig)
                return;

            string newValue = chkRealHttpStatusAllApis.Checked
                ? "all"
                : "api";

            Configuration cfg =
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (cfg.AppSettings.Settings[APPSETTINGKEY_ENVELOPE_REAL_HTTP_STATUS_SCOPE] == null)
                cfg.AppSettings.Settings.Add(
                    APPSETTINGKEY_ENVELOPE_REAL_HTTP_STATUS_SCOPE,
                    newValue);
            else
                cfg.AppSettings.Settings[
                    APPSETTINGKEY_ENVELOPE_REAL_HTTP_STATUS_SCOPE
                ].Value = newValue;
            cfg.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");

            MessageBox.Show(
                string.Format(
                    "Saved: {0} = \"{1}\".{2}The new setting takes effect after clicking Restart on the main window.",
                    APPSETTINGKEY_ENVELOPE_REAL_HTTP_STATUS_SCOPE,
                    newValue,
                    Environment.NewLine),
                "Real HTTP Status (All APIs)",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Disposes the designer container when one exists; the health timer is disposed separately
        /// in OnFormClosed.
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
        /// Creates the controls, wires the CheckedChanged and Shown handlers and sets the icon and
        /// caption. The locations, sizes and label texts set here are replaced when
        /// BuildModernLayout re-parents and restyles the same controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(dwa00050ConfigInfo));
            txtCustomerName = new TextEdit();
            txtHostAddressInit = new TextEdit();
            txtHostAddress = new TextEdit();
            txtDatabaseName = new TextEdit();
            txtConfigFileLocation = new TextEdit();
            labelControl1 = new LabelControl();
            labelControl2 = new LabelControl();
            labelControl3 = new LabelControl();
            labelControl4 = new LabelControl();
            labelControl5 = new LabelControl();
            labelControl6 = new LabelControl();
            txtEnableRequestLogging = new LabelControl();
            labelControl7 = new LabelControl();
            chkRealHttpStatusAllApis = new CheckBox();
            ((System.ComponentModel.ISupportInitialize)txtCustomerName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtHostAddressInit.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtHostAddress.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtDatabaseName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtConfigFileLocation.Properties).BeginInit();
            SuspendLayout();
            // 
            // txtCustomerName
            // 
            txtCustomerName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtCustomerName.Location = new Point(223, 44);
            txtCustomerName.Margin = new Padding(4);
            txtCustomerName.Name = "txtCustomerName";
            txtCustomerName.Properties.ReadOnly = true;
            txtCustomerName.Size = new Size(412, 26);
            txtCustomerName.TabIndex = 19;
            // 
            // txtHostAddressInit
            // 
            txtHostAddressInit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtHostAddressInit.Location = new Point(223, 82);
            txtHostAddressInit.Margin = new Padding(4);
            txtHostAddressInit.Name = "txtHostAddressInit";
            txtHostAddressInit.Properties.ReadOnly = true;
            txtHostAddressInit.Size = new Size(412, 26);
            txtHostAddressInit.TabIndex = 20;
            // 
            // txtHostAddress
            // 
            txtHostAddress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtHostAddress.Location = new Point(223, 120);
            txtHostAddress.Margin = new Padding(4);
            txtHostAddress.Name = "txtHostAddress";
            txtHostAddress.Properties.ReadOnly = true;
            txtHostAddress.Size = new Size(412, 26);
            txtHostAddress.TabIndex = 21;
            // 
            // txtDatabaseName
            // 
            txtDatabaseName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtDatabaseName.Location = new Point(223, 158);
            txtDatabaseName.Margin = new Padding(4);
            txtDatabaseName.Name = "txtDatabaseName";
            txtDatabaseName.Properties.ReadOnly = true;
            txtDatabaseName.Size = new Size(412, 26);
            txtDatabaseName.TabIndex = 22;
            // 
            // txtConfigFileLocation
            // 
            txtConfigFileLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtConfigFileLocation.Location = new Point(223, 196);
            txtConfigFileLocation.Margin = new Padding(4);
            txtConfigFileLocation.Name = "txtConfigFileLocation";
            txtConfigFileLocation.Properties.ReadOnly = true;
            txtConfigFileLocation.Size = new Size(412, 26);
            txtConfigFileLocation.TabIndex = 23;
            // 
            // labelControl1
            // 
            labelControl1.Location = new Point(62, 48);
            labelControl1.Margin = new Padding(4);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new Size(114, 19);
            labelControl1.TabIndex = 24;
            labelControl1.Text = "Customer Name";
            // 
            // labelControl2
            // 
            labelControl2.Location = new Point(62, 86);
            labelControl2.Margin = new Padding(4);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new Size(86, 19);
            labelControl2.TabIndex = 25;
            labelControl2.Text = "Listening on";
            // 
            // labelControl3
            // 
            labelControl3.Location = new Point(62, 124);
            labelControl3.Margin = new Padding(4);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new Size(74, 19);
            labelControl3.TabIndex = 26;
            labelControl3.Text = "Access Via";
            // 
            // labelControl4
            // 
            labelControl4.Location = new Point(62, 162);
            labelControl4.Margin = new Padding(4);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new Size(110, 19);
            labelControl4.TabIndex = 27;
            labelControl4.Text = "Database Name";
            // 
            // labelControl5
            // 
            labelControl5.Location = new Point(62, 200);
            labelControl5.Margin = new Padding(4);
            labelControl5.Name = "labelControl5";
            labelControl5.Size = new Size(75, 19);
            labelControl5.TabIndex = 28;
            labelControl5.Text = "Config File";
            // 
            // labelControl6
            // 
            labelControl6.Location = new Point(62, 236);
            labelControl6.Margin = new Padding(4);
            labelControl6.Name = "labelControl6";
            labelControl6.Size = new Size(139, 19);
            labelControl6.TabIndex = 29;
            labelControl6.Text = "Enable Request Log";
            // 
            // txtEnableRequestLogging
            // 
            txtEnableRequestLogging.Location = new Point(223, 236);
            txtEnableRequestLogging.Name = "txtEnableRequestLogging";
            txtEnableRequestLogging.Size = new Size(22, 21);
            txtEnableRequestLogging.TabIndex = 30;
            // 
            // labelControl7
            // 
            labelControl7.Location = new Point(62, 262);
            labelControl7.Margin = new Padding(4);
            labelControl7.Name = "labelControl7";
            labelControl7.Size = new Size(150, 19);
            labelControl7.TabIndex = 31;
            labelControl7.Text = "Real HTTP Status (All APIs)";
            // 
            // chkRealHttpStatusAllApis
            // 
            chkRealHttpStatusAllApis.AutoSize = true;
            chkRealHttpStatusAllApis.Location = new Point(223, 262);
            chkRealHttpStatusAllApis.Name = "chkRealHttpStatusAllApis";
            chkRealHttpStatusAllApis.Size = new Size(22, 21);
            chkRealHttpStatusAllApis.TabIndex = 32;
            chkRealHttpStatusAllApis.UseVisualStyleBackColor = true;
            chkRealHttpStatusAllApis.CheckedChanged += chkRealHttpStatusAllApis_CheckedChanged;
            // 
            // dwa00050ConfigInfo
            // 
            AutoScaleDimensions = new SizeF(9F, 19F);
            ClientSize = new Size(694, 286);
            Controls.Add(chkRealHttpStatusAllApis);
            Controls.Add(labelControl7);
            Controls.Add(txtEnableRequestLogging);
            Controls.Add(labelControl6);
            Controls.Add(labelControl5);
            Controls.Add(labelControl4);
            Controls.Add(labelControl3);
            Controls.Add(labelControl2);
            Controls.Add(labelControl1);
            Controls.Add(txtConfigFileLocation);
            Controls.Add(txtDatabaseName);
            Controls.Add(txtHostAddress);
            Controls.Add(txtHostAddressInit);
            Controls.Add(txtCustomerName);
            IconOptions.Icon = (Icon)resources.GetObject("dwa00050ConfigInfo.IconOptions.Icon");
            Margin = new Padding(6);
            Name = "dwa00050ConfigInfo";
            Text = "Connection Status";
            Shown += dwa00050ConfigInfo_Shown;
            ((System.ComponentModel.ISupportInitialize)txtCustomerName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtHostAddressInit.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtHostAddress.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtDatabaseName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtConfigFileLocation.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
