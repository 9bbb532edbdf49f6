namespace QuameTix
{
    /// <summary>
    /// Result of a request to the web service. NONE and NO_ERROR are the same value: success.
    /// </summary>
    public enum ServerError
    {
        NONE = 0,
        NO_ERROR = NONE,
        ERROR_CONNECTING = 1,
        ERROR_REQUEST = 2,
        ERROR_JSON = 3,
        ERROR_NOTFOUND = 4,
    }
}
