// Stand-in for DevExpress.XtraLayout: a panel that places each item's control at the item's Location/Size (inside its padding and spacing), with the item's caption as a label on its left.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout.Utils
{
    /// <summary>DevExpress order: left, right, top, bottom.</summary>
    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
        public int Bottom { get; }
    }
}

namespace DevExpress.XtraLayout
{
    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size TextSize { get; set; }
        public bool TextVisible { get; set; } = true;
        public bool AllowHotTrack { get; set; }
        public Utils.Padding Padding { get; set; } = new Utils.Padding(2, 2, 2, 2);
        public Utils.Padding Spacing { get; set; }
        public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
    }

    public class LayoutItemCollection : List<BaseLayoutItem>
    {
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutItemCollection Items { get; } = new LayoutItemCollection();
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; } = true;
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public class LayoutControl : Panel, ISupportInitialize
    {
        private readonly Dictionary<LayoutControlItem, Label> FCaptions = new Dictionary<LayoutControlItem, Label>();
        private bool FInitializing;

        public LayoutControlGroup Root { get; set; }
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

        public void BeginInit() { FInitializing = true; }
        public void EndInit() { FInitializing = false; PerformLayout(); }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (FInitializing || Root == null) return;
            // Only LayoutControlItems placed directly in Root are positioned here. Nested
            // LayoutControlGroups, EmptySpaceItems and group borders are never drawn, whereas the
            // library lays out the whole item tree.
            foreach (BaseLayoutItem item in Root.Items)
            {
                LayoutControlItem controlItem = item as LayoutControlItem;
                if (controlItem == null || controlItem.Control == null) continue;
                Utils.Padding padding = item.Padding, spacing = item.Spacing;
                Rectangle cell = new Rectangle(
                    item.Location.X + padding.Left + spacing.Left,
                    item.Location.Y + padding.Top + spacing.Top,
                    Math.Max(1, item.Size.Width - padding.Left - padding.Right - spacing.Left - spacing.Right),
                    Math.Max(1, item.Size.Height - padding.Top - padding.Bottom - spacing.Top - spacing.Bottom));
                if (item.TextVisible && !string.IsNullOrEmpty(item.Text))
                {
                    Label caption = Caption(controlItem);
                    int width = item.TextSize.Width > 0 ? item.TextSize.Width : caption.PreferredWidth;
                    caption.Bounds = new Rectangle(cell.X, cell.Y, width, cell.Height);
                    cell = new Rectangle(cell.X + width + 5, cell.Y, Math.Max(1, cell.Width - width - 5), cell.Height);
                }
                if (controlItem.Control.Parent != this) Controls.Add(controlItem.Control);
                controlItem.Control.Bounds = cell;
            }
        }

        private Label Caption(LayoutControlItem item)
        {
            Label label;
            if (!FCaptions.TryGetValue(item, out label))
            {
                label = new Label { AutoSize = false };
                FCaptions[item] = label;
                Controls.Add(label);
            }
            label.Text = item.Text;
            label.TextAlign = item.AppearanceItemCaption.TextOptions.HAlignment == HorzAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            if (item.AppearanceItemCaption.Options.UseFont && item.AppearanceItemCaption.Font != null) label.Font = item.AppearanceItemCaption.Font;
            return label;
        }
    }
}
