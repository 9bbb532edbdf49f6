/*
 * Result of GSD processing; FAIL is 0 and NO_ERROR is 2.
 */
namespace QuameTix.Protocols.PRT.External
{
    public enum GsdError { FAIL, MISSING_PARAMS, NO_ERROR }
}
