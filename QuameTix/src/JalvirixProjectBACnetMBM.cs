/*
 * Keeps one project whose signals exist twice: as BACnet server objects in mInternal._bacObjects
 * and as Modbus master objects in mExternal._mbmObjects, with an optional Modbus slave register
 * view in mExtraMBS. Signals come from XML, from V4 INI and signal files, from imported sheets,
 * from device templates and from grid and form events, and every edit keeps the two lists paired
 * by position with configID equal to that position. Before a build, PreXBLActions or its MBS
 * variant derives enabled-only lists, sorted order, cross-index fields, link tables, conversion
 * tables and poll records, and PostXBLActions restores configID order afterwards. CheckProject
 * runs first, as ViewMBSSummary and ManagePollRecords show, because CheckLicense rebuilds enabled
 * lists that CheckObjects then reads. Changes reach the host only through the four overridden
 * events.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using ClosedXML.Excel;
using QuameTix.Properties;
using MetroFramework;

namespace QuameTix
{
    /// <summary>
    /// Project type that pairs BACnet server objects (mInternal) with Modbus master objects
    /// (mExternal), with an optional Modbus slave view (mExtraMBS). Entry i of
    /// mInternal._bacObjects and entry i of mExternal._mbmObjects describe the same signal. Every
    /// insert, delete, move and sort must keep both lists aligned and keep configID equal to the
    /// list position.
    /// </summary>
    class JalvirixProjectBACnetMBM : JalvirixProject
    {
        /// <summary>
        /// Owns the BACnet side. Its _bacObjects list fixes the row order: grid rows,
        /// CheckThisRowSpecific, MoveRow and DeleteObject all index it by position, and every
        /// Modbus access in this class uses that same index.
        /// </summary>
        private InternalBacNet mInternal;
        /// <summary>
        /// Owns the Modbus master side: the object list paired with _bacObjects, the RTU device
        /// list, the TCP node list with the devices of each node, and media, which
        /// UpdateInfoExternal sets to 0 for RTU, 1 for TCP and 2 for both.
        /// </summary>
        private ExternalMBM mExternal;
        /// <summary>
        /// Created here and again on every "MBS" parse, so a reference taken before a reload still
        /// points at the discarded instance. Its enabled list is filled only by
        /// PreXBLActions(bool).
        /// </summary>
        private InternalMBS mExtraMBS;

        /// <summary>
        /// Sentinel string shared by CheckLicense and CheckProject. CheckLicense returns "OK"
        /// otherwise, and CheckProject stops only on an exact match with this value.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        /// <summary>
        /// Only UpdateProjectLicense reads this, and it applies a numeric licence only while the
        /// value is 0. The field is private and no code here assigns it, so it keeps its default of
        /// 0.
        /// </summary>
        private int licenseType;

        /// <summary>
        /// The private relay handlers further down forward child protocol events to these four,
        /// mostly with "" as sender. They are invoked with Invoke and no null test, so the host
        /// must subscribe before any relayed event can fire.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;

        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;

        /// <summary>
        /// Snapshot of _bacObjects taken by ManageBinaryValues just before its dialog opens. ToList
        /// gives it a list of its own, so list edits made while the dialog runs do not reach it.
        /// </summary>
        private List<BACNetSrvObject> bacObjectsForRestore;

        /// <summary>
        /// Identifies this project type as the BACnet plus Modbus master combination. The setter
        /// discards any value, so the ID cannot be changed from outside.
        /// </summary>
        public override CompID CompatibilityID { get { return CompID.IBOX_BAC_MBM; } set { } }

        public const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// Also used as the bit count of MBS entries when formatExtra is not 0, and as the name
        /// length that LoadInternalConfigOptions maps to combo index 0.
        /// </summary>
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Builds the three protocol objects and wires child events to the relay handlers. The
        /// BACnet side reports grid refresh, single-cell refresh and need-save; the Modbus side
        /// reports single-cell refresh and register auto-enumeration. mExtraMBS gets no handlers,
        /// so its changes reach the host only through UpdateInfoExtraMBS.
        /// </summary>
        public JalvirixProjectBACnetMBM(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            mInternal = new InternalBacNet();
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;

            bacObjectsForRestore = new List<BACNetSrvObject>();

            // The Modbus master is constructed with BACnet as its partner protocol.
            mExternal = new ExternalMBM(INTERNAL_PROTOCOLS.BACNET);
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            mExtraMBS = new InternalMBS(true);

            oemCodes.Add(0);
            oemCodes.Add(2);
        }

        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }
        /// <summary>
        /// The MBS object is recreated before parsing so that no earlier settings remain. The
        /// "ASCII" type is accepted and ignored.
        /// </summary>
        public override void ParseExtraProtocol(XmlNode node)
        {
            // XmlAttributeCollection returns null for a missing attribute, and reading Value then
            // throws NullReferenceException, so callers must pass a node that carries
            // ProtocolType.
            string protocolType = node.Attributes["ProtocolType"].Value.ToString();

            // Any value other than "MBS" or "ASCII" also falls through with no change, which
            // leaves the current mExtraMBS in place.
            switch (protocolType)
            {
                case "MBS":

                    mExtraMBS = new InternalMBS(true);
                    mExtraMBS.ParseProtocol(node);
                    break;

                case "ASCII":

                    break;

            }
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }
        /// <summary>
        /// The MBS node is written from mExtraMBS unconditionally, even though ExtraProtocolEnabled
        /// below reports false.
        /// </summary>
        public override XmlElement GetExtraXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExtraMBS.GetXMLProtocol(node, xDoc);
        }

        public override void ParseInternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            //Parse internal comm
            mInternal.devName = iniFile.IniReadValue("BACNET", "DevName", "");
            // Older project files carry only name, instance, port and BBMD. Every other BACnet
            // setting gets a fixed default.
            mInternal.media = true;
            mInternal.autoBacName = false;
            mInternal.password = "admin";
            // An empty Device or Port value makes Convert.ToInt32 or Convert.ToUInt16 throw
            // FormatException, and nothing here catches it, so the whole parse stops.
            mInternal.devInstance = Convert.ToInt32(iniFile.IniReadValue("BACNET", "Device", ""));
            // ToUInt16 also throws OverflowException for values outside 0 to 65535, for example
            // "70000".
            mInternal.udpPort = Convert.ToUInt16(iniFile.IniReadValue("BACNET", "Port", ""));
            mInternal.foreignDevice = false;
            mInternal.bbmdIP = "1.1.1.1";
            mInternal.registrationTTL = 300;
            // Contains("1") accepts any text with a 1 in it, so "1" and "10" both enable BBMD,
            // while "0" or an empty value leave it off.
            mInternal.isBBMD = iniFile.IniReadValue("BACNET", "EnableBBMD", "").Contains("1");
            mInternal.maxMasters = 127;
            mInternal.maxInfoFrames = 1;
            mInternal.macAddress = 1;
            mInternal.baudRate = 0;

            // Modbus TCP projects skip this, because their BACnet objects are built later by
            // ParseObjectsFromModbusTCPProject together with the TCP nodes.
            if(externalName != "Modbus_TCP")
                mInternal.ParseBACObjectsFromV4(signalsFile, externalName);
        }

        public override void ParseExternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            switch (externalName)
            {
                case "Modbus":

                    // media 0 selects RTU only, so PreXBLActions(bool) takes the RTU device
                    // remapping branch and skips the TCP branch.
                    mExternal.media = 0;

                    // The baud rate is whatever ExtractV4Value returns with its first argument
                    // true. A non-numeric result throws FormatException here.
                    mExternal.baudRate = Convert.ToInt32(JalvirixUtils.ExtractV4Value(true, iniFile.IniReadValue("Modbus", "Baudios", "")));
                    // The older MSB_LSB flag is inverted to get the low-word-first setting.
                    // Register offsetting is on when AddModBus is "0".
                    bool bLswMsw = (!Convert.ToBoolean(Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("Modbus", "MSB_LSB", "")))));
                    int numSlaves = Convert.ToInt32(iniFile.IniReadValue("Modbus", "Maquinas", ""));
                    int perDeviceTimeCONTEMP = Convert.ToInt32(iniFile.IniReadValue("Modbus", "TimeoutPolling", ""));
                    bool bOffset = (JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("Modbus", "AddModBus", "")) == "0");

                    // Older device numbers are 1-based in the key names ("M1-…"), while the index
                    // is 0-based. A blank name becomes "Device n".
                    for (int currSlave = 0; currSlave < numSlaves; currSlave++)
                    {
                        MBMDevice tempDev = new MBMDevice();
                        // RTU devices all sit on node 0, which ModifyDevice, AddDevice and
                        // DeleteDevice treat as the RTU bus.
                        tempDev.nodeIndex = 0;
                        tempDev.slaveIndex = currSlave;
                        // index is the 0-based list position, which ModifyDevice and DeleteDevice
                        // rely on. slaveIndex ends up as the M<n>-Num value read two lines below.
                        // Example: the second device reads "M2-Activada", "M2-Num" and "M2-Nom"
                        // and gets index 1.
                        tempDev.index = currSlave;
                        tempDev.enabled = iniFile.IniReadValue("Modbus", "M" + (currSlave + 1).ToString() + "-Activada", "").Contains("1");
                        tempDev.slaveIndex = Convert.ToInt32(iniFile.IniReadValue("Modbus", "M" + (currSlave + 1).ToString() + "-Num", ""));
                        tempDev.name = iniFile.IniReadValue("Modbus", "M" + (currSlave + 1).ToString() + "-Nom", "");
                        // Every device created here gets a timeout of 1000 and an empty
                        // manufacturer, whatever the INI holds.
                        tempDev.timeout = 1000;
                        tempDev.manufacturer = "";

                        if (tempDev.name == "")
                        {
                            // The number is the 0-based loop counter, so a blank "M1-Nom" gives
                            // "Device 0".
                            tempDev.name = "Device " + currSlave.ToString();
                        }
                        mExternal._rtuDevices.Add(tempDev);
                    }

                    // Runs only after the device list is complete, with the word-order and offset
                    // flags computed above. The error-signal loop below then appends pairs using
                    // the current counts of both lists as configIDs, which equal positions only if
                    // both lists have the same length at that point.
                    mExternal.ParseMBM_RTUObjectsFromBACV4(signalsFile, bLswMsw, bOffset);

                    foreach (MBMDevice dev in mExternal._rtuDevices)
                    {
                        // An error signal is added only for devices that do not already have a
                        // fixed virtual object on port 0.
                        List<MBMObject> devErrors = mExternal._mbmObjects.Where(x => x.deviceIndex == dev.index && x.port == 0 && x.isFixed == true && x.isVirtual == true).ToList();
                        // Example: with three devices where only device 1 already has its error
                        // object, new pairs are added for devices 0 and 2, in that order, at the
                        // end of both lists.
                        if (devErrors.Count == 0)
                        {
                            int deviceIndex = dev.index;
                            int portIndex = 0;

                            // The configID and both position arguments are the current list count,
                            // so configID equals position as long as both lists had equal length.
                            // The BACnet half is a BI named after the 0-based device index.
                            mInternal.CreateBacNetObject("Comm Error Device " + deviceIndex.ToString(), BACNetType.BI, false, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
                            mInternal.objectsCount++;
                            // The Modbus half is fixed and virtual on port 0 with this device's
                            // index, which is the combination the Where test above looks for.
                            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, portIndex, deviceIndex, 255, 255, -1, 99, 255, -1, 0, -1, true, true);
                            mExternal.objectsCount++;
                        }
                    }
                    break;
                case "Modbus_TCP":

                    // media 1 selects TCP only, so PreXBLActions(bool) remaps TCP devices and
                    // skips the RTU branch.
                    mExternal.media = 1;

                    // Node numbers in the keys are 1-based, as with the RTU keys, so node i reads
                    // "M(i+1)-Port", "M(i+1)-IP" and so on.
                    int nodeCount = Convert.ToInt32(iniFile.IniReadValue("Modbus_TCP", "Maquinas", ""));
                    bool bLswMswTCP = (!Convert.ToBoolean(Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("Modbus_TCP", "MSB_LSB", "")))));
                    bool bOffsetTCP = (JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("Modbus_TCP", "AddModBus", "")) == "0");
                    //parse nodes
                    for (int i = 0; i < nodeCount; i++)
                    {
                        TCPNode node = new TCPNode();
                        node.index = i;
                        node.port = Convert.ToInt32(iniFile.IniReadValue("Modbus_TCP", "M" + (i + 1).ToString() + "-Port", ""));
                        // IPAddress.Parse throws FormatException for an empty or malformed
                        // address, which stops the whole TCP parse.
                        node.IPAddress = IPAddress.Parse(iniFile.IniReadValue("Modbus_TCP", "M" + (i + 1).ToString() + "-IP", ""));
                        bool bEnabled = iniFile.IniReadValue("Modbus_TCP", "M" + (i + 1).ToString() + "-Activada", "").Contains("1");
                        // The node's devices come from the signal file for this node index, and
                        // the node's Activada flag is passed along to that parse.
                        node.containedDevices = mExternal.GetMBMDevicesInNodeV4(signalsFile, node.index, bEnabled);
                        node.description = iniFile.IniReadValue("Modbus_TCP", "M" + (i + 1).ToString() + "-Nom", "");

                        if (node.description == "")
                        {
                            // The number is the 0-based index, so the first node with a blank name
                            // becomes "Node 0".
                            node.description = "Node " + i.ToString();
                        }
                        mExternal._tcpNodes.Add(node);
                    }

                    // Runs after all nodes exist, because it indexes _tcpNodes with the 1-based
                    // machine number of each error row. Its pairs are fixed and virtual with port
                    // equal to that number, which the loop below matches as node.index + 1, so a
                    // device covered by the file gets no second default pair.
                    ParseModbusTCPErrorSignalsV4(signalsFile);

                    foreach (var node in mExternal._tcpNodes)
                    {
                        foreach (MBMDevice dev in node.containedDevices)
                        {
                            // For TCP, port is node index + 1, matching how the error signals were
                            // created above.
                            List<MBMObject> devErrors = mExternal._mbmObjects.Where(x => x.deviceIndex == dev.index && x.port == node.index + 1 && x.isFixed == true && x.isVirtual == true).ToList();
                            if (devErrors.Count == 0)
                            {
                                int deviceIndex = dev.index;
                                int portIndex = node.index + 1;

                                mInternal.CreateBacNetObject("Comm Error Device " + deviceIndex.ToString(), BACNetType.BI, false, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
                                mInternal.objectsCount++;
                                mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, portIndex, deviceIndex, 255, 255, -1, 99, 255, -1, 0, -1, true, true);
                                mExternal.objectsCount++;
                            }
                        }
                    }
                    // Both object parses run after every error pair, so regular signals follow the
                    // error pairs in both lists. ParseInternalProtocolFromV4 skips its own object
                    // parse for "Modbus_TCP", so these BACnet objects are added only once.
                    mInternal.ParseObjectsFromModbusTCPProject(signalsFile, mExternal._tcpNodes);
                    mExternal.ParseMBM_TCPObjectsFromBACV4(signalsFile, bLswMswTCP, bOffsetTCP);

                    break;
            }
        }
        /// <summary>
        /// Reads error signals from the older signal file. Data starts at line 4 and fields are
        /// tab-separated. Rows whose field 3 starts with "0" are error rows. Field 1 is the 1-based
        /// node number, and out-of-range rows are skipped. One error pair is created for every
        /// device in that node.
        /// </summary>
        private void ParseModbusTCPErrorSignalsV4(string signalsFile)
        {
            // The whole file is read at once. A missing or unreadable file throws, and nothing
            // here catches it.
            string[] file = System.IO.File.ReadAllLines(signalsFile);

            // file[2] must hold a "=" followed by a number. A line without "=" throws
            // IndexOutOfRangeException before any row is read, and a non-number throws
            // FormatException.
            int signalsCountTotal = Convert.ToInt32(file[2].Split('=')[1]);

            for (int i = 4; i < file.Length; i++)
            {
                bool isOnError = false;
                // Every row needs at least four fields because info[3] is read. Error rows need
                // twelve, because fields 9 to 11 are read as well, and a shorter row throws.
                string[] info = file[i].Split('\t');
                string enabledSignal = info[3];
                if (enabledSignal.StartsWith("0"))
                {
                    // Machine numbers are 1-based, so 1 refers to _tcpNodes[0].
                    int machineIndex = Convert.ToInt32(info[1]);

                    if (machineIndex < 1 || machineIndex > mExternal._tcpNodes.Count)
                    {
                        isOnError = true;
                    }

                    // The text before the first '-' in field 9 is the type number, cast straight
                    // to BACNetType. Example: "3-…" gives type value 3.
                    int fConvID = Convert.ToInt32(info[9].Split('-')[0]);
                    int devErrConv = -1;

                    // An empty field 10 leaves devErrConv at -1. Any other text must parse as an
                    // integer.
                    if (info[10] != "")
                        devErrConv = Convert.ToInt32(info[10]);

                    // fNC is true when field 11 contains a "1" anywhere, and it is passed to
                    // CreateBacNetObject as the third argument.
                    bool fNC = info[11].Contains("1");

                    if (!isOnError)
                    {
                        // Out-of-range machine numbers were flagged above, so this indexing only
                        // runs for existing nodes. A node without devices creates nothing for its
                        // row.
                        foreach (var device in mExternal._tcpNodes[machineIndex - 1].containedDevices)
                        {

                            // Every device of the node gets its own pair with the same name from
                            // field 7. configIDs are the current list counts, so they continue
                            // after the pairs already present.
                            mInternal.CreateBacNetObject(info[7], (BACNetType)fConvID, fNC, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, devErrConv, -1, false, "", -1, false);
                            mInternal.objectsCount++;
                            // The port argument is the 1-based machine number, consistent with
                            // port 0 being the RTU bus.
                            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, machineIndex, device.index, 255, 255, 255, 99, 255, -1, 0, 255, true, true);
                            mExternal.objectsCount++;
                        }
                    }

                }
            }

        }

        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }
        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }
        public override XBLNode CreateExtraXBLNode()
        {
            return mExtraMBS.CreateInternalXBLNode();
        }
        /// <summary>
        /// Reports false unconditionally. PreXBLActions branches on extraProtocol instead of
        /// calling this.
        /// </summary>
        public override bool ExtraProtocolEnabled()
        {
            return false;
        }
        /// <summary>
        /// Rebuilds every enabled list and cross-index field from the full object lists. The steps
        /// run in this order: select enabled pairs, place virtual signals, sort BACnet by objectID
        /// and build the aux table, point Modbus entries at aux rows, point devices at their error
        /// rows, sort Modbus, point BACnet entries back at sorted Modbus positions, then rebuild
        /// alarm, conversion and state tables. Each step reads fields the previous step wrote.
        /// </summary>
        public override void PreXBLActions()
        {
            // With the Modbus slave view enabled, the build uses the variant that also fills MBS
            // registers and link tables.
            if(extraProtocol == EXTRA_PROTOCOL.MBS)
            {
                //CREATE OBJECTS FOR BOTH PROTOCOLS
                PreXBLActions(true);
                return;
            }

            //CREATE INTERNAL OBJECTS           
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mInternal._errorSignals = new List<BACNetSrvObject>();

            // These lists are replaced rather than cleared, so a list reference obtained before
            // this call keeps its old contents.
            mExternal._enabledMbmObjects = new List<MBMObject>();
            mExternal._enabledDevices = new List<MBMDevice>();
            mExternal._enabledTCPNodes = new List<TCPNode>();
            mExternal._enabledMBMErrorObjects = new List<MBMObject>();
            // -1 remains only if no virtual signal reaches the poll-read branch below.
            mExternal.idxPollReadSignal = -1;

            // This loop relies on the two lists being index-aligned: _mbmObjects[i] is the Modbus
            // side of _bacObjects[i]. Real signals go into both enabled lists. Virtual signals,
            // which are per-device error or read-status objects, go only into the Modbus error
            // list.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                //Bypass disabbed objects and no polled
                if (mInternal._bacObjects[i].active && !mInternal._bacObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                {
                    // Example: _bacObjects A (active, real), B (inactive), C (active, virtual) and
                    // D (active, real), all on enabled devices, give enabled BACnet [A ext 0, D
                    // ext 1], enabled Modbus [A' ext 0, D' ext 1] and error list [C' ext 0]. B
                    // appears in no list.
                    BACNetSrvObject enabledBACObject = mInternal._bacObjects[i];
                    // externalID temporarily holds the position in the enabled list. For example,
                    // with objects 0 and 2 enabled, object 2 gets externalID 1. The steps below
                    // rewrite it, once through the aux table and again after SortMBMArray.
                    enabledBACObject.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(enabledBACObject);

                    MBMObject enabledMBMObject = mExternal._mbmObjects[i];
                    enabledMBMObject.externalID = (short)mExternal._enabledMbmObjects.Count;
                    mExternal._enabledMbmObjects.Add(enabledMBMObject);
                }
                else if (mInternal._bacObjects[i].active && mInternal._bacObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                {
                    // Error objects are numbered by their position in the error list, separately
                    // from the real-signal numbering.
                    MBMObject enabledErrObject = mExternal._mbmObjects[i];
                    enabledErrObject.externalID = (short)mExternal._enabledMBMErrorObjects.Count;
                    mExternal._enabledMBMErrorObjects.Add(enabledErrObject);
                }
            }

            mExternal.CreateEnabledDevicesList();


            // This second pass needs _enabledDevices, so it runs after CreateEnabledDevicesList. A
            // virtual object whose port and device match an enabled device becomes that device's
            // error signal. Any other virtual object is treated as the poll-read signal.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // This is the same test as the first pass's virtual branch, so exactly the objects
                // that entered the error list are visited here.
                if (mInternal._bacObjects[i].active && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]) && mInternal._bacObjects[i].isVirtual)
                {
                    // The Find keys on configID == i, so configID must still equal the position in
                    // _bacObjects.
                    var devError = mExternal._enabledMBMErrorObjects.Find(x => x.configID == i);
                    int portIndex = devError.port;
                    int deviceIndex = devError.deviceIndex;

                    // A device matches when its nodeIndex equals the object's port and its index
                    // equals the object's deviceIndex. -1 means no enabled device owns this
                    // virtual object.
                    int enabledErrIndex = mExternal._enabledDevices.FindIndex(x => x.nodeIndex == portIndex && x.index == deviceIndex);

                    if (enabledErrIndex != -1)
                    {
                        //Saving its own externalID in this device for reading
                        var device = mExternal._enabledDevices[enabledErrIndex];
                        var virtualObj = mInternal._bacObjects[i];
                        // -1 marks the error signal as having no Modbus partner, which is the
                        // value the aux-table loop below skips.
                        virtualObj.externalID = -1;

                        // Error signals go into _errorSignals and not into the enabled BACnet
                        // list.
                        mInternal._errorSignals.Add(virtualObj);
                        // At this point errExternalID holds a BACnet objectID, not an index. The
                        // loop below turns it into a position in _bacObjectIdTable.
                        device.errExternalID = virtualObj.objectID;

                        mExternal._enabledDevices[enabledErrIndex] = device;
                    }
                    else
                    {
                        //Add virtual signal to poll the selected read value
                        var errVirtualObj = mInternal._bacObjects[i];
                        // The poll-read signal's externalID is built by ConstructMBMExternalID
                        // from its Modbus object with -1 as the enabled index, rather than taken
                        // from a list position.
                        errVirtualObj.externalID = JalvirixModbus.ConstructMBMExternalID(devError, -1, mExternal._enabledDevices);
                        mInternal._errorSignals.Add(errVirtualObj);
                        // Like errExternalID above, this holds an objectID for now. The aux-table
                        // loop below may replace it with a row index.
                        mExternal.idxPollReadSignal = errVirtualObj.objectID;
                    }
                }
            }

            // Enabled BACnet objects are ordered by objectID before the aux table is filled.
            // Indexes taken from _bacObjectIdTable refer to this order.
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();
            // Must follow the sort, because the loop after it walks _bacObjectIdTable row by row
            // and uses the row number as the new Modbus externalID.
            mInternal.FillBacOnbjectAuxTable();

            //Updating enabled DEV Errors
            for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
            {
                // At this point externalID is still the enabled Modbus position set in the first
                // pass, because each real object entered both enabled lists together. Example: if
                // aux row 3 holds externalID 1, _enabledMbmObjects[1].externalID becomes 3, so the
                // Modbus entry points back at its BACnet row.
                int account_devIdx = mInternal._bacObjectIdTable[i].externalID;

                // -1 and 0xFFFF both mean "no Modbus partner", so these entries are skipped.
                if (account_devIdx != -1 && account_devIdx != 0xFFFF)
                {
                    // An entry beyond the enabled Modbus list can only come from the poll-read
                    // virtual signal, whose externalID was built by ConstructMBMExternalID and not
                    // taken from a list position.
                    if (account_devIdx > mExternal._enabledMbmObjects.Count)
                    {
                        mExternal.idxPollReadSignal = i;
                    }
                    else
                    {
                        // The entry is read, changed and stored back into the same slot so that
                        // the new externalID stays in the list.
                        var val = mExternal._enabledMbmObjects[account_devIdx];
                        val.externalID = (short)i;
                        mExternal._enabledMbmObjects[account_devIdx] = val;
                    }
                }
            }

            for (int i = 0; i < mExternal._enabledDevices.Count; i++)
            {
                // Each device's errExternalID still holds the BACnet objectID stored in the second
                // pass.
                var dev = mExternal._enabledDevices[i];
                {
                    // This converts the stored objectID into its row in _bacObjectIdTable. If the
                    // objectID is not found, FindIndex leaves -1.
                    dev.errExternalID = mInternal._bacObjectIdTable.FindIndex(x => x.objectID == dev.errExternalID);
                    mExternal._enabledDevices[i] = dev;
                }
            }

            //Sorting MBMObjects in order to set them properly inside memory and driver functions
            mExternal.SortMBMArray();

            //Updating MBM object index to its new position of enabled array
            for (int j = 0; j < mExternal._enabledMbmObjects.Count; j++)
            {
                // After SortMBMArray the Modbus entries sit at new positions, but each still
                // carries its aux row in externalID. This loop follows that row to the BACnet
                // object and gives it j, the sorted Modbus position, so both sides point at each
                // other again.
                int externalObjID = mExternal._enabledMbmObjects[j].externalID;
                if (externalObjID != -1)
                {
                    int oid = mInternal._bacObjectIdTable[externalObjID].objectID;
                    // BACNetSrvObject is copied by value here. The modified copy must be written
                    // back at the index found on the next lines, or the change is lost.
                    BACNetSrvObject current = mInternal._enabledBacObjects.Find(x => x.objectID == oid);
                    // Example: if sorting moved the Modbus entry whose aux row holds objectID 40
                    // to position 0, BACnet object 40 gets externalID 0.
                    current.externalID = (short)j;

                    // The second search repeats the objectID match to get the slot. Active
                    // objectIDs are unique once CheckObjects has passed, so both searches find the
                    // same object.
                    int index = mInternal._enabledBacObjects.FindIndex(x => x.objectID == oid);
                    mInternal._enabledBacObjects[index] = current;
                }
            }

            // The notification-process ID counter restarts on every build so that IDs are
            // generated the same way each time.
            mInternal.ncProcIdGenerator = 0; //Reset counter for notification processes ID's
            // Runs only after the enabled lists and their IDs are final, as the last part of the
            // build.
            mInternal.CreateAlarmFaultTables(); //Generates the notification processes
            // Conversions are rebuilt after the enabled lists are final, because conversionID
            // indexes into activeConversions as it is rebuilt here.
            CreateConversionsTable();
            mInternal.CreateStatesTable();

            // The poll-record list is replaced on every build even when the option is off, so
            // records from an earlier build do not remain.
            mExternal._enabledPollRecords = new List<PollRecord>();

            // Poll records are regenerated from the final sorted Modbus list only when the option
            // is on. Otherwise an empty list is kept.
            if (mExternal.enabledPollRecords)
                mExternal._enabledPollRecords = mExternal.GenerateAllPollRecords(mExternal.pollRecordMaxReg, mExternal.pollRecordMissReg);
        }

        /// <summary>
        /// Build variant used when the Modbus slave view is active. Besides the BACnet/Modbus
        /// enabled lists, it builds one MBS register entry per enabled object, remaps RTU and TCP
        /// device indexes to enabled-only positions, and fills the link table.
        /// </summary>
        internal void PreXBLActions(bool extraProtocol)
        {
            // MBS entries are created in the same loops as the enabled BACnet objects, one for
            // each, so both lists stay index-aligned until the sorts at the end.
            mExtraMBS._enabledMbsObjects = new List<MBSObject>();

            //CREATE INTERNAL OBJECTS
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledMbmObjects = new List<MBMObject>();
            mExternal._enabledDevices = new List<MBMDevice>();

            // A new LinkTable is made for each build. CreateLinkTables also clears it before
            // filling it.
            mLinkTable = new LinkTable();

            // This is the next free MBS register address. It advances by 1 per object, or by 2
            // when formatExtra is 1, giving addresses 0, 2, 4… in that format.
            int register = 0;

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // This is the same selection as the plain variant: active, not virtual, and on an
                // enabled device. Unlike that variant, this one fills neither
                // _enabledMBMErrorObjects nor _errorSignals.
                if (mInternal._bacObjects[i].active && !mInternal._bacObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                {
                    BACNetSrvObject enabledBACObject = mInternal._bacObjects[i];
                    // externalID is the enabled position at this point.
                    enabledBACObject.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(enabledBACObject);

                    MBMObject enabledMBMObject = mExternal._mbmObjects[i];
                    enabledMBMObject.externalID = (short)mExternal._enabledMbmObjects.Count;
                    mExternal._enabledMbmObjects.Add(enabledMBMObject);

                    // Each real object takes the next register. With formatExtra 0 and three
                    // objects, the registers are 0, 1 and 2.
                    mExtraMBS._enabledMbsObjects.Add(CreateMBSObjectExtra(mInternal._bacObjects[i], register));
                    if (mExtraMBS.formatExtra == 1)
                        register++;
                    register++;
                }
            }

            //Correct device indexes for connection mode
            if (mExternal.media != 1)
            {
                // Runs for RTU-only and mixed media. An RTU device is kept only if some enabled
                // object uses it, and its objects' deviceIndex becomes the device's position among
                // enabled devices. Example: RTU devices 0, 1 and 2, where only 0 and 2 have
                // enabled objects, give two enabled devices, and device 2's objects get
                // deviceIndex 1.
                for (int i = 0; i < mExternal._rtuDevices.Count; i++)
                {
                    int enabledDevIdx = mExternal._enabledMbmObjects.FindIndex(x => x.port == 0 && x.deviceIndex == i);
                    if (enabledDevIdx != -1)
                    {
                        // The device is added as it is, so its own index field keeps its original
                        // value while its objects now refer to its enabled position.
                        mExternal._enabledDevices.Add(mExternal._rtuDevices[i]);
                        for (int j = 0; j < mExternal._enabledMbmObjects.Count; j++)
                        {
                            // The new deviceIndex is never larger than i, and later passes test
                            // larger values of i, so an object renumbered here is not matched
                            // again.
                            if (mExternal._enabledMbmObjects[j].port == 0 && mExternal._enabledMbmObjects[j].deviceIndex == i)
                            {
                                MBMObject val = mExternal._enabledMbmObjects[j];
                                val.deviceIndex = mExternal._enabledDevices.Count - 1;
                                mExternal._enabledMbmObjects[j] = val;
                            }
                        }
                    }
                }
            }

            // Any media other than 0 includes TCP. Port numbers are 1-based, with 0 reserved for
            // RTU, hence the port - 1 == i comparisons below.
            if (mExternal.media != 0)
            {
                // Rewritten objects go into a copy. The FindIndex and match tests keep reading the
                // original port and device values, so an object already moved is not matched again
                // by a later node.
                List<MBMObject> enabledTCPObjs = new List<MBMObject>(mExternal._enabledMbmObjects.ToList());
                List<MBMObject> enabledErrObjs = new List<MBMObject>(mExternal._enabledMBMErrorObjects.ToList());
                // currPort starts at 1 because port 0 is the RTU bus.
                int currPort = 1;

                for (int i = 0; i < mExternal._tcpNodes.Count; i++)
                {
                    for (int j = 0; j < mExternal._tcpNodes[i].containedDevices.Count; j++)
                    {
                        // Node i holds the objects whose port is i + 1, and j is the device's
                        // position inside that node.
                        int enabledDevIdx = mExternal._enabledMbmObjects.FindIndex(x => x.port - 1 == i && x.deviceIndex == j);
                        if (enabledDevIdx != -1)
                        {
                            MBMDevice enabledDevice = mExternal._tcpNodes[i].containedDevices[j];
                            // currPort advances once per node whether or not it has enabled
                            // devices, so enabled TCP devices keep their original node number.
                            enabledDevice.nodeIndex = currPort;
                            // With mixed media the TCP devices are numbered after any RTU devices
                            // already added. Example: two enabled RTU devices make the first
                            // enabled TCP device index 2.
                            enabledDevice.index = mExternal._enabledDevices.Count;
                            mExternal._enabledDevices.Add(enabledDevice);

                            //Devices with BACnet objects associated
                            for (int k = 0; k < mExternal._enabledMbmObjects.Count; k++)
                            {
                                if (mExternal._enabledMbmObjects[k].port - 1 == i && mExternal._enabledMbmObjects[k].deviceIndex == j)
                                {
                                    //Updating destination indexs for tcp devices
                                    MBMObject val = mExternal._enabledMbmObjects[k];
                                    // Both fields are rewritten: port becomes currPort and
                                    // deviceIndex becomes the global enabled-device position just
                                    // added.
                                    val.port = currPort;
                                    val.deviceIndex = mExternal._enabledDevices.Count - 1;
                                    enabledTCPObjs[k] = val;
                                }
                            }
                        }
                    }
                    currPort++;
                }

                // The copy holding every rewrite replaces the enabled list only after all nodes
                // have been processed.
                mExternal._enabledMbmObjects = new List<MBMObject>(enabledTCPObjs.ToList());
            }

            // Virtual objects are appended after all real ones, so their MBS registers follow the
            // real signals.
            for (int i = 0; i < mExternal._mbmObjects.Count; i++)
            {
                //Bypass disabbed objects and no polled
                if (mInternal._bacObjects[i].active && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]) && mInternal._bacObjects[i].isVirtual)
                {
                    // Virtual objects join the enabled BACnet list here, unlike in the plain
                    // variant. Their externalID is -1 because they have no entry in
                    // _enabledMbmObjects.
                    BACNetSrvObject virtualObj = mInternal._bacObjects[i];
                    virtualObj.externalID = -1;
                    mInternal._enabledBacObjects.Add(virtualObj);

                    // Virtual entries take the registers after the real ones. Example: with
                    // formatExtra 0 and five real objects, the first virtual entry sits at
                    // register 5.
                    mExtraMBS._enabledMbsObjects.Add(CreateMBSObjectExtra(mInternal._bacObjects[i], register));
                    if (mExtraMBS.formatExtra == 1)
                        register++;
                    register++;

                    //Saving its own externalID in this device for reading
                    int portIndex = mExternal._mbmObjects[i].port;
                    // The device search uses the port and device stored in _mbmObjects, not the
                    // values rewritten in the enabled list.
                    int deviceIndex = mExternal._mbmObjects[i].deviceIndex;

                    // -1 leaves the virtual object in the lists without linking it to any device.
                    int enabledErrIndex = mExternal._enabledDevices.FindIndex(x => x.nodeIndex == portIndex && x.index == deviceIndex);

                    if (enabledErrIndex != -1)
                    {
                        MBMDevice device = mExternal._enabledDevices[enabledErrIndex];
                        // errExternalID is the count after the Add, which is one past the index of
                        // the virtual object just added.
                        device.errExternalID = mInternal._enabledBacObjects.Count;
                        mExternal._enabledDevices[enabledErrIndex] = device;
                    }
                }
            }

            // This first conversion build gives the enabled BACnet objects the conversionID that
            // the next loop copies into the MBS entries.
            CreateConversionsTable();

            // MBS entries and enabled BACnet objects are still index-aligned here, so each MBS
            // entry takes its partner's conversion. This must happen before the BACnet list is
            // re-sorted below.
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // Both lists received one entry per real object and per virtual object, in the
                // same order, so the counts match and index i refers to the same signal.
                MBSObject _bitbobj = mExtraMBS._enabledMbsObjects[i];
                _bitbobj.conversionID = mInternal._enabledBacObjects[i].conversionID;
                mExtraMBS._enabledMbsObjects[i] = _bitbobj;
            }

            //Setting LinkTables 
            CreateLinkTables();

            //Sorting BACnet dinamic object according its own ID
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();

            // Fills the aux table from the list just sorted by objectID, after CreateLinkTables
            // replaced each externalID with a link item index.
            mInternal.FillBacOnbjectAuxTable();

            //Sorting MBMObjects in order to set them properly inside memory and driver functions
            mExternal.SortMBMArray();

            // OrderBy is stable. Sorting by bit first and then by address leaves entries ordered
            // by address, with bit as the tie-breaker inside the same register.
            mExtraMBS._enabledMbsObjects = mExtraMBS._enabledMbsObjects.OrderBy(x => x.bit).ToList();
            mExtraMBS._enabledMbsObjects = mExtraMBS._enabledMbsObjects.OrderBy(x => x.address).ToList();

            mInternal.ncProcIdGenerator = 0; //Reset counter for notification processes ID's
            mInternal.CreateAlarmFaultTables(); //Generates the notification processes
            // Conversions are rebuilt a second time because CreateLinkTables and the sorts above
            // run after the first build.
            CreateConversionsTable();
            mInternal.CreateStatesTable();

            mExternal._enabledPollRecords = new List<PollRecord>();

            // Here poll records come from the Modbus list after its link-table and sort steps.
            if (mExternal.enabledPollRecords)
                mExternal._enabledPollRecords = mExternal.GenerateAllPollRecords(mExternal.pollRecordMaxReg, mExternal.pollRecordMissReg);
        }

        /// <summary>
        /// Creates one MBS object mirroring a BACnet object at the given register. formatExtra 0
        /// gives a 16-bit entry at bit 0. Any other format gives MAX_LENGTH_STRING bits with bit 3.
        /// The new object is read back as the last item of _mbsObjects.
        /// </summary>
        private MBSObject CreateMBSObjectExtra(BACNetSrvObject bacObject, int register)
        {
            // The starting values equal the formatExtra 0 case. Only byteLength 2 and conversion
            // 255 are shared by both layouts.
            int numOfBits = 16;
            int bit = 0;
            int address = register;
            int conversion = 255;
            int byteLength = 2;
            if (mExtraMBS.formatExtra == 0)
            {
                numOfBits = 16;
                bit = 0;
            }
            else
            {
                numOfBits = MAX_LENGTH_STRING;
                bit = 3;
            }

            // The BACnet object's configID, externalID, active flag, other flags and conversionID
            // are carried over, with an empty name. Example: formatExtra 1 and register 4 give an
            // entry with address 4, bit 3 and MAX_LENGTH_STRING bits.
            mExtraMBS.CreateMBSObject(bacObject.configID, bacObject.externalID, "", bacObject.active, numOfBits, bit, address, conversion, byteLength, bacObject.isFixed, bacObject.isVirtual, bacObject.isGeneral, bacObject.conversionID, false);

            return mExtraMBS._mbsObjects.Last();
        }

        /// <summary>
        /// Each enabled object gets a pair of link items. Its externalID is replaced by the index
        /// of its own item, so after this call externalID no longer means a list position. BACnet
        /// items take the object's conversion on the first entry, and the Modbus items take it on
        /// both.
        /// </summary>
        private void CreateLinkTables()
        {
            // Clearing first means items from an earlier call on the same table are not kept.
            mLinkTable.ClearTable();

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // BACnet objects are processed first, then Modbus, then MBS, so link items are
                // created in that order.
                BACNetSrvObject enabledBACObject = mInternal._enabledBacObjects[i];
                enabledBACObject.useLinkTables = true;

                // Each call passes a kind value, the object's current externalID, a conversion ID
                // or 0xFF, and a flag, and returns the index of the new item.
                int bac_linkIdx = mLinkTable.CreateNewLinkItem(1, enabledBACObject.externalID, enabledBACObject.conversionID, false);
                int mbm_linkIdx = mLinkTable.CreateNewLinkItem(2, enabledBACObject.externalID, 0xFF, true);

                // Only the index of the first item of the pair is stored on the object.
                enabledBACObject.externalID = bac_linkIdx;
                mInternal._enabledBacObjects[i] = enabledBACObject;
            }

            // Modbus items pass the object's conversionID on both entries, while the BACnet pair
            // passes 0xFF on its second entry.
            for (int i = 0; i < mExternal._enabledMbmObjects.Count; i++)
            {
                MBMObject enabledMBMObject = mExternal._enabledMbmObjects[i];
                enabledMBMObject.useLinkTables = true;

                // The index passes through short, the type that externalID is assigned from, so an
                // index above 32767 would wrap to a negative value.
                int mbm_linkIdx = (short)mLinkTable.CreateNewLinkItem(0, enabledMBMObject.externalID, enabledMBMObject.conversionID, false);
                int bac_linkIdx = mLinkTable.CreateNewLinkItem(2, enabledMBMObject.externalID, enabledMBMObject.conversionID, true);

                enabledMBMObject.externalID = (short)mbm_linkIdx;
                mExternal._enabledMbmObjects[i] = enabledMBMObject;
            }

            for (int i = 0; i < mExtraMBS._enabledMbsObjects.Count; i++)
            {
                MBSObject enabledMBSObject = mExtraMBS._enabledMbsObjects[i];
                enabledMBSObject.useLinkTables = true;

                // MBS items reverse the BACnet layout, with 0xFF on the first entry and the
                // object's conversion on the second.
                int mbs_linkIdx = (short)mLinkTable.CreateNewLinkItem(0, enabledMBSObject.externalID, 0xFF, false);
                int bac_linkIdx = mLinkTable.CreateNewLinkItem(1, enabledMBSObject.externalID, enabledMBSObject.conversionID, true);

                enabledMBSObject.externalID = (short)mbs_linkIdx;
                mExtraMBS._enabledMbsObjects[i] = enabledMBSObject;
            }
            
        }

        /// <summary>
        /// Resets the active conversion and mapping lists and assigns each enabled object an index
        /// into them. 0xFF means "no conversion". BACnet input objects never get one on this side,
        /// whatever filters they carry.
        /// </summary>
        private void CreateConversionsTable()
        {
            // conversionID values are positions in these lists, so both lists start empty on every
            // call. A second call, as PreXBLActions(bool) makes, numbers the conversions again for
            // the current order.
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // 0xFF stays when the object is an input or has neither filters nor operations.
                // Example: a non-input object with one filter gets the index that
                // CreateConversionList returns, while an input with filters keeps 0xFF.
                int enabledConvID = 0xFF;

                if (!JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]))
                {
                    if ((mInternal._enabledBacObjects[i].filterIDs.Count > 0) || (mInternal._enabledBacObjects[i].operationIDs.Count > 0))
                    {
                        enabledConvID = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].filterIDs,
                                                                            mInternal._enabledBacObjects[i].operationIDs,
                                                                            mFilters,
                                                                            mOperations,
                                                                            activeConversions);
                    }
                }

                BACNetSrvObject val = mInternal._enabledBacObjects[i];
                // The value is stored as short, so 0xFF becomes 255.
                val.conversionID = (short)enabledConvID;
                mInternal._enabledBacObjects[i] = val;
            }

            for (int i = 0; i < mExternal._enabledMbmObjects.Count; i++)
            {
                int enabledConvID = 0xFF;

                // There is no input test on the Modbus side, so any filter or operation gives the
                // object a conversion.
                if ((mExternal._enabledMbmObjects[i].filterIDs.Count > 0) || (mExternal._enabledMbmObjects[i].operationIDs.Count > 0) )
                {
                    enabledConvID = JalvirixConversion.CreateConversionList(mExternal._enabledMbmObjects[i].filterIDs,
                                                                        mExternal._enabledMbmObjects[i].operationIDs,
                                                                        mFilters,
                                                                        mOperations,
                                                                        activeConversions);
                }

                MBMObject val = mExternal._enabledMbmObjects[i];
                val.conversionID = (short)enabledConvID;
                mExternal._enabledMbmObjects[i] = val;
            }
        }
        /// <summary>
        /// PreXBLActions sorts by objectID, so this restores the configID order that the grid and
        /// the row-index lookups expect.
        /// </summary>
        public override void PostXBLActions()
        {
            // OrderBy builds a new list, so any reference to the previous _bacObjects list held
            // elsewhere keeps the old order.
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
        }

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {
                // Entries 2 and 3 of the XBL info are read as the BACnet and Modbus nodes. Any
                // failure, including a short list or a wrong cast, is logged and reported as
                // false.
                mInternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[2]);
                mExternal.UpdateMBMParametersFromXBL((XBLNode)XBLInfo[3]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("UpdateProjectParametersFromXBL", ex);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Only licence type 0 applies the numeric licence. A listed size sets both sides to the
        /// same maximum. 999 and any unlisted value mean -1, which is unlimited.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // The string is converted before licenseType is tested, so a non-numeric licence
            // throws FormatException even when licenseType is not 0.
            int sigLic = Convert.ToInt32(appLicense);
            if(licenseType == 0)
            {
                // Example: "600" sets both limits to 600, while "500" falls to the default case
                // and removes the limit.
                switch (sigLic)
                {
                    case 100:
                        mInternal.maxObjects = 100;
                        mExternal.maxObjects = 100;
                        break;
                    case 250:
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    case 600:
                        mInternal.maxObjects = 600;
                        mExternal.maxObjects = 600;
                        break;
                    case 1200:
                        mInternal.maxObjects = 1200;
                        mExternal.maxObjects = 1200;
                        break;
                    case 3000:
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    case 999:
                    default:
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Index 1–3 selects a fixed size. Any other index first clears the limit and then, if a
        /// device licence string is given, applies it instead.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1:
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    break;
                case 2:
                    // Index 2 sets 500, a size for which UpdateProjectLicense has no case.
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;

                    // Example: index 0 with "250" ends at 250, and index 0 with null stays at -1.
                    // The call goes through UpdateProjectLicense, so it also applies only while
                    // licenseType is 0.
                    if (deviceLicense != null)
                        this.UpdateProjectLicense(deviceLicense);
                    break;

            }
        }

        /// <summary>
        /// Counts active BACnet objects over the full list, including virtual ones and those on
        /// disabled devices. CheckLicense counts differently, because it also requires an enabled
        /// device.
        /// </summary>
        public override int GetActiveSignals()
        {
            int active = 0;

            foreach (BACNetSrvObject obj in mInternal._bacObjects)
            {
                if (obj.active)
                    active += 1;
            }
            return active;
        }

        public override int GetMaxSignals()
        {
            // Returns the BACnet limit only. The licence methods always set both limits together,
            // and -1 means no limit.
            return mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string appLicense)
        {
            // Returns "-" whatever licence is passed.
            return "-";
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // Relays with "" as sender, so the original sender is dropped.
            UpdateSignalsGridView.Invoke("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModification, or the cast throws InvalidCastException.
            CellModification cellInfo = (CellModification)sender;
            UpdateThisSignalGridView.Invoke(cellInfo, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave.Invoke("", e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            // This relay keeps the original sender, unlike the others.
            AutoEnumColMainHandler.Invoke(sender, e);
        }



        /// <summary>
        /// Locks cells that must not change for the given row. objectID is the 1-based number in
        /// column 0 minus one. Fixed rows lock their type, units and all Modbus addressing columns.
        /// The bit columns are editable only when the format text starts with "4".
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Example: a row showing "3" maps to _bacObjects[2], which is the right object only
            // while configID equals list position.
            int objectID = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;

            // The name column is locked or unlocked to follow autoBacName, in both directions.
            if (mInternal.autoBacName == true)
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;
            }

            // Rows that are not fixed are not unlocked here, so other ReadOnly flags already on
            // the row stay as they were.
            if (mInternal._bacObjects[objectID].isFixed == true)
            {
                dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_COVINCREMENT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_READ].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_WRITE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_BYTEORDER].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_ADDRESS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_BITLENGHT].ReadOnly = true;
                // The Modbus block's columnsCount is one past its last column, so this cell is the
                // first extra column, the conversions cell that PopulateExtraParameters adds.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }

            // A null format cell throws NullReferenceException on ToString. Example: a format text
            // starting "4" leaves both bit columns as they were, while one starting "2" locks
            // them.
            String bits = dataGridViewRow.Cells[(mInternal.columnsCount + mExternal.COL_FORMAT)].Value.ToString();
            if (bits.StartsWith("4") == false)
            {
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_BITLENGHT].ReadOnly = true;
            }

            return dataGridViewRow;
        }

        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<string[]> dataRows = new List<string[]>();
            List<DataGridViewRow> list_gridInfo = new List<DataGridViewRow>();

            try
            {
                // Rows are built by list index, so objectsCount has to match the real length of
                // both object lists.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    string[] row_bac = new string[mInternal.columnsCount];
                    string[] row_mbm = new string[mExternal.columnsCount];

                    DataGridViewRow row = new DataGridViewRow();

                    // Cells are appended in this order: BACnet block, Modbus block, then the
                    // conversions cell. CheckThisRowSpecific and UpdateObjectsFromRowInfo index
                    // into this layout.
                    mInternal.PopulateRow(ref row, i, _externalType);
                    mExternal.PopulateRow(ref row, i);
                    PopulateExtraParameters(ref row, i);

                    // The method changes and returns the same row object, so its ReadOnly changes
                    // apply without using the result.
                    CheckThisRowSpecific(row, -1);

                    Color textColor;

                    // Text colour depends only on whether the Modbus object's device is enabled,
                    // the same test GetRowForeColor uses.
                    if (!mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                    {
                        textColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        textColor = JalvirixColors.FORE_CELL_ENABLED;
                    }

                    foreach (DataGridViewCell cellCol in row.Cells)
                    {
                        // Virtual rows get the virtual background. Other rows turn white only when
                        // cell 1 converts to true, and the rest keep their default background.
                        if (mInternal._bacObjects[i].isVirtual)
                        {
                            cellCol.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(row.Cells[1].Value))
                        {
                            cellCol.Style.BackColor = Color.White;
                        }

                        cellCol.Style.ForeColor = textColor;
                    }

                    list_gridInfo.Add(row);

                }

            }
            catch (Exception ex_gen)
            {
                JalvirixLog.WriteLog(Resources.message_errorDataGrid + ex_gen.Message);
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + ex_gen.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // After an error the grid gets an empty list rather than a partial one. The
                // message box uses the first open form as owner.
                list_gridInfo.Clear();
            }

            return list_gridInfo;
        }

        public override List<DataGridViewRow> PopulateSummaryGridView()
        {
            List<string[]> dataRows = new List<string[]>();
            List<DataGridViewRow> list_gridInfo = new List<DataGridViewRow>();

            try
            {
                // Rows are built by position for objectsCount entries, as in the main grid, but
                // with the MBS columns instead of the conversions cell.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    string[] row_bac = new string[mInternal.columnsCount];
                    string[] row_mbm = new string[mExternal.columnsCount];
                    string[] row_mbs = new string[mExtraMBS.columnsCount];

                    DataGridViewRow row = new DataGridViewRow();

                    mInternal.PopulateRow(ref row, i, _externalType);
                    mExternal.PopulateRow(ref row, i);
                    // The MBS cells for position i are appended after the Modbus block.
                    mExtraMBS.PopulateExtraRow(ref row, i, false);

                    // A row whose cell count does not match all three column sets is left out
                    // instead of shown misaligned.
                    if (row.Cells.Count == mInternal.columnsCount + mExternal.columnsCount + mExtraMBS.columnsCount)
                    {
                        foreach (DataGridViewCell cellCol in row.Cells)
                        {
                            // Only the background is set here. There is no disabled-device text
                            // colour or virtual background, unlike the main grid.
                            if (Convert.ToBoolean(row.Cells[1].Value))
                            {
                                cellCol.Style.BackColor = Color.White;
                            }
                        }

                        list_gridInfo.Add(row);
                    }

                }

            }
            catch (Exception ex_gen)
            {
                JalvirixLog.WriteLog(Resources.message_errorDataGrid + ex_gen.Message);
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + ex_gen.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                list_gridInfo.Clear();
            }

            return list_gridInfo;
        }

        /// <summary>
        /// Adds the conversions button cell. The click handler finds the row through the grid's
        /// first selected cell, so it acts on the selected row and not on the one captured as i.
        /// </summary>
        void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            //Column CONVERSIONS
            DataGridViewTextButtonCell cbo = new DataGridViewTextButtonCell();
            // The first instance is replaced at once by this initialiser, which also sets the
            // click handler.
            cbo = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = delegate (object _sender, TextButton.TextButtonEventArgs e)
                {
                    // The grid is reached through the button's parent's parent, and it must have
                    // at least one selected cell or SelectedCells[0] throws.
                    DataGridViewCell _cell = ((DataGridView)((TextButton)_sender).Parent.Parent).SelectedCells[0];
                    // This uses the same 1-based to 0-based conversion as elsewhere, so the
                    // objects edited are _bacObjects and _mbmObjects at that position.
                    int _objectID = Convert.ToInt32(_cell.OwningRow.Cells[0].Value) - 1;

                    // Both sides' conversions go to the dialog, together with the MAP tables and
                    // the object's current map index.
                    ConversionObject intObject = JalvirixConversion.GetConversionObject(mInternal._bacObjects[_objectID]);
                    ConversionObject exObject = JalvirixConversion.GetConversionObject(mExternal._mbmObjects[_objectID]);

                    using (frmSelectConversion frmSelectConversions = new frmSelectConversion(mFilters, mOperations, intObject, exObject, INTERNAL_PROTOCOLS.BACNET, EXTERNAL_PROTOCOLS.MBM, mInternal._MAPTables, mInternal._bacObjects[_objectID].mapIndex))
                    {
                        frmSelectConversions.ShowDialog();
                        if (frmSelectConversions.saveResults)
                        {
                            // Objects are replaced only when the dialog reports saveResults. On
                            // cancel nothing changes, but the event is still marked handled.
                            mInternal._bacObjects[_objectID] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[_objectID], frmSelectConversions.InternalObject, frmSelectConversions.MAPIndex);
                            mExternal._mbmObjects[_objectID] = JalvirixConversion.ReplaceConversions(mExternal._mbmObjects[_objectID], frmSelectConversions.ExternalObject);

                            // The cell reads "Enabled" when either side has filters or operations,
                            // or when a map table is chosen for a multistate object.
                            if ((frmSelectConversions.InternalObject.filterIDs.Count != 0) ||
                                (frmSelectConversions.InternalObject.operationIDs.Count != 0))
                            {
                                e.Text = "Enabled";
                            }
                            else if ((frmSelectConversions.ExternalObject.filterIDs.Count != 0) ||
                                (frmSelectConversions.ExternalObject.operationIDs.Count != 0))
                            {
                                e.Text = "Enabled";
                            }
                            else if ((frmSelectConversions.MAPIndex != -1) && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[_objectID]))
                            {
                                e.Text = "Enabled";
                            }
                            else
                            {
                                e.Text = "-";
                            }

                            // UpdateNeedSave is raised only on save, with "" as sender.
                            UpdateNeedSave.Invoke("", e);
                        }
                    }
                    e.Handled = true;
                }
            };

            if ((mInternal._bacObjects[i].filterIDs.Count != 0) || (mInternal._bacObjects[i].operationIDs.Count != 0))
            {
                cbo.Value = "Enabled";
            }
            else if ((mExternal._mbmObjects[i].filterIDs.Count != 0) || (mExternal._mbmObjects[i].operationIDs.Count != 0))
            {
                cbo.Value = "Enabled";
            }
            else if (mInternal._bacObjects[i].mapIndex != -1)
            {
                // For the initial text any map index other than -1 counts, without the multistate
                // test that the click handler applies.
                cbo.Value = "Enabled";
            }
            else
            {
                cbo.Value = "-";
            }

            row.Cells.Add(cbo);

            // Virtual rows are the generated device error and read-status signals, so their
            // conversions cannot be edited.
            if (mInternal._bacObjects[i].isVirtual == true)
            {
                cbo.ReadOnly = true;
            }
            

        }

        /// <summary>
        /// Splits the grid row at columnsInternal. The BACnet cells and the Modbus cells are each
        /// saved to the object with the configID shown in column 0.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow row = new DataGridViewRow();
            // The target objects come from the number in column 0 minus one, not from the grid row
            // index.
            int objectConfigID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int i = 0; i < columnsInternal; i++)
            {
                // A cell that belongs to one row cannot be added to another, so each cell is
                // cloned and its Value is set explicitly.
                DataGridViewCell cellCol = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cellCol.Value = oldDataRow.Cells[i].Value;
                row.Cells.Add(cellCol);
            }
            mInternal.SaveThisRow(row, objectConfigID);

            row = new DataGridViewRow();
            for (int i = columnsInternal; i < columnsInternal + columnsExternal; i++)
            {
                DataGridViewCell cellCol = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cellCol.Value = oldDataRow.Cells[i].Value;
                row.Cells.Add(cellCol);
            }
            // The Modbus object with the same configID receives cells columnsInternal through
            // columnsInternal + columnsExternal - 1. Later cells, such as the conversions cell,
            // are not saved here.
            mExternal.SaveThisRow(row, objectConfigID);
        }

        /// <summary>
        /// With no insert position, or an empty list, a default pair is appended and a filled row
        /// is returned. When inserting after indexRow, later configIDs are shifted up by one, the
        /// new pair takes indexRow's configID + 1, both lists are re-sorted, and an empty row is
        /// returned.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow objectRow = new DataGridViewRow(); ;

            if (indexRow == -1 || mInternal._bacObjects.Count == 0)
            {
                // Appending at the current count keeps configID equal to the new position.
                mInternal.CreateBacNetObject("", BACNetType.AV, false, 95, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount++;
                mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, 0, 0, 3, 6, 16, 0, 0, 0, 1, 0, false, false);
                mExternal.objectsCount++;

                objectRow = new DataGridViewRow();
                // Both counters were just incremented together, so either one gives the new last
                // position. Example: with 10 signals the new row is built for position 10.
                mInternal.PopulateRow(ref objectRow, mExternal.objectsCount - 1, _externalType);
                mExternal.PopulateRow(ref objectRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref objectRow, mInternal.objectsCount - 1);
            }
            else
            {
                // Example: inserting after row 4 with configID 4 moves the old configIDs 5 and up
                // to 6 and up. The new pair takes 5, and the sort puts it at position 5.
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                int newConfigIDX = mInternal._bacObjects[indexRow].configID + 1;

                mInternal.CreateBacNetObject("", BACNetType.AV, false, 95, 255, -1, "", newConfigIDX, newConfigIDX, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount++;
                mExternal.CreateMBMObject(newConfigIDX, newConfigIDX, 0, 0, 3, 6, 16, 0, 0, 0, 1, 0, false, false);
                mExternal.objectsCount++;

                // The new pair was appended at the end with a configID from the middle, so sorting
                // both lists by configID moves it into its slot and keeps the pairing.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy(x => x.configID).ToList();

                objectRow = new DataGridViewRow();
            }

            return objectRow;
        }

        /// <summary>
        /// Inserts count default pairs after indexRow. Example: indexRow 4 with configID 4 and
        /// count 3 creates configIDs 5, 6 and 7 after shifting the old 5 and up by 3. Nothing
        /// happens when indexRow is -1.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                // Read after the shift, so this is indexRow's own configID plus one.
                int newConfigIDX = mInternal._bacObjects[indexRow].configID + 1;

                for (int i = newConfigIDX; i < (newConfigIDX + count); i++)
                {
                    mInternal.CreateBacNetObject("", BACNetType.AV, false, 95, 255, -1, "", i, i, false, false, -1, -1, false, "", -1, false);
                    mInternal.objectsCount++;
                    // Rows created here pass -1 as device index, while CreateNewRow passes 0.
                    mExternal.CreateMBMObject(i, i, 0, -1, 3, 6, 16, 0, 0, 0, 1, 0, false, false);
                    mExternal.objectsCount++;
                }

                // Same re-sort as CreateNewRow: the new pairs sit at the end until this step.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy(x => x.configID).ToList();
            }
        }

        /// <summary>
        /// Removes the pair at index and renumbers configID and externalID to the new positions.
        /// Without this, configID would stop matching the list index that other lookups rely on.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // Both lists lose the same position, which keeps the pairing.
            mInternal._bacObjects.RemoveAt(index);
            mExternal._mbmObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._mbmObjects.Count;

            for (int idx = 0; idx < mInternal._bacObjects.Count; idx++)
            {
                BACNetSrvObject val = mInternal._bacObjects[idx];
                val.configID = (short)idx;
                // externalID is reset to the position as well, as MoveRow also keeps it. Example:
                // removing index 2 from five pairs turns the old positions 3 and 4 into configID
                // and externalID 2 and 3.
                val.externalID = (short)idx;
                mInternal._bacObjects[idx] = val;
            }

            for (int idx = 0; idx < mExternal._mbmObjects.Count; idx++)
            {
                MBMObject val = mExternal._mbmObjects[idx];
                val.configID = (short)idx;
                val.externalID = (short)idx;
                mExternal._mbmObjects[idx] = val;
            }
        }

        public override bool IsRemovableRow(int index)
        {
            // Fixed rows cannot be removed, and every other row can.
            if (mInternal._bacObjects[index].isFixed == true)
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._bacObjects[index].isVirtual == true)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Uses the same device-enabled test as the grid's text colour.
            if (!mExternal.IsEnabledDevice(mExternal._mbmObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return JalvirixColors.FORE_CELL_ENABLED;
            }
        }

        /// <summary>
        /// Swaps the pair with its neighbour and swaps their configIDs, so configID stays equal to
        /// position. There is no bounds check: index 0 moving up, or the last row moving down,
        /// throws.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            BACNetSrvObject obj = mInternal._bacObjects[index];
            MBMObject obj_mbm = mExternal._mbmObjects[index];

            if (moveDown) //move down
            {
                BACNetSrvObject tobj = mInternal._bacObjects[index + 1];
                // Example: moving index 3 down gives the moved pair configID 4 and its neighbour
                // configID 3, and then stores them in swapped slots. externalID follows configID
                // in both.
                obj.configID = (short)(obj.configID + 1);
                obj.externalID = obj.configID;
                tobj.configID = (short)(tobj.configID - 1);
                tobj.externalID = tobj.configID;

                MBMObject tobj_mbm = mExternal._mbmObjects[index + 1];
                obj_mbm.configID = (short)(obj_mbm.configID + 1);
                obj_mbm.externalID = (short)obj_mbm.configID; ;
                tobj_mbm.configID = (short)(tobj_mbm.configID - 1);
                tobj_mbm.externalID = (short)tobj_mbm.configID;

                // Both lists are swapped the same way, so the pairing by position is kept.
                mInternal._bacObjects[index] = tobj;
                mInternal._bacObjects[index + 1] = obj;
                mExternal._mbmObjects[index] = tobj_mbm;
                mExternal._mbmObjects[index + 1] = obj_mbm;
            }
            else //move up
            {
                BACNetSrvObject tobj = mInternal._bacObjects[index - 1];
                obj.configID = (short)(obj.configID - 1);
                obj.externalID = obj.configID;
                tobj.configID = (short)(tobj.configID + 1);
                tobj.externalID = tobj.configID;

                MBMObject tobj_mbm = mExternal._mbmObjects[index - 1];
                obj_mbm.configID = (short)(obj_mbm.configID - 1);
                obj_mbm.externalID = (short)obj_mbm.configID;
                tobj_mbm.configID = (short)(tobj_mbm.configID + 1);
                tobj_mbm.externalID = (short)tobj_mbm.configID;

                mInternal._bacObjects[index] = tobj;
                mInternal._bacObjects[index - 1] = obj;
                mExternal._mbmObjects[index] = tobj_mbm;
                mExternal._mbmObjects[index - 1] = obj_mbm;
            }
        }

        /// <summary>
        /// The checks stop at the first failure. CheckLicense rebuilds the enabled lists, so it has
        /// to run before CheckObjects. "0" means the project is valid.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            if (!mInternal.CheckBacNetParams(isDHCP))
                return ("Error checking BacNet parameters");

            string params_ret;
            // CheckMBMParams returns "0" on success. Any other text is appended to the message,
            // and firstError may have been set by the call.
            if ((params_ret = mExternal.CheckMBMParams(ref firstError)) != "0")
            {
                return ("Error checking Modbus Master parameters." + params_ret);
            }

            // Any result other than the sentinel, including "OK", lets the check continue.
            if ((params_ret = CheckLicense()) == ERROR_MAXOBJECTS)
            {
                // The message ends with the BACnet limit.
                return Resources.error_maxObjects + mInternal.maxObjects;
            }

            params_ret = CheckObjects(ref firstError);

            return params_ret;
        }

        /// <summary>
        /// Removes filter and operation references whose id is past the end of mFilters or
        /// mOperations, on both sides. Example: with three filters (ids 0 to 2), an object holding
        /// ids 1 and 4 keeps only 1. The loops run from the end, so RemoveAt does not shift entries
        /// still to be checked.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject enabledBACObject = mInternal._bacObjects[i];

                for (int j = enabledBACObject.filterIDs.Count; j > 0; j--)
                {
                    if (enabledBACObject.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        enabledBACObject.filterIDs.RemoveAt(j - 1);
                    }
                }

                for (int j = enabledBACObject.operationIDs.Count; j > 0; j--)
                {
                    if (enabledBACObject.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        enabledBACObject.operationIDs.RemoveAt(j - 1);
                    }
                }

                // The changed object is written back to its slot after the removals.
                mInternal._bacObjects[i] = enabledBACObject;
            }

            for (int i = 0; i < mExternal._mbmObjects.Count; i++)
            {
                MBMObject enabledMBMObject = mExternal._mbmObjects[i];

                for (int j = enabledMBMObject.filterIDs.Count; j > 0; j--)
                {
                    if (enabledMBMObject.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        enabledMBMObject.filterIDs.RemoveAt(j - 1);
                    }
                }

                for (int j = enabledMBMObject.operationIDs.Count; j > 0; j--)
                {
                    if (enabledMBMObject.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        enabledMBMObject.operationIDs.RemoveAt(j - 1);
                    }
                }

                mExternal._mbmObjects[i] = enabledMBMObject;
            }
        }

        public override Form LoadInternalForm()
        {
            frmInternalBacnet _form = (frmInternalBacnet)GetInternalForm();

            // Each call subscribes these handlers to the form that GetInternalForm returns.
            _form.UpdateInfo += UpdateInfoInternal;
            _form.ManageMultistateValues += ManageMultistateValues;
            _form.ManageBinaryValues += ManageBinaryValues;
            _form.ManageNotificationClass += ManageNotificationClass;
            _form.ManageCalendars += ManageCalendars;
            _form.ManageSchedulers += ManageSchedulers;
            _form.ManageTrendLogs += ManageTrendLogs;
            _form.ShowObjectsInfo += ShowObjectsInfo;

            // TopLevel false lets the form be hosted inside another control, and DockStyle.Fill
            // makes it take the host's whole area.
            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;

            // The longer name option is offered only when MaxLength64Available reports it for this
            // project.
            _form.EnableBACNameLength(JalvirixBACnet.MaxLength64Available(this));

            return _form;
        }

        public override Form LoadExternalForm()
        {
            frmExternalMBM form = (frmExternalMBM)GetExternalForm();

            form.UpdateInfo += UpdateInfoExternal;

            // Device and node events from the form go to the handlers below, which keep the object
            // lists in step with device changes.
            form.ModifyDevice += ModifyDevice;
            form.RemoveDevice += RemoveDevice;
            form.AddDevice += AddDevice;
            form.CloneDevice += CloneDevice;
            form.AddTemplate += AddTemplate;
            form.CreateTemplate += CreateTemplate;

            form.ModifyTCPNode += ModifyTCPNode;
            form.DeleteTCPNode += DeleteTCPNode;
            form.AddTCPNode += AddTCPNode;
            form.ManagePollRecords += ManagePollRecords;
            form.ModifyMedia += ModifyMedia;

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;

            return form;
        }

        public override Form LoadExtraMBSForm()
        {
            frmInternalMBS form = (frmInternalMBS)GetExtraForm();
            form.UpdateInfo += UpdateInfoExtraMBS;
            form.ViewSummary += ViewMBSSummary;

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;

            // The form gets the MBS protocol value and the current formatExtra so it can show the
            // matching options.
            form.ApplyExtraOptions((int)EXTRA_PROTOCOL.MBS, mExtraMBS.formatExtra);

            return form;
        }

        private Form GetExtraForm()
        {
            return mExtraMBS.GetMyForm();
        }

        /// <summary>
        /// Checks active objects in this order: duplicate names, duplicate objectIDs, then for each
        /// object the BACnet check, the Modbus check for real signals, and the read and write
        /// function rules. The first failure sets firstError to a configID and returns its message.
        /// "0" means every check passed.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // activeList includes virtual objects and objects on disabled devices.
            List<BACNetSrvObject> activeList = mInternal._bacObjects.Where(x => x.active == true).ToList();
            // Modbus objects are filtered through their partner's active flag by configID, so
            // enabledList[i] lines up with activeList[i] only while configID equals list position.
            // A mismatch ends in the catch below.
            List<MBMObject> enabledList = mExternal._mbmObjects.Where(x => mInternal._bacObjects[x.configID].active == true).ToList();

            // Skip(1) keeps the second and later entries of each name group. Example: names A, B,
            // A, A yield two "A" entries, and the reported row is the configID of the second A.
            var bacNameSame = activeList.GroupBy(s => s.name).SelectMany(grp => grp.Skip(1));
            if (bacNameSame.Count() > 0)
            {
                // With automatic names, identical names are an error only if the prefixes also
                // collide.
                if (mInternal.autoBacName)
                {
                    // The anonymous type compares name and prefix together, so equal names with
                    // different prefixes pass.
                    var prefixSame = activeList.GroupBy(s => new { s.name, s.prefix }).SelectMany(grp => grp.Skip(1));

                    if (prefixSame.Count() > 0)
                    {
                        firstError = prefixSame.ElementAt(0).configID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = bacNameSame.ElementAt(0).configID;
                    return "Duplicated BAC name";
                }
            }

            // Take(1) keeps one entry per duplicated objectID. The first group found gives the
            // reported row.
            var objectIdSame = activeList.GroupBy(s => s.objectID).SelectMany(grp => grp.Skip(1).Take(1));
            if (objectIdSame.Count() > 0)
            {
                firstError = objectIdSame.ElementAt(0).configID;
                return "Duplicated ObjectId";
            }

            try
            {
                for (int i = 0; i < activeList.Count; i++) //Only objects with ACTIVE checked
                {
                    // CheckProjectObjects returns "0" when the object passes.
                    string errorRet = mInternal.CheckProjectObjects(activeList[i], ref firstError);
                    if (errorRet != "0")
                    {
                        return errorRet;
                    }

                    //Getting function for Virtual signals overwritte
                    if (!activeList[i].isVirtual)
                    {
                        errorRet = mExternal.CheckProjectObjects(enabledList[i], ref firstError);
                        if (errorRet != "0")
                        {
                            return errorRet;
                        }
                    }

                    // Inputs must have a read function and no write function. Outputs must have a
                    // write function and no read function. Virtual signals skip this because the
                    // Modbus side defines their function.
                    if (!activeList[i].isVirtual)
                    {
                        //Checking correct functions for writing or reading Values in MBM side
                        if (JalvirixBACnet.ObjectIsInput(activeList[i]) && (enabledList[i].readFunc == ModbusFunction.NO_FUNCTION))
                        {
                            // firstError reports the Modbus object's configID, which equals the
                            // BACnet row position while the lists are aligned. Example: an input
                            // whose Modbus side has a read function and NO_FUNCTION for write
                            // passes all four tests.
                            firstError = enabledList[i].configID;
                            return "Input object type must be related to a read function";
                        }
                        else if (JalvirixBACnet.ObjectIsInput(activeList[i]) && (enabledList[i].writeFunc != ModbusFunction.NO_FUNCTION))
                        {
                            firstError = enabledList[i].configID;
                            return ("Input object type cant not be related to a write function");
                        }
                        else if (JalvirixBACnet.ObjectIsOutput(activeList[i]) && (enabledList[i].writeFunc == ModbusFunction.NO_FUNCTION))
                        {
                            firstError = enabledList[i].configID;
                            return "Output object type must be related to a write function";
                        }
                        else if (JalvirixBACnet.ObjectIsOutput(activeList[i]) && (enabledList[i].readFunc != ModbusFunction.NO_FUNCTION))
                        {
                            firstError = enabledList[i].configID;
                            return "Output object type can not be related to a read function";
                        }
                    }

                }
                return "0";
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("CheckObjects", ex);
                // Index errors from a misaligned enabledList end here, for example when a configID
                // points past the end of _bacObjects.
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        /// <summary>
        /// Rebuilds the enabled lists to count active objects on enabled devices. A limit of -1
        /// skips the check. The Modbus list is cleared afterwards, while the BACnet list is left
        /// filled.
        /// </summary>
        private string CheckLicense()
        {
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledMbmObjects = new List<MBMObject>();
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Unlike PreXBLActions, virtual objects are counted too. Example: with a limit of
                // 100, 98 real signals and 3 error signals that are active on enabled devices make
                // 101, which fails.
                if (mInternal._bacObjects[i].active && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                {
                    BACNetSrvObject val = mInternal._bacObjects[i];
                    // externalID is the enabled position. The next PreXBLActions replaces the
                    // enabled lists built here.
                    val.externalID = (Int16)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(val);

                    mExternal._enabledMbmObjects.Add(mExternal._mbmObjects[i]);
                }
            }

            if (mInternal.maxObjects != -1)
            {
                // Both counts are equal here because pairs are added together, so the result
                // differs between the two tests only when the two limits differ.
                if (this.mInternal._enabledBacObjects.Count > mInternal.maxObjects || mExternal._enabledMbmObjects.Count > mExternal.maxObjects)
                {
                    return ERROR_MAXOBJECTS;
                }
            }

            mExternal._enabledMbmObjects.Clear();

            return "OK";
        }

        /// <summary>
        /// Parses one live-value line from the device. A line starting with "0" is BACnet, keyed by
        /// a hex objectID. Any other line is Modbus, keyed by a hex diagnostic code. On any parse
        /// error, id and value are set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                // This is done twice so a trailing CRLF pair is removed as well as a single CR or
                // LF.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    // Example: a line ending in "\r\n" loses "\n" in the first step and "\r" in
                    // the second.
                    line = line.Substring(0, line.Length - 1);
                }

                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }

                if (line.StartsWith("0"))
                {
                    //0BS:CONFIGID=1e1f=26;USER;0
                    //0BS:Idx=1e1f=;usr-
                    string[] dataparameters = line.Split('=');

                    // The hex text between ':' and the first '=' is the objectID. Example:
                    // "0BS:1e1f=26" gives 0x1e1f, which is 7711.
                    int objectID = int.Parse(dataparameters[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);

                    BACNetSrvObject _bacObj = mInternal._bacObjects.Find(x => x.objectID == objectID);
                    // id is the configID of the BACnet object with that objectID, which the caller
                    // can use as a row.
                    id = _bacObj.configID;

                    // "f" is reported as the value 255.
                    if (dataparameters[1] == "f")
                    {
                        value = 255;
                    }
                    else
                    {
                        // The number before the first ';' is parsed with the invariant culture, so
                        // "26.5" reads the same under any system locale.
                        value = float.Parse(dataparameters[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }

                    // Only a value with three ';' fields carries the extra parameter, as in
                    // "26;USER;0" giving 0.
                    if (dataparameters[1].Split(';').Length == 3)
                    {
                        // With any other field count, optParam1 keeps the value the caller passed
                        // in.
                        optParam1 = Convert.ToInt32(dataparameters[1].Split(';')[2]);
                    }

                }
                else // *1MM:MAQX-DATA=08=26;USER;16
                {
                    string[] dataparameters = line.Split('=');

                    // The key after ':' is parsed as hexadecimal, so a non-hex key throws and ends
                    // in the catch block.
                    int diagnostic = int.Parse(dataparameters[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);

                    // The configID comes from GetConfigIndexFromDiagnostic on the Modbus side.
                    id = mExternal.GetConfigIndexFromDiagnostic(diagnostic);

                    if (dataparameters[1] == "f" || dataparameters[1] == "")//change for value diagnostics -1
                    {
                        // Both "f" and an empty value are reported as 255.
                        value = 255;
                    }
                    else
                    {
                        // "inf" leaves id set but value unchanged.
                        if (dataparameters[1].Split(';')[0] == "inf")
                            return;

                        value = float.Parse(dataparameters[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }

                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseChangeOfValue", ex);
                // optParam1 is not reset on error.
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column index 2 is the BACnet value column, and every other column is treated as Modbus.
        /// An empty return means no line should be sent.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string data = "";

            try
            {
                if (columnIndex == 2)
                {
                    // id is a position in _bacObjects. The returned text gets the "0BS:" prefix,
                    // which starts with the "0" that ParseChangeOfValue treats as BACnet.
                    data = JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[id], value, priority);
                    if (data == "")
                    {
                        return "";
                    }
                    else
                    {
                        data = "0BS:" + data;
                    }
                }
                else
                {
                    // The Modbus line needs the object's position in _enabledMbmObjects, found by
                    // configID. FindIndex gives -1 when the object is not enabled or PreXBLActions
                    // has not filled the list.
                    data = JalvirixModbus.CreateSignalViewerLineNoPrefix(mExternal._mbmObjects[id], mExternal._enabledMbmObjects.FindIndex(x => x.configID == mExternal._mbmObjects[id].configID), value, mExternal._enabledDevices);
                    if (data == "")
                    {
                        return "";
                    }
                    else
                    {
                        data = "1MM:" + data;
                    }
                }

                return data;
            }
            catch (Exception ex_gen)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex_gen.Message, 0);
                // Errors are logged and reported as "", the same value as "send nothing".
                return "";
            }
        }

        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            // Builds one read request: for column 2 it is "0BS:" plus eight hex digits of objectID
            // plus "?", and otherwise "1MM:" plus eight hex digits of the Modbus key plus "?".
            try
            {
                string data;

                if (columnIndex == 2)
                {
                    BACNetSrvObject val = mInternal._bacObjects[objectIndex]; 
                    // The objectID is sent as 8 hex digits. Example: 26 becomes "0000001A", giving
                    // "0BS:0000001A?".
                    string objectID = val.objectID.ToString("X");
                    objectID = objectID.PadLeft(8, '0');
                    data = "0BS:" + objectID + "?";
                }
                else
                {
                    // The Modbus key is built from the sorted object and its enabled position, so
                    // it is only meaningful after PreXBLActions has filled the enabled lists.
                    string externalID = (JalvirixModbus.ConstructMBMExternalID(mExternal.GetSortedObject(mExternal._mbmObjects[objectIndex]), mExternal._enabledMbmObjects.FindIndex(x => x.configID == objectIndex), mExternal._enabledDevices)).ToString("X");
                    // PadLeft only adds zeros. A negative key prints as eight hex digits of its
                    // two's complement, so -1 gives "FFFFFFFF".
                    externalID = externalID.PadLeft(8, '0');
                    data = "1MM:" + externalID + "?";
                }

                return data;
            }
            catch (Exception ex_gen)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex_gen.Message, 0);
                return "";
            }
        }

        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                // Index 0 holds the BACnet request and index 1 the Modbus request, built as in
                // CreateAskValueLine with id as the row.
                string[] lines = new string[2];

                string l_bac, l_mbm;


                BACNetSrvObject val = mInternal._bacObjects[id];
                l_bac = val.objectID.ToString("X");
                l_bac = (l_bac).PadLeft(8, '0');
                lines[0] = "0BS:" + l_bac + "?";

                // FindIndex matches configID against id, so the row number and configID must
                // agree.
                l_mbm = (JalvirixModbus.ConstructMBMExternalID(mExternal.GetSortedObject(mExternal._mbmObjects[id]), mExternal._enabledMbmObjects.FindIndex(x => x.configID == id), mExternal._enabledDevices)).ToString("X");
                l_mbm = (l_mbm).PadLeft(8, '0');
                lines[1] = "1MM:" + l_mbm + "?";

                return lines;
            }
            catch (Exception ex_gen)
            {
                // On error both entries are empty strings, so callers can still read two entries.
                string[] lines = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex_gen.Message, 0);
                return lines;
            }
        }

        /// <summary>
        /// Loads rows from an imported sheet, either appending or replacing. The current lists are
        /// snapshotted first. On any exception they are restored, and the row number in the message
        /// is lastRowProcessed: the 0-based row when appending, or row + 1 when replacing.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            // ToList makes separate lists, so Add and Clear on the live lists below leave the
            // snapshots intact.
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._mbmObjectsForRestore = new List<MBMObject>();
            mExternal._mbmObjectsForRestore = mExternal._mbmObjects.ToList();

            // Stays -1 if the failure happens before the first row, which selects the message
            // without a row number.
            int lastRowProcessed = -1;

            try
            {
                if (addSignals)
                {

                    for (int row = 0; row < dgv_excel.Rows.Count; row++)
                    {
                        lastRowProcessed = row;
                        // A null data-length cell throws NullReferenceException on ToString, which
                        // sends the import to the restore path.
                        bool fixedRow = false;
                        // A "-" in the data-length cell marks a fixed row.
                        if (dgv_excel.Rows[row].Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].Value.ToString() == "-")
                        {
                            fixedRow = true;
                        }
                        //Bac info
                        BACNetSrvObject bacObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[row], 0, mInternal.objectsCount, fixedRow);
                        // Each new object takes the current count as its configID, so appended
                        // rows continue the numbering after the existing signals.
                        mInternal._bacObjects.Add(bacObj);
                        mInternal.objectsCount++;

                        //Modbus info
                        MBMObject mbmObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[row], mInternal.columnsCount, mExternal.objectsCount, fixedRow);
                        mExternal._mbmObjects.Add(mbmObj);
                        mExternal.objectsCount++;
                    }

                }
                else
                {
                    // Existing signals are removed before the first row is read, so only the
                    // snapshot can bring them back if a row fails.
                    mInternal._bacObjects.Clear();
                    mExternal._mbmObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int row = 0; row < dgv_excel.Rows.Count; row++)
                    {
                        lastRowProcessed = row + 1;
                        bool fixedRow = false;
                        if (dgv_excel.Rows[row].Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].Value.ToString() == "-")
                        {
                            fixedRow = true;
                        }
                        //Bac info
                        BACNetSrvObject bacObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[row], 0, mInternal.objectsCount, fixedRow);
                        mInternal._bacObjects.Add(bacObj);
                        mInternal.objectsCount++;

                        //Modbus info
                        MBMObject mbmObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[row], mInternal.columnsCount, mExternal.objectsCount, fixedRow);
                        mExternal._mbmObjects.Add(mbmObj);
                        mExternal.objectsCount++;
                    }
                }

                // Counters are set back to the list lengths after either path.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._mbmObjects.Count;

                // The grid refresh runs only on success. The failure path restores the lists
                // without raising it.
                UpdateSignalsGridView.Invoke("", new EventArgs());

                mInternal._bacObjectsForRestore.Clear();
                mExternal._mbmObjectsForRestore.Clear();
            }
            catch (Exception ex_gen)
            {
                JalvirixLog.WriteError("PopulateProjectFromDataGridView", ex_gen);

                if (lastRowProcessed == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + lastRowProcessed, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // The restored lists are new copies of the snapshots, which are cleared right
                // after.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._mbmObjects = mExternal._mbmObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._mbmObjectsForRestore.Count;

                mInternal._bacObjectsForRestore.Clear();
                mExternal._mbmObjectsForRestore.Clear();
            }
        }

        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation checkResult = RowValidation.OK;
            DataGridViewRow tempDataRow = new DataGridViewRow();

            // The cloned cells are made writable in the temporary row, and the sheet row itself is
            // not changed.
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell cellCol = (DataGridViewCell)row.Cells[i].Clone();
                cellCol.Value = row.Cells[i].Value;
                tempDataRow.Cells.Add(cellCol);
                cellCol.ReadOnly = false;
            }

            //CHECK BACNET INTEGRITY
            checkResult = mInternal.CheckThisExcelRow(tempDataRow, out errorMessage);

            // An ERROR result stops here without checking the Modbus half.
            if (checkResult != RowValidation.ERROR)
            {
                RowValidation checkExtResult;
                // The BACnet message is saved because the Modbus check overwrites errorMessage.
                string _tempMsg = errorMessage;

                //CHECK MBM INTEGRITY
                tempDataRow = new DataGridViewRow();
                for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
                {
                    DataGridViewCell cellCol = (DataGridViewCell)row.Cells[i].Clone();
                    cellCol.Value = row.Cells[i].Value;
                    tempDataRow.Cells.Add(cellCol);
                    cellCol.ReadOnly = false;
                }

                checkExtResult = mExternal.CheckThisExcelRow(tempDataRow, out errorMessage);

                // This relies on RowValidation values being ordered by severity. The Modbus result
                // and message win only when they are worse, otherwise the BACnet message is put
                // back.
                if (checkExtResult > checkResult)
                    return checkExtResult;

                errorMessage = _tempMsg;
            }

            return checkResult;
        }

        private void UpdateInfoInternal(System.Object sender, EventArgs e)
        {
            Control ctrl_sender = (Control)sender;
            bool modifyDetected = false;
            bool enableNameChanged = false;

            // Dispatch is by control Name, and a name not listed changes nothing and raises no
            // event. Text fields go through Convert.ToInt32, which throws FormatException for
            // non-numeric text.
            switch (ctrl_sender.Name)
            {
                case "tb_udpPort":
                    if (mInternal.udpPort != (ushort)(Convert.ToInt32(ctrl_sender.Text)))
                    {
                        modifyDetected = true;
                    }
                    mInternal.udpPort = (ushort)(Convert.ToInt32(ctrl_sender.Text));
                    // The new port is passed on to UpdateBBMDPort right after it is stored.
                    mInternal.UpdateBBMDPort(mInternal.udpPort);
                    break;
                case "tb_bbmdIP":
                    if (mInternal.bbmdIP != ctrl_sender.Text)
                    {
                        modifyDetected = true;
                    }
                    mInternal.bbmdIP = ctrl_sender.Text;
                    break;
                case "tb_registrationTTL":
                    if (mInternal.registrationTTL != (short)(Convert.ToInt32(ctrl_sender.Text)))
                    {
                        modifyDetected = true;
                    }
                    // The cast to short wraps values above 32767, so typing 40000 stores -25536.
                    mInternal.registrationTTL = (short)(Convert.ToInt32(ctrl_sender.Text));
                    break;
                case "tb_deviceName":
                    if (mInternal.devName != ctrl_sender.Text)
                    {
                        modifyDetected = true;
                    }
                    mInternal.devName = ctrl_sender.Text;
                    break;
                case "tb_maxMasters":
                    if (mInternal.maxMasters != (short)(Convert.ToInt32(ctrl_sender.Text)))
                    {
                        modifyDetected = true;
                    }
                    mInternal.maxMasters = (short)(Convert.ToInt32(ctrl_sender.Text));
                    break;
                case "tb_maxInfoFrames":
                    if (mInternal.maxInfoFrames != (short)(Convert.ToInt32(ctrl_sender.Text)))
                    {
                        modifyDetected = true;
                    }
                    mInternal.maxInfoFrames = (short)(Convert.ToInt32(ctrl_sender.Text));
                    break;
                case "tb_mac":
                    if (mInternal.macAddress != (Convert.ToInt32(ctrl_sender.Text)))
                    {
                        modifyDetected = true;
                    }
                    mInternal.macAddress = (Convert.ToInt32(ctrl_sender.Text));
                    break;
                case "cb_baudrate":
                    ComboBox cb_bauds = (ComboBox)ctrl_sender;
                    if (mInternal.baudRate != (short)cb_bauds.SelectedIndex)
                    {
                        modifyDetected = true;
                    }
                    mInternal.baudRate = (short)cb_bauds.SelectedIndex;
                    break;
                case "tb_pwd":
                    if (mInternal.password != ctrl_sender.Text)
                    {
                        modifyDetected = true;
                    }
                    mInternal.password = ctrl_sender.Text;
                    break;
                case "rb_IP":
                    // media true means BACnet/IP and false means MS/TP. Both radio buttons write
                    // the same flag, one inverted.
                    RadioButton rdbProt = (RadioButton)ctrl_sender;
                    if (mInternal.media != (bool)rdbProt.Checked)
                    {
                        modifyDetected = true;
                    }
                    mInternal.media = (bool)rdbProt.Checked;
                    break;
                case "rb_MSTP":
                    RadioButton rdbProt2 = (RadioButton)ctrl_sender;
                    // The test is inverted because a checked MS/TP button means media false.
                    // Example: media true with MS/TP now checked counts as a change.
                    if (mInternal.media == (bool)rdbProt2.Checked)
                    {
                        modifyDetected = true;
                    }
                    mInternal.media = !((bool)rdbProt2.Checked);
                    break;
                case "tb_devInstance":
                    if (mInternal.devInstance != (Convert.ToInt32(ctrl_sender.Text)))
                    {
                        modifyDetected = true;
                    }
                    mInternal.devInstance = (Convert.ToInt32(ctrl_sender.Text));
                    break;
                case "cb_networkRole":
                    ComboBox cbxRole = (ComboBox)ctrl_sender;
                    // The three roles map to exclusive flag settings: BBMD sets isBBMD, foreign
                    // device sets foreignDevice, and any other index clears both.
                    if (cbxRole.SelectedIndex == (int)BACnetRole.BBMD)
                    {
                        if (!mInternal.isBBMD || mInternal.foreignDevice)
                        {
                            modifyDetected = true;
                        }
                        mInternal.isBBMD = true;
                        mInternal.foreignDevice = false;
                    }
                    else if (cbxRole.SelectedIndex == (int)BACnetRole.FOREIGN_DEVICE)
                    {
                        if (mInternal.isBBMD || !mInternal.foreignDevice)
                        {
                            modifyDetected = true;
                        }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = true;
                    }
                    else
                    {
                        if (mInternal.isBBMD || mInternal.foreignDevice)
                        {
                            modifyDetected = true;
                        }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = false;
                    }
                    break;
                case "dgv_bdt":
                    DataGridView dgv_bdtChanged = (DataGridView)ctrl_sender;
                    // Table edits raise no need-save event from here, because modifyDetected stays
                    // false in this case.
                    mInternal.UpdateBDTValues(dgv_bdtChanged);
                    break;
                case "cb_maxNameLength":
                    // The combo index is turned into a length through BACnetNameSizeMode.
                    int intMaxStringLenght = JalvirixBACnet.GetStringLengthFromMode((BACnetNameSizeMode)((ComboBox)ctrl_sender).SelectedIndex);

                    if (intMaxStringLenght != mInternal.maxBacNameLength)
                    {
                        modifyDetected = true;
                        enableNameChanged = true;
                    }

                    mInternal.maxBacNameLength = intMaxStringLenght;
                    // Changing the maximum name length truncates existing names, so the grid is
                    // refreshed below.
                    mInternal.TruncateObjectsName();
                    break;
            }


            if (modifyDetected)
            {
                UpdateNeedSave.Invoke(sender, e);
            }

            if (enableNameChanged)
            {
                // Only a change of name length refreshes the grid from this handler.
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        private void ManageMultistateValues(System.Object sender, EventArgs e)
        {
            // The dialog edits these copies, so cancelling leaves the live tables untouched.
            List<MultiStatesConfigObject> _stateListCopy = mInternal._multiStateValues.ToList();
            List<BACnetMAPState> _MAPListCopy = mInternal._MAPTables.ToList();

            // The form receives copies. Results are applied only when the form returns non-null
            // tables, and a non-null result is taken as a save.
            using (frmMultiStateText _formMultiState = new frmMultiStateText(_stateListCopy, _MAPListCopy))
            {
                _formMultiState.ShowDialog();
                if (_formMultiState.multiStateTables != null)
                {
                    mInternal._multiStateValues = _formMultiState.multiStateTables;
                    UpdateNeedSave.Invoke(sender, e);
                    if (_formMultiState.deletedRows.Count > 0)
                    {
                        // Deleted rows are applied after the new table is stored.
                        // ManageBinaryValues passes true in the same call instead of false.
                        mInternal.DeleteStateIndex(_formMultiState.deletedRows, false);
                    }

                    // State counts are refreshed only when the multistate tables were saved.
                    mInternal.UpdateNumOfStates();
                }
                if (_formMultiState.mapStateTables != null)
                {
                    mInternal._MAPTables = _formMultiState.mapStateTables;
                    UpdateNeedSave.Invoke(sender, e);
                }
            }

            // The grid is refreshed even when the dialog saved nothing.
            UpdateSignalsGridView.Invoke("", e);
        }

        private void ManageBinaryValues(System.Object sender, EventArgs e)
        {
            List<BinaryStatesConfigObject> _stateListCopy = mInternal._binaryStateValues.ToList();

            using (frmBinaryStateText _formBinaryState = new frmBinaryStateText(_stateListCopy))
            {
                bacObjectsForRestore = mInternal._bacObjects.ToList();
                _formBinaryState.ShowDialog();
                // A null table means nothing is applied.
                if (_formBinaryState.binaryStateTables != null)
                {
                    mInternal._binaryStateValues = _formBinaryState.binaryStateTables;
                    UpdateNeedSave.Invoke(sender, e);
                    if (_formBinaryState.deletedRows.Count > 0)
                    {
                        mInternal.DeleteStateIndex(_formBinaryState.deletedRows, true);
                    }
                }
            }

            UpdateSignalsGridView.Invoke("", e);
        }

        private void ManageNotificationClass(System.Object sender, EventArgs e)
        {
            List<NotificationClassObject> _ncArrayListCopy = new List<NotificationClassObject>(mInternal._NCList.ToList());

            for (int i = 0; i < _ncArrayListCopy.Count; i++)
            {
                NotificationClassObject obj = _ncArrayListCopy[i];
                // The copy needs its own destination lists because frmNC is given the live
                // _NCList. On cancel, this deep copy restores the previous state.
                obj.bacDestinationArray = new List<BACnetDestination>(_ncArrayListCopy[i].bacDestinationArray.ToList());
                _ncArrayListCopy[i] = obj;
            }

            using (frmNC _formNc = new frmNC(mInternal._NCList, mInternal.maxBacNameLength))
            {
                _formNc.ShowDialog();
                if (_formNc._ncList != null)
                {
                    mInternal._NCList = _formNc._ncList;
                    // Indexes are updated before deleted classes are removed, and both happen only
                    // on save.
                    mInternal.UpdateAllNCIndexes();
                    if (_formNc.deletedNC.Count > 0)
                    {
                        mInternal.DeleteNCIdx(_formNc.deletedNC);
                    }
                    UpdateNeedSave.Invoke(sender, e);
                }
                else
                {
                    // On cancel the deep copy replaces the live list that frmNC may have changed.
                    mInternal._NCList = _ncArrayListCopy;
                }

                UpdateSignalsGridView.Invoke("", e);
            }
        }

        private void ManageCalendars(System.Object sender, EventArgs e)
        {
            List<BACCalendar> _listCalendarCopy = new List<BACCalendar>(mInternal._calendars.ToList());

            using (frmCalendars _formCalendar = new frmCalendars(mInternal._calendars, mInternal.maxBacNameLength))
            {
                _formCalendar.StartPosition = FormStartPosition.CenterParent;
                _formCalendar.ShowDialog();
                // frmCalendars edits mInternal._calendars in place. A non-null result only marks
                // the project dirty, and null restores the copy.
                if (_formCalendar._calendars != null)
                {
                    UpdateNeedSave.Invoke(sender, e);
                }
                else
                {
                    // The dialog worked on the live list, so a cancel swaps the copy back in.
                    mInternal._calendars = _listCalendarCopy;
                }
            }
        }

        private void ManageSchedulers(System.Object sender, EventArgs e)
        {
            List<BACScheduler> _listSchedulerCopy = new List<BACScheduler>(mInternal._schedulers.ToList());

            // The dialog receives the full object list and the calendars as well as the live
            // scheduler list.
            using (frmSchedulers _formScheduler = new frmSchedulers(mInternal._schedulers, mInternal._bacObjects, mInternal._calendars, mInternal.maxBacNameLength))
            {
                _formScheduler.StartPosition = FormStartPosition.CenterParent;
                _formScheduler.ShowDialog();
                if (_formScheduler._schedulers != null)
                {
                    UpdateNeedSave.Invoke(sender, e);
                }
                else
                {
                    mInternal._schedulers = _listSchedulerCopy;
                }
            }
        }

        private void ManageTrendLogs(System.Object sender, EventArgs e)
        {
            List<BACTrendLog> _listTrendLogs = new List<BACTrendLog>(mInternal._trendLogs.ToList());

            using (frmTrendLogs _formTrendLog = new frmTrendLogs(mInternal._trendLogs, mInternal._bacObjects, mInternal.maxBacNameLength))
            {
                _formTrendLog.StartPosition = FormStartPosition.CenterParent;
                _formTrendLog.ShowDialog();
                // Unlike calendars and schedulers, a saved result replaces the live list with the
                // dialog's list.
                if (_formTrendLog._trendLogsArray != null)
                {
                    mInternal._trendLogs = _formTrendLog._trendLogsArray;
                    UpdateNeedSave.Invoke(sender, e);
                }
                else
                {
                    mInternal._trendLogs = _listTrendLogs;
                }
            }
        }

        private void ShowObjectsInfo(System.Object sender, EventArgs e)
        {
            using (frmObjectsInfo _formObjectInfo = new frmObjectsInfo(mInternal))
            {
                _formObjectInfo.StartPosition = FormStartPosition.CenterParent;
                _formObjectInfo.ShowDialog();
            }
        }

        private void UpdateInfoExternal(System.Object sender, EventArgs e)
        {
            Control ctrl_sender = (Control)sender;
            bool modifyDetected = false;

            switch (ctrl_sender.Name)
            {
                case "rb_typeRTU":
                    RadioButton rdbTypeRTU = (RadioButton)ctrl_sender;
                    // If the form also reports a button being unchecked, that button only flags a
                    // change and leaves media alone. Only a checked button sets media.
                    if ((mExternal.media == 0) != rdbTypeRTU.Checked)
                    {
                        modifyDetected = true;
                    }
                    if (rdbTypeRTU.Checked)
                    {
                        mExternal.media = 0;
                    }
                    break;
                case "rb_typeTCP":
                    RadioButton rdbTypeTCP = (RadioButton)ctrl_sender;

                    if ((mExternal.media == 1) != rdbTypeTCP.Checked)
                    {
                        modifyDetected = true;
                    }
                    if (rdbTypeTCP.Checked)
                    {
                        mExternal.media = 1;
                    }
                    break;
                case "rb_typeBoth":
                    RadioButton rdbTypeBoth = (RadioButton)ctrl_sender;

                    if ((mExternal.media == 2) != rdbTypeBoth.Checked)
                    {
                        modifyDetected = true;
                    }
                    if (rdbTypeBoth.Checked)
                    {
                        mExternal.media = 2;
                    }
                    break;
                case "cb_baudrate":
                    ComboBox cb_bauds = (ComboBox)ctrl_sender;
                    // The combo text must be a whole number, or Convert.ToInt32 throws
                    // FormatException.
                    if (mExternal.baudRate != Convert.ToInt32(cb_bauds.Text))
                    {
                        modifyDetected = true;
                    }
                    mExternal.baudRate = Convert.ToInt32(cb_bauds.Text);
                    break;
                case "cb_dataBits":
                    ComboBox cb_dataBits = (ComboBox)ctrl_sender;
                    if (mExternal.dataBits != Convert.ToInt32(cb_dataBits.Text))
                    {
                        modifyDetected = true;
                    }
                    mExternal.dataBits = Convert.ToInt32(cb_dataBits.Text);
                    break;
                case "cb_parity":
                    ComboBox cb_parity = (ComboBox)ctrl_sender;
                    if (mExternal.parity != (cb_parity.SelectedIndex))
                    {
                        modifyDetected = true;
                    }
                    mExternal.parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox cb_stopBits = (ComboBox)ctrl_sender;
                    if (mExternal.stopBits != Convert.ToInt32(cb_stopBits.Text))
                    {
                        modifyDetected = true;
                    }
                    mExternal.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;
                case "nb_timeInterFrame":
                    NumericBoxEx nbx_timeInterFrame = (NumericBoxEx)sender;
                    if (mExternal.timeInterFrame != nbx_timeInterFrame.Value)
                    {
                        modifyDetected = true;
                    }
                    mExternal.timeInterFrame = (int)nbx_timeInterFrame.Value;
                    break;
                case "cb_dataType":
                    ComboBox cb_dataType = (ComboBox)ctrl_sender;
                    // Preset serial frames. All use 8 data bits: index 0 gives parity 0 with 1
                    // stop bit, index 1 gives parity 2, index 2 gives parity 1, and index 3 gives
                    // parity 0 with 2 stop bits.
                    if (cb_dataType.SelectedIndex == 0)
                    {
                        // This case leaves modifyDetected false, so choosing a preset here raises
                        // no need-save event.
                        mExternal.dataBits = 8;
                        mExternal.stopBits = 1;
                        mExternal.parity = 0;
                    }
                    else if (cb_dataType.SelectedIndex == 1)
                    {
                        mExternal.dataBits = 8;
                        mExternal.stopBits = 1;
                        mExternal.parity = 2;
                    }
                    else if (cb_dataType.SelectedIndex == 2)
                    {
                        mExternal.dataBits = 8;
                        mExternal.stopBits = 1;
                        mExternal.parity = 1;
                    }
                    else if (cb_dataType.SelectedIndex == 3)
                    {
                        mExternal.dataBits = 8;
                        mExternal.stopBits = 2;
                        mExternal.parity = 0;
                    }
                    break;
                case "cb_enablePollRecords":
                    CheckBox cb_enablePollRecords = (CheckBox)sender;
                    if (mExternal.enabledPollRecords != cb_enablePollRecords.Checked)
                    {
                        modifyDetected = true;
                    }

                    // Only the flag changes here. Poll records are generated by the build steps
                    // when the flag is on.
                    mExternal.enabledPollRecords = cb_enablePollRecords.Checked;
                    break;
                
                case "cb_pollAfterWrite":
                    CheckBox cb_pollAfterWrite = (CheckBox)sender;
                    if (mExternal.pollAfterWrite != cb_pollAfterWrite.Checked)
                    {
                        modifyDetected = true;
                    }

                    mExternal.pollAfterWrite = cb_pollAfterWrite.Checked;
                    break;

                case "cb_addReadSignal":
                    CheckBox cb_addReadSignal = (CheckBox)sender;
                    if (mExternal.pollEnableReadSignal != cb_addReadSignal.Checked)
                    {
                        modifyDetected = true;
                    }

                    // Called with the old flag before the field is updated, so
                    // AddCurrentReadSignal can tell whether the state really changed.
                    AddCurrentReadSignal(cb_addReadSignal.Checked, mExternal.pollEnableReadSignal);
                    mExternal.pollEnableReadSignal = cb_addReadSignal.Checked;
                    break;
                //Deadband for ANALOG_TYPE signals
                case "nb_deadband":
                    NumericBoxEx nb_deadband = (NumericBoxEx)sender;
                    if (mExternal.deadband != (float)nb_deadband.Value)
                    {
                        modifyDetected = true;
                    }
                    // The deadband is stored as float.
                    mExternal.deadband = (float)nb_deadband.Value;
                    break;
            }

            if (modifyDetected)
            {
                UpdateNeedSave.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Adds or removes the "Slave Currently Read" virtual signal, which always sits at configID
        /// 0. Calling with an unchanged state does nothing.
        /// </summary>
        void AddCurrentReadSignal(bool newStatus, bool oldStatus)
        {
            if (newStatus == oldStatus)
                return;

            if (newStatus == true)
            {
                int indexR = 0; // fixed first errSignal
                // One slot is reserved at position 0.
                int reservedR = 1;

                // IncrementIdxConfig(-1, 1) shifts every configID up by one to free slot 0 before
                // the pair is created there and the lists are re-sorted.
                mInternal.IncrementIdxConfig(indexR - 1, reservedR);
                mExternal.IncrementIdxConfig(indexR - 1, reservedR);

                // The new pair takes configID 0, and the sort below moves it from the end to the
                // front of both lists.
                mInternal.CreateBacNetObject("Slave Currently Read", BACNetType.AV, false, 95, 255, -1, "", 0, 0, true, true, -1, -1, false, "", -1, false);
                // The Modbus half has deviceIndex -1 and is virtual, which is the combination the
                // removal branch searches for.
                mExternal.CreateMBMObject(0, 0, 0, -1, -1, -1, -1, -1, 255, -1, 0, -1, true, true);

                mInternal.objectsCount++;
                mExternal.objectsCount++;

                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy(x => x.configID).ToList();
            }
            else
            {
                //ONCE the virtual objects are generated they are in mExternal._mbmObject total amount, delete when checked
                var idToRemove = mExternal._mbmObjects.Where(x => x.deviceIndex == -1 && x.isVirtual == true).ToList();

                // Deletion runs from the highest configID down, because DeleteObject renumbers
                // everything after the removed index.
                foreach (var obj in idToRemove.OrderByDescending(x => x.configID).ToList())
                {
                    // Each call removes one pair and renumbers the pairs that follow it.
                    this.DeleteObject(obj.configID);
                }
            }

            // Both events fire after either adding or removing.
            UpdateNeedSave.Invoke("", new EventArgs());
            UpdateSignalsGridView.Invoke("", new EventArgs());
        }

        private void UpdateInfoExtraMBS(System.Object sender, EventArgs e)
        {
            Control ctrl_sender = (Control)sender;
            bool modifyDetected = false;

            switch (ctrl_sender.Name)
            {
                case "cb_byteOrder":
                    ComboBox _byteOrder = (ComboBox)ctrl_sender;
                    if (mExtraMBS.byteOrder != (short)_byteOrder.SelectedIndex)
                    {
                        modifyDetected = true;
                    }
                    // Combo indexes are stored directly as the setting values.
                    mExtraMBS.byteOrder = (short)_byteOrder.SelectedIndex;
                    break;

                case "cb_media":
                    ComboBox _media = (ComboBox)ctrl_sender;
                    if (mExtraMBS.media != (short)_media.SelectedIndex)
                    {
                        modifyDetected = true;
                    }
                    mExtraMBS.media = (short)_media.SelectedIndex;
                    break;

                case "cb_conType":
                    ComboBox _ConType = (ComboBox)ctrl_sender;
                    if (mExtraMBS.connectionType != (short)_ConType.SelectedIndex)
                    {
                        modifyDetected = true;
                    }

                    mExtraMBS.connectionType = (short)_ConType.SelectedIndex;
                    break;

                case "cb_baudrate":
                    ComboBox cb_bauds = (ComboBox)ctrl_sender;
                    if (mExtraMBS.baudRate != Convert.ToInt32(cb_bauds.Text))
                    {
                        modifyDetected = true;
                    }
                    mExtraMBS.baudRate = Convert.ToInt32(cb_bauds.Text);
                    break;

                case "cb_dataBits":
                    ComboBox cb_dataBits = (ComboBox)ctrl_sender;
                    if (mExtraMBS.dataBits != Convert.ToInt32(cb_dataBits.Text))
                    {
                        modifyDetected = true;
                    }
                    mExtraMBS.dataBits = Convert.ToInt32(cb_dataBits.Text);
                    break;

                case "cb_parity":
                    ComboBox cb_parity = (ComboBox)ctrl_sender;
                    if (mExtraMBS.parity != (cb_parity.SelectedIndex))
                    {
                        modifyDetected = true;
                    }
                    mExtraMBS.parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox cb_stopBits = (ComboBox)ctrl_sender;
                    if (mExtraMBS.stopBits != Convert.ToInt32(cb_stopBits.Text))
                    {
                        modifyDetected = true;
                    }
                    mExtraMBS.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;

                case "cb_dataType":
                    ComboBox cb_dataType = (ComboBox)ctrl_sender;
                    if (cb_dataType.SelectedIndex == 0)
                    {
                        mExtraMBS.dataBits = 8;
                        mExtraMBS.stopBits = 1;
                        mExtraMBS.parity = 0;
                    }
                    else if (cb_dataType.SelectedIndex == 1)
                    {
                        mExtraMBS.dataBits = 8;
                        mExtraMBS.stopBits = 1;
                        mExtraMBS.parity = 2;
                    }
                    else if (cb_dataType.SelectedIndex == 2)
                    {
                        mExtraMBS.dataBits = 8;
                        mExtraMBS.stopBits = 1;
                        mExtraMBS.parity = 1;
                    }
                    else if (cb_dataType.SelectedIndex == 3)
                    {
                        mExtraMBS.dataBits = 8;
                        mExtraMBS.stopBits = 2;
                        mExtraMBS.parity = 0;
                    }
                    // Any preset selection marks the project dirty, even when the values did not
                    // change.
                    modifyDetected = true;
                    break;

                case "nb_slaveNumber":
                    NumericUpDown numSlavenumb = (NumericUpDown)ctrl_sender;
                    if (mExtraMBS.slaveNumber != numSlavenumb.Value)
                    {
                        modifyDetected = true;
                    }
                    // The value is stored as int after the comparison.
                    mExtraMBS.slaveNumber = (int)numSlavenumb.Value;
                    break;

                case "nb_tcpPort":
                    NumericUpDown numTCPPort = (NumericUpDown)ctrl_sender;
                    if (mExtraMBS.tcpPort != numTCPPort.Value)
                    {
                        modifyDetected = true;
                    }
                    mExtraMBS.tcpPort = (int)numTCPPort.Value;
                    break;

                case "nb_keepAlive":
                    NumericUpDown num_keepAlive = (NumericUpDown)ctrl_sender;
                    if (mExtraMBS.keepAlive != num_keepAlive.Value)
                    {
                        modifyDetected = true;
                    }
                    mExtraMBS.keepAlive = (int)num_keepAlive.Value;
                    break;

                //MBS UpdateCOV enabled
                case "rb_updateCOV":
                    RadioButton rb_updateCOV = (RadioButton)sender;
                    if (mExtraMBS.isUpdateCOV != rb_updateCOV.Checked)
                    {
                        modifyDetected = true;
                    }

                    mExtraMBS.isUpdateCOV = rb_updateCOV.Checked;
                    break;

                case "cb_analogFormat":
                    ComboBox cb_formatExtra = (ComboBox)ctrl_sender;
                    if (mExtraMBS.formatExtra != cb_formatExtra.SelectedIndex)
                    {
                        modifyDetected = true;
                    }

                    // formatExtra changes the MBS register stride and entry width used by
                    // PreXBLActions(bool) and CreateMBSObjectExtra.
                    mExtraMBS.formatExtra = cb_formatExtra.SelectedIndex;
                    break;
            }

            if (modifyDetected)
            {
                UpdateNeedSave.Invoke(sender, e);
            }

        }

        private void ViewMBSSummary(object sender, EventArgs e)
        {
            int firstindexerrors = -1;

            // The check runs with isDHCP false.
            string checkRet = CheckProject(ref firstindexerrors, false);
            if (checkRet != "0")
            {
                // firstError is 0-based, so the message shows it plus one as the row number.
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_projectNOK + " " + checkRet
                                  + ". " + Resources.message_CheckObject + " " + (firstindexerrors + 1), "",
                                  MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The summary needs the enabled and MBS lists, so it builds them only after a
            // successful check.
            this.PreXBLActions();

        }

        /// <summary>
        /// nodeIndex 0 is the RTU bus. Other values are 1-based TCP node numbers, hence the - 1.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            MBMDevice changedDevice = (MBMDevice)sender;
            // Args[0] says whether anything changed. The device is stored even when it is false.
            bool modifyDetected = (bool)((MyEventArgs)e).Args[0];

            if (changedDevice.nodeIndex == 0)
            {
                // The device replaces the entry at its index, so index must equal its position in
                // that list.
                mExternal._rtuDevices[changedDevice.index] = changedDevice;
            }
            else
            {
                mExternal._tcpNodes[changedDevice.nodeIndex - 1].containedDevices[changedDevice.index] = changedDevice;
            }
            if (modifyDetected)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// Every new device gets a virtual BI "Comm Error Device" pair, appended at the end with
        /// configID equal to the new list position.
        /// </summary>
        private void AddDevice(object sender, EventArgs e)
        {
            MBMDevice addDevice = (MBMDevice)sender;
            bool modifyDetected = (bool)((MyEventArgs)e).Args[0];

            if (addDevice.nodeIndex == 0)
            {
                // addDevice.index is used as the form set it, for both the error pair and its
                // name.
                mExternal._rtuDevices.Add(addDevice);
            }
            else
            {
                mExternal._tcpNodes[addDevice.nodeIndex - 1].containedDevices.Add(addDevice);
            }

            int portIndex = addDevice.nodeIndex;
            int deviceIndex = addDevice.index;

            // The error signal here passes false as the third argument, where CloneDevice and
            // AddTemplate pass true.
            mInternal.CreateBacNetObject("Comm Error Device " + deviceIndex.ToString(), BACNetType.BI, false, -1, -1, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
            mInternal.objectsCount++;
            // Port and device come from the device itself, so an RTU device uses port 0 and a TCP
            // device uses its 1-based node number.
            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, portIndex, deviceIndex, 255, 255, 1, 99, 255, -1, 0, -1, true, true);
            mExternal.objectsCount++;

            // Without the change flag no event fires, so the grid is not refreshed to show the new
            // pair.
            if (modifyDetected)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// Adds srcDevice with its error pair, then copies every non-virtual object of clonedDevice
        /// onto the new device. Filter and operation lists are assigned, not copied, so the clone
        /// shares them with the source objects.
        /// </summary>
        private void CloneDevice(object sender, EventArgs e)
        {
            MBMDevice clonedDevice;
            MBMDevice srcDevice = (MBMDevice)sender;

            MyEventArgs extraInfo = (MyEventArgs)e;
            bool modifyDetected = (bool)extraInfo.Args[0];
            // Args[1] is the existing device whose objects are copied, and srcDevice is the new
            // device being added.
            clonedDevice = (MBMDevice)extraInfo.Args[1];

            if (srcDevice.nodeIndex == 0)
            {
                mExternal._rtuDevices.Add(srcDevice);
            }
            else
            {
                mExternal._tcpNodes[srcDevice.nodeIndex - 1].containedDevices.Add(srcDevice);
            }

            int portIndex = srcDevice.nodeIndex;
            int deviceIndex = srcDevice.index;

            mInternal.CreateBacNetObject("Comm Error Device " + deviceIndex.ToString(), BACNetType.BI, true, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
            mInternal.objectsCount++;
            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, portIndex, deviceIndex, 255, 255, 1, 99, 255, -1, 0, -1, true, true);
            mExternal.objectsCount++;

            // Only real objects of the source device are copied, because a new error pair was just
            // created. ToList takes a snapshot, since the loop appends to _mbmObjects.
            foreach (var obj in mExternal._mbmObjects.Where(x => x.deviceIndex == clonedDevice.index && x.port == clonedDevice.nodeIndex && !x.isVirtual).ToList())
            {
                // The BACnet partner is found by using configID as a position.
                BACNetSrvObject currentBacObj = mInternal._bacObjects[obj.configID];

                // Each copy takes the current count as its configID, after the new error pair.
                int newConfigIDX = mInternal._bacObjects.Count;
                // Name, type, the third flag, units, LUT, map index and nc come from the source.
                // The copy is neither fixed nor virtual.
                mInternal.CreateBacNetObject(currentBacObj.name, currentBacObj.typeIndex, currentBacObj.active, currentBacObj.units.index, currentBacObj.lutIndex, currentBacObj.mapIndex, currentBacObj.nc.ToString(), newConfigIDX, newConfigIDX, false, false, -1, -1, false, "", -1, false);
                mInternal.objectsCount++;

                BACNetSrvObject val = mInternal._bacObjects[mInternal._bacObjects.Count - 1];
                val.filterIDs = currentBacObj.filterIDs;
                val.operationIDs = currentBacObj.operationIDs;
                mInternal._bacObjects[mInternal._bacObjects.Count - 1] = val;

                // The Modbus copy keeps the source's read and write functions, data length,
                // format, byte order, bit fields and address, but moves to the new device's port
                // and index.
                mExternal.CreateMBMObject(newConfigIDX, newConfigIDX, portIndex, deviceIndex, (int)obj.readFunc, (int)obj.writeFunc, obj.dataLength, (int)obj.format, obj.byteOrder, obj.bit, obj.numOfBits, obj.address, false, false);
                MBMObject val_mbm = mExternal._mbmObjects[mExternal._mbmObjects.Count - 1];
                val_mbm.filterIDs = obj.filterIDs;
                val_mbm.operationIDs = obj.operationIDs;
                mExternal._mbmObjects[mExternal._mbmObjects.Count - 1] = val_mbm;
                mExternal.objectsCount++;
            }

            if (modifyDetected)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// Adds srcDevice, its error pair and the template's objects. The template's conversions
        /// and state tables must be merged first, because that merge rewrites the indexes held by
        /// the template objects. Inactive objects are skipped unless ImportDisabled is set.
        /// </summary>
        private void AddTemplate(object sender, EventArgs e)
        {
            ModbusTemplate _tempTemplate = (ModbusTemplate)sender;
            MyEventArgs _extraInfo = (MyEventArgs)e;
            // Args[0] is the device to add, and the template itself is the sender.
            MBMDevice srcDevice = (MBMDevice)_extraInfo.Args[0];

            if (srcDevice.nodeIndex == 0)
            {
                mExternal._rtuDevices.Add(srcDevice);
            }
            else
            {
                mExternal._tcpNodes[srcDevice.nodeIndex - 1].containedDevices.Add(srcDevice);
            }

            int portIndex = srcDevice.nodeIndex;
            int deviceIndex = srcDevice.index;

            //Comm Error
            mInternal.CreateBacNetObject("Comm Error Device " + deviceIndex.ToString(), BACNetType.BI, true, -1, 255, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count, true, true, -1, -1, false, "", -1, false);
            mInternal.objectsCount++;
            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, portIndex, deviceIndex, 255, 255, 1, 99, 255, -1, 0, -1, true, true);
            mExternal.objectsCount++;

            // The template's own lists are used, so the index rewriting done by the merge steps
            // below changes the template's objects.
            List<MBMObject> tempMBMObjects = _tempTemplate.MBMObjects;
            List<BACNetSrvObject> tempBacObjects = _tempTemplate.BACObjects;

            //ADD CONVERSIONS
            AddTemplateConversionsToProject(_tempTemplate, tempMBMObjects, tempBacObjects);

            //ADD BAC STATES
            AddBACStatesToProject(_tempTemplate, tempMBMObjects, tempBacObjects);


            // Both template lists are read with the same i, so they must be aligned like the
            // project lists.
            for (int i = 0; i < tempMBMObjects.Count; i++)
            {
                // Recomputed on each pass, so skipped rows leave no gap. Example: three template
                // objects where the second is inactive and ImportDisabled is false add two pairs
                // with consecutive configIDs.
                int newConfigIDX = mInternal._bacObjects.Count;

                if (tempBacObjects[i].active || _tempTemplate.ImportDisabled)
                {
                    mInternal.CreateBacNetObject(tempBacObjects[i].name, tempBacObjects[i].typeIndex, tempBacObjects[i].active, tempBacObjects[i].units.index, tempBacObjects[i].lutIndex, tempBacObjects[i].mapIndex, tempBacObjects[i].nc.ToString(), newConfigIDX, newConfigIDX, false, false, -1, -1, false, "", -1, false);
                    mInternal.objectsCount++;

                    BACNetSrvObject val = mInternal._bacObjects[mInternal._bacObjects.Count - 1];
                    val.filterIDs = tempBacObjects[i].filterIDs;
                    val.operationIDs = tempBacObjects[i].operationIDs;
                    mInternal._bacObjects[mInternal._bacObjects.Count - 1] = val;

                    mExternal.CreateMBMObject(newConfigIDX, newConfigIDX, portIndex, deviceIndex, (int)tempMBMObjects[i].readFunc, (int)tempMBMObjects[i].writeFunc, tempMBMObjects[i].dataLength, (int)tempMBMObjects[i].format, tempMBMObjects[i].byteOrder, tempMBMObjects[i].bit, tempMBMObjects[i].numOfBits, tempMBMObjects[i].address, false, false);
                    MBMObject val_mbm = mExternal._mbmObjects[mExternal._mbmObjects.Count - 1];
                    val_mbm.filterIDs = tempMBMObjects[i].filterIDs;
                    val_mbm.operationIDs = tempMBMObjects[i].operationIDs;
                    mExternal._mbmObjects[mExternal._mbmObjects.Count - 1] = val_mbm;
                    mExternal.objectsCount++;
                }
            }

            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        private void CreateTemplate(object sender, EventArgs e)
        {
            MBMDevice selectedDevice = (MBMDevice)sender;
            ModbusTemplate _tempTemplate = new ModbusTemplate();
            // The template receives copies of the object, filter and operation lists, while the
            // three state tables are passed as they are.
            _tempTemplate.GenerateTemplate(selectedDevice, mInternal._bacObjects.ToList(), mExternal._mbmObjects.ToList(), mFilters.ToList(), mOperations.ToList(), mInternal._binaryStateValues, mInternal._multiStateValues, mInternal._MAPTables);
        }

        /// <summary>
        /// Each template filter or operation is matched against the project list. A match reuses
        /// the existing index, and anything else is appended. Template object references are then
        /// rewritten from the template index i to the project index.
        /// </summary>
        private void AddTemplateConversionsToProject(ModbusTemplate template, List<MBMObject> tempMBMObjects, List<BACNetSrvObject> tempBacObjects)
        {
            List<int> bacChangedIdxs = new List<int>();
            List<int> mbmChangedIdxs = new List<int>();

            // Example: template filter 0 equal to project filter 3 makes template objects use 3.
            // Template filter 1 without a match, with five project filters, is appended as index
            // 5.
            for (int i = 0; i < template.Filters.Count; i++)
            {
                int existingFilter = -1;
                if (JalvirixConversion.ConversionContained(template.Filters[i], mFilters, out existingFilter))
                {
                    JalvirixBACnet.UpdateConversionIdxObjects(i, existingFilter, tempBacObjects, bacChangedIdxs, true);
                    JalvirixModbus.UpdateConversionIdxObjects(i, existingFilter, tempMBMObjects, mbmChangedIdxs, true);
                }
                else
                {
                    mFilters.Add(template.Filters[i]);
                    existingFilter = mFilters.Count - 1;
                    JalvirixBACnet.UpdateConversionIdxObjects(i, existingFilter, tempBacObjects, bacChangedIdxs, true);
                    JalvirixModbus.UpdateConversionIdxObjects(i, existingFilter, tempMBMObjects, mbmChangedIdxs, true);
                }
            }

            // Cleared between the filter loop and the operation loop, which passes false instead
            // of true as the last argument.
            bacChangedIdxs.Clear();
            mbmChangedIdxs.Clear();

            for (int i = 0; i < template.Operations.Count; i++)
            {
                int existingOperation = -1;
                if (JalvirixConversion.ConversionContained(template.Operations[i], mOperations, out existingOperation))
                {
                    JalvirixBACnet.UpdateConversionIdxObjects(i, existingOperation, tempBacObjects, bacChangedIdxs, false);
                    JalvirixModbus.UpdateConversionIdxObjects(i, existingOperation, tempMBMObjects, mbmChangedIdxs, false);
                }
                else
                {
                    mOperations.Add(template.Operations[i]);
                    existingOperation = mOperations.Count - 1;
                    JalvirixBACnet.UpdateConversionIdxObjects(i, existingOperation, tempBacObjects, bacChangedIdxs, false);
                    JalvirixModbus.UpdateConversionIdxObjects(i, existingOperation, tempMBMObjects, mbmChangedIdxs, false);
                }
            }
        }

        /// <summary>
        /// This merges the binary, multistate and MAP state tables in the same way as conversions,
        /// reusing equal tables and appending new ones, and rewrites the template objects' indexes.
        /// </summary>
        private void AddBACStatesToProject(ModbusTemplate template, List<MBMObject> tempMBMObjects, List<BACNetSrvObject> tempBacObjects)
        {
            List<int> bacChangedIdxs = new List<int>();
            List<int> mbmChangedIdxs = new List<int>();

            // The flag pairs passed to UpdateStateIndexObject are true/false for binary tables,
            // false/false for multistate tables and false/true for MAP tables.
            for (int i = 0; i < template.BinaryStates.Count; i++)
            {
                int existingLut = -1;
                if (JalvirixBACnet.LUTContained(template.BinaryStates[i], mInternal._binaryStateValues, out existingLut))
                {
                    JalvirixBACnet.UpdateStateIndexObject(i, existingLut, tempBacObjects, bacChangedIdxs, true, false);
                }
                else
                {
                    mInternal._binaryStateValues.Add(template.BinaryStates[i]);
                    existingLut = mInternal._binaryStateValues.Count - 1;
                    JalvirixBACnet.UpdateStateIndexObject(i, existingLut, tempBacObjects, bacChangedIdxs, true, false);
                }
            }

            // Fresh lists are used for each table kind, so indexes from one kind do not carry into
            // the next.
            bacChangedIdxs = new List<int>();
            mbmChangedIdxs = new List<int>();

            for (int i = 0; i < template.MultistateStates.Count; i++)
            {
                int existingLUT = -1;

                if (JalvirixBACnet.LUTContained(template.MultistateStates[i], mInternal._multiStateValues, out existingLUT))
                {
                    JalvirixBACnet.UpdateStateIndexObject(i, existingLUT, tempBacObjects, bacChangedIdxs, false, false);
                }
                else
                {
                    mInternal._multiStateValues.Add(template.MultistateStates[i]);
                    existingLUT = mInternal._multiStateValues.Count - 1;
                    JalvirixBACnet.UpdateStateIndexObject(i, existingLUT, tempBacObjects, bacChangedIdxs, false, false);
                }
            }

            bacChangedIdxs = new List<int>();
            mbmChangedIdxs = new List<int>();

            for (int i = 0; i < template.MAPTable.Count; i++)
            {
                int existingLUT = -1;
                if (JalvirixBACnet.LUTContained(template.MAPTable[i], mInternal._MAPTables, out existingLUT))
                {
                    JalvirixBACnet.UpdateStateIndexObject(i, existingLUT, tempBacObjects, bacChangedIdxs, false, true);
                }
                else
                {
                    mInternal._MAPTables.Add(template.MAPTable[i]);
                    existingLUT = mInternal._MAPTables.Count - 1;
                    JalvirixBACnet.UpdateStateIndexObject(i, existingLUT, tempBacObjects, bacChangedIdxs, false, true);
                }
            }

            bacChangedIdxs.Clear();
            mbmChangedIdxs.Clear();
        }

        /// <summary>
        /// Order matters. The device's virtual objects are deleted first, while their device index
        /// still matches. Then the device list is compacted. Finally, remaining objects of that
        /// device are detached (port and device -1), and later devices on the same port move down
        /// by one.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            MBMDevice deletedDevice = (MBMDevice)sender;
            bool modifyDetected = (bool)((MyEventArgs)e).Args[0];

            //delete virtual objects
            var virtualIDsToRemove = mExternal._mbmObjects.Where(x => x.isVirtual == true && x.deviceIndex == deletedDevice.index && x.port == deletedDevice.nodeIndex).ToList();
            foreach (var obj in virtualIDsToRemove)
            {
                this.DeleteObject(obj.configID);
            }

            //delete objects from internal project
            this.DeleteDevice(deletedDevice);

            // Example: removing RTU device 1 detaches the objects of device 1, with port and
            // device -1, moves device 2's objects to 1, and leaves device 0 and other ports alone.
            for (int j = 0; j < mExternal._mbmObjects.Count; j++)
            {
                MBMObject val = mExternal._mbmObjects[j];

                // Objects already detached keep their -1 values.
                if (val.deviceIndex != -1)
                {
                    if (val.port == deletedDevice.nodeIndex && val.deviceIndex == deletedDevice.index)
                    {
                        val.deviceIndex = -1;
                        val.port = -1;
                    }
                    else if (val.port == deletedDevice.nodeIndex && val.deviceIndex > deletedDevice.index)
                    {
                        val.deviceIndex = (val.deviceIndex - 1);
                    }
                }
                mExternal._mbmObjects[j] = val;
            }

            if (modifyDetected)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// Removes by list position, so the device index has to equal its position. Later devices
        /// are renumbered to keep that true.
        /// </summary>
        private void DeleteDevice(MBMDevice deletedDevice)
        {
            if (deletedDevice.nodeIndex == 0)
            {
                mExternal._rtuDevices.RemoveAt(deletedDevice.index);

                for (var i = 0; i < mExternal._rtuDevices.Count; i++)
                {
                    // Example: removing device 1 from [0, 1, 2] leaves two devices and renumbers
                    // the last one to 1, so index equals position again.
                    if (mExternal._rtuDevices[i].index > deletedDevice.index)
                    {
                        MBMDevice val = mExternal._rtuDevices[i];
                        val.index = (val.index - 1);
                        mExternal._rtuDevices[i] = val;
                    }
                }

            }
            else
            {
                // TCP devices are removed from their node's list, found at nodeIndex - 1.
                mExternal._tcpNodes[deletedDevice.nodeIndex - 1].containedDevices.RemoveAt(deletedDevice.index);

                for (var i = 0; i < mExternal._tcpNodes[deletedDevice.nodeIndex - 1].containedDevices.Count; i++)
                {
                    if (mExternal._tcpNodes[deletedDevice.nodeIndex - 1].containedDevices[i].index > deletedDevice.index)
                    {
                        MBMDevice val = mExternal._tcpNodes[deletedDevice.nodeIndex - 1].containedDevices[i];
                        val.index = (val.index - 1);
                        mExternal._tcpNodes[deletedDevice.nodeIndex - 1].containedDevices[i] = val;
                    }
                }
            }
        }

        private void ModifyTCPNode(object sender, EventArgs e)
        {
            List<TCPNode> modifiedNodeList = (List<TCPNode>)sender;
            // The whole node list is replaced by the form's list.
            mExternal._tcpNodes.Clear();

            foreach (TCPNode node in modifiedNodeList)
            {
                TCPNode addNode = node;
                // Each node gets its own copy of the device list, so later changes to the form's
                // lists do not alter the project's.
                addNode.containedDevices = new List<MBMDevice>(node.containedDevices.ToList());
                mExternal._tcpNodes.Add(addNode);
            }
            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        private void DeleteTCPNode(object sender, EventArgs e)
        {
            int indexDeleted = (int)sender;
            mExternal._tcpNodes.RemoveAt(indexDeleted);

            // Node i is port i + 1 because port 0 is the RTU bus. Virtual objects of the node are
            // deleted from the highest device index down, before the remaining ports are
            // renumbered.
            foreach (var deviceToDelete in mExternal._mbmObjects.Where(x => x.isVirtual == true && (x.port == (indexDeleted + 1))).ToList().OrderByDescending(x => x.deviceIndex).ToList()) //+1 offset for docking port
            {
                // Each deletion renumbers the pairs that follow it.
                this.DeleteObject(deviceToDelete.configID);
            }

            // Runs after the node's virtual objects are gone.
            mExternal.UpdateTCPNodesAfterDelete(indexDeleted);

            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        private void AddTCPNode(object sender, EventArgs e)
        {
            TCPNode addNode = (TCPNode)sender;
            // A new node starts with an empty device list, whatever the form sent.
            addNode.containedDevices = new List<MBMDevice>();
            mExternal._tcpNodes.Add(addNode);

            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        private void ModifyMedia(object sender, EventArgs e)
        {
            // The sender is the media number itself. Any other sender type throws
            // InvalidCastException.
            int modifyMedia = (int)sender;
            mExternal.media = modifyMedia;

            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        private void ManagePollRecords(object sender, EventArgs e)
        {
            int firstindexerrors = -1;

            string checkRet = CheckProject(ref firstindexerrors, false);
            if (checkRet != "0")
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_projectNOK + " " + checkRet
                                  + ". " + Resources.message_CheckObject + " " + (firstindexerrors + 1), "",
                                  MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // This builds the enabled and sorted lists that frmPollRecords reads, and only after
            // the check passed.
            this.PreXBLActions();

            // The dialog receives the whole Modbus side.
            using (frmPollRecords _formPollRecords = new frmPollRecords(mExternal))
            {
                _formPollRecords.ShowDialog();

                // Settings are saved only on OK, but need-save and refresh still fire on cancel.
                if (_formPollRecords.DialogResult == DialogResult.OK)
                {
                    mExternal.pollRecordMaxReg = _formPollRecords.max_data;
                    mExternal.pollRecordMissReg = _formPollRecords.missing_registers;
                }
            }

            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        public override List<int> GetListVisibleCols()
        {
            List<int> lstColIDs = new List<int>();
            int offset = 0;

            this.mInternal.GetVisibleColumns(lstColIDs, offset);

            // The offset turns Modbus column IDs into absolute grid indexes that follow all BACnet
            // columns.
            offset += mInternal.columnsCount;

            this.mExternal.GetVisibleColumns(lstColIDs, offset);

            return lstColIDs;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> _list = new List<DataGridViewColumn>();

            // With conversions disabled, no extra column is returned.
            if (!this.ConversionsEnabled())
                return _list;

            DataGridViewCell cell2 = new DataGridViewTextBoxCell();

            DataGridViewTextButtonColumn btn = new DataGridViewTextButtonColumn();
            btn.Name = Resources.column_conversions;
            btn.ReadOnly = false;
            btn.Width = 80;
            btn.SortMode = DataGridViewColumnSortMode.Automatic;
            // The column starts hidden, and its cell template is a plain text box cell.
            btn.Visible = false;
            btn.CellTemplate = cell2;
            btn.ToolTipText = Resources.column_conversionTooltip;
            _list.Add(btn);

            return _list;
        }

        public override List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return this.mExtraMBS.GetInternalCols();
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalBacnet form = (frmInternalBacnet)_form;

            form.tb_deviceName.Text = mInternal.devName;
            form.tb_pwd.Text = mInternal.password;
            form.tb_devInstance.Text = mInternal.devInstance.ToString();
            // Only a length equal to MAX_LENGTH_STRING selects index 0, and any other length shows
            // index 1.
            if (mInternal.maxBacNameLength == MAX_LENGTH_STRING)
            {
                form.cb_maxNameLength.SelectedIndex = 0;
            }
            else
            {
                form.cb_maxNameLength.SelectedIndex = 1;
            }
            form.tb_udpPort.Text = mInternal.udpPort.ToString();
            // Foreign device is tested first, so if both flags were set the form would show the
            // foreign-device role.
            if (mInternal.foreignDevice)
            {
                form.cb_networkRole.SelectedIndex = (int)BACnetRole.FOREIGN_DEVICE;
            }
            else if (mInternal.isBBMD)
            {
                form.cb_networkRole.SelectedIndex = (int)BACnetRole.BBMD;
            }
            else
            {
                form.cb_networkRole.SelectedIndex = (int)BACnetRole.DEFAULT;
            }
            form.tb_bbmdIP.Text = mInternal.bbmdIP;
            form.tb_registrationTTL.Text = mInternal.registrationTTL.ToString();

            // The BDT grid is cleared and refilled from the rows that mInternal builds.
            List<DataGridViewRow> rows = mInternal.CreateBDTRows();
            form.dgv_bdt.Rows.Clear();
            foreach (DataGridViewRow row in rows)
            {
                form.dgv_bdt.Rows.Add(row);
            }

            form.tb_maxMasters.Text = mInternal.maxMasters.ToString();
            form.tb_maxInfoFrames.Text = mInternal.maxInfoFrames.ToString();
            form.tb_mac.Text = mInternal.macAddress.ToString();
            // The stored BACnet baud value is a combo index, not a rate.
            form.cb_baudrate.SelectedIndex = mInternal.baudRate;

            if (mInternal.media)
            {
                form.rb_MSTP.Checked = false;
                form.rb_IP.Checked = true;
                form.p_IP.Visible = true;
                form.p_MSTP.Visible = false;
            }
            else
            {
                form.rb_MSTP.Checked = true;
                form.rb_IP.Checked = false;
                form.p_MSTP.Visible = true;
                form.p_IP.Visible = false;
                // The MS/TP panel is moved to the IP panel's position, so whichever is shown
                // appears in the same place.
                form.p_MSTP.Location = form.p_IP.Location;
            }
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalMBM form = (frmExternalMBM)_form;

            mExternal.LoadFormOptions(form);
        }

        public override void LoadExtraConfigOptions(Control _form)
        {
            frmInternalMBS form = (frmInternalMBS)_form;
            this.mExtraMBS.LoadFormOptions(form, false);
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
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.AutoBacNameEnabledChanged += UpdateAutoBacName;
            control.AutoEnumBacInstance += AutoEnumBacInstance;

            // The checkbox is set from the stored flag after the handler is attached.
            control.cb_autoBacName.Checked = mInternal.autoBacName;

            control.AutoEnumRegister += AutoEnumRegister;

            return control;
        }

        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            mInternal.autoBacName = cb.Checked;

            if (cb.Checked)
            {
                // UpdateBacName receives the new state in both branches.
                mInternal.UpdateBacName(true);
            }
            else
            {
                mInternal.UpdateBacName(false);
            }

            this.UpdateNeedSave.Invoke(sender, e);
        }

        public void AutoEnumBacInstance(object sender, EventArgs e)
        {
            AutoEnumStruct info = (AutoEnumStruct)sender;

            // Start and increment come from the AutoEnumStruct passed as sender.
            mInternal.AutoEnumBACInstance(info.startIndex, info.increment);
            this.UpdateNeedSave.Invoke(sender, e);
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct info = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cells = (DataGridViewSelectedCellCollection)e.Args[0];

            // A false result stops before need-save is raised. The BACnet column count is passed
            // as the offset of the Modbus block.
            if (!(mExternal.AutoEnumRegisters(info.startIndex, info.increment, cells, mInternal.columnsCount)))
                return;

            this.UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// Both directions do the same swap: the number in column 0 and in the first Modbus column
        /// is exchanged between the two rows.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            if (move_down)
            {
                // Example: rows showing 5 and 6 end up showing 6 and 5, in both column 0 and the
                // first Modbus column.
                int aux = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = aux.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = aux.ToString();
            }
            else
            {
                int aux = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = aux.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = aux.ToString();
            }
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            // Columns past both blocks are allowed by default.
            bool allowed = true;

            //BAC COLUMN
            if (columnIndex < mInternal.columnsCount)
            {
                allowed = this.mInternal.CheckColumnMultiselect(columnIndex);
            }
            //MB COLUMN
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                allowed = this.mExternal.CheckColumnMultiselect(columnIndex);
            }

            return allowed;
        }

        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._mbmObjects[objectID]))
                return true;
            else
                return false;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;

            // The Modbus check receives the column index shifted by the BACnet column count.
            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount))
                return false;

            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return this.mInternal;
        }

        public override bool ChangedIPDetected(string ip)
        {
            // The new IP is passed to the BBMD settings, and the call always reports true.
            mInternal.UpdateBBMDIP(ip);
            return true;
        }


        /// <summary>
        /// Supported only on firmware newer than 1.0.7.0. A version string that cannot be parsed is
        /// logged and treated as compatible.
        /// </summary>
        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                //AVAILABLE for FW higher than 1.0.7.0
                Version verInstalled = new Version(connectedDevice.appVersion);

                if (verInstalled <= new Version("1.0.7.0"))
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                // A null or malformed version throws in the Version constructor and ends here.
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message, 0);
                return true;
            }
        }

        /// <summary>
        /// Column indexes up to columnsCount are BACnet. The next block is Modbus, shifted to its
        /// own 0-based index. Extra columns are always accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";

            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                // Example: with 10 BACnet columns, grid column 12 is Modbus column 2.
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Draws a border where the device changes from the previous row. cfgID equal to the count,
        /// one past the last row, gives no border.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // Only deviceIndex is compared, so equal device numbers on different ports give no
                // border. Example: a row on device 1 after a row on device 0 gets a border.
                if (cfgID == mExternal._mbmObjects.Count)
                {
                    return false;
                }

                else if (mExternal._mbmObjects[cfgID].deviceIndex != mExternal._mbmObjects[lastIndex].deviceIndex)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Out-of-range indexes end here and give no border.
                JalvirixLog.WriteError("IncludeTableBorder", ex);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {

            // The enabledRow flag is passed through unchanged to the Modbus row check.
            DataGridViewRow rowCopy = mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
            return rowCopy;
        }
    }
}
