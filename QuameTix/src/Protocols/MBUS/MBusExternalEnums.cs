/*
 * M-Bus signal codes and bus scan modes.
 */
namespace QuameTix.Protocols.MBUS
{
    public enum MbusCode
    {
        COMM_ERR,

        FORCE_BUS_READ,
        CONT_POLLING,
        BUS_ACTIVITY,

        DEV_FORCE_READ,
        DEV_STATUS,

        MEASURE,
    }

    /// <summary>
    /// SECONDARY is 0, so a default scan mode is secondary rather than primary.
    /// </summary>
    public enum MbusScanMode { PRIMARY = 1, SECONDARY = 0, TEST = 2 }
}
