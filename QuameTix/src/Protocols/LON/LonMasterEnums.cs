/*
 * LON addressing modes, read/write access modes and SNVT data types.
 */
namespace QuameTix.Protocols.LON
{
    public enum LonAddressing
    {
        NEURONID,
        SUBNET,
    }
    public enum LonReadWriteMode
    {
        READ,
        WRITE,
        READWRITE,
    }

    public enum Snvt_DataType
    {
        BIT8_SIG,
        BIT8_UNSIG,
        BIT16_SIG,
        BIT16_UNSIG,
        BIT32_SIG,
        BIT32_UNSIG,
        BIT32_FLOAT,
        BITFIELDS,
        /// <summary>
        /// NOT_DEFINED is set to 10, which leaves 8 and 9 unnamed after BITFIELDS at 7.
        /// </summary>
        NOT_DEFINED=10
    }
}
