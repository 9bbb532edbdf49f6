namespace QuameTix
{
    /// <summary>
    /// Base color indexes of GetBaseColor by name; any index past the listed colors is white.
    /// </summary>
    public enum hueColors
    {
        White = 5
    }
}
