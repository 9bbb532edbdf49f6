namespace QuameTix
{
    /// <summary>
    /// Outcome of a request to the maker's web service (updates, firmware, templates).
    /// </summary>
    public enum ServerError
    {
        NONE = 0,
        /// <summary>
        /// Same as NONE: the template explorer's name for a request that succeeded.
        /// </summary>
        NO_ERROR = NONE,
        /// <summary>
        /// The service could not be reached or did not answer in time.
        /// </summary>
        ERROR_CONNECTING,
        /// <summary>
        /// The service answered that it has nothing for the request (HTTP 404 or an empty list).
        /// </summary>
        ERROR_NOTFOUND,
        /// <summary>
        /// The service refused the request (any other HTTP error).
        /// </summary>
        ERROR_REQUEST,
        /// <summary>
        /// The answer was not the JSON that was expected.
        /// </summary>
        ERROR_JSON
    }
}
