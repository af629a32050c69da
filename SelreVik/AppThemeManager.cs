/*
 * Keeps one light/dark flag, switches the DevExpress skin between the WXI default and Darkness
 * palettes, and recolors WinForms and DevExpress controls to match. Recoloring works by exact ARGB
 * lookup: a color equal to either the light or the dark value of a known role is replaced with
 * that role's value for the current mode, and any other color is left as it is, so a screen can be
 * switched back and forth. Initialize reads the saved choice at startup. SetDarkMode changes the
 * skin, saves the choice and walks every open form through ApplyTo.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.StyleFormatConditions;

namespace SelreVik
{
    internal static class AppThemeManager
    {
        /// <summary>
        /// Only ApplyDevExpressTheme assigns this, and only after the skin call has returned. Every
        /// role property below reads it on each access, so role colors follow the flag with no
        /// cached state.
        /// </summary>
        public static bool IsDarkMode { get; private set; }

        // Cross-form theme contract:
        // Surfaces: WindowColor/SurfaceColor/MutedSurfaceColor/InputColor/SelectionColor.
        // Text/borders: TextColor/HeadingColor/LabelColor/SecondaryTextColor/BorderColor.

        private static readonly Color LightWindow = Color.FromArgb(244, 247, 251);
        private static readonly Color LightSurface = Color.White;
        private static readonly Color LightMutedSurface = Color.FromArgb(241, 245, 249);
        private static readonly Color LightInput = Color.FromArgb(248, 250, 252);
        private static readonly Color LightText = Color.FromArgb(30, 41, 59);
        private static readonly Color LightHeading = Color.FromArgb(26, 39, 64);
        private static readonly Color LightLabel = Color.FromArgb(51, 65, 85);
        /// <summary>
        /// The two Alt values serve only as extra match keys. MapForeground folds them into the
        /// label and secondary-text roles, so after one pass they become LightLabel or
        /// LightSecondaryText and never come back.
        /// </summary>
        private static readonly Color LightLabelAlt = Color.FromArgb(71, 85, 105);
        private static readonly Color LightSecondaryText = Color.FromArgb(100, 116, 139);
        private static readonly Color LightSecondaryTextAlt = Color.FromArgb(101, 116, 139);
        private static readonly Color LightBorder = Color.FromArgb(203, 213, 225);
        /// <summary>
        /// LightGrid has no dark twin of its own. MapBackground pairs it with DarkBorder, and
        /// MapBorder treats it as one more border key.
        /// </summary>
        private static readonly Color LightGrid = Color.FromArgb(226, 232, 240);
        private static readonly Color LightSelection = Color.FromArgb(219, 234, 254);
        private static readonly Color LightSelectionText = Color.FromArgb(30, 64, 175);

        /// <summary>
        /// Every dark value is also a match key, so a control already switched to dark maps back to
        /// its light value.
        /// </summary>
        private static readonly Color DarkWindow = Color.FromArgb(32, 32, 32);
        private static readonly Color DarkSurface = Color.FromArgb(43, 43, 43);
        private static readonly Color DarkMutedSurface = Color.FromArgb(51, 51, 51);
        private static readonly Color DarkInput = Color.FromArgb(37, 37, 37);
        private static readonly Color DarkText = Color.FromArgb(240, 240, 240);
        private static readonly Color DarkHeading = Color.FromArgb(250, 250, 250);
        private static readonly Color DarkLabel = Color.FromArgb(212, 212, 212);
        private static readonly Color DarkSecondaryText = Color.FromArgb(169, 169, 169);
        private static readonly Color DarkBorder = Color.FromArgb(66, 66, 66);
        private static readonly Color DarkSelection = Color.FromArgb(30, 64, 175);
        private static readonly Color DarkSelectionText = Color.FromArgb(239, 246, 255);

        /// <summary>
        /// Only WindowColor and BorderColor are visible outside the class; the other roles are
        /// private.
        /// </summary>
        internal static Color WindowColor { get { return IsDarkMode ? DarkWindow : LightWindow; } }
        private static Color SurfaceColor { get { return IsDarkMode ? DarkSurface : LightSurface; } }
        private static Color MutedSurfaceColor { get { return IsDarkMode ? DarkMutedSurface : LightMutedSurface; } }
        private static Color InputColor { get { return IsDarkMode ? DarkInput : LightInput; } }
        private static Color TextColor { get { return IsDarkMode ? DarkText : LightText; } }
        private static Color HeadingColor { get { return IsDarkMode ? DarkHeading : LightHeading; } }
        private static Color LabelColor { get { return IsDarkMode ? DarkLabel : LightLabel; } }
        private static Color SecondaryTextColor { get { return IsDarkMode ? DarkSecondaryText : LightSecondaryText; } }
        internal static Color BorderColor { get { return IsDarkMode ? DarkBorder : LightBorder; } }
        private static Color SelectionColor { get { return IsDarkMode ? DarkSelection : LightSelection; } }
        private static Color SelectionTextColor { get { return IsDarkMode ? DarkSelectionText : LightSelectionText; } }

        /// <summary>
        /// If the saved mode cannot be applied, falls back to light. The fallback's result is
        /// ignored, so if both calls fail, IsDarkMode keeps its default of false. No control is
        /// recolored here; only the skin and the flag change.
        /// </summary>
        public static void Initialize()
        {
            var darkMode = LoadPreference();
            if (!ApplyDevExpressTheme(darkMode))
                ApplyDevExpressTheme(false);
        }

        /// <summary>
        /// When the skin call throws, this returns false before saving or recoloring, so the file,
        /// the flag and the forms all stay as they were.
        /// </summary>
        public static bool SetDarkMode(bool enabled)
        {
            if (!ApplyDevExpressTheme(enabled))
                return false;

            SavePreference();
            ApplyToOpenForms();
            return true;
        }

        /// <summary>
        /// Depth-first: each parent is recolored before its children, and Invalidate runs after the
        /// whole subtree is done. A null or disposed control stops the walk for its own subtree
        /// only.
        /// </summary>
        public static void ApplyTo(Control root)
        {
            if (root == null || root.IsDisposed)
                return;

            ApplyControl(root);
            foreach (Control child in root.Controls)
                ApplyTo(child);
            root.Invalidate();
        }

        private static bool ApplyDevExpressTheme(bool useDarkMode)
        {
            // IsDarkMode is assigned only after SetSkinStyle succeeds, so the catch block puts
            // back the value held before the call.
            var previousIsDarkMode = IsDarkMode;
            try
            {
                if (useDarkMode)
                    UserLookAndFeel.Default.SetSkinStyle(SkinSvgPalette.WXI.Darkness);
                else
                    UserLookAndFeel.Default.SetSkinStyle(SkinSvgPalette.WXI.Default);

                IsDarkMode = useDarkMode;
                return true;
            }
            catch
            {
                IsDarkMode = previousIsDarkMode;
                return false;
            }
        }

        private static void ApplyToOpenForms()
        {
            // Copies the open forms into an array first, so the loop runs over a fixed list while
            // each form is recolored and refreshed.
            var forms = Application.OpenForms.Cast<Form>().ToArray();
            foreach (var form in forms)
            {
                ApplyTo(form);
                form.PerformLayout();
                form.Refresh();
            }
        }

        private static void ApplyControl(Control control)
        {
            // Transparent backgrounds get no assignment at all. Every other background goes
            // through the role lookup and is left unchanged when it matches no key.
            if (control.BackColor != Color.Transparent)
                control.BackColor = MapBackground(control.BackColor);
            control.ForeColor = MapForeground(control.ForeColor);

            // TextBoxes get the input colors whatever their own colors were, overriding the
            // generic mapping above.
            if (control is TextBox textBox)
            {
                textBox.BackColor = InputColor;
                textBox.ForeColor = TextColor;
            }

            if (control is Button button)
            {
                // The primary blue and danger red fills are kept. Any other button gets the
                // surface color, even one whose fill is not a theme key.
                if (!IsPrimaryOrDanger(button.BackColor))
                    button.BackColor = SurfaceColor;
                button.ForeColor = MapForeground(button.ForeColor);
                button.FlatAppearance.BorderColor = MapBorder(button.FlatAppearance.BorderColor);
            }

            // ToolStrip items are not child controls, so ApplyTo's recursion never reaches them.
            // Only the strip's top-level Items are recolored here, and each is forced to the
            // surface and text colors.
            if (control is ToolStrip toolStrip)
            {
                toolStrip.BackColor = SurfaceColor;
                toolStrip.ForeColor = TextColor;
                foreach (ToolStripItem item in toolStrip.Items)
                {
                    item.BackColor = SurfaceColor;
                    item.ForeColor = TextColor;
                }
            }

            if (control is DataGridView grid)
                ApplyDataGridColors(grid);

            // DevExpress controls: set explicit neutral colors so the same screen
            // also reads correctly when the DevExpress dark skin is active.
            if (control is PanelControl panel)
                ApplyAppearance(panel.Appearance);
            if (control is LabelControl label)
                ApplyAppearance(label.Appearance);
            if (control is TextEdit textEdit)
            {
                // A read-only TextEdit with no border takes the surface color, so it blends with
                // the panel; every other TextEdit gets the input color. The Use flags make the
                // appearance win over the skin.
                textEdit.Properties.Appearance.BackColor = textEdit.Properties.ReadOnly && textEdit.Properties.BorderStyle == DevExpress.XtraEditors.Controls.BorderStyles.NoBorder
                    ? SurfaceColor : InputColor;
                textEdit.Properties.Appearance.ForeColor = TextColor;
                textEdit.Properties.Appearance.Options.UseBackColor = true;
                textEdit.Properties.Appearance.Options.UseForeColor = true;
            }
            if (control is CheckEdit checkEdit)
                ApplyAppearance(checkEdit.Properties.Appearance);
            if (control is SimpleButton simpleButton)
                ApplyAppearance(simpleButton.Appearance);
            if (control is TreeList tree)
                ApplyTreeListColors(tree);
            // Only a MainView that is a GridView gets row and header colors. A GridControl with
            // any other view type gets just its BackColor.
            if (control is GridControl gridControl)
            {
                gridControl.BackColor = SurfaceColor;
                if (gridControl.MainView is GridView gridView)
                    ApplyGridViewColors(gridView);
            }
        }

        /// <summary>
        /// All three row styles receive the same surface color, so alternating rows are not striped
        /// in either mode.
        /// </summary>
        private static void ApplyDataGridColors(DataGridView grid)
        {
            grid.BackgroundColor = SurfaceColor;
            grid.GridColor = BorderColor;
            ApplyCellStyle(grid.ColumnHeadersDefaultCellStyle, MutedSurfaceColor, LabelColor);
            ApplyCellStyle(grid.DefaultCellStyle, SurfaceColor, TextColor);
            ApplyCellStyle(grid.RowsDefaultCellStyle, SurfaceColor, TextColor);
            ApplyCellStyle(grid.AlternatingRowsDefaultCellStyle, SurfaceColor, TextColor);
        }

        /// <summary>
        /// Every cell style shares the role selection colors, whatever its normal colors are.
        /// </summary>
        private static void ApplyCellStyle(DataGridViewCellStyle style, Color background, Color foreground)
        {
            style.BackColor = background;
            style.ForeColor = foreground;
            style.SelectionBackColor = SelectionColor;
            style.SelectionForeColor = SelectionTextColor;
        }

        /// <summary>
        /// ApplyAppearance first maps the header and row colors already present, then the fixed
        /// assignments below override them. FocusedRow and Empty are set directly without that
        /// pass.
        /// </summary>
        private static void ApplyTreeListColors(TreeList tree)
        {
            ApplyAppearance(tree.Appearance.HeaderPanel);
            ApplyAppearance(tree.Appearance.Row);
            tree.Appearance.HeaderPanel.BackColor = MutedSurfaceColor;
            tree.Appearance.HeaderPanel.ForeColor = LabelColor;
            tree.Appearance.Row.BackColor = SurfaceColor;
            tree.Appearance.Row.ForeColor = TextColor;
            tree.Appearance.FocusedRow.BackColor = SelectionColor;
            tree.Appearance.FocusedRow.ForeColor = SelectionTextColor;
            tree.Appearance.Empty.BackColor = SurfaceColor;
            tree.Appearance.HeaderPanel.Options.UseBackColor = true;
            tree.Appearance.HeaderPanel.Options.UseForeColor = true;
            tree.Appearance.Row.Options.UseBackColor = true;
            tree.Appearance.Row.Options.UseForeColor = true;
            tree.Appearance.FocusedRow.Options.UseBackColor = true;
            tree.Appearance.FocusedRow.Options.UseForeColor = true;
            tree.Appearance.Empty.Options.UseBackColor = true;

            foreach (TreeListFormatRule rule in tree.FormatRules)
            {
                // Only value-based rules are touched, and only those whose back color is the light
                // green (192,255,192) or its dark partner (20,83,45). Every other format rule
                // keeps its own colors.
                if (!(rule.Rule is FormatConditionRuleValue value) ||
                    !Matches(value.Appearance.BackColor, Color.FromArgb(192, 255, 192), Color.FromArgb(20, 83, 45)))
                    continue;
                value.Appearance.BackColor = IsDarkMode ? Color.FromArgb(20, 83, 45) : Color.FromArgb(192, 255, 192);
                // In light mode the highlighted text uses the regular light text color, not a
                // green one.
                value.Appearance.ForeColor = IsDarkMode ? Color.FromArgb(220, 252, 231) : LightText;
                value.Appearance.Options.UseBackColor = true;
                value.Appearance.Options.UseForeColor = true;
            }
        }

        /// <summary>
        /// Same fixed role assignments as the tree list, without the mapping pass and without
        /// format rules.
        /// </summary>
        private static void ApplyGridViewColors(GridView view)
        {
            view.Appearance.HeaderPanel.BackColor = MutedSurfaceColor;
            view.Appearance.HeaderPanel.ForeColor = LabelColor;
            view.Appearance.Row.BackColor = SurfaceColor;
            view.Appearance.Row.ForeColor = TextColor;
            view.Appearance.FocusedRow.BackColor = SelectionColor;
            view.Appearance.FocusedRow.ForeColor = SelectionTextColor;
            view.Appearance.Empty.BackColor = SurfaceColor;
            view.Appearance.HeaderPanel.Options.UseBackColor = true;
            view.Appearance.HeaderPanel.Options.UseForeColor = true;
            view.Appearance.Row.Options.UseBackColor = true;
            view.Appearance.Row.Options.UseForeColor = true;
            view.Appearance.FocusedRow.Options.UseBackColor = true;
            view.Appearance.FocusedRow.Options.UseForeColor = true;
            view.Appearance.Empty.Options.UseBackColor = true;
        }

        /// <summary>
        /// Only colors that are already in use are remapped: those with their Use flag set, or a
        /// non-empty value. For example, with BackColor Empty and UseBackColor false the background
        /// is skipped and keeps following the skin. Each color that is mapped gets its Use flag
        /// set, so later passes remap it again.
        /// </summary>
        private static void ApplyAppearance(AppearanceObject appearance)
        {
            if (appearance == null)
                return;
            if (appearance.Options.UseBackColor || appearance.BackColor != Color.Empty)
            {
                appearance.BackColor = MapBackground(appearance.BackColor);
                appearance.Options.UseBackColor = true;
            }
            if (appearance.Options.UseForeColor || appearance.ForeColor != Color.Empty)
            {
                appearance.ForeColor = MapForeground(appearance.ForeColor);
                appearance.Options.UseForeColor = true;
            }
        }

        /// <summary>
        /// The first match wins, and unknown colors come back unchanged. For example, White in dark
        /// mode matches LightSurface and returns (43,43,43); the same input in light mode returns
        /// White. The last three pairs are red, amber and green status tints, each with its own
        /// dark twin.
        /// </summary>
        private static Color MapBackground(Color color)
        {
            if (Matches(color, LightWindow, DarkWindow)) return WindowColor;
            if (Matches(color, LightSurface, DarkSurface)) return SurfaceColor;
            if (Matches(color, LightMutedSurface, DarkMutedSurface)) return MutedSurfaceColor;
            if (Matches(color, LightInput, DarkInput)) return InputColor;
            if (Matches(color, LightSelection, DarkSelection)) return SelectionColor;
            if (Matches(color, LightGrid, DarkBorder)) return IsDarkMode ? DarkBorder : LightGrid;
            if (Matches(color, Color.FromArgb(254, 226, 226), Color.FromArgb(69, 10, 10))) return IsDarkMode ? Color.FromArgb(69, 10, 10) : Color.FromArgb(254, 226, 226);
            if (Matches(color, Color.FromArgb(254, 243, 199), Color.FromArgb(66, 32, 6))) return IsDarkMode ? Color.FromArgb(66, 32, 6) : Color.FromArgb(254, 243, 199);
            if (Matches(color, Color.FromArgb(226, 246, 235), Color.FromArgb(39, 64, 48))) return IsDarkMode ? Color.FromArgb(39, 64, 48) : Color.FromArgb(226, 246, 235);
            return color;
        }

        /// <summary>
        /// Two light greens, (22,121,72) and (22,101,52), share the dark value (134,213,169). When
        /// mapping back from dark, the first of the two checks is reached first, so a control that
        /// started as (22,101,52) returns as (22,121,72) after a dark-to-light round trip.
        /// </summary>
        private static Color MapForeground(Color color)
        {
            if (Matches(color, LightText, DarkText)) return TextColor;
            if (Matches(color, LightHeading, DarkHeading)) return HeadingColor;
            if (Matches(color, LightLabel, LightLabelAlt, DarkLabel)) return LabelColor;
            if (Matches(color, LightSecondaryText, LightSecondaryTextAlt, DarkSecondaryText)) return SecondaryTextColor;
            if (Matches(color, LightSelectionText, DarkSelectionText)) return SelectionTextColor;
            if (Matches(color, Color.FromArgb(185, 28, 28), Color.FromArgb(248, 113, 113))) return IsDarkMode ? Color.FromArgb(248, 113, 113) : Color.FromArgb(185, 28, 28);
            if (Matches(color, Color.FromArgb(180, 83, 9), Color.FromArgb(251, 191, 36))) return IsDarkMode ? Color.FromArgb(251, 191, 36) : Color.FromArgb(180, 83, 9);
            if (Matches(color, Color.FromArgb(22, 121, 72), Color.FromArgb(134, 213, 169))) return IsDarkMode ? Color.FromArgb(134, 213, 169) : Color.FromArgb(22, 121, 72);
            if (Matches(color, Color.FromArgb(22, 101, 52), Color.FromArgb(134, 213, 169))) return IsDarkMode ? Color.FromArgb(134, 213, 169) : Color.FromArgb(22, 101, 52);
            return color;
        }

        /// <summary>
        /// Default border keys map to the border role. A light red border (254,202,202) swaps with
        /// its dark red twin, and any other border is kept.
        /// </summary>
        private static Color MapBorder(Color color)
        {
            if (Matches(color, LightBorder, LightGrid, DarkBorder)) return BorderColor;
            if (Matches(color, Color.FromArgb(254, 202, 202), Color.FromArgb(127, 29, 29))) return IsDarkMode ? Color.FromArgb(127, 29, 29) : Color.FromArgb(254, 202, 202);
            return color;
        }

        /// <summary>
        /// Checked against the button's fill before anything else is changed: blue (37,99,235) or
        /// red (220,38,38) marks a button whose fill is kept.
        /// </summary>
        private static bool IsPrimaryOrDanger(Color color)
        {
            return Matches(color,
                Color.FromArgb(37, 99, 235),
                Color.FromArgb(220, 38, 38));
        }

        /// <summary>
        /// Compares ToArgb values rather than Color equality. Color's == operator also compares the
        /// name, so Color.White would not equal FromArgb(255,255,255). With no candidates the
        /// result is false.
        /// </summary>
        private static bool Matches(Color value, params Color[] candidates)
        {
            int argb = value.ToArgb();
            return candidates.Any(candidate => candidate.ToArgb() == argb);
        }

        /// <summary>
        /// Only file text that trims to "dark", in any letter case, gives dark mode. A missing
        /// file, any other content or a read error gives light.
        /// </summary>
        private static bool LoadPreference()
        {
            try
            {
                return System.IO.File.Exists(PreferenceFilePath) &&
                    string.Equals(System.IO.File.ReadAllText(PreferenceFilePath).Trim(), "dark", StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the current flag, so the caller runs it only after the skin has been applied. The
        /// folder is created first, because WriteAllText does not create missing directories.
        /// </summary>
        private static void SavePreference()
        {
            try
            {
                var folder = System.IO.Path.GetDirectoryName(PreferenceFilePath);
                if (!string.IsNullOrEmpty(folder))
                    System.IO.Directory.CreateDirectory(folder);
                System.IO.File.WriteAllText(PreferenceFilePath, IsDarkMode ? "dark" : "light");
            }
            catch
            {
                // The in-memory theme still applies even if preference persistence is unavailable.
            }
        }

        /// <summary>
        /// A per-user file named theme.txt, two folders deep under the local application data
        /// folder. It is rebuilt on every read.
        /// </summary>
        private static string PreferenceFilePath
        {
            get
            {
                return System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "EldeNix Solutions",
                    "GalsaRo WebAPI",
                    "theme.txt");
            }
        }
    }
}
