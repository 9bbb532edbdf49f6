/*
 * Result codes for extracting ESF rows and for parsing a KNX project, plus the two project schema
 * versions.
 */
namespace QuameTix.Protocols.KNX.External
{
    public enum Knx_Extract_Rows_Esf_Error
    {
        OK,
        LINE_FAIL,
        FILE_NOT_FOUND,
    }

    public enum KNXProjectSchema
    {
        SCHEMA_16,
        SCHEMA_20
    }

    public enum Knx_Project_Parser_Error
    {
        OK,
        INVALID,
        FILE_NOT_FOUND,
        VERSION,
        UNCOMPRESS_FILE
    }
}
