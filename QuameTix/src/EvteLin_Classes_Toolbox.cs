/*
 * Shared lookups and data types for protocols, conversions, file paths, devices and HVAC
 * addresses. JalvirixProtocols turns protocol enum values into prefixes and display names, and any
 * value it does not list gives an empty string. JalvirixPaths keeps static folder paths that start
 * as the user's Personal folder; LoadPaths and SavePaths move them to and from the config store
 * under "SW". StoredHvacAddresses keeps HvacObjectAddress entries keyed by signal, unit, OU, port
 * and the RequiresCustom flag. Both types read and write "UserAddress" elements under an
 * "HvacAddresses" element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace QuameTix
{
    static class JalvirixProtocols
    {
        internal static string GetProtocolPrefix(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.MBS:
                    return "MS";
                case Internal_Protocol.BACNET:
                    return "BS";
                case Internal_Protocol.KNX:
                    return "KX";
                case Internal_Protocol.ASCII:
                    return "AS";
                case Internal_Protocol.KNX_HVAC:
                    // KNX_HVAC shares the "KX" prefix with KNX, so the prefix alone cannot tell
                    // the two apart.
                    return "KX";
            }
            // BACNETROUTER and any other value not listed above get an empty prefix.
            return "";
        }

        /// <summary>
        /// GetProtocolShortName maps KNX_HVAC and BACNETROUTER, but this method has no case for
        /// them, so both return an empty string here.
        /// </summary>
        internal static string GetProtocolName(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.MBS:
                    return "Modbus Slave";
                case Internal_Protocol.BACNET:
                    return "BACnet Server";
                case Internal_Protocol.KNX:
                    return "KNX";
                case Internal_Protocol.ASCII:
                    return "ASCII";
            }
            return "";
        }

        /// <summary>
        /// The full names here differ from GetProtocolShortName for some values; for example, ME
        /// gives "Mitsubishi Electric" here and "ME" there.
        /// </summary>
        internal static string GetProtocolName(External_Protocol _externalProtocol)
        {
            switch (_externalProtocol)
            {
                case External_Protocol.BACNET:
                    return "BACnet Client";
                case External_Protocol.DALI:
                    return "DALI";
                case External_Protocol.FUJITSU:
                    return "Fujitsu VRF";
                case External_Protocol.KNX:
                    return "KNX";
                case External_Protocol.MBUS:
                    return "M-Bus";
                case External_Protocol.ME:
                    return "Mitsubishi Electric";
                case External_Protocol.SM:
                    return "Samsung NASA";
                case External_Protocol.MBM:
                    return "Modbus Master";
                case External_Protocol.HISENSE:
                    return "Hisense";
                case External_Protocol.HITACHI:
                    return "Hitachi";
                case External_Protocol.PROFINET:
                    return "Profinet";
            }
            return "";
        }

        /// <summary>
        /// KNX and KNX_HVAC both map to "KNX", so the result alone cannot tell the two apart.
        /// </summary>
        internal static string GetProtocolShortName(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.MBS:
                    return "Modbus";
                case Internal_Protocol.BACNET:
                    return "BACnet";
                case Internal_Protocol.KNX:
                    return "KNX";
                case Internal_Protocol.KNX_HVAC:
                    return "KNX";
                case Internal_Protocol.ASCII:
                    return "ASCII";
                case Internal_Protocol.BACNETROUTER:
                    return "BACnet Router";
            }
            return "";
        }

        internal static string GetProtocolShortName(External_Protocol _externalProtocol)
        {
            switch (_externalProtocol)
            {
                case External_Protocol.BACNET:
                    return "BACnet";
                case External_Protocol.DALI:
                    return "DALI";
                case External_Protocol.FUJITSU:
                    return "Fujitsu";
                case External_Protocol.KNX:
                    return "KNX";
                case External_Protocol.MBUS:
                    return "M-Bus";
                case External_Protocol.ME:
                    return "ME";
                case External_Protocol.SM:
                    return "Samsung";
                case External_Protocol.MBM:
                    // The internal MBS short name is also "Modbus", so the short names do not show
                    // which side the protocol is on.
                    return "Modbus";
                case External_Protocol.HISENSE:
                    return "Hisense";
                case External_Protocol.HITACHI:
                    return "Hitachi";
                case External_Protocol.PROFINET:
                    return "Profinet";
            }
            return "";
        }
    }

    /// <summary>
    /// One conversion entry: a type, an Index, up to four float parameters, and IsLastConversion to
    /// mark the final entry.
    /// </summary>
    public class Conversion
    {
        public string Description { get; set; }
        public int Index { get; set; }
        public Enums.ConversionType Type { get; set; }
        public float Param1 { get; set; }
        public float Param2 { get; set; }
        public float Param3 { get; set; }
        public float Param4 { get; set; }
        public bool IsLastConversion { get; set; }

        /// <summary>
        /// Copy constructor built on CopyFrom; a null argument throws NullReferenceException when
        /// its first property is read.
        /// </summary>
        public Conversion(Conversion baseObj)
        {
            CopyFrom(baseObj);
        }

        public Conversion()
        {
        }

        /// <summary>
        /// Overwrites all eight properties with those of baseObject; after that, setting a property
        /// on either object does not change the other.
        /// </summary>
        public void CopyFrom(Conversion baseObject)
        {
            Description = baseObject.Description;
            Index = baseObject.Index;
            Type = baseObject.Type;
            Param1 = baseObject.Param1;
            Param2 = baseObject.Param2;
            Param3 = baseObject.Param3;
            Param4 = baseObject.Param4;
            IsLastConversion = baseObject.IsLastConversion;
        }
    }

    /// <summary>
    /// Refers to a conversion by ConversionIndex, with an IsInverted flag.
    /// </summary>
    public class ConversionId
    {
        public short ConversionIndex { get; set; }
        public bool IsInverted { get; set; }

        /// <summary>
        /// Returns a new instance holding the same two values and leaves this object unchanged;
        /// CopyFrom copies the other way.
        /// </summary>
        public ConversionId CopyTo()
        {
            return new ConversionId
            {
                ConversionIndex = ConversionIndex,
                IsInverted = IsInverted
            };
        }

        public void CopyFrom(ConversionId baseObject)
        {
            ConversionIndex = baseObject.ConversionIndex;
            IsInverted = baseObject.IsInverted;
        }

        public ConversionId(ConversionId baseObject)
        {
            CopyFrom(baseObject);
        }

        public ConversionId()
        {
        }
    }

    /// <summary>
    /// Groups filter and operation ConversionId lists under a type descriptor and read/write mode;
    /// the lists have no initializers, so they are null until assigned.
    /// </summary>
    public class ConversionObject
    {
        public string typeDescriptor;
        public ConvReadWrite rwMode;
        public List<ConversionId> filterIDs;
        public List<ConversionId> operationIDs;
    }

    public class ConversionV4
    {
        public int ConfigID { get; set; }
        public Conversion Conversion { get; set; }
    }

    /// <summary>
    /// Lookup table with input and output value lists and a declared element count; nothing here
    /// keeps numberOfElements equal to the list lengths.
    /// </summary>
    public class RemapLut
    {
        public int index;
        public int numberOfElements;
        public float defaultInput;
        public float invDefault;
        public List<float> inputValues;
        public List<float> outputValues;
    }

    public class HwTest
    {
        public string code;
        public string description;
        /// <summary>
        /// Additional arguments to pass when executing the process
        /// </summary>
        public string[] args;
    }

    /// <summary>
    /// Each path begins as Environment.SpecialFolder.Personal and keeps that value until LoadPaths
    /// reads a stored one or other code assigns it.
    /// </summary>
    public static class JalvirixPaths
    {
        public static string _PATH_LOADPROJECT = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string _PATH_SAVEPROJECT = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string _PATH_FWFILE = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string _PATH_EXPORTFILE = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string _PATH_IMPORTFILE = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string _PATH_V4FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string _PATH_EDE = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string _PATH_LOGSZIP = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// SavePaths and LoadPaths do not include _PATH_USBHOST, so this class does not persist it.
        /// </summary>
        public static string _PATH_USBHOST = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string _PATH_KNXPROJ = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string _PATH_KNXESF = Environment.GetFolderPath(Environment.SpecialFolder.Personal);


        /// <summary>
        /// Writes ten paths, each under its own key in the "SW" section. If one write throws, the
        /// error is logged, the remaining keys are skipped and false is returned.
        /// </summary>
        public static bool SavePaths(JalvirixConfig mConfig)
        {
            try
            {
                mConfig.SaveConfigParam("PathLoadProj", _PATH_LOADPROJECT, "SW");
                mConfig.SaveConfigParam("PathSaveProj", _PATH_SAVEPROJECT, "SW");
                mConfig.SaveConfigParam("PathLoadFW", _PATH_FWFILE, "SW");              
                mConfig.SaveConfigParam("PathExport", _PATH_EXPORTFILE, "SW");
                mConfig.SaveConfigParam("PathImport", _PATH_IMPORTFILE, "SW");
                mConfig.SaveConfigParam("PathV4Folder", _PATH_V4FOLDER, "SW");
                mConfig.SaveConfigParam("PathEDE", _PATH_EDE, "SW");
                mConfig.SaveConfigParam("PathLogsZip", _PATH_LOGSZIP, "SW");

                mConfig.SaveConfigParam("PathKNXProj", _PATH_KNXPROJ, "SW");
                mConfig.SaveConfigParam("PathKNXEsf", _PATH_KNXESF, "SW");
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        /// <summary>
        /// Reads the same ten keys SavePaths writes and passes each field's current value along. A
        /// field changes only after its call returns, so on an exception the fields read so far
        /// keep their new values and the rest keep their old ones.
        /// </summary>
        public static bool LoadPaths(JalvirixConfig mConfig)
        {
            try
            {
                _PATH_LOADPROJECT = mConfig.GetConfigParam("PathLoadProj", _PATH_LOADPROJECT, "SW");
                _PATH_SAVEPROJECT = mConfig.GetConfigParam("PathSaveProj", _PATH_SAVEPROJECT, "SW");               
                _PATH_FWFILE = mConfig.GetConfigParam("PathLoadFW", _PATH_FWFILE, "SW");
                _PATH_EXPORTFILE = mConfig.GetConfigParam("PathExport", _PATH_EXPORTFILE, "SW");
                _PATH_IMPORTFILE = mConfig.GetConfigParam("PathImport", _PATH_IMPORTFILE, "SW");
                _PATH_V4FOLDER = mConfig.GetConfigParam("PathV4Folder", _PATH_V4FOLDER, "SW");
                _PATH_EDE = mConfig.GetConfigParam("PathEDE", _PATH_EDE, "SW");
                _PATH_LOGSZIP = mConfig.GetConfigParam("PathLogsZip", _PATH_LOGSZIP, "SW");

                _PATH_KNXPROJ = mConfig.GetConfigParam("PathKNXProj", _PATH_KNXPROJ, "SW");
                _PATH_KNXESF = mConfig.GetConfigParam("PathKNXEsf", _PATH_KNXESF, "SW");
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }
    }

    public class LinkTableItem
    {
        public int idxLink;
        public int idxProtocol;
        public int idxExternal;
        public int idxConversion;
        public bool isLast;
    }

    /// <summary>
    /// Struct for one recent project entry; assigning it copies the name, path and date.
    /// </summary>
    public struct RecentProject
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>
    /// [Serializable] lets the runtime serializers that honour this attribute write out the four
    /// public fields.
    /// </summary>
    [Serializable]
    public class RssNews
    {
        public string Title;
        public DateTime PublicationDate;
        public string Description;
        public string Link;
    }

    public class UpdateInfoEventArgs : EventArgs
    {
        public bool IsUpdateAvailable { get; set; }
        public String DownloadURL { get; set; }
        public String ChangelogURL { get; set; }
        public Version CurrentVersion { get; set; }
        public Version InstalledVersion { get; set; }
    }

    /// <summary>
    /// Device details are kept as strings, except isSwap; this class does no parsing or validation.
    /// </summary>
    public class DiscoveredDevice
    {
        public string serialNumber;
        public string macAddress;
        public string netMask;
        public string netGateway;
        public string cpuID;
        public string compID;
        public string upTime;
        public string dateTime;
        public string rtcDisabled;
        public string rtcBattery;
        public string gatewayName;
        public string appName;
        public string appLicense;
        public string appVersion;
        public string cfgFileDate;
        public string externalChanged;
        public bool isSwap;
        public string numXBLErrors;
        public string dhcp;
        public string internalProtocol;
        public string externalProtocol;
        public string deviceInfo;
        public string ip;
        public string port;
        public string comPort;
        public string appLicenseComment;
        public string pcbID;
    }

    /// <summary>
    /// One user-set address for a signal on an HVAC unit. Signal, HvacUnitIndex, OuIndex, PortIndex
    /// and RequiresCustom together form its key in StoredHvacAddresses.
    /// </summary>
    class HvacObjectAddress
    {
        public bool RequiresCustom { get; set; }
        public bool Enabled { get; set; }

        public int Signal { get; set; }
        public int HvacUnitIndex { get; set; }
        public string ObjectAddress { get; set; }
        public string AddressExtra { get; set; }
        public string AddressFlags { get; set; }
        public int PortIndex { get; set; }
        public int OuIndex { get; set; }

        public HvacObjectAddress()
        {
        }

        /// <summary>
        /// Attributes that are missing take defaults: both flags become true, the indices -1,
        /// Address "-1", and the extra address and flags empty. Text that Convert cannot parse
        /// throws FormatException.
        /// </summary>
        public HvacObjectAddress(XmlNode objectNode)
        {
            RequiresCustom = Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(objectNode, "RequiresCustom", "True"));
            Enabled = Convert.ToBoolean(JalvirixXML.GetAttributeWithDefault(objectNode, "Enabled", "True"));

            // Some XML attribute names differ from the property names: SignalIndex is Signal,
            // Address is ObjectAddress, Port is PortIndex and OUIndex is OuIndex.
            Signal = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(objectNode, "SignalIndex", "-1"));
            HvacUnitIndex = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(objectNode, "HvacUnitIndex", "-1"));

            ObjectAddress = JalvirixXML.GetAttributeWithDefault(objectNode, "Address", "-1");
            AddressExtra = JalvirixXML.GetAttributeWithDefault(objectNode, "AddressExtra", "");
            AddressFlags = JalvirixXML.GetAttributeWithDefault(objectNode, "AddressFlags", "");

            PortIndex = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(objectNode, "Port", "-1"));
            OuIndex = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(objectNode, "OUIndex", "-1"));
        }

        /// <summary>
        /// Uses the same attribute names the XmlNode constructor reads, so the element it returns
        /// reads back into an object with the same values; booleans are written as "True" or
        /// "False".
        /// </summary>
        internal XmlNode ToXML(XmlDocument xDoc)
        {
            var hvacAddressNode = xDoc.CreateElement("UserAddress");

            hvacAddressNode.SetAttribute("RequiresCustom", RequiresCustom.ToString());
            hvacAddressNode.SetAttribute("Enabled", Enabled.ToString());

            hvacAddressNode.SetAttribute("SignalIndex", Signal.ToString());
            hvacAddressNode.SetAttribute("HvacUnitIndex", HvacUnitIndex.ToString());

            hvacAddressNode.SetAttribute("Address", ObjectAddress);
            JalvirixXML.SetAttributeWithDefault(hvacAddressNode, "AddressExtra", AddressExtra.ToString(), "");
            JalvirixXML.SetAttributeWithDefault(hvacAddressNode, "AddressFlags", AddressFlags.ToString(), "");

            hvacAddressNode.SetAttribute("Port", PortIndex.ToString());
            hvacAddressNode.SetAttribute("OUIndex", OuIndex.ToString());
            return hvacAddressNode;
        }
    }

    /// <summary>
    /// Store of user-set HVAC addresses. AddItem keeps one entry per key (signal, unit, OU, port,
    /// RequiresCustom) by updating a matching entry in place.
    /// </summary>
    public class StoredHvacAddresses
    {
        private List<HvacObjectAddress> _addresses;

        /// <summary>
        /// True as soon as any entry is stored, even if every entry's own Enabled flag is false.
        /// </summary>
        public bool IsEnabled
        {
            get { return _addresses.Count > 0; }
        }

        public StoredHvacAddresses()
        {
            _addresses = new List<HvacObjectAddress>();
        }

        /// <summary>
        /// A null node gives an empty store. Only direct "UserAddress" children are read, and
        /// duplicate keys in the XML are all kept, but lookups only ever return the first one.
        /// </summary>
        public StoredHvacAddresses(XmlNode node)
        {
            _addresses = new List<HvacObjectAddress>();
            if (node != null)
            {
                foreach (XmlNode objectNode in node.SelectNodes("UserAddress"))
                {
                    _addresses.Add(new HvacObjectAddress(objectNode));
                }
            }
        }

        /// <summary>
        /// Entries are written in list order. The element is created but not inserted into xDoc, so
        /// the caller must append it.
        /// </summary>
        public XmlElement ToXML(XmlDocument xDoc)
        {
            var hvacOAAddressesNode = xDoc.CreateElement("HvacAddresses");

            foreach (var address in _addresses)
            {
                hvacOAAddressesNode.AppendChild(address.ToXML(xDoc));
            }
            return hvacOAAddressesNode;
        }

        /// <summary>
        /// Add or update the item to the list of addresses.
        /// </summary>
        /// <param name="signalSpecIndex">Signalspec index of the current address</param>
        /// <param name="address">the new address to assign it</param>
        /// <param name="enabled">Wheter or not it's active</param>
        /// <param name="deviceIndex">Current devices index</param>
        /// <param name="ouIndex">Current devices OU</param>
        /// <param name="port">Current devices port</param>
        /// <param name="requiresCustom">Wheter of not it should compare values against the attributes default</param>
        /// <param name="extraAddress">Extra address parameters to be added</param>
        /// <param name="addressFlags">Address flags that should be added</param>
        /// <returns>True if value was added</returns>
        public bool AddItem(int signalSpecIndex, string address, bool enabled, int deviceIndex, int ouIndex = -1, int port = -1, bool requiresCustom = true,string extraAddress = "",string addressFlags = "")
        {
            // A signal index of -1 is rejected: nothing is stored and the method returns false.
            // Other negative indices are accepted.
            if (signalSpecIndex != -1)
            {
                // All five key fields must match. For example, with an entry (signal 5, unit 2, OU
                // -1, port -1, custom true), AddItem(5, "A", true, 2) updates that entry, but the
                // same call with requiresCustom false adds a second entry.
                if (_addresses.Any(x => x.Signal == signalSpecIndex && x.HvacUnitIndex == deviceIndex && x.OuIndex == ouIndex && x.PortIndex == port && x.RequiresCustom == requiresCustom))
                {
                    var currentItem = _addresses.Find(x => x.Signal == signalSpecIndex && x.HvacUnitIndex == deviceIndex && x.OuIndex == ouIndex && x.PortIndex == port && x.RequiresCustom == requiresCustom);
                    // An update replaces the address, enabled flag, extra address and flags, and
                    // leaves the key fields unchanged.
                    currentItem.ObjectAddress = address;
                    currentItem.Enabled = enabled;
                    currentItem.AddressExtra = extraAddress;
                    currentItem.AddressFlags = addressFlags;
                    return true;
                }

                _addresses.Add(new HvacObjectAddress
                {
                    Signal = signalSpecIndex,
                    HvacUnitIndex = deviceIndex,
                    ObjectAddress = address,
                    PortIndex = port,
                    OuIndex = ouIndex,
                    Enabled = enabled,
                    RequiresCustom = requiresCustom,
                    AddressExtra = extraAddress,
                    AddressFlags = addressFlags
                });
                // Returns true both after an update and after an add, so the caller cannot tell
                // which one happened.
                return true;
            }
            return false;
        }

        internal bool Contains(int signalSpecIndex, int deviceIndex, int ouIndex, int port = -1, bool requiresCustom = true)
        {
            return _addresses.Any(x => x.Signal == signalSpecIndex && x.HvacUnitIndex == deviceIndex && x.OuIndex == ouIndex && x.PortIndex == port && x.RequiresCustom == requiresCustom);
        }


        /// <summary>
        /// First throws InvalidOperationException when no entry matches, so check Contains first,
        /// or use GetAddressFromUnit, which falls back to a default.
        /// </summary>
        internal string GetAddress(int signalSpecIndex, int deviceIndex, int ouIndex = -1, int port = -1, bool requiresCustom = true)
        {
            return _addresses.First(x => x.Signal == signalSpecIndex && x.HvacUnitIndex == deviceIndex && x.OuIndex == ouIndex && x.PortIndex == port && x.RequiresCustom == requiresCustom).ObjectAddress;
        }

        internal string GetExtraAddress(int signalSpecIndex, int deviceIndex, int ouIndex = -1, int port = -1, bool requiresCustom = true)
        {
            return _addresses.First(x => x.Signal == signalSpecIndex && x.HvacUnitIndex == deviceIndex && x.OuIndex == ouIndex && x.PortIndex == port && x.RequiresCustom == requiresCustom).AddressExtra;
        }

        internal string GetAddressFlags(int signalSpecIndex, int deviceIndex, int ouIndex = -1, int port = -1, bool requiresCustom = true)
        {
            return _addresses.First(x => x.Signal == signalSpecIndex && x.HvacUnitIndex == deviceIndex && x.OuIndex == ouIndex && x.PortIndex == port && x.RequiresCustom == requiresCustom).AddressFlags;
        }

        /// <summary>
        /// Looks only at entries with RequiresCustom false, so custom entries never change the
        /// result. If no such entry matches, defaultActive is returned.
        /// </summary>
        internal bool GetActiveFromUnit(bool defaultActive, int signalIndex, int unitIdx, int ouIndex, int portIndex = -1)
        {

            if (this.Contains(signalIndex, unitIdx, ouIndex, portIndex, false))
            {
                return _addresses.First(x => x.Signal == signalIndex && x.HvacUnitIndex == unitIdx && x.OuIndex == ouIndex && x.PortIndex == portIndex && x.RequiresCustom == false).Enabled;
            }else
                return defaultActive;

        }

        /// <summary>
        /// Returns the caller's default instead of throwing when no entry matches. Contains and
        /// First each scan the list, so a hit costs two passes.
        /// </summary>
        internal string GetAddressFromUnit(string defaultAddress, int signalIndex, int unitIdx, int ouIndex, int portIndex, bool requiresCustom)
        {
            if (this.Contains(signalIndex, unitIdx, ouIndex, portIndex, requiresCustom))
            {
                return _addresses.First(x => x.Signal == signalIndex && x.HvacUnitIndex == unitIdx && x.OuIndex == ouIndex && x.PortIndex == portIndex && x.RequiresCustom == requiresCustom).ObjectAddress;

            }
            else
                return defaultAddress;
        }

        /// <summary>
        /// Same fallback as GetAddressFromUnit, but returns the stored AddressExtra; the value
        /// passed as defaultAddress is returned unchanged when nothing matches.
        /// </summary>
        internal string GetAddressExtraFromUnit(string defaultAddress, int signalIndex, int unitIdx, int ouIndex, int portIndex = -1, bool requiresCustom = true)
        {
            if (this.Contains(signalIndex, unitIdx, ouIndex, portIndex, requiresCustom))
            {
                return _addresses.First(x => x.Signal == signalIndex && x.HvacUnitIndex == unitIdx && x.OuIndex == ouIndex && x.PortIndex == portIndex && x.RequiresCustom == requiresCustom).AddressExtra;
            }
            else
                return defaultAddress;
        }

        internal string GetAddressFlagsFromUnit(string defaultAddress, int signalIndex, int unitIdx, int ouIndex, int portIndex, bool requiresCustom)
        {
            if (this.Contains(signalIndex, unitIdx, ouIndex, portIndex, requiresCustom))
            {
                return _addresses.First(x => x.Signal == signalIndex && x.HvacUnitIndex == unitIdx && x.OuIndex == ouIndex && x.PortIndex == portIndex && x.RequiresCustom == requiresCustom).AddressFlags;
            }
            else
                return defaultAddress;
        }

        /// <summary>
        /// Removes every entry with RequiresCustom true; entries with RequiresCustom false stay, so
        /// GetActiveFromUnit results do not change.
        /// </summary>
        internal void RemoveCustomItems()
        {
            this._addresses.RemoveAll(x => x.RequiresCustom);
        }
    }
}
