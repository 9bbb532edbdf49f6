/*
 * Couples a KNX object list (mInternal) with a Modbus master object list (mExternal) into one
 * gateway project, with the two lists kept parallel so that position i in each describes the same
 * signal and carries configID i. Operations that add or remove signals, such as row creation,
 * deletion and moves, device, node and template changes and table import, change both lists
 * together and then re-sort or renumber them to keep that pairing. Before configuration output,
 * PreXBLActions keeps the enabled pairs, re-links their externalIDs after the Modbus list is
 * sorted, and builds the conversion and poll-record tables; PostXBLActions restores configID order
 * afterwards. The class also moves data between grid rows and objects, checks the project against
 * license limits, and builds and parses the text lines used to read and write live values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MetroFramework;
using System.IO;
using System.Globalization;
using System.Net;
using QuameTix.Properties;
using QuameTix.Docking;
using System.Drawing;
using QuameTix.TableExtension;

namespace QuameTix
{
    /// <summary>
    /// Project type whose internal side is KNX and whose external side is a Modbus master; protocol
    /// details are delegated to the two members below, while this class keeps them in step and
    /// connects them to the signals grid and the settings forms.
    /// </summary>
    internal class JalvirixProjectKNXMBM : JalvirixProject
    {
        /// <summary>
        /// KNX side of the project. Its _knxObjects list is parallel to mExternal._mbmObjects:
        /// index i in both lists is one signal, and CheckObjects, CloneDevice and the ask-value
        /// builders rely on an object's configID matching that index.
        /// </summary>
        private InternalKNX mInternal;
        /// <summary>
        /// Modbus master side. RTU devices live in _rtuDevices and are addressed with port 0; the
        /// devices of TCP node n live in _tcpNodes[n].containedDevices, and their objects use port
        /// n + 1.
        /// </summary>
        private ExternalMBM mExternal;

        /// <summary>
        /// Result codes of CheckLicense; CheckProject maps each one to a user message with the
        /// exceeded limit appended.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// Only read by UpdateProjectLicense, which applies license codes just while this is 0.
        /// </summary>
        private int licenseType; 

        private List<BACNetSrvObject> bacObjectsForRestore;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Fixed compatibility identifier; the setter discards any value, so the getter keeps
        /// returning IBOX_KNX_MBM.
        /// </summary>
        public override CompID CompatibilityID
        {
            get { return CompID.IBOX_KNX_MBM; }
            set { }
        }
        /// <summary>
        /// Raised by the private forwarding handlers when either protocol object asks for a grid
        /// refresh, a single-row update, a save flag or an auto-enumeration, so the grid subscribes
        /// only to this class.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler AutoEnumKNXColMainHandler;

        /// <summary>
        /// Creates both protocol objects and routes their events through this class's own events.
        /// The Modbus side is told that its internal peer is KNX, and two OEM codes are registered
        /// in the inherited list.
        /// </summary>
        public JalvirixProjectKNXMBM(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            mInternal = new InternalKNX();
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            bacObjectsForRestore = new List<BACNetSrvObject>();

            mExternal = new ExternalMBM(INTERNAL_PROTOCOLS.KNX);
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            oemCodes.Add(0);
            oemCodes.Add(2);
        }
        /// <summary>
        /// Passes the KNX group-address auto-enumeration request on unchanged, keeping sender and
        /// arguments.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender, e);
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
        /// XML save is delegated to each protocol object; the ref parameter is passed on by value,
        /// so the callee cannot replace the caller's node.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// Imports the KNX settings of an older INI-based project: the physical address from the
        /// EIB section is converted to its numeric form, three fixed key strings are set, and the
        /// objects are read from the signals file.
        /// </summary>
        public override void ParseInternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            mInternal.physicalAddress = JalvirixKNX.ConvertStringToPhysicalKNXAddress(iniFile.IniReadValue("EIB", "PhyAdd"));
            mInternal.key1 = "0001";
            mInternal.key2 = "0002";
            mInternal.key3 = "0003";
            mInternal.ParseKNXObjectsFromV4(signalsFile, externalName);
        }

        /// <summary>
        /// Imports the Modbus side of an older project. Only the names "Modbus" (RTU) and
        /// "Modbus_TCP" are handled; any other name leaves the project unchanged. Each case reads
        /// devices from the INI and objects from the signals file, then appends a comm-error
        /// KNX/Modbus pair for each device that does not yet have a fixed virtual object.
        /// </summary>
        public override void ParseExternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            switch (externalName)
            {
                case "Modbus":
                    //Check whether it's the protocol used
                    mExternal.media = (int)Media.RTU;
                    // ExtractV4Value pulls the value out of the raw INI text; the baud rate must
                    // then be numeric, or Convert.ToInt32 throws and the import stops.
                    mExternal.baudRate = Convert.ToInt32(JalvirixUtils.ExtractV4Value(true, iniFile.IniReadValue("Modbus", "Baudios")));
                    // MSB_LSB is read as an integer and negated: a stored 0 gives littleEndian =
                    // true, and any non-zero value gives false.
                    bool littleEndian = !Convert.ToBoolean(Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("Modbus", "MSB_LSB"))));
                    // Only the exact extracted text "0" turns this flag on; it is handed to the
                    // object parser together with the byte-order flag.
                    bool baseAddress0 = JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("Modbus", "AddModBus")) == "0";	// Conversion address 443024 -> address 443024-1 if base0
                    
                    //Read devices
                    int numDevices = Convert.ToInt32(iniFile.IniReadValue("Modbus", "Maquinas"));
                    // Port 0 matches the RTU convention used by ModifyDevice and DeleteDevice,
                    // which send nodeIndex 0 to _rtuDevices.
                    int port = 0; //RTU only has 1 port

                    // Devices are numbered M1..Mn in the INI keys but get the 0-based index i
                    // here, so the key "M3-Nom" names device index 2.
                    for (int i = 0; i < numDevices; i++)
                    {
                        MBMDevice dev = new MBMDevice();
                        dev.nodeIndex = port;
                        dev.slaveIndex = i;
                        dev.index = i;                        
                        // A device counts as enabled when its -Activada value contains a "1"
                        // anywhere in the text.
                        dev.enabled = iniFile.IniReadValue("Modbus", String.Concat("M", (i + 1).ToString(), "-Activada")).Contains("1");
                        // The slaveIndex set just above is replaced by the -Num value; non-numeric
                        // text makes Convert.ToInt32 throw and stops the import.
                        dev.slaveIndex = Convert.ToInt32(iniFile.IniReadValue("Modbus", String.Concat("M", (i + 1).ToString(), "-Num")));
                        dev.name = iniFile.IniReadValue("Modbus", String.Concat("M", (i + 1).ToString(), "-Nom"));
                        dev.manufacturer = "";
                        // Empty names get a generated one; for example, the third device, index 2,
                        // becomes "Device 2".
                        if(dev.name == "")
                        {
                            dev.name = "Device " + i.ToString();
                        }                        
                        mExternal._rtuDevices.Add(dev);
                    }
                    // Objects are parsed only after the device list is complete, and the
                    // comm-error check that follows sees both the devices and the parsed objects.
                    mExternal.ParseMBM_RTUObjectsFromEIBV4(signalsFile, littleEndian, baseAddress0);

                    //Get missing devices and create associated objects
                    foreach(MBMDevice dev in mExternal._rtuDevices)
                    {
                        // A device counts as covered when any object on port 0 with its device
                        // index is both fixed and virtual; only uncovered devices get the pair
                        // below.
                        if(mExternal._mbmObjects.Where(x => x.deviceIndex == dev.index && x.port == port && x.isFixed && x.isVirtual).ToList().Count == 0)
                        {
                            int devIdx = dev.index;
                            int devPort = port;
                            // The new pair takes the current list counts as configID and
                            // externalID, so it lands at the end of both lists and keeps index
                            // equal to configID.
                            mInternal.CreateKNXObject(mInternal._knxObjects.Count,          //configID
                                                      mInternal._knxObjects.Count,          //externalID
                                                      "1.005: alarm",                       //dpt
                                                      "Comm Error Device " + devIdx.ToString(), //description
                                                      false, true, false, false,              //U, T, Ri, W
                                                      true, false,                          //R, enabled
                                                      3, 0,                                 //priority, updateGA
                                                      null,                                 //sending address
                                                      "",
                                                      true, true, false, "", -1, false);    //isFixed, isVirtual, hasOptionParam, optParamString, optParamInt, hasExtAddresses
                            // objectsCount is maintained by hand next to the list; each Create
                            // call in this class is followed by an increment on the same side.
                            mInternal.objectsCount++;

                            // Modbus half of the comm-error pair: same port and device, register
                            // address -1, and the codes 255 and 99 in the function, format and
                            // byte-order fields. CheckObjects skips its flag check for read or
                            // write functions of 255.
                            mExternal.CreateMBMObject(mExternal._mbmObjects.Count,
                                                      mExternal._mbmObjects.Count,
                                                      devPort,    //Port
                                                      devIdx,   //Device number
                                                      255,        //Read function
                                                      255,      //Write function
                                                      -1,      //Data Length
                                                      99,         //Format
                                                      255,     //Byte Order
                                                      -1,        //Bit
                                                      0,        //#Bits
                                                      -1,       //Address
                                                      true, true);
                            mExternal.objectsCount++;
                        }
                    }
                    break;
                // TCP import: each node carries its own device list, and objects of node i use
                // port i + 1, leaving port 0 to the RTU devices.
                case "Modbus_TCP":
                    //Check whether it's the protocol used
                    mExternal.media = (int)Media.TCP;
                    int numNodes = Convert.ToInt32(iniFile.IniReadValue("Modbus_TCP", "Maquinas"));
                    // Same MSB_LSB negation as in the RTU case: a stored 0 yields true.
                    bool leastSignificantByteFirst = !Convert.ToBoolean(Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("Modbus_TCP", "MSB_LSB"))));
                    bool baseAddress0TCP = JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("Modbus_TCP", "AddModBus")) == "0";	// Conversion address 443024 -> address 443024-1 if base0
                    
                    //Parse MBMNodes
                    for (int i = 0; i < numNodes; i++)
                    {
                        TCPNode node = new TCPNode();
                        node.index = i;
                        // Port and IP address are read per node; IPAddress.Parse throws a
                        // FormatException on text that is not an address, which stops the import.
                        node.port = Convert.ToInt32(iniFile.IniReadValue("Modbus_TCP", String.Concat("M", (i + 1).ToString(), "-Port")));
                        node.IPAddress = IPAddress.Parse(iniFile.IniReadValue("Modbus_TCP", String.Concat("M", (i + 1).ToString(), "-IP")));
                        bool isEnabled = iniFile.IniReadValue("Modbus_TCP", String.Concat("M", (i + 1).ToString(), "-Activada")).Contains("1");
                        // The node's devices come from the signals file rather than the INI, with
                        // the node's -Activada flag passed along.
                        node.containedDevices = mExternal.GetMBMDevicesInNodeV4(signalsFile, node.index, isEnabled);

                        node.description = iniFile.IniReadValue("Modbus_TCP", String.Concat("M", (i + 1).ToString(), "-Nom"));
                        if (node.description == "")
                        {
                            node.description = "Node " + i.ToString();
                        }
                        mExternal._tcpNodes.Add(node);
                    }
                    // Error signals stored in the file are created first; because they are fixed
                    // virtual objects, the loop below finds them and does not add a second
                    // comm-error pair for those devices.
                    ParseModbusTCPErrorSignalsV4(signalsFile);                    
                    foreach (TCPNode node in mExternal._tcpNodes)
                    {
                        foreach (MBMDevice dev in node.containedDevices)
                        {
                            // The port is node.index + 1, matching the ports given to this node's
                            // objects elsewhere; for example, devices of the node at index 0 are
                            // looked up on port 1.
                            if (mExternal._mbmObjects.Where(x => x.deviceIndex == dev.index && x.port == node.index +1 && x.isFixed && x.isVirtual).ToList().Count == 0)
                            {
                                
                                int devIdx = dev.index;
                                int devPort = node.index + 1;
                                mInternal.CreateKNXObject(mInternal._knxObjects.Count,          //configID
                                                      mInternal._knxObjects.Count,          //externalID
                                                      "1.005: alarm",                       //dpt
                                                      "Comm Error Device " + devIdx.ToString(), //description
                                                      false, true, false, false,              //U, T, Ri, W
                                                      true, false,                          //R, enabled
                                                      3, 0,                                 //priority, updateGA
                                                      null,                                 //sending address
                                                      "",
                                                      true, true, false, "", -1, false);    //isFixed, isVirtual, hasOptionParam, optParamString, optParamInt, hasExtAddresses
                                mInternal.objectsCount++;

                                mExternal.CreateMBMObject(mExternal._mbmObjects.Count,
                                                          mExternal._mbmObjects.Count,
                                                          devPort,    //Port
                                                          devIdx,   //Device number
                                                          255,        //Read function
                                                          255,      //Write function
                                                          -1,      //Data Length
                                                          99,         //Format
                                                          255,     //Byte Order
                                                          -1,        //Bit
                                                          0,        //#Bits
                                                          -1,       //Address
                                                          true, true);
                                mExternal.objectsCount++;
                            }
                        }
                    }


                    // KNX objects are read before the Modbus objects, both against the node list
                    // built above.
                    mInternal.ParseObjectsFromModbusTCPProject(signalsFile, mExternal._tcpNodes);
                    mExternal.ParseMBM_TCPObjectsFromEIBV4(signalsFile, leastSignificantByteFirst, baseAddress0TCP);
                    break;
            }
        }

        /// <summary>
        /// Reads the tab-separated signals file and creates fixed virtual KNX/Modbus pairs for the
        /// error signals of the TCP nodes. Parsing starts at the fifth line of the file, and only
        /// rows whose fourth field starts with "0" are considered. Rows that name a node beyond the
        /// node count create nothing. For a valid node, one pair is created per device in that
        /// node, each carrying the row's description, flags and group addresses.
        /// </summary>
        private void ParseModbusTCPErrorSignalsV4(string signalsFile)
        {
            var lines = File.ReadAllLines(signalsFile);
            // The third line of the file holds a "name=count" entry; the text after '=' must be
            // numeric or Convert.ToInt32 throws.
            int numberOfSignals = Convert.ToInt32(lines[2].Split('=')[1]);
            for (int i = 4; i < lines.Length; i++)
            {
                bool isErrorSignal = false;
                var split = lines[i].Split('\t');
                if (!split[3].StartsWith("0"))
                {
                    continue;
                }
                // Node numbers in the file are 1-based: node 1 refers to _tcpNodes[0], as the
                // indexing with nodeIdx - 1 below shows.
                int nodeIdx = Convert.ToInt32(split[1]);
                if (nodeIdx > mExternal._tcpNodes.Count)
                {
                    isErrorSignal = true;
                }
                string intDescription = split[7];
                // The register field is split at '-' and its first part is read as a number, so
                // "5-2" gives 5; that number is then cast to V4EISValue to look up a default DPT.
                int numReg = Convert.ToInt32(split[8].Split('-')[0]);
                string generalAddress = split[9];
                string updateGA = split[10];
                // Each flag comes from its own column and is true when that column contains the
                // marker text: R for polling, W for writing, T, U, and 1 for Ri.
                bool isPolling = split[11].Contains("R");
                bool isWriting = split[12].Contains("W");
                bool isAlarm = split[13].Contains("T");
                bool isUpdating = split[14].Contains("U");
                bool hasRi = split[15].Contains("1");
                DPT dpt = JalvirixKNX.GetDPTDefaultFromEIS((V4EISValue)numReg);
                if (!isErrorSignal)
                {
                    foreach (var dev in mExternal._tcpNodes[nodeIdx - 1].containedDevices)
                    {
                        mInternal.CreateKNXObject(mInternal._knxObjects.Count,          //configID
                                                  mInternal._knxObjects.Count,          //externalID
                                                  "1.001: switch",                      //dpt
                                                  intDescription,                       //description
                                                  isUpdating, isAlarm, false,              //U, T, Ri
                                                  isWriting, isPolling, hasRi,
                                                  3, 0,
                                                  generalAddress,                       //sending address
                                                  updateGA,
                                                  true, true, false, "", -1, false);    //isFixed, isVirtual, hasOptionParam, optParamString, optParamInt, hasExtAddresses
                        mInternal.objectsCount++;

                        // The Modbus half uses the file's node number directly as its port, which
                        // equals node.index + 1 for the node at position nodeIdx - 1.
                        mExternal.CreateMBMObject(mExternal._mbmObjects.Count,  //configID
                                                  mExternal._mbmObjects.Count,  //externalID
                                                  nodeIdx, //Port
                                                  dev.index,    //Device number
                                                  255,        //Read function
                                                  255,      //Write function
                                                  255,      //Data Length
                                                  99,         //Format
                                                  255,     //Byte Order
                                                  -1,        //Bit
                                                  0,        //#Bits
                                                  255,      //Address
                                                  true, true);
                        mExternal.objectsCount++;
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

        /// <summary>
        /// Prepares the enabled-object tables used for configuration output. Position i of the
        /// paired lists is kept when its KNX object is commEnabled and its Modbus device is
        /// enabled. Non-virtual pairs go to the two enabled lists; virtual ones go to the KNX list
        /// plus _enabledMBMErrorObjects. The Modbus list is then sorted, and each KNX object is
        /// re-linked to its Modbus partner's new position. Conversion tables and, when enabled,
        /// poll records are rebuilt last because they read the finished lists.
        /// </summary>
        public override void PreXBLActions()
        {
            // The enabled lists are replaced rather than cleared, so calling this method again
            // does not duplicate entries.
            mInternal._enabledKnxObjects = new List<KNXComObject>();
            mExternal._enabledMbmObjects = new List<MBMObject>();
            mExternal._enabledDevices = new List<MBMDevice>();
            mExternal._enabledTCPNodes = new List<TCPNode>();
            mExternal._enabledMBMErrorObjects = new List<MBMObject>();

            // Reset to -1; it is set again below only if an enabled error object with device index
            // -1 exists.
            mExternal.idxPollReadSignal = -1;

            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                // The single index i addresses both full lists at once, relying on their parallel
                // layout.
                if (mInternal._knxObjects[i].commEnabled && !mInternal._knxObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                {
                    var newKnxObj = mInternal._knxObjects[i];
                    // For now the KNX object's externalID is its own position in the enabled KNX
                    // list; the loop after SortMBMArray replaces it with the Modbus position.
                    newKnxObj.externalID = (short)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(newKnxObj);

                    var newMbmObj = mExternal._mbmObjects[i];
                    // The Modbus object points back to the KNX entry just added: Count - 1 is that
                    // entry's index in the enabled KNX list.
                    newMbmObj.externalID = (short)mInternal._enabledKnxObjects.Count - 1;
                    mExternal._enabledMbmObjects.Add(newMbmObj);
                }
                //enabled Modbus comm error
                else if(mInternal._knxObjects[i].commEnabled && mInternal._knxObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                {
                    var newKnxObj = mInternal._knxObjects[i];
                    // Virtual KNX objects get -1 here; only the read-signal object, with device
                    // -1, receives a real ID in the error loop below.
                    newKnxObj.externalID = -1;
                    mInternal._enabledKnxObjects.Add(newKnxObj);

                    var newMbmObj = mExternal._mbmObjects[i];
                    newMbmObj.externalID = (short)mInternal._enabledKnxObjects.Count - 1;
                    mExternal._enabledMBMErrorObjects.Add(newMbmObj);
                }
            }

            // CreateEnabledDevicesList fills _enabledDevices, which ConstructMBMExternalID
            // receives below; SortMBMArray reorders _enabledMbmObjects, which is why the KNX links
            // are fixed up afterwards.
            mExternal.CreateEnabledDevicesList();
            mExternal.SortMBMArray();

            //Set external id
            for (int i = 0; i < mExternal._enabledMbmObjects.Count; i++)
            {
                var extID = mExternal._enabledMbmObjects[i].externalID;
                // Entries holding -1 or 65535 have no KNX partner to update and are skipped.
                if(extID != -1 && extID != 65535)
                {
                    var newKnxObj = mInternal._enabledKnxObjects[extID];
                    newKnxObj.externalID = (short)i;
                    mInternal._enabledKnxObjects[extID] = newKnxObj;
                }
            }
            for (int i = 0; i < mExternal._enabledMBMErrorObjects.Count; i++)
            {
                // Only error objects without a device, such as the read-signal object added by
                // AddCurrentReadSignal, get an encoded ID, and their KNX index is stored in
                // idxPollReadSignal. If several exist, the last one processed sets it.
                if(mExternal._enabledMBMErrorObjects[i].deviceIndex == -1)
                {
                    var extID = mExternal._enabledMBMErrorObjects[i].externalID;
                    var newKnxObj = mInternal._enabledKnxObjects[extID];
                    newKnxObj.externalID = JalvirixModbus.ConstructMBMExternalID(mExternal._enabledMBMErrorObjects[i], -1,  mExternal._enabledDevices);
                    mInternal._enabledKnxObjects[extID] = newKnxObj;
                    mExternal.idxPollReadSignal = extID;
                }
            }

            // Runs after the link fix-up; it walks the enabled lists and uses each Modbus object's
            // externalID as its KNX index.
            CreateConversionsTable();

            //Poll Records
            mExternal._enabledPollRecords = new List<PollRecord>();
            if (mExternal.enabledPollRecords)
            {
                mExternal._enabledPollRecords = mExternal.GenerateAllPollRecords(mExternal.pollRecordMaxReg, mExternal.pollRecordMissReg);
            }
        }

        /// <summary>
        /// Creates two conversion tables, with IDs in the order of appearance (i.e. for filterID 1 the index is 0, 
        /// for operationID 1 the indexof the operation is 0)
        /// </summary>
        private void CreateConversionsTable()
        {
            // Both tables start empty on every call, so conversion IDs depend only on the current
            // enabled objects and the order in which they are met.
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                // 255 marks an object without conversion; otherwise the ID returned by
                // CreateConversionList for the shared activeConversions list is stored, narrowed
                // to short.
                int resultID = 255;
                if (mInternal._enabledKnxObjects[i].filterIDs.Count > 0 || mInternal._enabledKnxObjects[i].operationIDs.Count > 0)
                {
                    resultID = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].filterIDs, mInternal._enabledKnxObjects[i].operationIDs,
                        mFilters, mOperations, activeConversions);
                }
                var obj = mInternal._enabledKnxObjects[i];
                obj.conversionID = (short)resultID;
                mInternal._enabledKnxObjects[i] = obj;
            }

            //Conversions in Modbus objects
            for (int i = 0; i < mExternal._enabledMbmObjects.Count; i++)
            {
                int resultID = 255;
                // An enabled Modbus object's externalID is still the index of its KNX partner in
                // the enabled KNX list, as set in PreXBLActions.
                int internalIdx = mExternal._enabledMbmObjects[i].externalID;
                // A Modbus object also gets a conversion entry when its KNX partner has filters,
                // even if it has none of its own; the list is still built from the Modbus object's
                // own filter and operation IDs.
                if (mExternal._enabledMbmObjects[i].filterIDs.Count > 0 || mExternal._enabledMbmObjects[i].operationIDs.Count > 0 ||
                    mInternal._enabledKnxObjects[internalIdx].filterIDs.Count > 0)
                {
                    resultID = JalvirixConversion.CreateConversionList(mExternal._enabledMbmObjects[i].filterIDs, mExternal._enabledMbmObjects[i].operationIDs,
                        mFilters, mOperations, activeConversions);
                }
                var obj = mExternal._enabledMbmObjects[i];
                obj.conversionID = (short)resultID;
                mExternal._enabledMbmObjects[i] = obj;
            }

        }

        /// <summary>
        /// Re-sorts the KNX list by configID after output, restoring the order in which index
        /// equals configID.
        /// </summary>
        public override void PostXBLActions()
        {
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => (x.configID)).ToList();
        }

        /// <summary>
        /// Maps a numeric license code to the object, group-address and association limits of both
        /// sides, only while licenseType is 0. Each known code sets N objects, N group addresses
        /// and 2N associations; for example, "60" gives 1500, 1500 and 3000. Any other number sets
        /// every limit to -1, which CheckLicense treats as no limit. Non-numeric text makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int selectedType = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                switch (selectedType)
                {
                    case 10:
                        mInternal.maxObjects = 250;
                        mInternal.maxGAddress = 250;
                        mInternal.maxAssociations = 500;

                        mExternal.maxObjects = 250;
                        break;
                    case 20:
                        mInternal.maxObjects = 500;
                        mInternal.maxGAddress = 500;
                        mInternal.maxAssociations = 1000;

                        mExternal.maxObjects = 500;
                        break;
                    case 60:
                        mInternal.maxObjects = 1500;
                        mInternal.maxGAddress = 1500;
                        mInternal.maxAssociations = 3000;

                        mExternal.maxObjects = 1500;
                        break;
                    case 120:
                        mInternal.maxObjects = 3000;
                        mInternal.maxGAddress = 3000;
                        mInternal.maxAssociations = 6000;

                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        mInternal.maxObjects = -1;
                        mInternal.maxGAddress = -1;
                        mInternal.maxAssociations = -1;

                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a manually chosen license level. Indexes 1 to 3 set only the object limits on
        /// both sides and leave the group-address and association limits as they were. Any other
        /// index resets the object limits to -1 and, when a device license string is supplied,
        /// falls back to UpdateProjectLicense to set all limits from it.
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
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
            return;
        }

        /// <summary>
        /// Counts every commEnabled KNX object, including virtual comm-error objects, whether or
        /// not its Modbus device is enabled.
        /// </summary>
        public override int GetActiveSignals()
        {
            int numActive = 0;
            foreach (KNXComObject obj in mInternal._knxObjects)
            {
                if (obj.commEnabled)
                {
                    numActive++;
                }
            }
            return numActive;
        }

        /// <summary>
        /// Returns the KNX object limit; -1 means no limit was set.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Describes the limits for a license value; values other than the five listed give "-",
        /// and non-numeric text throws as Convert.ToInt32 does.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (Convert.ToInt32(license))
            {
                case 100:
                    return "Max GA=100 / Max Associations=200";
                case 250:
                    return "Max GA=250 / Max Associations=500";
                case 600:
                    return "Max GA=600 / Max Associations=1200";
                case 1200:
                    return "Max GA=1200 / Max Associations=2400";
                case 3000:
                    return "Max GA=3000 / Max Associations=6000";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Forwards the refresh request with an empty string as sender, dropping the original
        /// sender.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The sender of a single-row update must be a CellModification; any other type throws
        /// InvalidCastException here.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModification modif = (CellModification)sender;
            UpdateThisSignalGridView(modif, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        /// <summary>
        /// Builds one grid row per object: KNX cells first, then Modbus cells, then the conversion
        /// cell, with colours set by device and virtual state and cells locked by
        /// CheckThisRowSpecific. The loop runs to mInternal.objectsCount and indexes both lists
        /// with i. Any exception shows a message and returns an empty list instead of a partial set
        /// of rows.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<string[]> signalsInfo = new List<string[]>();
            List<DataGridViewRow> list_rows = new List<DataGridViewRow>();

            try
            {
                //Signals Info (for export)
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    string[] sigInfo1 = new string[mInternal.columnsCount];
                    string[] sigInfo2 = new string[mExternal.columnsCount];
                    DataGridViewRow dataRow = new DataGridViewRow();

                    // Order matters: KNX cells come first, so Modbus column k sits at
                    // mInternal.columnsCount + k, and the conversion cell ends up at
                    // mInternal.columnsCount + mExternal.columnsCount, the offsets
                    // CheckThisRowSpecific uses.
                    mInternal.PopulateRow(ref dataRow, i);
                    mExternal.PopulateRow(ref dataRow, i);                            
                    PopulateExtraParameters(ref dataRow, i);

                    Color foreColor;
                    // Objects on a disabled device keep their values but are drawn in the disabled
                    // foreground colour.
                    if (!mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                    {
                        foreColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        foreColor = JalvirixColors.FORE_CELL_ENABLED;
                    }

                    //Change colors of fixed objects (white)
                    foreach (DataGridViewCell cell in dataRow.Cells)
                    {
                        // The virtual check takes priority over the cell 1 flag; Convert.ToBoolean
                        // throws on text that is not a boolean form, which ends in the catch
                        // below.
                        if (mInternal._knxObjects[i].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else
                        {
                            if (Convert.ToBoolean(dataRow.Cells[1].Value))
                            {
                                cell.Style.BackColor = Color.White;
                            }
                        }
                        cell.Style.ForeColor = foreColor;
                    }
                    list_rows.Add(dataRow);

                    // The row is already in list_rows; DataGridViewRow is a reference type, so
                    // CheckThisRowSpecific's changes apply to the listed row. The -1 means that no
                    // particular column changed.
                    dataRow = CheckThisRowSpecific(dataRow, -1, list_rows.Count - 1);
                }
            }
            catch (Exception e)
            {
                // The first open form is used as the message box owner, so at least one form must
                // be open.
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + e.Message, "",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                list_rows.Clear();
            }

            return list_rows;
        }

        /// <summary>
        /// Checks the habilitation of different columns, calling the corresponding check function
        /// </summary>
        /// <param name="dataGridViewRow">Row to be checked</param>
        /// <param name="indexChanged">Column that changed, if applicable.</param>
        /// <param name="rowIndex">Row index</param>
        /// <returns></returns>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex=-1)
        {
            // Cell 0 holds the 1-based object number, so a row showing "5" maps to list index 4,
            // whatever the row's position in the grid.
            int idx = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            string readingFunc = dataGridViewRow.Cells[(mInternal.columnsCount + mExternal.COL_READ)].Value.ToString();
            string writingFunc = dataGridViewRow.Cells[(mInternal.columnsCount + mExternal.COL_WRITE)].Value.ToString();
            
            // The function names in the Modbus read and write cells are turned back into
            // ModbusFunction values to decide which KNX flag cells apply.
            ModbusFunction rf = (ModbusFunction)JalvirixModbus.GetIndexFromString(readingFunc);
            ModbusFunction wf = (ModbusFunction)JalvirixModbus.GetIndexFromString(writingFunc);
            //Disable editable columns for fixed signals
            if (mInternal._knxObjects[idx].isVirtual)
            {
                dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_RI].Value = " ";
                dataGridViewRow.Cells[mInternal.COL_W].Value = " ";
                dataGridViewRow.Cells[mInternal.COL_U].Value = " ";
                dataGridViewRow.Cells[mInternal.COL_U].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_T].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_RI].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_W].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_R].ReadOnly = true;

                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_READ].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_WRITE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_BYTEORDER].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_ADDRESS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }
            else if (rf == ModbusFunction.NO_FUNCTION)
            {
                dataGridViewRow.Cells[mInternal.COL_R].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "  ";
            }
            else if (wf == ModbusFunction.NO_FUNCTION)
            {
                dataGridViewRow.Cells[mInternal.COL_W].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_U].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_RI].Value = "  ";
            }

            // The listening and sending address cells are made editable on every call, virtual
            // rows included.
            dataGridViewRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
            dataGridViewRow.Cells[mInternal.COL_SENDING].ReadOnly = false;

            return dataGridViewRow;
        }

        /// <summary>
        /// Appends the conversion cell for object i. The cell shows "Enabled" when either side has
        /// any filter or operation, and "-" otherwise. A click handler opens a dialog that edits
        /// the conversions of both objects of the pair.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i )
        {
            //Datepoint type in KNX readings
            DataGridViewTextButtonCell cellConversion = new DataGridViewTextButtonCell();
                   
            cellConversion = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
                {
                    // The handler finds the grid as the button's grandparent and reads the object
                    // number from the selected row's cell 0, so it edits the row that is selected
                    // now rather than the index captured when the cell was built.
                    var selectedCell = ((DataGridView)((TextButton)o).Parent.Parent).SelectedCells[0];
                    i = Convert.ToInt32(selectedCell.OwningRow.Cells[0].Value) - 1;
                    var FilterDescriptor1 = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
                    var FilterDescriptor4 = JalvirixConversion.GetConversionObject(mExternal._mbmObjects[i]);
                    using (var form = new frmSelectConversion(mFilters, mOperations, FilterDescriptor1, FilterDescriptor4, INTERNAL_PROTOCOLS.KNX, EXTERNAL_PROTOCOLS.MBM))
                    {
                        form.ShowDialog();
                        if (form.saveResults)
                        {
                            // The objects returned by ReplaceConversions are written back into
                            // both lists at index i.
                            mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], form.InternalObject);
                            mExternal._mbmObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._mbmObjects[i], form.ExternalObject);
                            // The cell text follows the same rule as the initial value: any filter
                            // or operation on either side shows "Enabled".
                            if (form.InternalObject.filterIDs.Count > 0 || form.InternalObject.operationIDs.Count > 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if(form.ExternalObject.filterIDs.Count > 0 || form.ExternalObject.operationIDs.Count > 0)
                            {
                                e.Text = "Enabled";
                            }
                            else
                            {
                                e.Text = "-";
                            }
                            UpdateNeedSave("", e);
                        }
                    }
                    // Marked as handled whether or not the dialog results were saved.
                    e.Handled = true;
                }
            };

            if (mInternal._knxObjects[i].filterIDs.Count > 0 || mInternal._knxObjects[i].operationIDs.Count > 0)
            {
                cellConversion.Value = "Enabled";
            }
            else if (mExternal._mbmObjects[i].filterIDs.Count > 0 || mExternal._mbmObjects[i].operationIDs.Count > 0)
            {
                cellConversion.Value = "Enabled";
            }
            else
            {
                cellConversion.Value = "-";
            }
            row.Cells.Add(cellConversion);
            // Virtual rows get the conversion cell too, but cannot edit it.
            if (mInternal._knxObjects[i].isVirtual)
            {
                cellConversion.ReadOnly = true;
            }
        }

        /// <summary>
        /// Writes an edited combined row back to the objects. The first columnsInternal cells go to
        /// the KNX side and the next columnsExternal cells to the Modbus side, each as a new row of
        /// cloned cells, because a cell already owned by the grid row cannot be added to another
        /// row. Clone does not carry the cell value, so the value is copied explicitly. The target
        /// index is cell 0's number minus one.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow newDataRow = new DataGridViewRow();
            int i = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int j = 0; j < columnsInternal; j++)
            {
                DataGridViewCell dgvc = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                dgvc.Value = oldDataRow.Cells[j].Value;
                newDataRow.Cells.Add(dgvc);
            }
            mInternal.SaveThisRow(newDataRow, i);

            newDataRow = new DataGridViewRow();
            for (int j = columnsInternal; j < columnsInternal + columnsExternal; j++)
            {
                DataGridViewCell dgvc = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                dgvc.Value = oldDataRow.Cells[j].Value;
                newDataRow.Cells.Add(dgvc);
            }
            mExternal.SaveThisRow(newDataRow, i);
        }

        /// <summary>
        /// Adds one default object pair. With indexRow -1, or an empty project, the pair is
        /// appended with configID equal to the current count, and a fully populated row is
        /// returned. Otherwise both sides' configIDs are shifted with IncrementIdxConfig, the pair
        /// gets the configID after the row at indexRow, both lists are re-sorted by configID, and
        /// an empty row is returned.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow extraRow = new DataGridViewRow();

            if (indexRow == -1 || mInternal._knxObjects.Count == 0)
            {
                mInternal.CreateKNXObject(mInternal._knxObjects.Count, //configID
                                            mInternal._knxObjects.Count, //externalID
                                            "1.001: switch",         //dpt
                                            "", //description
                                            true, false, false,     //U, T, Ri
                                            true, false, true, //W, R, enabled
                                            3, 0,                   //priority, updateGA
                                            null,                   //sending address
                                            "",
                                            false, false, false, "", -1, false);    //isFixed, isVirtual
                mInternal.objectsCount++;

                // Default Modbus half: port 0 and device 0, the first RTU device, with read
                // function 3, write function 6 and data length 16.
                mExternal.CreateMBMObject(mExternal._mbmObjects.Count, //configID
                                          mExternal._mbmObjects.Count, //externalID
                                          0, 0,  //port and device
                                          3, //readFunc
                                          6, //Writefunc
                                          16,  //dataLength
                                          0,
                                          0,  //ByteOrder
                                          0, 1, //bit and numBits
                                          0, //Address
                                          false, false);
                mExternal.objectsCount++;

                extraRow = new DataGridViewRow();
                mInternal.PopulateRow(ref extraRow, mExternal.objectsCount - 1);
                mExternal.PopulateRow(ref extraRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref extraRow, mInternal.objectsCount - 1);
            }
            else
            {
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                // Read after IncrementIdxConfig, so it reflects the row's configID after any
                // shift; the new pair uses the next number.
                int idx = mInternal._knxObjects[indexRow].configID + 1;
                mInternal.CreateKNXObject(idx, //configID
                                            idx, //externalID
                                              "1.001: switch",         //dpt
                                              "", //description
                                              true, false, false,     //U, T, Ri
                                              true, false, true, //W, R, enabled
                                              3, 0,                   //priority, updateGA
                                              null,                   //sending address
                                              "",
                                              false, false, false, "", -1, false);    //isFixed, isVirtual
                mInternal.objectsCount++;

                mExternal.CreateMBMObject(idx, //configID
                                          idx, //externalID
                                          0, 0,  //port and device
                                          3, //readFunc
                                          6, //Writefunc
                                          16,  //dataLength
                                          0,
                                          0,  //ByteOrder
                                          0, 1, //bit and numBits
                                          0, //Address
                                          false, false);
                mExternal.objectsCount++;

                // Sorting both lists by configID puts the new pair right after indexRow and
                // restores the layout in which index equals configID.
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => (x.configID)).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy(o => o.configID).ToList();

                extraRow = new DataGridViewRow();
            }
            return extraRow;
        }

        /// <summary>
        /// Inserts count default pairs after indexRow, numbered consecutively from the configID
        /// that follows that row, then re-sorts both lists. Unlike CreateNewRow, nothing happens
        /// when indexRow is -1, and the new Modbus objects have device -1 rather than 0.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int idx = mInternal._knxObjects[indexRow].configID + 1;

                for (int i = idx; i < idx+count; i++)
                {
                    mInternal.CreateKNXObject(i, //configID
                                              i, //externalID
                                              "1.001: switch",         //dpt
                                              "New Object", //description
                                              true, false, false,     //U, T, Ri
                                              true, false, true, //W, R, enabled
                                              3, 0,                   //priority, updateGA
                                              null,                   //sending address
                                              "",
                                              false, false, false, "", -1, false);    //isFixed, isVirtual
                    mInternal.objectsCount++;

                    mExternal.CreateMBMObject(i, //configID
                                              i, //externalID
                                              0, -1,  //port and device
                                              3, //readFunc
                                              6, //Writefunc
                                              16,  //dataLength
                                              0,
                                              0,  //ByteOrder
                                              0, 1, //bit and numBits
                                              0, //Address
                                              false, false);
                    mExternal.objectsCount++;
                }

                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => (x.configID)).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy(o => o.configID).ToList();
            }
        }

        /// <summary>
        /// Removes the pair at index from both lists and renumbers every remaining object so that
        /// its configID and externalID equal its new position. For example, deleting index 1 from
        /// objects 0, 1 and 2 leaves two objects numbered 0 and 1. Because of this renumbering,
        /// callers that delete several objects go in descending configID order.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._knxObjects.RemoveAt(index);
            mExternal._mbmObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._mbmObjects.Count;

            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                var newObj = mInternal._knxObjects[i];
                newObj.configID = (short)i;
                newObj.externalID = (short)i;
                mInternal._knxObjects[i] = newObj;
            }
            for (int i = 0; i < mExternal._mbmObjects.Count; i++)
            {
                var newObj = mExternal._mbmObjects[i];
                newObj.configID = (short)i;
                newObj.externalID = (short)i;
                mExternal._mbmObjects[i] = newObj;
            }
        }

        /// <summary>
        /// Objects created as fixed, such as the comm-error pairs, cannot be deleted; the flag is
        /// read from the KNX side only.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._knxObjects[index].isFixed)
            {
                return false;
            }
            return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].isVirtual)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the device state decides the colour here; virtual status does not change it.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._mbmObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }

        /// <summary>
        /// Swaps the pair at index with its neighbour below (moveDown) or above, in both lists,
        /// adjusting configID and externalID by one so that each object's IDs still equal its new
        /// position. For example, moving index 2 down swaps it with index 3: the moved object
        /// becomes 3 and its neighbour becomes 2. The caller must make sure the neighbour exists;
        /// otherwise the list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            KNXComObject temp = mInternal._knxObjects[index];
            MBMObject tempMBM = mExternal._mbmObjects[index];
            if (moveDown)
            {
                KNXComObject temp2 = mInternal._knxObjects[index + 1];
                temp.configID += 1;
                temp.externalID = temp.configID;
                temp2.configID -= 1;
                temp2.externalID = temp2.configID;

                MBMObject tempMBM2 = mExternal._mbmObjects[index + 1];
                tempMBM.configID += 1;
                tempMBM.externalID = (short)tempMBM.configID;
                tempMBM2.configID -= 1;
                tempMBM2.externalID = (short)tempMBM2.configID;

                mInternal._knxObjects[index] = temp2;
                mInternal._knxObjects[index + 1] = temp;

                mExternal._mbmObjects[index] = tempMBM2;
                mExternal._mbmObjects[index + 1] = tempMBM;
            }
            else
            {
                KNXComObject temp2 = mInternal._knxObjects[index - 1];
                temp.configID -= 1;
                temp.externalID = temp.configID;
                temp2.configID += 1;
                temp2.externalID = temp2.configID;

                MBMObject tempMBM2 = mExternal._mbmObjects[index - 1];
                tempMBM.configID -= 1;
                tempMBM.externalID = (short)tempMBM.configID;
                tempMBM2.configID += 1;
                tempMBM2.externalID = (short)tempMBM2.configID;

                mInternal._knxObjects[index] = temp2;
                mInternal._knxObjects[index - 1] = temp;

                mExternal._mbmObjects[index] = tempMBM2;
                mExternal._mbmObjects[index - 1] = tempMBM;
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns the first failure text, or "0" when
        /// everything passes: KNX parameters, Modbus parameters (where "0" means OK), license
        /// limits, then per-object checks. firstError must be -1 on entry, because success is
        /// judged by its still being -1 after CheckObjects.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            if (!CheckKNXParams())
            {
                return "Error checking BacNet parameters";
            }
            string mbmCheckErr;
            if ((mbmCheckErr = mExternal.CheckMBMParams(ref firstError)) != "0")
            {
                return "Error checking Modbus Master parameters." + mbmCheckErr;
            }
            // CheckLicense returns "OK" within limits, which matches none of the three codes and
            // lets the object check run.
            string errLic = CheckLicense();
            if (errLic == ERROR_MAXOBJECTS)
            {
                return Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }
            else if (errLic == ERROR_MAXGA)
            {
                return Resources.error_maxGA + mInternal.maxGAddress.ToString();
            }
            else if (errLic == ERROR_MAXASSOCIATIONS)
            {
                return Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
            }
            string err = CheckObjects(ref firstError);
            if (firstError == -1)
            {
                return "0";
            }

            return err;
        }

        private bool CheckKNXParams()
        {
            return true;
        }

        /// <summary>
        /// Drops filter and operation references whose id lies past the end of mFilters or
        /// mOperations; for example, with three filters an id of 4 is removed. The inner loops
        /// count down so RemoveAt does not shift entries not yet checked. Each object is written
        /// back to its list after editing, on both sides.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                var signal = mInternal._knxObjects[i];
                
                for (int j = signal.filterIDs.Count; j > 0; j--)
                {
                    if (signal.filterIDs[j-1].id > mFilters.Count-1)
                    {
                        signal.filterIDs.RemoveAt(j-1);
                    }
                }
                for (int j = signal.operationIDs.Count; j > 0; j--)
                {
                    if (signal.operationIDs[j-1].id > mOperations.Count-1)
                    {
                        signal.operationIDs.RemoveAt(j-1);
                    }
                }
                mInternal._knxObjects[i] = signal;
            }
            for (int i = 0; i < mExternal._mbmObjects.Count; i++)
            {
                var signal = mExternal._mbmObjects[i];
                for (int j = signal.filterIDs.Count; j > 0; j--)
                {
                    if (signal.filterIDs[j-1].id > mFilters.Count-1)
                    {
                        signal.filterIDs.RemoveAt(j-1);
                    }
                }
                for (int j = signal.operationIDs.Count; j > 0; j--)
                {
                    if (signal.operationIDs[j-1].id > mOperations.Count-1)
                    {
                        signal.operationIDs.RemoveAt(j-1);
                    }
                }
                mExternal._mbmObjects[i] = signal;
            }
        }

        /// <summary>
        /// Embeds the KNX settings form as a child control: TopLevel false lets it sit inside
        /// another control, and its UpdateInfo changes come back through UpdateInfoInternal.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalKNX fInternalGateway = (frmInternalKNX)GetInternalForm();

            fInternalGateway.UpdateInfo += UpdateInfoInternal;
            fInternalGateway.TopLevel = false;
            fInternalGateway.AutoScroll = true;
            fInternalGateway.Dock = DockStyle.Fill;

            return fInternalGateway;
        }

        /// <summary>
        /// Embeds the Modbus settings form the same way, with its device, node, template,
        /// poll-record and media events wired to the handlers in this class.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalMBM fExternalGateway = (frmExternalMBM)GetExternalForm();

            fExternalGateway.UpdateInfo += UpdateInfoExternal;
            fExternalGateway.ModifyDevice += ModifyDevice;
            fExternalGateway.RemoveDevice += RemoveDevice;
            fExternalGateway.AddDevice += AddDevice;
            fExternalGateway.CloneDevice += CloneDevice;
            fExternalGateway.AddTemplate += AddTemplate;
            fExternalGateway.CreateTemplate += CreateTemplate;
            fExternalGateway.ModifyTCPNode += ModifyTCPNode;
            fExternalGateway.DeleteTCPNode += DeleteTCPNode;
            fExternalGateway.AddTCPNode += AddTCPNode;
            fExternalGateway.ManagePollRecords += ManagePollRecords;
            fExternalGateway.ModifyMedia += ModifyMedia;

            fExternalGateway.TopLevel = false;
            fExternalGateway.AutoScroll = true;
            fExternalGateway.Dock = DockStyle.Fill;

            return fExternalGateway;
        }

        /// <summary>
        /// Validates every enabled, non-virtual pair. Both filtered lists select by the KNX
        /// object's commEnabled flag and their own isVirtual flag, so they line up by position
        /// while index equals configID. For each pair, the protocol checks run first. Then a read
        /// function other than 255 or NO_FUNCTION requires flag R or T, and a write function
        /// requires W or U. The first failure sets firstError to the KNX configID and returns its
        /// message.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<KNXComObject> enabledKNXObjects = mInternal._knxObjects.Where(x => x.commEnabled && !x.isVirtual).ToList();
            List<MBMObject> enabledMBMObjects = mExternal._mbmObjects.Where(x => mInternal._knxObjects[x.configID].commEnabled && !x.isVirtual).ToList();

            for (int i = 0; i < enabledKNXObjects.Count; i++)
            {
                string errString = mInternal.CheckProjectObjects(enabledKNXObjects[i], ref firstError);
                if (errString != "0")
                {
                    return errString;
                }

                errString = mExternal.CheckProjectObjects(enabledMBMObjects[i], ref firstError);
                if (errString != "0")
                {
                    return errString;
                }

                //MBM
                if (enabledMBMObjects[i].readFunc != (ModbusFunction)255 && enabledMBMObjects[i].readFunc != ModbusFunction.NO_FUNCTION && (!enabledKNXObjects[i].R && !enabledKNXObjects[i].T))
                {
                    firstError = enabledKNXObjects[i].configID;
                    return "Set Flag R or T for read functions ";
                }

                if (enabledMBMObjects[i].writeFunc != (ModbusFunction)255 && enabledMBMObjects[i].writeFunc != ModbusFunction.NO_FUNCTION && (!enabledKNXObjects[i].W && !enabledKNXObjects[i].U))
                {
                    firstError = enabledKNXObjects[i].configID;
                    return "Set Flag W or U for write functions";
                }
            }
            return "0";
        }

        /// <summary>
        /// Counts what would be sent to the device against the license limits. The temporary
        /// enabled list takes every commEnabled object on an enabled device, virtual ones included;
        /// group addresses and associations mounted from it give the other two counts. A limit of
        /// -1 skips its check. The temporary lists are emptied only on success; PreXBLActions
        /// replaces them before output in any case.
        /// </summary>
        private string CheckLicense()
        {
            mInternal._enabledKnxObjects = new List<KNXComObject>();
            mExternal._enabledMbmObjects = new List<MBMObject>();

            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].commEnabled && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                {
                    var newKnxObj = mInternal._knxObjects[i];
                    newKnxObj.externalID = (short)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(newKnxObj);

                    mExternal._enabledMbmObjects.Add(mExternal._mbmObjects[i]);
                }
            }

            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledKnxObjects.Count > mInternal.maxObjects || mExternal._enabledMbmObjects.Count > mExternal.maxObjects)
                {
                    return ERROR_MAXOBJECTS;
                }
            }

            // The group-address count is taken from _groupAddresses right after
            // MountGroupAddressesObject runs on the enabled list above.
            mInternal.MountGroupAddressesObject();
            if (mInternal.maxGAddress != -1)
            {
                if (mInternal._groupAddresses.Count > mInternal.maxGAddress)
                {
                    return ERROR_MAXGA;
                }
            }

            mInternal.MountAssociationsObject();
            if (mInternal.maxAssociations != -1)
            {
                if (mInternal._associations.Count > mInternal.maxAssociations)
                {
                    return ERROR_MAXASSOCIATIONS;
                }
            }

            mInternal._enabledKnxObjects.Clear();
            mInternal._groupAddresses.Clear();
            mInternal._associations.Clear();

            mExternal._enabledMbmObjects.Clear();
            return "OK";
        }

        private bool CheckMBMParams()
        {
            return true;
        }

        /// <summary>
        /// Parses one live-value line into a configID and a value. Lines starting with "0" are KNX:
        /// the eight hex digits after ':' hold a 1-based enabled-KNX index and a second ID, so
        /// "0KX:00030A01=21.5;C" gives entry 2 of _enabledKnxObjects, its configID as id, and value
        /// 21.5. Other lines are Modbus, where GetConfigIndexFromDiagnostic maps the hex ID. "f" or
        /// an empty value gives 255; "inf" returns with id set and value untouched; any exception
        /// sets both to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                // Two passes strip a trailing "\r\n" one character at a time; a single pass would
                // leave the '\r'.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }

                if (line.StartsWith("0"))
                {
                    string[] str = line.Split('=');

                    string strID = str[0].Split(':')[1];
                    int idKNXInternal = int.Parse(strID.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
                    int idKNXExternal = int.Parse(strID.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);

                    idKNXInternal--;   //as base starts in 1, at project it is 0

                    // The number indexes the enabled list, not the full list, so the position is
                    // translated back to the object's configID; if the enabled list is not built,
                    // the lookup throws and the catch returns -1.
                    id = mInternal._enabledKnxObjects[idKNXInternal].configID;
                    if (str[1] == "f" || str[1] == "")
                    {
                        value = 255;
                    }
                    else
                    {
                        string valueString = str[1].Split(';')[0];     //Skip the unit type coming (when used)
                        if (valueString == "inf")
                        {
                            return;
                        }
                        // InvariantCulture makes '.' the decimal separator whatever the regional
                        // settings, so "21.5" parses the same way everywhere.
                        value = float.Parse(valueString, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                else
                {
                    string[] str = line.Split('=');

                    string strID = str[0].Split(':')[1];
                    // The Modbus ID is read as a single hex number of any length and turned into a
                    // configID by GetConfigIndexFromDiagnostic.
                    int idModbus = int.Parse(strID, System.Globalization.NumberStyles.HexNumber);
                    id = mExternal.GetConfigIndexFromDiagnostic(idModbus);                    

                    if (str[1] == "f" || str[1] == "")
                    {
                        value = 255;
                    }
                    else
                    {                        
                        if (str[1].Split(';')[0] == "inf")
                        {
                            return;
                        }
                        value = float.Parse(str[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Builds the line that writes a value from the signal viewer. A KNX column gives "0KX:"
        /// plus the KNX line; otherwise the Modbus line is built from the object's position in
        /// _enabledMbmObjects, found by configID, and from the enabled device list, with the prefix
        /// "1MM:". An empty line from either builder, or any exception, yields an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority="16")
        {
            string toSend = "";
            try
            {
                if (columnIndex == (int)InternalProtocols.KNX)
                {
                    var line = JalvirixKNX.CreateSignalViewerLineNoPrefix(mInternal._knxObjects[id], rowIndex, value);
                    if (line == "")
                    {
                        return "";
                    }
                    toSend = "0KX:" + JalvirixKNX.CreateSignalViewerLineNoPrefix(mInternal._knxObjects[id], rowIndex, value);
                }
                else
                {
                    var line = JalvirixModbus.CreateSignalViewerLineNoPrefix(mExternal._mbmObjects[id],
                        mExternal._enabledMbmObjects.FindIndex(x => x.configID == mExternal._mbmObjects[id].configID), value, mExternal._enabledDevices);
                    if(line == "")
                    {
                        return "";
                    }
                    toSend = "1MM:" + line;
                }
                return toSend;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Builds the request for one current value. On the KNX side, the 1-based XBL index and the
        /// sending group address are each written as four hex digits, so index 9 and address 0x0801
        /// give "0KX:000A0801?". On the Modbus side, the ID from ConstructMBMExternalID is padded
        /// to eight hex digits after "1MM:", and the enabled position is found through configID ==
        /// objectIndex, which relies on index equal to configID.
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string toSend;
                if (columnIndex == (int)InternalProtocols.KNX)
                {
                    string idBegin = (xblRealIndex + 1).ToString("X");
                    idBegin = idBegin.PadLeft(4, '0');

                    var object_KNX = mInternal._knxObjects[objectIndex];
                    string idEnd = object_KNX.sendingAddress.address.ToString("X");
                    idEnd = idEnd.PadLeft(4, '0');
                    toSend = "0KX:" + idBegin + idEnd + "?";
                }
                else
                {
                    string idEnd = JalvirixModbus.ConstructMBMExternalID(mExternal.GetSortedObject(mExternal._mbmObjects[objectIndex]), 
                        mExternal._enabledMbmObjects.FindIndex(x => x.configID == objectIndex), mExternal._enabledDevices).ToString("X");
                    idEnd = idEnd.PadLeft(8, '0');
                    toSend = "1MM:" + idEnd + "?";
                }
                return toSend;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Builds the same two requests as CreateAskValueLine together for object id: element 0 is
        /// the KNX request and element 1 the Modbus one. On any exception, both entries are empty
        /// strings.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] toReturn = new string[2];

                //Internal
                string idBegin = (xblRealIndex+1).ToString("X");
                idBegin = idBegin.PadLeft(4, '0');

                var object_KNX = mInternal._knxObjects[id];
                string idEnd = object_KNX.sendingAddress.address.ToString("X");
                idEnd = idEnd.PadLeft(4, '0');
                toReturn[0] = "0KX:" + idBegin + idEnd + "?";
                //External
                idEnd = JalvirixModbus.ConstructMBMExternalID(mExternal.GetSortedObject(mExternal._mbmObjects[id]), mExternal._enabledMbmObjects.FindIndex(x => x.configID == id),
                    mExternal._enabledDevices).ToString("X");
                idEnd = idEnd.PadLeft(8, '0');
                toReturn[1] = "1MM:" + idEnd + "?";
                return toReturn;
            }
            catch (Exception e)
            {
                string[] toReturn = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return toReturn;
            }
        }

        /// <summary>
        /// Loads objects from an imported table. Both lists are snapshotted first; with addSignals
        /// the rows are appended after the existing objects, otherwise the lists are cleared and
        /// rebuilt. A row is imported as fixed when its Modbus data-length cell shows "-". On any
        /// exception the snapshots are restored, and a message names the row reached, tracked in j,
        /// which stays -1 if the failure comes before the first row.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._knxObjectsForRestore = new List<KNXComObject>();
            // ToList makes a new list, so later Add and Clear calls on _knxObjects do not touch
            // the snapshot.
            mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();

            mExternal._mbmObjectsForRestore = new List<MBMObject>();
            mExternal._mbmObjectsForRestore = mExternal._mbmObjects.ToList();

            int j = -1;
            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        j = i;
                        bool isFixed = false;
                        if (dgv_excel.Rows[i].Cells[(mInternal.columnsCount + mExternal.COL_DATALENGTH)].Value.ToString() == "-")
                        {
                            isFixed = true;
                        }
                        // The KNX object is read from the row's first columns and the Modbus
                        // object from the columns starting at mInternal.columnsCount, each with
                        // the current count as its configID.
                        var a_knxObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isFixed);
                        mInternal._knxObjects.Add(a_knxObject);
                        mInternal.objectsCount++;

                        var a_mbmObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isFixed);
                        mExternal._mbmObjects.Add(a_mbmObject);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    mInternal._knxObjects.Clear();
                    mExternal._mbmObjects.Clear();

                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        j = i + 1;
                        bool isFixed = false;
                        if (dgv_excel.Rows[i].Cells[(mInternal.columnsCount + mExternal.COL_DATALENGTH)].Value.ToString() == "-")
                        {
                            isFixed = true;
                        }
                        var a_knxObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isFixed);
                        mInternal._knxObjects.Add(a_knxObject);
                        mInternal.objectsCount++;

                        var a_mbmObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isFixed);
                        mExternal._mbmObjects.Add(a_mbmObject);
                        mExternal.objectsCount++;
                    }
                }

                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._mbmObjects.Count;

                UpdateSignalsGridView("", new EventArgs());

                mInternal._knxObjectsForRestore.Clear();
                mExternal._mbmObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (j == -1)    //Unexpected error
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "",
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + j.ToString(), "",
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Restoring copies the snapshots into new lists, so clearing the snapshots just
                // below does not empty the restored lists.
                mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
                mExternal._mbmObjects = mExternal._mbmObjectsForRestore.ToList();

                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._mbmObjectsForRestore.Count;

                mInternal._knxObjectsForRestore.Clear();
                mExternal._mbmObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates an imported row by splitting it into a KNX row (the first columnsInternal
        /// cells) and a Modbus row (the next columnsExternal cells), both made of writable clones.
        /// A KNX ERROR returns at once; otherwise the result with the larger numeric enum value is
        /// returned.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation check = RowValidation.OK;

            //Check KNX
            DataGridViewRow internalRow = new DataGridViewRow();
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell dgvc = (DataGridViewCell)row.Cells[i].Clone();
                dgvc.Value = row.Cells[i].Value;
                internalRow.Cells.Add(dgvc);
                // The clones are marked writable, so the source row's read-only state is not
                // carried into the check.
                dgvc.ReadOnly = false;
            }
            check = mInternal.CheckThisExcelRow(internalRow, out errorMessage);
            if (check == RowValidation.ERROR)
            {
                return check;
            }

            //Check MBM
            DataGridViewRow externalRow = new DataGridViewRow();
            for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
            {
                DataGridViewCell dgvc = (DataGridViewCell)row.Cells[i].Clone();
                dgvc.Value = row.Cells[i].Value;
                externalRow.Cells.Add(dgvc);
                dgvc.ReadOnly = false;
            }
            RowValidation MBMCheck;
            MBMCheck = mExternal.CheckThisExcelRow(externalRow, out errorMessage);
            if((int)MBMCheck > (int)check)
            {
                return MBMCheck;
            }
            return check;
        }

        private void UpdateMAPIdx(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Method called when a internal form (KNX) identified by sender had a change a control item. Checks the value
        /// differed from the stored and informs.
        /// </summary>
        /// <param name="sender">Control whose value changed</param>
        /// <param name="e">Event args</param>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool needUpdate = false;
            // Only the physical-address box and the extended-address checkbox are handled; other
            // controls are ignored. New values are stored even when equal, and the save flag is
            // raised only on a real change.
            switch (control.Name)
            {
                case "tb_physicalAddress":
                    // The text is converted to the numeric form stored in physicalAddress before
                    // the comparison.
                    int physicalAdress = JalvirixKNX.ConvertStringToPhysicalKNXAddress(control.Text);
                    if (mInternal.physicalAddress != physicalAdress)
                    {
                        needUpdate = true;
                    }
                    mInternal.physicalAddress = physicalAdress;
                    break;
                case "cb_useExtAddresses":
                    var cb_extended = (CheckBox)control;
                    if (mInternal.useExtendedAddresses != cb_extended.Checked)
                    {
                        needUpdate = true;
                    }
                    mInternal.useExtendedAddresses = cb_extended.Checked;
                    break;
            }
            if (needUpdate)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Method called when a external form (Modbus) identified by sender had a change a control item. Checks the value
        /// differed from the stored and informs.
        /// </summary>
        /// <param name="sender">Control whose value changed</param>
        /// <param name="e">Event args</param>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool needUpdate = false;
            // Each case compares the control's value with the stored setting, stores the new value
            // and flags a change; UpdateNeedSave is raised once at the end.
            switch (control.Name)
            {
                case "rb_typeRTU":
                    RadioButton rb_typeRTU = (RadioButton)control;

                    // The stored media value is compared with 0, 1 and 2 for the RTU, TCP and Both
                    // buttons. Only the button that becomes checked writes media, so the
                    // unchecking of the previous button does not change it.
                    if ((mExternal.media == 0) != rb_typeRTU.Checked)
                    {
                        needUpdate = true;
                    }
                    if (rb_typeRTU.Checked)
                    {
                        mExternal.media = (int)Media.RTU;
                    }
                    break;
                case "rb_typeTCP":
                    RadioButton rb_typeTCP = (RadioButton)control;
                    if ((mExternal.media == 1) != rb_typeTCP.Checked)
                    {
                        needUpdate = true;
                    }
                    if (rb_typeTCP.Checked)
                    {
                        mExternal.media = (int)Media.TCP;
                    }
                    break;
                case "rb_typeBoth":
                    RadioButton rb_typeBoth = (RadioButton)control;
                    if ((mExternal.media == 2) != rb_typeBoth.Checked)
                    {
                        needUpdate = true;
                    }
                    if (rb_typeBoth.Checked)
                    {
                        mExternal.media = (int)Media.Both;
                    }
                    break;
                case "cb_baudrate":
                    var cb_baudrate = (ComboBox)control;
                    // Combo box texts must be numeric; Convert.ToInt32 throws otherwise.
                    if (mExternal.baudRate != Convert.ToInt32(cb_baudrate.Text))
                    {
                        needUpdate = true;
                    }
                    mExternal.baudRate = Convert.ToInt32(cb_baudrate.Text);
                    break;
                case "cb_dataBits":
                    var cb_dataBits = (ComboBox)control;
                    if (mExternal.dataBits != Convert.ToInt32(cb_dataBits.Text))
                    {
                        needUpdate = true;
                    }
                    mExternal.dataBits = Convert.ToInt32(cb_dataBits.Text);
                    break;
                case "cb_parity":
                    var cb_parity = (ComboBox)control;
                    if (mExternal.parity != cb_parity.SelectedIndex)
                    {
                        needUpdate = true;
                    }
                    mExternal.parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    var cb_stopBits = (ComboBox)control;
                    if (mExternal.stopBits != Convert.ToInt32(cb_stopBits.Text))
                    {
                        needUpdate = true;
                    }
                    mExternal.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;
                case "nb_timeInterFrame":
                    var nb_timeinterframe = (NumericBoxEx)sender;
                    // The comparison is done in decimal, while the stored value is the box value
                    // cast to int, which drops any fraction.
                    if ((decimal)mExternal.timeInterFrame != nb_timeinterframe.Value)
                    {
                        needUpdate = true;
                    }
                    mExternal.timeInterFrame = (int)nb_timeinterframe.Value;
                    break;
                case "cb_dataType":
                    var cb_dataType = (ComboBox)control;
                    // Four presets set data bits, stop bits and parity together; an index outside
                    // 0 to 3 changes nothing.
                    switch (cb_dataType.SelectedIndex)
                    {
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
                case "cb_enablePollRecords":
                    var cb_enablePollRecords = (CheckBox)sender;
                    if (mExternal.enabledPollRecords != cb_enablePollRecords.Checked)
                    {
                        needUpdate = true;
                    }
                    mExternal.enabledPollRecords = cb_enablePollRecords.Checked;
                    break;
                case "cb_pollAfterWrite":
                    var cb_pollAfterWrite = (CheckBox)sender;
                    if (mExternal.pollAfterWrite != cb_pollAfterWrite.Checked)
                    {
                        needUpdate = true;
                    }
                    mExternal.pollAfterWrite = cb_pollAfterWrite.Checked;
                    break;
                case "cb_addReadSignal":
                    var cb_addReadSignal = (CheckBox)sender;
                    if (mExternal.pollEnableReadSignal != cb_addReadSignal.Checked)
                    {
                        needUpdate = true;
                    }
                    // Called before the flag is stored, so it still receives the old value and can
                    // tell whether the signal must be added or removed.
                    AddCurrentReadSignal(cb_addReadSignal.Checked, mExternal.pollEnableReadSignal);
                    mExternal.pollEnableReadSignal = cb_addReadSignal.Checked;
                    break;
                case "nb_deadband":
                    var nb_deadband = (NumericBoxEx)sender;
                    // The box value is cast to float and compared exactly with the stored
                    // deadband.
                    if (mExternal.deadband != (float)nb_deadband.Value)
                    {
                        needUpdate = true;
                    }
                    mExternal.deadband = (float)nb_deadband.Value;
                    break;
            }
            if (needUpdate)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Adds or deletes the read signal allowing to know the state of the slave being accessed
        /// </summary>
        /// <param name="newStatus"></param>
        /// <param name="oldStatus"></param>
        private void AddCurrentReadSignal(bool newStatus, bool oldStatus)
        {
            // An unchanged state does nothing, so a repeated event cannot add a second read
            // signal.
            if (newStatus == oldStatus)
            {
                return;
            }
            // Adding: both sides' configIDs are shifted with IncrementIdxConfig from index -1,
            // then a fixed virtual pair is created at configID 0 with device -1, and the re-sort
            // moves it to the top of both lists. Its device index of -1 is what PreXBLActions uses
            // to recognise it and set idxPollReadSignal.
            if (newStatus)
            {
                //Add register with virtual object
                int start_index = 0;
                int increment = 1;

                mInternal.IncrementIdxConfig(start_index - 1, increment);
                mExternal.IncrementIdxConfig(start_index - 1, increment);

                mInternal.CreateKNXObject(0, 0, "5.010: counter pulses (0..255)", "Slave Currently Read", true, true, false, true, true, true, 3, 0, "0/0/1", "", true, true, false, "", -1, false);

                mExternal.CreateMBMObject(0,
                                          0, //configID, externalID
                                          0, -1,  //port and device
                                          -1, //readFunc
                                          -1, //Writefunc
                                          -1,  //dataLength
                                          -1,
                                          255,  //ByteOrder
                                          -1, 0, //bit and numBits
                                          -1, //Address
                                          true, true);

                mInternal.objectsCount++;
                mExternal.objectsCount++;
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => (x.configID)).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy(o => o.configID).ToList();
            }
            else
            {
                // Removing: every virtual Modbus object with device -1 is deleted, highest
                // configID first, because DeleteObject renumbers the objects after the one it
                // removes.
                foreach (MBMObject delObj in mExternal._mbmObjects.Where(x => x.deviceIndex == -1 && x.isVirtual).ToList().OrderByDescending(y => y.configID).ToList())
                {
                    DeleteObject(delObj.configID);
                }
            }
            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Stores an edited device back in place: nodeIndex 0 means the RTU list, otherwise TCP
        /// node nodeIndex - 1, and the device's index is its position in that list. Args[0] of the
        /// event arguments says whether to mark the project as changed and refresh the grid.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            MBMDevice modifDev = (MBMDevice)sender;

            bool updateTable = (bool)((MyEventArgs)e).Args[0];

            if (modifDev.nodeIndex == 0)
            {
                mExternal._rtuDevices[modifDev.index] = modifDev;
            }
            else
            {
                mExternal._tcpNodes[modifDev.nodeIndex - 1].containedDevices[modifDev.index] = modifDev;
            }
            if (updateTable)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Adds a device to its RTU or TCP list, then appends its comm-error pair: a fixed virtual
        /// KNX alarm object and a Modbus object on the device's port and index. The port is the
        /// device's nodeIndex, matching the numbering used elsewhere: 0 for RTU, n + 1 for TCP node
        /// n. The refresh happens only when Args[0] is true.
        /// </summary>
        private void AddDevice(object sender, EventArgs e)
        {
            MBMDevice newDevice = (MBMDevice)sender;

            bool updateTable = (bool)((MyEventArgs)e).Args[0];

            if (newDevice.nodeIndex == 0)
            {
                mExternal._rtuDevices.Add(newDevice);
            }
            else
            {
                mExternal._tcpNodes[newDevice.nodeIndex - 1].containedDevices.Add(newDevice);
            }
            int port = newDevice.nodeIndex;
            int devIdx = newDevice.index;
            mInternal.CreateKNXObject(mInternal._knxObjects.Count,          //configID
                                                  mInternal._knxObjects.Count,          //externalID
                                                  "1.005: alarm",                       //dpt
                                                  "Comm Error Device " + devIdx.ToString(), //description
                                                  false, true, false, false,              //U, T, Ri, W
                                                  true, false,                          //R, enabled
                                                  3, 0,                                 //priority, updateGA
                                                  null,                                 //sending address
                                                  "",
                                                  true, true, false, "", -1, false);    //isFixed, isVirtual, hasOptionParam, optParamString, optParamInt, hasExtAddresses
            mInternal.objectsCount++;

            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count,
                                      port,    //Port
                                      devIdx,   //Device number
                                      255,        //Read function
                                      255,      //Write function
                                      1,      //Data Length
                                      99,         //Format
                                      255,     //Byte Order
                                      -1,        //Bit
                                      0,        //#Bits
                                      -1,       //Address
                                      true, true);
            mExternal.objectsCount++;

            if (updateTable)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Adds the sender device with a comm-error pair, as AddDevice does, then copies each
        /// non-virtual object of the device in Args[1] onto the new device. The copies are appended
        /// at the end of both lists with configID equal to the current count, taking KNX settings,
        /// Modbus register settings, filters and operations from the source objects.
        /// </summary>
        private void CloneDevice(object sender, EventArgs e)
        {
            MBMDevice device = (MBMDevice)sender;

            MyEventArgs thisEventArgs = (MyEventArgs)e;

            bool updateTable = (bool)thisEventArgs.Args[0];
            var clonedDevice = (MBMDevice)thisEventArgs.Args[1];

            if (device.nodeIndex == 0)
            {
                mExternal._rtuDevices.Add(device);
            }
            else
            {
                mExternal._tcpNodes[device.nodeIndex - 1].containedDevices.Add(device);
            }
            int port = device.nodeIndex;
            int devIdx = device.index;
            mInternal.CreateKNXObject(mInternal._knxObjects.Count,          //configID
                                                  mInternal._knxObjects.Count,          //externalID
                                                  "1.005: alarm",                       //dpt
                                                  "Comm Error Device " + devIdx.ToString(), //description
                                                  false, true, false, false,              //U, T, Ri, W
                                                  true, true,                           //R, enabled
                                                  3, 0,                                 //priority, updateGA
                                                  null,                                 //sending address
                                                  "",
                                                  true, true, false, "", -1, false);    //isFixed, isVirtual, hasOptionParam, optParamString, optParamInt, hasExtAddresses
            mInternal.objectsCount++;

            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count,
                                      port,    //Port
                                      devIdx,   //Device number
                                      255,        //Read function
                                      255,      //Write function
                                      1,      //Data Length
                                      99,         //Format
                                      255,     //Byte Order
                                      -1,        //Bit
                                      0,        //#Bits
                                      -1,       //Address
                                      true, true);
            mExternal.objectsCount++;

            // ToList takes a snapshot of the matching objects, so the pairs appended inside the
            // loop are not enumerated and do not change the collection being enumerated.
            foreach (MBMObject o in mExternal._mbmObjects.Where(x => x.deviceIndex == clonedDevice.index && x.port == clonedDevice.nodeIndex && !x.isVirtual).ToList())
            {
                // The KNX partner is found through o.configID, which relies on index equal to
                // configID in the KNX list.
                KNXComObject o_KNX = mInternal._knxObjects[o.configID];
                int idx = mInternal._knxObjects.Count;
                mInternal.CreateKNXObject(idx,          //configID
                                              idx,          //externalID
                                              JalvirixKNX.ConvertDPTValueToString(o_KNX.dpt),                //dpt
                                              o_KNX.description,               //description
                                              o_KNX.U, o_KNX.T, o_KNX.Ri,
                                              o_KNX.W, o_KNX.R,
                                              o_KNX.commEnabled,
                                              o_KNX.priority, o_KNX.updateGA,
                                              o_KNX.sendingAddress.addressString,           //sending address
                                              "",
                                              false, false, false, "", -1, false);    //isFixed, isVirtual, hasOptionParam, optParamString, optParamInt, hasExtAddresses
                mInternal.objectsCount++;

                // Filter and operation IDs are not parameters of CreateKNXObject, so they are set
                // on the newly appended last entry afterwards and written back; the Modbus object
                // below gets the same treatment.
                var clonedObject = mInternal._knxObjects[mInternal._knxObjects.Count - 1];
                clonedObject.filterIDs = o_KNX.filterIDs;
                clonedObject.operationIDs = o_KNX.operationIDs;
                mInternal._knxObjects[mInternal._knxObjects.Count - 1] = clonedObject;

                mExternal.CreateMBMObject(idx, idx,
                                          port,    //Port
                                          devIdx,   //Device number
                                          (int)o.readFunc,        //Read function
                                          (int)o.writeFunc,      //Write function
                                          o.dataLength,      //Data Length
                                          (int)o.format,         //Format
                                          o.byteOrder,     //Byte Order
                                          o.bit,        //Bit
                                          o.numOfBits,        //#Bits
                                          o.address,
                                          false, false);

                var mbmObject = mExternal._mbmObjects[mExternal._mbmObjects.Count - 1];
                mbmObject.filterIDs = o.filterIDs;
                mbmObject.operationIDs = o.operationIDs;
                mExternal._mbmObjects[mExternal._mbmObjects.Count - 1] = mbmObject;
                mExternal.objectsCount++;
            }

            if (updateTable)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Imports a template. The device from Args[0] is added to its list and a comm-error pair
        /// is appended. The template's filters and operations are merged into the project, then its
        /// objects are appended for the new device. Objects disabled in the template are skipped
        /// unless ImportDisabled is set, and the imported KNX objects are created enabled. This
        /// handler always marks the project as changed and refreshes the grid.
        /// </summary>
        private void AddTemplate(object sender, EventArgs e)
        {
            ModbusTemplate template = (ModbusTemplate)sender;
            MBMDevice device = (MBMDevice)((MyEventArgs)e).Args[0];
            
            if (device.nodeIndex == 0)
            {
                mExternal._rtuDevices.Add(device);
            }
            else
            {
                mExternal._tcpNodes[device.nodeIndex - 1].containedDevices.Add(device);
            }
            int port = device.nodeIndex;
            int devIdx = device.index;
            mInternal.CreateKNXObject(mInternal._knxObjects.Count,          //configID
                                                  mInternal._knxObjects.Count,          //externalID
                                                  "1.001: switch",
                                                  "Comm Error",                         //description
                                                  true, false, false,              //U, T, Ri
                                                  true, false, true,               //W, R, enabled
                                                  3, 0,
                                                  null,                                 //sending address
                                                  "",
                                                  true, true, false, "", -1, false);    
            mInternal.objectsCount++;

            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count,
                                      port,    //Port
                                      devIdx,   //Device number
                                      255,        //Read function
                                      255,      //Write function
                                      1,      //Data Length
                                      99,         //Format
                                      255,     //Byte Order
                                      -1,        //Bit
                                      0,        //#Bits
                                      -1,       //Address
                                      true, true);
            mExternal.objectsCount++;

            List<MBMObject> tempMBMObjects = template.MBMObjects;
            List<KNXComObject> tempKNXObjects = template.KNXObjects;

            // Runs before the objects are created because it rewrites the template objects' filter
            // and operation IDs to project indexes, which are then copied onto the new objects.
            AddTemplateConversionsToProject(template, tempMBMObjects, tempKNXObjects);

            for (int i = 0; i < tempMBMObjects.Count; i++)
            {
                int idx = mInternal._knxObjects.Count;

                if (tempKNXObjects[i].commEnabled || template.ImportDisabled)
                {
                    mInternal.CreateKNXObject(idx,          //configID
                                              idx,          //externalID
                                              JalvirixKNX.ConvertDPTValueToString(tempKNXObjects[i].dpt),       //dpt
                                              tempKNXObjects[i].description,               //description
                                              tempKNXObjects[i].U, tempKNXObjects[i].T, tempKNXObjects[i].Ri,
                                              tempKNXObjects[i].W, tempKNXObjects[i].R,
                                              true,
                                              tempKNXObjects[i].priority, tempKNXObjects[i].updateGA,
                                              tempKNXObjects[i].sendingAddress.addressString,           //sending address
                                              "",
                                              false, false, false, "", -1, false);    //isFixed, isVirtual, hasOptionParam, optParamString, optParamInt, hasExtAddresses

                    var newKNXObj = mInternal._knxObjects[mInternal._knxObjects.Count - 1];
                    newKNXObj.filterIDs = tempKNXObjects[i].filterIDs;
                    newKNXObj.operationIDs = tempKNXObjects[i].operationIDs;
                    mInternal._knxObjects[mInternal._knxObjects.Count - 1] = newKNXObj;
                    mInternal.objectsCount++;

                    mExternal.CreateMBMObject(idx, idx,
                                              port,    //Port
                                              devIdx,   //Device number
                                              (int)tempMBMObjects[i].readFunc,        //Read function
                                              (int)tempMBMObjects[i].writeFunc,      //Write function
                                              tempMBMObjects[i].dataLength,      //Data Length
                                              (int)tempMBMObjects[i].format,         //Format
                                              tempMBMObjects[i].byteOrder,     //Byte Order
                                              tempMBMObjects[i].bit,        //Bit
                                              tempMBMObjects[i].numOfBits,        //#Bits
                                              tempMBMObjects[i].address,
                                              false, false);

                    var newMBMObj = mExternal._mbmObjects[mExternal._mbmObjects.Count - 1];
                    newMBMObj.filterIDs = tempMBMObjects[i].filterIDs;
                    newMBMObj.operationIDs = tempMBMObjects[i].operationIDs;
                    mExternal._mbmObjects[mExternal._mbmObjects.Count - 1] = newMBMObj;
                    mExternal.objectsCount++;
                }
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Merges the template's filters, then its operations, into the project lists. Each
        /// template entry j is either matched to an equal existing entry or appended, and the
        /// template objects' references to j are redirected to that project index. For example,
        /// template filter 0 equal to project filter 3 redirects references from 0 to 3, and an
        /// unmatched filter appended to a project with five filters becomes index 5. The final bool
        /// selects filters (true) or operations (false).
        /// </summary>
        private void AddTemplateConversionsToProject(ModbusTemplate template, List<MBMObject> tempMBMObjects, List<KNXComObject> tempKNXObjects)
        {
            List<int> notUsedFilters = new List<int>();
            List<int> notUsedOperations = new List<int>();
            for (int j = 0; j < template.Filters.Count; j++)
            {
                int existingIndex = -1;
                if (JalvirixConversion.ConversionContained(template.Filters[j], mFilters, out existingIndex))
                {
                    JalvirixKNX.UpdateConversionIdxObjects(j, existingIndex, tempKNXObjects, notUsedFilters, true);
                    JalvirixModbus.UpdateConversionIdxObjects(j, existingIndex, tempMBMObjects, notUsedOperations, true);
                }
                else
                {
                    mFilters.Add(template.Filters[j]);
                    existingIndex = mFilters.Count - 1;
                    JalvirixKNX.UpdateConversionIdxObjects(j, existingIndex, tempKNXObjects, notUsedFilters, true);
                    JalvirixModbus.UpdateConversionIdxObjects(j, existingIndex, tempMBMObjects, notUsedOperations, true);
                }
            }
            notUsedFilters.Clear();
            notUsedOperations.Clear();
            for (int j = 0; j < template.Operations.Count; j++)
            {
                int existingIndex = -1;
                if (JalvirixConversion.ConversionContained(template.Operations[j], mOperations, out existingIndex))
                {
                    JalvirixKNX.UpdateConversionIdxObjects(j, existingIndex, tempKNXObjects, notUsedFilters, false);
                    JalvirixModbus.UpdateConversionIdxObjects(j, existingIndex, tempMBMObjects, notUsedOperations, false);
                }
                else
                {
                    mOperations.Add(template.Operations[j]);
                    existingIndex = mOperations.Count - 1;
                    JalvirixKNX.UpdateConversionIdxObjects(j, existingIndex, tempKNXObjects, notUsedFilters, false);
                    JalvirixModbus.UpdateConversionIdxObjects(j, existingIndex, tempMBMObjects, notUsedOperations, false);
                }
            }
        }

        /// <summary>
        /// Builds a template for the sender device from copies of the object, filter and operation
        /// lists; ToList produces new lists, so the project lists themselves are not handed over.
        /// </summary>
        private void CreateTemplate(object sender, EventArgs e)
        {
            MBMDevice device = (MBMDevice)sender;            
            ModbusTemplate template = new ModbusTemplate();
            template.GenerateTemplate(device, mInternal._knxObjects.ToList(), mExternal._mbmObjects.ToList(), mFilters.ToList(), mOperations.ToList());
        }

        /// <summary>
        /// Removes a device and repairs the objects that referred to it. The device's virtual
        /// objects are deleted first, then the device leaves its list. Remaining objects of that
        /// device are detached with device and port -1, and objects of higher-numbered devices on
        /// the same port move down by one because RemoveAt closed the gap. For example, removing
        /// device 1 on port 0 turns device 2 into device 1.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            MBMDevice deletedDevice = (MBMDevice)sender;

            bool updateTable = (bool)((MyEventArgs)e).Args[0];

            foreach (MBMObject o in mExternal._mbmObjects.Where(x => x.isVirtual && x.deviceIndex == deletedDevice.index && x.port == deletedDevice.nodeIndex).ToList().OrderByDescending(y => y.configID).ToList())
            {
                // Each DeleteObject renumbers the remaining configIDs, so the rows are deleted in
                // descending order.
                DeleteObject(o.configID);
            }

            DeleteDevice(deletedDevice);

            for (int i = 0; i < mExternal._mbmObjects.Count; i++)
            {
                MBMObject obj = mExternal._mbmObjects[i];
                // Objects already detached (device -1) are left untouched; the others are matched
                // on both port and device index.
                if (obj.deviceIndex != -1)
                {
                    if (obj.port == deletedDevice.nodeIndex && obj.deviceIndex == deletedDevice.index)
                    {
                        obj.deviceIndex = -1;
                        obj.port = -1;
                    }
                    else if (obj.port == deletedDevice.nodeIndex && obj.deviceIndex > deletedDevice.index)
                    {
                        obj.deviceIndex--;
                    }
                }
                mExternal._mbmObjects[i] = obj;
            }

            if (updateTable)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }
        /// <summary>
        /// nodeIndex 0 selects the RTU list, otherwise TCP node nodeIndex - 1; the device's index
        /// must be its position in that list.
        /// </summary>
        private void DeleteDevice(MBMDevice deletedDevice)
        {
            if (deletedDevice.nodeIndex == 0)
            {
                mExternal._rtuDevices.RemoveAt(deletedDevice.index);
            }
            else
            {
                mExternal._tcpNodes[deletedDevice.nodeIndex - 1].containedDevices.RemoveAt(deletedDevice.index);
            }
        }

        /// <summary>
        /// Replaces the node list with the edited one; each stored node is given a new device list
        /// built from its current devices.
        /// </summary>
        private void ModifyTCPNode(object sender, EventArgs e)
        {
            List<TCPNode> editedList = (List<TCPNode>)sender;
            mExternal._tcpNodes.Clear();

            foreach (TCPNode node in editedList)
            {
                var newNode = node;
                newNode.containedDevices = new List<MBMDevice>(node.containedDevices.ToList());
                mExternal._tcpNodes.Add(newNode);
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// sender is the 0-based index of the removed node. The node is removed first, then the
        /// virtual objects on port index + 1 are deleted, highest configID first, and
        /// UpdateTCPNodesAfterDelete is called with the same index.
        /// </summary>
        private void DeleteTCPNode(object sender, EventArgs e)
        {
            int indexDeleted = (int)sender;
            mExternal._tcpNodes.RemoveAt(indexDeleted);

            foreach (MBMObject delObj in mExternal._mbmObjects.Where(x => x.isVirtual && x.port == (indexDeleted + 1)).ToList().OrderByDescending(y => y.configID).ToList())
            {
                DeleteObject(delObj.configID);
            }

            mExternal.UpdateTCPNodesAfterDelete(indexDeleted);

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// A new node always starts with an empty device list, whatever list the sender carried.
        /// </summary>
        private void AddTCPNode(object sender, EventArgs e)
        {
            TCPNode newNode = (TCPNode)sender;
            newNode.containedDevices = new List<MBMDevice>();
            mExternal._tcpNodes.Add(newNode);

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// sender is the media value as an int, and it is stored without checks.
        /// </summary>
        private void ModifyMedia(object sender, EventArgs e)
        {
            int mediaSelected = (int)sender;
            mExternal.media = mediaSelected;

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Opens the poll-record editor only for a project that passes CheckProject; otherwise the
        /// failure text and the 1-based number of the first bad object are shown. PreXBLActions
        /// runs first, rebuilding the Modbus side's enabled lists and poll records before mExternal
        /// is passed to the dialog. The maximum and missing-register values are stored only when
        /// the dialog returns OK, but the project is marked as changed either way.
        /// </summary>
        private void ManagePollRecords(object sender, EventArgs e)
        {
            int firstError = -1;
            var resultCheck = CheckProject(ref firstError, false);
            if (resultCheck != "0")
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_projectNOK + " " + resultCheck + ". " +
                    Resources.message_CheckObject + " " + (firstError + 1).ToString(), "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            this.PreXBLActions();

            using (frmPollRecords form = new frmPollRecords(mExternal))
            {
                form.ShowDialog();
                if (form.DialogResult == DialogResult.OK)
                {
                    mExternal.pollRecordMaxReg = form.max_data;
                    mExternal.pollRecordMissReg = form.missing_registers;
                }
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Collects visible column indexes from both sides; the Modbus indexes are offset by the
        /// KNX column count, matching the row layout.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> columnIdexes = new List<int>();

            int idxColumn = 0;
            mInternal.GetVisibleColumns(columnIdexes, idxColumn);
            idxColumn += mInternal.columnsCount;
            mExternal.GetVisibleColumns(columnIdexes, idxColumn);
            return columnIdexes;
        }

        /// <summary>
        /// Returns the extra conversion column only when conversions are enabled, otherwise an
        /// empty list; the column starts hidden.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> cl = new List<DataGridViewColumn>();
            DataGridViewCell cellTemplate = new DataGridViewTextBoxCell();

            //Do not add column if conversions not enabled
            if (!this.ConversionsEnabled())
            {
                return cl;
            }

            DataGridViewTextButtonColumn colConversion = new DataGridViewTextButtonColumn();
            colConversion.Name = Resources.column_conversions;
            colConversion.ReadOnly = false;
            colConversion.Width = 80;
            colConversion.SortMode = DataGridViewColumnSortMode.Automatic;
            colConversion.Visible = false;
            colConversion.CellTemplate = cellTemplate;
            colConversion.ToolTipText = Resources.column_conversionTooltip;
            cl.Add(colConversion);
            return cl;
        }

        /// <summary>
        /// Fills the KNX form from the stored settings, converting the physical address back to
        /// text.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalKNX fExternalGateway = (frmInternalKNX)_form;

            fExternalGateway.tb_physicalAddress.Text = JalvirixKNX.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            fExternalGateway.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;

        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalMBM fExternalGateway = (frmExternalMBM)_form;
            mExternal.LoadFormOptions(fExternalGateway);
        }

        /// <summary>
        /// Only KNX columns cycle their flag value through GetNextFlagValue; Modbus columns always
        /// get two spaces back. A value that is not a string makes the cast throw.
        /// </summary>
        public override string GetButtonValue(object value, int columnIndex)
        {
            string resultValue = "  ";

            string stringValue = (string)value;

            if (columnIndex < mInternal.columnsCount)
            {
                resultValue = mInternal.GetNextFlagValue(stringValue, columnIndex);
            }
            
            return resultValue;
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
        /// Hides the BACnet naming and instance auto-enumeration controls and wires the two
        /// auto-enumeration events to this project.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += AutoEnumRegister;
            control.AutoEnumKNX += AutoEnumKNX;
            return control;
        }

        /// <summary>
        /// Numbers the Modbus registers of the selected cells, passing along the KNX column count;
        /// the project is marked as changed only when AutoEnumRegisters reports success.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoStruct = (AutoEnumStruct)sender;
            var selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];

            if (!mExternal.AutoEnumRegisters(autoStruct.startIndex, autoStruct.increment, selectedCells, mInternal.columnsCount))
            {
                return;
            }
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Same pattern for KNX group addresses, with start address, increment and level taken from
        /// the sender; the save flag is raised only on success.
        /// </summary>
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KNXAutoEnumStruct autoStruct = (KNXAutoEnumStruct)sender;
            var selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];

            if (!mInternal.AutoEnumGroupAddresses(autoStruct.startAddress, autoStruct.increment, autoStruct.level, selectedCells, mInternal.columnsCount))
            {
                return;
            }
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Swaps the object numbers shown by two rows, both in the KNX number cell and in the
        /// Modbus number cell at mInternal.columnsCount. Both cells of a row take the other row's
        /// KNX number, so the two numbers stay equal. The two directions perform the same swap.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            if (move_down)
            {
                int aux = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;//gateway
                thisRow.Cells[mInternal.columnsCount + 0].Value = nextRow.Cells[0].Value;//Modbus

                nextRow.Cells[0].Value = aux.ToString();//gateway
                nextRow.Cells[mInternal.columnsCount + 0].Value = aux.ToString();//Modbus
            }
            else
            {
                int aux = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;//gateway
                thisRow.Cells[mInternal.columnsCount + 0].Value = nextRow.Cells[0].Value;//Modbus

                nextRow.Cells[0].Value = aux.ToString();//gateway
                nextRow.Cells[mInternal.columnsCount + 0].Value = aux.ToString();//Modbus
            }
        }

        /// <summary>
        /// Routes the column to the side that owns it, with a Modbus-relative index for Modbus
        /// columns; columns beyond both sides, such as the conversion column, allow multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowed = true;
            if (columnIndex < mInternal.columnsCount)
            {
                allowed = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < (mInternal.columnsCount+mExternal.columnsCount))
            {
                allowed = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return allowed;
        }

        /// <summary>
        /// An object counts as enabled when its Modbus device is enabled; the KNX commEnabled flag
        /// is not consulted.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._mbmObjects[objectID]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both sides must accept the value. The Modbus side gets a column index relative to its
        /// own columns, which is negative for KNX columns.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount))
            {
                return false;
            }
            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                if (new Version(connectedDevice.appVersion) <= new Version("1.0.4.0"))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message, 0);
                return true;
            }
        }

        /// <summary>
        /// A border is drawn between rows whose Modbus objects have different device indexes. A
        /// cfgID equal to the object count, one past the last object, gives false, and any
        /// exception is logged and gives false.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if(cfgID == mExternal._mbmObjects.Count)
                {
                    return false;
                }
                if(mExternal._mbmObjects[cfgID].deviceIndex != mExternal._mbmObjects[lastIndex].deviceIndex)
                {
                    return true;
                }
                return false;
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

         public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        /// <summary>
        /// Routes validation by column range, with a side-relative index for each side; columns
        /// beyond both sides are accepted.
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
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            return true;
        }
    }
}
