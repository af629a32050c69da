// Stand-in for DevExpress.XtraBars (+ .Ribbon): bar items and a ribbon drawn as a ToolStrip of large buttons that raise ItemClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItemImageOptions
    {
        private readonly BarItem FOwner;
        private Image FImage, FLargeImage;
        internal BarItemImageOptions(BarItem owner) { FOwner = owner; }
        public Image Image { get { return FImage; } set { FImage = value; FOwner.OnChanged(); } }
        public Image LargeImage { get { return FLargeImage; } set { FLargeImage = value; FOwner.OnChanged(); } }
    }

    public class BarItemAppearance
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
    }

    /// <summary>A command shown by the ribbon; ItemClick is raised when its button is clicked.</summary>
    public class BarItem : Component
    {
        private string FCaption, FHint;
        private BarItemVisibility FVisibility = BarItemVisibility.Always;
        private RibbonItemStyles FRibbonStyle = RibbonItemStyles.All;
        internal event EventHandler Changed;

        public BarItem()
        {
            ImageOptions = new BarItemImageOptions(this);
            ItemAppearance.Normal.Changed += delegate { OnChanged(); };
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public BarItemImageOptions ImageOptions { get; }
        public BarItemAppearance ItemAppearance { get; } = new BarItemAppearance();
        public int LargeWidth { get; set; }
        public string Caption { get { return FCaption; } set { FCaption = value; OnChanged(); } }
        public string Hint { get { return FHint; } set { FHint = value; OnChanged(); } }
        public BarItemVisibility Visibility { get { return FVisibility; } set { FVisibility = value; OnChanged(); } }
        public RibbonItemStyles RibbonStyle { get { return FRibbonStyle; } set { FRibbonStyle = value; OnChanged(); } }

        public event ItemClickEventHandler ItemClick;

        internal void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }

        /// <summary>Raises ItemClick as a click on the item's button does.</summary>
        public virtual void PerformClick() { ItemClick?.Invoke(this, new ItemClickEventArgs(this)); }
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>An on/off switch; clicking flips Checked, and every change of Checked raises CheckedChanged.</summary>
    public class BarToggleSwitchItem : BarItem
    {
        private bool FChecked;
        public float EditorToThumbWidthRatio { get; set; }
        public event ItemClickEventHandler CheckedChanged;

        public bool Checked
        {
            get { return FChecked; }
            set
            {
                if (FChecked == value) return;
                FChecked = value;
                OnChanged();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this));
            }
        }

        public override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public class BarItems : List<BarItem>
    {
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
        public BarItemLink Add(BarItem item) { return Add(item, false); }
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            BarItemLink link = new BarItemLink(item, beginGroup);
            base.Add(link);
            return link;
        }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }
    public enum ShowPageHeadersMode { Default, Show, Hide, ShowOnMultiplePages }

    [Flags]
    public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }

    public class RibbonPageGroup : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public bool Visible { get; set; } = true;
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class RibbonPageGroupCollection : List<RibbonPageGroup>
    {
    }

    public class RibbonPage : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public RibbonPageGroupCollection Groups { get; } = new RibbonPageGroupCollection();
    }

    public class RibbonPageCollection : List<RibbonPage>
    {
    }

    public class RibbonQuickAccessToolbar
    {
        public bool ShowCustomizeItem { get; set; }
    }

    public class RibbonOptionsAnimation
    {
        public DefaultBoolean PageCategoryShowAnimation { get; set; }
    }

    /// <summary>
    /// The ribbon as a ToolStrip docked at the top: each visible group of each page shows its
    /// caption, then one large button per visible item link. The strip is rebuilt whenever an
    /// item, group or page changes.
    /// </summary>
    public class RibbonControl : ToolStrip, ISupportInitialize
    {
        private bool FInitializing;
        private readonly List<BarItem> FHooked = new List<BarItem>();

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            GripStyle = ToolStripGripStyle.Hidden;
            LayoutStyle = ToolStripLayoutStyle.Flow;
            ImageScalingSize = new Size(32, 32);
            RenderMode = ToolStripRenderMode.System;
            ExpandCollapseItem = new BarButtonItem { Visibility = BarItemVisibility.Never };
            SearchEditItem = new BarButtonItem { Visibility = BarItemVisibility.Never };
        }

        public new BarItems Items { get; } = new BarItems();
        public RibbonPageCollection Pages { get; } = new RibbonPageCollection();
        public BarButtonItem ExpandCollapseItem { get; }
        public BarButtonItem SearchEditItem { get; }
        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();
        public RibbonOptionsAnimation OptionsAnimation { get; } = new RibbonOptionsAnimation();
        public bool AllowMinimizeRibbon { get; set; }
        public int MaxItemId { get; set; }
        public int OptionsMenuMinWidth { get; set; }
        /// <summary>
        /// ShowApplicationButton and the other Show options here are only stored and never read by
        /// this stub, while the DevExpress ribbon shows or hides the matching elements by them.
        /// </summary>
        public DefaultBoolean ShowApplicationButton { get; set; }
        public DefaultBoolean ShowDisplayOptionsMenuButton { get; set; }
        public DefaultBoolean ShowExpandCollapseButton { get; set; }
        public DefaultBoolean ShowPageHeadersInFormCaption { get; set; }
        public bool ShowQatLocationSelector { get; set; }
        public bool ShowToolbarCustomizeItem { get; set; }
        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }
        public ShowPageHeadersMode ShowPageHeadersMode { get; set; }

        public void BeginInit() { FInitializing = true; }
        public void EndInit() { FInitializing = false; AutoSize = true; Rebuild(); }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Rebuild();
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            if (!FInitializing) Rebuild();
        }

        /// <summary>Lays the pages' groups and item links out as ToolStrip items.</summary>
        public void Rebuild()
        {
            SuspendLayout();
            try
            {
                ToolStripItem[] old = new ToolStripItem[base.Items.Count];
                base.Items.CopyTo(old, 0);
                base.Items.Clear();
                foreach (ToolStripItem item in old) item.Dispose();
                // Every page is laid out at once in one strip, headed by a bold label when there
                // is more than one page; the DevExpress ribbon shows only the selected page and
                // puts page headers on tabs.
                bool multiplePages = Pages.Count > 1;
                foreach (RibbonPage page in Pages)
                {
                    if (multiplePages)
                        base.Items.Add(new ToolStripLabel(page.Text) { Font = new Font(Font, FontStyle.Bold) });
                    foreach (RibbonPageGroup group in page.Groups)
                    {
                        if (!group.Visible) continue;
                        List<ToolStripItem> buttons = new List<ToolStripItem>();
                        foreach (BarItemLink link in group.ItemLinks)
                        {
                            Hook(link.Item);
                            if (link.Item.Visibility == BarItemVisibility.Never || link.Item.Visibility == BarItemVisibility.OnlyInCustomizing) continue;
                            if (link.BeginGroup && buttons.Count > 0) buttons.Add(new ToolStripSeparator());
                            buttons.Add(CreateButton(link.Item));
                        }
                        if (buttons.Count == 0) continue;
                        if (base.Items.Count > 0) base.Items.Add(new ToolStripSeparator());
                        base.Items.Add(new ToolStripLabel(group.Text) { ForeColor = Color.FromArgb(100, 116, 139), Font = new Font(Font.FontFamily, 7.5F) });
                        base.Items.AddRange(buttons.ToArray());
                    }
                }
            }
            finally { ResumeLayout(true); }
        }

        private void Hook(BarItem item)
        {
            if (FHooked.Contains(item)) return;
            FHooked.Add(item);
            item.Changed += OnItemChanged;
        }

        private ToolStripItem CreateButton(BarItem item)
        {
            ToolStripButton button = new ToolStripButton(item.Caption);
            bool large = (item.RibbonStyle & RibbonItemStyles.Large) != 0;
            Image image = large && item.ImageOptions.LargeImage != null ? item.ImageOptions.LargeImage : item.ImageOptions.Image;
            button.Image = image;
            button.ImageScaling = ToolStripItemImageScaling.None;
            button.TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
            button.ToolTipText = string.IsNullOrEmpty(item.Hint) ? item.Caption : item.Hint;
            button.Name = item.Name;
            if (item.ItemAppearance.Normal.Options.UseFont && item.ItemAppearance.Normal.Font != null)
                button.Font = item.ItemAppearance.Normal.Font;
            if (item is BarToggleSwitchItem toggle)
            {
                // A toggle switch is drawn as a checked button with an "[on]" or "[off]" caption
                // prefix, not as the DevExpress switch editor.
                button.Text = (toggle.Checked ? "[on] " : "[off] ") + item.Caption;
                button.Checked = toggle.Checked;
            }
            button.Click += delegate { item.PerformClick(); };
            return button;
        }
    }
}
