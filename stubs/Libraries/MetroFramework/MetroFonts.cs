// Stand-in for the MetroFramework library: the fonts its label and text box sizes and weights stand for.
using System.Drawing;

namespace MetroFramework
{
    internal static class MetroFonts
    {
        internal static Font Label(MetroLabelSize size, MetroLabelWeight weight)
        {
            float px = size == MetroLabelSize.Small ? 12f : size == MetroLabelSize.Tall ? 18f : 14f;
            return Create(px, weight == MetroLabelWeight.Bold);
        }

        internal static Font TextBox(MetroTextBoxSize size, MetroTextBoxWeight weight)
        {
            return Create(14f, false);
        }

        private static Font Create(float px, bool bold)
        {
            return new Font("Segoe UI", px, bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
        }
    }
}
