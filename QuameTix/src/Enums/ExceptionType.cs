namespace QuameTix
{
    /// <summary>
    /// Type of a scheduler exception.
    /// </summary>
    public enum ExceptionType
    {
        /// <summary>
        /// UNUSED is 255 rather than the next number, which keeps it apart from the real kinds 0 -
        /// 3. A default field is DATE, not UNUSED.
        /// </summary>
        DATE = 0,
        DATERANGE = 1,
        WEEKNDAYS = 2,
        CALENDARREF = 3,
        UNUSED = 255
    }
}
