namespace QuameTix.Protocols.MB.External
{
    public enum ExternalTemplateCodes { MBM, MBUS }
    public enum InternalTemplateCodes { BAC, KNX }

    /// <summary>
    /// Master media, as stored in the project and sent in the XBL media byte: RTU 0, TCP 1, both 2.
    /// </summary>
    public enum Media { RTU = 0, TCP = 1, HYBRID = 2 }

    /// <summary>
    /// Media a device is reached on: RTU devices sit on port 0, TCP devices on a TCP node.
    /// </summary>
    public enum DevMedia { RTU = 0, TCP = 1 }

    /// <summary>
    /// OK is 0; the other members name the failing step, and reordering changes their stored
    /// numbers.
    /// </summary>
    public enum Modbus_Template_Error
    {
        OK,
        DECRYPT_TEMPLATE,
        LOAD_XML,
        PARSE_TEMPLATE_HEADER,
        PARSE_XML_MODBUS,
        PARSE_XML_INTERNAl,
        PARSE_CONVERSIONS,
        LOAD,
        POPULATE_TEMPLATE_COLUMNS,
        POPULATE_TEMPLATE_TABLE,
        READ_FILE
    }
}
