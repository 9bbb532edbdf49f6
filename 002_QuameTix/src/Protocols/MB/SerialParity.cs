namespace QuameTix.Protocols.MB
{
    /// <summary>
    /// Parity of the Modbus master serial line, as stored in ExternalMbm.parity and shown by
    /// index in its parity combo: 0 none, 1 odd, 2 even.
    /// </summary>
    public enum SerialParity
    {
        NONE = 0,
        ODD = 1,
        EVEN = 2
    }
}
