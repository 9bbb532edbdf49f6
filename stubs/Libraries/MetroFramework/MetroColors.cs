// Stand-in for the MetroFramework library: the accent colours of its colour styles.
using System.Drawing;

namespace MetroFramework
{
    internal static class MetroColors
    {
        internal static Color Of(MetroColorStyle style)
        {
            switch (style)
            {
                case MetroColorStyle.Teal: return Color.FromArgb(0, 170, 173);
                case MetroColorStyle.Orange: return Color.FromArgb(243, 119, 53);
                case MetroColorStyle.Red: return Color.FromArgb(209, 17, 65);
                default: return Color.FromArgb(0, 174, 219);
            }
        }
    }
}
