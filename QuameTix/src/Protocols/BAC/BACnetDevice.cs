using System.Windows.Forms;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    ///     A BACnet device that can be discovered (IP or MSTP)
    /// </summary>
    public class BACnetDevice
    {
        /// <summary>
        ///     Zero based index for the devices
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        ///     Name of the device
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Whether the device is active
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        ///     Read type defines which type of reading this plugin will do to the rest the points of the device
        /// </summary>
        public BacDeviceReadType ReadType { get; set; }

        /// <summary>
        ///     BACnet write priority that will be set for writing operations from device manager
        /// </summary>
        public int WritePriority { get; set; }

        /// <summary>
        ///     COV subscription lifetime (STD 135-2012 21.1.8)
        /// </summary>
        public int LifeTimeCOV { get; set; }

        /// <summary>
        ///     COV subscription keep alive time (seconds)
        /// </summary>
        public int KeepAliveCOV { get; set; }

        /// <summary>
        ///     Time between MSTP frames in milliseconds
        /// </summary>
        public int TimeInterFrame { get; set; }

        /// <summary>
        ///     If the destination defined is an address (IP/MSTP), a remote network or a device instance
        /// </summary>
        public BacRecipientType RecipientType { get; set; }

        /// <summary>
        ///     Recipient network address
        /// </summary>
        public int RecipientNetworkNumber { get; set; }

        /// <summary>
        ///     This will be the IP address of the device
        /// </summary>
        public string RecipientAddressIP { get; set; }

        /// <summary>
        ///     This will be the IP port of the device
        /// </summary>
        public int RecipientAddressPort { get; set; }

        /// <summary>
        ///     This will be the MSTP address of the device
        /// </summary>
        public int RecipientAddressMSTP { get; set; }

        /// <summary>
        ///     Recipient BACnet instance
        /// </summary>
        public int RecipientInstance { get; set; }

        /// <summary>
        ///     This will be an agnostic address of the device
        /// </summary>
        public byte[] RecipientOtherAddress { get; set; }

        /// <summary>
        ///     Begin range in which objects have been assigned from previous maps (Set after reading config files)
        /// </summary>
        public int IndexFirst { get; set; }

        /// <summary>
        ///     End range in which objects have been assigned from previous maps (Set after reading config files)
        /// </summary>
        public int IndexLast { get; set; }

        /// <summary>
        ///     Last error external ID from previously loaded configuration (Set if read config files)
        /// </summary>
        public int ErrExternalID { get; set; }

        /// <summary>
        ///     Copy constructor. Copies all properties from one instance of BACnetDevice to a new instance of this.
        /// </summary>
        /// <param name="baseObject">Object to be copied from.</param>
        public BACnetDevice(BACnetDevice baseObject)
        {
            // RecipientOtherAddress is copied as a reference to the same array.
            Enabled = baseObject.Enabled;
            ErrExternalID = baseObject.ErrExternalID;
            Index = baseObject.Index;
            IndexFirst = baseObject.IndexFirst;
            IndexLast = baseObject.IndexLast;
            KeepAliveCOV = baseObject.KeepAliveCOV;
            LifeTimeCOV = baseObject.LifeTimeCOV;
            Name = baseObject.Name;
            ReadType = baseObject.ReadType;
            RecipientAddressIP = baseObject.RecipientAddressIP;
            RecipientAddressMSTP = baseObject.RecipientAddressMSTP;
            RecipientAddressPort = baseObject.RecipientAddressPort;
            RecipientInstance = baseObject.RecipientInstance;
            RecipientNetworkNumber = baseObject.RecipientNetworkNumber;
            RecipientOtherAddress = baseObject.RecipientOtherAddress;
            RecipientType = baseObject.RecipientType;
            TimeInterFrame = baseObject.TimeInterFrame;
            WritePriority = baseObject.WritePriority;
        }

        /// <summary>
        ///     Default constructor. Initialises a new instance of BACnetDevice
        /// </summary>
        public BACnetDevice()
        {
        }

        /// <summary>
        ///     Retrieves the datagrid row definition for BACnet Explorer
        /// </summary>
        /// <param name="index">Index row to be copied</param>
        /// <returns></returns>
        internal DataGridViewRow GetExplorerRow(int index)
        {
            // Five cells in this order: index, name, instance, IP and MSTP. The grid's columns
            // must match this order. Throws if Name or RecipientAddressIP is null.
            var rowDevice = new DataGridViewRow();

            // Uses the index passed in, not the Index property, so the row number shown may differ
            // from Index.
            var cellIndex = new DataGridViewTextBoxCell { Value = index.ToString() };
            rowDevice.Cells.Add(cellIndex);

            var cellName = new DataGridViewTextBoxCell { Value = Name.ToString() };
            rowDevice.Cells.Add(cellName);

            var cellInstance = new DataGridViewTextBoxCell { Value = RecipientInstance.ToString() };
            rowDevice.Cells.Add(cellInstance);

            var cellAddIP = new DataGridViewTextBoxCell { Value = RecipientAddressIP.ToString() };
            rowDevice.Cells.Add(cellAddIP);

            var cellAddMSTP = new DataGridViewTextBoxCell { Value = RecipientAddressMSTP.ToString() };
            rowDevice.Cells.Add(cellAddMSTP);
            return rowDevice;
        }
    }
}
