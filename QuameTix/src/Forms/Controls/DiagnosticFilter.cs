namespace QuameTix.Forms.Controls
{
    /// <summary>
    /// How a diagnostic filter's text is read: as plain text or as a regular expression.
    /// </summary>
    public enum TextFilterMode
    {
        PLAIN,
        REGEX
    }

    /// <summary>
    /// What a diagnostic filter does with the lines that match: show only them, or highlight them.
    /// </summary>
    public enum TextFilterType
    {
        FILTER,
        HIGHLIGHT
    }

    /// <summary>
    /// A text filter of the diagnostic console, edited in frmFilterConfiguration.
    /// </summary>
    public class DiagnosticFilter
    {
        public string filterText;
        public TextFilterMode textMode;
        public TextFilterType filterType;
    }
}
