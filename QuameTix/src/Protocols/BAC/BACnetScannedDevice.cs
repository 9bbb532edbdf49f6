using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    ///     This class defines a BACnet device that has been found in the network (IP or MSTP)
    /// </summary>
    public class BACnetScannedDevice
    {
        /// <summary>
        ///     List of BACNetClient objects that we are reading from this device
        /// </summary>
        public List<BACNetClientObject> objects;

        /// <summary>
        ///     BACnet device instance number
        /// </summary>
        public int DevInstance { get; set; }

        /// <summary>
        ///     Name of the device following the format BACnet-AAQZZZZ where AA = device instance, Q type, ZZZZ - empty or target
        ///     physical address
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     When enabled, it can be read or not by BACnet explorer. When disabled, it will not be included when assigning to
        ///     the list of configuration, not read further.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        ///     This will be the MAC address when BACnet IP (format HEX)
        ///     192.168.1.1:47808 = COA80101BAC0
        /// </summary>
        public string MacAddress { get; set; }

        /// <summary>
        ///     Network number of the BACnet device (-1 if directly connected)
        /// </summary>
        public int NetNumber { get; set; }

        /// <summary>
        ///     Vendor name
        /// </summary>
        public string Vendor { get; set; }

        /// <summary>
        ///     Type of exploration (It will determine which requests are sent after who-is responses)
        /// </summary>
        public BacnetExplorerMode ExplorerMode { get; set; }

        /// <summary>
        ///     When found and reassigned this will be the index pointing to the existing or newly created device for list of devices
        /// </summary>
        public int AssignIndex { get; set; }

        /// <summary>
        ///     Copy constructor initialises a new instance of BACnetScannedDevice with the same values as the baseObject
        /// </summary>
        /// <param name="baseObject">Base object to be copied from</param>
        public BACnetScannedDevice(BACnetScannedDevice baseObject)
        {
            // objects gets a new list, but it holds the same BACNetClientObject instances as the
            // base object.
            DevInstance = baseObject.DevInstance;
            Enabled = baseObject.Enabled;
            MacAddress = baseObject.MacAddress;
            ExplorerMode = baseObject.ExplorerMode;
            Name = baseObject.Name;
            NetNumber = baseObject.NetNumber;
            objects = baseObject.objects.ToList();
            Vendor = baseObject.Vendor;
            AssignIndex = baseObject.AssignIndex;
        }

        /// <summary>
        ///     Default constructor initialises a new empty instance of BACnetScannedDevice
        /// </summary>
        public BACnetScannedDevice()
        {
            // -1 means no device has been assigned yet. It matches what FindIndex returns when
            // there is no match.
            AssignIndex = -1;
            objects = new List<BACNetClientObject>();
        }

        /// <summary>
        ///     Returns a copy of the datarow for BACnet explorer
        /// </summary>
        /// <param name="index">Row index to be copied</param>
        internal DataGridViewRow GetExplorerRow(int index)
        {
            // The columns are index, name, instance, IP:port and MAC.
            var rowDevice = new DataGridViewRow();

            var cellIndex = new DataGridViewTextBoxCell { Value = index.ToString() };
            rowDevice.Cells.Add(cellIndex);

            var cellName = new DataGridViewTextBoxCell { Value = Name.ToString() };
            rowDevice.Cells.Add(cellName);

            var cellInstance = new DataGridViewTextBoxCell { Value = DevInstance.ToString() };
            rowDevice.Cells.Add(cellInstance);

            var cellIpPort = new DataGridViewTextBoxCell { Value = GetIPPortText() };
            rowDevice.Cells.Add(cellIpPort);

            var cellMACAddress = new DataGridViewTextBoxCell { Value = GetMACAddressText() };
            rowDevice.Cells.Add(cellMACAddress);
            return rowDevice;
        }

        /// <summary>
        ///     Retrieves the MAC address (IP:Port) as text a string
        /// </summary>
        private string GetIPPortText()
        {
            string IP;
            ushort port;
            // When MacAddress decodes as an IP and port, the device is IP and this shows IP:port.
            // Otherwise it shows "-".
            if (JalvirixUtils.TypeUtils.ConvertHexStringToIPPort(MacAddress, out IP, out port))
            {
                return IP + ":" + port;
            }
            return "-";
        }

        /// <summary>
        ///     Retrieves MAC address (if its a IP type will return a dash)
        /// </summary>
        private object GetMACAddressText()
        {
            // Exactly one of the IP:port cell and the MAC cell shows "-", because both use the
            // same decoding test.
            string IP;
            ushort port;
            if (JalvirixUtils.TypeUtils.ConvertHexStringToIPPort(MacAddress, out IP, out port))
            {
                return "-";
            }
            return MacAddress;
        }

        /// <summary>
        ///     Returns the remote port in case is a BACnet IP device, otherwise returns default port
        /// </summary>
        internal int GetPort()
        {
            string IP;
            ushort port;
            // For non-IP devices this returns the default port 0xBAC0, which is 47808.
            return JalvirixUtils.TypeUtils.ConvertHexStringToIPPort(MacAddress, out IP, out port)
                               ? port
                               : Convert.ToInt32("BAC0", 16);
        }

        /// <summary>
        ///     Returns the remote ip address in case is a BACnet IP device, otherwise returns default ip string
        /// </summary>
        internal string GetIPAddress(string defaultIP)
        {
            string IP;
            ushort port;
            return JalvirixUtils.TypeUtils.ConvertHexStringToIPPort(MacAddress, out IP, out port) ? IP : defaultIP;
        }

        /// <summary>
        ///     Returns the remote mstp address in case is a BACnet MSTP device, otherwise returns default mstp int
        /// </summary>
        internal int GetMSTPAddress(int defaultMSTP)
        {
            string IP;
            ushort port;
            // For non-IP devices the MAC is parsed as hex, for example "1F" gives 31. Text that is
            // not hex throws FormatException.
            return JalvirixUtils.TypeUtils.ConvertHexStringToIPPort(MacAddress, out IP, out port)
                               ? defaultMSTP
                               : Convert.ToInt32(MacAddress, 16);
        }

        /// <summary>
        ///     Returns the row definition to be added to BACnet explorer grid list.
        /// </summary>
        /// <param name="userDevices">Existing device list to be included in the combo box</param>
        internal DataGridViewRow GetScannedRow(List<BACnetDevice> userDevices)
        {
            // The cell order is enabled/name, endpoint, MAC, network, vendor, assign combo,
            // Discover button and object count. The grid's columns must match this order. Throws
            // if Vendor or Name is null.
            var rowDevice = new DataGridViewRow();

            //Added enabled checkbox and device name
            var cellEnabled = new DataGridViewCheckAndTextCell
            {
                Value = Enabled,
                Text = Name + " (" + DevInstance + ")"
            };
            rowDevice.Cells.Add(cellEnabled);

            //Added endpoint
            var cellIp = new DataGridViewTextBoxCell { Value = GetIPPortText() };
            rowDevice.Cells.Add(cellIp);

            //Added endpoint address
            var cellMacAddress = new DataGridViewTextBoxCell { Value = GetMACAddressText() };
            rowDevice.Cells.Add(cellMacAddress);

            //Added network number
            var cellNet = new DataGridViewTextBoxCell { Value = NetNumber.ToString() };
            rowDevice.Cells.Add(cellNet);

            //Added vendor
            var cellVendor = new DataGridViewTextBoxCell { Value = Vendor.ToString() };
            rowDevice.Cells.Add(cellVendor);

            //Added combo
            var cellCombo = new DataGridViewComboBoxCell { DropDownWidth = 50 };
            cellCombo = AddDevicesToCombo(userDevices, cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            // "-" is always the first item, so it is a valid value even when there are no user
            // devices.
            cellCombo.Value = "-";
            rowDevice.Cells.Add(cellCombo);
            // ReadOnly is set after the cell is added to the row.
            cellCombo.ReadOnly = false;

            //Added Discover Button
            var cellButon = new DataGridViewDisableButtonCell
            {
                Value = "Discover",
                Enabled = true
            };
            rowDevice.Cells.Add(cellButon);

            //Added object count
            var cellObjCount = new DataGridViewTextBoxCell { Value = objects.Count };
            rowDevice.Cells.Add(cellObjCount);
            return rowDevice;
        }

        /// <summary>
        ///     Adds the combox items from the existing device list
        /// </summary>
        /// <param name="userDevices">List of existing devices</param>
        /// <param name="cellCombo">Combo box cell containing all items</param>
        private DataGridViewComboBoxCell AddDevicesToCombo(List<BACnetDevice> userDevices,
                                                           DataGridViewComboBoxCell cellCombo)
        {
            // "-" is always at item 0, so a device at list position i sits at combo item i+1.
            cellCombo.Items.Add("-");
            if (userDevices != null)
            {
                foreach (var dev in userDevices)
                {
                    cellCombo.Items.Add(dev.Name);
                }
            }
            return cellCombo;
        }

        /// <summary>
        ///     Sets the device assign index from a given combo box text item
        /// </summary>
        /// <param name="devName">Device name in combox box</param>
        internal void SetAssignIndexFromCell(string devName, List<BACnetDevice> userDevices)
        {
            // Matches by name and returns the first match. "-" or a name that is not found gives
            // -1, which means unassigned. If two devices share a name, the first one wins.
            AssignIndex = userDevices.FindIndex(x => x.Name == devName);
        }
    }
}
