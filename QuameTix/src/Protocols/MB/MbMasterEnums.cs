namespace QuameTix.Protocols.MB
{
    /// <summary>
    /// Values follow declaration order: FIXED 0, CUSTOM 1, V4_COMP 2.
    /// </summary>
    public enum MBSAddressMode { FIXED, CUSTOM, V4_COMP };

    /// <summary>
    /// Slave media (InternalMbs.Media, the cb_media index): 1 is Modbus TCP, the socket slave.
    /// </summary>
    public enum JalvirixMediaTypeMbs { SOCKET_SLAVE = 1 }

    /// <summary>
    /// RTU parity as sent in the XBL parity byte: None, Odd, Even.
    /// </summary>
    public enum SerialParity { NONE = 0, ODD = 1, EVEN = 2 }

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
        /// <summary>
        /// Names of the V4 import and the slave's extra signals for the formats above: the length
        /// and word order are kept apart (lenBits, byte order), so they share the same values.
        /// </summary>
        UINT = UNSIGNED,
        HEX = UNSIGNED,
        INT = SIGNED_C2,
        UNSIGNEDLSW = UNSIGNED,
    }

    public enum MbsReadWrite
    {
        READ,
        TRIGGER,
        READWRITE,
        /// <summary>
        /// NOT_DEFINED is -1; the default 0 is READ, not undefined.
        /// </summary>
        NOT_DEFINED = -1,
        /// <summary>
        /// Short names used by the generated slave signals: read only, write only (trigger),
        /// read / write.
        /// </summary>
        READONLY = READ,
        R = READ,
        W = TRIGGER,
        RW = READWRITE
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
