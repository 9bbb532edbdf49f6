namespace QuameTix.Enums
{
    /// <summary>
    /// Kind of a conversion. The XBL writes the number in the type byte of each conversion (bit 7
    /// marks the last one), and JalvirixConversion.GetTypeByString gives the same numbers.
    /// </summary>
    public enum ConversionType
    {
        FILTER = 0,
        SCALE = 1,
        ARITH = 2,
        LOGICAL = 3,
        LUT_REMAP = 4,
        ADDITIVE = 5
    }

    /// <summary>
    /// Direction of a conversion in the conversions text (DIRECTION field).
    /// </summary>
    public enum DirectionType
    {
        INT_TO_EXT,
        EXT_TO_INT,
        BIDIRECTIONAL,
        BIDIRECTIONAL_INV
    }

    /// <summary>
    /// Operation ids of the fixed FJ conversions. Ids 0 to 6 are the single-entry remaps of the
    /// general commands; these follow in the order the operations are created, so each id is also
    /// the position in the operations list. Plain numbers, since signals take them as an int.
    /// </summary>
    public static class ConversionIndex
    {
        public const int FJ_OPMODE_INT = 7;
        public const int FJ_FANSPEED_INT = 8;
        public const int FJ_FANSPEED_MED_INT = 9;
        public const int FJ_VANEPOSUD_INT = 10;
        public const int FJ_VANEPOSLR_INT = 11;
        public const int FJ_SETPOINT_INT = 12;
        public const int FJ_INVERTED_INT = 13;
        public const int FJ_ONOFF_INT = 14;
    }
}
