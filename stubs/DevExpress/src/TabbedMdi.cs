// Stand-in for DevExpress.XtraTabbedMdi / DevExpress.XtraTab: MDI children fill the client area without a caption, one tab each in a strip under the parent's other top-docked controls.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    [Flags]
    public enum TabButtons { None = 0, Prev = 1, Next = 2, Close = 4, Default = 8 }
    public enum TabButtonShowMode { Default, Always, WhenNeeded, Never }
}

namespace DevExpress.XtraTabbedMdi
{
    /// <summary>
    /// Watches the MDI parent: each child gets a tab (its caption), fills the client area, and
    /// clicking a tab activates the child. A closed child loses its tab.
    /// </summary>
    public class XtraTabbedMdiManager : Component, ISupportInitialize
    {
        private Form FMdiParent;
        private TabControl FTabs;
        private bool FSyncing;

        public XtraTabbedMdiManager(IContainer container) { container?.Add(this); }

        public XtraTab.TabButtons HeaderButtons { get; set; }
        public XtraTab.TabButtonShowMode HeaderButtonsShowMode { get; set; }

        public Form MdiParent
        {
            get { return FMdiParent; }
            set
            {
                if (FMdiParent != null) FMdiParent.MdiChildActivate -= OnMdiChildActivate;
                FMdiParent = value;
                if (FMdiParent != null) FMdiParent.MdiChildActivate += OnMdiChildActivate;
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        private TabControl EnsureTabs()
        {
            if (FTabs != null) return FTabs;
            FTabs = new TabControl { Dock = DockStyle.Top, Height = 24 };
            FTabs.SelectedIndexChanged += delegate
            {
                if (FSyncing || FTabs.SelectedTab == null) return;
                Form child = FTabs.SelectedTab.Tag as Form;
                if (child != null && !child.IsDisposed) child.Activate();
            };
            FMdiParent.Controls.Add(FTabs);
            // Top-docked controls are laid out from the last one back, so at the front the strip
            // comes under the parent's other top-docked controls (the ribbon).
            FMdiParent.Controls.SetChildIndex(FTabs, 0);
            return FTabs;
        }

        private void OnMdiChildActivate(object sender, EventArgs e)
        {
            Form child = FMdiParent.ActiveMdiChild;
            if (child == null) return;
            TabControl tabs = EnsureTabs();
            TabPage page = null;
            foreach (TabPage existing in tabs.TabPages)
                if (existing.Tag == child) page = existing;
            if (page == null)
            {
                page = new TabPage(child.Text) { Tag = child };
                tabs.TabPages.Add(page);
                child.TextChanged += delegate { page.Text = child.Text; };
                child.FormClosed += delegate
                {
                    tabs.TabPages.Remove(page);
                    page.Dispose();
                };
            }
            FSyncing = true;
            try { tabs.SelectedTab = page; }
            finally { FSyncing = false; }
            // As in a tabbed MDI, the child has no caption bar of its own and fills the client area.
            if (child.FormBorderStyle != FormBorderStyle.None) child.FormBorderStyle = FormBorderStyle.None;
            if (child.Dock != DockStyle.Fill) child.Dock = DockStyle.Fill;
        }
    }
}
