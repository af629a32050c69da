using System;
using System.Windows.Forms;

namespace SelreVik
{
    internal sealed class CloseRequestWindow : NativeWindow, IDisposable
    {
        private const int WM_CLOSE = 0x0010;
        private const int WS_POPUP = unchecked((int)0x80000000);
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private readonly Action _onCloseRequested;

        public CloseRequestWindow(string title, Action onCloseRequested)
        {
            if (onCloseRequested == null) throw new ArgumentNullException("onCloseRequested");
            _onCloseRequested = onCloseRequested;

            var p = new CreateParams();
            p.Caption = title;
            p.Style = WS_POPUP;
            // Keeps it off the taskbar and from taking focus.
            p.ExStyle = WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE;
            // Zero size at -32000 keeps this window off-screen.
            p.X = -32000;
            p.Y = -32000;
            p.Width = 0;
            p.Height = 0;
            CreateHandle(p);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CLOSE)
            {
                // WM_CLOSE never reaches base, so default handling won't destroy the window.
                // Action exceptions are swallowed so none escapes into the message loop.
                try { _onCloseRequested(); } catch { }
            }
            else base.WndProc(ref m);
        }

        public void Dispose()
        {
            // Mono's X11 driver takes every window it destroys for a control's and throws for this one; the
            // window then goes with the process.
            if (Handle != IntPtr.Zero) try { DestroyHandle(); } catch (InvalidCastException) { }
        }
    }
}
