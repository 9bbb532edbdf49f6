namespace QuameTix
{
    /// <summary>
    /// Error indication for the parser.
    /// </summary>
    public enum GSDError
    {
        /// <summary>
        /// Parsing error result.
        /// </summary>
        FAIL,
        /// <summary>
        /// File format is valid but not all the required fields are present.
        /// </summary>
        MISSING_PARAMS,
        /// <summary>
        /// Parsing success result.
        /// </summary>
        NO_ERROR
    }
}
