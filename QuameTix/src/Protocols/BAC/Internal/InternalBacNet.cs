/*
 * Holds the settings of a BACnet server device (name, media, password, instance, BACnet/IP and
 * MS/TP parameters, object lists, state texts, value maps, alarm and fault values) and turns them
 * into a tree of XblNode elements. CreateInternalXBLNode is the entry point: it calls one builder
 * per section, attaches the results under one parent node in a fixed order, and then has XBLParser
 * recompute lengths and data from the children. Optional sections return null when their source
 * list is empty and are then left out. The builders read the public fields directly. Several lists
 * they use (the enabled objects, enabled state values, object ID table, alarm and fault values)
 * are not created by the constructor, so they must hold lists before serialization. Any exception
 * is logged and turned into a false result with a resource error message.
 */
using QuameTix.Forms;
using QuameTix.Forms.Controls;
using QuameTix.JalvirixUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNet : InternalProtocol
    {
        #region Public variables
        /// <summary>
        /// Column indexes of the signal grid, numbered 0 to 11 with no gaps; columnsCount below is
        /// 12, one past the last index.
        /// </summary>
        public const int _COL_CONFIGID = 0;
        public const int _COL_ENABLED = 1;
        public const int _COL_DESCRIPTION = 2;
        public const int _COL_BACNAME = 3;
        public const int _COL_BACTYPE = 4;
        public const int _COL_BACID = 5;
        public const int _COL_UNITS = 6;
        public const int _COL_NC = 7;
        public const int _COL_MAPVALUE = 8;
        public const int _COL_NUMSTATES = 9;
        public const int _COL_RELDEFAULT = 10;
        public const int _COL_COVINCREMENT = 11;

        /// <summary>
        /// Passed as both limits to ConvertStringToByteArrayNull for every state text in
        /// CreateBACLUTsXBLNode.
        /// </summary>
        public const int MAX_LENGTH_STATETEXT = 24; //Limit on BACnet Stack is 24
        /// <summary>
        /// The password node is built with this value and one more as its two limits (20 and 21).
        /// </summary>
        public const int MAX_LENGTH_PWD = 20;
        public const int MAX_TIMEVALUES = 12;
        public const int MAX_EXCEPTIONS = 16;
        public const int MAX_BACINSTANCE = 4194302;
        /// <summary>
        /// Descriptions are truncated to this many by TypeUtils.GetStringWithTruncate and then
        /// converted with this value as both limits.
        /// </summary>
        public const int MAX_TOTAL_BYTES_DESCRIPTION = 255;

        /// <summary>
        /// Written in CreateInternalXBLNode by ConvertStringToByteArrayFixLen with maxBacNameLength
        /// and maxBacNameLength + 1 as limits.
        /// </summary>
        public string devName;
        /// <summary>
        /// Written as a single byte by Convert.ToByte, 1 for true and 0 for false.
        /// </summary>
        public bool media;
        public string password;
        /// <summary>
        /// Cast to uint, passed through XBLParser.ReverseBytes and written as 4 bytes; a negative
        /// value wraps when cast.
        /// </summary>
        public int devInstance;
        public int objectsCount;
        /// <summary>
        /// Object name selection: forceName and useDefaultName take precedence and write Name
        /// alone, and autoBacName prepends Prefix only when neither is set.
        /// </summary>
        public bool autoBacName;
        public bool useDefaultName;
        public bool forceName;
        public bool mstpDisabled;
        public BACInstanceMode instanceMode;
        /// <summary>
        /// Serialized as 2 bytes after XBLParser.ReverseBytes.
        /// </summary>
        public ushort udpPort;
        public bool foreignDevice;
        /// <summary>
        /// Parsed with IPAddress.Parse every time the IP node is built, even when foreignDevice is
        /// false, so a null or malformed value throws and makes CreateInternalXBLNode return false.
        /// </summary>
        public string bbmdIP;
        /// <summary>
        /// Cast to UInt16 before byte reversal, so a negative value wraps.
        /// </summary>
        public short registrationTTL;
        /// <summary>
        /// The BDT block is appended to the IP node only when this is true and _BDTTable has at
        /// least one row.
        /// </summary>
        public bool isBBMD;
        /// <summary>
        /// Each MS/TP value is reduced to the first byte of its BitConverter output, so values
        /// above 255 lose their higher bytes.
        /// </summary>
        public short maxMasters;
        public short maxInfoFrames;
        public int macAddress;
        public short baudRate;
        /// <summary>
        /// Serialization reads _enabledBacObjects, not this list.
        /// </summary>
        public List<BACNetSrvObject> _bacObjects;
        /// <summary>
        /// Searched by ObjectID for each entry of _bacObjectIdTable, and counted into the object
        /// array size.
        /// </summary>
        public List<BACNetSrvObject> _enabledBacObjects;
        public List<BACNetSrvObject> _bacObjectsForRestore;
        /// <summary>
        /// Sets the order of the serialized object list: array slot i is built from entry i's
        /// objectID.
        /// </summary>
        public List<BACNetObjectIDStruct> _bacObjectIdTable;
        /// <summary>
        /// Matched only when an ID is not in _enabledBacObjects; these entries get a 2-byte
        /// external ID and a conversion byte that is always present.
        /// </summary>
        public List<BACNetSrvObject> _errorSignals;
        /// <summary>
        /// Both enabled state lists are re-sorted by Index and replaced every time the LUT node is
        /// built.
        /// </summary>
        public List<MultiStatesConfigObject> _multiStateValues;
        public List<MultiStatesConfigObject> _enabledmultiStateValues;
        public List<BinaryStatesConfigObject> _binaryStateValues;
        public List<BinaryStatesConfigObject> _enabledBinaryStateValues;
        /// <summary>
        /// Re-sorted by index and reassigned in CreateBACMAPSXBLNode.
        /// </summary>
        public List<BACnetMAPState> _MAPTables;
        public List<NotificationClassObject> _NCList;
        /// <summary>
        /// Each entry of _alarmValues and _faultValues is one semicolon-separated list of integers.
        /// </summary>
        public List<string> _alarmValues;
        public List<string> _faultValues;
        public List<BACCalendar> _calendars;
        public List<BacSchedule> _schedules;
        public List<BacTrendLog> _trendLogs;
        public int ncProcIdGenerator;
        /// <summary>
        /// Rows provide Ip, Port, Mask and an Enabled flag, read by CreateBACNetIpXBLNode.
        /// </summary>
        public List<BacBDTObject> _BDTTable;

        public int columnsCount = 12;
        /// <summary>
        /// Length limit used for the device name and every object name.
        /// </summary>
        public int maxBacNameLength = 64;
        public int maxObjects = -1;
        
        /// <summary>
        /// Instance properties returning the same values as the _COL_ constants.
        /// </summary>
        public int COL_CONFIGID { get { return _COL_CONFIGID; } }
        public int COL_ENABLED { get { return _COL_ENABLED; } }
        public int COL_DESCRIPTION { get { return _COL_DESCRIPTION; } }
        public int COL_BACNAME { get { return _COL_BACNAME; } }
        public int COL_BACTYPE { get { return _COL_BACTYPE; } }
        public int COL_BACID { get { return _COL_BACID; } }
        public int COL_UNITS { get { return _COL_UNITS; } }
        public int COL_NC { get { return _COL_NC; } }
        public int COL_MAPVALUE { get { return _COL_MAPVALUE; } }
        public int COL_NUMSTATES { get { return _COL_NUMSTATES; } }
        public int COL_RELDEFAULT { get { return _COL_RELDEFAULT; } }
        public int COL_COVINCREMENT { get { return _COL_COVINCREMENT; } }
        

        /// <summary>
        /// When false, GetBACDescriptionXBLNode returns null and classic objects get no description
        /// child.
        /// </summary>
        public bool IncludeBACDescription { get; set; }

        #endregion

        #region Private variables
        private frmInternalBacnet _myForm;
        private DataGridViewColumn ch_number;
        private DataGridViewColumn ch_active;
        private DataGridViewColumn ch_description;
        private DataGridViewColumn ch_bacName;
        private DataGridViewColumn ch_bacType;
        private DataGridViewColumn ch_bacID;
        private GroupedComboBoxColumn ch_units;
        private DataGridViewTextButtonColumn ch_nc;
        private DataGridViewTextButtonColumn ch_map;
        private DataGridViewColumn ch_numStates;
        private DataGridViewColumn ch_relDefault;
        private DataGridViewColumn ch_covIncrement;
        /// <summary>
        /// Readonly, so it can be assigned only in the constructor, where
        /// PopulateGroupedUnitsComboBox fills it.
        /// </summary>
        private readonly GroupedComboBoxCell unitsComboBox;
        private readonly string _myTabName = "BACnet Server";
        private readonly string _myPrefix = "BS";
        #endregion

        #region Events
        public event EventHandler UpdateObjectInDataGridView;
        public event EventHandler UpdateNeedSave;
        public event EventHandler UpdateSignalsGridView;
        #endregion

        /// <summary>
        /// With initializeForm false no frmInternalBacnet is created and _myForm stays null; the
        /// collections and grid columns are set up either way.
        /// </summary>
        public InternalBacNet(bool initializeForm = true)
        {
            if (initializeForm)
            {
                _myForm = new frmInternalBacnet();
            }
            _bacObjects = new List<BACNetSrvObject>();
            _bacObjectsForRestore = new List<BACNetSrvObject>();
            _multiStateValues = new List<MultiStatesConfigObject>();
            _binaryStateValues = new List<BinaryStatesConfigObject>();
            _MAPTables = new List<BACnetMAPState>();
            _BDTTable = new List<BacBDTObject>();
            _NCList = new List<NotificationClassObject>();
            _calendars = new List<BACCalendar>();
            _schedules = new List<BacSchedule>();
            _trendLogs = new List<BacTrendLog>();
            _errorSignals = new List<BACNetSrvObject>();

            InitializeDataColumns();

            // The new cell is passed to PopulateGroupedUnitsComboBox, and its return value
            // replaces the field.
            unitsComboBox = new GroupedComboBoxCell();
            unitsComboBox = JalvirixBACnet.PopulateGroupedUnitsComboBox(unitsComboBox);
        }
        /// <summary>
        /// Builds the whole device tree into internalNode and returns true with an empty
        /// messageError, or false with internalNode null and a resource message when any step
        /// throws.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            //Create a node for main structure:
            messageError = "";
            try
            {
                //1- Create all child nodes for internal structure:
                byte[] bytes = XBLParser.ConvertStringToByteArrayFixLen(devName, maxBacNameLength, maxBacNameLength + 1);
                // Device name node (tag 0x01) holds exactly the returned bytes, with their count
                // as its length.
                XblNode oDeviceName = new XblNode(0x01, (uint)(bytes.Length), bytes, false);
                byte[] mediaBytes = new byte[1];
                mediaBytes[0] = System.Convert.ToByte(media);
                XblNode oDeviceMedia = new XblNode(0x02, 1, mediaBytes, false);
                // Password uses the Null conversion rather than the device name's FixLen
                // conversion, with limits 20 and 21.
                bytes = XBLParser.ConvertStringToByteArrayNull(password, MAX_LENGTH_PWD, MAX_LENGTH_PWD + 1);
                XblNode oDevicePwd = new XblNode(0x03, (uint)(bytes.Length), bytes, false);
                // The instance goes through XBLParser.ReverseBytes before BitConverter, giving a
                // fixed 4-byte field.
                byte[] bytesDevInstance = BitConverter.GetBytes(XBLParser.ReverseBytes((uint)devInstance));
                XblNode oInstanceDevice = new XblNode(0x04, 4, bytesDevInstance, false);

                // Each section builder reads the public fields directly; a throw inside any of
                // them reaches the catch below.
                XblNode oBACnetIP = CreateBACNetIpXBLNode();

                XblNode oBACnetMSTP = CreateBACNetMSTPXBLNode();

                XblNode oBacObjectList = CreateBACNetObjectsXBLNode();

                // These four sections can come back null when their source is empty and are added
                // only if present.
                XblElement oBACLUTs = CreateBACLUTsXBLNode();

                XblElement oBACMAPS = CreateBACMAPSXBLNode();

                XblElement oBACMaxAlarmValues = CreateBACMXAlarmValuesXBLNode();
                XblElement oBACMaxFaultValues = CreateBACMXFaultValuesXBLNode();

                //2- Create a parent XblNode and add all childs created:
                internalNode = new XblNode(0x03, 0, null, true);
                // Children are written in the order they are added here; the first seven are
                // always present.
                internalNode.Items.Add(oDeviceName);
                internalNode.Items.Add(oDeviceMedia);
                internalNode.Items.Add(oDevicePwd);
                internalNode.Items.Add(oInstanceDevice);
                internalNode.Items.Add(oBACnetIP);
                internalNode.Items.Add(oBACnetMSTP);
                internalNode.Items.Add(oBacObjectList);
                if (oBACLUTs != null) { internalNode.Items.Add(oBACLUTs); }
                if (oBACMAPS != null) { internalNode.Items.Add(oBACMAPS); }
                if (oBACMaxAlarmValues != null) { internalNode.Items.Add(oBACMaxAlarmValues); }
                if (oBACMaxFaultValues != null) { internalNode.Items.Add(oBACMaxFaultValues); }

                // Recomputes the parent's length and data from the children, so it has to run
                // after the last Add.
                XBLParser.UpdateNodeLenghtAndData(ref internalNode);
                return true;
            }
            catch (Exception ex)
            {
                // The error is logged, then reported to the caller only through the false result
                // and the resource message.
                JalvirixLog.WriteError(ex);
                internalNode = null;
                messageError = QuameTix.Properties.Resources.error_createInternalXBLNode;
                return false;
            }
        }
        /// <summary>
        /// Builds the BACnet/IP node (tag 0x05) with port, foreign-device flag, BBMD address,
        /// registration TTL and BBMD flag, plus a BDT block (tag 0x06) when this device is a BBMD
        /// with at least one table row.
        /// </summary>
        private XblNode CreateBACNetIpXBLNode()
        {
            XblNode oBACnetIP = new XblNode(0x05, 0, null, true);

            byte[] udpPortBytes = BitConverter.GetBytes(XBLParser.ReverseBytes(udpPort));
            XblNode oUDPPort = new XblNode(0x01, 2, udpPortBytes, false);

            byte[] foreignDeviceBytes = new byte[1];
            foreignDeviceBytes[0] = System.Convert.ToByte(foreignDevice);
            XblNode oFD = new XblNode(0x02, 1, foreignDeviceBytes, false);

            // GetAddressBytes yields 4 bytes for an IPv4 address, which matches the declared
            // length of 4.
            IPAddress IP = IPAddress.Parse(bbmdIP);
            XblNode oBBMDIP = new XblNode(0x03, 4, IP.GetAddressBytes(), false);

            byte[] registrationTTLBytes = BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)registrationTTL));
            XblNode oBDM_TTL = new XblNode(0x04, 2, registrationTTLBytes, false);

            byte[] isBBMDBytes = new byte[1];
            isBBMDBytes[0] = System.Convert.ToByte(isBBMD);
            XblNode oIsBBMD = new XblNode(0x05, 1, isBBMDBytes, false);

            oBACnetIP.Items.Add(oUDPPort);
            oBACnetIP.Items.Add(oFD);
            oBACnetIP.Items.Add(oBBMDIP);
            oBACnetIP.Items.Add(oBDM_TTL);
            oBACnetIP.Items.Add(oIsBBMD);

            if (isBBMD && _BDTTable.Count > 0)
            {
                // Each enabled row is 10 bytes: IP (4), UDP port (2, big-endian) and mask (4).
                // Example: 3 rows give 30 bytes.
                byte[] aBDT = new byte[_BDTTable.Count * 10]; //Each row = IP(4bytes),PORT(2 bytes) and MASK(4 bytes)
                // Row i starts at offset i * 10, with IP at +0, port at +4 and mask at +6.
                // Disabled rows keep their slot, which stays zero-filled: with rows enabled,
                // disabled, enabled, bytes 0–9 and 20–29 are written and 10–19 stay zero.
                int iBDT_Lenght = 10;
                for (int i = 0; i < _BDTTable.Count; i++)
                {
                    if (_BDTTable[i].Enabled)
                    {
                        // IP and mask strings are parsed for each enabled row, so a malformed one
                        // throws through to CreateInternalXBLNode's catch.
                        Buffer.BlockCopy(System.Net.IPAddress.Parse(_BDTTable[i].Ip).GetAddressBytes(), 0, aBDT, i * iBDT_Lenght + 0, 4);
                        // The port is cast to UInt16 and reversed before its 2 bytes are copied.
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_BDTTable[i].Port)), 0, aBDT, i * iBDT_Lenght + 4, 2);
                        Buffer.BlockCopy(System.Net.IPAddress.Parse(_BDTTable[i].Mask).GetAddressBytes(), 0, aBDT, i * iBDT_Lenght + 6, 4);
                    }
                }
                // The node length is the full array, zeroed slots included.
                XblNode oBDT = new XblNode(0x06, (uint)aBDT.Length, aBDT, false);
                oBACnetIP.Items.Add(oBDT);
            }
            XBLParser.UpdateNodeLenghtAndData(ref oBACnetIP);
            return oBACnetIP;
        }
        /// <summary>
        /// Builds the state-text node (tag 0x08). Each enabled multi-state object and then each
        /// binary object writes one count byte followed by its converted state texts. Returns null
        /// when both lists are empty.
        /// </summary>
        private XblElement CreateBACLUTsXBLNode()
        {
            // Sorting by Index sets the output order and also leaves the fields sorted afterwards.
            _enabledmultiStateValues = _enabledmultiStateValues.OrderBy(x => x.Index).ToList();
            _enabledBinaryStateValues = _enabledBinaryStateValues.OrderBy(x => x.Index).ToList();

            // Starts at one byte per object for the leading state count, and the loops below add
            // the length of every converted text. Example: one multi-state object with 3 texts and
            // one binary object, each text converting to 24 bytes, gives 2 + 72 + 48 = 122 bytes.
            int length = (_enabledmultiStateValues.Count) + (_enabledBinaryStateValues.Count);

            if (length == 0)
                return null;

            //1- Calculate the length of array
            foreach (MultiStatesConfigObject item in _enabledmultiStateValues)
            {
                //Each object start with his number of states=1 byte         
                //Each state text has specific length
                foreach (string text in item.TextsList)
                {
                    // Measured with the same conversion and limits used when filling, so the
                    // computed length matches the bytes copied later.
                    length = length + XBLParser.ConvertStringToByteArrayNull(text, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT).Length;
                }
            }

            foreach (BinaryStatesConfigObject item in _enabledBinaryStateValues)
            {
                //Each object start with his number of states=1 byte (2 binaries=2)         
                //Each state text has 24 length

                length = length + XBLParser.ConvertStringToByteArrayNull(item.InactiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT).Length;
                length = length + XBLParser.ConvertStringToByteArrayNull(item.ActiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT).Length;
            }

            //2. Fill array
            byte[] bytes = new byte[length];
            // Write cursor into bytes; it moves by 1 for each count byte and by each text's
            // converted length.
            int arrayIndex = 0;
            for (int i = 0; i < _enabledmultiStateValues.Count; i++)
            {
                // Only the first byte of ElementsCount is written. The number of texts that follow
                // comes from TextsList, not from this count.
                var numberOfStateValue = new byte[] { BitConverter.GetBytes(_enabledmultiStateValues[i].ElementsCount)[0] };//Number of possible states
                Buffer.BlockCopy(numberOfStateValue, 0, bytes, arrayIndex, 1);
                arrayIndex = arrayIndex + 1;

                foreach (string text in _enabledmultiStateValues[i].TextsList)
                {
                    numberOfStateValue = XBLParser.ConvertStringToByteArrayNull(text, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT);
                    Buffer.BlockCopy(numberOfStateValue, 0, bytes, arrayIndex, numberOfStateValue.Length);
                    arrayIndex = arrayIndex + numberOfStateValue.Length;
                }
            }

            for (int i = 0; i < _enabledBinaryStateValues.Count; i++)
            {
                // Binary objects always declare 2 states, followed by the inactive text and then
                // the active text.
                var numberOfStateValue = new byte[] { BitConverter.GetBytes(2)[0] };//2 states 0 - 1
                Buffer.BlockCopy(numberOfStateValue, 0, bytes, arrayIndex, 1);
                arrayIndex = arrayIndex + 1;

                numberOfStateValue = XBLParser.ConvertStringToByteArrayNull(_enabledBinaryStateValues[i].InactiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT);
                Buffer.BlockCopy(numberOfStateValue, 0, bytes, arrayIndex, numberOfStateValue.Length);
                arrayIndex = arrayIndex + numberOfStateValue.Length;

                numberOfStateValue = XBLParser.ConvertStringToByteArrayNull(_enabledBinaryStateValues[i].ActiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT);
                Buffer.BlockCopy(numberOfStateValue, 0, bytes, arrayIndex, numberOfStateValue.Length);
                arrayIndex = arrayIndex + numberOfStateValue.Length;
            }

            XblNode oBacStateTexts = new XblNode(0x08, (UInt32)(bytes.Length), bytes, false);
            
            return oBacStateTexts;
        }
        /// <summary>
        /// Builds the value-map node (tag 0x09) from the tables sorted by index; returns null when
        /// there are no tables.
        /// </summary>
        private XblElement CreateBACMAPSXBLNode()
        {
            _MAPTables = _MAPTables.OrderBy(x => x.index).ToList();

            if (_MAPTables.Count == 0)
                return null;

            // Each table takes 2 header bytes (element count and default state) plus 4 bytes per
            // element. Example: tables with 3 and 1 elements need 2*2 + 4*(3+1) = 20 bytes.
            int length = _MAPTables.Count * 2;//2 bytes: numberOfElements+ default

            foreach (BACnetMAPState item in _MAPTables) //Each table has 4 bytes per each entry
            {
                length = length + 4 * item.numberOfElements;
            }

            byte[] bytes = new byte[length];
            int arrayIndex = 0;
            for (int i = 0; i < _MAPTables.Count; i++)
            {
                // Count and default state are each reduced to the first byte of their BitConverter
                // output.
                Buffer.BlockCopy(new byte[] { BitConverter.GetBytes(_MAPTables[i].numberOfElements)[0] }, 0, bytes, arrayIndex, 1);
                arrayIndex = arrayIndex + 1;
                Buffer.BlockCopy(new byte[] { BitConverter.GetBytes(_MAPTables[i].defaultState)[0] }, 0, bytes, arrayIndex, 1);
                arrayIndex = arrayIndex + 1;

                foreach (int intValue in _MAPTables[i].values)
                {
                    // Each value is copied as 4 bytes in BitConverter's native order, without the
                    // ReverseBytes step used for IDs. The loop runs over values, so values has to
                    // hold numberOfElements items for the array to be filled exactly.
                    Buffer.BlockCopy(BitConverter.GetBytes(intValue), 0, bytes, arrayIndex, 4);
                    arrayIndex = arrayIndex + 4;
                }
            }

            XblNode oBacStateMAPS = new XblNode(0x09, (uint)(bytes.Length), bytes, false);

            return oBacStateMAPS;
        }
        /// <summary>
        /// Builds the MS/TP node (tag 0x06) with four one-byte children in this order: max masters,
        /// max info frames, MAC address and baud rate.
        /// </summary>
        private XblNode CreateBACNetMSTPXBLNode()
        {
            XblNode oBACnetMSTP = new XblNode(0x06, 0, null, true);

            byte[] maxMastersBytes = new byte[1];
            maxMastersBytes[0] = BitConverter.GetBytes(maxMasters)[0];
            XblNode oMaxMasters = new XblNode(0x01, 1, maxMastersBytes, false);

            byte[] maxInfoFramesBytes = new byte[1];
            maxInfoFramesBytes[0] = BitConverter.GetBytes(maxInfoFrames)[0];
            XblNode oMaxInfoFrames = new XblNode(0x02, 1, maxInfoFramesBytes, false);

            byte[] macAddressBytes = new byte[1];
            macAddressBytes[0] = BitConverter.GetBytes(macAddress)[0];
            XblNode oMACAddressSlave = new XblNode(0x03, 1, macAddressBytes, false);

            byte[] baudRateBytes = new byte[1];
            // baudRate is a short, but only its first byte is kept.
            baudRateBytes[0] = BitConverter.GetBytes(baudRate)[0];
            XblNode oBaudRate = new XblNode(0x04, 1, baudRateBytes, false);

            oBACnetMSTP.Items.Add(oMaxMasters);
            oBACnetMSTP.Items.Add(oMaxInfoFrames);
            oBACnetMSTP.Items.Add(oMACAddressSlave);
            oBACnetMSTP.Items.Add(oBaudRate);

            // Recomputes the container's length from its four children.
            XBLParser.UpdateNodeLenghtAndData(ref oBACnetMSTP);

            return oBACnetMSTP;
        }
        /// <summary>
        /// Builds the object list node (tag 0x07) around one array. Each entry of _bacObjectIdTable
        /// fills slot i from the first list that contains its ID, checked in this order: enabled
        /// objects, error signals, notification classes, calendars, schedules, trend logs. An ID
        /// found in none of them leaves slot i unset.
        /// </summary>
        private XblNode CreateBACNetObjectsXBLNode()
        {
            //Count total object on array
            int totalBacObjects = _enabledBacObjects.Count + _NCList.Count + _calendars.Count + _schedules.Count
                                                            + _errorSignals.Count + _trendLogs.Count;
            XblNode oBacObjectList = new XblNode(0x07, 0, null, true);
            // The array is sized by the total count of the six source lists.
            XblArray oBacObjectListArray = new XblArray(0x01, 0, null, true, totalBacObjects);

            //Fill array by their IDs:
            for (int i = 0; i < _bacObjectIdTable.Count; i++)
            {
                int objectId = _bacObjectIdTable[i].objectID;

                // A match here wins even if the same ID also appears in a later list.
                if (_enabledBacObjects.FindIndex(x => x.ObjectID == objectId) != -1)
                {
                    //Object inside the _enabledBacObjects=> classic objects
                    int objectIndex = _enabledBacObjects.FindIndex(x => x.ObjectID == objectId);

                    oBacObjectListArray.items[i] = new List<XblElement>();

                    byte[] objectNameBytes;

                    // forceName, useDefaultName and the final else all write Name alone, and only
                    // autoBacName without the first two adds Prefix in front. Every name uses the
                    // Null conversion with maxBacNameLength as both limits.
                    if (forceName)
                    {
                        objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[objectIndex].Name, maxBacNameLength, maxBacNameLength);
                    }
                    else if (useDefaultName)
                    {
                        objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[objectIndex].Name, maxBacNameLength, maxBacNameLength); ;
                    }
                    else if (autoBacName)
                    {
                        objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[objectIndex].Prefix +
                            _enabledBacObjects[objectIndex].Name, maxBacNameLength, maxBacNameLength);
                    }
                    else
                    {
                        objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[objectIndex].Name, maxBacNameLength, maxBacNameLength);
                    }

                    // The object entry (tag 0x01) is the 4-byte ID after ReverseBytes followed by
                    // the name bytes; for example, a 20-byte converted name gives 24 bytes.
                    int nameLength = 4 + objectNameBytes.Length;
                    byte[] objectBytes = new byte[nameLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)_enabledBacObjects[objectIndex].ObjectID)), 0, objectBytes, 0, 4);
                    Buffer.BlockCopy(objectNameBytes, 0, objectBytes, 4, objectNameBytes.Length);

                    XblNode BacObject = new XblNode(0x01, (uint)(nameLength), objectBytes, false);
                    oBacObjectListArray.items[i].Add(BacObject);

                    // Type-specific settings come from the GetSpecialConfigStruct overload for the
                    // object type and are always the second child.
                    XblNode specificConfiguration = GetSpecialConfigStruct(_enabledBacObjects[objectIndex]);
                    oBacObjectListArray.items[i].Add(specificConfiguration);

                    byte[] externalIdBytes;
                    // For classic objects, JalvirixBinaryOps.GetExternalIdBytes produces the
                    // external ID bytes, and the encoding depends on UseLinkTables.
                    externalIdBytes = JalvirixBinaryOps.GetExternalIdBytes(_enabledBacObjects[objectIndex].ExternalID, _enabledBacObjects[objectIndex].UseLinkTables);

                    XblNode ExternalID = new XblNode(0x03, (uint)(externalIdBytes.Length), externalIdBytes, false);
                    oBacObjectListArray.items[i].Add(ExternalID);

                    externalIdBytes = new byte[2];
                    // ConfigID (tag 0x04) is cast to UInt16 and reversed, and when its first byte
                    // is zero the field shrinks to the second byte alone. Example: bytes {0x00,
                    // 0x2A} become {0x2A}, while {0x01, 0x2A} stay 2 bytes.
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledBacObjects[objectIndex].ConfigID)), 0, externalIdBytes, 0, 2);
                    if (externalIdBytes[0] == 0)
                    {
                        externalIdBytes[0] = externalIdBytes[1];
                        Array.Resize(ref externalIdBytes, 1);
                    }
                    XblNode ConfigID = new XblNode(0x04, (uint)(externalIdBytes.Length), externalIdBytes, false);
                    oBacObjectListArray.items[i].Add(ConfigID);

                    // A ConversionID of -1 leaves out the one-byte conversion child (tag 0x05);
                    // any other value keeps only its first byte.
                    if (_enabledBacObjects[objectIndex].ConversionID != -1)
                    {// Conversion structure is not always present
                        externalIdBytes = new byte[1];
                        externalIdBytes[0] = BitConverter.GetBytes(_enabledBacObjects[objectIndex].ConversionID)[0];
                        XblNode Conversion = new XblNode(0x05, 1, externalIdBytes, false);
                        oBacObjectListArray.items[i].Add(Conversion);
                    }

                    // The alarm configuration and description children are each added only when
                    // their builders return non-null.
                    XblNode AlarmConfig = GetAlarmConfigStruct(_enabledBacObjects[objectIndex]);
                    if (AlarmConfig != null)
                    {
                        oBacObjectListArray.items[i].Add(AlarmConfig);
                    }

                    XblNode DescriptionNode = GetBACDescriptionXBLNode(_enabledBacObjects[objectIndex]);
                    if (DescriptionNode != null)
                    {
                        oBacObjectListArray.items[i].Add(DescriptionNode);
                    }

                    // Refreshes slot i's length and data after all its children are added.
                    XBLParser.UpdateArrayLenghtAndData(ref oBacObjectListArray, i);

                }
                else if (_errorSignals.FindIndex(x => x.ObjectID == objectId) != -1)
                {
                    //Object inside the _errorSignals=> are Error Object that not exists on LUT
                    int objectIndex = _errorSignals.FindIndex(x => x.ObjectID == objectId);

                    oBacObjectListArray.items[i] = new List<XblElement>();

                    byte[] objectNameBytes;

                    // There is no useDefaultName branch here, so with useDefaultName and
                    // autoBacName set and forceName clear, error signals get Prefix + Name while
                    // classic objects get Name alone.
                    if (forceName)
                    {
                        objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_errorSignals[objectIndex].Name, maxBacNameLength, maxBacNameLength);
                    }
                    else if (autoBacName)
                    {
                        objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_errorSignals[objectIndex].Prefix +
                            _errorSignals[objectIndex].Name, maxBacNameLength, maxBacNameLength);
                    }
                    else
                    {
                        objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_errorSignals[objectIndex].Name, maxBacNameLength, maxBacNameLength);
                    }

                    int nameLength = 4 + objectNameBytes.Length;
                    byte[] objectBytes = new byte[nameLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)_errorSignals[objectIndex].ObjectID)), 0, objectBytes, 0, 4);
                    Buffer.BlockCopy(objectNameBytes, 0, objectBytes, 4, objectNameBytes.Length);

                    XblNode BacObject = new XblNode(0x01, (uint)(nameLength), objectBytes, false);
                    oBacObjectListArray.items[i].Add(BacObject);

                    XblNode specificConfiguration = GetSpecialConfigStruct(_errorSignals[objectIndex]);
                    oBacObjectListArray.items[i].Add(specificConfiguration);

                    byte[] externalIdBytes;
                    externalIdBytes = new byte[2];
                    // Error signals encode ExternalID here as a 2-byte value, trimmed with the
                    // same leading-zero rule as ConfigID, not through GetExternalIdBytes.
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_errorSignals[objectIndex].ExternalID)), 0, externalIdBytes, 0, 2);
                    if (externalIdBytes[0] == 0)
                    {
                        externalIdBytes[0] = externalIdBytes[1];
                        Array.Resize(ref externalIdBytes, 1);
                    }
                    XblNode ExternalID = new XblNode(0x03, (uint)(externalIdBytes.Length), externalIdBytes, false);
                    oBacObjectListArray.items[i].Add(ExternalID);

                    externalIdBytes = new byte[2];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_errorSignals[objectIndex].ConfigID)), 0, externalIdBytes, 0, 2);
                    if (externalIdBytes[0] == 0)
                    {
                        externalIdBytes[0] = externalIdBytes[1];
                        Array.Resize(ref externalIdBytes, 1);
                    }
                    XblNode ConfigID = new XblNode(0x04, (uint)(externalIdBytes.Length), externalIdBytes, false);
                    oBacObjectListArray.items[i].Add(ConfigID);

                    //Conversion can be -1  0x05 is a optional structure
                    externalIdBytes = new byte[1];
                    // For error signals this child is always written, and a ConversionID of -1
                    // becomes the byte 0xFF.
                    externalIdBytes[0] = BitConverter.GetBytes(_errorSignals[objectIndex].ConversionID)[0];
                    XblNode Conversion = new XblNode(0x05, 1, externalIdBytes, false);
                    oBacObjectListArray.items[i].Add(Conversion);

                    XblNode AlarmConfig = GetAlarmConfigStruct(_errorSignals[objectIndex]);
                    if (AlarmConfig != null)
                    {
                        oBacObjectListArray.items[i].Add(AlarmConfig);
                    }

                    XBLParser.UpdateArrayLenghtAndData(ref oBacObjectListArray, i);
                }
                else if (_NCList.FindIndex(x => x.objectID == objectId) != -1)
                {
                    //Object inside the _NCList=> NC Object
                    int objectIndex = _NCList.FindIndex(x => x.objectID == objectId);

                    oBacObjectListArray.items[i] = new List<XblElement>();

                    // Notification classes, calendars, schedules and trend logs carry only the
                    // ID-plus-name entry and their special configuration, with no external ID,
                    // config ID or conversion children.
                    byte[] objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_NCList[objectIndex].name, maxBacNameLength, maxBacNameLength);

                    int nameLength = 4 + objectNameBytes.Length;
                    byte[] objectBytes = new byte[nameLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)_NCList[objectIndex].objectID)), 0, objectBytes, 0, 4);
                    Buffer.BlockCopy(objectNameBytes, 0, objectBytes, 4, objectNameBytes.Length);

                    XblNode BacObject = new XblNode(0x01, (uint)(nameLength), objectBytes, false);
                    oBacObjectListArray.items[i].Add(BacObject);

                    XblNode specificConfiguration = GetSpecialConfigStruct(_NCList[objectIndex]);
                    oBacObjectListArray.items[i].Add(specificConfiguration);

                    XBLParser.UpdateArrayLenghtAndData(ref oBacObjectListArray, i);
                }
                else if (_calendars.FindIndex(x => x.ObjectID == objectId) != -1)
                {
                    //Object inside the _calendars=> calendars
                    int objectIndex = _calendars.FindIndex(x => x.ObjectID == objectId);

                    oBacObjectListArray.items[i] = new List<XblElement>();

                    byte[] objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_calendars[objectIndex].Name, maxBacNameLength, maxBacNameLength);

                    int nameLength = 4 + objectNameBytes.Length;
                    byte[] objectBytes = new byte[nameLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)_calendars[objectIndex].ObjectID)), 0, objectBytes, 0, 4);
                    Buffer.BlockCopy(objectNameBytes, 0, objectBytes, 4, objectNameBytes.Length);

                    XblNode BacObject = new XblNode(0x01, (uint)(nameLength), objectBytes, false);
                    oBacObjectListArray.items[i].Add(BacObject);

                    XblNode specificConfiguration = GetSpecialConfigStruct(_calendars[objectIndex]);
                    oBacObjectListArray.items[i].Add(specificConfiguration);

                    XBLParser.UpdateArrayLenghtAndData(ref oBacObjectListArray, i);
                }
                else if (_schedules.FindIndex(x => x.ObjectID == objectId) != -1)
                {
                    //Object inside the _schedules=> schedules
                    int objectIndex = _schedules.FindIndex(x => x.ObjectID == objectId);

                    oBacObjectListArray.items[i] = new List<XblElement>();

                    byte[] objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_schedules[objectIndex].Name, maxBacNameLength, maxBacNameLength);

                    int nameLength = 4 + objectNameBytes.Length;
                    byte[] objectBytes = new byte[nameLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)_schedules[objectIndex].ObjectID)), 0, objectBytes, 0, 4);
                    Buffer.BlockCopy(objectNameBytes, 0, objectBytes, 4, objectNameBytes.Length);

                    XblNode BacObject = new XblNode(0x01, (uint)(nameLength), objectBytes, false);
                    oBacObjectListArray.items[i].Add(BacObject);

                    XblNode specificConfiguration = GetSpecialConfigStruct(_schedules[objectIndex]);
                    oBacObjectListArray.items[i].Add(specificConfiguration);

                    // The reference-list child is appended only when the schedule lists at least
                    // one object ID.
                    if (_schedules[objectIndex].ObjIds.Count > 0)
                    {
                        //Add all objectIds

                        XblNode LoPRNode = GetLOPRXBLNode(_schedules[objectIndex]);
                        oBacObjectListArray.items[i].Add(LoPRNode);
                    }

                    XBLParser.UpdateArrayLenghtAndData(ref oBacObjectListArray, i);
                }
                else if (_trendLogs.FindIndex(x => x.ObjectId == objectId) != -1)
                {
                    //Object inside the _trendLogs=> trendlogs
                    int objectIndex = _trendLogs.FindIndex(x => x.ObjectId == objectId);

                    oBacObjectListArray.items[i] = new List<XblElement>();

                    byte[] objectNameBytes = XBLParser.ConvertStringToByteArrayNull(_trendLogs[objectIndex].Name, maxBacNameLength, maxBacNameLength);

                    int nameLength = 4 + objectNameBytes.Length;
                    byte[] objectBytes = new byte[nameLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)_trendLogs[objectIndex].ObjectId)), 0, objectBytes, 0, 4);
                    Buffer.BlockCopy(objectNameBytes, 0, objectBytes, 4, objectNameBytes.Length);

                    XblNode BacObject = new XblNode(0x01, (uint)(nameLength), objectBytes, false);
                    oBacObjectListArray.items[i].Add(BacObject);

                    XblNode specificConfiguration = GetSpecialConfigStruct(_trendLogs[objectIndex]);
                    oBacObjectListArray.items[i].Add(specificConfiguration);

                    // Trend logs follow the same rule, using ObjectIdList.
                    if (_trendLogs[objectIndex].ObjectIdList.Count > 0)
                    {
                        //Add all objectIds

                        XblNode LoPRNode = GetLOPRXBLNode(_trendLogs[objectIndex]);
                        oBacObjectListArray.items[i].Add(LoPRNode);
                    }
                    XBLParser.UpdateArrayLenghtAndData(ref oBacObjectListArray, i);
                }
            }

            // The array goes inside the list node, and the node's length is then recomputed from
            // it.
            oBacObjectList.Items.Add(oBacObjectListArray);
            XBLParser.UpdateNodeLenghtAndData(ref oBacObjectList);
            return oBacObjectList;
        }
        /// <summary>
        /// Returns a description child (tag 0x08) for a classic object when IncludeBACDescription
        /// is set, otherwise null.
        /// </summary>
        private XblNode GetBACDescriptionXBLNode(BACNetSrvObject bacObject)
        {
            if (IncludeBACDescription)
            {
                string description;
                // Null and empty descriptions both become an empty string, so the node is still
                // written.
                if (String.IsNullOrEmpty(bacObject.Description))
                {
                    description = "";
                }
                else
                {
                    // Truncated to MAX_TOTAL_BYTES_DESCRIPTION before conversion, which uses the
                    // same value for both limits.
                    description = TypeUtils.GetStringWithTruncate(bacObject.Description, MAX_TOTAL_BYTES_DESCRIPTION);
                }

                byte[] objDescriptionBytes = XBLParser.ConvertStringToByteArrayNull(description, MAX_TOTAL_BYTES_DESCRIPTION, MAX_TOTAL_BYTES_DESCRIPTION);
                XblNode DescriptionNode = new XblNode(0x08, (uint)(objDescriptionBytes.Length), objDescriptionBytes, false);
                return DescriptionNode;
            }
            return null;
        }
        /// <summary>
        /// Builds the alarm values node (tag 0x0C). Each entry of _alarmValues writes one count
        /// byte followed by 4 bytes per integer. Returns null when the list is empty.
        /// </summary>
        private XblElement CreateBACMXAlarmValuesXBLNode()
        {
            
            if (_alarmValues.Count == 0)
                return null;

            // One count byte per entry plus 4 bytes per semicolon-separated item. Example: entries
            // "1;2;3" and "5" give 2 + 4*4 = 18 bytes.
            int totalLength = _alarmValues.Count + (GetLengthOfAlarmValuesNode(_alarmValues) * 4);
            byte[] alarmValuesByteArray = new byte[totalLength];
            int index = 0;
            for (int i = 0; i < _alarmValues.Count; i++)
            {
                // The bytes written match the length above only when this parse yields as many
                // integers as Split(';') counted for the entry.
                List<int> alarmValuesInt = GetIntListFromString(_alarmValues[i], ';');
                // Only the first BitConverter byte of the count is copied.
                Buffer.BlockCopy(BitConverter.GetBytes(alarmValuesInt.Count), 0, alarmValuesByteArray, index, 1);
                index++;
                for (int j = 0; j < alarmValuesInt.Count; j++)
                {
                    // Each integer is written as 4 bytes in BitConverter's native order, not
                    // reversed.
                    Buffer.BlockCopy(BitConverter.GetBytes(alarmValuesInt[j]), 0, alarmValuesByteArray, index, 4);
                    index = index + 4;
                }
            }
            XblNode oBacAlarmValues = new XblNode(0x0C, (uint)totalLength, alarmValuesByteArray, false);
            return oBacAlarmValues;
        }
        /// <summary>
        /// Same layout as the alarm values node, read from _faultValues and tagged 0x0D.
        /// </summary>
        private XblElement CreateBACMXFaultValuesXBLNode()
        {
            if (_faultValues.Count == 0)
                return null;

            int totalLength = _faultValues.Count + (GetLengthOfAlarmValuesNode(_faultValues) * 4);
            byte[] faultValuesByteArray = new byte[totalLength];
            int index = 0;
            for (int i = 0; i < _faultValues.Count; i++)
            {
                List<int> faultValuesInt = GetIntListFromString(_faultValues[i], ';');
                Buffer.BlockCopy(BitConverter.GetBytes(faultValuesInt.Count), 0, faultValuesByteArray, index, 1);
                index++;
                for (int j = 0; j < faultValuesInt.Count; j++)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes(faultValuesInt[j]), 0, faultValuesByteArray, index, 4);
                    index = index + 4;
                }
            }
            XblNode oBacFaultValues = new XblNode(0x0D, (uint)totalLength, faultValuesByteArray, false);
            return oBacFaultValues;
        }
        /// <summary>
        /// Counts the semicolon-separated items across all entries; both the alarm and the fault
        /// builders use it to size their arrays.
        /// </summary>
        private int GetLengthOfAlarmValuesNode(List<string> values)
        {
            int counter = 0;
            foreach (string value in values)
            {
                // Empty strings add nothing here, so such an entry contributes only its count byte
                // to the total.
                if (value != "")
                {
                    // Split counts empty fields too, so "1;;2" counts 3 and "1;2;" counts 3.
                    counter = counter + value.Split(';').Length;
                }
            }
            return counter;
        }
    }
}
