/*
 * Ties a BACnet server side, a Modbus master side and an optional Modbus slave side into one
 * project, shown as a signal grid with one row per BACnet/Modbus object pair. Grid edits, device
 * and node events, template merges and V4 ini imports each change the two object lists together.
 * Much of that code relies on an object's config ID being equal to its position in both lists.
 * Before a configuration file is built, PreXBLActions derives enabled lists, cross IDs and the
 * conversion, alarm and state tables from the full lists. When the slave side is active,
 * PreXBLActionsWithExtra routes every link through a link table instead, and PostXBLActions
 * afterwards puts the BACnet list back in config ID order. Events raised by the three protocol
 * sides and their forms are forwarded to this class's own events, so the view can refresh and the
 * project can be marked as needing a save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ClosedXML.Excel;
using QuameTix.Common;
using QuameTix.JalvirixUtils;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.External;
using QuameTix.Protocols.MB.Internal;
using MetroFramework;
using Resources = QuameTix.Properties.Resources;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type pairing BACnet server objects (mInternal) with Modbus master objects
    /// (mExternal), plus an optional Modbus slave side (mExtraMBS). Throughout, _bacObjects[i] and
    /// _mbmObjects[i] describe the same signal, so every add, delete, move or sort must act on both
    /// lists alike to keep them aligned by position.
    /// </summary>
    public class JalvirixProjectBacnetMbm : JalvirixProject
    {
        /// <summary>
        /// BACnet server side. Its _bacObjects list is the reference for row count, active flags
        /// and the fixed and virtual flags that the grid, checks and build steps in this class
        /// read.
        /// </summary>
        private InternalBacNet mInternal;

        /// <summary>
        /// Modbus master side. It holds _mbmObjects, the RTU device list, the TCP nodes and, after
        /// a build, the enabled lists and poll records used for the configuration file.
        /// </summary>
        private ExternalMbm mExternal;

        /// <summary>
        /// Modbus slave side. PreXBLActions fills its slave object lists only when ExtraProtocol is
        /// MBS, through PreXBLActionsWithExtra, where each enabled BACnet object gets one slave
        /// object.
        /// </summary>
        private InternalMbs mExtraMBS;

        /// <summary>
        /// Error key for exceeding the licensed object count.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        /// <summary>
        /// Never assigned in this class, so it keeps its default of 0 and UpdateProjectLicense
        /// always applies the licence table.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;

        public const int MAX_LENGTH_STRING = 32;

        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Invoked directly, without a null check, by most handlers in this class, so a subscriber
        /// must be attached before those paths run. AddTemplate is the one caller that tests for
        /// null first.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;

        /// <summary>
        /// Raised with the CellModificationModel sent by either protocol side, so the view can
        /// redraw a single row instead of the whole grid.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;

        /// <summary>
        /// Raised after any change that should mark the project unsaved. Several handlers invoke it
        /// directly, so it needs a subscriber just like UpdateSignalsGridView.
        /// </summary>
        public override event EventHandler UpdateNeedSave;

        /// <summary>
        /// Re-raises the Modbus side's register auto-enumeration event, passing sender and
        /// arguments through unchanged.
        /// </summary>
        public override event EventHandler AutoEnumColMainHandler;

        /// <summary>
        /// Identifies this project type as IBOX_BAC_MBM. CheckBWCompatibility applies its version
        /// rule to connected devices reporting this ID.
        /// </summary>
        public override CompId CompatibilityID
        {
            get {
                return CompId.IBOX_BAC_MBM;
            }
        }

        /// <summary>
        /// Builds all three protocol sides and forwards their grid and save events to this
        /// project's events. OEM codes 0 and 2 are registered as accepted for this project type.
        /// </summary>
        public JalvirixProjectBacnetMbm(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true)
            : base(_internal, _external, initializeForm)
        {
            // The BACnet side forwards both of its grid-refresh events to the same handler, so
            // either one makes the whole grid redraw.
            mInternal = new InternalBacNet(initializeForm);
            mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mInternal.UpdateNeedSave += new EventHandler(UpdateNeedSaveProtocol);
            mInternal.UpdateSignalsGridView += new EventHandler(UpdateSignals);
            // The master side is told that its counterpart is BACnet. Only single-object updates
            // and register auto-enumeration are wired here, with no need-save event, unlike the
            // BACnet side.
            mExternal = new ExternalMbm(Internal_Protocol.BACNET, initializeForm);
            mExternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mExternal.AutoEnumRegistersHandler += new EventHandler(AutoEnumRegistersHandler);
            // A default slave side exists even before any project is parsed, so the extra-side
            // calls have an object to work on.
            mExtraMBS = new InternalMbs(true, initializeForm);
            OemCodes.Add(0);
            OemCodes.Add(2);
        }

        /// <summary>
        /// Reads the BACnet side from the project XML. The Modbus objects read by
        /// ParseExternalProtocol must come from the same project, since later code pairs the two
        /// lists by position.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// Only an "MBS" extra protocol is loaded. Any other type, "ASCII" included, leaves the
        /// current mExtraMBS untouched.
        /// </summary>
        public override void ParseExtraProtocol(XmlNode node)
        {
            // Reading the attribute throws a NullReferenceException when ProtocolType is missing.
            // Nothing here catches it, so the exception reaches the caller.
            string protocolType = node.Attributes["ProtocolType"].Value.ToString();
            if (!(protocolType == "MBS")) {
                _ = protocolType == "ASCII";
                return;
            }
            // A fresh instance replaces the default so that values parsed earlier do not carry
            // over.
            mExtraMBS = new InternalMbs(true, true);
            mExtraMBS.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // node is handed on without ref, so a reassignment inside GetXMLProtocol does not
            // reach the caller's variable. Only the returned element carries the result.
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExtraXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // Serialises the slave side unconditionally. Whether that side is used in a build is
            // decided elsewhere by ExtraProtocol.
            return mExtraMBS.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// Imports the BACnet side from a V4 ini file. Only the device name, instance, port and
        /// BBMD flag come from the file; the rest get fixed defaults. Any conversion or parse
        /// failure makes it return false instead of throwing.
        /// </summary>
        public override bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            try {
                // The device name is copied as read, and an empty value is kept as it is. Every
                // following setting either reads the BACnet section or gets a fixed value.
                mInternal.devName = iniFile.IniReadValue("BACNET", "DevName");
                mInternal.media = true;
                mInternal.autoBacName = false;
                mInternal.password = "admin";
                // Convert.ToInt32 throws FormatException for a non-numeric or empty Device value.
                // The catch below turns that into a false result.
                mInternal.devInstance = Convert.ToInt32(iniFile.IniReadValue("BACNET", "Device"));
                // ToUInt16 also throws OverflowException for ports above 65535 or below 0, which
                // is reported as false in the same way.
                mInternal.udpPort = Convert.ToUInt16(iniFile.IniReadValue("BACNET", "Port"));
                mInternal.foreignDevice = false;
                mInternal.bbmdIP = "1.1.1.1";
                mInternal.registrationTTL = 300;
                // Contains("1") turns BBMD on for any value with a 1 in it, so "1", "10" and "01"
                // all enable it.
                mInternal.isBBMD = iniFile.IniReadValue("BACNET", "EnableBBMD").Contains("1");
                mInternal.maxMasters = 127;
                mInternal.maxInfoFrames = 1;
                mInternal.macAddress = 1;
                mInternal.baudRate = 0;
                // For Modbus TCP projects the BACnet objects are built later, in
                // ParseExternalProtocolFromV4, once the TCP nodes are known.
                if (externalName != "Modbus_TCP") {
                    // For RTU and other names the BACnet signals are read here. If
                    // ParseExternalProtocolFromV4 runs afterwards, the comm-error pairs it appends
                    // come after these signals in the BACnet list.
                    mInternal.ParseBACObjectsFromV4(signalsFile, externalName);
                }
            }
            catch (Exception) {
                // Assignments made before the failing one stay on mInternal, because nothing here
                // rolls them back.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Imports the Modbus master side from a V4 ini file. RTU devices use node index 0, and TCP
        /// node j is referred to as port j + 1. Each device ends up with one fixed, virtual "Comm
        /// Error Device" pair if the signals file did not supply one. Returns false on any
        /// exception; conversions stays null for TCP and for unknown names.
        /// </summary>
        public override bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName, out List<ConversionV4> conversions)
        {
            // Assigned first because an out parameter must be set on every path, including the
            // return from the catch.
            conversions = null;
            try {
                switch (externalName) {
                    case "Modbus":
                        {
                            // Media 0 selects the RTU device list. The TCP case sets 1, and the
                            // external form also offers 2 through rb_typeBoth.
                            mExternal.media = 0;
                            // The baud rate must convert to an integer after ExtractV4Value, or
                            // the whole import returns false.
                            mExternal.baudRate = Convert.ToInt32(V4Utils.ExtractV4Value(true, iniFile.IniReadValue("Modbus", "Baudios")));
                            // The stored MSB_LSB flag is inverted to give the byte-order flag used
                            // here.
                            bool byteOrderFlag = !Convert.ToBoolean(Convert.ToInt32(V4Utils.ExtractV4Value(false, iniFile.IniReadValue("Modbus", "MSB_LSB"))));
                            // A count of 0 or less leaves the device loop empty, so only the
                            // objects from the signals file and no comm-error pairs are added.
                            int deviceCount = Convert.ToInt32(iniFile.IniReadValue("Modbus", "Maquinas"));
                            // The value is parsed but discarded, so a non-numeric timeout still
                            // makes the import fail.
                            Convert.ToInt32(iniFile.IniReadValue("Modbus", "TimeoutPolling"));
                            // "0" in AddModBus marks zero-based register addresses.
                            bool zeroBasedAddress = V4Utils.ExtractV4Value(false, iniFile.IniReadValue("Modbus", "AddModBus")) == "0";
                            int i = 0;
                            while (i < deviceCount) {
                                // Each device starts on node 0, the RTU list, with Index equal to
                                // its list position. ModifyDevice and DeleteDevice later use Index
                                // as that position.
                                MbmDevice mbmDevice = new MbmDevice();
                                mbmDevice.NodeIndex = 0;
                                mbmDevice.SlaveIndex = i;
                                mbmDevice.Index = i;
                                // Ini keys are 1-based: device 0 reads "M1-...".
                                mbmDevice.Enabled = iniFile.IniReadValue("Modbus", "M" + (i + 1) + "-Activada").Contains("1");
                                // Overwrites the SlaveIndex = i set just above with the slave
                                // number from the file.
                                mbmDevice.SlaveIndex = Convert.ToInt32(iniFile.IniReadValue("Modbus", "M" + (i + 1) + "-Num"));
                                mbmDevice.Name = iniFile.IniReadValue("Modbus", "M" + (i + 1) + "-Nom");
                                // The V4 file holds no timeout or manufacturer, so these get fixed
                                // values.
                                mbmDevice.Timeout = 1000;
                                mbmDevice.Manufacturer = "";
                                // An empty name becomes "Device " plus the zero-based index, so
                                // the third device in the file becomes "Device 2".
                                if (mbmDevice.Name == "") {
                                    mbmDevice.Name = "Device " + i;
                                }
                                mExternal._rtuDevices.Add(mbmDevice);
                                i++;
                            }
                            // Runs after every device is in _rtuDevices. It fills _mbmObjects and
                            // the conversions out list from the signals file, using the byte order
                            // and addressing flags read above.
                            mExternal.ParseMBM_RTUObjectsFromBACV4(signalsFile, byteOrderFlag, zeroBasedAddress, out conversions);
                            foreach (MbmDevice dev in mExternal._rtuDevices) {
                                // A fixed and virtual object on port 0 for this device is taken as
                                // its comm-error signal, so no duplicate is added.
                                if (mExternal._mbmObjects.Where((MbmObject x) => (x.deviceIndex == dev.Index && x.port == 0) && (x.isFixed && x.isVirtual)).ToList().Count != 0) {
                                    continue;
                                }
                                // A device with index 2 gets a BI named "Comm Error Device 2",
                                // appended as the last pair of both lists.
                                int index = dev.Index;
                                int port = 0;
                                // The BACnet and Modbus objects get the same config ID (the
                                // current list count), which keeps the two lists aligned by
                                // position.
                                mInternal.CreateBacNetObject("Comm Error Device " + index, BacnetType.BI, false, -1, 255, -1, -1, mInternal._bacObjects.Count, mInternal._bacObjects.Count, isFixed: true, isVirtual: true);
                                // objectsCount is kept in step by hand after each create, because
                                // PopulateSignalsGridView and PopulateSummaryGridView loop on it
                                // rather than on the list size.
                                mInternal.objectsCount++;
                                mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, port, index, 255, 255, -1, 99, 255, -1, 0, -1, isFixed: true, isVirtual: true);
                                mExternal.objectsCount++;
                            }
                            break;
                        }
                    case "Modbus_TCP":
                        {
                            mExternal.media = 1;
                            // The number of TCP nodes comes from the ini file, but each node's
                            // devices come from the signals file through GetMBMDevicesInNodeV4.
                            int nodeCount = Convert.ToInt32(iniFile.IniReadValue("Modbus_TCP", "Maquinas"));
                            bool byteOrderFlag = !Convert.ToBoolean(Convert.ToInt32(V4Utils.ExtractV4Value(false, iniFile.IniReadValue("Modbus_TCP", "MSB_LSB"))));
                            bool zeroBasedAddress = V4Utils.ExtractV4Value(false, iniFile.IniReadValue("Modbus_TCP", "AddModBus")) == "0";
                            int j = 0;
                            while (j < nodeCount) {
                                MbmTcpNode mbmTcpNode = new MbmTcpNode();
                                mbmTcpNode.Index = j;
                                // Port and IP are required. A non-numeric port or an address
                                // IPAddress.Parse rejects throws, and the whole import returns
                                // false.
                                mbmTcpNode.Port = Convert.ToInt32(iniFile.IniReadValue("Modbus_TCP", "M" + (j + 1) + "-Port"));
                                mbmTcpNode.IPAddress = System.Net.IPAddress.Parse(iniFile.IniReadValue("Modbus_TCP", "M" + (j + 1) + "-IP"));
                                // The node's enabled flag is not stored on the node. It is passed
                                // to GetMBMDevicesInNodeV4 together with the node index.
                                bool isNodeEnabled = iniFile.IniReadValue("Modbus_TCP", "M" + (j + 1) + "-Activada").Contains("1");
                                mbmTcpNode.ContainedDevices = mExternal.GetMBMDevicesInNodeV4(signalsFile, mbmTcpNode.Index, isNodeEnabled);
                                mbmTcpNode.Description = iniFile.IniReadValue("Modbus_TCP", "M" + (j + 1) + "-Nom");
                                if (mbmTcpNode.Description == "") {
                                    mbmTcpNode.Description = "Node " + j;
                                }
                                mExternal._tcpNodes.Add(mbmTcpNode);
                                j++;
                            }
                            // Error rows from the file are created before the completion loop
                            // below. That loop tests for an existing fixed, virtual object per
                            // device and port, so devices covered by the file get no second pair.
                            ParseModbusTCPErrorSignalsV4(signalsFile);
                            // Same comm-error completion as for RTU, with port = node index + 1.
                            foreach (MbmTcpNode node in mExternal._tcpNodes) {
                                foreach (MbmDevice dev2 in node.ContainedDevices) {
                                    if (mExternal._mbmObjects.Where((MbmObject x) => (x.deviceIndex == dev2.Index && x.port == node.Index + 1) && (x.isFixed && x.isVirtual)).ToList().Count == 0) {
                                        int index2 = dev2.Index;
                                        int port2 = node.Index + 1;
                                        mInternal.CreateBacNetObject("Comm Error Device " + index2, BacnetType.BI, false, -1, 255, -1, -1, mInternal._bacObjects.Count, mInternal._bacObjects.Count, isFixed: true, isVirtual: true);
                                        mInternal.objectsCount++;
                                        mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, port2, index2, 255, 255, -1, 99, 255, -1, 0, -1, isFixed: true, isVirtual: true);
                                        mExternal.objectsCount++;
                                    }
                                }
                            }
                            // BACnet objects are parsed after the error signals, so they come
                            // after them in both lists.
                            mInternal.ParseObjectsFromModbusTCPProject(signalsFile, mExternal._tcpNodes);
                            // The Modbus signals are read from the same file after the BACnet
                            // ones. The pairs line up only if both parsers yield the same rows in
                            // the same order.
                            mExternal.ParseMBM_TCPObjectsFromBACV4(signalsFile, byteOrderFlag, zeroBasedAddress);
                            break;
                        }
                }
            }
            catch (Exception) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads V4 per-node error rows from the signals file. Data starts on line 5 (index 4),
        /// fields are tab separated, and only rows whose fourth field starts with "0" are used. For
        /// each matching row, every device of that node gets a fixed, virtual BACnet/Modbus pair.
        /// </summary>
        private void ParseModbusTCPErrorSignalsV4(string signalsFile)
        {
            // The whole file is read at once, and a missing file throws. The only caller is inside
            // ParseExternalProtocolFromV4's try block, so the import then returns false.
            string[] lines = System.IO.File.ReadAllLines(signalsFile);
            // Parsed only as a format check on the third line; the value is not used.
            Convert.ToInt32(lines[2].Split('=')[1]);
            // Indexes 0 to 3 are header lines. A file with four lines or fewer produces no error
            // rows.
            for (int i = 4; i < lines.Length; i++) {
                bool skip = false;
                // A matching row needs at least twelve tab-separated fields. A shorter row throws
                // when a missing field is read, and that fails the import.
                string[] fields = lines[i].Split('\t');
                if (!fields[3].StartsWith("0")) {
                    continue;
                }
                // The node ID in field 1 is 1-based, so ID 1 refers to _tcpNodes[0]. It is also
                // used below as the object's port.
                int nodeID = Convert.ToInt32(fields[1]);
                // Node IDs beyond the node count are skipped, but only after the remaining
                // fields have been parsed, so a malformed row still throws.
                if (nodeID > mExternal._tcpNodes.Count) {
                    skip = true;
                }
                // The type field holds "number-text"; only the number before the dash is kept.
                int bacType = Convert.ToInt32(fields[9].Split('-')[0]);
                // An empty units field keeps -1. Any other value must be an integer.
                int units = -1;
                if (fields[10] != "") {
                    units = Convert.ToInt32(fields[10]);
                }
                // A 1 anywhere in field 11 makes the created objects active.
                bool isActive = fields[11].Contains("1");
                if (skip) {
                    continue;
                }
                // One row produces one pair per device of the node. A node with three devices
                // yields three pairs, all named from field 7 and all on port nodeID.
                foreach (MbmDevice device in mExternal._tcpNodes[nodeID - 1].ContainedDevices) {
                    mInternal.CreateBacNetObject(fields[7], (BacnetType)bacType, isActive, -1, 255, -1, -1, mInternal._bacObjects.Count, mInternal._bacObjects.Count, isVirtual: true, isFixed: true, units, -1, false, "", -1, false);
                    mInternal.objectsCount++;
                    mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, nodeID, device.Index, 255, 255, 255, 99, 255, -1, 0, 255, isFixed: true, isVirtual: true);
                    mExternal.objectsCount++;
                }
            }
        }

        /// <summary>
        /// Maps each V4 conversion onto the project operation list. An equal existing operation is
        /// reused; otherwise a new one is appended and named "V4_" plus its index, for example
        /// "V4_3" when three operations already existed. The BACnet object gets it forward and the
        /// Modbus object inverted. ConfigID indexes both object lists directly, which relies on
        /// config ID equalling list position. An empty or null list is a no-op, and both paths
        /// return true.
        /// </summary>
        internal override bool CreateAndAssignV4Conversions(List<ConversionV4> discoveredConversions)
        {
            if (discoveredConversions != null && discoveredConversions.Any()) {
                foreach (ConversionV4 discoveredConversion in discoveredConversions) {
                    // Only mOperations is searched. V4 conversions are matched against operations,
                    // not filters.
                    int conversionIndex = -1;
                    foreach (Conversion mOperation in mOperations) {
                        if (JalvirixConversion.CheckThisConversionEqual(discoveredConversion.Conversion, mOperation)) {
                            conversionIndex = mOperations.IndexOf(mOperation);
                            break;
                        }
                    }
                    if (conversionIndex == -1) {
                        conversionIndex = mOperations.Count;
                        mOperations.Add(new Conversion(discoveredConversion.Conversion) {
                            Description = "V4_" + conversionIndex
                        });
                    }
                    // An out-of-range ConfigID throws ArgumentOutOfRangeException. Nothing here
                    // catches it, so it reaches the caller.
                    mInternal._bacObjects[discoveredConversion.ConfigID].OperationIDs.Add(new ConversionId() {
                        IsInverted = false,
                        ConversionIndex = (short)conversionIndex
                    });
                    mExternal._mbmObjects[discoveredConversion.ConfigID].operationIDs.Add(new ConversionId() {
                        IsInverted = true,
                        ConversionIndex = (short)conversionIndex
                    });
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Delegates to the BACnet side, which reports success and fills the message on failure.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// The slave side builds its node through its CreateInternalXBLNode method. It is asked for
        /// the extra node whether or not ExtraProtocol selects it.
        /// </summary>
        public override bool CreateExtraXBLNode(out XblNode internalNode, out string messageError)
        {
            return mExtraMBS.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool ExtraProtocolEnabled()
        {
            // The slave tab is offered for every project of this type. PreXBLActions decides from
            // ExtraProtocol whether the slave side takes part in a build.
            return true;
        }

        /// <summary>
        /// Builds the "enabled" lists that feed the configuration file. It keeps active objects on
        /// enabled devices, splits real signals from virtual error signals, and resolves the cross
        /// IDs between the BACnet and Modbus tables. It delegates entirely to
        /// PreXBLActionsWithExtra when the Modbus slave side is on. Any exception is logged and
        /// reported as false with a resource message.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            try {
                // With the slave side on, the whole build moves to PreXBLActionsWithExtra.
                // Exceptions there are still caught and reported by the catch below.
                if (ExtraProtocol == Extra_Protocol.MBS) {
                    PreXBLActionsWithExtra();
                    return true;
                }
                // Every derived list is recreated, so nothing from a previous build remains. The
                // full object lists are only read in this method, never modified.
                mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                mInternal._errorSignals = new List<BACNetSrvObject>();
                mExternal._enabledMbmObjects = new List<MbmObject>();
                mExternal._enabledDevices = new List<MbmDevice>();
                mExternal._enabledTCPNodes = new List<MbmTcpNode>();
                mExternal._enabledMBMErrorObjects = new List<MbmObject>();
                // -1 means no poll read signal. It changes only if one of the loops below finds
                // one.
                mExternal.idxPollReadSignal = -1;
                for (int i = 0; i < mInternal._bacObjects.Count; i++) {
                    // Real signals: each side's external ID starts as its position in its own
                    // enabled list. Both lists grow together, so at this point position n on one
                    // side matches position n on the other.
                    if (mInternal._bacObjects[i].Active && !mInternal._bacObjects[i].IsVirtual && mExternal.IsEnabledDevice(mExternal._mbmObjects[i])) {
                        // Objects that are inactive or whose Modbus side belongs to a disabled
                        // device are left out of both enabled lists.
                        BACNetSrvObject bacObject = new BACNetSrvObject(mInternal._bacObjects[i]);
                        bacObject.ExternalID = (short)mInternal._enabledBacObjects.Count;
                        mInternal._enabledBacObjects.Add(bacObject);
                        MbmObject mbmObject = new MbmObject(mExternal._mbmObjects[i]);
                        mbmObject.externalID = (short)mExternal._enabledMbmObjects.Count;
                        mExternal._enabledMbmObjects.Add(mbmObject);
                    }
                    else if (mInternal._bacObjects[i].Active && mInternal._bacObjects[i].IsVirtual && mExternal.IsEnabledDevice(mExternal._mbmObjects[i])) {
                        MbmObject errorObject = new MbmObject(mExternal._mbmObjects[i]);
                        errorObject.externalID = (short)mExternal._enabledMBMErrorObjects.Count;
                        mExternal._enabledMBMErrorObjects.Add(errorObject);
                    }
                }
                // Must run before the next loop, which looks devices up in _enabledDevices.
                mExternal.CreateEnabledDevicesList();
                for (int j = 0; j < mInternal._bacObjects.Count; j++) {
                    if (!mInternal._bacObjects[j].Active || !mExternal.IsEnabledDevice(mExternal._mbmObjects[j]) || !mInternal._bacObjects[j].IsVirtual) {
                        continue;
                    }
                    // Finds the error entry added in the first pass for this config ID. The loop
                    // conditions match that pass, so the entry exists.
                    MbmObject temp = new MbmObject(mExternal._enabledMBMErrorObjects.Find((MbmObject x) => x.configID == j));
                    // port holds the node index, 0 for RTU, and is matched against the device's
                    // NodeIndex.
                    int portIndex = temp.port;
                    int deviceIndex = temp.deviceIndex;
                    // -1 when no enabled device has this node and index. Control then falls
                    // through to the poll read signal path below.
                    int devIndex = mExternal._enabledDevices.FindIndex((MbmDevice x) => x.NodeIndex == portIndex && x.Index == deviceIndex);
                    // A virtual object tied to an enabled device is that device's comm-error
                    // signal; the device keeps the BACnet object ID in ErrExternalID, which the
                    // loop below turns into a table index.
                    if (devIndex != -1) {
                        BACNetSrvObject errorSignal = new BACNetSrvObject(mInternal._bacObjects[j]);
                        errorSignal.ExternalID = -1;
                        mInternal._errorSignals.Add(errorSignal);
                        MbmDevice mbmDevice = new MbmDevice(mExternal._enabledDevices[devIndex]);
                        mbmDevice.ErrExternalID = errorSignal.ObjectID;
                        mExternal._enabledDevices[devIndex] = mbmDevice;
                        continue;
                    }
                    // A virtual object with no matching device is taken as the poll "currently
                    // read" signal, and its object ID is remembered in idxPollReadSignal.
                    BACNetSrvObject readSignal = new BACNetSrvObject(mInternal._bacObjects[j]);
                    // Comm-error signals get ExternalID -1. The read signal instead gets an ID
                    // computed from its Modbus object and the enabled devices.
                    readSignal.ExternalID = JalvirixMb.ConstructMBMExternalID(temp, -1, mExternal._enabledDevices);
                    mInternal._errorSignals.Add(readSignal);
                    // If several virtual objects have no device, the last one processed sets
                    // idxPollReadSignal.
                    mExternal.idxPollReadSignal = readSignal.ObjectID;
                }
                // The enabled BACnet list is put in object ID order before the auxiliary ID table
                // is filled, because the indexes below refer to that table.
                mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy((BACNetSrvObject x) => x.ObjectID).ToList();
                // From here the cross IDs point at positions k in _bacObjectIdTable, not at
                // positions in the enabled BACnet list.
                mInternal.FillBacOnbjectAuxTable();
                for (int k = 0; k < mInternal._bacObjectIdTable.Count; k++) {
                    int externalID = mInternal._bacObjectIdTable[k].externalID;
                    // -1 and 65535 both mean the entry has no Modbus counterpart.
                    if (externalID != -1 && externalID != 65535) {
                        // An external ID beyond the Modbus list is taken as the poll read signal,
                        // whose position is recorded instead.
                        if (externalID > mExternal._enabledMbmObjects.Count) {
                            mExternal.idxPollReadSignal = k;
                            continue;
                        }
                        // For example, if table entry 5 holds external ID 2, the enabled Modbus
                        // object 2 gets externalID 5.
                        MbmObject mbmObject3 = new MbmObject(mExternal._enabledMbmObjects[externalID]);
                        // The Modbus entry now points at the BACnet entry's position k in the ID
                        // table.
                        mbmObject3.externalID = (short)k;
                        mExternal._enabledMbmObjects[externalID] = mbmObject3;
                    }
                }
                for (int l = 0; l < mExternal._enabledDevices.Count; l++) {
                    MbmDevice tempDev = new MbmDevice(mExternal._enabledDevices[l]);
                    // Replaces the stored object ID with its index in the ID table, or -1 if not
                    // found.
                    tempDev.ErrExternalID = mInternal._bacObjectIdTable.FindIndex((BACNetObjectIDStruct x) => x.objectID == tempDev.ErrExternalID);
                    mExternal._enabledDevices[l] = tempDev;
                }
                // After sorting, each Modbus position m is written back into the matching BACnet
                // object, so both directions refer to final positions.
                mExternal.SortMBMArray();
                for (int m = 0; m < mExternal._enabledMbmObjects.Count; m++) {
                    int externalID2 = mExternal._enabledMbmObjects[m].externalID;
                    // Entries still holding -1 are skipped. Any other value is taken as a position
                    // in the ID table.
                    if (externalID2 != -1) {
                        int objID = mInternal._bacObjectIdTable[externalID2].objectID;
                        // The object is found by object ID, because the enabled list was re-sorted
                        // and positions changed since the first pass.
                        BACNetSrvObject item = new BACNetSrvObject(mInternal._enabledBacObjects.Find((BACNetSrvObject x) => x.ObjectID == objID));
                        item.ExternalID = (short)m;
                        int index = mInternal._enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ObjectID == objID);
                        mInternal._enabledBacObjects[index] = item;
                    }
                }
                // Resets the notification-class ID counter, so that rebuilding the alarm tables
                // always numbers from zero.
                mInternal.ncProcIdGenerator = 0;
                // The alarm, conversion and state tables are built last, from enabled lists whose
                // order and cross IDs are now final.
                mInternal.CreateAlarmFaultTables();
                // CreateConversionsTable overwrites each enabled object's ConversionID with an
                // index into the freshly rebuilt activeConversions.
                CreateConversionsTable();
                mInternal.CreateStatesTable();
                mExternal._enabledPollRecords = new List<PollRecord>();
                // Poll records are regenerated only when enabled; otherwise the list stays empty.
                if (mExternal.enabledPollRecords) {
                    mExternal._enabledPollRecords = mExternal.GenerateAllPollRecords(mExternal.pollRecordMaxReg, mExternal.pollRecordMissReg);
                }
            }
            catch (Exception er) {
                // The lists already rebuilt before the failure keep their partial contents. Only
                // the result and message tell the caller that the build failed.
                JalvirixLog.WriteError(er);
                messageError = Resources.error_preXBLActions;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Variant of PreXBLActions used when the Modbus slave side is present. Every link between
        /// the three sides goes through mLinkTable. Unlike the plain path, virtual objects keep a
        /// BACnet entry in the enabled list. Each BACnet object also gets a slave object at a
        /// running register address.
        /// </summary>
        internal void PreXBLActionsWithExtra()
        {
            // A new table is created for each build, so link items from an earlier build are not
            // carried over.
            mLinkTable = new LinkTable();
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mInternal._errorSignals = new List<BACNetSrvObject>();
            mExternal._enabledMbmObjects = new List<MbmObject>();
            mExternal._enabledMBMErrorObjects = new List<MbmObject>();
            mExternal._enabledDevices = new List<MbmDevice>();
            mExternal._enabledTCPNodes = new List<MbmTcpNode>();
            mExtraMBS.MbsObjects = new List<MbsObject>();
            mExtraMBS.EnabledMbsObjects = new List<MbsObject>();
            mExternal.idxPollReadSignal = -1;
            // Running slave register address, starting at 0 for the first enabled object.
            int mbsAddress = 0;
            for (int i = 0; i < mInternal._bacObjects.Count; i++) {
                if (mInternal._bacObjects[i].Active && mExternal.IsEnabledDevice(mExternal._mbmObjects[i])) {
                    BACNetSrvObject bacObject = new BACNetSrvObject(mInternal._bacObjects[i]);
                    bacObject.ExternalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(bacObject);
                    if (mInternal._bacObjects[i].IsVirtual) {
                        MbmObject errorObject = new MbmObject(mExternal._mbmObjects[i]);
                        // Both Modbus lists use the BACnet enabled position as their initial
                        // external ID.
                        errorObject.externalID = (short)(mInternal._enabledBacObjects.Count - 1);
                        mExternal._enabledMBMErrorObjects.Add(errorObject);
                    }
                    else {
                        MbmObject mbmObject = new MbmObject(mExternal._mbmObjects[i]);
                        mbmObject.externalID = (short)(mInternal._enabledBacObjects.Count - 1);
                        mExternal._enabledMbmObjects.Add(mbmObject);
                    }
                    // The slave object is built from the full BACnet object at the current
                    // address. Its externalID becomes a link index later, in CreateLinkTables.
                    MbsObject mbsObject = mExtraMBS.CreateMBSObjectExtra(mInternal._bacObjects[i], mbsAddress);
                    mExtraMBS.EnabledMbsObjects.Add(mbsObject);
                    // With FormatExtra 1 each object takes two slave addresses, so three objects
                    // get addresses 0, 2 and 4 instead of 0, 1 and 2.
                    if (mExtraMBS.FormatExtra == 1) {
                        mbsAddress++;
                    }
                    mbsAddress++;
                }
            }
            // Conversion IDs must exist before they are copied to the slave objects and used to
            // create the link items.
            CreateConversionsTable();
            for (int j = 0; j < mInternal._enabledBacObjects.Count; j++) {
                // Slave objects were added in step with the BACnet enabled list, so the same index
                // j refers to the same signal.
                mExtraMBS.EnabledMbsObjects[j].conversionID = mInternal._enabledBacObjects[j].ConversionID;
            }
            // Devices are listed after the objects are collected. CreateLinkTables then replaces
            // each device's ErrExternalID with the index of its read link item.
            mExternal.CreateEnabledDevicesList();
            // Link items are created only after the enabled devices list exists, since devices
            // also get link items.
            CreateLinkTables();
            // First pass: external IDs now hold link item indexes, and each is pointed at the
            // BACnet object ID.
            for (int k = 0; k < mInternal._enabledBacObjects.Count; k++) {
                if (mInternal._enabledBacObjects[k].IsVirtual) {
                    // The error list has its own order, so the error entry is found by config ID
                    // rather than by k.
                    int errorIndex = mExternal._enabledMBMErrorObjects.FindIndex((MbmObject x) => x.configID == mInternal._enabledBacObjects[k].ConfigID);
                    int deviceIndex = mExternal._enabledMBMErrorObjects[errorIndex].deviceIndex;
                    int idx;
                    // deviceIndex -1 marks the poll read signal rather than a device comm error.
                    if (deviceIndex != -1) {
                        // deviceIndex is used directly as a position in _enabledDevices, so it
                        // must match that list's order.
                        idx = mExternal._enabledDevices[deviceIndex].ErrExternalID;
                        mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[k].ObjectID);
                    }
                    else {
                        idx = mExternal.idxPollReadSignal;
                        mLinkTable.UpdateLinkTable(idx, mInternal._enabledBacObjects[k].ObjectID);
                    }
                }
                else {
                    // A non-virtual object links to both its Modbus master object and its slave
                    // object, each found by config ID.
                    int index2 = mExternal._enabledMbmObjects.FindIndex((MbmObject x) => x.configID == mInternal._enabledBacObjects[k].ConfigID);
                    int externalID = mExternal._enabledMbmObjects[index2].externalID;
                    mLinkTable.UpdateLinkTable(externalID, mInternal._enabledBacObjects[k].ObjectID);
                    index2 = mExtraMBS.EnabledMbsObjects.FindIndex((MbsObject x) => x.configID == mInternal._enabledBacObjects[k].ConfigID);
                    externalID = mExtraMBS.EnabledMbsObjects[index2].externalID;
                    mLinkTable.UpdateLinkTable(externalID, mInternal._enabledBacObjects[k].ObjectID);
                }
            }
            // After sorting, links are refreshed with the final BACnet positions l.
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy((BACNetSrvObject x) => x.ObjectID).ToList();
            mInternal.FillBacOnbjectAuxTable();
            for (int l = 0; l < mInternal._enabledBacObjects.Count; l++) {
                if (mInternal._enabledBacObjects[l].IsVirtual) {
                    int errorIndex = mExternal._enabledMBMErrorObjects.FindIndex((MbmObject x) => x.configID == mInternal._enabledBacObjects[l].ConfigID);
                    int deviceIndex = mExternal._enabledMBMErrorObjects[errorIndex].deviceIndex;
                    int idx2;
                    if (deviceIndex != -1) {
                        idx2 = mExternal._enabledDevices[deviceIndex].ErrExternalID;
                        mLinkTable.UpdateLinkTable(idx2, l);
                    }
                    else {
                        idx2 = mExternal.idxPollReadSignal;
                        mLinkTable.UpdateLinkTable(idx2, l);
                    }
                    // In this pass virtual objects also update their slave link, which the first
                    // pass did not do for them.
                    errorIndex = mExtraMBS.EnabledMbsObjects.FindIndex((MbsObject x) => x.configID == mInternal._enabledBacObjects[l].ConfigID);
                    idx2 = mExtraMBS.EnabledMbsObjects[errorIndex].externalID;
                    mLinkTable.UpdateLinkTable(idx2, l);
                }
                else {
                    int index3 = mExternal._enabledMbmObjects.FindIndex((MbmObject x) => x.configID == mInternal._enabledBacObjects[l].ConfigID);
                    int idx2 = mExternal._enabledMbmObjects[index3].externalID;
                    mLinkTable.UpdateLinkTable(idx2, l);
                    index3 = mExtraMBS.EnabledMbsObjects.FindIndex((MbsObject x) => x.configID == mInternal._enabledBacObjects[l].ConfigID);
                    idx2 = mExtraMBS.EnabledMbsObjects[index3].externalID;
                    mLinkTable.UpdateLinkTable(idx2, l);
                }
            }
            mExternal.SortMBMArray();
            // Sorting changed the Modbus positions, so each non-virtual Modbus object's links are
            // refreshed with its final position m.
            for (int m = 0; m < mExternal._enabledMbmObjects.Count; m++) {
                if (!mExternal._enabledMbmObjects[m].isVirtual) {
                    int index4 = mInternal._enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ConfigID == mExternal._enabledMbmObjects[m].configID);
                    // At this point ExternalID holds the BACnet object's read link index from
                    // CreateLinkTables.
                    int externalID2 = mInternal._enabledBacObjects[index4].ExternalID;
                    mLinkTable.UpdateLinkTable(externalID2, m);
                    index4 = mExtraMBS.EnabledMbsObjects.FindIndex((MbsObject x) => x.configID == mExternal._enabledMbmObjects[m].configID);
                    externalID2 = mExtraMBS.EnabledMbsObjects[index4].externalID;
                    // The slave side's Modbus-facing link uses externalID + 1; CreateLinkTables
                    // creates two items per object, and the second one is the write item.
                    mLinkTable.UpdateLinkTable(externalID2 + 1, m);
                }
            }
            // Links for the poll read signal use the device-independent Modbus external ID.
            for (int n = 0; n < mExternal._enabledMBMErrorObjects.Count; n++) {
                // Only the device-less error entry, the poll read signal, is handled here. Device
                // comm-error entries were linked through ErrExternalID in the passes above.
                if (mExternal._enabledMBMErrorObjects[n].deviceIndex == -1) {
                    int index5 = mInternal._enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ConfigID == mExternal._enabledMBMErrorObjects[n].configID);
                    int externalID3 = mInternal._enabledBacObjects[index5].ExternalID;
                    mLinkTable.UpdateLinkTable(externalID3, JalvirixMb.ConstructMBMExternalID(mExternal._enabledMBMErrorObjects[n], -1, mExternal._enabledDevices));
                    index5 = mExtraMBS.EnabledMbsObjects.FindIndex((MbsObject x) => x.configID == mExternal._enabledMBMErrorObjects[n].configID);
                    externalID3 = mExtraMBS.EnabledMbsObjects[index5].externalID;
                    mLinkTable.UpdateLinkTable(externalID3 + 1, JalvirixMb.ConstructMBMExternalID(mExternal._enabledMBMErrorObjects[n], -1, mExternal._enabledDevices));
                }
            }
            // The last pass links every slave object, by its position mbsIndex, from the write
            // (+1) items of its BACnet source and its Modbus source.
            for (int mbsIndex = 0; mbsIndex < mExtraMBS.EnabledMbsObjects.Count; mbsIndex++) {
                if (mExtraMBS.EnabledMbsObjects[mbsIndex].isVirtual) {
                    int foundIndex = mInternal._enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ConfigID == mExtraMBS.EnabledMbsObjects[mbsIndex].configID);
                    int linkID = mInternal._enabledBacObjects[foundIndex].ExternalID;
                    // Slave-side links also use the second (+1) item of each pair.
                    mLinkTable.UpdateLinkTable(linkID + 1, mbsIndex);
                    foundIndex = mExternal._enabledMBMErrorObjects.FindIndex((MbmObject x) => x.configID == mExtraMBS.EnabledMbsObjects[mbsIndex].configID);
                    int deviceIndex = mExternal._enabledMBMErrorObjects[foundIndex].deviceIndex;
                    int idx3;
                    if (deviceIndex != -1) {
                        idx3 = mExternal._enabledDevices[deviceIndex].ErrExternalID;
                        mLinkTable.UpdateLinkTable(idx3 + 1, mbsIndex);
                    }
                    else {
                        idx3 = mExternal.idxPollReadSignal;
                        mLinkTable.UpdateLinkTable(idx3 + 1, mbsIndex);
                    }
                }
                else {
                    int foundIndex = mInternal._enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ConfigID == mExtraMBS.EnabledMbsObjects[mbsIndex].configID);
                    int linkID = mInternal._enabledBacObjects[foundIndex].ExternalID;
                    mLinkTable.UpdateLinkTable(linkID + 1, mbsIndex);
                    foundIndex = mExternal._enabledMbmObjects.FindIndex((MbmObject x) => x.configID == mExtraMBS.EnabledMbsObjects[mbsIndex].configID);
                    linkID = mExternal._enabledMbmObjects[foundIndex].externalID;
                    mLinkTable.UpdateLinkTable(linkID + 1, mbsIndex);
                }
            }
            // Same closing steps as the plain path. CreateConversionsTable runs a second time
            // here, so the ConversionIDs follow the sorted lists.
            mInternal.ncProcIdGenerator = 0;
            mInternal.CreateAlarmFaultTables();
            CreateConversionsTable();
            mInternal.CreateStatesTable();
            mExternal._enabledPollRecords = new List<PollRecord>();
            if (mExternal.enabledPollRecords) {
                mExternal._enabledPollRecords = mExternal.GenerateAllPollRecords(mExternal.pollRecordMaxReg, mExternal.pollRecordMissReg);
            }
        }

        /// <summary>
        /// Creates two link items per entry, a read item and a write item, and replaces each
        /// entry's external ID with the read item's index. The write item is therefore always the
        /// next index, which is why callers use ID + 1. 255 stands for "no conversion" on a write
        /// item.
        /// </summary>
        private void CreateLinkTables()
        {
            // Clearing first drops any items already in the table, so only this build's read/write
            // pairs exist.
            mLinkTable.ClearTable();
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++) {
                BACNetSrvObject bacObject = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                bacObject.UseLinkTables = true;
                // The first argument differs by side: 1 for BACnet read items, 0 for Modbus,
                // device, poll and slave read items, 2 for write items except the slave's, which
                // uses 1.
                int linkID = mLinkTable.CreateNewLinkItem(1, bacObject.ExternalID, bacObject.ConversionID, false);
                mLinkTable.CreateNewLinkItem(2, bacObject.ExternalID, 255, true);
                bacObject.ExternalID = linkID;
                mInternal._enabledBacObjects[i] = bacObject;
            }
            for (int j = 0; j < mExternal._enabledMbmObjects.Count; j++) {
                MbmObject mbmObject = new MbmObject(mExternal._enabledMbmObjects[j]);
                mbmObject.useLinkTables = true;
                // Modbus write items keep the object's conversion, while BACnet write items use
                // 255.
                int linkID = (short)mLinkTable.CreateNewLinkItem(0, mbmObject.externalID, mbmObject.conversionID, false);
                mLinkTable.CreateNewLinkItem(2, mbmObject.externalID, mbmObject.conversionID, true);
                mbmObject.externalID = (short)linkID;
                mExternal._enabledMbmObjects[j] = mbmObject;
            }
            for (int k = 0; k < mExternal._enabledDevices.Count; k++) {
                // Devices are modified through the list element itself, while objects are replaced
                // by newly constructed objects.
                mExternal._enabledDevices[k].UseLinkTables = true;
                int linkID = (short)mLinkTable.CreateNewLinkItem(0, mExternal._enabledDevices[k].ErrExternalID, 255, false);
                mLinkTable.CreateNewLinkItem(2, mExternal._enabledDevices[k].ErrExternalID, 255, true);
                mExternal._enabledDevices[k].ErrExternalID = (short)linkID;
            }
            // The poll read signal only gets link items when it is enabled in the options.
            if (mExternal.pollEnableReadSignal) {
                mExternal.useLinkTablesidxPollReadSignal = true;
                int linkID = (short)mLinkTable.CreateNewLinkItem(0, mExternal.idxPollReadSignal, 255, false);
                mLinkTable.CreateNewLinkItem(2, mExternal.idxPollReadSignal, 255, true);
                mExternal.idxPollReadSignal = (short)linkID;
            }
            for (int l = 0; l < mExtraMBS.EnabledMbsObjects.Count; l++) {
                MbsObject mbsObject = new MbsObject(mExtraMBS.EnabledMbsObjects[l]);
                mbsObject.useLinkTables = true;
                int linkID = (short)mLinkTable.CreateNewLinkItem(0, mbsObject.externalID, 255, false);
                // The slave write item carries the slave object's conversion, the reverse of the
                // BACnet and Modbus pairs, where the read item carries it.
                mLinkTable.CreateNewLinkItem(1, mbsObject.externalID, mbsObject.conversionID, true);
                mbsObject.externalID = (short)linkID;
                mExtraMBS.EnabledMbsObjects[l] = mbsObject;
            }
        }

        /// <summary>
        /// Rebuilds activeConversions from the enabled objects and stores each object's index into
        /// it. 255 means no conversion. For BACnet objects, filters count only on non-input
        /// objects, while operations always count: the &amp;&amp; binds before the ||.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++) {
                int conversionID = 255;
                if (!JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]) && mInternal._enabledBacObjects[i].FilterIDs.Count > 0 || mInternal._enabledBacObjects[i].OperationIDs.Count > 0) {
                    // The returned index, which points into activeConversions, is stored as the
                    // object's ConversionID.
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].FilterIDs, mInternal._enabledBacObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }
                BACNetSrvObject bacObject = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                bacObject.ConversionID = (short)conversionID;
                mInternal._enabledBacObjects[i] = bacObject;
            }
            for (int j = 0; j < mExternal._enabledMbmObjects.Count; j++) {
                int conversionID2 = 255;
                // Modbus objects count filters regardless of whether they read or write, unlike
                // BACnet objects.
                if (mExternal._enabledMbmObjects[j].filterIDs.Count > 0 || mExternal._enabledMbmObjects[j].operationIDs.Count > 0) {
                    conversionID2 = JalvirixConversion.CreateConversionList(mExternal._enabledMbmObjects[j].filterIDs, mExternal._enabledMbmObjects[j].operationIDs, mFilters, mOperations, activeConversions);
                }
                MbmObject mbmObject = new MbmObject(mExternal._enabledMbmObjects[j]);
                mbmObject.conversionID = (short)conversionID2;
                mExternal._enabledMbmObjects[j] = mbmObject;
            }
        }

        /// <summary>
        /// Returns the object list to config ID order after the file has been built.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            try {
                // Sorting by ConfigID restores the layout where position equals config ID, which
                // index-based code such as CheckObjects and DeleteObject depends on.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy((BACNetSrvObject x) => x.ConfigID).ToList();
                return true;
            }
            catch (Exception e) {
                JalvirixLog.WriteError(e);
                messageError = Resources.error_postXBLActions;
                return false;
            }
        }

        /// <summary>
        /// xblInfo positions 2 and 3 hold the BACnet and Modbus nodes; a shorter list is caught and
        /// reported as false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            try {
                // The double cast through object compiles whatever the static relation between
                // XblElement and XblNode is. A wrong runtime type throws InvalidCastException and
                // is reported as false.
                mInternal.UpdateBACNetParametersFromXBL((XblNode)(object)xblInfo[2]);
                mExternal.UpdateMBMParametersFromXBL((XblNode)(object)xblInfo[3]);
            }
            catch (Exception e) {
                JalvirixLog.WriteError("UpdateProjectParametersFromXBL", e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a numeric licence to the object limit used on both sides. Unknown values give -1,
        /// which CheckLicense treats as unlimited. A non-numeric string throws from
        /// Convert.ToInt32.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int license = Convert.ToInt32(appLicense);
            if (licenseType == 0) {
                switch (license) {
                    case 100:
                        mInternal.maxObjects = 100;
                        mExternal.maxObjects = 100;
                        return;
                    case 250:
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        return;
                    case 600:
                        mInternal.maxObjects = 600;
                        mExternal.maxObjects = 600;
                        return;
                    case 1200:
                        mInternal.maxObjects = 1200;
                        mExternal.maxObjects = 1200;
                        return;
                    case 3000:
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        return;
                }
                // For example "500" matches no case and removes the limit on both sides.
                mInternal.maxObjects = -1;
                mExternal.maxObjects = -1;
            }
        }

        /// <summary>
        /// Index 1 to 3 sets a fixed limit. Any other index clears the limit and then, if given,
        /// applies the device licence through UpdateProjectLicense.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex) {
                case 1:
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    return;
                case 2:
                    // Index 2 gives 500, a limit that UpdateProjectLicense does not offer.
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    return;
                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    return;
            }
            mInternal.maxObjects = -1;
            mExternal.maxObjects = -1;
            // With a null device licence the limit stays removed.
            if (deviceLicense != null) {
                UpdateProjectLicense(deviceLicense);
            }
        }

        /// <summary>
        /// Counts active flags only, including virtual objects and objects on disabled devices.
        /// CheckLicense counts active objects on enabled devices instead.
        /// </summary>
        public override int GetActiveSignals()
        {
            int activeCount = 0;
            foreach (BACNetSrvObject mBacObject in mInternal._bacObjects) {
                if (mBacObject.Active) {
                    activeCount++;
                }
            }
            return activeCount;
        }

        public override int GetMaxSignals()
        {
            // -1 is returned when no limit is set.
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Always "-" for this project type.
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            return "-";
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The sender is replaced by an empty string, so subscribers cannot tell which side
            // raised the refresh.
            UpdateSignalsGridView((object)"", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if a side raises this event with any sender
            // other than a CellModificationModel.
            CellModificationModel model = (CellModificationModel)sender;
            UpdateThisSignalGridView(model, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave((object)"", e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        /// <summary>
        /// Sets which cells of a grid row may be edited. Fixed objects lock their type, units, COV
        /// and all Modbus addressing cells. Bit and bit-length cells are editable only for formats
        /// whose text starts with "4", and those formats lock the data length instead. Cell 0 holds
        /// the 1-based object number.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            // A row showing object number 1 maps to list position 0.
            int objectIndex = Convert.ToInt32(newDataRow.Cells[0].Value) - 1;
            // With automatic names the name column is regenerated by UpdateBacName, so typing in
            // it is blocked.
            if (mInternal.autoBacName) {
                newDataRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            }
            else {
                newDataRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;
            }
            if (mInternal._bacObjects[objectIndex].IsFixed) {
                newDataRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_COVINCREMENT].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_READ].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_WRITE].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_FORMAT].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_BYTEORDER].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_ADDRESS].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_BIT].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_BITLENGHT].ReadOnly = true;
                // The cell just past the Modbus columns is the conversion button added by
                // PopulateExtraParameters.
                newDataRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }
            // This check only locks cells. For fixed rows the bit cells stay read-only even when
            // the format starts with "4", because the branch above already locked them.
            if (!newDataRow.Cells[mInternal.columnsCount + mExternal.COL_FORMAT].Value.ToString().StartsWith("4")) {
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_BIT].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_BITLENGHT].ReadOnly = true;
            }
            else {
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].ReadOnly = true;
            }
            return newDataRow;
        }

        /// <summary>
        /// Builds one grid row per object from both sides plus the conversion cells. Rows of
        /// disabled devices get the disabled fore colour, and virtual rows a distinct back colour.
        /// On any exception rows is null and the message carries the exception text.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            new List<string[]>();
            _ = new string[mInternal.columnsCount];
            _ = new string[mExternal.columnsCount];
            List<DataGridViewRow> rows2 = new List<DataGridViewRow>();
            try {
                // Loops over objectsCount, which must match the list sizes, because every side
                // reads its entry at the same i.
                for (int i = 0; i < mInternal.objectsCount; i++) {
                    DataGridViewRow row = new DataGridViewRow();
                    // Cells are appended in the order BACnet, Modbus, conversion text, conversion
                    // button. Column offsets such as mInternal.columnsCount + COL_x assume this
                    // layout.
                    mInternal.PopulateRow(ref row, i);
                    mExternal.PopulateRow(ref row, i);
                    PopulateExtraParameters(ref row, i);
                    // Runs after PopulateExtraParameters because the fixed-object branch locks the
                    // conversion button cell added there.
                    CheckThisRowSpecific(row, -1);
                    Color color;
                    if (!mExternal.IsEnabledDevice(mExternal._mbmObjects[i])) {
                        color = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else {
                        color = JalvirixColors.FORE_CELL_ENABLED;
                    }
                    foreach (DataGridViewCell cell in row.Cells) {
                        // Virtual rows get the virtual back colour. Otherwise a true value in cell
                        // 1 gives white, and a false value keeps the default.
                        if (mInternal._bacObjects[i].IsVirtual) {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(row.Cells[1].Value)) {
                            cell.Style.BackColor = System.Drawing.Color.White;
                        }
                        cell.Style.ForeColor = color;
                    }
                    rows2.Add(row);
                    // Visibility is applied after the row is added, so hidden rows are still
                    // returned to the caller.
                    ApplyRowVisualization(row, i);
                }
            }
            catch (Exception ex) {
                // Rows built before the failure are discarded too.
                errorMessage = Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }
            rows = rows2;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Summary rows combine all three sides. Rows whose cell count does not match the three
        /// column counts are left out, and on an error the whole list is emptied after the message
        /// is shown.
        /// </summary>
        public override List<DataGridViewRow> PopulateSummaryGridView()
        {
            new List<string[]>();
            Exception ex = null;
            _ = new string[mInternal.columnsCount];
            _ = new string[mExternal.columnsCount];
            _ = new string[mExtraMBS.columnsCount];
            List<DataGridViewRow> list = new List<DataGridViewRow>();
            try {
                for (int i = 0; i < mInternal.objectsCount; i++) {
                    DataGridViewRow row = new DataGridViewRow();
                    mInternal.PopulateRow(ref row, i);
                    mExternal.PopulateRow(ref row, i);
                    // PopulateExtraRow adds the slave-side cells for object i after the BACnet and
                    // Modbus cells.
                    mExtraMBS.PopulateExtraRow(ref row, i);
                    if (row.Cells.Count != mInternal.columnsCount + mExternal.columnsCount + mExtraMBS.columnsCount) {
                        continue;
                    }
                    foreach (DataGridViewCell cell in row.Cells) {
                        if (Convert.ToBoolean(row.Cells[1].Value)) {
                            cell.Style.BackColor = System.Drawing.Color.White;
                        }
                    }
                    list.Add(row);
                }
            }
            catch (Exception ex2) {
                ex = ex2;
            }
            if (ex != null) {
                JalvirixLog.WriteError(Resources.message_errorDataGrid, ex);
                // Application.OpenForms[0] is used as the owner, so at least one form must be open
                // when an error occurs.
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                list.Clear();
            }
            return list;
        }

        /// <summary>
        /// Adds the conversion text cell and its edit button. The click handler re-reads the object
        /// index from the selected row's first cell rather than using the captured i, so it still
        /// targets the right object after rows move. The text cell is expected directly left of the
        /// button.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell dataGridViewTextButtonCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
            dataGridViewTextBoxCell.Value = "";
            dataGridViewTextButtonCell = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
                {
                    Control control = (Control)o;
                    // The cast requires the button control's grandparent to be the DataGridView.
                    DataGridView grid = (DataGridView)control.Parent.Parent;
                    // The first selected cell is taken as the clicked one, so the button's own
                    // cell must be selected when it is clicked.
                    DataGridViewCell dataGridViewCell = grid.SelectedCells[0];
                    i = Convert.ToInt32(dataGridViewCell.OwningRow.Cells[0].Value) - 1;
                    // The text cell is read from grid row i, so grid row i must show object i for
                    // the right cell to be updated.
                    DataGridViewCell dataGridViewCell2 = grid.Rows[i].Cells[dataGridViewCell.ColumnIndex - 1];
                    ConversionObject internalObject = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                    ConversionObject externalObject = JalvirixConversion.GetConversionObject(mExternal._mbmObjects[i]);
                    // The dialog gets the current filter and operation lists, both objects'
                    // conversions and the MAP tables. Nothing changes unless it reports
                    // saveResults.
                    using (frmSelectConversion dlg = new frmSelectConversion(mFilters, mOperations, internalObject, externalObject, Internal_Protocol.BACNET, External_Protocol.MBM, mInternal._MAPTables, mInternal._bacObjects[i].MapIndex, JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i]))) {
                        ((System.Windows.Forms.Form)dlg).ShowDialog();
                        if (dlg.saveResults) {
                            mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], dlg.InternalObject, dlg.MAPIndex);
                            mExternal._mbmObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._mbmObjects[i], dlg.ExternalObject);
                            // A multistate object with a MAP table also counts as having a
                            // conversion, even without filters or operations.
                            if (dlg.InternalObject.filterIDs.Count != 0 || dlg.InternalObject.operationIDs.Count != 0 || dlg.ExternalObject.filterIDs.Count != 0 || dlg.ExternalObject.operationIDs.Count != 0 || (dlg.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i]))) {
                                dataGridViewCell2.Value = JalvirixConversion.CreateStringFromConversions(dlg.InternalObject.filterIDs, dlg.InternalObject.operationIDs, dlg.ExternalObject.filterIDs, dlg.ExternalObject.operationIDs, dlg.MAPIndex);
                                // The button text is set through the event arguments, as "Enabled"
                                // or "-", the same values used when the row is first built.
                                e.Text = "Enabled";
                            }
                            else {
                                dataGridViewCell2.Value = "";
                                e.Text = "-";
                            }
                            // Need-save is raised whenever the dialog result is saved, even if the
                            // conversions did not change.
                            UpdateNeedSave((object)"", e);
                        }
                    }
                    e.Handled = true;
                }
            };
            // On first build the button reads "Enabled" when either side has filters or operations
            // or a MAP index is set, whatever the object type. The dialog path above also requires
            // a multistate object for the MAP case.
            if (mInternal._bacObjects[i].FilterIDs.Count != 0 || mInternal._bacObjects[i].OperationIDs.Count != 0 || mExternal._mbmObjects[i].filterIDs.Count != 0 || mExternal._mbmObjects[i].operationIDs.Count != 0 || mInternal._bacObjects[i].MapIndex != -1) {
                dataGridViewTextBoxCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._bacObjects[i].FilterIDs, mInternal._bacObjects[i].OperationIDs, mExternal._mbmObjects[i].filterIDs, mExternal._mbmObjects[i].operationIDs, mInternal._bacObjects[i].MapIndex);
                dataGridViewTextButtonCell.Value = "Enabled";
            }
            else {
                dataGridViewTextButtonCell.Value = "-";
            }
            row.Cells.Add(dataGridViewTextBoxCell);
            row.Cells.Add(dataGridViewTextButtonCell);
            // Virtual rows cannot edit conversions.
            if (mInternal._bacObjects[i].IsVirtual) {
                dataGridViewTextButtonCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Splits a grid row at the internal column count and saves each part to its own side. Cell
        /// 0 holds the 1-based object number.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow dataGridViewRow = new DataGridViewRow();
            int objectIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            // Cells are cloned with their values because a DataGridView cell can belong to only
            // one row.
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++) {
                DataGridViewCell dataGridViewCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                dataGridViewCell.Value = oldDataRow.Cells[i].Value;
                dataGridViewRow.Cells.Add(dataGridViewCell);
            }
            // The saved position is the object number in cell 0 minus one, so a row showing 7
            // updates object 6.
            mInternal.SaveThisRow(dataGridViewRow, objectIndex);
            dataGridViewRow = new DataGridViewRow();
            // Columns after the Modbus ones, the conversion cells, are not saved here. Conversions
            // change only through the dialog.
            for (int j = mInternal.GetInternalCols().Count; j < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; j++) {
                DataGridViewCell dataGridViewCell2 = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                dataGridViewCell2.Value = oldDataRow.Cells[j].Value;
                dataGridViewRow.Cells.Add(dataGridViewCell2);
            }
            mExternal.SaveThisRow(dataGridViewRow, objectIndex);
        }

        /// <summary>
        /// With no index, or an empty list, appends a default AV / Modbus pair and returns a filled
        /// row. Otherwise it inserts after indexRow by shifting later config IDs up one and
        /// re-sorting both lists; the returned row is then left empty.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow dataGridViewRow = new DataGridViewRow();
            // An empty project takes this path even when an index is given, since there is no row
            // to insert after.
            if (indexRow == -1 || mInternal._bacObjects.Count == 0) {
                mInternal.CreateBacNetObject("", BacnetType.AV, false, 95, 255, -1, -1, mInternal._bacObjects.Count, mInternal._bacObjects.Count, isFixed: false, isVirtual: false);
                mInternal.objectsCount++;
                // The new Modbus object uses device 0 when an RTU device exists and -1 otherwise.
                mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, 0, mExternal._rtuDevices.Count > 0 ? 0 : -1, 3, 6, 16, 0, 0, 0, 1, 0, isFixed: false, isVirtual: false);
                mExternal.objectsCount++;
                mInternal.PopulateRow(ref dataGridViewRow, mExternal.objectsCount - 1);
                mExternal.PopulateRow(ref dataGridViewRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref dataGridViewRow, mInternal.objectsCount - 1);
                return dataGridViewRow;
            }
            // For example, with indexRow 4 holding config ID 4, old IDs 5 and up become 6 and up,
            // and the new pair takes 5.
            mInternal.IncrementIdxConfig(indexRow, 1);
            mExternal.IncrementIdxConfig(indexRow, 1);
            int configID = mInternal._bacObjects[indexRow].ConfigID + 1;
            mInternal.CreateBacNetObject("", BacnetType.AV, false, 95, 255, -1, -1, configID, configID, isFixed: false, isVirtual: false);
            mInternal.objectsCount++;
            mExternal.CreateMBMObject(configID, configID, 0, mExternal._rtuDevices.Count > 0 ? 0 : -1, 3, 6, 16, 0, 0, 0, 1, 0, isFixed: false, isVirtual: false);
            mExternal.objectsCount++;
            // Sorting by config ID moves the new pair to position configID in both lists,
            // restoring position alignment.
            mInternal._bacObjects = mInternal._bacObjects.OrderBy((BACNetSrvObject x) => x.ConfigID).ToList();
            mExternal._mbmObjects = mExternal._mbmObjects.OrderBy((MbmObject o) => o.configID).ToList();
            return dataGridViewRow;
        }

        /// <summary>
        /// Inserts count default objects after indexRow. indexRow -1 does nothing. The new Modbus
        /// objects get device -1, unlike those from CreateNewRow.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow == -1) {
                return;
            }
            mInternal.IncrementIdxConfig(indexRow, count);
            mExternal.IncrementIdxConfig(indexRow, count);
            int configID = mInternal._bacObjects[indexRow].ConfigID + 1;
            // For example, indexRow with config ID 4 and count 3 gives new IDs 5, 6 and 7.
            for (int i = configID; i < configID + count; i++) {
                mInternal.CreateBacNetObject("", BacnetType.AV, false, 95, 255, -1, -1, i, i, isFixed: false, isVirtual: false);
                mInternal.objectsCount++;
                // Device -1 leaves the new Modbus objects without a device, while CreateNewRow
                // picks device 0 when one exists.
                mExternal.CreateMBMObject(i, i, 0, -1, 3, 6, 16, 0, 0, 0, 1, 0, isFixed: false, isVirtual: false);
                mExternal.objectsCount++;
            }
            mInternal._bacObjects = mInternal._bacObjects.OrderBy((BACNetSrvObject x) => x.ConfigID).ToList();
            mExternal._mbmObjects = mExternal._mbmObjects.OrderBy((MbmObject o) => o.configID).ToList();
        }

        /// <summary>
        /// Removes the pair at one position and renumbers both lists so that config ID and external
        /// ID equal the position again. Callers removing several objects must go in descending
        /// order so later indexes stay valid.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // RemoveAt throws if index is out of range, before anything has changed.
            mInternal._bacObjects.RemoveAt(index);
            mExternal._mbmObjects.RemoveAt(index);
            // Counts are reset from the list sizes rather than decremented, so they cannot drift
            // from the lists.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._mbmObjects.Count;
            for (int i = 0; i < mInternal._bacObjects.Count; i++) {
                BACNetSrvObject bacObject = new BACNetSrvObject(mInternal._bacObjects[i]);
                bacObject.ConfigID = (short)i;
                // Resetting ExternalID to the position discards any cross ID. The enabled lists
                // get fresh ones in the next build.
                bacObject.ExternalID = (short)i;
                mInternal._bacObjects[i] = bacObject;
            }
            for (int j = 0; j < mExternal._mbmObjects.Count; j++) {
                MbmObject mbmObject = new MbmObject(mExternal._mbmObjects[j]);
                mbmObject.configID = (short)j;
                mbmObject.externalID = (short)j;
                mExternal._mbmObjects[j] = mbmObject;
            }
        }

        /// <summary>
        /// Fixed objects, such as comm-error signals, cannot be deleted from the grid.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            // index is a list position, which equals the config ID while the lists are in config
            // ID order.
            if (mInternal._bacObjects[index].IsFixed) {
                return false;
            }
            return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._bacObjects[index].IsVirtual) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fore colour follows the device's enabled state. PopulateSignalsGridView sets the same
        /// two colours cell by cell.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._mbmObjects[objectIndex])) {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return JalvirixColors.FORE_CELL_ENABLED;
        }

        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            // Both sides move their entry at the same index, keeping the pair aligned. The result
            // is 1 for the single step moved.
            MoveRowByOne(index, move);
            return 1;
        }

        private void MoveRowByOne(int index, SignalsMove move)
        {
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);
        }

        /// <summary>
        /// Checks run in order: at least one enabled object, BACnet parameters, Modbus parameters,
        /// licence limit, then each object. firstError stays -1 only when every object passes.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            if (!mInternal.CheckMinimumObjectEnabled()) {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            // The BACnet check gets a fixed message, while the Modbus check supplies its own
            // through errorMessage.
            if (!mInternal.CheckBacNetParams(isDHCP)) {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }
            if (!mExternal.CheckMBMParams(out errorMessage)) {
                error = ErrorCheckProject.GENERAL;
                return false;
            }
            // CheckLicense leaves the enabled BACnet list filled. CheckObjects does not use it,
            // since it reads the full lists.
            if (!CheckLicense()) {
                error = ErrorCheckProject.LICENSE;
                // The message ends with the configured limit, for example the resource text
                // followed by 250.
                errorMessage = Resources.error_maxObjects + mInternal.maxObjects;
                return false;
            }
            // Callers pass -1, as ViewMBSSummary and ManagePollRecords do, because success is
            // judged below by firstError still being -1.
            errorMessage = CheckObjects(ref firstError);
            if (firstError == -1) {
                error = ErrorCheckProject.NO_ERROR;
                return true;
            }
            error = ErrorCheckProject.SIGNAL;
            return false;
        }

        /// <summary>
        /// Drops filter and operation references whose index no longer exists, for example after
        /// conversions were deleted. Iterating backwards keeps RemoveAt from skipping elements.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++) {
                BACNetSrvObject bacObject = new BACNetSrvObject(mInternal._bacObjects[i]);
                for (int f = bacObject.FilterIDs.Count; f > 0; f--) {
                    // With three filters, indexes 0 to 2 survive and an entry pointing at 3 or
                    // above is removed.
                    if (bacObject.FilterIDs[f - 1].ConversionIndex > mFilters.Count - 1) {
                        bacObject.FilterIDs.RemoveAt(f - 1);
                    }
                }
                for (int o = bacObject.OperationIDs.Count; o > 0; o--) {
                    if (bacObject.OperationIDs[o - 1].ConversionIndex > mOperations.Count - 1) {
                        bacObject.OperationIDs.RemoveAt(o - 1);
                    }
                }
                mInternal._bacObjects[i] = bacObject;
            }
            for (int j = 0; j < mExternal._mbmObjects.Count; j++) {
                MbmObject mbmObject = new MbmObject(mExternal._mbmObjects[j]);
                for (int f = mbmObject.filterIDs.Count; f > 0; f--) {
                    if (mbmObject.filterIDs[f - 1].ConversionIndex > mFilters.Count - 1) {
                        mbmObject.filterIDs.RemoveAt(f - 1);
                    }
                }
                for (int o = mbmObject.operationIDs.Count; o > 0; o--) {
                    if (mbmObject.operationIDs[o - 1].ConversionIndex > mOperations.Count - 1) {
                        mbmObject.operationIDs.RemoveAt(o - 1);
                    }
                }
                mExternal._mbmObjects[j] = mbmObject;
            }
        }

        /// <summary>
        /// Subscribes this project's handlers to the BACnet form's buttons and settings, then
        /// prepares the form for embedding.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalBacnet internalForm = (frmInternalBacnet)GetInternalForm();
            internalForm.UpdateInfo += new EventHandler(UpdateInfoInternal);
            internalForm.ManageMultistateValues += new EventHandler(ManageMultistateValues);
            internalForm.ManageBinaryValues += new EventHandler(ManageBinaryValues);
            internalForm.ManageNotificationClass += new EventHandler(ManageNotificationClass);
            internalForm.ManageCalendars += new EventHandler(ManageCalendars);
            internalForm.ManageSchedulers += new EventHandler(ManageSchedulers);
            internalForm.ManageTrendLogs += new EventHandler(ManageTrendLogs);
            internalForm.ShowObjectsInfo += new EventHandler(ShowObjectsInfo);
            // Clearing TopLevel lets the form be hosted inside another control, where it fills the
            // space and scrolls.
            internalForm.TopLevel = false;
            internalForm.AutoScroll = true;
            internalForm.Dock = DockStyle.Fill;
            return internalForm;
        }

        public override Form LoadExternalForm()
        {
            // Device, node, template and poll-record requests from the Modbus form come back to
            // handlers in this class, which keep both object lists in step.
            frmExternalMBM externalForm = (frmExternalMBM)GetExternalForm();
            externalForm.UpdateInfo += new EventHandler(UpdateInfoExternal);
            externalForm.ModifyDevice += new EventHandler<MyEventArgs>(ModifyDevice);
            externalForm.RemoveDevice += new EventHandler<MyEventArgs>(RemoveDevice);
            externalForm.AddDevice += new EventHandler<MyEventArgs>(AddDevice);
            externalForm.CloneDevice += new EventHandler<MyEventArgs>(CloneDevice);
            externalForm.AddTemplate += new EventHandler<MyEventArgs>(AddTemplate);
            externalForm.CreateTemplate += new EventHandler<MyEventArgs>(CreateTemplate);
            externalForm.ModifyTCPNode += new EventHandler(ModifyTCPNode);
            externalForm.DeleteTCPNode += new EventHandler(DeleteTCPNode);
            externalForm.AddTCPNode += new EventHandler(AddTCPNode);
            externalForm.ManagePollRecords += new EventHandler(ManagePollRecords);
            externalForm.ModifyMedia += new EventHandler(ModifyMedia);
            externalForm.TopLevel = false;
            externalForm.AutoScroll = true;
            externalForm.Dock = DockStyle.Fill;
            return externalForm;
        }

        public override Form LoadExtraMBSForm()
        {
            frmInternalMBS extraForm = (frmInternalMBS)GetExtraForm();
            extraForm.UpdateInfo += new EventHandler(UpdateInfoExtraMBS);
            extraForm.ViewSummary += new EventHandler(ViewMBSSummary);
            extraForm.TopLevel = false;
            extraForm.AutoScroll = true;
            extraForm.Dock = DockStyle.Fill;
            // The slave form is told the current FormatExtra, the value that doubles the address
            // step in PreXBLActionsWithExtra.
            extraForm.ApplyExtraOptions(1, mExtraMBS.FormatExtra);
            return extraForm;
        }

        private Form GetExtraForm()
        {
            return mExtraMBS.GetMyForm();
        }

        /// <summary>
        /// Per-object checks on active signals. Returns "0" when all pass; otherwise it returns a
        /// message and sets firstError to the config ID. mbmObjects is indexed in step with list, so the
        /// Modbus list must be in the same order as the BACnet list.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // Only active objects are checked, and list keeps _bacObjects order.
            List<BACNetSrvObject> list = mInternal._bacObjects.Where((BACNetSrvObject x) => x.Active).ToList();
            // Indexes _bacObjects by config ID, so config ID must equal list position.
            List<MbmObject> mbmObjects = mExternal._mbmObjects.Where((MbmObject x) => mInternal._bacObjects[x.configID].Active).ToList();
            // GroupBy with Skip(1) yields every object after the first with the same name, so
            // three objects named "T1" give two entries.
            IEnumerable<BACNetSrvObject> enumerable = from grp in list.GroupBy((BACNetSrvObject s) => s.Name)
                                                      from s in grp.Skip(1)
                                                      select s;
            if (enumerable.Any()) {
                // With automatic names, a repeated name is reported only if its prefix is repeated
                // too.
                if (mInternal.autoBacName) {
                    // For example two objects named "T1" with prefixes "A" and "B" pass, while two
                    // with prefix "A" fail.
                    IEnumerable<BACNetSrvObject> enumerable2 = from grp in list.GroupBy((BACNetSrvObject s) => new { s.Name, s.Prefix })
                                                               from s in grp.Skip(1)
                                                               select s;
                    if (enumerable2.Any()) {
                        firstError = enumerable2.ElementAt(0).ConfigID;
                        return "Duplicated BAC name";
                    }
                }
                else {
                    firstError = enumerable.ElementAt(0).ConfigID;
                    return "Duplicated BAC name";
                }
            }
            // Skip(1).Take(1) yields only the second object of each repeated ID, so each duplicate
            // group is reported once, and the first group found decides firstError.
            enumerable = from grp in list.GroupBy((BACNetSrvObject s) => s.ObjectID)
                         from s in grp.Skip(1).Take(1)
                         select s;
            if (enumerable.Any()) {
                firstError = enumerable.ElementAt(0).ConfigID;
                return "Duplicated ObjectId";
            }
            try {
                for (int i = 0; i < list.Count; i++) {
                    // The BACnet check returns "0" on success, like this method. Any other text is
                    // the error message.
                    string text = mInternal.CheckProjectObjects(list[i], ref firstError);
                    if (text != "0") {
                        return text;
                    }
                    // Virtual rows skip all Modbus checks, because their Modbus side is a
                    // comm-error or read signal rather than a register.
                    if (!list[i].IsVirtual) {
                        text = mExternal.CheckProjectObjects(mbmObjects[i], ref firstError);
                        if (text != "0") {
                            return text;
                        }
                    }
                    if (!list[i].IsVirtual) {
                        // Input types must read and must not write; output types must write and
                        // must not read.
                        if (JalvirixBACnet.ObjectIsInput(list[i]) && mbmObjects[i].readFunc == ModbusFunction.NO_FUNCTION) {
                            firstError = mbmObjects[i].configID;
                            return "Input object type must be related to a read function";
                        }
                        if (JalvirixBACnet.ObjectIsInput(list[i]) && mbmObjects[i].writeFunc != ModbusFunction.NO_FUNCTION) {
                            firstError = mbmObjects[i].configID;
                            return "Input object type cant not be related to a write function";
                        }
                        if (JalvirixBACnet.ObjectIsOutput(list[i]) && mbmObjects[i].writeFunc == ModbusFunction.NO_FUNCTION) {
                            firstError = mbmObjects[i].configID;
                            return "Output object type must be related to a write function";
                        }
                        if (JalvirixBACnet.ObjectIsOutput(list[i]) && mbmObjects[i].readFunc != ModbusFunction.NO_FUNCTION) {
                            firstError = mbmObjects[i].configID;
                            return "Output object type can not be related to a read function";
                        }
                    }
                }
                return "0";
            }
            catch (Exception e) {
                JalvirixLog.WriteError("CheckObjects", e);
                // On an exception the first active object is reported as the failing one.
                firstError = list[0].ConfigID;
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        /// <summary>
        /// Counts active objects on enabled devices and compares them with the limit; -1 means no
        /// limit. The BACnet enabled list is left filled after the call.
        /// </summary>
        private bool CheckLicense()
        {
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledMbmObjects = new List<MbmObject>();
            for (int i = 0; i < mInternal._bacObjects.Count; i++) {
                if (mInternal._bacObjects[i].Active && mExternal.IsEnabledDevice(mExternal._mbmObjects[i])) {
                    BACNetSrvObject bacObject = new BACNetSrvObject(mInternal._bacObjects[i]);
                    bacObject.ExternalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(bacObject);
                    mExternal._enabledMbmObjects.Add(mExternal._mbmObjects[i]);
                }
            }
            // Both limits are tested only when the BACnet limit is set. For example, 300 enabled
            // objects with a limit of 250 give false.
            if (mInternal.maxObjects != -1 && (mInternal._enabledBacObjects.Count > mInternal.maxObjects || mExternal._enabledMbmObjects.Count > mExternal.maxObjects)) {
                return false;
            }
            // The enabled Modbus list is emptied only on success. On failure both enabled lists
            // stay filled.
            mExternal._enabledMbmObjects.Clear();
            return true;
        }

        /// <summary>
        /// Removes up to two trailing CR/LF characters, so "…\r\n" is fully stripped. Lines
        /// starting with "0" belong to the BACnet side, all others to Modbus. On error, id and
        /// value are set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try {
                if (line.EndsWith("\n") || line.EndsWith("\r")) {
                    line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r")) {
                        line = line.Substring(0, line.Length - 1);
                    }
                }
                if (line.StartsWith("0")) {
                    // The BACnet parser takes value before id, and only it receives optParam.
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
                }
                else {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
                }
            }
            catch (Exception e) {
                JalvirixLog.WriteError("ParseChangeOfValue", e);
                // The -1 values replace whatever a partial parse wrote into id and value.
                id = -1;
                value = -1.0;
            }
        }

        /// <summary>
        /// Column 2 is the BACnet value column; any other column addresses the Modbus side.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId, string priority = "16")
        {
            string text = "";
            try {
                // The priority string, "16" by default, is passed only to the BACnet side.
                text = ((columnIndex != 2) ? mExternal.CreateExternalUpdateValueLine(value, objectId) : mInternal.CreateInternalUpdateValueLine(value, objectId, priority));
                return text;
            }
            catch (Exception e) {
                // Failures give an empty line instead of throwing.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message, 0);
                return "";
            }
        }

        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try {
                string result = ((columnIndex != 2) ? mExternal.CreateExternalAskValueLine(objConfigID) : mInternal.CreateInternalAskValueLine(objConfigID));
                return result;
            }
            catch (Exception e) {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return "";
            }
        }

        public override string[] CreateAskValueLines(int objConfigID)
        {
            try {
                // Index 0 holds the BACnet request and index 1 the Modbus request.
                return new string[2] {
                    mInternal.CreateInternalAskValueLine(objConfigID),
                    mExternal.CreateExternalAskValueLine(objConfigID)
                };
            }
            catch (Exception e) {
                // If either side throws, both lines come back empty, even one built before the
                // failure.
                string[] result = new string[2]
                {
                    "",
                    ""
                };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return result;
            }
        }

        /// <summary>
        /// Loads objects from an imported sheet, appending or replacing them. A row whose
        /// data-length cell reads "-" is imported as enabled. On any failure both lists are
        /// restored from the snapshot taken here.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            // ToList gives a separate list with the same elements, so the Add and Clear calls
            // below leave the snapshot intact.
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._mbmObjectsForRestore = new List<MbmObject>();
            mExternal._mbmObjectsForRestore = mExternal._mbmObjects.ToList();
            int errorRow = -1;
            try {
                if (addSignals) {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++) {
                        errorRow = i;
                        bool objEnabled = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].Value.ToString() == "-") {
                            objEnabled = true;
                        }
                        // Each new object takes the running objectsCount as its position, so
                        // appended rows continue after the existing ones.
                        BACNetSrvObject item = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, objEnabled);
                        mInternal._bacObjects.Add(item);
                        mInternal.objectsCount++;
                        MbmObject item2 = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, objEnabled);
                        mExternal._mbmObjects.Add(item2);
                        mExternal.objectsCount++;
                    }
                }
                else {
                    // Replace mode empties both lists and counts before the first row, so a
                    // failure midway relies on the snapshot to get the objects back.
                    mInternal._bacObjects.Clear();
                    mExternal._mbmObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int j = 0; j < dgv_excel.Rows.Count; j++) {
                        // In replace mode the reported row is 1-based, in append mode 0-based.
                        errorRow = j + 1;
                        bool objEnabled2 = false;
                        if (dgv_excel.Rows[j].Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].Value.ToString() == "-") {
                            objEnabled2 = true;
                        }
                        BACNetSrvObject item3 = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], 0, mInternal.objectsCount, objEnabled2);
                        mInternal._bacObjects.Add(item3);
                        mInternal.objectsCount++;
                        MbmObject item4 = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], mInternal.columnsCount, mExternal.objectsCount, objEnabled2);
                        mExternal._mbmObjects.Add(item4);
                        mExternal.objectsCount++;
                    }
                }
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._mbmObjects.Count;
                // The grid is refreshed only on success.
                UpdateSignalsGridView((object)"", new EventArgs());
                mInternal._bacObjectsForRestore.Clear();
                mExternal._mbmObjectsForRestore.Clear();
            }
            catch (Exception e) {
                JalvirixLog.WriteError("PopulateProjectFromDataGridView", e);
                // errorRow is still -1 only when the failure happened before any row was read.
                if (errorRow == -1) {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + errorRow, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._mbmObjects = mExternal._mbmObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._mbmObjectsForRestore.Count;
                mInternal._bacObjectsForRestore.Clear();
                mExternal._mbmObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates the internal part, then the external part, then conversions. RowValidation
        /// values are compared as ints, so a higher value counts as more severe. Only a worse
        /// external or conversion result replaces the internal one.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation rowValidation = RowValidation.OK;
            DataGridViewRow dataGridViewRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++) {
                DataGridViewCell dataGridViewCell = (DataGridViewCell)row.Cells[i].Clone();
                dataGridViewCell.Value = row.Cells[i].Value;
                dataGridViewRow.Cells.Add(dataGridViewCell);
                dataGridViewCell.ReadOnly = false;
            }
            int idxErrorCell = 0;
            rowValidation = mInternal.CheckThisExcelRow(dataGridViewRow, out errorMessage, out idxErrorCell);
            // An internal ERROR ends the check at once, without looking at the Modbus or
            // conversion cells.
            if (rowValidation != RowValidation.ERROR) {
                // The internal message is kept so it can be restored when the external result is
                // not more severe.
                string text = errorMessage;
                dataGridViewRow = new DataGridViewRow();
                for (int j = mInternal.GetInternalCols().Count; j < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; j++) {
                    DataGridViewCell dataGridViewCell2 = (DataGridViewCell)row.Cells[j].Clone();
                    dataGridViewCell2.Value = row.Cells[j].Value;
                    dataGridViewRow.Cells.Add(dataGridViewCell2);
                    dataGridViewCell2.ReadOnly = false;
                }
                idxErrorCell = 0;
                RowValidation rowValidation2;
                if ((int)(rowValidation2 = mExternal.CheckThisExcelRow(dataGridViewRow, out errorMessage, out idxErrorCell)) > (int)rowValidation) {
                    return rowValidation2;
                }
                errorMessage = text;
                RowValidation rowValidation3;
                if ((int)(rowValidation3 = CheckConversionRowIntegrity(row, mInternal._MAPTables)) > (int)rowValidation2) {
                    return rowValidation3;
                }
            }
            // When neither later check is more severe, the internal result is returned with its
            // message.
            return rowValidation;
        }

        /// <summary>
        /// Lets the BACnet side apply a changed form option, then raises need-save and a grid
        /// refresh according to the flags it returns.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool needSave = false;
            bool changeColUnitsDisability = false;
            // The flags tell whether a save is needed and whether the units column state changed,
            // which needs a full grid refresh.
            mInternal.UpdateInfoInternal(sender, e, ref needSave, ref changeColUnitsDisability);
            if (needSave) {
                UpdateNeedSave(sender, e);
            }
            if (changeColUnitsDisability) {
                UpdateSignalsGridView((object)"", e);
            }
        }

        private void ManageMultistateValues(object sender, EventArgs e)
        {
            // This handler and the five below hand the request straight to the BACnet side. None
            // of them raises UpdateNeedSave here.
            mInternal.ManageMultistateValues();
        }

        private void ManageBinaryValues(object sender, EventArgs e)
        {
            mInternal.ManageBinaryValues();
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            mInternal.ManageNotificationClass();
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            mInternal.ManageCalendars();
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {
            mInternal.ManageSchedules();
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            mInternal.ManageTrendLogs();
        }

        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // The objects info dialog receives the whole BACnet side and is shown modally, centred
            // on its parent.
            using (frmObjectsInfo objectsInfoForm = new frmObjectsInfo(mInternal)) {
                ((System.Windows.Forms.Form)objectsInfoForm).StartPosition = FormStartPosition.CenterParent;
                ((System.Windows.Forms.Form)objectsInfoForm).ShowDialog();
            }
        }

        /// <summary>
        /// Copies a changed option from the external form into the Modbus side and signals a needed
        /// save when the value differs.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool needSave = false;
            // Controls are told apart by their Name, so a control whose name is not listed in this
            // switch has no effect.
            string name = control.Name;
            switch (name) {
                case "rb_typeRTU": {
                        RadioButton radioButton3 = (RadioButton)control;
                        // Flags a change when the button is checked and the medium differs, or
                        // unchecked while this medium is still set.
                        if ((mExternal.media != 0) == radioButton3.Checked) {
                            needSave = true;
                        }
                        if (radioButton3.Checked) {
                            mExternal.media = 0;
                        }
                        break;
                    }
                case "rb_typeTCP": {
                        RadioButton radioButton2 = (RadioButton)control;
                        if ((mExternal.media != 1) == radioButton2.Checked) {
                            needSave = true;
                        }
                        if (radioButton2.Checked) {
                            mExternal.media = 1;
                        }
                        break;
                    }
                case "rb_typeBoth": {
                        RadioButton radioButton = (RadioButton)control;
                        if ((mExternal.media != 2) == radioButton.Checked) {
                            needSave = true;
                        }
                        if (radioButton.Checked) {
                            mExternal.media = 2;
                        }
                        break;
                    }
                case "cb_baudrate": {
                        ComboBox comboBox7 = (ComboBox)control;
                        // A non-numeric text throws FormatException out of the handler.
                        if (mExternal.baudRate != Convert.ToInt32(comboBox7.Text)) {
                            needSave = true;
                        }
                        mExternal.baudRate = Convert.ToInt32(comboBox7.Text);
                        break;
                    }
                case "cb_dataBits": {
                        ComboBox comboBox6 = (ComboBox)control;
                        if (mExternal.dataBits != Convert.ToInt32(comboBox6.Text)) {
                            needSave = true;
                        }
                        mExternal.dataBits = Convert.ToInt32(comboBox6.Text);
                        break;
                    }
                case "cb_parity": {
                        ComboBox comboBox5 = (ComboBox)control;
                        if (mExternal.parity != comboBox5.SelectedIndex) {
                            needSave = true;
                        }
                        mExternal.parity = comboBox5.SelectedIndex;
                        break;
                    }
                case "cb_stopBits": {
                        ComboBox comboBox4 = (ComboBox)control;
                        if (mExternal.stopBits != Convert.ToInt32(comboBox4.Text)) {
                            needSave = true;
                        }
                        mExternal.stopBits = Convert.ToInt32(comboBox4.Text);
                        break;
                    }
                case "nb_timeInterFrame": {
                        NumericBoxEx numericBoxEx5 = (NumericBoxEx)sender;
                        // The int cast truncates the decimal toward zero, so 2.7 is stored as 2.
                        if ((decimal)mExternal.timeInterFrame != numericBoxEx5.Value) {
                            needSave = true;
                        }
                        mExternal.timeInterFrame = (int)numericBoxEx5.Value;
                        break;
                    }
                case "cb_dataType": {
                        ComboBox comboBox3 = (ComboBox)control;
                        // Presets: 0 = 8N1, 1 = 8 bits, parity 2, 1 stop bit, 2 = 8 bits, parity
                        // 1, 1 stop bit, 3 = 8N2. This case never sets the save flag.
                        switch (comboBox3.SelectedIndex) {
                            case 0:
                                mExternal.dataBits = 8;
                                mExternal.stopBits = 1;
                                mExternal.parity = 0;
                                break;
                            case 1:
                                mExternal.dataBits = 8;
                                mExternal.stopBits = 1;
                                mExternal.parity = 2;
                                break;
                            case 2:
                                mExternal.dataBits = 8;
                                mExternal.stopBits = 1;
                                mExternal.parity = 1;
                                break;
                            case 3:
                                mExternal.dataBits = 8;
                                mExternal.stopBits = 2;
                                mExternal.parity = 0;
                                break;
                        }
                        break;
                    }
                case "cb_enablePollRecords": {
                        CheckBox checkBox4 = (CheckBox)sender;
                        if (mExternal.enabledPollRecords != checkBox4.Checked) {
                            needSave = true;
                        }
                        mExternal.enabledPollRecords = checkBox4.Checked;
                        break;
                    }
                case "cb_pollAfterWrite": {
                        CheckBox checkBox3 = (CheckBox)sender;
                        if (mExternal.pollAfterWrite != checkBox3.Checked) {
                            needSave = true;
                        }
                        mExternal.pollAfterWrite = checkBox3.Checked;
                        break;
                    }
                case "cb_addReadSignal": {
                        CheckBox checkBox2 = (CheckBox)sender;
                        if (mExternal.pollEnableReadSignal != checkBox2.Checked) {
                            needSave = true;
                        }
                        // Must run before the flag is updated, because it compares the new state
                        // with the old one.
                        AddCurrentReadSignal(checkBox2.Checked, mExternal.pollEnableReadSignal);
                        mExternal.pollEnableReadSignal = checkBox2.Checked;
                        break;
                    }
                case "nb_deadband": {
                        NumericBoxEx numericBoxEx4 = (NumericBoxEx)sender;
                        // The comparison is made after conversion to float, so a change smaller
                        // than float precision is not flagged.
                        if (mExternal.deadband != (float)numericBoxEx4.Value) {
                            needSave = true;
                        }
                        mExternal.deadband = (float)numericBoxEx4.Value;
                        break;
                    }
            }
            if (needSave) {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Turning the option on inserts a fixed, virtual "Slave Currently Read" pair at config ID
        /// 0; IncrementIdxConfig(-1, 1) first shifts every existing object up by one. Turning it
        /// off deletes all virtual objects without a device, in descending config ID order.
        /// </summary>
        private void AddCurrentReadSignal(bool newStatus, bool oldStatus)
        {
            // The early return prevents a second read signal when the box reports the state that
            // is already set.
            if (newStatus == oldStatus) {
                return;
            }
            if (newStatus) {
                int indexRow = 0;
                int count = 1;
                mInternal.IncrementIdxConfig(indexRow - 1, count);
                mExternal.IncrementIdxConfig(indexRow - 1, count);
                mInternal.CreateBacNetObject("Slave Currently Read", BacnetType.AV, false, 95, 255, -1, -1, 0, 0, isFixed: true, isVirtual: true);
                // Device -1 marks the poll read signal, the value the delete branch below and
                // PreXBLActionsWithExtra look for.
                mExternal.CreateMBMObject(0, 0, 0, -1, -1, -1, -1, -1, 255, -1, 0, -1, isFixed: true, isVirtual: true);
                mInternal.objectsCount++;
                mExternal.objectsCount++;
                // Sorting moves the new pair, config ID 0, to the front of both lists.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy((BACNetSrvObject x) => x.ConfigID).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy((MbmObject x) => x.configID).ToList();
            }
            else {
                foreach (MbmObject item in (from x in mExternal._mbmObjects
                                            where x.deviceIndex == -1 && x.isVirtual
                                            select x).ToList().OrderByDescending((MbmObject x) => x.configID).ToList()) {
                    // The config ID is used as a list position, which holds while the lists are in
                    // config ID order. Going from the highest ID down keeps the remaining IDs
                    // valid, since each delete renumbers positions.
                    DeleteObject(item.configID);
                }
            }
            UpdateNeedSave((object)"", new EventArgs());
            UpdateSignalsGridView((object)"", new EventArgs());
        }

        /// <summary>
        /// Copies a changed option from the slave form into the slave side and raises need-save
        /// when a value changed.
        /// </summary>
        private void UpdateInfoExtraMBS(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool needSave = false;
            string name = control.Name;
            switch (name) {
                case "cb_byteOrder": {
                        ComboBox comboBox6 = (ComboBox)control;
                        // Byte order, media and connection type are stored as short, while parity
                        // and the analog format keep the int index.
                        if (mExtraMBS.ByteOrder != (short)comboBox6.SelectedIndex) {
                            needSave = true;
                        }
                        mExtraMBS.ByteOrder = (short)comboBox6.SelectedIndex;
                        break;
                    }
                case "cb_media": {
                        ComboBox comboBox5 = (ComboBox)control;
                        if (mExtraMBS.Media != (short)comboBox5.SelectedIndex) {
                            needSave = true;
                        }
                        mExtraMBS.Media = (short)comboBox5.SelectedIndex;
                        break;
                    }
                case "cb_conType": {
                        ComboBox comboBox4 = (ComboBox)control;
                        if (mExtraMBS.ConnectionType != (short)comboBox4.SelectedIndex) {
                            needSave = true;
                        }
                        mExtraMBS.ConnectionType = (short)comboBox4.SelectedIndex;
                        break;
                    }
                case "cb_baudrate": {
                        ComboBox comboBox3 = (ComboBox)control;
                        if (mExtraMBS.BaudRate != Convert.ToInt32(comboBox3.Text)) {
                            needSave = true;
                        }
                        mExtraMBS.BaudRate = Convert.ToInt32(comboBox3.Text);
                        break;
                    }
                case "cb_dataBits": {
                        ComboBox comboBox2 = (ComboBox)control;
                        if (mExtraMBS.DataBits != Convert.ToInt32(comboBox2.Text)) {
                            needSave = true;
                        }
                        mExtraMBS.DataBits = Convert.ToInt32(comboBox2.Text);
                        break;
                    }
                case "cb_parity": {
                        ComboBox comboBox = (ComboBox)control;
                        if (mExtraMBS.Parity != comboBox.SelectedIndex) {
                            needSave = true;
                        }
                        mExtraMBS.Parity = comboBox.SelectedIndex;
                        break;
                    }
                case "cb_stopBits": {
                        ComboBox comboBox7 = (ComboBox)control;
                        if (mExtraMBS.StopBits != Convert.ToInt32(comboBox7.Text)) {
                            needSave = true;
                        }
                        mExtraMBS.StopBits = Convert.ToInt32(comboBox7.Text);
                        break;
                    }
                case "cb_dataType": {
                        ComboBox comboBox8 = (ComboBox)control;
                        // An index above 3 leaves the settings unchanged but still flags a save.
                        if (comboBox8.SelectedIndex == 0) {
                            mExtraMBS.DataBits = 8;
                            mExtraMBS.StopBits = 1;
                            mExtraMBS.Parity = 0;
                        }
                        else if (comboBox8.SelectedIndex == 1) {
                            mExtraMBS.DataBits = 8;
                            mExtraMBS.StopBits = 1;
                            mExtraMBS.Parity = 2;
                        }
                        else if (comboBox8.SelectedIndex == 2) {
                            mExtraMBS.DataBits = 8;
                            mExtraMBS.StopBits = 1;
                            mExtraMBS.Parity = 1;
                        }
                        else if (comboBox8.SelectedIndex == 3) {
                            mExtraMBS.DataBits = 8;
                            mExtraMBS.StopBits = 2;
                            mExtraMBS.Parity = 0;
                        }
                        // Any data-type selection counts as a change, even if the values are
                        // unchanged.
                        needSave = true;
                        break;
                    }
                case "nb_slaveNumber": {
                        NumericUpDown numericUpDown3 = (NumericUpDown)control;
                        if ((decimal)mExtraMBS.SlaveNumber != numericUpDown3.Value) {
                            needSave = true;
                        }
                        mExtraMBS.SlaveNumber = (int)numericUpDown3.Value;
                        break;
                    }
                case "nb_tcpPort": {
                        NumericUpDown numericUpDown2 = (NumericUpDown)control;
                        if ((decimal)mExtraMBS.TcpPort != numericUpDown2.Value) {
                            needSave = true;
                        }
                        mExtraMBS.TcpPort = (int)numericUpDown2.Value;
                        break;
                    }
                case "nb_keepAlive": {
                        NumericUpDown numericUpDown = (NumericUpDown)control;
                        if ((decimal)mExtraMBS.KeepAlive != numericUpDown.Value) {
                            needSave = true;
                        }
                        mExtraMBS.KeepAlive = (int)numericUpDown.Value;
                        break;
                    }
                case "rb_updateCOV": {
                        RadioButton radioButton = (RadioButton)sender;
                        if (mExtraMBS.IsUpdateCOV != radioButton.Checked) {
                            needSave = true;
                        }
                        mExtraMBS.IsUpdateCOV = radioButton.Checked;
                        break;
                    }
                case "cb_analogFormat": {
                        ComboBox comboBox = (ComboBox)control;
                        if (mExtraMBS.FormatExtra != comboBox.SelectedIndex) {
                            needSave = true;
                        }
                        // FormatExtra 1 is the value that doubles slave addresses in
                        // PreXBLActionsWithExtra, so changing it moves every later register.
                        mExtraMBS.FormatExtra = comboBox.SelectedIndex;
                        break;
                    }
            }
            if (needSave) {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// The summary needs a valid project and freshly built enabled lists. A PreXBLActions
        /// failure is only logged, and the dialog still opens.
        /// </summary>
        private void ViewMBSSummary(object sender, EventArgs e)
        {
            int firstError = -1;
            ErrorCheckProject error;
            string errorMessage;
            if (!CheckProject(ref firstError, isDHCP: false, out error, out errorMessage)) {
                // firstError is a config ID and is shown plus one, to match the 1-based numbers in
                // the grid.
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_projectNOK + " " + errorMessage + ". " + Resources.message_CheckObject + " " + (firstError + 1), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (!PreXBLActions(out errorMessage)) {
                JalvirixLog.WriteError(errorMessage);
            }
            // The summary dialog is given this project, including the lists PreXBLActions has just
            // rebuilt.
            using (frmExtraSummary extraSummaryForm = new frmExtraSummary(this)) {
                ((System.Windows.Forms.Form)extraSummaryForm).ShowDialog();
            }
        }

        /// <summary>
        /// Node index 0 means the RTU list; TCP node n is stored at _tcpNodes[n - 1].
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            // A new MbmDevice built from the sender is stored, and its Index picks the slot to
            // overwrite, so Index must equal the device's list position.
            MbmDevice temp = new MbmDevice((MbmDevice)sender);
            // Args[0] carries the need-save flag. When it is false, the grid is not refreshed
            // either.
            bool saveNeeded = (bool)((MyEventArgs)e).Args[0];
            if (temp.NodeIndex == 0) {
                mExternal._rtuDevices[temp.Index] = temp;
            }
            else {
                mExternal._tcpNodes[temp.NodeIndex - 1].ContainedDevices[temp.Index] = temp;
            }
            if (saveNeeded) {
                UpdateNeedSave((object)"", e);
                UpdateSignalsGridView((object)"", e);
            }
        }

        /// <summary>
        /// Every new device gets its own fixed, virtual comm-error pair appended at the end of both
        /// lists.
        /// </summary>
        private void AddDevice(object sender, EventArgs e)
        {
            MbmDevice temp = new MbmDevice((MbmDevice)sender);
            bool saveNeeded = (bool)((MyEventArgs)e).Args[0];
            if (temp.NodeIndex == 0) {
                // The device's Index comes from the sender and must be the next position in the
                // target list for later lookups to work.
                mExternal._rtuDevices.Add(temp);
            }
            else {
                mExternal._tcpNodes[temp.NodeIndex - 1].ContainedDevices.Add(temp);
            }
            int port = temp.NodeIndex;
            int index = temp.Index;
            // This BACnet object starts inactive, while CloneDevice and AddTemplate create theirs
            // active. It also passes -1 where they pass 255.
            mInternal.CreateBacNetObject("Comm Error Device " + index, BacnetType.BI, false, -1, -1, -1, -1, mInternal._bacObjects.Count, mInternal._bacObjects.Count, isFixed: true, isVirtual: true);
            mInternal.objectsCount++;
            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, port, index, 255, 255, -1, 99, 255, -1, 0, -1, isFixed: true, isVirtual: true);
            mExternal.objectsCount++;
            if (saveNeeded) {
                UpdateNeedSave((object)"", e);
                UpdateSignalsGridView((object)"", e);
            }
        }

        /// <summary>
        /// Adds the new device with its comm-error pair, then copies every non-virtual signal of
        /// the source device onto it. Filter and operation lists are shared with the source
        /// objects, not copied.
        /// </summary>
        private void CloneDevice(object sender, EventArgs e)
        {
            MbmDevice temp = new MbmDevice((MbmDevice)sender);
            MyEventArgs myEventArgs = (MyEventArgs)e;
            bool saveNeeded = (bool)myEventArgs.Args[0];
            // Args[1] is the device being copied. Its signals are found by port and device index.
            MbmDevice clonedDevice = new MbmDevice((MbmDevice)myEventArgs.Args[1]);
            if (temp.NodeIndex == 0) {
                mExternal._rtuDevices.Add(temp);
            }
            else {
                mExternal._tcpNodes[temp.NodeIndex - 1].ContainedDevices.Add(temp);
            }
            int port = temp.NodeIndex;
            int index = temp.Index;
            mInternal.CreateBacNetObject("Comm Error Device " + index, BacnetType.BI, true, -1, 255, -1, -1, mInternal._bacObjects.Count, mInternal._bacObjects.Count, isFixed: true, isVirtual: true);
            mInternal.objectsCount++;
            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, port, index, 255, 255, -1, 99, 255, -1, 0, -1, isFixed: true, isVirtual: true);
            mExternal.objectsCount++;
            // ToList takes a snapshot before the loop, so the objects appended inside it are not
            // visited.
            foreach (MbmObject item in (from x in mExternal._mbmObjects
                                        where x.deviceIndex == clonedDevice.Index && x.port == clonedDevice.NodeIndex && !x.isVirtual
                                        select x).ToList()) {
                // item.configID is used as a BACnet list position, which needs the lists in config
                // ID order.
                BACNetSrvObject sourceObject = new BACNetSrvObject(mInternal._bacObjects[item.configID]);
                int newConfigID = mInternal._bacObjects.Count;
                // Only the properties passed here come from the source object. Its other BACnet
                // settings are not passed on.
                mInternal.CreateBacNetObject(sourceObject.Name, sourceObject.TypeIndex, sourceObject.Active, sourceObject.BacUnits.index, sourceObject.LutIndex, sourceObject.MapIndex, sourceObject.NotificationIndex, newConfigID, newConfigID, isFixed: false, isVirtual: false);
                mInternal.objectsCount++;
                BACNetSrvObject newObject = new BACNetSrvObject(mInternal._bacObjects[mInternal._bacObjects.Count - 1]);
                newObject.FilterIDs = sourceObject.FilterIDs;
                newObject.OperationIDs = sourceObject.OperationIDs;
                mInternal._bacObjects[mInternal._bacObjects.Count - 1] = newObject;
                mExternal.CreateMBMObject(newConfigID, newConfigID, port, index, (int)item.readFunc, (int)item.writeFunc, item.dataLength, (int)item.format, item.byteOrder, item.bit, item.numOfBits, item.address, isFixed: false, isVirtual: false);
                MbmObject mbmObject = new MbmObject(mExternal._mbmObjects[mExternal._mbmObjects.Count - 1]);
                mbmObject.filterIDs = item.filterIDs;
                mbmObject.operationIDs = item.operationIDs;
                mExternal._mbmObjects[mExternal._mbmObjects.Count - 1] = mbmObject;
                mExternal.objectsCount++;
            }
            if (saveNeeded) {
                UpdateNeedSave((object)"", e);
                UpdateSignalsGridView((object)"", e);
            }
        }

        /// <summary>
        /// Adds a device from a template. Conversions and state tables are merged first, so the
        /// template objects' indexes are remapped to project indexes before the objects are
        /// created. Inactive template objects are skipped unless ImportDisabled is set.
        /// </summary>
        public override void AddTemplate(object sender, EventArgs e)
        {
            ModbusTemplate template = (ModbusTemplate)sender;
            // Args[0] holds the device, while the template itself arrives as sender.
            MbmDevice temp = new MbmDevice((MbmDevice)((MyEventArgs)e).Args[0]);
            if (temp.NodeIndex == 0) {
                mExternal._rtuDevices.Add(temp);
            }
            else {
                mExternal._tcpNodes[temp.NodeIndex - 1].ContainedDevices.Add(temp);
            }
            int port = temp.NodeIndex;
            int index = temp.Index;
            mInternal.CreateBacNetObject("Comm Error Device " + index, BacnetType.BI, true, -1, 255, -1, -1, mInternal._bacObjects.Count, mInternal._bacObjects.Count, isFixed: true, isVirtual: true);
            mInternal.objectsCount++;
            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, port, index, 255, 255, -1, 99, 255, -1, 0, -1, isFixed: true, isVirtual: true);
            mExternal.objectsCount++;
            List<MbmObject> mBMObjects = template.MBMObjects;
            List<BACNetSrvObject> bACObjects = template.BACObjects;
            AddTemplateConversionsToProject(template, mBMObjects, bACObjects);
            AddBACStatesToProject(template, mBMObjects, bACObjects);
            // The template BACnet and Modbus lists are read in step by i, so both must have the
            // same length and order.
            for (int i = 0; i < mBMObjects.Count; i++) {
                int newConfigID = mInternal._bacObjects.Count;
                if (bACObjects[i].Active || template.ImportDisabled) {
                    mInternal.CreateBacNetObject(bACObjects[i].Name, bACObjects[i].TypeIndex, bACObjects[i].Active, bACObjects[i].BacUnits.index, bACObjects[i].LutIndex, bACObjects[i].MapIndex, bACObjects[i].NotificationIndex, newConfigID, newConfigID, isFixed: false, isVirtual: false);
                    mInternal.objectsCount++;
                    BACNetSrvObject bacObject = new BACNetSrvObject(mInternal._bacObjects[mInternal._bacObjects.Count - 1]);
                    bacObject.FilterIDs = bACObjects[i].FilterIDs;
                    bacObject.OperationIDs = bACObjects[i].OperationIDs;
                    mInternal._bacObjects[mInternal._bacObjects.Count - 1] = bacObject;
                    mExternal.CreateMBMObject(newConfigID, newConfigID, port, index, (int)mBMObjects[i].readFunc, (int)mBMObjects[i].writeFunc, mBMObjects[i].dataLength, (int)mBMObjects[i].format, mBMObjects[i].byteOrder, mBMObjects[i].bit, mBMObjects[i].numOfBits, mBMObjects[i].address, isFixed: false, isVirtual: false);
                    MbmObject mbmObject = new MbmObject(mExternal._mbmObjects[mExternal._mbmObjects.Count - 1]);
                    mbmObject.filterIDs = mBMObjects[i].filterIDs;
                    mbmObject.operationIDs = mBMObjects[i].operationIDs;
                    mExternal._mbmObjects[mExternal._mbmObjects.Count - 1] = mbmObject;
                    mExternal.objectsCount++;
                }
            }
            if (UpdateNeedSave != null) {
                UpdateNeedSave((object)"", e);
            }
            if (UpdateSignalsGridView != null) {
                UpdateSignalsGridView((object)"", e);
            }
        }

        private void CreateTemplate(object sender, EventArgs e)
        {
            MbmDevice temp = new MbmDevice((MbmDevice)sender);
            ModbusTemplate modbusTemplate = new ModbusTemplate();
            // ToList passes separate object, filter and operation lists. The state lists and MAP
            // tables are passed directly.
            if (modbusTemplate.GenerateTemplate(temp, mInternal._bacObjects.ToList(), mExternal._mbmObjects.ToList(), mFilters.ToList(), mOperations.ToList(), mInternal._binaryStateValues, mInternal._multiStateValues, mInternal._MAPTables)) {
                MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Protocols.MB.External.Resources.export_template_success, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Reuses equal project filters and operations, or appends new ones. The lists passed in
        /// record which template objects are already remapped, and they are cleared between filters
        /// and operations.
        /// </summary>
        private void AddTemplateConversionsToProject(ModbusTemplate template, List<MbmObject> tempMBMObjects, List<BACNetSrvObject> tempBacObjects)
        {
            List<int> changedBacObjects = new List<int>();
            List<int> changedMbmObjects = new List<int>();
            for (int i = 0; i < template.Filters.Count; i++) {
                int filterIndex = -1;
                // ConversionContained reports the index of an equal project filter. The template
                // index i is then rewritten to that index in the template objects.
                if (JalvirixConversion.ConversionContained(template.Filters[i], mFilters, out filterIndex)) {
                    JalvirixBACnet.UpdateConversionIdxObjects(i, filterIndex, tempBacObjects, changedBacObjects, isFilter: true);
                    JalvirixMb.UpdateConversionIdxObjects(i, filterIndex, tempMBMObjects, changedMbmObjects, isFilter: true);
                    continue;
                }
                // A filter that is not found is appended, so template filter i gets the next
                // project index.
                mFilters.Add(template.Filters[i]);
                filterIndex = mFilters.Count - 1;
                JalvirixBACnet.UpdateConversionIdxObjects(i, filterIndex, tempBacObjects, changedBacObjects, isFilter: true);
                JalvirixMb.UpdateConversionIdxObjects(i, filterIndex, tempMBMObjects, changedMbmObjects, isFilter: true);
            }
            changedBacObjects.Clear();
            changedMbmObjects.Clear();
            for (int j = 0; j < template.Operations.Count; j++) {
                int operationIndex = -1;
                if (JalvirixConversion.ConversionContained(template.Operations[j], mOperations, out operationIndex)) {
                    JalvirixBACnet.UpdateConversionIdxObjects(j, operationIndex, tempBacObjects, changedBacObjects, isFilter: false);
                    JalvirixMb.UpdateConversionIdxObjects(j, operationIndex, tempMBMObjects, changedMbmObjects, isFilter: false);
                    continue;
                }
                mOperations.Add(template.Operations[j]);
                operationIndex = mOperations.Count - 1;
                JalvirixBACnet.UpdateConversionIdxObjects(j, operationIndex, tempBacObjects, changedBacObjects, isFilter: false);
                JalvirixMb.UpdateConversionIdxObjects(j, operationIndex, tempMBMObjects, changedMbmObjects, isFilter: false);
            }
        }

        /// <summary>
        /// Same merge as for conversions, for binary states, multistate states and MAP tables;
        /// appended states get their list position as Index.
        /// </summary>
        private void AddBACStatesToProject(ModbusTemplate template, List<MbmObject> tempMBMObjects, List<BACNetSrvObject> tempBacObjects)
        {
            List<int> list = new List<int>();
            _ = new List<int>();
            for (int i = 0; i < template.BinaryStates.Count; i++) {
                int stateIndex = -1;
                if (JalvirixBACnet.LUTContained(template.BinaryStates[i], mInternal._binaryStateValues, out stateIndex)) {
                    // States are remapped only on the BACnet objects. The Modbus objects passed in
                    // are not touched here.
                    JalvirixBACnet.UpdateStateIndexObject(i, stateIndex, tempBacObjects, list, isBinary: true, isMAP: false);
                    continue;
                }
                // The appended copy's Index is its position, so a project with four binary state
                // sets gives the new one Index 4.
                mInternal._binaryStateValues.Add(new BinaryStatesConfigObject(template.BinaryStates[i]) {
                    Index = mInternal._binaryStateValues.Count
                });
                stateIndex = mInternal._binaryStateValues.Count - 1;
                JalvirixBACnet.UpdateStateIndexObject(i, stateIndex, tempBacObjects, list, isBinary: true, isMAP: false);
            }
            list = new List<int>();
            _ = new List<int>();
            for (int j = 0; j < template.MultistateStates.Count; j++) {
                int stateIndex2 = -1;
                if (JalvirixBACnet.LUTContained(template.MultistateStates[j], mInternal._multiStateValues, out stateIndex2)) {
                    JalvirixBACnet.UpdateStateIndexObject(j, stateIndex2, tempBacObjects, list, isBinary: false, isMAP: false);
                    continue;
                }
                mInternal._multiStateValues.Add(new MultiStatesConfigObject(template.MultistateStates[j]) {
                    Index = mInternal._multiStateValues.Count
                });
                stateIndex2 = mInternal._multiStateValues.Count - 1;
                JalvirixBACnet.UpdateStateIndexObject(j, stateIndex2, tempBacObjects, list, isBinary: false, isMAP: false);
            }
            list = new List<int>();
            for (int k = 0; k < template.MAPTable.Count; k++) {
                int mapIndex = -1;
                if (JalvirixBACnet.LUTContained(template.MAPTable[k], mInternal._MAPTables, out mapIndex)) {
                    JalvirixBACnet.UpdateStateIndexObject(k, mapIndex, tempBacObjects, list, isBinary: false, isMAP: true);
                    continue;
                }
                // MAP tables are appended as they are, without an Index being set.
                mInternal._MAPTables.Add(template.MAPTable[k]);
                mapIndex = mInternal._MAPTables.Count - 1;
                JalvirixBACnet.UpdateStateIndexObject(k, mapIndex, tempBacObjects, list, isBinary: false, isMAP: true);
            }
            list.Clear();
        }

        /// <summary>
        /// Deletes the device's comm-error objects (in descending order so indexes stay valid),
        /// removes the device, then updates signals: those of the removed device become unassigned
        /// (-1/-1), and those of later devices on the same port move down one index.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            MbmDevice deletedDevice = new MbmDevice((MbmDevice)sender);
            bool saveNeeded = (bool)((MyEventArgs)e).Args[0];
            // Every virtual object of the device is deleted, not just the comm-error pair.
            foreach (MbmObject item in (from x in mExternal._mbmObjects
                                        where x.isVirtual && x.deviceIndex == deletedDevice.Index && x.port == deletedDevice.NodeIndex
                                        select x).ToList().OrderByDescending((MbmObject x) => x.configID).ToList()) {
                DeleteObject(item.configID);
            }
            DeleteDevice(deletedDevice);
            // This loop runs on the lists as renumbered by DeleteObject and on the device list as
            // renumbered by DeleteDevice.
            for (int i = 0; i < mExternal._mbmObjects.Count; i++) {
                MbmObject mbmObject = new MbmObject(mExternal._mbmObjects[i]);
                if (mbmObject.deviceIndex != -1) {
                    if (mbmObject.port == deletedDevice.NodeIndex && mbmObject.deviceIndex == deletedDevice.Index) {
                        mbmObject.deviceIndex = -1;
                        mbmObject.port = -1;
                    }
                    else if (mbmObject.port == deletedDevice.NodeIndex && mbmObject.deviceIndex > deletedDevice.Index) {
                        // For example, removing device 1 on port 0 makes device 2's signals refer
                        // to device 1, matching DeleteDevice's renumbering.
                        mbmObject.deviceIndex--;
                    }
                }
                mExternal._mbmObjects[i] = mbmObject;
            }
            if (saveNeeded) {
                UpdateNeedSave((object)"", e);
                UpdateSignalsGridView((object)"", e);
            }
        }

        /// <summary>
        /// After removal, devices after the deleted one have their Index lowered by one so Index
        /// keeps matching list position.
        /// </summary>
        private void DeleteDevice(MbmDevice deletedDevice)
        {
            if (deletedDevice.NodeIndex == 0) {
                // Index is used as a list position, so it must equal the device's place in its
                // list.
                mExternal._rtuDevices.RemoveAt(deletedDevice.Index);
                for (int i = 0; i < mExternal._rtuDevices.Count; i++) {
                    if (mExternal._rtuDevices[i].Index > deletedDevice.Index) {
                        MbmDevice mbmDevice = new MbmDevice(mExternal._rtuDevices[i]);
                        mbmDevice.Index--;
                        mExternal._rtuDevices[i] = mbmDevice;
                    }
                }
                return;
            }
            mExternal._tcpNodes[deletedDevice.NodeIndex - 1].ContainedDevices.RemoveAt(deletedDevice.Index);
            for (int j = 0; j < mExternal._tcpNodes[deletedDevice.NodeIndex - 1].ContainedDevices.Count; j++) {
                if (mExternal._tcpNodes[deletedDevice.NodeIndex - 1].ContainedDevices[j].Index > deletedDevice.Index) {
                    MbmDevice mbmDevice2 = new MbmDevice(mExternal._tcpNodes[deletedDevice.NodeIndex - 1].ContainedDevices[j]);
                    mbmDevice2.Index--;
                    mExternal._tcpNodes[deletedDevice.NodeIndex - 1].ContainedDevices[j] = mbmDevice2;
                }
            }
        }

        /// <summary>
        /// Replaces the node list with the one edited in the form. Object ports and device indexes
        /// are left as they are.
        /// </summary>
        private void ModifyTCPNode(object sender, EventArgs e)
        {
            List<MbmTcpNode> list = (List<MbmTcpNode>)sender;
            // Each stored node is newly constructed and given a new device list holding the same
            // device objects.
            mExternal._tcpNodes.Clear();
            foreach (MbmTcpNode item in list) {
                MbmTcpNode mbmTcpNode = new MbmTcpNode(item);
                mbmTcpNode.ContainedDevices = new List<MbmDevice>(item.ContainedDevices.ToList());
                mExternal._tcpNodes.Add(mbmTcpNode);
            }
            UpdateNeedSave((object)"", e);
            UpdateSignalsGridView((object)"", e);
        }

        /// <summary>
        /// Removes the node and its virtual objects; objects on port n refer to node n - 1.
        /// </summary>
        private void DeleteTCPNode(object sender, EventArgs e)
        {
            // sender carries the zero-based position of the node in _tcpNodes.
            int indexDeleted = (int)sender;
            mExternal._tcpNodes.RemoveAt(indexDeleted);
            // For example, deleting the node at position 2 removes the virtual objects on port 3.
            foreach (MbmObject item in (from x in mExternal._mbmObjects
                                        where x.isVirtual && x.port == indexDeleted + 1
                                        select x).ToList().OrderByDescending((MbmObject x) => x.configID).ToList()) {
                DeleteObject(item.configID);
            }
            // Runs after the deletes, so it sees the renumbered object list.
            mExternal.UpdateTCPNodesAfterDelete(indexDeleted);
            UpdateNeedSave((object)"", e);
            UpdateSignalsGridView((object)"", e);
        }

        private void AddTCPNode(object sender, EventArgs e)
        {
            MbmTcpNode mbmTcpNode = new MbmTcpNode((MbmTcpNode)sender);
            // A new node starts with an empty device list, even if the sender carried devices.
            mbmTcpNode.ContainedDevices = new List<MbmDevice>();
            mExternal._tcpNodes.Add(mbmTcpNode);
            UpdateNeedSave((object)"", e);
            UpdateSignalsGridView((object)"", e);
        }

        private void ModifyMedia(object sender, EventArgs e)
        {
            // sender is the media number itself: 0 for RTU, 1 for TCP, 2 for the option behind
            // rb_typeBoth.
            int media = (int)sender;
            mExternal.media = media;
            UpdateNeedSave((object)"", e);
            UpdateSignalsGridView((object)"", e);
        }

        /// <summary>
        /// Poll records are derived from the enabled lists, so the project must pass its checks and
        /// PreXBLActions runs before the dialog. A PreXBLActions failure is only logged.
        /// </summary>
        private void ManagePollRecords(object sender, EventArgs e)
        {
            int firstError = -1;
            ErrorCheckProject error;
            string errorMessage;
            if (!CheckProject(ref firstError, isDHCP: false, out error, out errorMessage)) {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_projectNOK + " " + errorMessage + ". " + Resources.message_CheckObject + " " + (firstError + 1), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (!PreXBLActions(out errorMessage)) {
                JalvirixLog.WriteError(errorMessage);
            }
            using (frmPollRecords pollRecordsForm = new frmPollRecords(mExternal)) {
                ((System.Windows.Forms.Form)pollRecordsForm).ShowDialog();
                // The poll settings are stored only when the dialog returns OK, but need-save and
                // a grid refresh follow either way.
                if (((System.Windows.Forms.Form)pollRecordsForm).DialogResult == DialogResult.OK) {
                    mExternal.pollRecordMaxReg = pollRecordsForm.max_data;
                    mExternal.pollRecordMissReg = pollRecordsForm.missing_registers;
                }
            }
            UpdateNeedSave((object)"", e);
            UpdateSignalsGridView((object)"", e);
        }

        public override List<int> GetListVisibleCols()
        {
            List<int> list = new List<int>();
            int startCol = 0;
            // BACnet columns start at 0 and Modbus columns at mInternal.columnsCount, matching the
            // row layout.
            mInternal.GetVisibleColumns(list, startCol);
            startCol += mInternal.columnsCount;
            mExternal.GetVisibleColumns(list, startCol);
            return list;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> list = new List<DataGridViewColumn>();
            // Conversion columns are added only when conversions are enabled for the project.
            if (ConversionsEnabled()) {
                list.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return list;
        }

        public override List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return mExtraMBS.GetInternalCols();
        }

        public override void LoadInternalConfigOptions(Control _formInternal)
        {
            mInternal.LoadFormOptions((System.Windows.Forms.Form)_formInternal);
        }

        public override void LoadExternalConfigOptions(Control _formExternal)
        {
            frmExternalMBM formExternal = (frmExternalMBM)_formExternal;
            mExternal.LoadFormOptions(formExternal);
        }

        public override void LoadExtraConfigOptions(Control _formInternal)
        {
            frmInternalMBS formInternalMBS = (frmInternalMBS)_formInternal;
            mExtraMBS.LoadFormOptions(formInternalMBS);
        }

        public override string GetExtraTabName()
        {
            return "MBS";
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Connects the signals tab's auto-naming and auto-numbering controls to this project and
        /// shows the current auto-name setting.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            dgv.AutoBacNameEnabledChanged += new EventHandler(UpdateAutoBacName);
            dgv.AutoEnumBacInstance += new EventHandler(AutoEnumBacInstance);
            ((CheckBox)dgv.cb_autoBacName).Checked = mInternal.autoBacName;
            dgv.AutoEnumRegister += new EventHandler<MyEventArgs>(AutoEnumRegister);
            return dgv;
        }

        public override bool RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
        {
            changeMessage = "";
            if (mInternal.autoBacName) {
                // Names are regenerated after every row edit while auto-naming is on.
                mInternal.UpdateBacName(auto: true);
            }
            // Trend logs are checked before schedules. When trend logs change, the method returns
            // at once and UpdateSchedulesConfig is not called.
            if (mInternal._trendLogs.Count > 0 && mInternal.UpdateTrendLogsConfig(mInternal._trendLogs, mInternal._bacObjects)) {
                changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_trendLogsModified;
                return true;
            }
            if (mInternal._schedules.Count > 0 && mInternal.UpdateSchedulesConfig(mInternal._schedules, mInternal._bacObjects)) {
                changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_schedulesModified;
                return true;
            }
            return false;
        }

        internal override bool RequireEnableColumns(int colIndex, out List<int> colsToEnable)
        {
            colsToEnable = new List<int>();
            // A format change asks the caller to re-enable the bit and bit-length cells.
            if (colIndex == mInternal.columnsCount + mExternal.COL_FORMAT) {
                colsToEnable.Add(mInternal.columnsCount + mExternal.COL_BIT);
                colsToEnable.Add(mInternal.columnsCount + mExternal.COL_BITLENGHT);
                return true;
            }
            return false;
        }

        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            mInternal.autoBacName = checkBox.Checked;
            // Both branches regenerate the names; only the auto flag passed differs.
            if (checkBox.Checked) {
                mInternal.UpdateBacName(auto: true);
            }
            else {
                mInternal.UpdateBacName(auto: false);
            }
            // Need-save is raised on every toggle, including a toggle back.
            UpdateNeedSave(sender, e);
        }

        public void AutoEnumBacInstance(object sender, EventArgs e)
        {
            // sender carries the start value and increment for the numbering.
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;
            mInternal.AutoEnumBACInstance(autoEnum.StartIndex, autoEnum.Increment);
            UpdateNeedSave(sender, e);
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            // mInternal.columnsCount lets the Modbus side convert grid column indexes to its own.
            // Need-save follows only if it reports a change.
            if (mExternal.AutoEnumRegisters(autoEnum.StartIndex, autoEnum.Increment, selectedCells, mInternal.columnsCount)) {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Swaps the displayed object numbers of two rows; the number appears both in column 0 and
        /// in the first external column.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow currentRow, DataGridViewRow prevRow)
        {
            // For example, rows numbered 5 and 4 swap to show 4 and 5. The objects themselves move
            // in ModifyObjectsPosition.
            int currentIndex = Convert.ToInt32(currentRow.Cells[0].Value);
            currentRow.Cells[0].Value = prevRow.Cells[0].Value;
            currentRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = currentIndex.ToString();
            prevRow.Cells[mInternal.columnsCount].Value = currentIndex.ToString();
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool result = true;
            // Unlike ValidateCell, the Modbus side here receives the grid column index unshifted.
            // Columns beyond both sides, the conversion cells, allow multi-change.
            if (columnIndex < mInternal.columnsCount) {
                result = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount) {
                result = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return result;
        }

        public override bool IsEnabledObject(int objectId)
        {
            // objectId is used as a position in _mbmObjects.
            if (mExternal.IsEnabledDevice(mExternal._mbmObjects[objectId])) {
                return true;
            }
            return false;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex)) {
                return false;
            }
            // The Modbus check gets the column shifted by the BACnet column count, so a BACnet
            // column reaches it as a negative index.
            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount)) {
                return false;
            }
            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool ChangedIPDetected(string ip)
        {
            // The detected IP is applied to the BBMD address, and the change is reported as
            // handled.
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try {
                // An unparsable version string throws, and the catch below reports the device as
                // compatible.
                Version version = new Version(connectedDevice.appVersion);
                switch ((CompId)JalvirixLicense.GetCompIdFromAppName(connectedDevice.appName)) {
                    case CompId.IBOX_BAC_MBM:
                        if (version < new Version("1.0.7.0")) {
                            return false;
                        }
                        break;
                    default:
                        return true;
                    case CompId.IBOX_BACIP_MBM:
                        break;
                }
                return true;
            }
            catch (Exception e) {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + e.Message);
                return true;
            }
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation errorType;
            if (colIndex < mInternal.columnsCount) {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out errorType);
            }
            // Columns beyond both sides, such as the conversion cells, are accepted without
            // checks.
            if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount) {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out errorType);
            }
            return true;
        }

        /// <summary>
        /// A border is drawn where the device index changes between two rows. The row after the
        /// last one never gets one.
        /// </summary>
        public override bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            try {
                // objIndex equal to the count means one past the last row.
                if (objIndex == mExternal._mbmObjects.Count) {
                    return false;
                }
                // Only the device index is compared, so consecutive rows with the same index on
                // different ports get no border between them.
                if (mExternal._mbmObjects[objIndex].deviceIndex != mExternal._mbmObjects[lastIndex].deviceIndex) {
                    return true;
                }
                return false;
            }
            catch (Exception e) {
                JalvirixLog.WriteError("IncludeTableBorder", e);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        internal override bool CheckLowLimitations(DiscoveredDevice connectedDevice, ref string message)
        {
            // Reports a limitation when the device with compatibility ID 34 is connected and the
            // BACnet media flag is false.
            if (connectedDevice != null && Convert.ToInt32(connectedDevice.compID) == 34 && !mInternal.media) {
                message = Resources.message_low_bacip_media;
                return true;
            }
            return false;
        }

        internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            // Only the BACnet side adds its own sheet to the workbook.
            mInternal.GetExcelSheet(_workBookClosed);
        }

        /// <summary>
        /// When disabled rows are hidden, rows of disabled devices are hidden.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows) {
                // objCfgId is used as a position in _mbmObjects.
                row.Visible = mExternal.IsEnabledDevice(mExternal._mbmObjects[objCfgId]);
            }
            else {
                row.Visible = true;
            }
        }
    }
}
