namespace QuameTix
{
    /// <summary>
    /// Board of a gateway, as its number in the PCBID line of the device information
    /// (DiscoveredDevice.pcbID). The projects check the boards named here for the limits of the
    /// Ethernet-only hardware.
    /// </summary>
    public enum PcbId
    {
        /// <summary>
        /// Ethernet board with DALI.
        /// </summary>
        IBOX_V6_ETH_DALI = 1,
        /// <summary>
        /// Ethernet board with M-Bus.
        /// </summary>
        IBOX_V6_ETH_MBUS = 2
    }
}
