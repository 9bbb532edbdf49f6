namespace QuameTix.JalvirixUtils
{
    /// <summary>
    /// Part of the program that writes an error to the application log. The value is passed as
    /// the errorLevel of JalvirixLog.WriteError.
    /// </summary>
    public static class LogEntity
    {
        /// <summary>
        /// The communication logs (SelroTorLog) failed to write their files.
        /// </summary>
        public const int SelroTorLog = 1;
    }
}
