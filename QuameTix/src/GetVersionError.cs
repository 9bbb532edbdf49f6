/*
 * Version lookup result codes; zero is NO_ERROR, and each failure kind has its own nonzero value.
 */
namespace QuameTix
{
    public enum GetVersionError
    {
        NO_ERROR = 0,
        ERROR_CONNECTING = 1,
        ERROR_REQUEST = 2,
        ERROR_JSON = 3,
        ERROR_NOTFOUND = 4,
    }
}
