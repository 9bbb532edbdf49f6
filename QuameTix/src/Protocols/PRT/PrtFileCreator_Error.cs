/*
 * Result codes of creating a PRT file; OK comes last, with value 3.
 */
namespace QuameTix.Protocols.PRT
{
    public enum PrtFileCreator_Error { ERROR_INVALIDFILE, ERROR_DENY, ERROR_UNKNOWN, OK }
}
