// Stand-in for the MetroFramework library: its components (tool tip, style manager).
using System.ComponentModel;
using System.Windows.Forms;

namespace MetroFramework.Components
{
    public class MetroToolTip : ToolTip
    {
        public MetroToolTip()
        {
        }

        public MetroToolTip(IContainer container) : base(container)
        {
        }

        public MetroColorStyle Style { get; set; } = MetroColorStyle.Blue;
        public MetroThemeStyle Theme { get; set; } = MetroThemeStyle.Light;
        public MetroStyleManager StyleManager { get; set; }
    }

    /// <summary>Holds the style and theme shared by the controls that point at it.</summary>
    public class MetroStyleManager : Component
    {
        public MetroColorStyle Style { get; set; } = MetroColorStyle.Blue;
        public MetroThemeStyle Theme { get; set; } = MetroThemeStyle.Light;
    }
}
