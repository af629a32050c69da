// Stand-in for DevExpress.XtraEditors: XtraForm, XtraMessageBox, LabelControl, PanelControl, SimpleButton and the text/check/combo editors, on the nearest WinForms controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Flat, HotFlat, UltraFlat, Simple, Office2003, Style3D }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    /// <summary>The items of a combo box editor; kept in the editor's drop-down list.</summary>
    public class ComboBoxItemCollection
    {
        private readonly ComboBox.ObjectCollection FItems;
        internal ComboBoxItemCollection(ComboBox.ObjectCollection items) { FItems = items; }
        public int Add(object item) { return FItems.Add(item); }
        public void Clear() { FItems.Clear(); }
    }
}

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum FormatCondition { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }

    public class FormIconOptions
    {
        private readonly Form FForm;
        internal FormIconOptions(Form form) { FForm = form; }
        public Icon Icon { get { return FForm.Icon; } set { FForm.Icon = value; } }
    }

    public class XtraForm : Form
    {
        public XtraForm() { IconOptions = new FormIconOptions(this); }
        public FormIconOptions IconOptions { get; }
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Shows the standard Windows message box, not the skinned DevExpress dialog.
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }

    internal static class BorderPainter
    {
        /// <summary>One shared WinForms ToolTip shows the ToolTip text of the stand-in controls.</summary>
        internal static readonly ToolTip ToolTips = new ToolTip();

        internal static readonly Color BorderColor = Color.FromArgb(203, 213, 225);
        internal static void Paint(Control control, Graphics graphics, BorderStyles style)
        {
            if (style == BorderStyles.NoBorder) return;
            using (Pen pen = new Pen(BorderColor))
                graphics.DrawRectangle(pen, 0, 0, control.Width - 1, control.Height - 1);
        }
    }

    public class LabelControl : Label
    {
        private LabelAutoSizeMode FAutoSizeMode = LabelAutoSizeMode.Default;
        private bool FFitting;

        public LabelControl()
        {
            AutoSize = true;
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { ApplyTextOptions(); };
            Appearance.Attach(this);
        }

        public AppearanceObject Appearance { get; }

        public string ToolTip
        {
            get { return BorderPainter.ToolTips.GetToolTip(this); }
            set { BorderPainter.ToolTips.SetToolTip(this, value); }
        }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return FAutoSizeMode; }
            set
            {
                FAutoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
                FitHeight();
            }
        }

        /// <summary>Alignment and wrapping apply only where the text options say something other than Default.</summary>
        private void ApplyTextOptions()
        {
            TextOptions options = Appearance.TextOptions;
            if (options.HAlignment != HorzAlignment.Default || options.VAlignment != VertAlignment.Default) TextAlign = options.ToContentAlignment();
            if (options.WordWrap != WordWrap.Default) AutoEllipsis = options.WordWrap == WordWrap.NoWrap;
            FitHeight();
        }

        /// <summary>Vertical mode keeps the width and grows or shrinks the height to the wrapped text.</summary>
        private void FitHeight()
        {
            if (FAutoSizeMode != LabelAutoSizeMode.Vertical || FFitting || Width <= 0 || Dock == DockStyle.Fill) return;
            FFitting = true;
            try
            {
                Size measured = TextRenderer.MeasureText(Text ?? string.Empty, Font, new Size(Width - Padding.Horizontal, int.MaxValue), TextFormatFlags.WordBreak);
                int height = measured.Height + Padding.Vertical;
                if (height > 0 && height != Height) Height = height;
            }
            finally { FFitting = false; }
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }
    }

    public class PanelControl : Panel
    {
        private BorderStyles FBorderStyle = BorderStyles.Default;

        public PanelControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Appearance = new AppearanceObject();
            Appearance.Attach(this);
        }

        public AppearanceObject Appearance { get; }

        public new BorderStyles BorderStyle
        {
            get { return FBorderStyle; }
            set { FBorderStyle = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            BorderPainter.Paint(this, e.Graphics, FBorderStyle);
        }
    }

    public class SimpleButton : Button
    {
        private BorderStyles FButtonStyle = BorderStyles.Default;

        public SimpleButton()
        {
            Appearance = new AppearanceObject();
            Appearance.Attach(this);
        }

        public AppearanceObject Appearance { get; }

        public string ToolTip
        {
            get { return BorderPainter.ToolTips.GetToolTip(this); }
            set { BorderPainter.ToolTips.SetToolTip(this, value); }
        }

        public BorderStyles ButtonStyle
        {
            get { return FButtonStyle; }
            set
            {
                FButtonStyle = value;
                FlatStyle = value == BorderStyles.Default ? FlatStyle.Standard : FlatStyle.Flat;
                FlatAppearance.BorderSize = value == BorderStyles.NoBorder ? 0 : 1;
            }
        }
    }

    public class BaseEdit : Control
    {
        /// <summary>
        /// EditValue is the text here, so reading it back gives a string even after a number was
        /// set; DevExpress keeps the value object itself.
        /// </summary>
        public virtual object EditValue { get { return Text; } set { Text = value == null ? string.Empty : value.ToString(); } }
    }

    /// <summary>
    /// A bordered box around an inner TextBox (a ComboBox for ComboBoxEdit). Text, TextChanged and
    /// data binding on "Text" go through to the inner control.
    /// </summary>
    public class TextEdit : BaseEdit
    {
        private readonly RepositoryItemTextEdit FProperties;
        protected readonly Control Inner;

        public TextEdit()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            FProperties = CreateProperties();
            FProperties.Owner = this;
            Inner = CreateInner();
            Inner.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };
            Controls.Add(Inner);
            FProperties.Appearance.Attach(this);
            FProperties.Appearance.Attach(Inner);
            BackColor = SystemColors.Window;
            ApplyProperties();
        }

        protected virtual RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTextEdit(); }
        protected virtual Control CreateInner() { return new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.None }; }
        protected override Size DefaultSize { get { return new Size(100, 24); } }

        public RepositoryItemTextEdit Properties { get { return FProperties; } }

        [Bindable(true)]
        public override string Text
        {
            get { return Inner != null ? Inner.Text : base.Text; }
            set { if (Inner != null) Inner.Text = value; else base.Text = value; }
        }

        /// <summary>Pushes the Properties values (read-only, password char, memo options) to the inner control.</summary>
        internal virtual void ApplyProperties()
        {
            if (Inner is TextBox box)
            {
                box.ReadOnly = FProperties.ReadOnly;
                box.PasswordChar = FProperties.PasswordChar;
                if (FProperties is RepositoryItemMemoEdit memo)
                {
                    box.Multiline = true;
                    box.WordWrap = memo.WordWrap;
                    box.ScrollBars = memo.ScrollBars;
                }
            }
            if (!FProperties.Appearance.Options.UseBackColor) Inner.BackColor = BackColor;
            PerformLayout();
            Invalidate();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (Inner != null) Inner.BackColor = BackColor;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (Inner == null) return;
            int pad = FProperties.BorderStyle == BorderStyles.NoBorder ? 2 : 4;
            int width = Math.Max(1, ClientSize.Width - 2 * pad);
            if (Inner is TextBox box && box.Multiline)
                Inner.Bounds = new Rectangle(pad, 3, width, Math.Max(1, ClientSize.Height - 6));
            else
                Inner.Bounds = new Rectangle(pad, Math.Max(0, (ClientSize.Height - Inner.Height) / 2), width, Inner.Height);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Inner.Focus();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Inner.Focus();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            BorderPainter.Paint(this, e.Graphics, FProperties.BorderStyle);
        }
    }

    public class MemoEdit : TextEdit
    {
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemMemoEdit(); }
        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }
    }

    public class ComboBoxEdit : TextEdit
    {
        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemComboBox(); }
        protected override Control CreateInner()
        {
            ComboBox box = new ComboBox { FlatStyle = FlatStyle.Flat };
            ((RepositoryItemComboBox)base.Properties).SetItems(new ComboBoxItemCollection(box.Items));
            return box;
        }

        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }
        internal override void ApplyProperties()
        {
            ComboBox box = (ComboBox)Inner;
            // HideTextEditor gives the same drop-down list as DisableTextEditor, whereas
            // DevExpress then hides the text box and shows only the button.
            box.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            // Read-only disables the whole combo box here, so it greys out and cannot take focus;
            // a read-only DevExpress editor stays enabled and only blocks changes.
            box.Enabled = !Properties.ReadOnly;
            base.ApplyProperties();
        }

        /// <summary>Opens the drop-down list.</summary>
        public void ShowPopup()
        {
            Inner.Focus();
            ((ComboBox)Inner).DroppedDown = true;
        }
    }

    /// <summary>A check box whose Properties carry the caption appearance.</summary>
    public class CheckEdit : CheckBox
    {
        /// <summary>
        /// A plain CheckBox: Checked and CheckState behave as in WinForms, and
        /// Properties.ValueChecked and ValueUnchecked are never used, unlike DevExpress, where
        /// EditValue takes those values.
        /// </summary>
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit();
            Properties.Appearance.Attach(this);
        }

        public RepositoryItemCheckEdit Properties { get; }
    }

    /// <summary>A value condition of a format rule: rows whose column value meets it take Appearance.</summary>
    public class FormatConditionRuleValue
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormatCondition Condition { get; set; }
        public object Value1 { get; set; }

        public bool IsFit(object value)
        {
            if (value == null || value == DBNull.Value) return false;
            int cmp;
            if (value is IComparable comparable && Value1 != null)
            {
                try { cmp = comparable.CompareTo(Convert.ChangeType(Value1, value.GetType())); }
                catch { cmp = string.CompareOrdinal(value.ToString(), Convert.ToString(Value1)); }
            }
            else cmp = string.CompareOrdinal(value.ToString(), Convert.ToString(Value1));
            switch (Condition)
            {
                case FormatCondition.Equal: return cmp == 0;
                case FormatCondition.NotEqual: return cmp != 0;
                case FormatCondition.Less: return cmp < 0;
                case FormatCondition.Greater: return cmp > 0;
                case FormatCondition.LessOrEqual: return cmp <= 0;
                case FormatCondition.GreaterOrEqual: return cmp >= 0;
                // Between, NotBetween, Expression and None never match in this stub, which has no
                // second value and no expression, while DevExpress evaluates them.
                default: return false;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class AdvancedModeOptions
    {
        public string Label { get; set; }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private bool FReadOnly;
        private char FPasswordChar;
        private BorderStyles FBorderStyle = BorderStyles.Default;
        internal TextEdit Owner;

        public AdvancedModeOptions AdvancedModeOptions { get; } = new AdvancedModeOptions();
        /// <summary>
        /// UseAdvancedMode and AdvancedModeOptions.Label are stored but not applied, so the editor
        /// keeps its plain look, unlike DevExpress advanced mode, which draws the label.
        /// </summary>
        public DefaultBoolean UseAdvancedMode { get; set; }
        public bool UseReadOnlyAppearance { get; set; } = true;
        public bool ReadOnly { get { return FReadOnly; } set { FReadOnly = value; Changed(); } }
        public char PasswordChar { get { return FPasswordChar; } set { FPasswordChar = value; Changed(); } }
        public BorderStyles BorderStyle { get { return FBorderStyle; } set { FBorderStyle = value; Changed(); } }

        protected void Changed() { Owner?.ApplyProperties(); }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        private bool FWordWrap = true;
        private ScrollBars FScrollBars = ScrollBars.Vertical;
        public bool WordWrap { get { return FWordWrap; } set { FWordWrap = value; Changed(); } }
        public ScrollBars ScrollBars { get { return FScrollBars; } set { FScrollBars = value; Changed(); } }
    }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        private TextEditStyles FTextEditStyle = TextEditStyles.Standard;
        public ComboBoxItemCollection Items { get; private set; }
        internal void SetItems(ComboBoxItemCollection items) { Items = items; }
        public TextEditStyles TextEditStyle { get { return FTextEditStyle; } set { FTextEditStyle = value; Changed(); } }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
    }
}
