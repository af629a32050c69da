// Stand-in for DevExpress.LookAndFeel / DevExpress.Skins: the active skin and palette are recorded; the colours themselves come from the forms' own theme code.
using System;

namespace DevExpress.Skins
{
    public class SkinSvgPalette
    {
        private SkinSvgPalette(string skinName, string paletteName) { SkinName = skinName; PaletteName = paletteName; }
        public string SkinName { get; }
        public string PaletteName { get; }

        public static class WXI
        {
            public static SkinSvgPalette Default { get; } = new SkinSvgPalette("WXI", "Default");
            public static SkinSvgPalette Darkness { get; } = new SkinSvgPalette("WXI", "Darkness");
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
        public string SkinName { get; private set; } = "WXI";
        public string ActiveSvgPaletteName { get; private set; } = "Default";

        /// <summary>
        /// This only records the names. Unlike the library, no control is reskinned or repainted.
        /// </summary>
        public void SetSkinStyle(Skins.SkinSvgPalette palette)
        {
            if (palette == null) throw new ArgumentNullException(nameof(palette));
            SkinName = palette.SkinName;
            ActiveSvgPaletteName = palette.PaletteName;
        }
    }
}
