namespace QuameTix.Protocols.MB.External
{
    public enum ExternalTemplateCodes { MBM, MBUS }
    public enum InternalTemplateCodes { BAC, KNX }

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
