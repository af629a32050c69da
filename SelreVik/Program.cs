/*
 * Main sets up WinForms styling and the theme, registers the ServiceStack license, and claims a
 * named mutex so that only one copy runs per executable path and configured host address. A second
 * copy shows an info dialog and exits. The first copy starts the license agent guard, shows the
 * startup splash, then shows the main form modally, so Main stays inside ShowDialog for the life
 * of the app. StartupPreparation runs the splash on its own STA thread with its own message loop.
 * Show, SetStatus and Close reach it only through lock-guarded fields and BeginInvoke, so any
 * thread may call them in any order.
 */
using ServiceStack;
using SelreVik.lib.License;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Drawing2D = System.Drawing.Drawing2D;

namespace SelreVik
{
    internal class Program
    {

        [STAThread]
        static void Main(string[] args)
        {
            // Enable modern scaling/visual styles for WinForms dialogs
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The theme must be initialized before any form is built, because
            // StartupPreparationForm reads AppThemeManager.IsDarkMode only once, in its
            // constructor.
            AppThemeManager.Initialize();

            // Register License: https://docs.servicestack.net/releases/v6_6_0.html#limited-trials-available
            Licensing.RegisterLicense("YOUR_SERVICESTACK_LICENSE_KEY");

            bool created;
            // The mutex is created unowned and is acquired only by the WaitOne below. The using
            // declaration keeps the handle open until Main returns, which holds the name for the
            // whole run. Copies started from a different path or with different host settings get
            // a different name and do not block each other.
            using var singleInstanceMutex = new Mutex(false, BuildSingleInstanceName());

            try
            {
                // Waits up to five seconds, so a copy that is still shutting down can release the
                // mutex before this one gives up.
                created = singleInstanceMutex.WaitOne(TimeSpan.FromSeconds(5), false);
            }
            catch (AbandonedMutexException)
            {
                // WaitOne throws AbandonedMutexException when the previous owner ended without
                // releasing, but the caller still gains ownership, so that case counts as
                // acquired.
                created = true;
            }

            if (!created)
            {
                ModernDialog.ShowInfo(null, "GalsaRo Web API", "This GalsaRo Web API instance is already running", "Use the system tray icon beside the clock to open the application.");
                return;
            }


            // Runs only in the copy that owns the mutex, so a refused second copy never reaches
            // the guard.
            LicenseAgentGuard.Initialize();
            LicenseAgentGuard.Adopt();

            try
            {
                StartupPreparation.Show();
                dwa00000 AGalsaRoWebAPI = null;
                if (AGalsaRoWebAPI == null || AGalsaRoWebAPI.IsDisposed)
                    AGalsaRoWebAPI = new dwa00000();
                // ShowDialog runs a modal message loop on this STA thread and blocks Main until
                // the form closes; zero opacity keeps the window from being seen when it is shown.
                AGalsaRoWebAPI.Opacity = 0;
                AGalsaRoWebAPI.Visible = false;
                AGalsaRoWebAPI.ShowDialog();
            }
            catch (Exception ex)
            {
                // Closes the top-most splash before the error dialog so the splash cannot cover
                // it. The finally block calls Close again, and that call checks the shared state
                // first.
                StartupPreparation.Close();
                ModernDialog.ShowError((IWin32Window)null, "GalsaRo WebAPI", "Unable to start API service", ex.Message);
            }
            finally
            {
                // Runs on every exit path, whether the main form closed normally or startup threw.
                StartupPreparation.Close();
            }


        }

        /// <summary>
        /// Hashes the lowercased executable path, joined to the MySelfHostIPAddress setting by '|',
        /// with SHA-256. The first 8 hash bytes become 16 lowercase hex digits after the
        /// 'SelreVik_' prefix, giving a 25-character name. Lowercasing means paths that differ only
        /// in letter case share one name.
        /// </summary>
        private static string BuildSingleInstanceName()
        {
            string identity;

            try
            {
                // A missing setting becomes an empty string, so the identity is then just the path
                // plus a trailing '|'.
                string configuredHost = ConfigurationManager.AppSettings["MySelfHostIPAddress"] ?? string.Empty;
                identity = (Application.ExecutablePath + "|" + configuredHost).ToLowerInvariant();
            }
            catch
            {
                // If reading the path or the configuration throws, every such copy shares this one
                // fallback identity and therefore one mutex.
                identity = "default";
            }

            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(identity));
                var name = new StringBuilder("SelreVik_");

