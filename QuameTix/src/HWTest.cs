namespace QuameTix
{
    /// <summary>
    /// To datalog the hardware test
    /// </summary>
    public struct HWTest
    {
        /// <summary>
        /// Unique code of a test case.
        /// </summary>
        public string code;
        /// <summary>
        /// Description text of the test.
        /// </summary>
        public string description;
        /// <summary>
        /// Protocol shortcode to avoid problems with shown texts.
        /// </summary>
        public string protocolCode;

        /// <summary>
        /// array of args: in some tests cannot be shown the needed text, so we wil have to show arguments
        /// and be shown as {0}, {1}...
        /// </summary>
        public string[] args;
    }
}
