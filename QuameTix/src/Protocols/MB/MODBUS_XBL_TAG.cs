namespace QuameTix.Protocols.MB
{
    /// <summary>
    /// Tags of the elements of one Modbus master signal entry in the XBL, in the order
    /// GenerateXBLItem writes them.
    /// </summary>
    public enum MODBUS_XBL_TAG
    {
        PORT = 1,
        DEVICE_INDEX = 2,
        READ_FUNCTION = 3,
        WRITE_FUNCTION = 4,
        MODBUS_DATA_LENGTH = 5,
        DATAPOINT_FORMAT = 6,
        DATAPOINT_BYTE_ORDER = 7,
        BIT = 8,
        ADDRESS = 9,
        EXTERNAL_ID = 10,
        CONFIGURATION_ID = 11,
        CONVERSION_INDEX = 12,
        NUM_OF_BITS = 13,
        ISBROADCAST = 14,
    }
}
