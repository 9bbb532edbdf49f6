namespace QuameTix.Common_classes.Enums
{
    /// <summary>
    /// Error results of the tool's longer operations.
    /// </summary>
    public static class Errors
    {
        /// <summary>
        /// Result of exporting the signals to an Excel file (JalvirixExcel.Generate); each member
        /// names the step that failed.
        /// </summary>
        public enum ExcelExportError
        {
            NO_ERROR,
            HEADERS,
            SIGNALS,
            SPECIFIC,
            CONVERSIONS,
            SAVETOFILE,
            UNKNOWN
        }
    }
}
