/*
 * Tag generation results, with the same members and order as the report results.
 */
namespace QuameTix.Protocols.PRT
{
    public enum PrtTagGeneratorError { ERROR_GENERATE_XLS, ERROR_INVALID_FILE, ERROR_UNKNOWN, NO_ERROR }
}
