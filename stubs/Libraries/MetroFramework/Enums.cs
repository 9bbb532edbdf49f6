// Stand-in for the MetroFramework library (its style enums): only the members the program names.
namespace MetroFramework
{
    /// <summary>Accent colour of a control.</summary>
    public enum MetroColorStyle
    {
        Blue,
        Teal,
        Orange,
        Red
    }

    /// <summary>Light or dark look.</summary>
    public enum MetroThemeStyle
    {
        Light
    }

    /// <summary>Text size of a MetroLabel, in pixels: Small 12, Medium 14, Tall 18.</summary>
    public enum MetroLabelSize
    {
        Small,
        Medium,
        Tall
    }

    /// <summary>Text weight of a MetroLabel.</summary>
    public enum MetroLabelWeight
    {
        Light,
        Bold
    }

    /// <summary>Text size of a MetroTextBox.</summary>
    public enum MetroTextBoxSize
    {
        Medium
    }

    /// <summary>Text weight of a MetroTextBox.</summary>
    public enum MetroTextBoxWeight
    {
        Light
    }
}

namespace MetroFramework.Forms
{
    /// <summary>Shadow drawn around a MetroForm.</summary>
    public enum MetroFormShadowType
    {
        None,
        AeroShadow
    }

    /// <summary>
    /// Border line of a MetroForm: FixedSingle draws a one pixel line in the accent colour. The
    /// values are WinForms BorderStyle values, so that inside a form "BorderStyle.Fixed3D" still
    /// names the WinForms enum while the form's own BorderStyle property takes these.
    /// </summary>
    public static class MetroFormBorderStyle
    {
        public const System.Windows.Forms.BorderStyle None = System.Windows.Forms.BorderStyle.None;
        public const System.Windows.Forms.BorderStyle FixedSingle = System.Windows.Forms.BorderStyle.FixedSingle;
    }
}
