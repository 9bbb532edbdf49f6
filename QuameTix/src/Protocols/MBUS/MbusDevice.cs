/*
 * Holds one M-Bus device's settings, addressed either by primary bus address or by a secondary
 * identity made of identifier, manufacturer, version and medium. It can be duplicated by the copy
 * constructor or CopyTo. It is saved to and read back from an XML "Device" element, and
 * GenerateXBLItem turns it into an ordered list of XBL nodes for the device. JSON keeps only the
 * configuration properties. The reading, index-range, extended-index and link-table properties are
 * JsonIgnore and also absent from the XML.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Protocols.MBUS
{
    public class MbusDevice
    {
        /// <summary>
        /// Copies all 19 properties. They are all values or strings, so the new instance shares no
        /// mutable state with the source. CopyTo copies the same set, so a new property must be
        /// added to both.
        /// </summary>
        public MbusDevice(MbusDevice baseObject)
        {
            this.Address = baseObject.Address;
            this.Baudrate = baseObject.Baudrate;
            this.DisabledMan = baseObject.DisabledMan;
            this.DisabledMedium = baseObject.DisabledMedium;
            this.DisabledVersion = baseObject.DisabledVersion;
            this.Enabled = baseObject.Enabled;
            this.FirstIndex = baseObject.FirstIndex;
            this.Identifier = baseObject.Identifier;
            this.IdxCommError = baseObject.IdxCommError;
            this.IdxForceDevReading = baseObject.IdxForceDevReading;
            this.IdxStatus = baseObject.IdxStatus;
            this.Index = baseObject.Index;
            this.IsPrimary = baseObject.IsPrimary;
            this.LastIndex = baseObject.LastIndex;
            this.Manufacturer = baseObject.Manufacturer;
            this.Medium = baseObject.Medium;
            this.Name = baseObject.Name;
            this.SoftVersion = baseObject.SoftVersion;
            this.UseLinkTables = baseObject.UseLinkTables;
        }

        public MbusDevice()
        {
        }

        //DEVICE READING
        [JsonIgnore]
        public int Index { get; set; }
        [JsonIgnore]
        public string Name { get; set; }
        [JsonIgnore]
        public bool Enabled { get; set; }
        [JsonIgnore]
        public int Baudrate { get; set; }

        //DEVICE CONFIGURATION
        public bool IsPrimary { get; set; }
        /// <summary>
        /// Written to XBL only when IsPrimary is set. Convert.ToByte in GetPrimaryConfigNode throws
        /// for values outside 0–255.
        /// </summary>
        public int Address { get; set; } //Primary devices address
        /// <summary>
        /// GetSecondaryConfigNode reads this both as decimal and as hexadecimal text.
        /// </summary>
        public string Identifier { get; set; } //Dec or Hex
        /// <summary>
        /// GetManufacturerArray reads three characters, and only 'A'–'Z' keep each letter inside
        /// its 5-bit field.
        /// </summary>
        public string Manufacturer { get; set; } //3 chars capital letters
        public int SoftVersion { get; set; } //SecondaryAddressVersion
        public int Medium { get; set; } //SecondaryAddressMedium
        /// <summary>
        /// Each Disabled flag set to true leaves the matching child out of the secondary
        /// configuration node.
        /// </summary>
        public bool DisabledMan { get; set; } //DisabledManufacturer
        public bool DisabledVersion { get; set; } //DisabledVersion
        public bool DisabledMedium { get; set; } //DisabledMedium

        //DEVICE OBJECT READING
        [JsonIgnore]
        public int FirstIndex { get; set; }
        /// <summary>
        /// FirstIndex and LastIndex are narrowed to 16 bits each when packed into XBL node 7.
        /// </summary>
        [JsonIgnore]
        public int LastIndex { get; set; }

        //EXTENDED OBJECTS
        [JsonIgnore]
        public int IdxCommError { get; set; }
        /// <summary>
        /// An Idx value of -1 leaves its node out of GenerateXBLItem. The parameterless and XML
        /// constructors leave these at 0, which is emitted, so -1 must be set to omit one.
        /// </summary>
        [JsonIgnore]
        public int IdxStatus { get; set; }
        [JsonIgnore]
        public int IdxForceDevReading { get; set; }

        /// <summary>
        /// Passed to JalvirixBinaryOps.GetExternalIdBytes with each extended index.
        /// </summary>
        [JsonIgnore]
        public bool UseLinkTables { get; set; }

		
		//Constructor by XmlNode
        public MbusDevice(XmlNode devNode)
        {
            // A missing attribute yields a null from Attributes, and reading .Value then throws.
            // Booleans parse the "True"/"False" text that ToXML writes. Baudrate, the index range,
            // the Idx values and UseLinkTables are not read here and keep their defaults.
            this.Index = Convert.ToInt32(devNode.Attributes["Index"].Value);
            this.Name = devNode.Attributes["Name"].Value.ToString();
            this.Enabled = Convert.ToBoolean(devNode.Attributes["Enabled"].Value);
            this.IsPrimary = Convert.ToBoolean(devNode.Attributes["IsPrimary"].Value);
            this.Identifier = devNode.Attributes["Identifier"].Value;
            this.Manufacturer = devNode.Attributes["Manufacturer"].Value;
            this.SoftVersion = Convert.ToInt32(devNode.Attributes["SoftVersion"].Value);
            this.Medium = Convert.ToInt32(devNode.Attributes["Medium"].Value);
            this.Address = Convert.ToInt32(devNode.Attributes["Address"].Value);
            this.DisabledMan = Convert.ToBoolean(devNode.Attributes["DisabledMan"].Value);
            this.DisabledVersion = Convert.ToBoolean(devNode.Attributes["DisabledVersion"].Value);
            this.DisabledMedium = Convert.ToBoolean(devNode.Attributes["DisabledMedium"].Value);
        }
		
		public MbusDevice CopyTo()
        {
            return new MbusDevice()
            {
                SoftVersion = this.SoftVersion,
                Name = this.Name,
                Medium = this.Medium,
                Manufacturer = this.Manufacturer,
                LastIndex = this.LastIndex,
                IsPrimary = this.IsPrimary,
                Index = this.Index,
                IdxStatus = this.IdxStatus,
                Address = this.Address,
                Baudrate = this.Baudrate,
                DisabledMan = this.DisabledMan,
                DisabledMedium = this.DisabledMedium,
                DisabledVersion = this.DisabledVersion,
                Enabled = this.Enabled,
                FirstIndex = this.FirstIndex,
                Identifier = this.Identifier,
                IdxCommError = this.IdxCommError,
                IdxForceDevReading = this.IdxForceDevReading,
                UseLinkTables = this.UseLinkTables,
            };
        }

        /// <summary>
        /// Writes the same twelve attributes the XmlNode constructor reads. A null Name, Identifier
        /// or Manufacturer throws on ToString.
        /// </summary>
        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement deviceNode = xDoc.CreateElement("Device");
            deviceNode.SetAttribute("Index", this.Index.ToString());
            deviceNode.SetAttribute("Name", this.Name.ToString());
            deviceNode.SetAttribute("Enabled", this.Enabled.ToString());
            deviceNode.SetAttribute("IsPrimary", this.IsPrimary.ToString());
            deviceNode.SetAttribute("Identifier", this.Identifier.ToString());
            deviceNode.SetAttribute("Manufacturer", this.Manufacturer.ToString());
            deviceNode.SetAttribute("SoftVersion", this.SoftVersion.ToString());
            deviceNode.SetAttribute("Medium", this.Medium.ToString());
            deviceNode.SetAttribute("Address", this.Address.ToString());
            deviceNode.SetAttribute("DisabledMan", this.DisabledMan.ToString());
            deviceNode.SetAttribute("DisabledVersion", this.DisabledVersion.ToString());
            deviceNode.SetAttribute("DisabledMedium", this.DisabledMedium.ToString());
            return deviceNode;
        }

        /// <summary>
        /// Emits, in order: node 1 with the addressing flag; node 2 (primary) or 3 (secondary)
        /// configuration; nodes 4, 5 and 6 for each extended index that is not -1; and node 7 with
        /// the index range.
        /// </summary>
        internal List<XblElement> GenerateXBLItem()
        {
            List<XblElement> CONF_MBUS_DEVICE = new List<XblElement>();
            {
                // BitConverter.GetBytes(bool) gives one byte, so node 1 holds 1 for a secondary
                // device and 0 for a primary one.
                bool tmpVal = !this.IsPrimary;
                CONF_MBUS_DEVICE.Add(new XblNode(1, 1, BitConverter.GetBytes(tmpVal), false));
            }
            if (this.IsPrimary)
            {
                CONF_MBUS_DEVICE.Add(GetPrimaryConfigNode(this));
            }
            else
            {
                CONF_MBUS_DEVICE.Add(GetSecondaryConfigNode(this));
            }
            if (this.IdxCommError != -1)
            {
                byte[] val = JalvirixBinaryOps.GetExternalIdBytes(this.IdxCommError, this.UseLinkTables);
                CONF_MBUS_DEVICE.Add(new XblNode(4, (UInt32)val.Length, val, false));
            }
            if (this.IdxStatus != -1)
            {
                byte[] val = JalvirixBinaryOps.GetExternalIdBytes(this.IdxStatus, this.UseLinkTables);
                CONF_MBUS_DEVICE.Add(new XblNode(5, (UInt32)val.Length, val, false));
            }
            if (this.IdxForceDevReading != -1)
            {
                byte[] val = JalvirixBinaryOps.GetExternalIdBytes(this.IdxForceDevReading, this.UseLinkTables);
                CONF_MBUS_DEVICE.Add(new XblNode(6, (UInt32)val.Length, val, false));
            }
            // The four bytes hold FirstIndex in bytes 0–1 and LastIndex in bytes 2–3, each cast to
            // ushort and passed through XBLParser.ReverseBytes.
            byte[] idRange = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)this.FirstIndex)), 0, idRange, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)this.LastIndex)), 0, idRange, 2, 2);
            CONF_MBUS_DEVICE.Add(new XblNode(7, (UInt32)idRange.Length, idRange, false));
            return CONF_MBUS_DEVICE;
        }

        private XblNode GetSecondaryConfigNode(MbusDevice dev)
        {
            // Container node 3 starts with no data. Its children are added according to how the
            // identifier parses and which fields are enabled.
            XblNode deviceConfigNode = new XblNode(3, 0, null, true);
            int decIdentifier = 0;
            // Only identifiers made purely of decimal digits that fit an int produce child 1.
            if (int.TryParse(dev.Identifier, out decIdentifier))
            {
                //CONF_MBUS_DEVICE_ID_AUTOMATIC_DECIMAL
                byte[] vectHexNumber = BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)decIdentifier));
                XblNode  devNumberNode = new XblNode(1, 4, vectHexNumber, false);
                deviceConfigNode.Items.Add(devNumberNode);
            }
            if (!dev.DisabledMan)
            {
                //CONF_MBUS_DEVICE_ID_MANUFACTURER_AUTOMATIC
                byte[] vectManufacturer = GetManufacturerArray(dev.Manufacturer);
                // GetManufacturerArray returns little-endian bytes on a little-endian host, so
                // reversing puts the high byte first: "ABC" becomes {0x04, 0x43}.
                Array.Reverse(vectManufacturer);
                XblNode devManufacturerNode = new XblNode(2, (UInt32)vectManufacturer.Length, vectManufacturer, false);
                deviceConfigNode.Items.Add(devManufacturerNode);
            }
            // Version and medium each go in as one byte. Convert.ToByte throws OverflowException
            // for values outside 0–255.
            if (!dev.DisabledVersion)
            {
                //CONF_MBUS_DEVICE_ID_VERSION_AUTOMATIC
                byte[] vectVersion = { Convert.ToByte(dev.SoftVersion) };
                XblNode devVersionNode = new XblNode(3, 1, vectVersion, false);
                deviceConfigNode.Items.Add(devVersionNode);
            }
            if (!dev.DisabledMedium)
            {
                //CONF_MBUS_DEVICE_ID_MEDIUM_AUTOMATIC
                byte[] vectMedium = { Convert.ToByte(dev.Medium) };
                XblNode devMediumNode = new XblNode(4, 1, vectMedium, false);
                deviceConfigNode.Items.Add(devMediumNode);
            }
            // The same text is parsed again as hexadecimal. A digits-only identifier such as
            // "12345678" therefore produces both child 1 (12345678 decimal) and child 5
            // (0x12345678). "1A2B" produces only child 5, and "0" produces no child 5. Text that
            // is not hexadecimal throws FormatException.
            UInt32 hexIdentifier = Convert.ToUInt32(dev.Identifier, 16);
            if (hexIdentifier > 0)
            {
                //CONF_MBUS_DEVICE_ID_GENERIC 
                byte[] vectHexNumber = BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)hexIdentifier));
                XblNode devHexNumberNode = new XblNode(5, 4, vectHexNumber, false);
                deviceConfigNode.Items.Add(devHexNumberNode);
            }
            // Called only after all children are added, so it sees the final child list.
            XBLParser.UpdateNodeLenghtAndData(ref deviceConfigNode);
            return deviceConfigNode;
        }

        private XblNode GetPrimaryConfigNode(MbusDevice dev)
        {
            // Container node 2 has a single child 1 holding the one-byte bus address.
            XblNode deviceConfigNode = new XblNode(2, 0, null, true);
            byte[] vectBusAddress = { Convert.ToByte(dev.Address) };
            XblNode busAddressNode = new XblNode(1, 1, vectBusAddress, false);
            deviceConfigNode.Items.Add(busAddressNode);
            XBLParser.UpdateNodeLenghtAndData(ref deviceConfigNode);
            return deviceConfigNode;
        }

		/// <summary>
		/// Packs three letters into 5 bits each, first letter highest. Fewer than three characters
		/// throws IndexOutOfRangeException.
		/// </summary>
		private byte[] GetManufacturerArray(string manufacturer)
        {
            int firstLetter = Convert.ToInt32(manufacturer[0]);
            int secondLetter = Convert.ToInt32(manufacturer[1]);
            int thirdLetter = Convert.ToInt32(manufacturer[2]);
            // Subtracting 64 maps 'A' to 1 through 'Z' to 26. For "ABC", 1*1024 + 2*32 + 3 = 1091
            // (0x0443).
            int manIntValue = (firstLetter - 64) * 32 * 32;
            secondLetter = (secondLetter - 64) * 32;
            thirdLetter = thirdLetter - 64;
            int manOut = manIntValue + secondLetter + thirdLetter;
            // Returned in host byte order; the caller reverses it.
            byte[] manByte = BitConverter.GetBytes((UInt16)manOut);
            return manByte;
        }
	}
}