                // Only 8 of the 32 hash bytes are used, each formatted as two hex digits.
                for (int i = 0; i < 8; i++)
                    name.Append(hash[i].ToString("x2"));

                return name.ToString();
            }
        }
    }

    /// <summary>
    /// Static owner of the splash window. FSync guards FForm and FThread; the splash thread clears
    /// both itself when its message loop ends, so a later Show can start a fresh splash.
    /// </summary>
    internal static class StartupPreparation
    {
        private static readonly object FSync = new object();
        private static StartupPreparationForm FForm;
        private static Thread FThread;

        public static void Show()
        {
            try
            {
                ManualResetEvent ready;
                Thread thread;
                lock (FSync)
                {
                    // At most one splash thread exists at a time; a Show while it is alive does
                    // nothing.
                    if (FThread != null && FThread.IsAlive)
                        return;

                    ready = new ManualResetEvent(false);
                    thread = new Thread(delegate ()
                    {
                        StartupPreparationForm form = null;
                        try
                        {
                            form = new StartupPreparationForm();
                            lock (FSync)
                            {
                                FForm = form;
                            }

                            // Signalled as soon as the form object exists, before Application.Run
                            // creates its handle. Until the handle exists, SetStatus and Close
                            // skip the form.
                            ready.Set();
                            // Application.Run gives this thread its own message loop, so the
                            // splash keeps painting and animating while the main thread is busy.
                            Application.Run(form);
                        }
                        catch
                        {
                            // Also signalled on failure, so Show stops waiting at once instead of
                            // after the full timeout.
                            ready.Set();
                        }
                        finally
                        {
                            lock (FSync)
                            {
                                // Clears FForm only if it still refers to this thread's form, then
                                // frees the thread slot; the form is disposed outside the lock.
                                if (ReferenceEquals(FForm, form))
                                    FForm = null;
                                FThread = null;
                            }

                            if (form != null)
                                form.Dispose();
                        }
                    });

                    thread.Name = "GalsaRo startup preparation";
                    // A background thread never keeps the process alive. STA is required for a
                    // WinForms message loop.
                    thread.IsBackground = true;
                    thread.SetApartmentState(ApartmentState.STA);
                    FThread = thread;
                }

                thread.Start();
                // Waits at most 3 seconds for the form to be built; a timeout is not treated as an
                // error.
                ready.WaitOne(3000);
            }
            catch
            {
                // Startup preparation is visual only; service validation should never depend on it.
            }
        }

        public static void SetStatus(string description)
        {
            try
            {
                StartupPreparationForm form;
                lock (FSync)
                {
                    form = FForm;
                }

                if (form == null || form.IsDisposed || !form.IsHandleCreated)
                    return;

                // BeginInvoke posts the update to the splash thread and returns without waiting,
                // so a busy or closing splash cannot stall the caller.
                form.BeginInvoke((Action<string>)form.SetStatus, description);
            }
            catch
            {
                // Status text is visual only; never block service startup.
            }
        }

        public static void Close()
        {
            try
            {
                StartupPreparationForm form;
                Thread thread;
                lock (FSync)
                {
                    form = FForm;
                    thread = FThread;
                }

                if (form != null && !form.IsDisposed && form.IsHandleCreated)
                {
                    // The close is posted to the splash thread, which owns the form. Closing ends
                    // Application.Run there, and that thread's finally block clears the shared
                    // fields and disposes the form.
                    form.BeginInvoke((Action)delegate ()
                    {
                        try
                        {
                            form.TopMost = false;
                        }
                        catch
                        {
                            // Closing state is visual only.
                        }

                        form.Close();
                    });
                }

                // Waits up to 1.5 seconds for the splash thread to finish, but never when called
                // from that thread itself, where Join would wait on its own exit.
                if (thread != null && !ReferenceEquals(thread, Thread.CurrentThread) && thread.IsAlive)
                    thread.Join(1500);
            }
            catch
            {
                // Startup preparation cleanup must never block service startup.
            }
        }
    }

    /// <summary>
    /// Borderless, top-most splash with a fixed 500 by 230 layout, rounded corners, a drop shadow
    /// and an animated bar; it is kept out of the taskbar.
    /// </summary>
    internal sealed class StartupPreparationForm : Form
    {
        private readonly Label FStatusLabel;
        private readonly PreparationLoadingBar FLoadingBar;

        public StartupPreparationForm()
        {
            // Dark mode is read once, so a theme change after construction does not recolor the
            // window.
            bool dark = AppThemeManager.IsDarkMode;
            Color background = dark ? Color.FromArgb(43, 43, 43) : Color.White;
            Color title = dark ? Color.FromArgb(250, 250, 250) : Color.FromArgb(26, 39, 64);
            Color primary = dark ? Color.FromArgb(212, 212, 212) : Color.FromArgb(71, 85, 105);
            Color muted = dark ? Color.FromArgb(169, 169, 169) : Color.FromArgb(100, 116, 139);

            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = background;
            ClientSize = new Size(500, 230);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;

            var accent = new Panel();
            accent.BackColor = Color.FromArgb(37, 99, 235);
            accent.Dock = DockStyle.Top;
            accent.Height = 3;

            var versionLabel = new Label();
            versionLabel.AutoSize = true;
            versionLabel.Font = new Font("Segoe UI", 8.5F);
            versionLabel.ForeColor = muted;
            versionLabel.Location = new Point(32, 27);
            versionLabel.Text = "EldeNix GalsaRo Web API";

            var titleLabel = new Label();
            titleLabel.AutoSize = true;
            titleLabel.Font = new Font("Segoe UI Semibold", 16F);
            titleLabel.ForeColor = title;
            titleLabel.Location = new Point(30, 55);
            titleLabel.Text = "Preparing your API service";

            FStatusLabel = new Label();
            FStatusLabel.AutoEllipsis = true;
            FStatusLabel.Font = new Font("Segoe UI", 9.5F);
            FStatusLabel.ForeColor = primary;
            FStatusLabel.Location = new Point(32, 100);
            FStatusLabel.Size = new Size(430, 24);
            FStatusLabel.Text = "Checking configuration and starting the API service...";

            FLoadingBar = new PreparationLoadingBar(dark);
            FLoadingBar.Name = "StartupLoadingBar";
            FLoadingBar.BackColor = background;
            FLoadingBar.Location = new Point(35, 144);
            FLoadingBar.Size = new Size(430, 6);

            var note = new Label();
            note.AutoSize = false;
            note.Font = new Font("Segoe UI", 8.5F);
            note.ForeColor = muted;
            note.Location = new Point(32, 172);
            note.Size = new Size(430, 24);
            note.Text = "This window closes automatically.";

            Controls.Add(accent);
            Controls.Add(versionLabel);
            Controls.Add(titleLabel);
            Controls.Add(FStatusLabel);
            Controls.Add(FLoadingBar);
            Controls.Add(note);
        }

        /// <summary>
        /// Runs on the splash thread through StartupPreparation.SetStatus. Refresh repaints the
        /// label at once instead of waiting for the next paint message.
        /// </summary>
        public void SetStatus(string description)
        {
            FStatusLabel.Text = description;
            FStatusLabel.Refresh();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The rounded region is applied once the window is shown and again on every resize,
            // since it must match the current client size.
            UpdateRoundedRegion();
            Activate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateRoundedRegion();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // FLoadingBar is null until the constructor assigns it, so the check covers any
            // visibility change raised before then. After that, the bar starts or pauses its
            // animation with the form.
            if (FLoadingBar != null)
                FLoadingBar.UpdateAnimationState();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var border = new Pen(AppThemeManager.IsDarkMode ? Color.FromArgb(66, 66, 66) : Color.FromArgb(226, 232, 240)))
            {
                // The rectangle is one pixel smaller than the client area, so the pen's right and
                // bottom edges fall inside the window.
                using (var path = CreateRoundedPath(new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1), 16))
                {
                    e.Graphics.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
                    e.Graphics.DrawPath(border, path);
                }
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x00020000; // CS_DROPSHADOW
                return cp;
            }
        }

        private void UpdateRoundedRegion()
        {
            // A zero-size client area gives no shape to clip to, so the current region is kept.
            if (ClientSize.Width <= 0 || ClientSize.Height <= 0)
                return;

            using (var path = CreateRoundedPath(ClientRectangle, 16))
            {
                // The new region is set before the old one is disposed, so the form never holds a
                // disposed region.
                var previous = Region;
                Region = new Region(path);
                if (previous != null)
                    previous.Dispose();
            }
        }

        /// <summary>
        /// Traces a rounded rectangle clockwise with four quarter arcs of diameter 2 × radius,
        /// starting at the top-left corner at 180°; CloseFigure adds the straight edges between
        /// them. For the form, radius 16 gives 32-pixel arc boxes, so on a 500-wide rectangle the
        /// top-right arc box starts at x 468. Bounds smaller than the diameter make the arcs
        /// overlap.
        /// </summary>
        private static Drawing2D.GraphicsPath CreateRoundedPath(Rectangle bounds, int radius)
        {
            int diameter = radius * 2;
            var path = new Drawing2D.GraphicsPath();
            path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 180, 90);
            path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 90);
            path.AddArc(bounds.Right - diameter, bounds.Bottom - diameter, diameter, diameter, 0, 90);
            path.AddArc(bounds.Left, bounds.Bottom - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Indeterminate progress bar: a rounded segment slides left to right across a rounded
        /// track over 2.4 seconds, then starts again from the left.
        /// </summary>
        private sealed class PreparationLoadingBar : Control
        {
            private readonly Color FTrackColor;
            private System.Windows.Forms.Timer FAnimationTimer;
            /// <summary>
            /// Sets the segment position. It is stopped, not reset, while the bar is hidden, so the
            /// animation resumes where it paused.
            /// </summary>
            private readonly Stopwatch FAnimationClock = new Stopwatch();

            public PreparationLoadingBar(bool dark)
            {
                // Double-buffered user painting avoids flicker at the timer's repaint rate.
                SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                TabStop = false;
                AccessibleRole = AccessibleRole.ProgressBar;
                AccessibleName = "Preparing the API service";
                AccessibleDescription = "Service startup is in progress.";
                FTrackColor = dark ? Color.FromArgb(66, 66, 66) : Color.FromArgb(226, 232, 240);
                ForeColor = dark ? Color.FromArgb(96, 165, 250) : Color.FromArgb(37, 99, 235);

                FAnimationTimer = new System.Windows.Forms.Timer();
                // Each tick only asks for a repaint about every 24 ms. The position comes from the
                // stopwatch, so late or skipped ticks do not slow the motion.
                FAnimationTimer.Interval = 24;
                FAnimationTimer.Tick += delegate (object sender, EventArgs args)
                {
                    Invalidate();
                };
            }

            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);
                UpdateAnimationState();
            }

            protected override void OnHandleDestroyed(EventArgs e)
            {
                // Stops repaint requests once the window handle is gone.
                if (FAnimationTimer != null)
                    FAnimationTimer.Stop();
                base.OnHandleDestroyed(e);
            }

            protected override void OnVisibleChanged(EventArgs e)
            {
                base.OnVisibleChanged(e);
                UpdateAnimationState();
            }

            public void UpdateAnimationState()
            {
                if (FAnimationTimer == null)
                    return;

                // The animation runs only while the bar is visible and has a handle; the timer and
                // the stopwatch always start and stop together.
                if (Visible && IsHandleCreated)
                {
                    FAnimationClock.Start();
                    FAnimationTimer.Start();
                }
                else
                {
                    FAnimationTimer.Stop();
                    FAnimationClock.Stop();
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // Below 2 pixels in either dimension there is nothing to draw.
                if (Width < 2 || Height < 2)
                    return;

                // At the designed 430 by 6 size: radius = max(1, 6 / 2) = 3, giving semicircular
                // ends, and segmentWidth = max(6, 430 / 4 = 107) = 107. At 3.0 s elapsed, cycle =
                // 1.25 and position = 0.25, so segmentX = round(323 × 0.25) = round(80.75) = 81.
                int radius = Math.Max(1, Math.Min(Width, Height) / 2);
                int segmentWidth = Math.Max(Height, Width / 4);
                double cycle = FAnimationClock.Elapsed.TotalSeconds / 2.4;
                // Keeps only the fractional part, so position runs from 0 to just under 1 in each
                // cycle.
                double position = cycle - Math.Floor(cycle);
                int segmentX = (int)Math.Round((Width - segmentWidth) * position);

                e.Graphics.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
                using (var track = StartupPreparationForm.CreateRoundedPath(ClientRectangle, radius))
                using (var segment = StartupPreparationForm.CreateRoundedPath(new Rectangle(segmentX, 0, segmentWidth, Height), radius))
                using (Brush trackBrush = new SolidBrush(FTrackColor))
                using (Brush segmentBrush = new SolidBrush(ForeColor))
                {
                    // The track is filled first so the segment is drawn over it.
                    e.Graphics.FillPath(trackBrush, track);
                    e.Graphics.FillPath(segmentBrush, segment);
                }
            }

            protected override void Dispose(bool disposing)
            {
                // Disposes the timer once and nulls it, so later UpdateAnimationState calls return
                // early.
                if (disposing && FAnimationTimer != null)
                {
                    FAnimationTimer.Dispose();
                    FAnimationTimer = null;
                    FAnimationClock.Stop();
                }
                base.Dispose(disposing);
            }
        }
    }
}
