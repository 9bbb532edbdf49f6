namespace QuameTix.Protocols.MB
{
    /// <summary>
    /// Values follow declaration order: FIXED 0, CUSTOM 1, V4_COMP 2.
    /// </summary>
    public enum MBSAddressMode { FIXED, CUSTOM, V4_COMP };

    public enum MbmObjectType
    {
        UNSIGNED,
        SIGNED_C2,
        SIGNED_C1,
        FLOAT,
        BITFIELDS,
        /// <summary>
        /// NO_FORMAT is -1, so it stays outside the 0-based range of the real formats.
        /// </summary>
        NO_FORMAT = -1,
    }

    public enum MbsReadWrite
    {
        READ,
        TRIGGER,
        READWRITE,
        /// <summary>
        /// NOT_DEFINED is -1; the default 0 is READ, not undefined.
        /// </summary>
        NOT_DEFINED = -1
    }

    /// <summary>
    /// Values equal the Modbus function codes, so a cast gives the code directly, e.g.
    /// WRITE_MULT_REGS is 16.
    /// </summary>
    public enum ModbusFunction
    {
        READ_COILS = 1,
        READ_DISC_INPUTS = 2,
        READ_HOLD_REGS = 3,
        READ_INPUT_REGS = 4,
        WRITE_SINGLE_COIL = 5,
        WRITE_SINGLE_REG = 6,
        WRITE_MULT_COILS = 15,
        WRITE_MULT_REGS = 16,
        NO_FUNCTION = -1
    }
}
