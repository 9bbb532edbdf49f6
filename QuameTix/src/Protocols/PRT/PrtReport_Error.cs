/*
 * Report generation results; NO_ERROR is 3, and the default 0 is ERROR_GENERATE_XLS.
 */
namespace QuameTix.Protocols.PRT
{
    public enum PrtReport_Error { ERROR_GENERATE_XLS, ERROR_INVALID_FILE, ERROR_UNKNOWN, NO_ERROR };
}
