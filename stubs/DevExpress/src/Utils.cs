// Stand-in for DevExpress.Utils: DefaultBoolean, text alignment enums and AppearanceObject, applied to plain WinForms controls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }

    public class AppearanceOptions
    {
        private readonly AppearanceObject FOwner;
        private bool FUseFont, FUseForeColor, FUseBackColor, FUseTextOptions;
        internal AppearanceOptions(AppearanceObject owner) { FOwner = owner; }
        public bool UseFont { get { return FUseFont; } set { FUseFont = value; FOwner.OnChanged(); } }
        public bool UseForeColor { get { return FUseForeColor; } set { FUseForeColor = value; FOwner.OnChanged(); } }
        public bool UseBackColor { get { return FUseBackColor; } set { FUseBackColor = value; FOwner.OnChanged(); } }
        public bool UseTextOptions { get { return FUseTextOptions; } set { FUseTextOptions = value; FOwner.OnChanged(); } }
    }

    public class TextOptions
    {
        private readonly AppearanceObject FOwner;
        private HorzAlignment FHAlignment;
        private VertAlignment FVAlignment;
        private WordWrap FWordWrap;
        internal TextOptions(AppearanceObject owner) { FOwner = owner; }
        public HorzAlignment HAlignment { get { return FHAlignment; } set { FHAlignment = value; FOwner.OnChanged(); } }
        public VertAlignment VAlignment { get { return FVAlignment; } set { FVAlignment = value; FOwner.OnChanged(); } }
        public WordWrap WordWrap { get { return FWordWrap; } set { FWordWrap = value; FOwner.OnChanged(); } }

        /// <summary>The alignment as a ContentAlignment; Default counts as Near/Top.</summary>
        public ContentAlignment ToContentAlignment()
        {
            int h = FHAlignment == HorzAlignment.Center ? 1 : FHAlignment == HorzAlignment.Far ? 2 : 0;
            int v = FVAlignment == VertAlignment.Center ? 1 : FVAlignment == VertAlignment.Bottom ? 2 : 0;
            return (ContentAlignment)(1 << (v * 4 + h));
        }
    }

    /// <summary>
    /// Font and colours that take effect only while their Use flag is on, as in DevExpress. Each
    /// change is pushed at once to the controls attached to it.
    /// </summary>
    public class AppearanceObject
    {
        private Font FFont;
        private Color FForeColor = Color.Empty, FBackColor = Color.Empty;
        private readonly List<Control> FTargets = new List<Control>();
        private bool FFontApplied, FForeApplied, FBackApplied;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
            TextOptions = new TextOptions(this);
        }

        public event EventHandler Changed;
        public AppearanceOptions Options { get; }
        public TextOptions TextOptions { get; }
        /// <summary>
        /// Setting Font, ForeColor or BackColor here leaves its Use flag off, so nothing shows
        /// until that flag is set; DevExpress turns the matching Use option on when the property is
        /// assigned.
        /// </summary>
        public Font Font { get { return FFont; } set { FFont = value; OnChanged(); } }
        public Color ForeColor { get { return FForeColor; } set { FForeColor = value; OnChanged(); } }
        public Color BackColor { get { return FBackColor; } set { FBackColor = value; OnChanged(); } }

        internal void OnChanged()
        {
            foreach (Control target in FTargets) ApplyTo(target);
            FFontApplied = Options.UseFont && FFont != null;
            FForeApplied = Options.UseForeColor;
            FBackApplied = Options.UseBackColor;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Keeps the control's font and colours in step with this appearance.</summary>
        public void Attach(Control target)
        {
            if (!FTargets.Contains(target)) FTargets.Add(target);
            ApplyTo(target);
        }

        private void ApplyTo(Control target)
        {
            if (target.IsDisposed) return;
            if (Options.UseFont && FFont != null) target.Font = FFont;
            else if (FFontApplied) target.Font = null;
            if (Options.UseForeColor) target.ForeColor = FForeColor;
            else if (FForeApplied) target.ForeColor = Color.Empty;
            if (Options.UseBackColor)
            {
                if (target is ButtonBase button) button.UseVisualStyleBackColor = FBackColor.IsEmpty;
                target.BackColor = FBackColor;
            }
            else if (FBackApplied) target.BackColor = Color.Empty;
        }
    }
}
