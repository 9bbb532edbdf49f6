/*
 * Binds a KNX internal side (InternalKnx) and a Modbus external side (ExternalMbm) into one
 * project, and exposes them to the host forms through the JalvirixProject overrides. The two sides
 * keep parallel object lists, _knxObjects and _mbmObjects, and most methods index both with the
 * same position, so creating, deleting and moving objects act on both lists together. A grid row
 * holds the KNX columns, then the Modbus columns shifted by mInternal.columnsCount, then two
 * conversion cells. Before XBL generation, PreXBLActions builds the enabled lists, links each KNX
 * object to its sorted Modbus partner and fills the conversion table. Device and node events from
 * the external form add or remove a comm-error object pair for each device.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Net;
using System.Xml;
using System.Windows.Forms;
using MetroFramework;
using System.Linq;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.External;
using QuameTix.JalvirixUtils;
using QuameTix.Common;
using QuameTix.Properties;
using static QuameTix.Protocols.KNX.JalvirixKnx;
using static QuameTix.Protocols.MB.JalvirixMb;
using TextButton;
using Resources = QuameTix.Properties.Resources;

namespace QuameTix.Projects
{
    /// <summary>
    /// Object i of the KNX side and object i of the Modbus side describe one signal. The code reads
    /// both lists with the same index and renumbers ConfigID to match list position after
    /// deletions, so any change that touches one list must touch the other the same way.
    /// </summary>
    public class JalvirixProjectKnxMbm : JalvirixProject
    {
        /// <summary>
        /// KNX side of the project: its objects, physical address, keys, group addresses,
        /// associations and licence limits. Its _knxObjects[i] is paired with
        /// mExternal._mbmObjects[i].
        /// </summary>
        private InternalKnx mInternal;
        /// <summary>
        /// Modbus side of the project: RTU devices, TCP nodes with their devices, Modbus objects,
        /// serial settings, the media type and the poll record options.
        /// </summary>
        private ExternalMbm mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// It is assigned neither by an initializer nor in this class's constructor, so it holds 0,
        /// and UpdateProjectLicense always takes its licence table branch.
        /// </summary>
        private readonly int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;

        public const int MAX_LENGTH_STRING = 32;

        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Raised with an empty string as sender whenever the host must rebuild the whole signals
        /// grid, for example after devices, nodes or objects are added or removed.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView; //XBL
        /// <summary>
        /// Raised by UpdateThisSignal with the CellModificationModel that the KNX or Modbus side
        /// sent, so the host refreshes only that row.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView; //XBL
        /// <summary>
        /// Raised to mark the project as modified; the handlers here raise it only after a value
        /// really changed or a structural edit was made.
        /// </summary>
        public override event EventHandler UpdateNeedSave; //XBL
        /// <summary>
        /// Relays the Modbus side's register auto-enumeration request to the host (see
        /// AutoEnumRegistersHandler).
        /// </summary>
        public override event EventHandler AutoEnumColMainHandler; //XBL
        /// <summary>
        /// Relays the KNX side's group-address auto-enumeration request to the host (see
        /// AutoEnumKNXGroupAddress).
        /// </summary>
        public override event EventHandler AutoEnumKNXColMainHandler; //XBL

        /// <summary>
        /// Fixed identifier this project type reports for compatibility checks against a device.
        /// </summary>
        public override CompId CompatibilityID { get => CompId.IBOX_KNX_MBM; }

        /// <summary>
        /// Instance constructor for Knx-Mbm Project.
        /// </summary>
        public JalvirixProjectKnxMbm(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            // The subscriptions below forward grid-update requests raised inside the protocol
            // objects to this class's own events, so the host only needs to listen to the project.
            mInternal = new InternalKnx(initializeForm, DPTSpecificSelection.COMMON);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;

            // The Modbus side is told that its internal partner is KNX; both sides share the
            // initializeForm flag passed to the base constructor.
            mExternal = new ExternalMbm(Internal_Protocol.KNX, initializeForm);
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            // Appends the two OEM codes to the base class's OemCodes list.
            OemCodes.Add(0);
            OemCodes.Add(2);
        }
        #region Initialization

        /// <summary>
        /// Passes sender and arguments through unchanged to the host's KNX auto-enumeration
        /// handler.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender, e);
        }

        /// <summary>
        /// Parses the internal protocol XML
        /// </summary>
        /// <param name="node"></param>
        public override void ParseInternalProtocol(XmlNode node)
        {
            // Each side reads its own XML element. The objects are later paired by list position,
            // so both elements have to describe the same signals in the same order.
            mInternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// Parses the external protocol XML
        /// </summary>
        /// <param name="node"></param>
        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// Serializes the KNX side into xDoc through InternalKnx; the caller uses the returned
        /// element.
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
        /// Imports the KNX side from a V4 ini file plus a signals file. Any exception, for example
        /// from a malformed physical address, makes it return false; fields assigned before the
        /// failure keep their new values.
        /// </summary>
        public override bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            try
            {
                // The physical address comes from the PhyAdd key of the EIB section of the ini
                // file.
                mInternal.physicalAddress = ConvertStringToPhysicalKNXAddress(iniFile.IniReadValue("EIB", "PhyAdd", ""));
                //Default Keys
                mInternal.key1 = "0001";
                mInternal.key2 = "0002";
                mInternal.key3 = "0003";

                // Reads the KNX objects from the signals file; externalName selects which external
                // protocol's layout is read.
                mInternal.ParseKNXObjectsFromV4(signalsFile, externalName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Imports the Modbus side from a V4 ini file. "Modbus" builds RTU devices and "Modbus_TCP"
        /// builds TCP nodes; any other externalName leaves everything untouched and still returns
        /// true. conversions is always null on return, and any exception, such as an empty numeric
        /// ini value or a bad IP text, returns false.
        /// </summary>
        public override bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName, out List<ConversionV4> conversions)
        {
            conversions = null;
            try
            {
                switch (externalName)
                {
                    case "Modbus":
                        {

                            // Media 0 is RTU and media 1 is TCP, the same values
                            // UpdateInfoExternal stores for the rb_typeRTU and rb_typeTCP radio
                            // buttons.
                            mExternal.media = 0;

                            // The baud rate passes through V4Utils.ExtractV4Value before
                            // conversion, and Convert.ToInt32 throws on text that is not a number.
                            mExternal.baudRate = Convert.ToInt32(V4Utils.ExtractV4Value(true, iniFile.IniReadValue("Modbus", "Baudios", "")));

                            //Getting External Configuration parameters
                            bool byteSwap = !Convert.ToBoolean(Convert.ToInt32(V4Utils.ExtractV4Value(false, iniFile.IniReadValue("Modbus", "MSB_LSB", ""))));
                            // remove40000Offset is true only when the extracted AddModBus value is
                            // exactly "0". byteSwap above is the inverse of MSB_LSB: a stored 1
                            // gives false and a stored 0 gives true.
                            bool remove40000Offset = (V4Utils.ExtractV4Value(false, iniFile.IniReadValue("Modbus", "AddModBus", "")) == "0");
                            // An empty or missing Maquinas value makes Convert.ToInt32 throw a
                            // FormatException, so the whole import returns false.
                            int numDevs = Convert.ToInt32(iniFile.IniReadValue("Modbus", "Maquinas", ""));

                            //Migrate Modbus Devices
                            for (int dev = 0; dev < numDevs; dev++)
                            {
                                MbmDevice newDevice = new MbmDevice();
                                newDevice.NodeIndex = 0; //Modbus Devices are RTU
                                newDevice.SlaveIndex = dev;
                                newDevice.Index = dev;
                                // Any value containing the character "1" enables the device; an
                                // empty value disables it.
                                newDevice.Enabled = iniFile.IniReadValue("Modbus", "M" + (dev + 1).ToString() + "-Activada", "").Contains("1");
                                // Replaces the SlaveIndex assigned above with the slave number
                                // from the ini file. The ini keys are 1-based, so loop index 0
                                // reads M1-Num and index 2 reads M3-Num.
                                newDevice.SlaveIndex = Convert.ToInt32(iniFile.IniReadValue("Modbus", "M" + (dev + 1).ToString() + "-Num", ""));
                                newDevice.Name = iniFile.IniReadValue("Modbus", "M" + (dev + 1).ToString() + "-Nom", "");
                                newDevice.Timeout = 1000; //Not present in V4
                                newDevice.Manufacturer = ""; //Not present in V4
                                // An empty name falls back to "Device " plus the 0-based loop
                                // index, so the first unnamed device becomes "Device 0".
                                if (newDevice.Name == "")
                                    newDevice.Name = "Device " + dev.ToString();
                                // Index and list position match here because devices are appended
                                // in loop order; ModifyDevice and DeleteDevice later use Index as
                                // the list position.
                                mExternal._rtuDevices.Add(newDevice);
                            }

                            // Objects are parsed after the device list is complete and before the
                            // comm-error check below, so that check sees every imported object.
                            mExternal.ParseMBM_RTUObjectsFromEIBV4(signalsFile, byteSwap, remove40000Offset);

                            //Create offline device objects if device is empty
                            foreach (var dev in mExternal._rtuDevices)
                            {
                                // Looks for an object on port 0 bound to this device that is both
                                // fixed and virtual. If there is none, a comm-error pair is
                                // appended, a KNX "1.005: alarm" object and a matching Modbus
                                // object, so each RTU device ends up with one.
                                if (mExternal._mbmObjects.Where(x => x.deviceIndex == dev.Index && x.port == 0 && x.isFixed && x.isVirtual).ToList().Count == 0)
                                {
                                    int deviceIndex = dev.Index;
                                    int port = 0; //On V4 always 0
                                    // Both new objects take the current list count as their index
                                    // and config ID, so they are appended at the end of their
                                    // lists and stay paired by position.
                                    mInternal.CreateKNXObject(mInternal._knxObjects.Count, mInternal._knxObjects.Count, "1.005: alarm", "Comm Error Device " + deviceIndex.ToString(), false, true, false, false, true, false, 3, 0, null, "", true, true, false, "", -1, false);
                                    // objectsCount is advanced by hand after each creation;
                                    // PopulateSignalsGridView uses mInternal.objectsCount as its
                                    // row count.
                                    mInternal.objectsCount++;
                                    mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, port, deviceIndex, 255, 255, -1, 99, 255, -1, 0, -1, true, true);
                                    mExternal.objectsCount++;
                                }
                            }

                            break;
                        }
                    case "Modbus_TCP":
                        {
                            // TCP media; the devices are attached to TCP nodes instead of the RTU
                            // device list.
                            mExternal.media = 1;

                            //Get External Configuration Parameters
                            int numNodes = Convert.ToInt32(iniFile.IniReadValue("Modbus_TCP", "Maquinas", ""));
                            bool byteSwap = !Convert.ToBoolean(Convert.ToInt32(V4Utils.ExtractV4Value(false, iniFile.IniReadValue("Modbus_TCP", "MSB_LSB", ""))));
                            bool remove40000Offset = (V4Utils.ExtractV4Value(false, iniFile.IniReadValue("Modbus_TCP", "AddModBus", "")) == "0");

                            //Send Project To MBS
                            for (int node = 0; node < numNodes; node++)
                            {
                                MbmTcpNode newNode = new MbmTcpNode();
                                newNode.Index = node;
                                newNode.Port = Convert.ToInt32(iniFile.IniReadValue("Modbus_TCP", "M" + (node + 1).ToString() + "-Port", ""));
                                // IPAddress.Parse throws on empty or malformed text, and that
                                // exception makes the whole import return false.
                                newNode.IPAddress = IPAddress.Parse(iniFile.IniReadValue("Modbus_TCP", "M" + (node + 1).ToString() + "-IP", ""));
                                // isActive is passed to GetMBMDevicesInNodeV4 when the node's
                                // devices are read, and is not stored on the node itself.
                                bool isActive = iniFile.IniReadValue("Modbus_TCP", "M" + (node + 1).ToString() + "-Activada", "").Contains("1");

                                //Get Devices Configured in existing TCP Nodes
                                newNode.ContainedDevices = mExternal.GetMBMDevicesInNodeV4(signalsFile, newNode.Index, isActive);

                                // A node without a name becomes "Node " plus its 0-based index, so
                                // the first unnamed node is "Node 0".
                                newNode.Description = iniFile.IniReadValue("Modbus_TCP", "M" + (node + 1).ToString() + "-Nom", "");
                                if (newNode.Description == "")
                                    newNode.Description = "Node " + node.ToString();
                                mExternal._tcpNodes.Add(newNode);
                            }

                            // Runs before the comm-error loop below, so the objects it creates are
                            // already in _mbmObjects when that loop searches it.
                            ParseModbusTCPErrorSignalsV4(signalsFile);

                            //Create offline device objects if device is empty
                            foreach (var node in mExternal._tcpNodes)
                            {
                                foreach (var dev in node.ContainedDevices)
                                {
                                    // A TCP node's port number is its index plus one, because port
                                    // 0 is taken by RTU. For node 0 the search and the new objects
                                    // use port 1.
                                    if (mExternal._mbmObjects.Where(x => x.deviceIndex == dev.Index && x.port == node.Index + 1 && x.isFixed && x.isVirtual).ToList().Count == 0)
                                    {
                                        int deviceIndex = dev.Index;
                                        int port = node.Index + 1;
                                        mInternal.CreateKNXObject(mInternal._knxObjects.Count, mInternal._knxObjects.Count, "1.005: alarm", "Comm Error Device " + deviceIndex.ToString(), false, true, false, false, true, false, 3, 0, null, "", true, true, false, "", -1, false);
                                        mInternal.objectsCount++;
                                        mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, port, deviceIndex, 255, 255, -1, 99, 255, -1, 0, -1, true, true);
                                        mExternal.objectsCount++;
                                    }
                                }
                            }

                            // The KNX objects are read against the finished node list before the
                            // Modbus objects of the TCP project are parsed.
                            mInternal.ParseObjectsFromModbusTCPProject(signalsFile, mExternal._tcpNodes);
                            mExternal.ParseMBM_TCPObjectsFromEIBV4(signalsFile, byteSwap, remove40000Offset);
                            break;
                        }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the tab-separated V4 signals file and, for each row whose fourth field starts with
        /// "0", creates one KNX switch and Modbus object pair for every device of the node given in
        /// the second field.
        /// </summary>
        private void ParseModbusTCPErrorSignalsV4(string signalsFile)
        {
            string[] signalsTemp = System.IO.File.ReadAllLines(signalsFile);
            int countSignals = Convert.ToInt32(signalsTemp[2].Split('=')[1]);

            for (int i = 4; i < signalsTemp.Length; i++)
            {
                bool needSkip = false;
                // Fields 1 and 3 and fields 7 to 15 are read, so a handled row needs at least 16
                // fields; a shorter one throws an IndexOutOfRangeException that the caller turns
                // into false.
                string[] values = signalsTemp[i].Split('\t');
                if (values[3].StartsWith("0"))
                {
                    // The machine number is 1-based: machine 1 refers to _tcpNodes[0], and the
                    // same number is used as the Modbus port below.
                    int machine = Convert.ToInt32(values[1]);

                    //In case the machines in V4 config have less than 16
                    if (machine > mExternal._tcpNodes.Count)
                        needSkip = true;

                    string descr_ID = values[7];
                    // The DPT id is the integer before the first '-' of field 8; text "3-x" yields
                    // 3.
                    int dpt_ID = Convert.ToInt32(values[8].Split('-')[0]);
                    string gaSend = values[9];
                    string gaRcv = values[10];
                    // Each flag is set when its field contains the letter (R, W, T, U) or, for the
                    // communication flag, the character "1".
                    bool updateReadFlag = values[11].Contains("R");
                    bool writeFlag = values[12].Contains("W");
                    bool transmitFlag = values[13].Contains("T");
                    bool updateWriteFlag = values[14].Contains("U");
                    bool communicationFlag = values[15].Contains("1");

                    GetDPTDefaultFromEIS((V4EisValue)dpt_ID);

                    if (!needSkip)
                    {
                        // One object pair is created for every device in the node, and each Modbus
                        // object uses the machine number as its port, which equals node index plus
                        // one, the same rule as the comm-error objects.
                        foreach (MbmDevice dev in mExternal._tcpNodes[machine - 1].ContainedDevices)
                        {
                            mInternal.CreateKNXObject(mInternal._knxObjects.Count, mInternal._knxObjects.Count, "1.001: switch", descr_ID, updateWriteFlag, transmitFlag, false, writeFlag, updateReadFlag, communicationFlag, 3, 0, gaSend, gaRcv, true, true);
                            mInternal.objectsCount++;
                            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, //DeviceIndex
                                mExternal._mbmObjects.Count, // ConfigId
                                machine, //Port
                                dev.Index, //DeviceIndex
                                255, //ReadFunction
                                255, //WriteFunction
                                255, //DataLength
                                99, //DataFormat
                                255, //ByteOrder
                                -1, //Bit
                                0, //NumOfBits
                                255, //Address
                                true, true);
                            mExternal.objectsCount++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates a new KNX node, adding the objects. Returns false in case of error while creating object
        /// </summary>
        /// <param name="newNode">XblNode created</param>
        /// <param name="messageError">Message error to print</param>
        /// <returns>True in case of no errors</returns>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            // Builds the KNX XBL node from the lists PreXBLActions prepared; any errors come back
            // in messageError.
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            // Builds the Modbus XBL node from the enabled lists, devices, nodes and poll records
            // that PreXBLActions prepared.
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Perform pre XBL creation actions, generation of the conversion objects array, enabled objects array...
        /// </summary>
        /// <param name="messageError">In case of error, this parameter will be populated with the message error.</param>
        /// <returns>Returns if no error occurred.</returns>
        public override bool PreXBLActions(out string messageError)
        {
            // Rebuilds every enabled list from scratch in a fixed order: pair up enabled objects,
            // build the enabled device list, sort the Modbus objects, point each KNX object at its
            // partner's new position, resolve error objects, then the conversion table and the
            // poll records. The later steps read indexes the earlier steps assigned, so the order
            // must be kept.
            messageError = "";
            try
            {
                //Create the enabled lists
                mInternal._enabledKnxObjects = new List<KnxComObject>();
                mExternal._enabledMbmObjects = new List<MbmObject>();
                mExternal._enabledDevices = new List<MbmDevice>();
                mExternal._enabledTCPNodes = new List<MbmTcpNode>();
                mExternal._enabledMBMErrorObjects = new List<MbmObject>();

                // Stays -1 unless an enabled error object without a device (deviceIndex -1) is
                // found below; in that case it holds that object's index in _enabledKnxObjects.
                mExternal.idxPollReadSignal = -1;
                for (int i = 0; i < mInternal._knxObjects.Count; i++)
                {
                    // Only objects whose Modbus partner's device is enabled take part. Non-virtual
                    // objects go to _enabledMbmObjects, virtual ones to _enabledMBMErrorObjects,
                    // and both kinds are added to _enabledKnxObjects.
                    if (mInternal._knxObjects[i].Enabled && !mInternal._knxObjects[i].IsVirtual && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                    {
                        KnxComObject newObject = new KnxComObject(mInternal._knxObjects[i]);
                        // For now the KNX ExternalID is its own position in the enabled list;
                        // after the Modbus list is sorted it is rewritten to the partner's sorted
                        // position.
                        newObject.ExternalID = (short)mInternal._enabledKnxObjects.Count;
                        mInternal._enabledKnxObjects.Add(newObject);
                        MbmObject newMbmObject = new MbmObject(mExternal._mbmObjects[i]);
                        // The Modbus copy keeps a back-reference to its KNX partner's position in
                        // _enabledKnxObjects; that back-reference survives the sort and drives the
                        // remap below.
                        newMbmObject.externalID = (short)mInternal._enabledKnxObjects.Count - 1;
                        mExternal._enabledMbmObjects.Add(newMbmObject);
                    }
                    else if (mInternal._knxObjects[i].Enabled && mInternal._knxObjects[i].IsVirtual && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                    {
                        KnxComObject newObject = new KnxComObject(mInternal._knxObjects[i]);
                        // Virtual KNX objects start with ExternalID -1; the one bound to no device
                        // later receives a constructed ID in the error-object loop.
                        newObject.ExternalID = -1;
                        mInternal._enabledKnxObjects.Add(newObject);
                        MbmObject newMbmObject = new MbmObject(mExternal._mbmObjects[i]);
                        newMbmObject.externalID = (short)mInternal._enabledKnxObjects.Count - 1;
                        mExternal._enabledMBMErrorObjects.Add(newMbmObject);
                    }

                }

                //Create Enabled Device Array
                mExternal.CreateEnabledDevicesList();

                //Sort Array
                mExternal.SortMBMArray();

                //Change the assignment of external IDs after sorting
                for (int i = 0; i < mExternal._enabledMbmObjects.Count; i++)
                {
                    // After SortMBMArray, Modbus object i tells which enabled KNX object it
                    // belongs to, and that KNX object receives i as ExternalID. If the sort moves
                    // the partner of KNX object 1 to position 0, KNX object 1 gets ExternalID 0.
                    // Back-references of -1 or 65535 are skipped.
                    int intIndex = mExternal._enabledMbmObjects[i].externalID;
                    if (intIndex == -1 || intIndex == 65535)
                        continue;
                    KnxComObject newObject = new KnxComObject(mInternal._enabledKnxObjects[intIndex]);
                    newObject.ExternalID = (short)i;
                    mInternal._enabledKnxObjects[intIndex] = newObject;
                }

                for (int i = 0; i < mExternal._enabledMBMErrorObjects.Count; i++)
                {
                    // Only error objects with deviceIndex -1 are changed here. If several exist,
                    // idxPollReadSignal keeps the last one found.
                    if (mExternal._enabledMBMErrorObjects[i].deviceIndex == -1)
                    {
                        int intIndex = mExternal._enabledMBMErrorObjects[i].externalID;
                        KnxComObject intObject = new KnxComObject(mInternal._enabledKnxObjects[intIndex]);
                        // The ID is built from the error object and the enabled device list, so
                        // CreateEnabledDevicesList must already have run.
                        intObject.ExternalID = JalvirixMb.ConstructMBMExternalID(mExternal._enabledMBMErrorObjects[i], -1, mExternal._enabledDevices);
                        mInternal._enabledKnxObjects[intIndex] = intObject;
                        mExternal.idxPollReadSignal = intIndex;
                    }
                }

                //Create the Conversions check table and modify the XBLObject
                CreateConversionsTable();

                //Generate list of poll records
                mExternal._enabledPollRecords = new List<PollRecord>();
                // With poll records disabled the enabled list stays empty; otherwise it is
                // regenerated from the stored maximum and missing register settings.
                if (mExternal.enabledPollRecords)
                {
                    mExternal._enabledPollRecords = mExternal.GenerateAllPollRecords(mExternal.pollRecordMaxReg, mExternal.pollRecordMissReg);
                }
                return true;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and a generic message is returned; lists built
                // before the exception remain as they were left.
                JalvirixLog.WriteError(ex);
                messageError = Resources.error_preXBLActions;
                return false;
            }
        }

        /// <summary>
        /// Gives each enabled object a ConversionID, the index returned by
        /// JalvirixConversion.CreateConversionList for its filters and operations, or 255 when
        /// there is nothing to convert. Both passes add to the same activeConversions list, and the
        /// Modbus pass reads externalID as an index into _enabledKnxObjects, so PreXBLActions must
        /// run first.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                int convRef = 255;
                if (mInternal._enabledKnxObjects[i].FilterIDs.Count > 0 || mInternal._enabledKnxObjects[i].OperationIDs.Count > 0)
                {
                    convRef = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].FilterIDs, mInternal._enabledKnxObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }
                KnxComObject newObject = new KnxComObject(mInternal._enabledKnxObjects[i]);
                newObject.ConversionID = (short)convRef;
                mInternal._enabledKnxObjects[i] = newObject;
            }
            for (int i = 0; i < mExternal._enabledMbmObjects.Count; i++)
            {
                int convRef = 255;
                // externalID still holds the KNX partner's position, because the remap in
                // PreXBLActions changes only the KNX ExternalIDs.
                int intIndex = mExternal._enabledMbmObjects[i].externalID;
                //Check if there are conversions in MBM object or if they are present in the MAPS side.
                if (mExternal._enabledMbmObjects[i].filterIDs.Count > 0 || mExternal._enabledMbmObjects[i].operationIDs.Count > 0 || mInternal._enabledKnxObjects[intIndex].FilterIDs.Count > 0)
                {
                    // The list is built from the Modbus object's own filters and operations, even
                    // when the call was triggered only by filters on the KNX partner.
                    convRef = JalvirixConversion.CreateConversionList(mExternal._enabledMbmObjects[i].filterIDs, mExternal._enabledMbmObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                MbmObject newObject = new MbmObject(mExternal._enabledMbmObjects[i]);
                newObject.conversionID = (short)convRef;
                mExternal._enabledMbmObjects[i] = newObject;
            }
        }

        /// <summary>
        /// Perform post XBL creation actions, e.g. updating logging values arrays...
        /// </summary>
        /// <param name="messageError"></param>
        /// <returns>Returns if no error occurred.</returns>
        public override bool PostXBLActions(out string messageError)
        {
            // Only the KNX list is re-sorted by ConfigID; any exception is logged and reported
            // with a generic message.
            messageError = "";
            try
            {
                //Order the knx list from config id
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Resources.error_postXBLActions;
                return false;
            }
        }
        #endregion

        #region Aux Functions
        /// <summary>
        /// Updates the project license according to the application one just detected
        /// </summary>
        /// <param name="appLicense"></param>
        public override void UpdateProjectLicense(string appLicense)
        {
            // Maps the numeric licence to limits, with the associations limit twice the objects
            // limit: licence 20 gives 500 objects, 500 group addresses and 1000 associations.
            // Unknown values give -1, which CheckLicense treats as no limit. Non-numeric text
            // makes Convert.ToInt32 throw, and that is not caught here.
            int license = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                switch (license)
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
        /// Indexes 1, 2 and 3 set only the object limit (100, 500 or 3000) on both sides and leave
        /// the group-address and association limits unchanged. Any other index clears the object
        /// limit and, when a device licence is given, reapplies it through UpdateProjectLicense.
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
                        UpdateProjectLicense(deviceLicense);
                    break;
            }
        }
        /// <summary>
        /// Counts KNX objects with Enabled set, including virtual ones and ones bound to a disabled
        /// device.
        /// </summary>
        public override int GetActiveSignals()
        {
            int total = 0;
            foreach (KnxComObject koCurrent in mInternal._knxObjects)
            {
                if (koCurrent.Enabled)
                    total++;
            }
            return total;
        }
        /// <summary>
        /// -1 means no limit was set (see UpdateProjectLicense and SetManualLicense).
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }
        /// <summary>
        /// Turns a licence number into a fixed description text; unknown numbers give "-" and
        /// non-numeric text throws.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            int iLicense = Convert.ToInt32(license);
            switch (iLicense)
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
        
        #endregion

        #region Main_Form_Handlers
        /// <summary>
        /// Raised with an empty string as sender, like every full-grid refresh in this class.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }
        /// <summary>
        /// The protocol sides send a CellModificationModel as sender; any other sender type throws
        /// InvalidCastException here.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel editedRow = (CellModificationModel)sender;
            UpdateThisSignalGridView(editedRow, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }
        #endregion

        #region Signal_Form_Handlers

        /// <summary>
        /// Populates the elements in the signals form.
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            // Builds one row per object up to mInternal.objectsCount: KNX cells, then Modbus
            // cells, then the two conversion cells, so every row matches the column layout given
            // by GetListVisibleCols. Any exception discards all rows, returns false and puts the
            // message in errorMessage.
            List<DataGridViewRow> _rows = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {

                    DataGridViewRow newRow = new DataGridViewRow();

                    mInternal.PopulateRow(ref newRow, i);
                    mExternal.PopulateRow(ref newRow, i);
                    PopulateExtraParameters(ref newRow, i);

                    // The text color depends only on whether the row's Modbus device is enabled.
                    Color foreColor;
                    if (!mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                    {
                        foreColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        foreColor = JalvirixColors.FORE_CELL_ENABLED;
                    }

                    foreach (DataGridViewCell cell in newRow.Cells)
                    {
                        // Virtual rows always get the virtual background; for other rows the
                        // background is set to white only when the second cell's value converts to
                        // true, otherwise the default style is kept.
                        if (mInternal._knxObjects[i].IsVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else
                        {
                            if (Convert.ToBoolean(newRow.Cells[1].Value))
                            {
                                cell.Style.BackColor = Color.White;
                            }
                        }
                        cell.Style.ForeColor = foreColor;
                    }

                    _rows.Add(newRow);
                    // The row is added before visibility and specific checks are applied;
                    // CheckThisRowSpecific changes the same row object in place, so the row stored
                    // in _rows sees those changes.
                    ApplyRowVisualization(newRow, i);
                    //Row specific checks
                    newRow = CheckThisRowSpecific(newRow, -1, _rows.Count - 1);
                }
            }
            catch (Exception ex)
            {
                errorMessage = Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = _rows;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Performs a row-specific check after execute a method CheckThisRow
        /// </summary>
        /// <param name="rowToCheck"></param>
        /// <param name="indexChanged"></param>
        /// <returns></returns>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            // Cell 0 holds the 1-based signal number, so "5" refers to object index 4.
            int currentObjectId = Convert.ToInt32(newDataRow.Cells[0].Value) - 1;
            // Modbus columns sit after the KNX columns: with mInternal.columnsCount 12 and
            // COL_READ 3, the read function is in cell 15.
            string readFunc = newDataRow.Cells[mInternal.columnsCount + mExternal.COL_READ].Value.ToString();
            string writeFunc = newDataRow.Cells[mInternal.columnsCount + mExternal.COL_WRITE].Value.ToString();
            ModbusFunction readFunctionIndex = (ModbusFunction)JalvirixMb.GetIndexFromString(readFunc);
            ModbusFunction writeFunctionIndex = (ModbusFunction)JalvirixMb.GetIndexFromString(writeFunc);

            // The three branches exclude each other: virtual rows lock almost everything,
            // otherwise a missing read function blanks R and T, and only when a read function
            // exists does a missing write function blank W, U and RI.
            if (mInternal._knxObjects[currentObjectId].IsVirtual)
            {
                newDataRow.Cells[mInternal.COL_DPT].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_RI].Value = " ";
                newDataRow.Cells[mInternal.COL_W].Value = " ";
                newDataRow.Cells[mInternal.COL_U].Value = " ";
                newDataRow.Cells[mInternal.COL_U].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_T].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_RI].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_W].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_R].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_READ].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_WRITE].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_FORMAT].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_BYTEORDER].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_ADDRESS].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_BIT].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }
            else if (readFunctionIndex == ModbusFunction.NO_FUNCTION)
            {
                newDataRow.Cells[mInternal.COL_R].Value = "  "; //Avoid empty value
                newDataRow.Cells[mInternal.COL_T].Value = "  ";
            }
            else if (writeFunctionIndex == ModbusFunction.NO_FUNCTION)
            {
                newDataRow.Cells[mInternal.COL_W].Value = "  ";
                newDataRow.Cells[mInternal.COL_U].Value = "  ";
                newDataRow.Cells[mInternal.COL_RI].Value = "  ";
            }


            // The listening and sending columns are reopened on every row, including virtual ones.
            newDataRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
            newDataRow.Cells[mInternal.COL_SENDING].ReadOnly = false;

            // The test looks at the displayed text of the format cell, so it depends on how format
            // values are written. When the text starts with "4", the data length is locked and the
            // bit columns stay editable; otherwise the bit and bit length columns are locked.
            if (!newDataRow.Cells[mInternal.columnsCount + mExternal.COL_FORMAT].Value.ToString().StartsWith("4"))
            { // Not an DO, set the bit readonly
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_BIT].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_BITLENGHT].ReadOnly = true;
            }
            else
            {
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].ReadOnly = true;
            }


            return newDataRow;
        }

        /// <summary>
        /// Appends the two conversion cells: a text cell with the conversion summary and a button
        /// cell showing "Enabled" or "-". The button opens the conversion dialog for both objects
        /// of the row.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell conversionCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell conversionTextCell = new DataGridViewTextBoxCell();
            conversionTextCell.Value = "";
            conversionCell = new DataGridViewTextButtonCell();
            conversionCell.ButtonClickHandler = (o, e) =>
            {
                Control ctrl = (Control)o;
                // The button's control sits two parents below the DataGridView, and the first
                // selected cell is taken as the clicked button cell.
                DataGridViewCell buttonCell = ((DataGridView)ctrl.Parent.Parent).SelectedCells[0];
                // The object index is read again from the row's signal number on every click, so
                // the handler follows the row after moves; the i captured when the cell was made
                // is overwritten.
                i = Convert.ToInt32(buttonCell.OwningRow.Cells[0].Value) - 1;
                // The summary text cell is the column to the left of the button, in the row at the
                // recomputed index.
                DataGridViewCell ConversionTextCell = ((DataGridView)ctrl.Parent.Parent).Rows[i].Cells[buttonCell.ColumnIndex-1];
                ConversionObject intObject = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
                ConversionObject mbObject = JalvirixConversion.GetConversionObject(mExternal._mbmObjects[i]);
                using (frmSelectConversion frmSel = new frmSelectConversion(mFilters, mOperations, intObject, mbObject, Internal_Protocol.KNX, External_Protocol.MBM))
                {
                    frmSel.ShowDialog();
                    if (frmSel.saveResults)
                    {
                        // Changes are written to the stored objects only when the dialog reports
                        // saveResults; cancelling leaves both objects, the cells and the saved
                        // state alone.
                        mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], frmSel.InternalObject);
                        mExternal._mbmObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._mbmObjects[i], frmSel.ExternalObject);
                        if (frmSel.InternalObject.filterIDs.Count != 0 || frmSel.InternalObject.operationIDs.Count != 0 || (frmSel.ExternalObject.filterIDs.Count != 0 || frmSel.ExternalObject.operationIDs.Count != 0))
                        {
                            ConversionTextCell.Value = JalvirixConversion.CreateStringFromConversions(frmSel.InternalObject.filterIDs, frmSel.InternalObject.operationIDs, frmSel.ExternalObject.filterIDs, frmSel.ExternalObject.operationIDs, -1);
                            e.Text = "Enabled";
                        }
                        else
                        {
                            ConversionTextCell.Value = "";
                            e.Text = "-";
                        }
                        UpdateNeedSave("", e);
                    }
                }
                // The click is marked handled whether or not the dialog saved anything.
                e.Handled = true;
            };
            // The initial cell texts use the same rule as the dialog handler: any filter or
            // operation on either side gives a summary and "Enabled".
            if (mInternal._knxObjects[i].FilterIDs.Count != 0 || mInternal._knxObjects[i].OperationIDs.Count != 0 || (mExternal._mbmObjects[i].filterIDs.Count != 0 || mExternal._mbmObjects[i].operationIDs.Count != 0))
            {
                conversionTextCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._knxObjects[i].FilterIDs, mInternal._knxObjects[i].OperationIDs, mExternal._mbmObjects[i].filterIDs, mExternal._mbmObjects[i].operationIDs, -1);
                conversionCell.Value = "Enabled";
            }
            else
            {
                conversionCell.Value = "-";
            }
            row.Cells.Add(conversionTextCell);
            row.Cells.Add(conversionCell);


            // Virtual rows get a read-only conversion button.
            if (mInternal._knxObjects[i].IsVirtual)
            {
                conversionCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Splits an edited row into its KNX part (the first GetInternalCols().Count cells) and its
        /// Modbus part (the next GetExternalCols().Count cells) and lets each side save its part.
        /// The object index comes from the signal number in cell 0 minus one; rowIndex is not read.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            //Create a row from all except from mbmCols
            DataGridViewRow intRow = new DataGridViewRow();
            int objectIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // Each cell is cloned and its Value assigned explicitly, so the side that saves
                // works on a separate row object.
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                intRow.Cells.Add(newCell);
            }
            mInternal.SaveThisRow(intRow, objectIndex);

            //Create a row from all mbmCols
            intRow = new DataGridViewRow();
            for (int i = mInternal.GetInternalCols().Count; i < (mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count); i++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                intRow.Cells.Add(newCell);
            }
            mExternal.SaveThisRow(intRow, objectIndex);
        }

        /// <summary>
        /// Appends a default pair when indexRow is -1 or the list is empty, or inserts one after
        /// indexRow by shifting config IDs and re-sorting both lists by config ID. The Modbus
        /// object is bound to RTU device 0 when at least one RTU device exists, otherwise to -1.
        /// Only the append path fills the returned row; the insert path returns a row without
        /// cells.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow newRow = new DataGridViewRow();
            if (indexRow == -1 || mInternal._knxObjects.Count == 0)
            {
                mInternal.CreateKNXObject(mInternal._knxObjects.Count, mInternal._knxObjects.Count, "1.001: switch", "", true, false, false, true, false, true, 3, 0, null, "", false, false);
                mInternal.objectsCount++;
                mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, 0, mExternal._rtuDevices.Count > 0 ? 0 : -1, 3, 6, 16, 0, 0, 0, 1, 0, false, false);
                mExternal.objectsCount++;
                newRow = new DataGridViewRow();
                mInternal.PopulateRow(ref newRow, mExternal.objectsCount - 1);
                mExternal.PopulateRow(ref newRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref newRow, mInternal.objectsCount - 1);
            }
            else
            {
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                // The new pair takes the config ID following the object at indexRow, and the sorts
                // below move it into that position in both lists.
                int intId = mInternal._knxObjects[indexRow].ConfigID + 1;
                mInternal.CreateKNXObject(intId, intId, "1.001: switch", "", true, false, false, true, false, true, 3, 0, null, "", false, false);
                mInternal.objectsCount++;
                mExternal.CreateMBMObject(intId, intId, 0, mExternal._rtuDevices.Count > 0 ? 0 : -1, 3, 6, 16, 0, 0, 0, 1, 0, false, false);
                mExternal.objectsCount++;
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy(o => o.configID).ToList();
                newRow = new DataGridViewRow();
            }
            return newRow;
        }
        /// <summary>
        /// Method to create new rows in the current project
        /// </summary>
        /// <param name="count"></param> The number of rows to create
        /// <param name="indexRow"></param> If the index is not given, the rows will be created at the end of the array
        public override void CreateRows(int count, int indexRow = -1)
        {
            // Only insertion is handled: with indexRow -1 nothing is created. The count new pairs
            // take consecutive config IDs starting after the object at indexRow, use device -1 and
            // "New Object", and both lists are sorted by config ID afterwards.
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int auxIntRowCount = mInternal._knxObjects[indexRow].ConfigID + 1;
                for (int i = auxIntRowCount; i < auxIntRowCount + count; i++)
                {
                    mInternal.CreateKNXObject(i, i, "1.001: switch", "New Object", true, true, false, true, true, true, 3, 0, null, "", false, false);
                    mInternal.objectsCount++;
                    mExternal.CreateMBMObject(i, i, 0, -1, 3, 6, 16, 0, 0, 0, 1, 0, false, false);
                    mExternal.objectsCount++;
                }
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy(o => o.configID).ToList();
            }
        }
        /// <summary>
        /// Removes the pair at list position index, resets both counts and renumbers ConfigID and
        /// ExternalID to list position on both sides. Deleting index 1 of four objects turns old 2
        /// and 3 into 1 and 2. Callers that pass a configID rely on ConfigID equalling list
        /// position.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._knxObjects.RemoveAt(index);
            mExternal._mbmObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._mbmObjects.Count;
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject newObj = new KnxComObject(mInternal._knxObjects[i]);
                newObj.ConfigID = (short)i;
                newObj.ExternalID = (short)i;
                mInternal._knxObjects[i] = newObj;
            }
            for (int i = 0; i < mExternal._mbmObjects.Count; i++)
            {
                MbmObject newObj = new MbmObject(mExternal._mbmObjects[i]);
                newObj.configID = (short)i;
                newObj.externalID = (short)i;
                mExternal._mbmObjects[i] = newObj;
            }
        }

        /// <summary>
        /// Fixed objects, such as the comm-error ones, cannot be removed.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (!mInternal._knxObjects[index].IsFixed)
                return true;
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].IsVirtual)
                return true;
            return false;
        }

        /// <summary>
        /// Enabled rows use black here, while PopulateSignalsGridView uses
        /// JalvirixColors.FORE_CELL_ENABLED.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._mbmObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return Color.Black;
            }
        }
        /// <summary>
        /// Moves one step per call and reports 1 as the number of positions moved.
        /// </summary>
        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            MoveRowByOne(index, move);
            return 1;
        }
        /// <summary>
        /// Moves the object from the current position to the specified one by one.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="next"></param>
        /// <param name="increment"></param>
        private void MoveRowByOne(int index, SignalsMove move)
        {
            // Both sides move together so the pairing by position is kept.
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);
        }


        #endregion

        #region Project_Check_Logic
        /// <summary>
        /// Checks the project and returns the object index in case an error is found and the error type.
        /// </summary>
        /// <param name="firstError">Object index to show</param>
        /// <param name="printUnsupportedMessage">Tells the program to print or not an unsupported/error function message</param>
        /// <param name="isDHCP"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            // The checks stop at the first failure: at least one enabled object, KNX parameters,
            // Modbus parameters, licence limits, then per-object checks. firstError is written
            // only by the per-object step, where -1 means no object failed.
            errorMessage = "";
            //Check Minimum one object enabled
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            //Check KNX params
            else if (!CheckKNXParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }
            //Check MBM params
            else if (!mExternal.CheckMBMParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }
            //Check Project License
            else if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }
            else
            {
                // CheckObjects returns "0" when every object passes; otherwise the text of the
                // first error.
                errorMessage = CheckObjects(ref firstError);
                if (firstError == -1)
                {
                    error = ErrorCheckProject.NO_ERROR;
                    return true;
                }
                else
                {
                    error = ErrorCheckProject.SIGNAL;
                    return false;
                }
            }
        }

        private bool CheckKNXParams()
        {
            //Nothing to check
            return true;
        }

        /// <summary>
        /// Removes filter and operation references whose index is no longer inside mFilters or
        /// mOperations; with three filters, index 3 is removed and 0 to 2 are kept. The loops run
        /// backwards so RemoveAt does not shift entries not yet visited. Remaining indexes are not
        /// renumbered.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            //Update KNX Objects References to Filters/Operation
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject newObject = new KnxComObject(mInternal._knxObjects[i]);
                // Filters
                for (int fltIdx = newObject.FilterIDs.Count; fltIdx > 0; fltIdx--)
                {
                    if (newObject.FilterIDs[fltIdx - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        //Delete the filter, does not exists
                        newObject.FilterIDs.RemoveAt(fltIdx - 1);
                    }
                }
                // Operations
                for (int opIdx = newObject.OperationIDs.Count; opIdx > 0; opIdx--)
                {
                    if (newObject.OperationIDs[opIdx - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        //Delete the operation, does not exists
                        newObject.OperationIDs.RemoveAt(opIdx - 1);
                    }
                }
                mInternal._knxObjects[i] = newObject;
            }

            //Update Mbm Objects References to Filters/Operation
            for (int i = 0; i < mExternal._mbmObjects.Count; i++)
            {
                MbmObject newObject = new MbmObject(mExternal._mbmObjects[i]);
                // Filters
                for (int fltIdx = newObject.filterIDs.Count; fltIdx > 0; fltIdx--)
                {
                    if (newObject.filterIDs[fltIdx - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        //Delete the filter, does not exists
                        newObject.filterIDs.RemoveAt(fltIdx - 1);
                    }
                }
                // Operations
                for (int opIdx = newObject.operationIDs.Count; opIdx > 0; opIdx--)
                {
                    if (newObject.operationIDs[opIdx - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        //Delete the operation, does not exists
                        newObject.operationIDs.RemoveAt(opIdx - 1);
                    }
                }

                mExternal._mbmObjects[i] = newObject;
            }
        }

        /// <summary>
        /// Setting TopLevel to false lets the Form be embedded as a child control; Dock Fill makes
        /// it fill the host container.
        /// </summary>
        public override Form LoadInternalForm()
        {
            //LOAD Actual Form
            frmInternalKNX internalForm = (frmInternalKNX)GetInternalForm();
            internalForm.UpdateInfo += UpdateInfoInternal;
            //Prepare the form to be embedded
            internalForm.TopLevel = false;
            internalForm.AutoScroll = true;
            internalForm.Dock = DockStyle.Fill;

            return internalForm;
        }
        public override Form LoadExternalForm()
        {
            //LOAD Actual Form
            frmExternalMBM externalForm = (frmExternalMBM)GetExternalForm();
            // Every device, node, template, poll record and media action of the Modbus form is
            // handled by this class, because those actions also create or delete objects on the
            // KNX side.
            externalForm.UpdateInfo += UpdateInfoExternal;
            externalForm.ModifyDevice += ModifyDevice;
            externalForm.RemoveDevice += RemoveDevice;
            externalForm.AddDevice += AddDevice;
            externalForm.CloneDevice += CloneDevice;
            externalForm.AddTemplate += AddTemplate;
            externalForm.CreateTemplate += CreateTemplate;
            externalForm.ModifyTCPNode += ModifyTCPNode;
            externalForm.DeleteTCPNode += DeleteTCPNode;
            externalForm.AddTCPNode += AddTCPNode;
            externalForm.ManagePollRecords += ManagePollRecords;
            externalForm.ModifyMedia += ModifyMedia;
            //Prepare the form to be embedded
            externalForm.TopLevel = false;
            externalForm.AutoScroll = true;
            externalForm.Dock = DockStyle.Fill;
            return externalForm;
        }

        #region Check Project Objects Logic
        /// <summary>
        /// Checks the general object project parameters and returns the error concatenated (if there is).
        /// Otherwise it returns OK message if there is no error.
        /// </summary>
        /// <returns></returns>
        private string CheckObjects(ref int firstError)
        {
            // Builds the enabled non-virtual KNX objects and the Modbus objects whose KNX partner
            // (looked up through configID as a list index) is enabled and which are not virtual.
            // The two lists are then read in step by the same index i.
            List<KnxComObject> enabledObjects = mInternal._knxObjects.Where(x => x.Enabled && !x.IsVirtual).ToList();
            List<MbmObject> enabledMbmObjects = mExternal._mbmObjects.Where(x => mInternal._knxObjects[x.configID].Enabled && !x.isVirtual).ToList();

            //Check objects
            for (int i = 0; i < enabledObjects.Count; i++)
            {
                //KNX check
                string check = mInternal.CheckProjectObjects(enabledObjects[i], ref firstError);
                // The first failing check returns at once; "0" is the success value of both side
                // checks.
                if (check != "0")
                {
                    return check;
                }

                //MBM checks
                check = mExternal.CheckProjectObjects(enabledMbmObjects[i], ref firstError);
                if (check != "0")
                {
                    return check;
                }

                //Cross-compatibility check
                if (enabledMbmObjects[i].readFunc != (ModbusFunction)255 && enabledMbmObjects[i].readFunc != ModbusFunction.NO_FUNCTION && !enabledObjects[i].R && !enabledObjects[i].T)
                {
                    firstError = enabledObjects[i].ConfigID;
                    return "Set Flag R or T for read functions ";
                }
                else if (enabledMbmObjects[i].writeFunc != (ModbusFunction)255 && enabledMbmObjects[i].writeFunc != ModbusFunction.NO_FUNCTION && !enabledObjects[i].W && !enabledObjects[i].U)
                {
                    firstError = enabledObjects[i].ConfigID;
                    return "Set Flag W or U for write functions";
                }
            }
            return "0";
        }

        /// <summary>
        /// Fills the enabled lists, virtual objects included, and compares them with the licence
        /// limits: objects, then group addresses, then associations; -1 skips a check. With licence
        /// 10, 251 enabled objects fail. The lists are cleared only on success; a failure returns
        /// with them still filled.
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {
            mInternal._enabledKnxObjects = new List<KnxComObject>();
            mExternal._enabledMbmObjects = new List<MbmObject>();

            //Create enabled list
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].Enabled && mExternal.IsEnabledDevice(mExternal._mbmObjects[i]))
                {
                    KnxComObject newObject = new KnxComObject(mInternal._knxObjects[i]);
                    newObject.ExternalID = (short)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(newObject);
                    mExternal._enabledMbmObjects.Add(mExternal._mbmObjects[i]);
                }
            }
            //Check Max number of enabled objects allowed
            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledKnxObjects.Count > mInternal.maxObjects || 
                    mExternal._enabledMbmObjects.Count > mExternal.maxObjects)
                {
                    errorMessage = Resources.error_maxObjects + mInternal.maxObjects.ToString();
                    return false;
                }
            }

            // Group addresses and associations are built from _enabledKnxObjects, so they count
            // only objects on enabled devices.
            mInternal.MountGroupAddressesObject();
            if (mInternal.maxGAddress != -1 && mInternal._groupAddresses.Count > mInternal.maxGAddress)
            {
                errorMessage = Resources.error_maxGA + mInternal.maxGAddress.ToString();
                return false;
            }

            mInternal.MountAssociationsObject();
            if (mInternal.maxAssociations != -1 && mInternal._associations.Count > mInternal.maxAssociations)
            {
                errorMessage = Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
                return false;
            }

            mInternal._enabledKnxObjects.Clear();
            mInternal._groupAddresses.Clear();
            mInternal._associations.Clear();
            mExternal._enabledMbmObjects.Clear();

            errorMessage = "";
            return true;
        }

        private bool CheckMBMParams()
        {
            return true;
        }
        #endregion
        #endregion

        #region Execution_Form_Methods

        /// <summary>
        /// Parses the changes of value from the external side.
        /// </summary>
        /// <param name="line">Line to parse from the external side</param>
        /// <param name="id">Object ID whose value has changed</param>
        /// <param name="value">New value to assign to the object</param>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            // Strips up to two trailing line-break characters, so a line ending in "\r\n" loses
            // both. A line starting with "0" belongs to the KNX side and any other to the Modbus
            // side. On any exception id and value are set to -1.
            try
            {
                //Remove the \n or \r or \r\n from the end of the message if present
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);

                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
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
        /// Creates a send line to request the update of the datapoint object
        /// </summary>
        /// <param name="value"></param>
        /// <param name="column"></param>
        /// <param name="objectId"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId, string priority = "16")
        {
            string line = "";
            try
            {
                // Column 1 is the KNX value column; any other column index goes to the Modbus
                // side. rowIndex is passed only to the KNX side. On failure the error is logged
                // and an empty line is returned.
                if (columnIndex == 1)
                {
                    line = mInternal.CreateInternalUpdateValueLine(value, objectId, rowIndex);
                }
                else
                {
                    line = mExternal.CreateExternalUpdateValueLine(value, objectId);
                }
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Creates a send line to ask the present value of a datapoint object.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="objConfigID"></param>
        /// <returns></returns>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string line;
                if (columnIndex == 1)
                {
                    line = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    line = mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                // Returns the KNX line first and the Modbus line second; if either throws, both
                // entries are empty strings.
                return new string[] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };
            }
            catch (Exception ex)
            {
                string[] lines = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return lines;
            }
        }
        #endregion

        #region Add From Excel Methods

        /// <summary>
        /// Imports rows from the Excel grid, appending them when addSignals is set or replacing all
        /// objects otherwise. Copies of both lists are taken first; on any exception the lists and
        /// counts are restored from them and a message with the failing row is shown. The row
        /// number shown is i when appending and i + 1 when replacing.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            //Clone to restore if error
            mInternal._knxObjectsForRestore = new List<KnxComObject>();
            mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();
            mExternal._mbmObjectsForRestore = new List<MbmObject>();
            mExternal._mbmObjectsForRestore = mExternal._mbmObjects.ToList();
            int errorIdx = -1;
            try
            {
                if (addSignals)
                {
                    #region AddToCurrentSignals
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        errorIdx = i;
                        bool isDefaultMbmObject = false;
                        // A data length cell showing "-" marks the row as default; the flag is
                        // passed to both sides' row extraction. A null cell value throws here and
                        // triggers the restore.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].Value.ToString() == "-")
                            isDefaultMbmObject = true;
                        // Column offsets are 0 for the KNX part and mInternal.columnsCount for the
                        // Modbus part; each new object takes the current count as its index.
                        KnxComObject knxObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isDefaultMbmObject);
                        mInternal._knxObjects.Add(knxObject);
                        mInternal.objectsCount++;
                        MbmObject mbmObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isDefaultMbmObject);
                        mExternal._mbmObjects.Add(mbmObject);
                        mExternal.objectsCount++;
                    }
                    #endregion
                }
                else
                {
                    #region AddInNewSignals
                    mInternal._knxObjects.Clear();
                    mExternal._mbmObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        errorIdx = i + 1;
                        bool isDefaultKNXObject = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_DATALENGTH].Value.ToString() == "-")
                            isDefaultKNXObject = true;
                        KnxComObject knxObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isDefaultKNXObject);
                        mInternal._knxObjects.Add(knxObject);
                        mInternal.objectsCount++;
                        MbmObject mbmObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isDefaultKNXObject);
                        mExternal._mbmObjects.Add(mbmObject);
                        mExternal.objectsCount++;
                    }
                    #endregion
                }
                // Counts are reset from the list lengths before the grid is rebuilt, so a count
                // that drifted during the loop cannot survive.
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._mbmObjects.Count;
                UpdateSignalsGridView("", new EventArgs());
                mInternal._knxObjectsForRestore.Clear();
                mExternal._mbmObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (errorIdx == -1)
                    MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                else
                    MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Resources.message_unableUpdateIndex + errorIdx.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The copies taken at the start become the lists again, and each count is set to
                // its restored list's length.
                mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
                mExternal._mbmObjects = mExternal._mbmObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._mbmObjectsForRestore.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._mbmObjectsForRestore.Clear();
            }

        }

        /// <summary>
        /// Checks the KNX cells, then, unless they gave ERROR, the Modbus cells, then the
        /// conversion cells. Results are compared by enum value and the larger one wins: with KNX
        /// OK and Modbus ERROR, the Modbus message and ERROR are returned. The conversion result is
        /// compared with the Modbus result, not the KNX one.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation valExcelRow = RowValidation.OK;
            DataGridViewRow tempForCheck = new DataGridViewRow();
            int tmp;
            for (int ci = 0; ci < mInternal.GetInternalCols().Count; ci++)
            {
                DataGridViewCell newCell = (DataGridViewCell)row.Cells[ci].Clone();
                newCell.Value = row.Cells[ci].Value;
                tempForCheck.Cells.Add(newCell);
                newCell.ReadOnly = false;
            }
            valExcelRow = mInternal.CheckThisExcelRow(tempForCheck, out errorMessage, out tmp);
            if (valExcelRow != RowValidation.ERROR)
            {
                tempForCheck = new DataGridViewRow();
                for (int ci = mInternal.GetInternalCols().Count; ci < (mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count); ci++)
                {
                    DataGridViewCell newCell = (DataGridViewCell)row.Cells[ci].Clone();
                    newCell.Value = row.Cells[ci].Value;
                    tempForCheck.Cells.Add(newCell);
                    newCell.ReadOnly = false;
                }
                string externalError;
                RowValidation tempResult = mExternal.CheckThisExcelRow(tempForCheck, out externalError, out tmp);
                if (tempResult > valExcelRow)
                {
                    errorMessage = externalError;
                    return tempResult;
                }
                RowValidation tempResult2 = CheckConversionRowIntegrity(row);
                if (tempResult2 > tempResult)
                {
                    return tempResult2;
                }
            }
            return valExcelRow;
        }

        #endregion

        #region Signals Extra Forms Delegates

        #region MAIN INTERNAL FORM
        private void UpdateMAPIdx(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Dispatches on the control's Name and raises UpdateNeedSave only when the stored value
        /// really changes; the new value is assigned in every case.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool needUpdate = false;
            switch (ctrl.Name)
            {
                case "tb_physicalAddress":
                    int pa = ConvertStringToPhysicalKNXAddress(ctrl.Text);
                    if (mInternal.physicalAddress != pa)
                    {
                        needUpdate = true;
                    }
                    mInternal.physicalAddress = pa;
                    break;
                case "cb_useExtAddresses":
                    CheckBox cb_useExtAddresses = (CheckBox)ctrl;
                    if (mInternal.useExtendedAddresses != cb_useExtAddresses.Checked)
                    {
                        needUpdate = true;
                    }
                    mInternal.useExtendedAddresses = cb_useExtAddresses.Checked;
                    break;
                default:
                    break;
            }
            if (needUpdate)
                UpdateNeedSave(sender, e);

        }
        #endregion

        #region MAIN EXTERNAL FORM
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool needUpdate = false;
            switch (ctrl.Name)
            {
                case "rb_typeRTU":
                    RadioButton rb_typeRTU = (RadioButton)ctrl;
                    // needUpdate is set when the match between the stored media and this button
                    // differs from its checked state. With media 1, checking RTU gives true ==
                    // true and flags a change; with media 0, checking RTU gives false == true and
                    // flags none.
                    if ((mExternal.media != 0) == rb_typeRTU.Checked)
                        needUpdate = true;
                    if (rb_typeRTU.Checked)
                        mExternal.media = 0;
                    break;
                case "rb_typeTCP":
                    RadioButton rb_typeTCP = (RadioButton)ctrl;
                    if ((mExternal.media != 1) == rb_typeTCP.Checked)
                        needUpdate = true;
                    if (rb_typeTCP.Checked)
                        mExternal.media = 1;
                    break;
                case "rb_typeBoth":
                    RadioButton rb_typeBoth = (RadioButton)ctrl;
                    if ((mExternal.media != 2) == rb_typeBoth.Checked)
                        needUpdate = true;
                    if (rb_typeBoth.Checked)
                        mExternal.media = 2;
                    break;
                case "cb_baudrate":
                    ComboBox cb_baud = (ComboBox)ctrl;
                    // The combo box text is converted on each check; non-numeric text throws, and
                    // that is not caught here.
                    if (mExternal.baudRate != Convert.ToInt32(cb_baud.Text))
                        needUpdate = true;
                    mExternal.baudRate = Convert.ToInt32(cb_baud.Text);
                    break;
                case "cb_dataBits":
                    ComboBox cb_data = (ComboBox)ctrl;
                    if (mExternal.dataBits != Convert.ToInt32(cb_data.Text))
                        needUpdate = true;
                    mExternal.dataBits = Convert.ToInt32(cb_data.Text);
                    break;
                case "cb_parity":
                    ComboBox cb_parity = (ComboBox)ctrl;
                    if (mExternal.parity != cb_parity.SelectedIndex)
                        needUpdate = true;
                    mExternal.parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox cb_stopBits = (ComboBox)ctrl;
                    if (mExternal.stopBits != Convert.ToInt32(cb_stopBits.Text))
                        needUpdate = true;
                    mExternal.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;
                case "nb_timeInterFrame":
                    // The numeric box value is compared as it is, but stored truncated to int.
                    NumericBoxEx nb_interframe = (NumericBoxEx)sender;
                    if (mExternal.timeInterFrame != nb_interframe.Value)
                        needUpdate = true;
                    mExternal.timeInterFrame = (int)nb_interframe.Value;
                    break;
                // Index 0 to 3 set 8 data bits with no, even or odd parity and one stop bit, or
                // with no parity and two stop bits. This case leaves needUpdate false, so it does
                // not raise UpdateNeedSave by itself.
                case "cb_dataType":
                    ComboBox cb_dataType = (ComboBox)ctrl;
                    if (cb_dataType.SelectedIndex == 0)
                    {
                        mExternal.dataBits = 8;
                        mExternal.stopBits = 1;
                        mExternal.parity = (int)SerialParity.NONE;
                    }
                    else if (cb_dataType.SelectedIndex == 1)
                    {
                        mExternal.dataBits = 8;
                        mExternal.stopBits = 1;
                        mExternal.parity = (int)SerialParity.EVEN;
                    }
                    else if (cb_dataType.SelectedIndex == 2)
                    {
                        mExternal.dataBits = 8;
                        mExternal.stopBits = 1;
                        mExternal.parity = (int)SerialParity.ODD;
                    }
                    else if (cb_dataType.SelectedIndex == 3)
                    {
                        mExternal.dataBits = 8;
                        mExternal.stopBits = 2;
                        mExternal.parity = (int)SerialParity.NONE;
                    }
                    break;
                case "cb_enablePollRecords":
                    CheckBox cb_enablePollRecords = (CheckBox)sender;
                    if (mExternal.enabledPollRecords != cb_enablePollRecords.Checked)
                        needUpdate = true;
                    mExternal.enabledPollRecords = cb_enablePollRecords.Checked;
                    break;
                case "cb_pollAfterWrite":
                    CheckBox cb_pollAfterWrite = (CheckBox)sender;
                    if (mExternal.pollAfterWrite != cb_pollAfterWrite.Checked)
                        needUpdate = true;
                    mExternal.pollAfterWrite = cb_pollAfterWrite.Checked;
                    break;
                case "cb_addReadSignal":
                    CheckBox cb_addReadSignal = (CheckBox)sender;
                    if (mExternal.pollEnableReadSignal != cb_addReadSignal.Checked)
                        needUpdate = true;

                    // Called before pollEnableReadSignal is updated, so oldStatus holds the
                    // previous setting and an unchanged value does nothing.
                    AddCurrentReadSignal(newStatus: cb_addReadSignal.Checked, oldStatus: mExternal.pollEnableReadSignal);

                    mExternal.pollEnableReadSignal = cb_addReadSignal.Checked;
                    break;
                case "nb_deadband":
                    NumericBoxEx nb_deadband = (NumericBoxEx)sender;
                    if (mExternal.deadband != (float)nb_deadband.Value)
                        needUpdate = true;
                    mExternal.deadband = (float)nb_deadband.Value;
                    break;
                default:
                    break;
            }
            if (needUpdate)
                UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Turning the option on inserts a "Slave Currently Read" pair with config ID 0 and a
        /// Modbus object bound to no device (deviceIndex -1), shifting the other config IDs first.
        /// Turning it off deletes every virtual Modbus object without a device, highest config ID
        /// first. Both paths mark the project modified and rebuild the grid.
        /// </summary>
        private void AddCurrentReadSignal(bool newStatus, bool oldStatus)
        {
            if (newStatus == oldStatus)
                return;
            if (newStatus)
            {
                int index = 0;
                int increment = 1;
                mInternal.IncrementIdxConfig(index - 1, increment);
                mExternal.IncrementIdxConfig(index - 1, increment);
                mInternal.CreateKNXObject(0, 0, "5.010: counter pulses (0..255)", "Slave Currently Read", true, true, false, true, true, true, 3, 0, "0/0/1", "", true, true);
                mExternal.CreateMBMObject(0, 0, 0, -1, -1, -1, -1, -1, 0xFF, -1, 0, -1, true, true);
                //Update counts
                mInternal.objectsCount++;
                mExternal.objectsCount++;
                // Sorting by config ID brings the new pair with ConfigID 0 to the front of both
                // lists.
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._mbmObjects = mExternal._mbmObjects.OrderBy(x => x.configID).ToList();
            }
            else
            {
                var toDelete = mExternal._mbmObjects.Where(x => x.deviceIndex == -1 && x.isVirtual).ToList().OrderByDescending(k => k.configID).ToList();
                foreach (var object2Delete in toDelete)
                {
                    DeleteObject(object2Delete.configID);
                }
            }
            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Replaces the stored device with a copy of the sender. NodeIndex 0 selects the RTU list;
        /// otherwise NodeIndex - 1 selects the TCP node. In both lists device.Index is used as the
        /// position, so it must match. Args[0] decides whether the save flag and grid are
        /// refreshed.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            MbmDevice device = new MbmDevice((MbmDevice)sender);
            bool updateGrid = (bool)((MyEventArgs)e).Args[0];

            //Change the device
            if (device.NodeIndex == 0)
            {
                mExternal._rtuDevices[device.Index] = device;
            }
            else
            {
                mExternal._tcpNodes[device.NodeIndex - 1].ContainedDevices[device.Index] = device;
            }

            if (updateGrid)
            {
                //Show the project as have been modified
                UpdateNeedSave("", e);
                //Update the signals grid view
                UpdateSignalsGridView("", e);
            }

        }

        /// <summary>
        /// Appends the device, then adds a comm-error pair whose Modbus object uses the device's
        /// NodeIndex as port and its Index as device index. The objects find the device again only
        /// when Index equals the device's position in the list it was added to.
        /// </summary>
        private void AddDevice(object sender, EventArgs e)
        {
            MbmDevice device = new MbmDevice((MbmDevice)sender);
            bool updateGrid = (bool)((MyEventArgs)e).Args[0];

            //Add the device
            if (device.NodeIndex == 0)
            {
                mExternal._rtuDevices.Add(device);
            }
            else
            {
                mExternal._tcpNodes[device.NodeIndex - 1].ContainedDevices.Add(device);
            }

            //Add a virtual object comm error
            int nodeIndex = device.NodeIndex;
            int deviceIndex = device.Index;
            mInternal.CreateKNXObject(mInternal._knxObjects.Count, mInternal._knxObjects.Count, "1.005: alarm", "Comm Error Device " + deviceIndex.ToString(), false, true, false, false, true, false, 3, 0, null, "", true, true);
            mInternal.objectsCount++;
            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, nodeIndex, deviceIndex, 255, 255, -1, 99, 255, -1, 0, -1, true, true);
            mExternal.objectsCount++;

            if (updateGrid)
            {
                //Show the project as have been modified
                UpdateNeedSave("", e);
                //Update the signals grid view
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Adds the new device with its comm-error pair, then copies every non-virtual object of
        /// the source device given in Args[1] and binds the copies to the new device. Args[0]
        /// decides whether the save flag and grid are refreshed.
        /// </summary>
        private void CloneDevice(object sender, EventArgs e)
        {
            MbmDevice device2Add = new MbmDevice((MbmDevice)sender);
            MyEventArgs args = (MyEventArgs)e;
            bool updateGrid = (bool)args.Args[0];
            var clonedDevice = new MbmDevice((MbmDevice)((MyEventArgs)e).Args[1]);

            //Add the device
            if (device2Add.NodeIndex == 0)
            {
                mExternal._rtuDevices.Add(device2Add);
            }
            else
            {
                mExternal._tcpNodes[device2Add.NodeIndex - 1].ContainedDevices.Add(device2Add);
            }

            //Add a virtual object comm error
            int nodeIndex = device2Add.NodeIndex;
            int deviceIndex = device2Add.Index;
            mInternal.CreateKNXObject(mInternal._knxObjects.Count, mInternal._knxObjects.Count, "1.005: alarm", "Comm Error Device " + deviceIndex.ToString(), false, true, false, false, true, true, 3, 0, null, "", true, true);
            mInternal.objectsCount++;
            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, nodeIndex, deviceIndex, 255, 255, -1, 99, 255, -1, 0, -1, true, true);
            mExternal.objectsCount++;

            //Now clone the objects and add them to the project
            var objectsToClone = mExternal._mbmObjects.Where(x => x.deviceIndex == clonedDevice.Index && x.port == clonedDevice.NodeIndex && x.isVirtual == false).ToList();
            foreach (var mbmObject in objectsToClone)
            {
                // The KNX partner is looked up by configID used as a list index, which holds
                // because ConfigID equals list position.
                var knxObject = new KnxComObject(mInternal._knxObjects[mbmObject.configID]);
                int newIdx = mInternal._knxObjects.Count;
                mInternal.CreateKNXObject(newIdx, newIdx, ConvertDPTValueToString(knxObject.Dpt), knxObject.Description, knxObject.U, knxObject.T, knxObject.Ri, knxObject.W, knxObject.R, knxObject.Enabled, knxObject.Priority, knxObject.UpdateGA, knxObject.SendingGA.AddressString, "", false, false);
                mInternal.objectsCount++;
                //Add the devices
                var newKnxObject = new KnxComObject(mInternal._knxObjects[mInternal._knxObjects.Count - 1]);
                // The new objects take the source objects' FilterIDs and OperationIDs lists, so
                // both pairs carry the same conversions.
                newKnxObject.FilterIDs = knxObject.FilterIDs;
                newKnxObject.OperationIDs = knxObject.OperationIDs;
                mInternal._knxObjects[mInternal._knxObjects.Count - 1] = newKnxObject;

                //Create the modbus object
                mExternal.CreateMBMObject(newIdx, newIdx, nodeIndex, deviceIndex, (int)mbmObject.readFunc, (int)mbmObject.writeFunc, mbmObject.dataLength, (int)mbmObject.format, mbmObject.byteOrder, mbmObject.bit, mbmObject.numOfBits, mbmObject.address, false, false);
                var newMbmObject = new MbmObject(mExternal._mbmObjects[mExternal._mbmObjects.Count - 1]);
                newMbmObject.filterIDs = mbmObject.filterIDs;
                newMbmObject.operationIDs = mbmObject.operationIDs;
                mExternal._mbmObjects[mExternal._mbmObjects.Count - 1] = newMbmObject;
                mExternal.objectsCount++;
            }

            if (updateGrid)
            {
                //Show the project as have been modified
                UpdateNeedSave("", e);
                //Update the signals grid view
                UpdateSignalsGridView("", e);
            }

        }

        /// <summary>
        /// Adds the device from Args[0] and a "Comm Error" pair, merges the template's filters and
        /// operations into the project, then creates one pair for each template object that is
        /// enabled or for all of them when ImportDisabled is set. Imported KNX objects are always
        /// created enabled.
        /// </summary>
        public override void AddTemplate(object sender, EventArgs e)
        {
            ModbusTemplate template = (ModbusTemplate)sender;
            MbmDevice device = new MbmDevice((MbmDevice)((MyEventArgs)e).Args[0]);

            if (device.NodeIndex == 0)
            {
                mExternal._rtuDevices.Add(device);
            }
            else
            {
                mExternal._tcpNodes[device.NodeIndex - 1].ContainedDevices.Add(device);
            }

            int nodeIndex = device.NodeIndex;
            int deviceIndex = device.Index;

            //Add a virtual object comm error
            mInternal.CreateKNXObject(mInternal._knxObjects.Count, mInternal._knxObjects.Count, "1.001: switch", "Comm Error", true, false, false, true, false, true, 3, 0, null, "", true, true);
            mInternal.objectsCount++;
            mExternal.CreateMBMObject(mExternal._mbmObjects.Count, mExternal._mbmObjects.Count, nodeIndex, deviceIndex, 255, 255, 1, 99, 255, -1, 0, -1, true, true);
            mExternal.objectsCount++;

            // The template's lists are passed to the merge step before this loop reads their
            // FilterIDs and OperationIDs. The loop runs over the Modbus list and reads the KNX
            // list with the same index, so the two must be the same length.
            List<MbmObject> tempMBMObjects = template.MBMObjects;
            List<KnxComObject> tempKNXObjects = template.KNXObjects;

            //Parse conversions
            AddTemplateConversionsToProject(template, tempMBMObjects, tempKNXObjects);

            for (int i = 0; i < tempMBMObjects.Count; i++)
            {
                int newIdx = mInternal._knxObjects.Count;
                if (tempKNXObjects[i].Enabled || template.ImportDisabled)
                {
                    mInternal.CreateKNXObject(newIdx, newIdx, ConvertDPTValueToString(tempKNXObjects[i].Dpt), tempKNXObjects[i].Description, tempKNXObjects[i].U, tempKNXObjects[i].T, tempKNXObjects[i].Ri, tempKNXObjects[i].W, tempKNXObjects[i].R, true, tempKNXObjects[i].Priority, tempKNXObjects[i].UpdateGA, tempKNXObjects[i].SendingGA.AddressString, "", false, false);
                    //Add the devices

                    var newObject = new KnxComObject(mInternal._knxObjects[mInternal._knxObjects.Count - 1]);
                    newObject.FilterIDs = tempKNXObjects[i].FilterIDs;
                    newObject.OperationIDs = tempKNXObjects[i].OperationIDs;
                    mInternal._knxObjects[mInternal._knxObjects.Count - 1] = newObject;

                    mInternal.objectsCount++;
                    mExternal.CreateMBMObject(newIdx, newIdx, nodeIndex, deviceIndex, (int)tempMBMObjects[i].readFunc, (int)tempMBMObjects[i].writeFunc, tempMBMObjects[i].dataLength, (int)tempMBMObjects[i].format, tempMBMObjects[i].byteOrder, tempMBMObjects[i].bit, tempMBMObjects[i].numOfBits, tempMBMObjects[i].address, false, false);
                    var newMbmObject = new MbmObject(mExternal._mbmObjects[mExternal._mbmObjects.Count - 1]);
                    newMbmObject.filterIDs = tempMBMObjects[i].filterIDs;
                    newMbmObject.operationIDs = tempMBMObjects[i].operationIDs;
                    mExternal._mbmObjects[mExternal._mbmObjects.Count - 1] = newMbmObject;
                    mExternal.objectsCount++;
                }
            }

            //Update the interface
            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);

        }

        /// <summary>
        /// For each template filter, finds an equal project filter or appends it, then hands
        /// template index i and project index idx to both sides' update helpers; operations follow
        /// the same way with the last argument false. If template filter 0 matches project filter
        /// 4, the helpers get 0 and 4; if it is new and the project holds 6 filters, idx becomes 6.
        /// </summary>
        private void AddTemplateConversionsToProject(ModbusTemplate template, List<MbmObject> tempMBMObjects, List<KnxComObject> tempKNXObjects)
        {
            List<int> impactedKnxObjs = new List<int>();
            List<int> impactedMbmObjs = new List<int>();
            for (int i = 0; i < template.Filters.Count; i++)
            {
                int idx = -1;
                if (JalvirixConversion.ConversionContained(template.Filters[i], mFilters, out idx))
                {
                    JalvirixKnx.UpdateConversionIdxObjects(i, idx, tempKNXObjects, impactedKnxObjs, true);
                    JalvirixMb.UpdateConversionIdxObjects(i, idx, tempMBMObjects, impactedMbmObjs, true);
                }
                else
                {
                    mFilters.Add(template.Filters[i]);
                    idx = mFilters.Count - 1;
                    JalvirixKnx.UpdateConversionIdxObjects(i, idx, tempKNXObjects, impactedKnxObjs, true);
                    JalvirixMb.UpdateConversionIdxObjects(i, idx, tempMBMObjects, impactedMbmObjs, true);
                }
            }
            // The lists of updated objects are shared within one pass and cleared between the
            // filter pass and the operation pass.
            impactedKnxObjs.Clear();
            impactedMbmObjs.Clear();
            for (int i = 0; i < template.Operations.Count; i++)
            {
                int idx = -1;
                if (JalvirixConversion.ConversionContained(template.Operations[i], mOperations, out idx))
                {
                    JalvirixKnx.UpdateConversionIdxObjects(i, idx, tempKNXObjects, impactedKnxObjs, false);
                    JalvirixMb.UpdateConversionIdxObjects(i, idx, tempMBMObjects, impactedMbmObjs, false);

                }
                else
                {
                    mOperations.Add(template.Operations[i]);
                    idx = mOperations.Count - 1;
                    JalvirixKnx.UpdateConversionIdxObjects(i, idx, tempKNXObjects, impactedKnxObjs, false);
                    JalvirixMb.UpdateConversionIdxObjects(i, idx, tempMBMObjects, impactedMbmObjs, false);
                }
            }

        }

        /// <summary>
        /// Builds a template from copies of the object, filter and operation lists. A success
        /// message is shown only when GenerateTemplate returns true; a failure shows nothing here.
        /// </summary>
        private void CreateTemplate(object sender, EventArgs e)
        {
            MbmDevice device2Convert = new MbmDevice((MbmDevice)sender);
            ModbusTemplate template = new ModbusTemplate();

            if (template.GenerateTemplate(device2Convert, mInternal._knxObjects.ToList(), mExternal._mbmObjects.ToList(), mFilters.ToList(), mOperations.ToList()))
            {
                MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Protocols.MB.External.Resources.export_template_success, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Deletes the device's virtual objects, removes the device, then fixes the remaining
        /// Modbus objects. Objects on the same port and device lose their binding (device and port
        /// -1). Objects on the same port with a higher device index move down by one, matching the
        /// RemoveAt shift: removing device 1 on port 2 turns device 3 into device 2. Other ports
        /// are untouched.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            MbmDevice deletedDevice = new MbmDevice((MbmDevice)sender);
            bool updateGrid = (bool)((MyEventArgs)e).Args[0];

            //Remove the object that referenced the device
            var toDelete = mExternal._mbmObjects.Where(x => x.isVirtual && x.deviceIndex == deletedDevice.Index && x.port == deletedDevice.NodeIndex).ToList().OrderByDescending(k => k.configID).ToList();
            // These are deleted in descending configID order, because DeleteObject renumbers
            // everything after the removed index.
            foreach (var de in toDelete)
            {
                DeleteObject(de.configID);
            }

            //Remove the device itself
            DeleteDevice(deletedDevice);

            //Now update the rest of the objects
            for (int i = 0; i < mExternal._mbmObjects.Count; i++)
            {
                MbmObject mbmTemp = new MbmObject(mExternal._mbmObjects[i]);
                // Objects without a device (deviceIndex -1) are skipped, so they keep their port.
                if (mbmTemp.deviceIndex != -1) //If is not an internal object
                {
                    if (mbmTemp.port == deletedDevice.NodeIndex && mbmTemp.deviceIndex == deletedDevice.Index)
                    {
                        //Remove index, because was assigned to a deleted device
                        mbmTemp.deviceIndex = -1;
                        mbmTemp.port = -1;
                    }
                    else if (mbmTemp.port == deletedDevice.NodeIndex && mbmTemp.deviceIndex > deletedDevice.Index)
                    {
                        //It is an object assigned in the same node with a greater device index, decrement.
                        mbmTemp.deviceIndex--;
                    }
                }
                mExternal._mbmObjects[i] = mbmTemp;
            }

            if (updateGrid)
            {
                //Show the project as have been modified
                UpdateNeedSave("", e);
                //Update the signals grid view
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// NodeIndex 0 removes from the RTU list, otherwise from TCP node NodeIndex - 1, with Index
        /// as the position in either list.
        /// </summary>
        private void DeleteDevice(MbmDevice deletedDevice)
        {
            if (deletedDevice.NodeIndex == 0)
                mExternal._rtuDevices.RemoveAt(deletedDevice.Index);
            else
                mExternal._tcpNodes[deletedDevice.NodeIndex - 1].ContainedDevices.RemoveAt(deletedDevice.Index);
        }
        /// <summary>
        /// Replaces the whole node list with copies sent by the form, each with a new
        /// ContainedDevices list holding the same devices.
        /// </summary>
        private void ModifyTCPNode(object sender, EventArgs e)
        {
            List<MbmTcpNode> mbmNodes = (List<MbmTcpNode>)sender;
            mExternal._tcpNodes.Clear();
            foreach (MbmTcpNode item in mbmNodes)
            {
                MbmTcpNode nodeAdded = new MbmTcpNode(item);
                nodeAdded.ContainedDevices = new List<MbmDevice>(item.ContainedDevices.ToList());
                mExternal._tcpNodes.Add(nodeAdded);
            }
            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Removes the node, deletes the virtual objects on its port (index plus one, so deleting
        /// node 0 clears port 1) from the highest config ID down, then lets the Modbus side update
        /// the remaining nodes and objects.
        /// </summary>
        private void DeleteTCPNode(object sender, EventArgs e)
        {
            int indexDeleted = (int)sender;
            //Delete the node object
            mExternal._tcpNodes.RemoveAt(indexDeleted);

            //Remove the object that referenced the device
            var toDelete = mExternal._mbmObjects.Where(x => x.isVirtual && x.port == indexDeleted + 1).ToList().OrderByDescending(k => k.configID).ToList();
            foreach (var de in toDelete)
            {
                DeleteObject(de.configID);
            }

            //Delete the devices associated
            mExternal.UpdateTCPNodesAfterDelete(indexDeleted);

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The new node always starts without devices, whatever the sender's node contained.
        /// </summary>
        private void AddTCPNode(object sender, EventArgs e)
        {
            MbmTcpNode nodeToAdd = new MbmTcpNode((MbmTcpNode)sender);
            nodeToAdd.ContainedDevices = new List<MbmDevice>();
            mExternal._tcpNodes.Add(nodeToAdd);

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The sender is the new media value (0 RTU, 1 TCP, 2 both, as in UpdateInfoExternal).
        /// </summary>
        private void ModifyMedia(object sender, EventArgs e)
        {
            int mediaType = (int)sender;
            mExternal.media = mediaType;
            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The poll record dialog opens only after a full CheckProject passes; otherwise a message
        /// gives the 1-based number of the failing object. PreXBLActions then rebuilds the enabled
        /// lists and poll records the dialog reads; its failure is only logged. The save flag and
        /// grid are refreshed even when the dialog is cancelled.
        /// </summary>
        private void ManagePollRecords(object sender, EventArgs e)
        {
            int index = -1;
            if (!CheckProject(ref index, false, out ErrorCheckProject error, out string errorMessage))
            {
                MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Resources.message_projectNOK + " " + errorMessage + ". " + Resources.message_CheckObject + " " + (index + 1).ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                if (!PreXBLActions(out errorMessage))
                    JalvirixLog.WriteError(errorMessage, 0);
                using (frmPollRecords frm = new frmPollRecords(mExternal))
                {
                    frm.ShowDialog();
                    if (frm.DialogResult == DialogResult.OK)
                    {
                        mExternal.pollRecordMaxReg = frm.max_data;
                        mExternal.pollRecordMissReg = frm.missing_registers;
                    }
                }
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }

        }

        #endregion

        #endregion

        #region Custom_Methods
        /// <summary>
        /// KNX column indexes start at 0, and Modbus column indexes are shifted by
        /// mInternal.columnsCount, the same layout used by the rows.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int offset = 0;
            mInternal.GetVisibleColumns(visibleCols, offset);
            offset += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, offset);
            return visibleCols;
        }

        /// <summary>
        /// Adds the conversion column headers only when ConversionsEnabled returns true; otherwise
        /// the list is empty.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> columnsToAdd = new List<DataGridViewColumn>();
            if (ConversionsEnabled())
            {
                columnsToAdd.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return columnsToAdd;
        }

        /// <summary>
        /// Shows the physical address in its text form and the extended-address setting on the KNX
        /// form.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _formInternal)
        {
            frmInternalKNX formKNX = (frmInternalKNX)_formInternal;
            formKNX.tb_physicalAddress.Text = ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            formKNX.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;
        }
        public override void LoadExternalConfigOptions(Control _formExternal)
        {
            frmExternalMBM formMBM = (frmExternalMBM)_formExternal;
            mExternal.LoadFormOptions(formMBM);
        }

        /// <summary>
        /// value is cast to string and throws if it is not one. Columns at or beyond
        /// mInternal.columnsCount always return two spaces.
        /// </summary>
        public override string GetButtonValue(object value, int columnIndex)
        {
            string valueFlag = "  "; //External object (always empty)
            string strValue = (string)value;
            if (columnIndex < mInternal.columnsCount)
            {
                valueFlag = mInternal.GetNextFlagValue(strValue, columnIndex);
            }
            return valueFlag;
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
        /// Hides cb_autoBacName and b_autoEnumBacInstance and wires the register and group-address
        /// auto-enumeration events to this class's handlers.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            dgv.cb_autoBacName.Visible = false;
            dgv.b_autoEnumBacInstance.Visible = false;
            dgv.AutoEnumRegister += AutoEnumRegister;
            dgv.AutoEnumKNX += AutoEnumKNX;
            return dgv;
        }

        /// <summary>
        /// A change in the Modbus format column reopens the bit and bit length columns, because
        /// CheckThisRowSpecific locks one set or the other depending on the format.
        /// </summary>
        internal override bool RequireEnableColumns(int colIndex, out List<int> colsToEnable)
        {
            colsToEnable = new List<int>();
            //In Modbus, for data format change modify the min allowed range of the bit
            if (colIndex == mInternal.columnsCount + mExternal.COL_FORMAT)
            {
                colsToEnable.Add(mInternal.columnsCount + mExternal.COL_BIT);
                colsToEnable.Add(mInternal.columnsCount + mExternal.COL_BITLENGHT);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handler to the auto enumerate register signal
        /// </summary>
        /// <param name="sender"></param>Struct containing auto enum configuration
        /// <param name="e"></param>Object  from list containing range of cells to modify auto enumerate
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            // The sender carries the start index and increment, and Args[0] the selected cells;
            // the save flag is raised only when the Modbus side reports a change.
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];

            bool changesMade = mExternal.AutoEnumRegisters(autoEnum.StartIndex, autoEnum.Increment, selectedCells, mInternal.columnsCount);

            if (!changesMade)
                return;

            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Handler to the auto enumerate group address signal
        /// </summary>
        /// <param name="sender"></param>Struct containing auto enum configuration
        /// <param name="e"></param>Object  from list containing range of cells to modify auto enumerate
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            // Same pattern as AutoEnumRegister, with a start group address, an increment and a
            // level passed to the KNX side.
            KnxAutoEnumStruct autoEnum = (KnxAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];

            bool changesMade = mInternal.AutoEnumGroupAddresses(autoEnum.StartAddress, autoEnum.Increment, autoEnum.Level, selectedCells, mInternal.columnsCount);

            if (!changesMade)
                return;

            UpdateNeedSave(sender, e);
        }

        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            // Swaps the signal numbers of the two rows in cell 0 and in the first Modbus cell:
            // moving row 5 above row 4 leaves 4 in the moved row and 5 in the other.
            int indexSignal = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            dataGridViewRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = indexSignal.ToString();
            prevRow.Cells[mInternal.columnsCount].Value = indexSignal.ToString();
        }
        /// <summary>
        /// Columns past both protocol ranges, such as the conversion cells, always allow editing
        /// several rows at once.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowedMulti = true;
            if (columnIndex < mInternal.columnsCount)
            {
                allowedMulti = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                allowedMulti = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return allowedMulti;
        }

        /// <summary>
        /// Depends only on the Modbus device's state, not on the KNX Enabled flag.
        /// </summary>
        public override bool IsEnabledObject(int objectId)
        {
            if (mExternal.IsEnabledDevice(mExternal._mbmObjects[objectId]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both checks always run when the KNX one passes. The Modbus side gets the column shifted
        /// by mInternal.columnsCount, so a KNX column 2 with 12 KNX columns reaches it as -10.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;
            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount))
                return false;
            return true;
        }

        public override QuameTix.Protocols.InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                if (new Version(connectedDevice.appVersion) < new Version("1.0.4.0"))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message, 0);
                return true;
            }
        }

        /// <summary>
        /// A border is drawn where the device index changes between lastIndex and objIndex.
        /// objIndex equal to the list length returns false, and any exception, such as an index out
        /// of range, is logged and returns false.
        /// </summary>
        public override bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            try
            {
                if (objIndex == mExternal._mbmObjects.Count)
                    return false;
                if (mExternal._mbmObjects[objIndex].deviceIndex != mExternal._mbmObjects[lastIndex].deviceIndex)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Check the signals list row integrity. Case towards cell being edited.
        /// </summary>
        /// <param name="tempDataRow"></param>
        /// <param name="indexChanged"></param>
        /// <param name="isCorrect"></param>
        /// <returns></returns>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // The KNX side checks its cells and may clear isCorrect; the returned row replaces the
            // one passed in.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }
        /// <summary>
        /// Routes the check to the side that owns the column, shifting Modbus columns by
        /// mInternal.columnsCount; columns past both ranges are accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation valid = RowValidation.OK;
            //Internal cells
            if (colIndex < mInternal.columnsCount)
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out valid);
            //External cells
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out valid);
            return true;
        }

        /// <summary>
        /// Defines if custom cells will be enabled for the drawitem event at the main form.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        internal override bool EnableCustomDGVComboBoxDrawItem(int columnIndex)
        {
            // Only the KNX DPT combo box column is drawn by the main form's custom drawing.
            if (columnIndex == mInternal.COL_DPT)
                return true;
            return false;
        }

        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {

            // With HideDisabledRows set, rows whose Modbus device is disabled are hidden;
            // otherwise every row is shown.
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._mbmObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
        #endregion
    }
}
