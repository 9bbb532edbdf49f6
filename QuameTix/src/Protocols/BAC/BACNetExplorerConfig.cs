namespace QuameTix.Protocols.BAC
{
    /// <summary>
    ///     A class with the explorer configuration settings
    /// </summary>
    public class BACNetExplorerConfig
    {
        /// <summary>
        ///     Whether the explorer has been used to add devices
        /// </summary>
        public BacnetExplorerMode mode;

        /// <summary>
        ///     For IP scan, it defines the starting BACnet instance to sweep devices by ranges
        /// </summary>
        public int IpStartInstance { get; set; }

        /// <summary>
        ///     For IP scan, it defines the ending BACnet instance to sweep devices by ranges
        /// </summary>
        public int IpEndInstance { get; set; }

        /// <summary>
        ///     For IP sweep, it identifies the range step (by default it is 1)
        /// </summary>
        public int IpStep { get; set; }

        /// <summary>
        ///     For IP sweep, the timeout it will wait between each range
        /// </summary>
        public int IpTout { get; set; }

        /// <summary>
        ///     For IP sweep, it determines the amount of times it will resend the services requests before considering the devices
        ///     as not found
        /// </summary>
        public int Iterations { get; set; }

        /// <summary>
        ///     For IP explorer, when enabled it will scan MSTP slaves behind a device
        /// </summary>
        public bool IpScanMSTPSlaves { get; set; }

        /// <summary>
        ///     For IP explorer, defines the network number where to search for slaves behind an IP router
        /// </summary>
        public int IpMSTPnetNumber { get; set; }

        /// <summary>
        ///     For IP explorer, when scanning for MSTP slaves behind this is the starting MAC (0-255)
        /// </summary>
        public int IpSlavesStartMAC { get; set; }

        /// <summary>
        ///     For IP explorer, when scanning for MSTP slaves behind this is the ending MAC (0-255)
        /// </summary>
        public int IpSlavesEndMAC { get; set; }

        /// <summary>
        ///     For IP explorer, this is the timeout per request (Default 3000 millisecond)
        /// </summary>
        public int IpSlavesTout { get; set; }

        /// <summary>
        ///     For MSTP exploring, the starting device instance number
        /// </summary>
        public int MstpStartInstance { get; set; }

        /// <summary>
        ///     For MSTP exploring, the ending device instance number
        /// </summary>
        public int MstpEndInstance { get; set; }

        /// <summary>
        ///     For MSTP exploring, the network step (by default 1)
        /// </summary>
        public int MstpStep { get; set; }

        /// <summary>
        ///     For MSTP exploring, the timeout per device
        /// </summary>
        public int MstpTout { get; set; }

        /// <summary>
        ///     For MSTP exploring, whether to wish to search for slaves along the MSTP
        /// </summary>
        public bool MstpEnableSlaves { get; set; }

        /// <summary>
        ///     For MSTP exploring, this is the starting MAC address to scan for
        /// </summary>
        public int MstpSlavesStartMAC { get; set; }

        /// <summary>
        ///     For MSTP exploring, this is the ending MAC address to scan for
        /// </summary>
        public int MstpSlavesEndMAC { get; set; }

        /// <summary>
        ///     For MSTP exploring, the timeout per slave device
        /// </summary>
        public int MstpSlavesTout { get; set; }

        /// <summary>
        ///     Initialises a new instance of BACNetExplorerConfig
        /// </summary>
        public BACNetExplorerConfig()
        {
        }

        /// <summary>
        ///     Copy constructor. Initialises a new instance of BACNetExplorerConfig with the values from a base object.
        /// </summary>
        /// <param name="baseObject">Base object to be copied from.</param>
        public BACNetExplorerConfig(BACNetExplorerConfig baseObject)
        {
            // Every field is a value type, so this copy is fully independent of baseObject.
            IpEndInstance = baseObject.IpEndInstance;
            IpMSTPnetNumber = baseObject.IpMSTPnetNumber;
            IpScanMSTPSlaves = baseObject.IpScanMSTPSlaves;
            IpSlavesEndMAC = baseObject.IpSlavesEndMAC;
            IpSlavesStartMAC = baseObject.IpSlavesStartMAC;
            IpSlavesTout = baseObject.IpSlavesTout;
            IpStartInstance = baseObject.IpStartInstance;
            IpStep = baseObject.IpStep;
            IpTout = baseObject.IpTout;
            Iterations = baseObject.Iterations;
            mode = baseObject.mode;
            MstpEnableSlaves = baseObject.MstpEnableSlaves;
            MstpEndInstance = baseObject.MstpEndInstance;
            MstpSlavesEndMAC = baseObject.MstpSlavesEndMAC;
            MstpSlavesStartMAC = baseObject.MstpSlavesStartMAC;
            MstpSlavesTout = baseObject.MstpSlavesTout;
            MstpStartInstance = baseObject.MstpStartInstance;
            MstpStep = baseObject.MstpStep;
            MstpTout = baseObject.MstpTout;
        }
    }
}
