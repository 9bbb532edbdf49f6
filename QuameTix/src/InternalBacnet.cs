using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class InternalBacNet : InternalProtocol
    {
        #region PROPERTIES

        #region BASIC SETTINGS
        /// <summary>
        /// The column positions start at 1, and columnsCount is one more than the highest index.
        /// </summary>
        public int COL_ENABLED = 1;
        public int COL_DESCRIPTION = 2;
        public int COL_BACNAME = 3;
        public int COL_BACTYPE = 4;
        public int COL_BACID = 5;
        public int COL_UNITS = 6;
        public int COL_NC = 7;
        public int COL_MAPVALUE = 8;
        public int COL_NUMSTATES = 9;
        public int COL_RELDEFAULT = 10;
        public int COL_COVINCREMENT = 11;
        public int columnsCount = 12;
        public int COL_CONFIGID;
        private string _myTabName = "BACnet Server";
        private string _myPrefix = "BS";
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_PWD = 20;
        public const int MAX_TIMEVALUES = 12;
        public const int MAX_EXCEPTIONS = 16;

        public int maxBacNameLength = 32;
        /// <summary>
        /// -1 means there is no limit on the number of objects.
        /// </summary>
        public int maxObjects = -1;  // Default -1 for infinite number of objects

        private frmInternalBacnet _myForm;

        DataGridViewColumn ch_number;
        DataGridViewColumn ch_active;
        DataGridViewColumn ch_description;
        DataGridViewColumn ch_bacName;
        DataGridViewColumn ch_bacType;
        DataGridViewColumn ch_bacID;
        GroupedComboBoxColumn ch_units;
        DataGridViewTextButtonColumn ch_nc;
        DataGridViewTextButtonColumn ch_map;
        DataGridViewColumn ch_numStates;
        DataGridViewColumn ch_relDefault;
        DataGridViewColumn ch_covIncrement;
        GroupedComboBoxCell unitsComboBox;

        public event EventHandler UpdateObjectInDataGridView;
        public event EventHandler UpdateNeedSave;
        #endregion BASIC SETTINGS

        #region INTERNAL BACNET SERVER SETTINGS
        public string devName;
        public bool media;
        public string password;
        public int devInstance;
        public int objectsCount;
        public bool autoBacName;
        public bool useDefaultName;
        /// <summary>
        /// Starting from software version 1.5 the default name of each object is the Internal Object Name
        /// and the user defined name is not used.
        /// </summary>
        public bool forceName;
        public ushort udpPort;
        public bool foreignDevice;
        public string bbmdIP;
        public short registrationTTL;
        public bool isBBMD;
        public short maxMasters;                      //Only for BACnet MSTP connections
        public short maxInfoFrames;                   //Only for BACnet MSTP connections
        public int macAddress;                        //Only for BACnet MSTP connections
        public short baudRate;                        //Only for BACnet MSTP connections
        public List<BACNetSrvObject> _bacObjects;
        public List<BACNetSrvObject> _enabledBacObjects;
        public List<BACNetSrvObject> _bacObjectsForRestore;
        public List<BACNetObjectIDStruct> _bacObjectIdTable;
        public List<BACNetSrvObject> _errorSignals;
        public List<MultiStatesConfigObject> _multiStateValues;
        public List<MultiStatesConfigObject> _enabledmultiStateValues;
        public List<BinaryStatesConfigObject> _binaryStateValues;
        public List<BinaryStatesConfigObject> _enabledBinaryStateValues;
        public List<BACnetMAPState> _MAPTables;
        public List<NotificationClassObject> _NCList;
        public List<string> _alarmValues;
        public List<string> _faultValues;
        public List<BACCalendar> _calendars;
        public List<BACScheduler> _schedulers;
        public List<BACTrendLog> _trendLogs;
        public int ncProcIdGenerator;
        public List<BDTObject> _BDTTable;
        #endregion INTERNAL BACNET SERVER SETTINGS

        #endregion PROPERTIES

        #region CONSTRUCTORS
        public InternalBacNet() : base()
        {
            _bacObjects = new List<BACNetSrvObject>();
            _bacObjectsForRestore = new List<BACNetSrvObject>();
            _multiStateValues = new List<MultiStatesConfigObject>();
            _binaryStateValues = new List<BinaryStatesConfigObject>();
            _MAPTables = new List<BACnetMAPState>();
            _BDTTable = new List<BDTObject>();
            
            // The form and the unit combo box are created once here and reused for the life of
            // this protocol instance.
            _myForm = new frmInternalBacnet();
            _NCList = new List<NotificationClassObject>();
            _calendars = new List<BACCalendar>();
            _schedulers = new List<BACScheduler>();
            _trendLogs = new List<BACTrendLog>();
            _errorSignals = new List<BACNetSrvObject>();

            InitializeDataColumns();

            unitsComboBox = new GroupedComboBoxCell();
            // The returned cell takes the place of the new one, so the populated instance is the
            // one that gets used.
            unitsComboBox = JalvirixBACnet.PopulateGroupedUnitsComboBox(unitsComboBox);
        }
        #endregion CONSTRUCTORS

        #region INTERNAL PROTOCOL METHODS
        /// <summary>
        /// Create the XBLElement associated to this protocol storing all the relevant information
        /// </summary>
        /// <returns>XBLElement</returns>
        public override XBLNode CreateInternalXBLNode()
        {
            //Node 1 creation - Device Name
            byte[] tempByteArray = XBLParser.ConvertStringToByteArrayFixLen(this.devName, maxBacNameLength, (maxBacNameLength + 1));

            XBLNode Node1 = new XBLNode(1, (uint)tempByteArray.Length, tempByteArray);

            //Node 2 creation - Media, 1 byte. Media it is not used in the firmware
            XBLNode Node2 = new XBLNode(2, 1, new byte[] { Convert.ToByte(media) });

            //Node 3 creation - Password
            tempByteArray = XBLParser.ConvertStringToByteArrayNull(password, MAX_LENGTH_PWD, (MAX_LENGTH_PWD + 1));
            XBLNode Node3 = new XBLNode(3, (uint)tempByteArray.Length, tempByteArray);

            //Node 4 creation - Device Instance
            tempByteArray = BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)devInstance));
            XBLNode Node4 = new XBLNode(4, 4, tempByteArray);

            //Node 5 creation - IpSettings
            XBLNode Node5 = CreateBACNetIpNode();

            //Node 6 creation - MSTPSettings
            XBLNode Node6 = CreateBACNetMSTPNode();

            //Node 7 creation - BACnetBasicObjectsConfig
            XBLNode Node7 = CreateBACNetObjectsNode();

            //Node 8 creation - BACMultiStateProperties
            XBLElement Node8 = CreateBACLUTsNode();

            //Node 9 creation - BACnetMAPStates
            XBLElement Node9 = CreateBACMAPsNode();

            //Node 12 creation - BACMxAlarmValues
            XBLElement Node12 = CreateBACMXAlarmValuesNode();

            //Node 13 creation - BACMxFaultValues
            XBLElement Node13 = CreateBACMXFaultValuesNode();

            //Node BACNETSettings-1 creation - BACNETSettings
            XBLNode tempNode = new XBLNode(3, 0, null, true);
            tempNode.items.Add(Node1);
            tempNode.items.Add(Node2);
            tempNode.items.Add(Node3);
            tempNode.items.Add(Node4);
            tempNode.items.Add(Node5);
            tempNode.items.Add(Node6);
            tempNode.items.Add(Node7);
            if (Node8 != null)
                tempNode.items.Add(Node8);
            if (Node9 != null)
                tempNode.items.Add(Node9);
            if (Node12 != null)
                tempNode.items.Add(Node12);
            if (Node13 != null)
                tempNode.items.Add(Node13);
            // The parent length is recalculated after every child is in place. Adding a child
            // after this call would leave the stored length too small.
            XBLParser.UpdateNodeLenghtAndData(ref tempNode, false);                     //No padding nodes, all info dynamic length
            return tempNode;
        }
        #region BACNET INTERNAL SERVER NODES
        /// <summary>
        /// Create the Node for the BACnet IP settings within the XBL tree
        /// </summary>
        /// <returns>XBLNode</returns>
        private XBLNode CreateBACNetIpNode()
        {
            //Node 1 creation - SocketPort
            XBLNode Node1 = new XBLNode(1, 2, System.BitConverter.GetBytes(XBLParser.ReverseBytes(udpPort)));

            //Node 2 creation - IsForeign
            XBLNode Node2 = new XBLNode(2, 1, new byte[] { Convert.ToByte(foreignDevice) });

            //Node 3 creation - BBMDIP
            IPAddress tempIPAddress = IPAddress.Parse(bbmdIP);
            XBLNode Node3 = new XBLNode(3, 4, tempIPAddress.GetAddressBytes());

            //Node 4 creation - RegistrationTTL
            XBLNode Node4 = new XBLNode(4, 2, System.BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)registrationTTL)));

            //Node 5 creation - IsBBMD
            XBLNode Node5 = new XBLNode(5, 1, new byte[] { Convert.ToByte(isBBMD) });

            //Node BACNetSettings-5 creation - IpSettings
            XBLNode tempNode = new XBLNode(5, 0, null, true);
            tempNode.items.Add(Node1);
            tempNode.items.Add(Node2);
            tempNode.items.Add(Node3);
            tempNode.items.Add(Node4);
            tempNode.items.Add(Node5);

            //Optionally add Broadcast Distribution Table, only if the list is not empty
            if (isBBMD && _BDTTable.Count > 0)
            {
                // Each BDT entry takes a fixed 10 bytes: 4 for the IP address, 2 for the port and
                // 4 for the mask. Three entries make a 30-byte node.
                byte[] tempBDT = new byte[_BDTTable.Count * 10]; //Node will have 10 characters per device
                int attrSize = 10;

                for (int i = 0; i < _BDTTable.Count; i++)
                {
                    // A disabled entry still keeps its 10-byte slot, left as zeros, so the entry
                    // positions in the node match the list indexes.
                    if (_BDTTable[i].isEnabled)
                    {
                        // IPAddress.Parse throws FormatException when the string is not a valid
                        // address, which stops the whole tree build.
                        Buffer.BlockCopy(IPAddress.Parse(_BDTTable[i].ipAddress).GetAddressBytes(), 0, tempBDT, i * attrSize, 4);//Each BDT object enforced to 10 bytes
                        // The port goes at offset 4 of the entry and is byte-swapped through
                        // ReverseBytes, the same as the other multi-byte integers in this tree.
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_BDTTable[i].port)), 0, tempBDT, i * attrSize + 4, 2);
                        Buffer.BlockCopy(IPAddress.Parse(_BDTTable[i].mask).GetAddressBytes(), 0, tempBDT, i * attrSize + 6, 4);
                    }
                }

                //Node 6 creation - BDT
                XBLNode Node6 = new XBLNode(6, (uint)tempBDT.Length, tempBDT);
                tempNode.items.Add(Node6);
            }

            // This runs after the optional BDT child so that its bytes are counted in the length.
            XBLParser.UpdateNodeLenghtAndData(ref tempNode, false);                     //No padding nodes, all info dynamic length
            return tempNode;
        }
        /// <summary>
        /// Create the Node for the BACnet LUTs tables to match the multistate values within the config file. Uses 100% dynamic length
        /// with no padding.
        /// </summary>
        /// <returns>XBLElement containing the LUTs node</returns>
        private XBLElement CreateBACLUTsNode()
        {
            //Sort the arrays by increasing order of object ID
            _enabledmultiStateValues = _enabledmultiStateValues.OrderBy(x => x.index).ToList();
            _enabledBinaryStateValues = _enabledBinaryStateValues.OrderBy(x => x.index).ToList();
            // Each LUT starts with one count byte, so the size begins at one byte per enabled
            // multistate or binary entry, and the text bytes are added after that.
            int arraySize = _enabledmultiStateValues.Count + _enabledBinaryStateValues.Count;              //Each LUT will start with 1 byte with the number of elements

            // When there are no enabled multistate or binary entries, null is returned and node 8
            // is left out of the tree.
            if (arraySize == 0)
                return null;

            foreach (MultiStatesConfigObject multipleState in _enabledmultiStateValues)
            {
                foreach (string text in multipleState.texts)
                {
                    // The text size is measured with the same conversion used when writing below,
                    // so the buffer fits exactly. Both places must keep the same
                    // MAX_LENGTH_STATETEXT arguments.
                    arraySize += (XBLParser.ConvertStringToByteArrayNull(text, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT)).Length;
                }
            }
            foreach (BinaryStatesConfigObject binaryState in _enabledBinaryStateValues)
            {
                arraySize += (XBLParser.ConvertStringToByteArrayNull(binaryState.inactiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT)).Length;
                arraySize += (XBLParser.ConvertStringToByteArrayNull(binaryState.activeText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT)).Length;
            }

            byte[] tempArray = new byte[arraySize];
            int ind = 0;
            //Go through all the LUTs arrays and create the node
            for (int i = 0; i < _enabledmultiStateValues.Count; i++)
            {
                //Add the number of elements
                byte[] numberOfElements = new byte[] { BitConverter.GetBytes(_enabledmultiStateValues[i].numberOfElements)[0] };
                Buffer.BlockCopy(numberOfElements, 0, tempArray, ind, 1);
                ind += 1;
                //Add all the texts per each element within the LUT
                foreach (string text in _enabledmultiStateValues[i].texts)
                {
                    numberOfElements = XBLParser.ConvertStringToByteArrayNull(text, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT);
                    Buffer.BlockCopy(numberOfElements, 0, tempArray, ind, numberOfElements.Length);
                    ind += numberOfElements.Length;
                }
            }
            for (int i = 0; i < _enabledBinaryStateValues.Count; i++)
            {
                //Configure the number of elements which will be fixed to 2
                byte[] numberOfElements = new byte[] { BitConverter.GetBytes(2)[0] };
                Buffer.BlockCopy(numberOfElements, 0, tempArray, ind, 1);
                ind += 1;
                //Add the inactive string
                numberOfElements = XBLParser.ConvertStringToByteArrayNull(_enabledBinaryStateValues[i].inactiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT);
                Buffer.BlockCopy(numberOfElements, 0, tempArray, ind, numberOfElements.Length);
                ind += numberOfElements.Length;
                //Add the active string
                numberOfElements = XBLParser.ConvertStringToByteArrayNull(_enabledBinaryStateValues[i].activeText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT);
                Buffer.BlockCopy(numberOfElements, 0, tempArray, ind, numberOfElements.Length);
                ind += numberOfElements.Length;
            }

            //Create the node
            XBLNode tempNode = new XBLNode(8, (uint)tempArray.Length, tempArray);
            //No need to update the node length and data since it's fixed

            return tempNode;
        }
        /// <summary>
        /// Create a Node containing the BACnetMAPTable BACnet Map to allow reading applications to access the original source
        /// value and the mapping table. Uses 100% length-based so there is no need for padding nodes.
        /// </summary>
        /// <returns>The XBLElement containing the BACnetMAPTable</returns>
        private XBLElement CreateBACMAPsNode()
        {
            // The mapping tables are written in index order, with no IDs in between, so their
            // position in the node identifies each table.
            _MAPTables = _MAPTables.OrderBy(x => x.index).ToList();
            if (_MAPTables.Count == 0)
                return null;

            // Each table takes 2 header bytes (element count and default state) plus 4 bytes per
            // value. A table with 3 values takes 2 + 12 = 14 bytes.
            int arraySize = _MAPTables.Count * 2;                 //Each array of source/destination values in a mapping table will have 2 overhead bytes (#elements and Default)
            foreach (BACnetMAPState mapState in _MAPTables)
            {
                // The size is based on numberOfElements, while the write loop goes over values.
                // The two must be equal, or the copy will run past the buffer or leave zero bytes
                // at the end.
                arraySize += mapState.numberOfElements * 4 * 1;  //Each value is stored in the Node in a parameter that is 4 bytes wide (INT32)
            }
            byte[] tempArray = new byte[arraySize];
            int byteCounter = 0;
            //Go through all the Mapping tables arrays and create the node
            for (int i = 0; i < _MAPTables.Count; i++)
            {
                byte[] numberOfElements = new byte[] { BitConverter.GetBytes(_MAPTables[i].numberOfElements)[0] };
                Buffer.BlockCopy(numberOfElements, 0, tempArray, byteCounter, 1);
                byteCounter += 1;
                // The default state is cut down to its low byte, so only values 0 to 255 come
                // through unchanged.
                byte[] defaultStates = new byte[] { BitConverter.GetBytes(_MAPTables[i].defaultState)[0] };
                Buffer.BlockCopy(defaultStates, 0, tempArray, byteCounter, 1);
                byteCounter += 1;
                //Add all the values per each mapping element
                foreach (int value in _MAPTables[i].values)
                {
                    // Map values are written in native byte order without ReverseBytes, which is
                    // little-endian on Windows and differs from the object IDs.
                    Buffer.BlockCopy(BitConverter.GetBytes(value), 0, tempArray, byteCounter, 4);
                    byteCounter += 4;
                }
            }
            XBLNode tempNode = new XBLNode(9, (uint)tempArray.Length, tempArray);   //No need for padding since it's 100% length-based
            return tempNode;
        }
        /// <summary>
        /// Create the Node for the BACnet MSTP settings within the XBL tree
        /// </summary>
        /// <returns>XBLNode</returns>
        private XBLNode CreateBACNetMSTPNode()
        {
            //Node 6 creation - BACNETSettings-6 containing the MSTP
            XBLNode Node6 = new XBLNode(6, 0, null, true);
            //Node MSTPSettings-1 creation -  MaxMasters
            byte[] tempByteArray = new byte[] { BitConverter.GetBytes(maxMasters)[0] };
            XBLNode Node1 = new XBLNode(1, 1, tempByteArray);
            //Node MSTPSettings-2 creation - MaxInfoFrames
            tempByteArray = new byte[] { BitConverter.GetBytes(maxInfoFrames)[0] };
            XBLNode Node2 = new XBLNode(2, 1, tempByteArray);
            //Node MSTPSettings-3 creation - Mac Address
            tempByteArray = new byte[] { BitConverter.GetBytes(macAddress)[0] };
            XBLNode Node3 = new XBLNode(3, 1, tempByteArray);
            //Node MSTPSettings-4 creation - Baud Rate
            tempByteArray = new byte[] { BitConverter.GetBytes(baudRate)[0] };
            XBLNode Node4 = new XBLNode(4, 1, tempByteArray);

            //Position nodes in its parents
            Node6.items.Add(Node1);
            Node6.items.Add(Node2);
            Node6.items.Add(Node3);
            Node6.items.Add(Node4);

            // The lengths are recalculated only after all four children are added.
            XBLParser.UpdateNodeLenghtAndData(ref Node6, false);                     //No padding nodes, all info dynamic length
            return Node6;
        }
        /// <summary>
        /// Create the Node to define all the BACnet objects available through the local BACnet server. 
        /// </summary>
        /// <returns>XBLElement containing a BACnetObject node</returns>
        private XBLNode CreateBACNetObjectsNode()
        {
            //Node BACNETSettings-7 creation - BACnetBasicObjectsConfig
            XBLNode Node7 = new XBLNode(7, 0, null, true);
            //Create the node array
            XBLArray Node1 = new XBLArray(1, 0, null, true, (_enabledBacObjects.Count + _NCList.Count + _calendars.Count + _schedulers.Count + _errorSignals.Count + _trendLogs.Count));
            // Slot i of the object array matches entry i of _bacObjectIdTable, so the order in the
            // ID table sets the order of objects in the file.
            for (int i = 0; i < _bacObjectIdTable.Count; i++)
            {
                int objID = _bacObjectIdTable[i].objectID;
                // Lists are checked in a fixed order: enabled objects, error signals, NCs,
                // calendars, schedulers, trend logs. When an ID appears in more than one list,
                // only the first match is written.
                if (_enabledBacObjects.FindIndex(x => x.objectID == objID) != -1)        //The element is present in the reference table
                {
                    int guiObjArrayPos = _enabledBacObjects.FindIndex(x => x.objectID == objID);
                    Node1.items[i] = new List<XBLElement>();
                    //Node NODE7-ARRAY-1-ELEMENT-1 creation - Device Info Node
                    byte[] tempBACnetName;
                    // forceName takes priority over every other naming flag. The prefix is only
                    // added when forceName and useDefaultName are both off and autoBacName is on.
                    if (forceName)
                    {
                        tempBACnetName = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[guiObjArrayPos].name, maxBacNameLength, maxBacNameLength);
                    }
                    else if (useDefaultName)
                    {
                        tempBACnetName = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[guiObjArrayPos].name, maxBacNameLength, maxBacNameLength);
                    }
                    else if (autoBacName)
                    {
                        // The prefix and the name are joined before truncation to
                        // maxBacNameLength, so a long prefix leaves fewer characters for the name.
                        tempBACnetName = XBLParser.ConvertStringToByteArrayNull((_enabledBacObjects[guiObjArrayPos].prefix + _enabledBacObjects[guiObjArrayPos].name), maxBacNameLength, maxBacNameLength);
                    }
                    else
                    {
                        tempBACnetName = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[guiObjArrayPos].name, maxBacNameLength, maxBacNameLength);
                    }

                    // Device info is 4 bytes of object ID followed by the null-terminated name. A
                    // 10-byte name array makes 14 bytes.
                    int fullLength = 4 + tempBACnetName.Length;
                    byte[] tempByteArray = new byte[fullLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_enabledBacObjects[guiObjArrayPos].objectID)), 0, tempByteArray, 0, 4);
                    Buffer.BlockCopy(tempBACnetName, 0, tempByteArray, 4, tempBACnetName.Length);
                    XBLNode DeviceInfoNode = new XBLNode(1, (uint)fullLength, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-2 creation - Object special properties
                    XBLNode SpecificPropertiesNode = GetSpecialConfigStruct(_enabledBacObjects[guiObjArrayPos]);

                    //Node NODE7-ARRAY-1-ELEMENT-3 creation - External ID
                    tempByteArray = JalvirixBinaryOps.GetExternalIdBytes(_enabledBacObjects[guiObjArrayPos].externalID, _enabledBacObjects[guiObjArrayPos].useLinkTables);
                    XBLNode externalIDNode = new XBLNode(3, (uint)tempByteArray.Length, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-4 creation - Config ID
                    tempByteArray = new byte[2];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledBacObjects[guiObjArrayPos].configID)), 0, tempByteArray, 0, 2);
                    // A config ID below 256 is stored as one byte instead of two. For example,
                    // 0x0012 becomes the single byte 0x12, and 0x0112 stays as the two bytes 01
                    // 12. The node length follows the array length.
                    if (tempByteArray[0] == 0)
                    {
                        tempByteArray[0] = tempByteArray[1];
                        Array.Resize(ref tempByteArray, 1);
                    }
                    XBLNode configIDNode = new XBLNode(4, (uint)tempByteArray.Length, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-5 creation - Conversion ID
                    tempByteArray = new byte[] { BitConverter.GetBytes(_enabledBacObjects[guiObjArrayPos].conversionID)[0] };
                    XBLNode conversionIDNode = new XBLNode(5, 1, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-6 creation - Alarm config
                    XBLNode alarmConfigNode = GetAlarmConfigStruct(_enabledBacObjects[guiObjArrayPos]);

                    //Build up the array
                    Node1.items[i].Add(DeviceInfoNode);
                    Node1.items[i].Add(SpecificPropertiesNode);
                    Node1.items[i].Add(externalIDNode);
                    Node1.items[i].Add(configIDNode);
                    Node1.items[i].Add(conversionIDNode);
                    // The alarm config child is optional. Objects without it have five children
                    // instead of six.
                    if (alarmConfigNode != null)
                        Node1.items[i].Add(alarmConfigNode);

                    // Each element's length and data have to be recomputed after its children are
                    // added, before moving on to the next slot.
                    XBLParser.UpdateArrayLenghtAndData(ref Node1, i);
                }
                else if(_errorSignals.FindIndex(x => x.objectID == objID) != -1)
                {
                    int guiObjArrayPos = _errorSignals.FindIndex(x => x.objectID == objID);
                    Node1.items[i] = new List<XBLElement>();
                    //Node NODE7-ARRAY-1-ELEMENT-1 creation - Device Info Node
                    byte[] tempBACnetName;
                    if (forceName)
                    {
                        tempBACnetName = XBLParser.ConvertStringToByteArrayNull(_errorSignals[guiObjArrayPos].name, maxBacNameLength, maxBacNameLength);
                    }
                    else if (autoBacName)
                    {
                        tempBACnetName = XBLParser.ConvertStringToByteArrayNull((_errorSignals[guiObjArrayPos].prefix + _errorSignals[guiObjArrayPos].name), maxBacNameLength, maxBacNameLength);
                    }
                    else
                    {
                        tempBACnetName = XBLParser.ConvertStringToByteArrayNull(_errorSignals[guiObjArrayPos].name, maxBacNameLength, maxBacNameLength);
                    }

                    int fullLength = 4 + tempBACnetName.Length;
                    byte[] tempByteArray = new byte[fullLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_errorSignals[guiObjArrayPos].objectID)), 0, tempByteArray, 0, 4);
                    Buffer.BlockCopy(tempBACnetName, 0, tempByteArray, 4, tempBACnetName.Length);
                    XBLNode DeviceInfoNode = new XBLNode(1, (uint)fullLength, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-2 creation - Object special properties
                    XBLNode SpecificPropertiesNode = GetSpecialConfigStruct(_errorSignals[guiObjArrayPos]);

                    //Node NODE7-ARRAY-1-ELEMENT-3 creation - External ID
                    tempByteArray = new byte[2];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_errorSignals[guiObjArrayPos].externalID)), 0, tempByteArray, 0, 2);
                    // The external ID of an error signal is cut down to 16 bits and shortened to
                    // one byte below 256, the same way as the config ID.
                    if (tempByteArray[0] == 0)
                    {
                        tempByteArray[0] = tempByteArray[1];
                        Array.Resize(ref tempByteArray, 1);
                    }
                    XBLNode externalIDNode = new XBLNode(3, (uint)tempByteArray.Length, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-4 creation - Config ID
                    tempByteArray = new byte[2];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_errorSignals[guiObjArrayPos].configID)), 0, tempByteArray, 0, 2);
                    if (tempByteArray[0] == 0)
                    {
                        tempByteArray[0] = tempByteArray[1];
                        Array.Resize(ref tempByteArray, 1);
                    }
                    XBLNode configIDNode = new XBLNode(4, (uint)tempByteArray.Length, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-5 creation - Conversion ID
                    tempByteArray = new byte[] { BitConverter.GetBytes(_errorSignals[guiObjArrayPos].conversionID)[0] };
                    XBLNode conversionIDNode = new XBLNode(5, 1, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-6 creation - Alarm config
                    XBLNode alarmConfigNode = GetAlarmConfigStruct(_errorSignals[guiObjArrayPos]);

                    //Build up the array
                    Node1.items[i].Add(DeviceInfoNode);
                    Node1.items[i].Add(SpecificPropertiesNode);
                    Node1.items[i].Add(externalIDNode);
                    Node1.items[i].Add(configIDNode);
                    Node1.items[i].Add(conversionIDNode);
                    if (alarmConfigNode != null)
                        Node1.items[i].Add(alarmConfigNode);

                    XBLParser.UpdateArrayLenghtAndData(ref Node1, i);
                }
                //Append NCs
                else if (_NCList.FindIndex(x => x.objectID == objID) != -1)        //The element is present in the reference table
                {
                    int guiObjArrayPos = _NCList.FindIndex(x => x.objectID == objID);
                    Node1.items[i] = new List<XBLElement>();
                    //Node NODE7-ARRAY-1-ELEMENT-1 creation - Device Info Node
                    byte[] tempNCName = XBLParser.ConvertStringToByteArrayNull(_NCList[guiObjArrayPos].name, maxBacNameLength, maxBacNameLength); 

                    int fullLength = 4 + tempNCName.Length;
                    byte[] tempByteArray = new byte[fullLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_NCList[guiObjArrayPos].objectID)), 0, tempByteArray, 0, 4);
                    Buffer.BlockCopy(tempNCName, 0, tempByteArray, 4, tempNCName.Length);
                    XBLNode DeviceInfoNode = new XBLNode(1, (uint)fullLength, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-2 creation - Object special properties
                    XBLNode SpecificPropertiesNode = GetSpecialConfigStruct(_NCList[guiObjArrayPos]);

                    //Build up the array
                    Node1.items[i].Add(DeviceInfoNode);
                    Node1.items[i].Add(SpecificPropertiesNode);

                    XBLParser.UpdateArrayLenghtAndData(ref Node1, i);
                }
                else if (_calendars.FindIndex(x => x.objectID == objID) != -1)  //Append Calendars
                {
                    int objArrayPos = _calendars.FindIndex(x => x.objectID == objID);
                    Node1.items[i] = new List<XBLElement>();
                    //Node NODE7-ARRAY-1-ELEMENT-1 creation - Device Info Node
                    byte[] objName = XBLParser.ConvertStringToByteArrayNull(_calendars[objArrayPos].name, maxBacNameLength, maxBacNameLength);

                    int fullLength = 4 + objName.Length;
                    byte[] tempByteArray = new byte[fullLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_calendars[objArrayPos].objectID)), 0, tempByteArray, 0, 4);
                    Buffer.BlockCopy(objName, 0, tempByteArray, 4, objName.Length);
                    XBLNode deviceInfoNode = new XBLNode(1, (uint)fullLength, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-2 creation - Object special properties
                    XBLNode SpecificPropertiesNode = GetSpecialConfigStruct(_calendars[objArrayPos]);

                    //Build up the array
                    Node1.items[i].Add(deviceInfoNode);
                    Node1.items[i].Add(SpecificPropertiesNode);

                    XBLParser.UpdateArrayLenghtAndData(ref Node1, i);
                }
                else if (_schedulers.FindIndex(x => x.objectID == objID) != -1)  //Append Schedulers
                {
                    int objArrayPos = _schedulers.FindIndex(x => x.objectID == objID);
                    Node1.items[i] = new List<XBLElement>();
                    //Node NODE7-ARRAY-1-ELEMENT-1 creation - Device Info Node
                    byte[] objName = XBLParser.ConvertStringToByteArrayNull(_schedulers[objArrayPos].name, maxBacNameLength, maxBacNameLength);

                    int fullLength = 4 + objName.Length;
                    byte[] tempByteArray = new byte[fullLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_schedulers[objArrayPos].objectID)), 0, tempByteArray, 0, 4);
                    Buffer.BlockCopy(objName, 0, tempByteArray, 4, objName.Length);
                    XBLNode deviceInfoNode = new XBLNode(1, (uint)fullLength, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-2 creation - Object special properties
                    XBLNode SpecificPropertiesNode = GetSpecialConfigStruct(_schedulers[objArrayPos]);

                    //Build up the array
                    Node1.items[i].Add(deviceInfoNode);
                    Node1.items[i].Add(SpecificPropertiesNode);
                    // The LOPR child is only added when the scheduler references at least one
                    // object, so an empty reference list produces a two-child element.
                    if (_schedulers[objArrayPos].objIds.Count > 0)
                    {
                        XBLNode LOPRNode = GetLOPRNode(_schedulers[objArrayPos]);
                        Node1.items[i].Add(LOPRNode);
                    }

                    XBLParser.UpdateArrayLenghtAndData(ref Node1, i);
                }
                else if (_trendLogs.FindIndex(x => x.objectID == objID) != -1)  //Append TrendLogs
                {
                    int objArrayPos = _trendLogs.FindIndex(x => x.objectID == objID);
                    Node1.items[i] = new List<XBLElement>();
                    //Node NODE7-ARRAY-1-ELEMENT-1 creation - Device Info Node
                    byte[] objName = XBLParser.ConvertStringToByteArrayNull(_trendLogs[objArrayPos].name, maxBacNameLength, maxBacNameLength);

                    int fullLength = 4 + objName.Length;
                    byte[] tempByteArray = new byte[fullLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_trendLogs[objArrayPos].objectID)), 0, tempByteArray, 0, 4);
                    Buffer.BlockCopy(objName, 0, tempByteArray, 4, objName.Length);
                    XBLNode deviceInfoNode = new XBLNode(1, (uint)fullLength, tempByteArray);

                    //Node NODE7-ARRAY-1-ELEMENT-2 creation - Object special properties
                    XBLNode SpecificPropertiesNode = GetSpecialConfigStruct(_trendLogs[objArrayPos]);

                    //Build up the array
                    Node1.items[i].Add(deviceInfoNode);
                    Node1.items[i].Add(SpecificPropertiesNode);
                    // Trend logs follow the same rule: the LOPR child is only added when objIds is
                    // not empty.
                    if (_trendLogs[objArrayPos].objIds.Count > 0)
                    {
                        XBLNode LOPRNode = GetLOPRNode(_trendLogs[objArrayPos]);
                        Node1.items[i].Add(LOPRNode);
                    }

                    XBLParser.UpdateArrayLenghtAndData(ref Node1, i);
                }
            }
            //Position the node array
            Node7.items.Add(Node1);

            // The lengths are updated only after the complete object array has been added.
            XBLParser.UpdateNodeLenghtAndData(ref Node7, false);                     //No padding nodes, all info dynamic length
            return Node7;
        }

        /// <summary>
        /// Create the Node for the BACnet Alarm values for ramp and step objects within the XBL tree
        /// </summary>
        /// <returns>XBLNode</returns>
        private XBLElement CreateBACMXAlarmValuesNode()
        {
            // An empty list returns null and node 12 is left out of the tree.
            if (_alarmValues.Count == 0)
                return null;

            //Create the array
            int length = _alarmValues.Count + GetLengthOfAlarmValuesNode(_alarmValues) * 4;     //Each value is a pre-blanced vector ([#Elements,Int32,Int32,..] with each element on a Int32
            byte[] alarmValues = new byte[length];

            int byteCounter = 0;
            for (int j = 0; j < _alarmValues.Count; j++)
            {
                List<int> vectorElements = GetIntListFromString(_alarmValues[j], ';');
                //Copy the number of elements
                Buffer.BlockCopy(BitConverter.GetBytes(vectorElements.Count), 0, alarmValues, byteCounter, 1);
                byteCounter += 1;
                for (int k = 0; k < vectorElements.Count; k++)
                {
                    // Values use native byte order, as in the mapping tables.
                    Buffer.BlockCopy(BitConverter.GetBytes(vectorElements[k]), 0, alarmValues, byteCounter, 4);
                    byteCounter += 4;
                }
            }
            return new XBLNode(12, (uint)length, alarmValues);     //Return the node into the XMLElement object for further processing
        }

        /// <summary>
        /// Create the Node for the BACnet Fault values for ramp and step objects within the XBL tree
        /// </summary>
        /// <returns>XBLNode</returns>
        private XBLElement CreateBACMXFaultValuesNode()
        {
            // An empty list returns null and node 13 is left out of the tree.
            if (_faultValues.Count == 0)
                return null;

            //Create the array
            int length = _faultValues.Count + GetLengthOfAlarmValuesNode(_faultValues) * 4;     //Each value is a pre-blanced vector ([#Elements,Int32,Int32,..] with each element on a Int32
            byte[] faultValues = new byte[length];

            int byteCounter = 0;
            for (int j = 0; j < _faultValues.Count; j++)
            {
                List<int> vectorElements = GetIntListFromString(_faultValues[j], ';');
                //Copy the number of elements
                Buffer.BlockCopy(BitConverter.GetBytes(vectorElements.Count), 0, faultValues, byteCounter, 1);
                byteCounter += 1;
                for (int k = 0; k < vectorElements.Count; k++)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes(vectorElements[k]), 0, faultValues, byteCounter, 4);
                    byteCounter += 4;
                }
            }
            return new XBLNode(13, (uint)length, faultValues);     //Return the node into the XMLElement object for further processing
        }
        #endregion BACNET INTERNAL SERVER NODES
        #endregion INTERNAL PROTOCOL METHODS

        #region METHODS
        private int GetLengthOfAlarmValuesNode(List<string> values)
        {
            int numValues = 0;
            foreach (string vector in values)
            {
                // An empty string adds no values, so that vector only uses its count byte in the
                // size.
                if (vector != "")
                    numValues += vector.Split(';').Length;
            }
            return numValues;
        }
        #endregion METHODS
    }

}
