namespace QuameTix.Protocols.MBUS.External
{
    /// <summary>
    /// Register of an M-Bus meter.
    /// </summary>
    public struct MbusRegister
    {
        public string description;
        public string scale;
        public string units;
        public string exp;
        public int regNum;
        public bool enabled;
        public int meterIndex;
    }
}
