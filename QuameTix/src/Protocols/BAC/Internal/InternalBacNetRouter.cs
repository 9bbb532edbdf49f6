/*
 * Turns a BACnet router configuration, held in this partial class's public fields and lists, into
 * a tree of tagged XblNode elements. CreateInternalXBLNode is the entry point. It encodes the
 * device name, password and instance itself, then calls CreateBACNetIpXBLNode,
 * CreateBACNetMSTPXBLNode and CreateBACNetRouterXBLNode for container children and wraps all six
 * under tag 0x10. The other builders pack object records, state-text tables, MAP tables and alarm
 * or fault value lists into flat byte buffers, and several return null when their source list is
 * empty. The fields must be filled before any builder runs, because the builders read them
 * directly and some sort and reassign the lists they read.
 */
using QuameTix.Forms.Controls;
using QuameTix.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json;
namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        /// <summary>
        /// Column constants
        /// </summary>
        #region Columns

        public int COL_ENABLED = 1;
        /// <summary>
        /// These values run from 1 to 11 in declaration order. They are plain public instance
        /// fields rather than const, so each router instance holds its own copy, and any code can
        /// change it.
        /// </summary>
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
        /// <summary>
        /// COL_CONFIGID has no initializer, so it stays 0 unless something assigns it.
        /// </summary>
        public int COL_CONFIGID;
        /// <summary>
        /// columnsCount is 12, one more than the highest preset index of 11.
        /// </summary>
        public int columnsCount = 12;
        /// <summary>
        /// CreateBACLUTsNode passes this value as both limit arguments of
        /// ConvertStringToByteArrayNull for every state text, in its sizing loops and in its
        /// writing loops.
        /// </summary>
        public const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// The password is converted with 20 and 21 as its limits in CreateInternalXBLNode.
        /// </summary>
        public const int MAX_LENGTH_PWD = 20;
        public const int MAX_TIMEVALUES = 12;
        public const int MAX_EXCEPTIONS = 16;

        #endregion

        /// <summary>
        /// Form related variables
        /// </summary>
        #region Form related variables

        string _myTabName = "BACnet Router";
        string _myPrefix = "BR";
        /// <summary>
        /// The constructor creates this only when its initializeForm argument is true; otherwise it
        /// stays null.
        /// </summary>
        frmInternalBacnetRouter _myForm;
        System.Windows.Forms.DataGridViewColumn ch_number;
        System.Windows.Forms.DataGridViewColumn ch_active;
        System.Windows.Forms.DataGridViewColumn ch_description;
        System.Windows.Forms.DataGridViewColumn ch_bacName;
        System.Windows.Forms.DataGridViewColumn ch_bacType;
        System.Windows.Forms.DataGridViewColumn ch_bacID;
        GroupedComboBoxColumn ch_units;
        DataGridViewTextButtonColumn ch_nc;
        DataGridViewTextButtonColumn ch_map;
        System.Windows.Forms.DataGridViewColumn ch_numStates;
        System.Windows.Forms.DataGridViewColumn ch_relDefault;
        System.Windows.Forms.DataGridViewColumn ch_covIncrement;
        /// <summary>
        /// The constructor creates a cell and then replaces it with the cell that
        /// JalvirixBACnet.PopulateGroupedUnitsComboBox returns.
        /// </summary>
        GroupedComboBoxCell unitsComboBox;

        #endregion

        /// <summary>
        /// Internal File Variables
        /// </summary>
        #region InternalFile

        public string devName;
        public bool media;
        public string password;
        public int devInstance;
        public int objectsCount;

        /// <summary>
        /// This limits the device name (with 65 as the second limit) and every object name written
        /// by CreateBACNetObjectsNode.
        /// </summary>
        public int maxBacNameLength = 64;
        public int maxObjects = -1;

        /// <summary>
        /// CreateBACNetObjectsNode tests these flags in the order forceName, useDefaultName,
        /// autoBacName. Only the autoBacName branch changes the written name, by putting the
        /// object's Prefix before its Name, and it is reached only when the two earlier flags are
        /// false.
        /// </summary>
        public bool autoBacName;
        public bool useDefaultName;
        public bool forceName;

        /// <summary>
        /// This is written as a two-byte child with tag 0x01 inside the BACnet/IP node.
        /// </summary>
        public ushort udpPort;

        /// <summary>
        /// This is written as one byte, 1 or 0. It also decides whether the BDT child is emitted.
        /// </summary>
        public bool isBBMD;
        /// <summary>
        /// Together with mstpNetNumber, this becomes a two-byte child of the router node built by
        /// CreateBACNetRouterXBLNode.
        /// </summary>
        public ushort ipNetNumber;

        //MS/TP related variables
        public short maxMasters;
        /// <summary>
        /// maxMasters, maxInfoFrames, macAddress and baudRate are each reduced to the first byte of
        /// their BitConverter bytes. That is the low byte on little-endian hosts, so a macAddress
        /// of 300 (0x12C) is written as 44 (0x2C).
        /// </summary>
        public short maxInfoFrames;
        public int macAddress;
        public short baudRate;
        public ushort mstpNetNumber;

        public List<BACNetSrvObject> _bacObjects;
        /// <summary>
        /// The constructor does not create this list or _bacObjectIdTable. Both must be assigned
        /// before CreateBACNetObjectsNode runs.
        /// </summary>
        public List<BACNetSrvObject> _enabledBacObjects;
        public List<BACNetSrvObject> _bacObjectsForRestore;
        /// <summary>
        /// The entry order of this table fixes the order of the records in the object array, and
        /// each entry's objectID picks the list its record comes from.
        /// </summary>
        public List<BACNetObjectIDStruct> _bacObjectIdTable;

        /// <summary>
        /// CreateBACNetObjectsNode searches these after the enabled objects, so an ID present in
        /// both is encoded from _enabledBacObjects.
        /// </summary>
        public List<BACNetSrvObject> _errorSignals;

        public List<MultiStatesConfigObject> _multiStateValues;
        /// <summary>
        /// The constructor does not create the enabled multi-state and binary lists.
        /// CreateBACLUTsNode needs both, and it replaces each with a copy sorted by Index.
        /// </summary>
        public List<MultiStatesConfigObject> _enabledmultiStateValues;

        public List<BinaryStatesConfigObject> _binaryStateValues;
        public List<BinaryStatesConfigObject> _enabledBinaryStateValues;

        /// <summary>
        /// CreateBACMAPsNode replaces this list with a copy sorted by index every time it runs.
        /// </summary>
        public List<BACnetMAPState> _MAPTables;

        public List<NotificationClassObject> _NCList;
        /// <summary>
        /// Each string in _alarmValues and _faultValues is a semicolon-separated list of integers.
        /// The constructor does not create either list, so both must be assigned before the alarm
        /// and fault builders run.
        /// </summary>
        public List<string> _alarmValues;
        public List<string> _faultValues;

        public List<BACCalendar> _calendars;
        public List<BacSchedule> _schedulers;
        public List<BacTrendLog> _trendLogs;

        public int ncProcIdGenerator;

        // valid entries for the Broadcast Distribution Table
        public List<BacBDTObject> _BDTTable;

        #endregion

        /// <summary>
        /// Event triggered for update the object in datagrid.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;

        public event EventHandler UpdateNeedSave;

        /// <summary>
        /// Creates every list that the shown builders can read without outside setup. The
        /// exceptions are _enabledBacObjects, _bacObjectIdTable, the two enabled state lists,
        /// _alarmValues and _faultValues, which stay null until assigned.
        /// </summary>
        public InternalBacNetRouter(bool initializeForm = true)
        {
            _bacObjects = new List<BACNetSrvObject>();
            _bacObjectsForRestore = new List<BACNetSrvObject>();

            _multiStateValues = new List<MultiStatesConfigObject>();
            _binaryStateValues = new List<BinaryStatesConfigObject>();

            _MAPTables = new List<BACnetMAPState>();
            _BDTTable = new List<BacBDTObject>();

            // Passing false leaves _myForm null, so any code that touches the form must allow for
            // that.
            if (initializeForm)
            {
                _myForm = new frmInternalBacnetRouter();
            }

            _NCList = new List<NotificationClassObject>();

            _calendars = new List<BACCalendar>();
            _schedulers = new List<BacSchedule>();
            _trendLogs = new List<BacTrendLog>();

            _errorSignals = new List<BACNetSrvObject>();

            this.InitializeDataColumns();

            // The freshly created cell is handed to the populate call, and the cell that call
            // returns is what the field finally holds.
            this.unitsComboBox = new GroupedComboBoxCell();
            this.unitsComboBox = JalvirixBACnet.PopulateGroupedUnitsComboBox(this.unitsComboBox);
        }

        /// <summary>
        /// On success this returns true, leaves messageError empty and gives internalNode a tag
        /// 0x10 container. On any exception it logs the error, sets internalNode to null, sets
        /// messageError to a localized resource text and returns false.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out String messageError) {

            messageError = "";
            try
            {
                // The device name goes through the fixed-length conversion with limits 64 and 65.
                // The password and object names use the ...Null variant instead.
                byte[] buffName = XBLParser.ConvertStringToByteArrayFixLen(this.devName, maxBacNameLength, maxBacNameLength + 1);
                XblNode nodeName = new XblNode(0x01, (uint)buffName.Length, buffName, false);

                byte[] buffPwd = XBLParser.ConvertStringToByteArrayNull(this.password, MAX_LENGTH_PWD, MAX_LENGTH_PWD + 1);
                XblNode nodePass = new XblNode(0x03, (uint)buffPwd.Length, buffPwd, false);

                // devInstance is cast to uint and passed through XBLParser.ReverseBytes before
                // BitConverter. The result is the 4-byte payload of the tag 0x04 child.
                byte[] datosNodoDevInstance = BitConverter.GetBytes(XBLParser.ReverseBytes((uint)this.devInstance));
                XblNode nodeInst = new XblNode(0x04, 4, datosNodoDevInstance, false);

                //Create BACnet/IP child node
                XblNode nodebacnetIp = this.CreateBACNetIpXBLNode();

                // Create MS/TP Child node
                XblNode nodebacnetMstp = this.CreateBACNetMSTPXBLNode();

                // create BACnet/Router node
                XblNode nodebacnetRouter = this.CreateBACNetRouterXBLNode();

                // The children are added in a fixed order: name 0x01, password 0x03, instance
                // 0x04, IP container 0x05, MS/TP container 0x06, router container 0x07.
                internalNode = new XblNode(0x10, 0, null, true);
                internalNode.Items.Add(nodeName);
                internalNode.Items.Add(nodePass);
                internalNode.Items.Add(nodeInst);
                internalNode.Items.Add(nodebacnetIp);
                internalNode.Items.Add(nodebacnetMstp);
                internalNode.Items.Add(nodebacnetRouter);

                // This call comes only after the last child has been added.
                XBLParser.UpdateNodeLenghtAndData(ref internalNode);
                return true;
            }
            catch (Exception e)
            {
                // Errors from the child builders also land here. One example is IPAddress.Parse
                // rejecting a malformed BDT address.
                JalvirixLog.WriteError(e);
                internalNode = null;
                messageError = Properties.Resources.error_createInternalXBLNode;
                return false;
            }
        }

        /// <summary>
        /// Builds a tag 0x05 container holding the UDP port (0x01), the BBMD flag (0x05) and, when
        /// the device is a BBMD with at least one BDT row, the BDT (0x06).
        /// </summary>
        XblNode CreateBACNetIpXBLNode()
        {
            XblNode nodebacnetIp = new XblNode(0x05, 0, null, true);

            byte[] buff = BitConverter.GetBytes(XBLParser.ReverseBytes(this.udpPort));
            XblNode nodeUDP = new XblNode(0x01, 2, buff, false);

            // Convert.ToByte turns true into 1 and false into 0.
            byte[] isBBMDByte = new byte[1] { Convert.ToByte(this.isBBMD) };
            XblNode node_BBMD = new XblNode(0x05, 1, isBBMDByte, false);

            nodebacnetIp.Items.Add(nodeUDP);
            nodebacnetIp.Items.Add(node_BBMD);

            // BDT Table
            if (isBBMD && _BDTTable.Count > 0)
            {
                // Each BDT record is 10 bytes: 4 for the IPv4 address in network order, 2 for the
                // port, 4 for the mask.
                int BDT_OBJ_LEN = 4 // ip address
                                + 2 // port
                                + 4; // subnet mask
                // The buffer and each record's offset (i * 10) are based on every row, enabled or
                // not. A disabled row leaves its 10 bytes zero. For example, three rows give 30
                // bytes, and the second row fills offsets 10 to 19.
                byte[] buffBDT = new byte[_BDTTable.Count * BDT_OBJ_LEN];
                int indexBDT = BDT_OBJ_LEN;
                for (int i = 0; i < _BDTTable.Count; i++)
                {
                    if (_BDTTable[i].Enabled)
                    {
                        // IPAddress.Parse throws FormatException on text it cannot parse. When
                        // this runs under CreateInternalXBLNode, the exception reaches that
                        // method's catch block and the build fails.
                        Buffer.BlockCopy(IPAddress.Parse(_BDTTable[i].Ip).GetAddressBytes(), 0, buffBDT, i * indexBDT, 4);
                        // The port is cast to UInt16 and passed through ReverseBytes, the same
                        // treatment the UDP port gets.
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_BDTTable[i].Port)), 0, buffBDT, i * indexBDT + 4, 2);
                        Buffer.BlockCopy(IPAddress.Parse(_BDTTable[i].Mask).GetAddressBytes(), 0, buffBDT, i * indexBDT + 6, 4);
                    }
                }

                XblNode nodeBDT = new XblNode(0X06, (uint)buffBDT.Length, buffBDT, false);
                nodebacnetIp.Items.Add(nodeBDT);
            }

            XBLParser.UpdateNodeLenghtAndData(ref nodebacnetIp);
            return nodebacnetIp;
        }

        /// <summary>
        /// Encodes the state texts as one tag 0x08 buffer. All multi-state records come first, then
        /// all binary ones. Each record is a count byte followed by its converted texts. Returns
        /// null when both enabled lists are empty.
        /// </summary>
        XblElement CreateBACLUTsNode()
        {

            //order by index
            _enabledmultiStateValues = _enabledmultiStateValues.OrderBy(x => x.Index).ToList();
            _enabledBinaryStateValues = _enabledBinaryStateValues.OrderBy(x => x.Index).ToList();

            //check count
            int lenghtData = _enabledmultiStateValues.Count + _enabledBinaryStateValues.Count;
            if (lenghtData == 0)
                return null;

            //calculate lenght and padding
            foreach (MultiStatesConfigObject multi in _enabledmultiStateValues)
            {
                foreach (string text in multi.TextsList)
                {
                    lenghtData += XBLParser.ConvertStringToByteArrayNull(text, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT).Length;
                }
            }

            foreach (BinaryStatesConfigObject binary in _enabledBinaryStateValues)
            {
                lenghtData += XBLParser.ConvertStringToByteArrayNull(binary.InactiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT).Length;
                lenghtData += XBLParser.ConvertStringToByteArrayNull(binary.ActiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT).Length;
            }

            //new buffer
            byte[] buffData = new byte[lenghtData];
            int index = 0;

            for (int i = 0; i < _enabledmultiStateValues.Count; i++)
            {
                // Only the first byte of ElementsCount is kept. On little-endian hosts a count of
                // 300 is written as 44.
                byte[] buff = new byte[1] { BitConverter.GetBytes(_enabledmultiStateValues[i].ElementsCount)[0] };
                Buffer.BlockCopy(buff, 0, buffData, index, 1);
                index++;

                foreach (string text in _enabledmultiStateValues[i].TextsList)
                {
                    buff = XBLParser.ConvertStringToByteArrayNull(text, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT);
                    Buffer.BlockCopy(buff, 0, buffData, index, buff.Length);
                    index += buff.Length;
                }
            }

            for (int i = 0; i < _enabledBinaryStateValues.Count; i++)
            {
                // A binary record always declares 2 texts, written as the inactive text followed
                // by the active text.
                byte[] buff = new byte[1] { BitConverter.GetBytes(2)[0] };
                Buffer.BlockCopy(buff, 0, buffData, index, 1);
                index++;

                buff = XBLParser.ConvertStringToByteArrayNull(_enabledBinaryStateValues[i].InactiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT);
                Buffer.BlockCopy(buff, 0, buffData, index, buff.Length);
                index += buff.Length;

                buff = XBLParser.ConvertStringToByteArrayNull(_enabledBinaryStateValues[i].ActiveText, MAX_LENGTH_STATETEXT, MAX_LENGTH_STATETEXT);
                Buffer.BlockCopy(buff, 0, buffData, index, buff.Length);
                index += buff.Length;
            }

            XblNode nodeMultiState = new XblNode(0x08, (uint)buffData.Length, buffData, false);
            return nodeMultiState;
        }

        /// <summary>
        /// Encodes the MAP tables, sorted by index, as one tag 0x09 buffer. Each table is written
        /// as its numberOfElements byte, its defaultState byte, and then its values at 4 bytes
        /// each. Returns null when there are no tables.
        /// </summary>
        XblElement CreateBACMAPsNode()
        {
            //Order by index
            _MAPTables = _MAPTables.OrderBy(x => x.index).ToList();
            if (_MAPTables.Count == 0)
                return null;

            //Calculate lenght of mapTables
            int lenghtData = _MAPTables.Count * 2;
            foreach (BACnetMAPState map in _MAPTables)
            {
                lenghtData += 4 * map.numberOfElements;
            }

            //New buffer
            byte[] buffData = new byte[lenghtData];
            int index = 0;

            for (int i = 0; i < _MAPTables.Count; i++)
            {
                // numberOfElements and defaultState are both cut to the first byte of their
                // BitConverter bytes.
                Buffer.BlockCopy(new byte[1] { BitConverter.GetBytes(_MAPTables[i].numberOfElements)[0] }, 0, buffData, index, 1);
                index++;
                Buffer.BlockCopy(new byte[1] { BitConverter.GetBytes(_MAPTables[i].defaultState)[0] }, 0, buffData, index, 1);
                index++;

                foreach (int j in _MAPTables[i].values)
                {
                    // Values are written with BitConverter alone, in host byte order, unlike the
                    // fields passed through ReverseBytes.
                    Buffer.BlockCopy(BitConverter.GetBytes(j), 0, buffData, index, 4);
                    index += 4;
                }
            }

            XblNode nodeMAPs = new XblNode(0x09, (uint)buffData.Length, buffData, false);
            return nodeMAPs;
        }

        /// <summary>
        /// Builds a tag 0x06 container with four one-byte children: maxMasters 0x01, maxInfoFrames
        /// 0x02, macAddress 0x03, baudRate 0x04.
        /// </summary>
        XblNode CreateBACNetMSTPXBLNode()
        {
            XblNode nodeMstp = new XblNode(0x06, 0, null, true);

            byte[] buffMM = new byte[1] { BitConverter.GetBytes(this.maxMasters)[0] };
            XblNode nodeMM = new XblNode(0x01, 1, buffMM, false);

            byte[] buffMI = new byte[1] { BitConverter.GetBytes(this.maxInfoFrames)[0] };
            XblNode nodeMI = new XblNode(0x02, 1, buffMI, false);

            byte[] buffMA = new byte[1] { BitConverter.GetBytes(this.macAddress)[0] };
            XblNode nodeMA = new XblNode(0x03, 1, buffMA, false);


            byte[] buffBD = new byte[1] { BitConverter.GetBytes(this.baudRate)[0] };
            XblNode nodeBD = new XblNode(0x04, 1, buffBD, false);

            nodeMstp.Items.Add(nodeMM);
            nodeMstp.Items.Add(nodeMI);
            nodeMstp.Items.Add(nodeMA);
            nodeMstp.Items.Add(nodeBD);

            XBLParser.UpdateNodeLenghtAndData(ref nodeMstp);
            return nodeMstp;
        }

        /// <summary>
        /// Builds a tag 0x07 container holding two 2-byte children, each passed through
        /// ReverseBytes: the MS/TP network number (0x01) and the IP network number (0x02).
        /// </summary>
        XblNode CreateBACNetRouterXBLNode()
        {
            XblNode nodeRouter = new XblNode(0x07, 0, null, true);

            byte[] buffbacnetRouter = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(this.mstpNetNumber)), 0, buffbacnetRouter, 0, 2);
            XblNode mstpNetNumNode = new XblNode(0x01, (uint)buffbacnetRouter.Length, buffbacnetRouter, false);


            buffbacnetRouter = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes(this.ipNetNumber)), 0, buffbacnetRouter, 0, 2);
            XblNode ipNetNumNode = new XblNode(0x02, (uint)buffbacnetRouter.Length, buffbacnetRouter, false);

            nodeRouter.Items.Add(mstpNetNumNode);
            nodeRouter.Items.Add(ipNetNumNode);

            XBLParser.UpdateNodeLenghtAndData(ref nodeRouter);
            return nodeRouter;
        }

        /// <summary>
        /// Builds a tag 0x07 node that holds one XblArray with one record per row of
        /// _bacObjectIdTable. The array size is the total count of enabled objects, notification
        /// classes, calendars, schedules, error signals and trend logs.
        /// </summary>
        XblNode CreateBACNetObjectsNode()
        {
            XblNode nodebacnetObjects = new XblNode(0x07, 0, null, true);

            int arrayLen = this._enabledBacObjects.Count + this._NCList.Count + this._calendars.Count + this._schedulers.Count + this._errorSignals.Count +this._trendLogs.Count;

            XblArray arrayNode = new XblArray(0x01, 0, null, true, arrayLen);
            // For each ID, the lists are searched in a fixed order: enabled objects, error
            // signals, notification classes, calendars, schedules, trend logs. The first list that
            // holds the ID supplies the record. If no list holds it, items[i] is left unassigned.
            for (int i = 0; i < this._bacObjectIdTable.Count; i++)
            {
                int objectID = this._bacObjectIdTable[i].objectID;
                if (this._enabledBacObjects.FindIndex(x => x.ObjectID == objectID) != -1)
                {
                    int index = _enabledBacObjects.FindIndex(x => x.ObjectID == objectID);
                    arrayNode.items[i] = new List<XblElement>();
                    byte[] buffBacnetName;

                    // forceName, useDefaultName and the final else all produce the plain Name, so
                    // only autoBacName changes the output.
                    if (forceName)
                    {
                        buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[index].Name, maxBacNameLength, maxBacNameLength);
                    }
                    else if (useDefaultName)
                    {
                        buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[index].Name, maxBacNameLength, maxBacNameLength);
                    }
                    else if (autoBacName)
                    {
                        buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[index].Prefix + _enabledBacObjects[index].Name, maxBacNameLength, maxBacNameLength);
                    }
                    else
                    {
                        buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_enabledBacObjects[index].Name, maxBacNameLength, maxBacNameLength);
                    }

                    // The name child is the 4-byte object ID followed by the converted name bytes.
                    int lenghtNodeBacnet = (1 * 4) + buffBacnetName.Length;
                    byte[] buffNodeBacnet = new byte[lenghtNodeBacnet];

                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_enabledBacObjects[index].ObjectID)), 0, buffNodeBacnet, 0, 4);
                    Buffer.BlockCopy(buffBacnetName, 0, buffNodeBacnet, 4, buffBacnetName.Length);

                    XblNode nodeBacnet = new XblNode(0x01, (uint)lenghtNodeBacnet, buffNodeBacnet, false);
                    arrayNode.items[i].Add(nodeBacnet);

                    //  Special Config In XblNode
                    XblNode SpecialConfigStruct = GetSpecialConfigStruct(_enabledBacObjects[index]);
                    arrayNode.items[i].Add(SpecialConfigStruct);

                    //  Node BACnet External ID
                    byte[] buffExternalIdBytes = JalvirixBinaryOps.GetExternalIdBytes(_enabledBacObjects[index].ExternalID, _enabledBacObjects[index].UseLinkTables);
                    XblNode externalIdLabel = new XblNode(0x03, (uint)buffExternalIdBytes.Length, buffExternalIdBytes, false);
                    arrayNode.items[i].Add(externalIdLabel);

                    //  Config ID
                    byte[] buffConfigID = new byte[2];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledBacObjects[index].ConfigID)), 0, buffConfigID, 0, 2);
                    if (buffConfigID[0] == 0x00)
                    {
                        buffConfigID[0] = buffConfigID[1];
                        Array.Resize(ref buffConfigID, 1);
                    }
                    XblNode configID = new XblNode(0x04, (uint)buffConfigID.Length, buffConfigID, false);
                    arrayNode.items[i].Add(configID);

                    //  Conversion ID
                    byte[] buffConversionID = new byte[1] { BitConverter.GetBytes(_enabledBacObjects[index].ConversionID)[0] };
                    XblNode conversionID = new XblNode(0x05, 1, buffConversionID, false);
                    arrayNode.items[i].Add(conversionID);

                    //  Alarm and fault values if needed
                    XblNode AlarmConfigStruct = GetAlarmConfigStruct(_enabledBacObjects[index]);
                    if (AlarmConfigStruct != null)
                    {
                        arrayNode.items[i].Add(AlarmConfigStruct);

                    }

                    // This runs once per record, after all of that record's children have been
                    // added.
                    XBLParser.UpdateArrayLenghtAndData(ref arrayNode, i);
                }
                else if (this._errorSignals.FindIndex(x => x.ObjectID == objectID) != -1)
                {
                    int index = _errorSignals.FindIndex(x => x.ObjectID == objectID);
                    arrayNode.items[i] = new List<XblElement>();
                    byte[] buffBacnetName;

                    if (forceName)
                    {
                        buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_errorSignals[index].Name, maxBacNameLength, maxBacNameLength);
                    }

                    else if (autoBacName)
                    {
                        buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_errorSignals[index].Prefix + _errorSignals[index].Name, maxBacNameLength, maxBacNameLength);
                    }
                    else
                    {
                        buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_errorSignals[index].Name, maxBacNameLength, maxBacNameLength);
                    }

                    int lenghtNodeBacnet = (sizeof(int)) + buffBacnetName.Length;
                    byte[] buffNodeBacnet = new byte[lenghtNodeBacnet];

                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_errorSignals[index].ObjectID)), 0, buffNodeBacnet, 0, 4);
                    Buffer.BlockCopy(buffBacnetName, 0, buffNodeBacnet, 4, buffBacnetName.Length);

                    XblNode nodeBacnet = new XblNode(0x01, (uint)lenghtNodeBacnet, buffNodeBacnet, false);
                    arrayNode.items[i].Add(nodeBacnet);

                    //  Special Config In XblNode
                    XblNode SpecialConfigStruct = GetSpecialConfigStruct(_errorSignals[index]);
                    arrayNode.items[i].Add(SpecialConfigStruct);

                    //  Node BACnet External ID
                    byte[] buffExternalIdBytes = new byte[2];

                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_errorSignals[index].ExternalID)), 0, buffExternalIdBytes, 0, 2);

                    if (buffExternalIdBytes[0] == 0x00)
                    {
                        buffExternalIdBytes[0] = (buffExternalIdBytes)[1];
                        Array.Resize(ref buffExternalIdBytes, 1);
                    }

                    XblNode externalIdLabel = new XblNode(0x03, (uint)buffExternalIdBytes.Length, buffExternalIdBytes, false);
                    arrayNode.items[i].Add(externalIdLabel);

                    //  Config ID
                    byte[] buffConfigID = new byte[2];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_errorSignals[index].ConfigID)), 0, buffConfigID, 0, 2);
                    if (buffConfigID[0] == 0x00)
                    {
                        buffConfigID[0] = buffConfigID[1];
                        Array.Resize(ref buffConfigID, 1);
                    }
                    XblNode configID = new XblNode(0x04, (uint)buffConfigID.Length, buffConfigID, false);
                    arrayNode.items[i].Add(configID);

                    //  Conversion ID
                    byte[] buffConversionID = new byte[1] { BitConverter.GetBytes(_errorSignals[index].ConversionID)[0] };
                    XblNode conversionID = new XblNode(0x05, 1, buffConversionID, false);
                    arrayNode.items[i].Add(conversionID);

                    //  Alarm and fault values if needed
                    XblNode AlarmConfigStruct = GetAlarmConfigStruct(_errorSignals[index]);
                    if (AlarmConfigStruct != null)
                    {
                        arrayNode.items[i].Add(AlarmConfigStruct);

                    }


                    XBLParser.UpdateArrayLenghtAndData(ref arrayNode, i);
                }
                else if (this._NCList.FindIndex(x => x.objectID == objectID) != -1)
                {
                    int index = _NCList.FindIndex(x => x.objectID == objectID);
                    arrayNode.items[i] = new List<XblElement>();
                    byte[] buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_NCList[index].name, maxBacNameLength, maxBacNameLength);

                    int lenghtNodeBacnet = (sizeof(int)) + buffBacnetName.Length;  // id + string content

                    byte[] buffNodeBacnet = new byte[lenghtNodeBacnet];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_NCList[index].objectID)), 0, buffNodeBacnet, 0, 4);
                    Buffer.BlockCopy(buffBacnetName, 0, buffNodeBacnet, 4, buffBacnetName.Length);

                    XblNode nodeNC = new XblNode(0x01, (uint)lenghtNodeBacnet, buffNodeBacnet, false);
                    arrayNode.items[i].Add(nodeNC);

                    //  Special Config In XblNode
                    XblNode SpecialConfigStruct = GetSpecialConfigStruct(_NCList[index]);
                    arrayNode.items[i].Add(SpecialConfigStruct);

                    XBLParser.UpdateArrayLenghtAndData(ref arrayNode, i);
                }
                else if (this._calendars.FindIndex(x => x.ObjectID == objectID) != -1)
                {
                    int index = this._calendars.FindIndex(x => x.ObjectID == objectID);
                    arrayNode.items[i] = new List<XblElement>();
                    byte[] buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_calendars[index].Name, maxBacNameLength, maxBacNameLength);

                    int lenghtNodeBacnet = (1 * 4) + buffBacnetName.Length;
                    byte[] buffNodeBacnet = new byte[lenghtNodeBacnet];

                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_calendars[index].ObjectID)), 0, buffNodeBacnet, 0, 4);
                    Buffer.BlockCopy(buffBacnetName, 0, buffNodeBacnet, 4, buffBacnetName.Length);

                    XblNode nodeBacnet = new XblNode(0x01, (uint)lenghtNodeBacnet, buffNodeBacnet, false);
                    arrayNode.items[i].Add(nodeBacnet);

                    //  Special Config In XblNode
                    XblNode SpecialConfigStruct = GetSpecialConfigStruct(_calendars[index]);
                    arrayNode.items[i].Add(SpecialConfigStruct);

                    XBLParser.UpdateArrayLenghtAndData(ref arrayNode, i);
                }
                else if (this._schedulers.FindIndex(x => x.ObjectID == objectID) != -1)
                {

                    int index = this._schedulers.FindIndex(x => x.ObjectID == objectID);
                    arrayNode.items[i] = new List<XblElement>();
                    byte[] buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_schedulers[index].Name, maxBacNameLength, maxBacNameLength);

                    int lenghtNodeBacnet = (1 * 4) + buffBacnetName.Length;
                    byte[] buffNodeBacnet = new byte[lenghtNodeBacnet];

                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_schedulers[index].ObjectID)), 0, buffNodeBacnet, 0, 4);
                    Buffer.BlockCopy(buffBacnetName, 0, buffNodeBacnet, 4, buffBacnetName.Length);

                    XblNode nodeBacnet = new XblNode(0x01, (uint)lenghtNodeBacnet, buffNodeBacnet, false);
                    arrayNode.items[i].Add(nodeBacnet);

                    //  Special Config In XblNode
                    XblNode SpecialConfigStruct = GetSpecialConfigStruct(_schedulers[index]);
                    arrayNode.items[i].Add(SpecialConfigStruct);

                    if (_schedulers[index].ObjIds.Count > 0)
                    {
                        XblNode listOfPropertyReferences = GetLOPRNode(_schedulers[index]);
                        arrayNode.items[i].Add(listOfPropertyReferences);
                    }

                    XBLParser.UpdateArrayLenghtAndData(ref arrayNode, i);
                }
                else if (this._trendLogs.FindIndex(x => x.ObjectId == objectID) != -1)
                {
                    int index = this._trendLogs.FindIndex(x => x.ObjectId == objectID);
                    arrayNode.items[i] = new List<XblElement>();
                    byte[] buffBacnetName = XBLParser.ConvertStringToByteArrayNull(_trendLogs[index].Name, maxBacNameLength, maxBacNameLength);

                    int lenghtNodeBacnet = (1 * 4) + buffBacnetName.Length;
                    byte[] buffNodeBacnet = new byte[lenghtNodeBacnet];

                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_trendLogs[index].ObjectId)), 0, buffNodeBacnet, 0, 4);
                    Buffer.BlockCopy(buffBacnetName, 0, buffNodeBacnet, 4, buffBacnetName.Length);

                    XblNode nodeBacnet = new XblNode(0x01, (uint)lenghtNodeBacnet, buffNodeBacnet, false);
                    arrayNode.items[i].Add(nodeBacnet);

                    //  Special Config In XblNode
                    XblNode SpecialConfigStruct = GetSpecialConfigStruct(_trendLogs[index]);
                    arrayNode.items[i].Add(SpecialConfigStruct);

                    if (_trendLogs[index].ObjectIdList.Count > 0)
                    {
                        XblNode listOfPropertyReferences = GetLOPRNode(_trendLogs[index]);
                        arrayNode.items[i].Add(listOfPropertyReferences);
                    }

                    XBLParser.UpdateArrayLenghtAndData(ref arrayNode, i);
                }
            }
            // The array is attached only after the loop has filled every slot it can.
            nodebacnetObjects.Items.Add(arrayNode);
            XBLParser.UpdateNodeLenghtAndData(ref nodebacnetObjects);
            return nodebacnetObjects;
        }

        /// <summary>
        /// Encodes _alarmValues as one tag 0x0C buffer. Each entry is written as a count byte
        /// followed by that many 4-byte integers in host byte order. Returns null when the list is
        /// empty.
        /// </summary>
        XblElement CreateBACMXAlarmValuesNode()
        {
            
            if (_alarmValues.Count == 0)
                return null;

            // The size is one count byte per entry plus four bytes per value counted by
            // GetLengthOfAlarmValuesNode. For example, the entries "1;2;3" and "7" need 2 + 4*4 =
            // 18 bytes.
            int lenghtData = _alarmValues.Count + GetLengthOfAlarmValuesNode(_alarmValues) * 4;

            byte[] buffData = new byte[lenghtData];
            int index = 0;

            for (int i = 0; i < _alarmValues.Count; i++)
            {
                List<int> textList = GetIntListFromString(_alarmValues[i], ';');
                // Only the first byte of the 4-byte count is copied.
                Buffer.BlockCopy(BitConverter.GetBytes(textList.Count), 0, buffData, index, 1);
                index++;
                for (int e = 0; e < textList.Count; e++)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes(textList[e]), 0, buffData, index, 4);
                    index += 4;
                }
            }

            XblNode nodeAlarmValue = new XblNode(0x0C, (uint)buffData.Length, buffData, false);
            return nodeAlarmValue;
        }

        /// <summary>
        /// Writes _faultValues in the same layout as the alarm values, under tag 0x0D. Returns null
        /// when the list is empty.
        /// </summary>
        XblElement CreateBACMXFaultValuesNode()
        {

            if (_faultValues.Count == 0)
                return null;
            
            int lenghtData = _faultValues.Count + GetLengthOfAlarmValuesNode(_faultValues) * 4;


            byte[] buffData = new byte[lenghtData];
            int index = 0;

            for (int i = 0; i < _faultValues.Count; i++)
            {
                List<int> textList = GetIntListFromString(_faultValues[i], ';');
                Buffer.BlockCopy(BitConverter.GetBytes(textList.Count), 0, buffData, index, 1);
                index++;
                for (int e = 0; e < textList.Count; e++)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes(textList[e]), 0, buffData, index, 4);
                    index += 4;
                }
            }

            XblNode nodeFaultValue = new XblNode(0x0D, (uint)buffData.Length, buffData, false);
            return nodeFaultValue;
        }

        /// <summary>
        /// Counts the values across all entries by splitting each non-empty string on ';'. For
        /// example, "1;2;3", "" and "7" give 3 + 0 + 1 = 4.
        /// </summary>
        int GetLengthOfAlarmValuesNode(List<string> values)
        {
            int numOfValues = 0;

            foreach (string str in values)
            {
                // Empty strings are skipped because "".Split(';') returns one empty element, which
                // would otherwise count as one value.
                if(str != "")
                    numOfValues += str.Split(';').Length;
            }
            return numOfValues;
        }

    }
}
