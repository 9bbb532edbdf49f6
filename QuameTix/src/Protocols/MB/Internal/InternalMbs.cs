/*
 * Holds the settings of a Modbus slave protocol and its list of MbsObject signals, and converts
 * them between four forms: project XML, a binary XBL node tree, DataGridView rows, and text lines
 * for a signal viewer. ParseProtocolXML and GetXMLProtocol read and write the settings together
 * with every object in _mbsObjects. CreateInternalXBLNode and the value-line helpers work only on
 * EnabledMbsObjects, which is assigned from outside and must be set before they run. Grid edits
 * pass through CheckAllowedValue and CheckThisRow before SaveThisRow, AutoEnumRegisters or
 * IncrementIdxConfig replace list entries with edited copies. Rows show configID plus one, and
 * AutoEnumRegisters turns that number back into a list index, so configIDs are kept in step with
 * list positions by MoveRowByOne and IncrementIdxConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.MB;
using QuameTix.JalvirixUtils;
using static QuameTix.Protocols.BAC.JalvirixBACnet;
using static QuameTix.Protocols.MB.JalvirixMb;

namespace QuameTix.Protocols.MB.Internal
{
    /// <summary>
    /// Plugs into InternalProtocol through the overrides below (form, columns, row checks, value
    /// checks, tab name and prefix). The rest of the members are internal helpers that the form and
    /// the project code call directly.
    /// </summary>
    public class InternalMbs : InternalProtocol
    {
        #region CONSTANTS
        /// <summary>
        /// RTU data types offered by cb_dataType, in its order: 8/N/1, 8/E/1, 8/O/1, 8/N/2.
        /// </summary>
        public enum DataType { DNP_8N1, DEP_8E1, DOP_8O1, DN2_8N2 }
        /// <summary>
        /// Data bits, stop bits and parity (None, Odd, Even as in the XBL) of each data type.
        /// </summary>
        public enum RtuDataBits { DNP = 8, DEP = 8, DOP = 8, DN2 = 8 }
        public enum RtuStopBits { DNP = 1, DEP = 1, DOP = 1, DN2 = 2 }
        public enum DataParity { NP = 0, OP = 1, EP = 2 }
        /// <summary>
        /// Column positions in the signal grid. PopulateRow adds cells in exactly this order, and
        /// GetInternalCols returns the column objects in the same order, so the three must change
        /// together.
        /// </summary>
        public const int _COL_CONFIGID = 0;
        public const int _COL_ENABLED = 1;
        public const int _COL_DESCRIPTION = 2;
        public const int _COL_LENBITS = 3;
        public const int _COL_FORMAT = 4;
        public const int _COL_ADDRESS = 5;
        public const int _COL_BIT = 6;
        public const int _COL_RW = 7;
        /// <summary>
        /// Caps the description and bit text boxes through MaxInputLength in PopulateRow and
        /// PopulateExtraRow.
        /// </summary>
        public const int MAX_STRING_LENGTH = 128;
        /// <summary>
        /// Highest register address that CheckThisRow, CheckAllowedValue and the address button in
        /// PopulateRow accept. PopulateExtraRow passes int.MaxValue instead.
        /// </summary>
        private const int MAX_ADDRESS_VALUE = 20000;
        #endregion
        #region INTERNAL CONSTANTS
        /// <summary>
        /// Number of cells a row must have to pass CheckThisExcelRow, which also walks exactly this
        /// many cells. It matches the eight _COL_ constants.
        /// </summary>
        public int columnsCount = 8;
        /// <summary>
        /// Instance wrappers so that code holding an InternalMbs can read the column positions
        /// without naming the class.
        /// </summary>
        public int COL_CONFIGID { get { return _COL_CONFIGID; } }
        public int COL_ENABLED { get { return _COL_ENABLED; } }
        public int COL_DESCRIPTION { get { return _COL_DESCRIPTION; } }
        public int COL_LENBITS { get { return _COL_LENBITS; } }
        public int COL_FORMAT { get { return _COL_FORMAT; } }
        public int COL_ADDRESS { get { return _COL_ADDRESS; } }
        public int COL_BIT { get { return _COL_BIT; } }
        public int COL_RW { get { return _COL_RW; } }
        public int MaxObjects { get => _maxObjects; set => _maxObjects = value; }
        public bool RtuEnabled { get => _rtuEnabled; set => _rtuEnabled = value; }

       
        public int Media { get => _media; set => _media = value; }
        public int ByteOrder { get => _byteOrder; set => _byteOrder = value; }
        public bool IsUpdateCOV { get => _isUpdateCOV; set => _isUpdateCOV = value; }
        public MBSAddressMode AddressMode { get => _addressMode; set => _addressMode = value; }
        public int CommErrorTout { get => _commErrorTout; set => _commErrorTout = value; }
        public int ConnectionType { get => _connectionType; set => _connectionType = value; }
        public int BaudRate { get => _baudRate; set => _baudRate = value; }
        public int Parity { get => _parity; set => _parity = value; }
        public int DataBits { get => _dataBits; set => _dataBits = value; }
        public int StopBits { get => _stopBits; set => _stopBits = value; }
        public int SlaveNumber { get => _slaveNumber; set => _slaveNumber = value; }
        public int TcpPort { get => _tcpPort; set => _tcpPort = value; }
        public int KeepAlive { get => _keepAlive; set => _keepAlive = value; }
        public int FormatExtra { get => _formatExtra; set => _formatExtra = value; }
        public List<MbsObject> MbsObjects { get => _mbsObjects; set => _mbsObjects = value; }
        /// <summary>
        /// Only the enabled subset is written to XBL and addressed by the viewer lines. Its
        /// indices, not configIDs, are what ParseInternalChangeOfValue and
        /// CreateInternalAskValueLine exchange.
        /// </summary>
        public List<MbsObject> EnabledMbsObjects { get => _enabledMbsObjects; set => _enabledMbsObjects = value; }
        public List<MbsObject> MbsObjectsForRestore { get => _mbsObjectsForRestore; set => _mbsObjectsForRestore = value; }
        public int ObjectsCount { get => _objectsCount; set => _objectsCount = value; }
        #endregion
        #region CONSTANT PROTOCOL VARS
        /// <summary>
        /// Returned by GetTabName and GetPrefix. The prefix also begins each viewer line, as in
        /// "0MS:…".
        /// </summary>
        private readonly string _myTabName = "Modbus Slave";
        private readonly string _myPrefix = "MS";
        #endregion
        #region FIELDS
        /// <summary>
        /// When false, LoadFormOptions forces the media selector to TCP and locks it.
        /// </summary>
        private bool _rtuEnabled = true;
        private int _maxObjects = -1;
        /// <summary>
        /// Created by the constructor only when initializeForm is set. GetMyForm replaces it with a
        /// fresh form on each call.
        /// </summary>
        private frmInternalMBS _myForm;
        #endregion
        #region PROPERTIES
        private List<MbsObject> _mbsObjects;
        private List<MbsObject> _enabledMbsObjects;
        private List<MbsObject> _mbsObjectsForRestore;

        private int _objectsCount;
        internal readonly bool CheckMBSParams = true;
        #endregion
        #region FORM PROPERTIES VARS
        /// <summary>
        /// Grid column definitions built once by InitializeDataColumns and handed out by
        /// GetInternalCols.
        /// </summary>
        private DataGridViewColumn ch_configId;
        private DataGridViewColumn ch_active;
        private DataGridViewColumn ch_description;
        private DataGridViewColumn ch_lenbits;
        private DataGridViewColumn ch_format;
        private DataGridViewColumn ch_address;
        private DataGridViewColumn ch_bit;
        private DataGridViewColumn ch_rw;

        /// <summary>
        /// Media 0 selects RTU and 1 selects TCP, as CreateRTUConfigNode and CreateTCPConfigNode
        /// test. Any other value lets both of those nodes be built.
        /// </summary>
        private int _media;
        private int _byteOrder;
        private bool _isUpdateCOV;
        private MBSAddressMode _addressMode;
        private int _commErrorTout;
        private int _connectionType;
        private int _baudRate;
        private int _parity;
        private int _dataBits;
        private int _stopBits;
        private int _slaveNumber;
        private int _tcpPort;
        private int _keepAlive;
        private int _formatExtra;
        #endregion
        #region EVENT HANDLERS
        /// <summary>
        /// Raised by AutoEnumRegisters with a CellModificationModel as the sender, so the grid can
        /// show each new address.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        /// <summary>
        /// Raised from the address button in PopulateRow and PopulateExtraRow. An AutoEnumStruct
        /// carrying start, increment and maximum is passed in the sender slot.
        /// </summary>
        public event EventHandler AutoEnumRegistersHandler;
        #endregion
        /// <summary>
        /// initializeForm set to false skips building the form, for example when only parsing or
        /// exporting. The object list and grid columns are always created. Without defaultParams
        /// every setting stays at zero, which means media 0 (RTU), baud 0 and port 0, until
        /// ParseProtocolXML or the setters fill them.
        /// </summary>
        public InternalMbs(bool defaultParams = false, bool initializeForm = true)
        {
            // Initialize the form
            if (initializeForm)
            {
                _myForm = new frmInternalMBS();
            }
            // Initialize the objects
            _mbsObjects = new List<MbsObject>();
            InitializeDataColumns();
            if (defaultParams)
            {
                SetDefaultParams();
            }
        }
        /// <summary>
        /// Defaults to TCP on port 502 with keep alive 10 and a communication error timeout of 500.
        /// The RTU side is 9600 baud 8N1 with slave number 1, so a later switch to RTU starts from
        /// usable values.
        /// </summary>
        public void SetDefaultParams()
        {
            // Media
            _media = 1; //TCP
            // Byte Order
            _byteOrder = 0; //ABCD
            // COV Update
            _isUpdateCOV = true; // Update on COV
            // Connection Type
            _connectionType = 1;
            // Baudrate
            _baudRate = 9600;
            // Data bits, parity and stop bits
            _dataBits = 8;
            _parity = 0;
            _stopBits = 1;
            _slaveNumber = 1;
            _tcpPort = 502;
            _keepAlive = 10;
            AddressMode = MBSAddressMode.FIXED;

            CommErrorTout = 500;
        }
        /// <summary>
        /// Builds a new borderless child form that fills its host panel. TopLevel must be false
        /// before the form can be placed inside another control.
        /// </summary>
        public override System.Windows.Forms.Form GetMyForm()
        {
            _myForm = new frmInternalMBS();
            _myForm.TopLevel = false;
            _myForm.AutoScroll = true;
            _myForm.Dock = DockStyle.Fill;
            return _myForm;
        }
        /// <summary>
        /// Order matters: position k of this list must be the column _COL_ constant k refers to.
        /// </summary>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            return new List<DataGridViewColumn>() { ch_configId, ch_active, ch_description, ch_lenbits, ch_format, ch_address, ch_bit, ch_rw };
        }
        /// <summary>
        /// The config ID column is read-only and typed uint. The enabled column uses a checkbox
        /// cell template. Every other column shares the single text cell template created at the
        /// start.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell template = new DataGridViewTextBoxCell();
           
            //////CONFIG ID
            DataGridViewCell template_checkbox = new DataGridViewCheckBoxCell();
            ch_configId = new DataGridViewColumn();
            ch_configId.Name = Properties.Resources.mbs_index;
            ch_configId.ReadOnly = true;
            ch_configId.Width = 25;
            ch_configId.ValueType = typeof(uint);
            ch_configId.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_configId.Visible = true;
            ch_configId.CellTemplate = template;
            ch_configId.ToolTipText = Properties.Resources.mbs_indexTooltip;

            // CHECKBOX
            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = template_checkbox;
            ch_active.ToolTipText = Properties.Resources.bacnet_activeTooltip;

            // DESCRIPTION
            ch_description = new DataGridViewColumn();
            ch_description.Name = Properties.Resources.mbs_description;
            ch_description.Width = 250;
            ch_description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_description.Visible = true;
            ch_description.CellTemplate = template;
            ch_description.ToolTipText = Properties.Resources.mbs_descriptionTooltip;

            // LENBITS
            ch_lenbits = new DataGridViewColumn();
            ch_lenbits.Name = Properties.Resources.mbm_lenBits;
            ch_lenbits.Width = 55;
            ch_lenbits.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_lenbits.Visible = true;
            ch_lenbits.CellTemplate = template;
            ch_lenbits.ToolTipText = Properties.Resources.mbm_lenBitsTooltip;

            // FORMAT
            ch_format = new DataGridViewColumn();
            ch_format.Name = Properties.Resources.mbm_format;
            ch_format.Width = 100;
            ch_format.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_format.Visible = true;
            ch_format.CellTemplate = template;
            ch_format.ToolTipText = Properties.Resources.mbm_formatTooltip;

            // ADDRESS
            ch_address = new DataGridViewColumn();
            ch_address.Name = Properties.Resources.mbm_address;
            ch_address.Width = 65;
            ch_address.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_address.Visible = true;
            ch_address.CellTemplate = template;
            ch_address.ToolTipText = Properties.Resources.mbm_addressTooltip;

            // BIT
            ch_bit = new DataGridViewColumn();
            ch_bit.Name = Properties.Resources.mbm_bit;
            ch_bit.Width = 35;
            ch_bit.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bit.Visible = true;
            ch_bit.CellTemplate = template;
            ch_bit.ToolTipText = Properties.Resources.mbm_bitTooltip;

            // READ/WRITE
            ch_rw = new DataGridViewColumn();
            ch_rw.Name = Properties.Resources.mbs_rw;
            ch_rw.Width = 100;
            ch_rw.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_rw.Visible = true;
            ch_rw.CellTemplate = template;
            ch_rw.ToolTipText = Properties.Resources.mbs_rwTooltip;
        }
       
        /// <summary>
        /// Only a "KNX" source is handled. Any other externalName leaves the object list unchanged.
        /// </summary>
        internal void ParseMBSObjectsFromV4(string signalsFile, string externalName)
        {
            if (externalName == "KNX")
            {
                ParseObjectsFromKNXV4Project(signalsFile);
            }
        }
        private void ParseObjectsFromKNXV4Project(string signalsFile)
        {
            // Access file and split lines
            string[] lines = System.IO.File.ReadAllLines(signalsFile, Encoding.Default);
            int numberObjects = Convert.ToInt32(lines[2].Split('=')[1]);
            for (int i = 5; i < lines.Length; i++)
            {
                string[] parts = lines[i].Split('\t');
                string description = parts[2];
                int dataType = Convert.ToInt32(parts[10].Split('-')[0]);
                bool isCommand;
                // A "1" in the flag column becomes the object's enabled state through the enabled
                // parameter of CreateMBSObject.
                if (parts.Length > 14)
                {
                    isCommand = parts[14].Contains("1");
                }
                else
                {
                    isCommand = parts[13].Contains("1");
                }
                int dataLen = JalvirixMb.GetV4LenBits(dataType);
                MbmObjectType format = JalvirixMb.GetV4Format(dataType);
                int address = JalvirixMb.GetV4Address(parts[11]);
                int bit = JalvirixMb.GetV4BitNumber(parts[12]);
                int conversionMode = JalvirixMb.GetV4ReadWrite(Convert.ToInt32(parts[13].Split('-')[0]));
                // Rows whose second column starts with "0" are not turned into objects, but
                // ObjectsCount still grows for them, so after parsing it counts rows read rather
                // than objects created.
                if (!parts[1].StartsWith("0"))
                {
                    CreateMBSObject(_mbsObjects.Count, _mbsObjects.Count, description, isCommand, dataLen, (int)format, address, bit, conversionMode, false, false, false);
                }

                ObjectsCount++;
            }
        }

        /// <summary>
        /// Checks each cell in column order and stops at the first one CheckAllowedValue rejects.
        /// errorColumn reports that cell's index, 0 when the cell count differs from columnsCount,
        /// and -1 on success.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage, out int errorColumn)
        {
            errorMessage = "";
            if (tempRow.Cells.Count != columnsCount)
            {
                errorColumn = 0;
                return RowValidation.ERROR;
            }
            for (int iCell = 0; iCell < columnsCount; iCell++)
            {
                errorColumn = iCell;
                // Every cell is turned into text first, so a checkbox value such as true reaches
                // CheckAllowedValue as "True".
                string value = tempRow.Cells[iCell].Value.ToString();
                RowValidation error;
                if (!CheckAllowedValue(iCell, value, out errorMessage, out error))
                {
                    return error;
                }
            }
            errorColumn = -1;
            return RowValidation.OK;
        }

        #region XBL
        /// <summary>
        /// Creates the Modbus slave protocol XBL node
        /// </summary>
        /// <param name="internalNode"></param>
        /// <returns></returns>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            messageError = "";
            try
            {
                //INTERNAL SETUP NODE = 9

                internalNode = new XblNode(9, 0, null, true);
                // Each child node gets a fresh array, because XblNode is handed the array itself
                // and reusing one buffer would let later writes change earlier nodes.
                byte[] tempData = new byte[1];

                //---------MODBUS MEDIA SETUP-------------------
                //MEDIA = 1
                tempData[0] = Convert.ToByte(_media); //Setup VALUE
                XblNode newNodeMedia = new XblNode(1, 1, tempData);
                internalNode.Items.Add(newNodeMedia);

                //--------- BYTE ORDER SETUP-------------------
                //Modbus ByteOrder = 2
                tempData = new byte[1];
                tempData[0] = Convert.ToByte(_byteOrder);
                XblNode newNodeByteOrder = new XblNode(2, 1, tempData);
                internalNode.Items.Add(newNodeByteOrder);

                //---------Updatecov SETUP-------------------
                //Modbus Updatecov = 3
                tempData = new byte[1];
                // Convert.ToByte on a bool gives 1 for true and 0 for false.
                tempData[0] = Convert.ToByte(_isUpdateCOV);
                XblNode newNodeUpdateCov = new XblNode(3, 1, tempData);
                internalNode.Items.Add(newNodeUpdateCov);

                //---------ComErrorTout SETUP-------------------
                if (CommErrorTout != -1)
                {
                    //Modbus ComErrorTout = 7
                    tempData = BitConverter.GetBytes(XBLParser.ReverseBytes((uint)(CommErrorTout * 1000)));
                    XblNode newNodeCommErrorTout = new XblNode(7, 4, tempData);
                    internalNode.Items.Add(newNodeCommErrorTout);
                }
                // The RTU, TCP and signals children are each added only when their builder returns
                // a node, so one media selection yields only the matching link node and an empty
                // enabled list yields no signals node.
                XblNode rtuXblNode = CreateRTUConfigNode();
                if (rtuXblNode != null)
                {
                    internalNode.Items.Add(rtuXblNode);
                }
                XblNode tcpXblNode = CreateTCPConfigNode();
                if (tcpXblNode != null)
                {
                    internalNode.Items.Add(tcpXblNode);
                }

                XblNode signalsNode = CreateSignalsNode();
                if (signalsNode != null)
                {
                    internalNode.Items.Add(signalsNode);
                }
                // Runs after all children are attached so the root's length and data cover them.
                XBLParser.UpdateNodeLenghtAndData(ref internalNode);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                internalNode = null;
                messageError = Properties.Resources.error_createInternalXBLNode;
                return false;
            }

        }

        /// <summary>
        /// Sub-node 4 holds the serial link: baud rate as four bytes, then data bits, parity, stop
        /// bits, slave number and connection type as single bytes under sub-IDs 1 to 6.
        /// </summary>
        private XblNode CreateRTUConfigNode()
        {
            if (_media == 1)//Item TCP selected => No RTU config
            {
                return null;
            }
            //RTU Config
            //Modbus Setup = 4
            XblNode newNode = new XblNode(4, 0, null, true);
            //Baudrate
            XblNode newNodeRTU = new XblNode(1, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_baudRate)));
            //DataBits
            byte[] thisBytes = new byte[1];
            // Only the first byte from BitConverter is kept, which is the low byte on a
            // little-endian machine. Values above 255 would lose their upper bits.
            thisBytes[0] = BitConverter.GetBytes(_dataBits)[0];
            XblNode newNodeData = new XblNode(2, 1, thisBytes);
            //Parity
            //None Odd Even Mark Space
            thisBytes = new byte[1];
            thisBytes[0] = BitConverter.GetBytes(_parity)[0];
            XblNode newNodeParity = new XblNode(3, 1, thisBytes);
            //StopBits
            thisBytes = new byte[1];
            thisBytes[0] = BitConverter.GetBytes(_stopBits)[0];
            XblNode newNodeStopBits = new XblNode(4, 1, thisBytes);
            //SlaveNumber
            thisBytes = new byte[1];
            thisBytes[0] = BitConverter.GetBytes(SlaveNumber)[0];
            XblNode newNodeSlaveNumber = new XblNode(5, 1, thisBytes);
            //Connection Type
            thisBytes = new byte[1];
            thisBytes[0] = BitConverter.GetBytes(_connectionType)[0];
            XblNode newNodeConnectionType = new XblNode(6, 1, thisBytes);

            newNode.Items.Add(newNodeRTU);
            newNode.Items.Add(newNodeData);
            newNode.Items.Add(newNodeParity);
            newNode.Items.Add(newNodeStopBits);
            newNode.Items.Add(newNodeSlaveNumber);
            newNode.Items.Add(newNodeConnectionType);
            XBLParser.UpdateNodeLenghtAndData(ref newNode);
            return newNode;
        }
        /// <summary>
        /// Sub-node 5 holds the TCP port and keep-alive, each cut to a ushort and stored in two
        /// bytes after XBLParser.ReverseBytes. Port 502 therefore fits, but values above 65535
        /// wrap.
        /// </summary>
        private XblNode CreateTCPConfigNode()
        {
            if (_media == 0)//RTU selected => No TCP config
            {
                return null;
            }
            XblNode newNode = new XblNode(5, 0, null, true);
            byte[] tempData = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_tcpPort)), 0, tempData, 0, 2);
            XblNode newNodeTcpPort = new XblNode(1, (uint)tempData.Length, tempData);
            newNode.Items.Add(newNodeTcpPort);

            tempData = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_keepAlive)), 0, tempData, 0, 2);
            XblNode newNodeKeepAlive = new XblNode(2, (uint)tempData.Length, tempData);
            newNode.Items.Add(newNodeKeepAlive);

            XBLParser.UpdateNodeLenghtAndData(ref newNode);
            return newNode;
        }
        /// <summary>
        /// Builds node 6 as an XblArray with one element list per enabled object, in
        /// EnabledMbsObjects order. That order is the index later used by the viewer lines. Each
        /// element carries tags 1 to 8, and tags 3 and 8 are optional.
        /// </summary>
        private XblNode CreateSignalsNode()
        {
            XblNode newNode = new XblNode(6, 0, null, true);

            XblArray xblArray = new XblArray(1, 0, null, true, _enabledMbsObjects.Count);
            for (int i = 0; i < _enabledMbsObjects.Count; i++)
            {
                xblArray.items[i] = new List<XblElement>();

                byte[] tempData = new byte[1];
                //DataLength
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].dataLength), 0, tempData, 0, 1);
                XblNode arrayNodeDataLength = new XblNode(1, (uint)tempData.Length, tempData);
                xblArray.items[i].Add(arrayNodeDataLength);

                //DataType
                tempData = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].format), 0, tempData, 0, 1);
                XblNode arrayNodeDataType = new XblNode(2, (uint)tempData.Length, tempData);
                xblArray.items[i].Add(arrayNodeDataType);

                // A bit of -1 (the "-" in the grid) leaves tag 3 out. CreateMBSObjectExtra stores
                // 255 there, and that value is written as a byte.
                if (_enabledMbsObjects[i].bit != -1)
                {
                    //Bit
                    tempData = new byte[1];
                    Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].bit), 0, tempData, 0, 1);
                    XblNode arrayNodeBit = new XblNode(3, (uint)tempData.Length, tempData);
                    xblArray.items[i].Add(arrayNodeBit);
                }
                //Address
                tempData = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledMbsObjects[i].address)), 0, tempData, 0, 2);
                // After XBLParser.ReverseBytes, if the first of the two bytes is zero, only the
                // second byte is kept, so small addresses take a one-byte field. An address of 0
                // also passes this test and is written as the single byte 0.
                if (tempData[0] == 0)
                {
                    tempData[0] = tempData[1];
                    Array.Resize(ref tempData, 1);
                }
                XblNode arrayNodeAddress = new XblNode(4, (uint)tempData.Length, tempData);
                xblArray.items[i].Add(arrayNodeAddress);

                //RW
                tempData = new byte[1];
                // The stored MbsReadWrite value is shifted by one, so enum value 0 is sent as 1.
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].readWrite + 1), 0, tempData, 0, 1);
                XblNode arrayNodeReadWrite = new XblNode(5, (uint)tempData.Length, tempData);
                xblArray.items[i].Add(arrayNodeReadWrite);

                //ExternalID
                tempData = JalvirixBinaryOps.GetExternalIdBytes(_enabledMbsObjects[i].externalID, _enabledMbsObjects[i].useLinkTables);
                XblNode arrayNodeExternalID = new XblNode(6, (uint)tempData.Length, tempData);
                xblArray.items[i].Add(arrayNodeExternalID);

                //ConfigID
                tempData = new byte[2];
                // Same one-or-two-byte trimming as the address field.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledMbsObjects[i].configID)), 0, tempData, 0, 2);
                if (tempData[0] == 0)
                {
                    tempData[0] = tempData[1];
                    Array.Resize(ref tempData, 1);
                }
                XblNode arrayNodeConfigID = new XblNode(7, (uint)tempData.Length, tempData);
                xblArray.items[i].Add(arrayNodeConfigID);

                // Objects made by CreateMBSObject or ParseMBSObjectsXML carry 255 here, so they
                // omit tag 8 unless conversionID is changed elsewhere.
                if (_enabledMbsObjects[i].conversionID != 255)
                {
                    //ConversionID 
                    tempData = new byte[1];
                    tempData[0] = BitConverter.GetBytes(_enabledMbsObjects[i].conversionID)[0];
                    XblNode arrayNodeConversionID = new XblNode(8, 1, tempData);
                    xblArray.items[i].Add(arrayNodeConversionID);
                }

                // Refreshes the length and data of element i after its tags are added, before the
                // next element starts.
                XBLParser.UpdateArrayLenghtAndData(ref xblArray, i);
            }
            if (_enabledMbsObjects.Count > 0)
            {
                newNode.Items.Add(xblArray);
                return newNode;
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region CRUD OBJECTS
        /// <summary>
        /// Appends a new object and returns nothing, so callers read it back from the end of
        /// MbsObjects. Indices are cast to short. A conversionID other than -1 becomes one entry in
        /// operationIDs with the given inversion, while the conversionID field itself is set to
        /// 255.
        /// </summary>
        public void CreateMBSObject(int idxConfig, int idxExternal, string description, bool enabled, int dataLength, int format, int address, int bit, int readWrite,
           bool isFixed = false, bool isVirtual = false, bool isGeneral = false, int conversionID=-1, bool conversionInverted=false)
        {

            MbsObject thisMBSObject = new MbsObject();
            thisMBSObject.description = description;
            thisMBSObject.configID = (short)idxConfig;
            thisMBSObject.externalID = (short)idxExternal;
            thisMBSObject.isEnabled = enabled;
            thisMBSObject.dataLength = dataLength;
            thisMBSObject.format = (MbmObjectType)format;
            thisMBSObject.address = address;
            thisMBSObject.bit = bit;
            thisMBSObject.readWrite = (MbsReadWrite)readWrite;
            thisMBSObject.operationIDs = new List<ConversionId>();
            thisMBSObject.filterIDs = new List<ConversionId>();
            if (conversionID != -1)
            {
                ConversionId conversionIDInfo = new ConversionId();
                conversionIDInfo.ConversionIndex = (short)conversionID;
                conversionIDInfo.IsInverted = conversionInverted;
                thisMBSObject.operationIDs.Add(conversionIDInfo);
            }
            thisMBSObject.conversionID = 255;
            thisMBSObject.isFixed = isFixed;
            thisMBSObject.isVirtual = isVirtual;
            thisMBSObject.isGeneral = isGeneral;
            _mbsObjects.Add(thisMBSObject);

        }

       

        /// <summary>
        /// Maps a BACnet server object to a register. Input objects become read-only and all others
        /// read/write. FormatExtra 0 gives a 16-bit unsigned value, and any other value gives 32
        /// bits of type UNSIGNEDLSW. Bit is 255 and the description is empty. The return value is a
        /// copy of the appended list entry, so later edits to it do not reach the list.
        /// </summary>
        public MbsObject CreateMBSObjectExtra(BACNetSrvObject bacObject, int register)
        {
            int dataLength = 0;
            int format;
            int address = register;
            int bit = 255;
            //Read/Write
            int mode;
            if (JalvirixBACnet.ObjectIsInput(bacObject))
            {
                mode = (int)MbsReadWrite.READONLY;
            }
            else
            {
                mode = (int)MbsReadWrite.READWRITE;
            }
            if (FormatExtra == 0)
            {
                dataLength = 16;
                format = (int)MbmObjectType.UNSIGNED;
            }
            else
            {
                dataLength = 32;
                format = (int)MbmObjectType.UNSIGNEDLSW;
            }
            CreateMBSObject(bacObject.ConfigID, bacObject.ExternalID,  "", bacObject.Active, dataLength, format, address, bit, mode, bacObject.IsFixed, bacObject.IsVirtual, bacObject.IsGeneral, bacObject.ConversionID);
            return new MbsObject(MbsObjects.Last());
        }

        #endregion
        #region XML PARSER
        /// <summary>
        /// Requires Media, ByteOrder, UpdateCOV, RTUConfig with all six attributes, and TCPConfig
        /// with Port. Missing AddressMode, CommErrorTout, FormatExtra or KeepAlive fall back to 0,
        /// 180, 0 and 10. Signals are appended to the current list, not replacing it.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            //MODBUS MEDIA
            String xMedia = node.SelectSingleNode("Media").InnerText;
            // Media may be stored as a number or as boolean text. "True" maps to 1 (TCP), and any
            // other non-numeric text maps to 0.
            if (!Int32.TryParse(xMedia, out _media))
                _media = xMedia == "True" ? 1 : 0;
              
            //Byteorder
            _byteOrder = Convert.ToInt32(node.SelectSingleNode("ByteOrder").InnerText);
            _isUpdateCOV = Convert.ToBoolean(node.SelectSingleNode("UpdateCOV").InnerText);
            AddressMode = (MBSAddressMode)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "AddressMode", "0"));
            CommErrorTout = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "CommErrorTout", "180"));
            if (node.SelectSingleNode("FormatExtra") != null)
            {
                _formatExtra = Convert.ToInt32(node.SelectSingleNode("FormatExtra").InnerText);//come as enum option in combobox, so maintain
            }
            else
            {
                _formatExtra = 0;
            }
            //RTU CONFIG
            _connectionType = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["ConnectionType"].Value);
            _baudRate = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["Baudrate"].Value);
            _dataBits = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["DataBits"].Value);
            _parity = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["Parity"].Value);
            _stopBits = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["StopBits"].Value);
            _slaveNumber = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["SlaveNumber"].Value);

            //TCP CONFIG 
            _tcpPort = Convert.ToInt32(node.SelectSingleNode("TCPConfig").Attributes["Port"].Value);
            if (node.SelectSingleNode("TCPConfig").Attributes["KeepAlive"] != null)
            {
                _keepAlive = Convert.ToInt32(node.SelectSingleNode("TCPConfig").Attributes["KeepAlive"].Value);
            }
            else
            {
                _keepAlive = 10;
            }
            //SIGNALS
            XmlNode auxNode = node.SelectSingleNode("Signals");
            ParseMBSObjectsXML(auxNode);
        }

        /// <summary>
        /// A null node adds nothing. Each Signal element becomes one object appended to
        /// _mbsObjects, and ObjectsCount is incremented for each one. Numeric fields are read with
        /// Convert.ToInt16, so an address above 32767 throws instead of loading.
        /// </summary>
        internal void ParseMBSObjectsXML(XmlNode auxNode)
        {
            if (auxNode != null)
            {
                foreach (XmlNode node in auxNode.SelectNodes("Signal"))
                {
                    MbsObject thisChannelObject = new MbsObject();
                    thisChannelObject.configID = Convert.ToInt16(node.SelectSingleNode("idxConfig").InnerText);
                    thisChannelObject.externalID = Convert.ToInt16(node.SelectSingleNode("idxExternal").InnerText);
                    thisChannelObject.isEnabled = Convert.ToBoolean(node.SelectSingleNode("isEnabled").InnerText);
                    thisChannelObject.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                    thisChannelObject.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);

                    // conversionID is not stored in XML and is reset to 255 on load. Conversions
                    // live in the two parsed lists instead.
                    thisChannelObject.conversionID = 255;
                    thisChannelObject.description = node.SelectSingleNode("Description").InnerText;
                    thisChannelObject.dataLength = Convert.ToInt16(node.SelectSingleNode("LenBits").InnerText);
                    thisChannelObject.format = JalvirixMb.GetFormatFromIndex(Convert.ToInt16(node.SelectSingleNode("Format").InnerText));
                    thisChannelObject.bit = Convert.ToInt16(node.SelectSingleNode("Bit").InnerText);
                    thisChannelObject.address = Convert.ToInt16(node.SelectSingleNode("Address").InnerText);
                    thisChannelObject.readWrite = (MbsReadWrite)Convert.ToInt16(node.SelectSingleNode("ReadWrite").InnerText);

                    XmlNode virtualNode = node.SelectSingleNode("Virtual");
                    // Without a Virtual element the object is neither virtual nor fixed. isGeneral
                    // is set only when the General attribute exists, so it otherwise keeps its
                    // default.
                    if (virtualNode != null)
                    {
                        thisChannelObject.isVirtual = Convert.ToBoolean(virtualNode.Attributes["Status"].Value);
                        thisChannelObject.isFixed = Convert.ToBoolean(virtualNode.Attributes["Fixed"].Value);
                        if (virtualNode.Attributes["General"] != null)
                        {
                            thisChannelObject.isGeneral = Convert.ToBoolean(virtualNode.Attributes["General"].Value);
                        }
                    }
                    else
                    {
                        thisChannelObject.isVirtual = false;
                        thisChannelObject.isFixed = false;
                    }
                    // A stored length of 1 is not kept: such signals load as 16-bit UNSIGNED
                    // registers, which discards the saved format.
                    if (thisChannelObject.dataLength == 1)
                    {
                        thisChannelObject.dataLength = 16;
                        thisChannelObject.format = MbmObjectType.UNSIGNED;
                    }
                    _mbsObjects.Add(thisChannelObject);
                    ObjectsCount++;
                }
            }
        }

        #endregion
        #region XML MODIFIER
        /// <summary>
        /// Swaps the object at index with its neighbour and adjusts both IDs by one so they still
        /// equal their new positions. Example: moving index 2 down gives the old object ID 3 and
        /// the old object at 3 ID 2, then swaps them. The caller must not move the last row down or
        /// the first row up.
        /// </summary>
        internal void MoveRowByOne(int index, SignalsMove move)
        {
            if (move == SignalsMove.MOVE_DOWN)
            {
                _mbsObjects[index].configID++;
                _mbsObjects[index].externalID++;
                _mbsObjects[index + 1].configID--;
                _mbsObjects[index + 1].externalID--;
                TypeUtils.SwapListItems(_mbsObjects, index, index + 1);
            }
            else
            {
                _mbsObjects[index].configID--;
                _mbsObjects[index].externalID--;
                _mbsObjects[index - 1].configID++;
                _mbsObjects[index - 1].externalID++;
                TypeUtils.SwapListItems(_mbsObjects, index, index - 1);
            }
        }

        /// <summary>
        /// Appends the settings and one Signal element per object in _mbsObjects to node and
        /// returns the same node. Disabled objects are included, unlike the XBL output. Element
        /// names match what ParseProtocolXML reads.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            //MODBUS MEDIA
            XmlElement element = xDoc.CreateElement("Media");
            element.InnerText = _media.ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("ByteOrder");
            element.InnerText = _byteOrder.ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("UpdateCOV");
            element.InnerText = _isUpdateCOV.ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("AddressMode");
            element.InnerText = ((int)AddressMode).ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("FormatExtra");
            element.InnerText = _formatExtra.ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("CommErrorTout");
            element.InnerText = CommErrorTout.ToString();
            node.AppendChild(element);

            //RTU CONFIG
            element = xDoc.CreateElement("RTUConfig");
            element.SetAttribute("ConnectionType", _connectionType.ToString());
            element.SetAttribute("Baudrate", _baudRate.ToString());
            element.SetAttribute("DataBits", _dataBits.ToString());
            element.SetAttribute("Parity", _parity.ToString());
            element.SetAttribute("StopBits", _stopBits.ToString());
            element.SetAttribute("SlaveNumber", _slaveNumber.ToString());
            node.AppendChild(element);

            //TCP CONFIG
            element = xDoc.CreateElement("TCPConfig");
            element.SetAttribute("Port", _tcpPort.ToString());
            element.SetAttribute("KeepAlive", _keepAlive.ToString());
            node.AppendChild(element);

            //SIGNALS
            element = xDoc.CreateElement("Signals");
            for (int i = 0; i < _mbsObjects.Count; i++)
            {
                XmlElement signalNode = CreateObjectNode(i, xDoc);
                element.AppendChild(signalNode);
            }
            node.AppendChild(element);
            return node;
        }

        /// <summary>
        /// Serializes object i. idxExternal is written from configID, so after a reload externalID
        /// always equals configID.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement signalNode = xDoc.CreateElement("Signal");
            signalNode.SetAttribute("ID", _mbsObjects[i].configID.ToString());

            XmlElement element = xDoc.CreateElement("isEnabled");
            element.InnerText = _mbsObjects[i].isEnabled.ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("idxConfig");
            element.InnerText = _mbsObjects[i].configID.ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("idxExternal");
            element.InnerText = _mbsObjects[i].configID.ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("IdxOperations");
            // Conversions are written as "index,flag" pairs joined by ';'. Operations {3 inverted,
            // 5 not inverted} give "3,1;5,0", and an empty list gives an empty element.
            StringBuilder conversionText = new StringBuilder();
            for (int j = 0; j < _mbsObjects[i].operationIDs.Count; j++)
            {
                conversionText.Append(_mbsObjects[i].operationIDs[j].ConversionIndex.ToString());
                conversionText.Append(_mbsObjects[i].operationIDs[j].IsInverted ? ",1" : ",0");
                if (j != _mbsObjects[i].operationIDs.Count - 1)
                {
                    conversionText.Append(";");
                }
            }
            element.InnerText = conversionText.ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("IdxFilters");
            conversionText = new StringBuilder();
            for (int j = 0; j < _mbsObjects[i].filterIDs.Count; j++)
            {
                conversionText.Append(_mbsObjects[i].filterIDs[j].ConversionIndex.ToString());
                conversionText.Append(_mbsObjects[i].filterIDs[j].IsInverted ? ",1" : ",0");
                if (j != _mbsObjects[i].filterIDs.Count - 1)
                {
                    conversionText.Append(";");
                }
            }
            element.InnerText = conversionText.ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("Description");
            element.InnerText = _mbsObjects[i].description;
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("LenBits");
            element.InnerText = _mbsObjects[i].dataLength.ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("Format");
            element.InnerText = ((int)_mbsObjects[i].format).ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("Bit");
            element.InnerText = _mbsObjects[i].bit.ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("Address");
            element.InnerText = _mbsObjects[i].address.ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("ReadWrite");
            element.InnerText = ((int)_mbsObjects[i].readWrite).ToString();
            signalNode.AppendChild(element);

            element = xDoc.CreateElement("Virtual");
            element.SetAttribute("Status", _mbsObjects[i].isVirtual.ToString());
            element.SetAttribute("Fixed", _mbsObjects[i].isFixed.ToString());
            element.SetAttribute("General", _mbsObjects[i].isGeneral.ToString());
            signalNode.AppendChild(element);

            return signalNode;
        }

        /// <summary>
        /// Rebuilds object indexChanged from the edited row. The row shows configID plus one, so
        /// "4" becomes configID 3. A bit of "-" becomes -1. The list slot receives a new copy, so
        /// any other list still holding the old instance keeps the old values.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int indexChanged)
        {
            MbsObject temporalObject = new MbsObject(_mbsObjects[indexChanged]);
            temporalObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[_COL_CONFIGID].Value.ToString()) - 1);
            temporalObject.externalID = temporalObject.configID;
            temporalObject.isEnabled = Convert.ToBoolean(tempDataRow.Cells[_COL_ENABLED].Value.ToString());
            temporalObject.description = tempDataRow.Cells[_COL_DESCRIPTION].Value.ToString();
            temporalObject.dataLength = JalvirixMb.GetIndexFromString(tempDataRow.Cells[_COL_LENBITS].Value.ToString());
            temporalObject.format = (MbmObjectType)JalvirixMb.GetIndexFromString(tempDataRow.Cells[_COL_FORMAT].Value.ToString());
            temporalObject.readWrite = (MbsReadWrite)JalvirixMb.GetIndexFromString(tempDataRow.Cells[_COL_RW].Value.ToString());
            if (tempDataRow.Cells[_COL_BIT].Value.ToString() == "-")
            {
                temporalObject.bit = -1;
            }
            else
            {
                temporalObject.bit = (short)Convert.ToInt32(tempDataRow.Cells[_COL_BIT].Value);
            }
            temporalObject.address = (short)Convert.ToInt32(tempDataRow.Cells[_COL_ADDRESS].Value);
            _mbsObjects[indexChanged] = temporalObject;
        }

        /// <summary>
        /// False when the list is null, empty or has no enabled object.
        /// </summary>
        internal bool CheckMinimumObjectEnabled()
        {
            if (_mbsObjects != null)
            {
                if (_mbsObjects.Exists(x => x.isEnabled == true))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds cells in the _COL_ order for object i. The header shows the zero-based configID and
        /// the first cell the one-based one. Fixed objects lock every editable cell except enabled
        /// and address. Bitfield objects lock the length. A length of 1 locks the format. The bit
        /// cell is editable only for non-fixed bitfield objects and shows "-" otherwise.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i, bool forceAddress = false)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell cellText = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell cellButton = new DataGridViewOptionsButtonCell();
            DataGridViewCheckBoxCell cellCheckbox = new DataGridViewCheckBoxCell();

            //Set header index
            row.HeaderCell.Value = (_mbsObjects[i].configID).ToString();

            // Display is one-based. SaveThisRow and AutoEnumRegisters subtract one to get back to
            // configID.
            cell.Value = (_mbsObjects[i].configID+1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;
            // ACTIVE
            cellCheckbox = new DataGridViewCheckBoxCell();
            cellCheckbox.Value = _mbsObjects[i].isEnabled;
            cellCheckbox.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cellCheckbox);

            // DESCRIPTION
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = _mbsObjects[i].description.ToString();
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(cellText);
            if (_mbsObjects[i].isFixed)
            {
                cellText.ReadOnly = true;
            }
            // LENBITS
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo = JalvirixMb.PopulateDataLengthComboBox(cellCombo, true, false);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = _mbsObjects[i].dataLength.ToString();
            row.Cells.Add(cellCombo);
            if (_mbsObjects[i].format == MbmObjectType.BITFIELDS || _mbsObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //FORMAT
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo = JalvirixMb.PopulateFormatComboBox(cellCombo, true, _mbsObjects[i].isFixed);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixMb.GetFormatStringFromIndex(_mbsObjects[i].format);
            row.Cells.Add(cellCombo);
            if (_mbsObjects[i].dataLength == 1 || _mbsObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //ADDRESS
            cellButton = new DataGridViewOptionsButtonCell();
            //Button to detect nearest available address
            cellButton.ButtonClickHandler =
                delegate( object o, OptionsButton.OptionsButtonEventArgs e)
                {
                    // Tag true marks this cell as the one whose button was pressed before the
                    // handler runs.
                    cellButton.Tag = true;
                    AutoEnumRegistersHandler.Invoke(new QuameTix.Common.AutoEnumStruct() { Increment = 1, StartIndex=0, MaxValue = MAX_ADDRESS_VALUE }, e);
                };
            cellButton.Value = _mbsObjects[i].address.ToString();

            cellButton.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellButton);
            if (forceAddress)
            {
                cellButton.ReadOnly = true;
            }
            //BIT
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = _mbsObjects[i].bit.ToString();
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            cellText.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellText);
            if (_mbsObjects[i].isFixed || _mbsObjects[i].format != MbmObjectType.BITFIELDS)
            {
                cellText.ReadOnly = true;
            }
            if (_mbsObjects[i].format != MbmObjectType.BITFIELDS)
            {
                cellText.Value = "-";
            }
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo = JalvirixMb.PopulateReadWriteComboBoxMBS(cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixMb.GetRWFromIndexMBS(_mbsObjects[i].readWrite);
            row.Cells.Add(cellCombo);
            if (_mbsObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }
        }

        /// <summary>
        /// Same layout as PopulateRow but for the enabled object whose configID equals i. When none
        /// matches, the method returns without adding cells, leaving the row empty.
        /// </summary>
        internal void PopulateExtraRow(ref DataGridViewRow row, int i, bool forceAddress = false)
        {
            MbsObject obj;
            if (EnabledMbsObjects.Any(x => x.configID == i))
            {
                obj = EnabledMbsObjects.FirstOrDefault(x => x.configID == i);
            }
            else
            {
                return;
            }
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell cellText = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell cellButton = new DataGridViewOptionsButtonCell();
            DataGridViewCheckBoxCell cellCheckbox = new DataGridViewCheckBoxCell();

            //Set header index
            row.HeaderCell.Value = (obj.configID).ToString();

            cell.Value = (obj.configID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;
            // ACTIVE
            cellCheckbox = new DataGridViewCheckBoxCell();
            cellCheckbox.Value = obj.isEnabled;
            cellCheckbox.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cellCheckbox);

            // DESCRIPTION
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = obj.description.ToString();
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(cellText);
            if (obj.isFixed)
            {
                cellText.ReadOnly = true;
            }
            // LENBITS
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo = JalvirixMb.PopulateDataLengthComboBox(cellCombo, true, false);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = obj.dataLength.ToString();
            row.Cells.Add(cellCombo);
            if (obj.format == MbmObjectType.BITFIELDS || obj.isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //FORMAT
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo = JalvirixMb.PopulateFormatComboBox(cellCombo, true, obj.isFixed);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixMb.GetFormatStringFromIndex(obj.format);
            row.Cells.Add(cellCombo);
            if (obj.dataLength == 1 || obj.isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //ADDRESS
            cellButton = new DataGridViewOptionsButtonCell();
            //Button to detect nearest available address
            cellButton.ButtonClickHandler =
                delegate (object o, OptionsButton.OptionsButtonEventArgs e)
                {
                    // After the handler runs, the cell is reset to obj.address, the captured
                    // object's current address.
                    cellButton.Tag = true;
                    AutoEnumRegistersHandler.Invoke(new QuameTix.Common.AutoEnumStruct() { Increment = 1, StartIndex = 0, MaxValue = int.MaxValue }, e);
                    cellButton.Value = obj.address.ToString();

                };
            cellButton.Value = obj.address.ToString();
            cellButton.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellButton);
            if (forceAddress)
            {
                cellButton.ReadOnly = true;
            }
            //BIT
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = obj.bit.ToString();
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            cellText.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellText);
            if (obj.isFixed || obj.format != MbmObjectType.BITFIELDS)
            {
                cellText.ReadOnly = true;
            }
            if (obj.format != MbmObjectType.BITFIELDS)
            {
                cellText.Value = "-";
            }
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo = JalvirixMb.PopulateReadWriteComboBoxMBS(cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixMb.GetRWFromIndexMBS(obj.readWrite);
            row.Cells.Add(cellCombo);
            if (obj.isFixed)
            {
                cellCombo.ReadOnly = true;
            }
        }

        /// <summary>
        /// Adjusts cell lock state and placeholders on the row and returns that same row instance,
        /// since dataRow and oldDataRow are one object. isCorrect is only ever set to false here,
        /// so the caller must start it at true.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect)
        {
            
            DataGridViewRow dataRow = oldDataRow;
            //Config idx
            int configRegister = Convert.ToInt32(dataRow.Cells[_COL_CONFIGID].Value.ToString());
            dataRow.Cells[_COL_CONFIGID].ReadOnly = true;
            dataRow.Cells[_COL_ENABLED].ReadOnly = false;

            //Check out of range values in some cases
            if (indexChanged == _COL_BIT)
            {
                // Only when the bit column changed is it required to be all digits. "-" or an
                // empty value fails.
                if (oldDataRow.Cells[_COL_BIT].Value == null ||
                    !System.Text.RegularExpressions.Regex.IsMatch(oldDataRow.Cells[_COL_BIT].Value.ToString(), "^\\d+$"))
                {
                    isCorrect = false;

                }
            }
            // Whatever column changed, the row is flagged when the address is not all digits or is
            // above 20000; a null address is flagged as well.
            if ((oldDataRow.Cells[_COL_ADDRESS].Value == null) ||
                !System.Text.RegularExpressions.Regex.IsMatch(oldDataRow.Cells[_COL_ADDRESS].Value.ToString(), "^\\d+$") ||
                Convert.ToInt32(oldDataRow.Cells[_COL_ADDRESS].Value.ToString()) > MAX_ADDRESS_VALUE)
            {
                isCorrect = false;

            }

            // A length of "1" empties and locks both format and bit. The format test below then
            // sees "-" and keeps the bit locked.
            if (oldDataRow.Cells[_COL_LENBITS].Value.ToString() == "1")
            {
                dataRow.Cells[_COL_FORMAT].ReadOnly = true;
                dataRow.Cells[_COL_FORMAT].Value = "-";
                dataRow.Cells[_COL_BIT].ReadOnly = true;
                dataRow.Cells[_COL_BIT].Value = "-";
            }
            else {
                dataRow.Cells[_COL_FORMAT].ReadOnly = false;
            }

            // A format text beginning with "4" is handled as a bitfield: length is forced to "16"
            // and locked, and bit is unlocked, with "-" turned into "0" so a bit is always
            // present.
            if (!oldDataRow.Cells[_COL_FORMAT].Value.ToString().StartsWith("4"))//Not forced bit
            {
                dataRow.Cells[_COL_BIT].ReadOnly = true;
                dataRow.Cells[_COL_BIT].Value = "-";
            }
            else
            {
                dataRow.Cells[_COL_LENBITS].ReadOnly = true;
                dataRow.Cells[_COL_LENBITS].Value = "16";
                dataRow.Cells[_COL_BIT].ReadOnly = false;
                if (dataRow.Cells[_COL_BIT].Value.ToString() == "-")
                    dataRow.Cells[_COL_BIT].Value = "0";
            }

            return oldDataRow;
        }
        #endregion

        #region INTERNAL CONFIGURATION
        /// <summary>
        /// Update ini signals window information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void UpdateInfoInternal(Object sender, EventArgs e, ref bool hasChanged, ref bool needUpdateSignals)
        {
            var senderControl = (Control)sender;
            switch (senderControl.Name)
            {
                case "cb_media":
                    {
                        var cb_media = (ComboBox)sender;
                        // SelectedIndex -1 (no selection) would be stored as media -1 and counted
                        // as a change.
                        if (Media != (short)cb_media.SelectedIndex)
                        {
                            hasChanged = true;
                        }
                        Media = (short)(cb_media.SelectedIndex);
                        break;
                    }

                case "cb_byteOrder":
                    {
                        var cb_byteOrder = (ComboBox)sender;
                        if (ByteOrder != (short)cb_byteOrder.SelectedIndex)
                        {
                            hasChanged = true;
                        }
                        ByteOrder = (short)cb_byteOrder.SelectedIndex;
                        break;
                    }

                case "rb_updateCOV":
                    {

                        var rb_updateCOV = (RadioButton)sender;
                        if (IsUpdateCOV != rb_updateCOV.Checked)
                        {
                            hasChanged = true;
                        }
                        IsUpdateCOV = rb_updateCOV.Checked;
                        break;
                    }

                //RTU
                case "cb_conType":
                    {
                        ComboBox cb_conType = (ComboBox)sender;
                        if (ConnectionType != (short)cb_conType.SelectedIndex)
                        {
                            hasChanged = true;
                        }
                        ConnectionType = (short)cb_conType.SelectedIndex;
                        break;
                    }


                case "cb_baudrate":
                    {
                        ComboBox cb_baudrate = (ComboBox)sender;
                        // Baud rate, data bits and stop bits are parsed from the combo text, not
                        // the index. Text that is not a number makes Convert throw.
                        if (BaudRate != Convert.ToInt32(cb_baudrate.Text))
                        {
                            hasChanged = true;
                        }
                        BaudRate = Convert.ToInt32(cb_baudrate.Text);
                        break;
                    }
                case "cb_dataBits":
                    {
                        ComboBox cb_dataBits = (ComboBox)sender;
                        if (DataBits != Convert.ToInt32(cb_dataBits.Text))
                        {
                            hasChanged = true;
                        }
                        DataBits = Convert.ToInt32(cb_dataBits.Text);
                        break;
                    }
                case "cb_parity":
                    {
                        ComboBox cb_parity = (ComboBox)sender;
                        if (Parity != cb_parity.SelectedIndex)
                        {
                            hasChanged = true;
                        }
                        Parity = cb_parity.SelectedIndex;
                        break;
                    }

                case "cb_stopBits":
                    {
                        ComboBox cb_stopBits = (ComboBox)sender;
                        if (StopBits != Convert.ToInt32(cb_stopBits.Text))
                        {
                            hasChanged = true;
                        }
                        StopBits = Convert.ToInt32(cb_stopBits.Text);
                        break;
                    }
                case "cb_dataType":
                    {
                        ComboBox cb_dataType = (ComboBox)sender;
                        // The preset sets bits, stop bits and parity together and counts as a
                        // change when one of them differs; parity 1 is odd and 2 is even.
                        int oldDataBits = DataBits, oldStopBits = StopBits, oldParity = Parity;
                        // Example: going from 8N1 to index 1 changes Parity from 0 to 2 and flags
                        // a change. Reselecting the current preset flags nothing, and an index
                        // outside 0 to 3 changes nothing.
                        if (cb_dataType.SelectedIndex == 0) //8N1
                        {
                            DataBits = 8;
                            StopBits = 1;
                            Parity = 0;
                        }
                        else if (cb_dataType.SelectedIndex == 1)//8E1
                        {
                            DataBits = 8;
                            StopBits = 1;
                            Parity = 2;
                        }
                        else if (cb_dataType.SelectedIndex == 2)//8O1
                        {
                            DataBits = 8;
                            StopBits = 1;
                            Parity = 1;
                        }
                        else if (cb_dataType.SelectedIndex == 3)//8N2
                        {
                            DataBits = 8;
                            StopBits = 2;
                            Parity = 0;
                        }
                        if (DataBits != oldDataBits || StopBits != oldStopBits || Parity != oldParity)
                        {
                            hasChanged = true;
                        }
                        break;
                    }

                case "nb_slaveNumber":
                    {
                        NumericUpDown nb_slaveNumber = (NumericUpDown)sender;
                        // The numeric controls give decimals. The comparison is done in decimal,
                        // and the value is truncated to int when stored.
                        if ((decimal)SlaveNumber != nb_slaveNumber.Value)
                        {
                            hasChanged = true;
                        }
                        SlaveNumber = (int)nb_slaveNumber.Value;
                        break;
                    }

                // TCP
                case "nb_tcpPort":
                    {
                        NumericUpDown nb_tcpPort = (NumericUpDown)sender;
                        if ((decimal)TcpPort != nb_tcpPort.Value)
                        {
                            hasChanged = true;
                        }
                        TcpPort = (int)nb_tcpPort.Value;
                        break;
                    }
                case "nb_keepAlive":
                    {
                        NumericUpDown nb_keepAlive = (NumericUpDown)sender;
                        if ((decimal)KeepAlive != nb_keepAlive.Value)
                        {
                            hasChanged = true;
                        }
                        KeepAlive = (int)nb_keepAlive.Value;
                        break;
                    }

            }
        }

        /// <summary>
        /// Returns "0" when no conflict is found, otherwise a message, with firstError set to a
        /// configID. Checks run object by object, and the first hit wins. A missing format on
        /// anything but a 1-bit signal reports the object itself. Repeats report the other object
        /// found.
        /// </summary>
        internal string CheckProjectObjects(List<MbsObject> activeMBSElements, ref int firstError)
        {
            foreach (MbsObject obj in activeMBSElements)
            {
                if (obj.dataLength != 1 && obj.format == MbmObjectType.NO_FORMAT)
                {
                    firstError = obj.configID;
                    return "Please, select a valid format";
                }
                int address = obj.address;
                int dataLength = obj.dataLength;
                MbmObjectType format = obj.format;
                int bit = obj.bit;
                if (dataLength != 32 && format != MbmObjectType.BITFIELDS)
                {
                    // For a non-32-bit register, any other object at the same address whose length
                    // is not 32 is a repeat.
                    int repeatedIndex = activeMBSElements.FindIndex(x => x.dataLength != 32 && format != MbmObjectType.BITFIELDS && address == x.address && x.configID != obj.configID);
                    if (repeatedIndex != -1)
                    {
                        firstError = activeMBSElements[repeatedIndex].configID;
                        return "Address repeated";
                    }
                }
                else if (dataLength == 32 && format != MbmObjectType.BITFIELDS)
                {
                    // A 32-bit value covers address and address+1. Example: at 10 it collides with
                    // any other object at 10 or 11. A 32-bit object at 9 covering 10 is caught
                    // when that object's own turn comes.
                    int repeatedIndex = activeMBSElements.FindIndex(x => (address == x.address || address + 1 == x.address) && x.configID != obj.configID);
                    if (repeatedIndex != -1)
                    {
                        firstError = activeMBSElements[repeatedIndex].configID;
                        return "Address repeated";
                    }
                }
                else if (format == MbmObjectType.BITFIELDS)
                {
                    // Bitfield objects may share an address as long as their bit numbers differ.
                    int repeatedIndex = activeMBSElements.FindIndex(x => format == x.format && address == x.address && bit == x.bit && x.configID != obj.configID);
                    if (repeatedIndex != -1)
                    {
                        firstError = activeMBSElements[repeatedIndex].configID;
                        return "Bit repeated for this address";
                    }
                }
            }
            return "0";
        }
        #endregion

        #region AUXILIAR FUNCTIONS

        /// <summary>
        /// Adds increment to the configID and externalID of every object after position offset,
        /// replacing each with a copy. Example: offset 2 and increment 1 in a five-item list
        /// renumber items 3 and 4.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            //To avoid infinite loop, we increment all indexes after the one added as well (because it has to be already added to _mbsObjects)
            for (int i = offset+1; i < _mbsObjects.Count; i++)
            {
                int newConfigId = _mbsObjects[i].configID + increment;

                MbsObject temporalObject = new MbsObject(_mbsObjects[i]);
                temporalObject.configID = (short)newConfigId;
                temporalObject.externalID = (short)newConfigId;
                _mbsObjects[i] = temporalObject;
            }
        }
        /// <summary>
        /// Builds a new object from a grid row without touching the list. offsetColumn shifts every
        /// _COL_ index when the row carries extra leading columns. Both IDs come from offsetCfgId.
        /// isError marks the object as fixed and virtual. Filters and operations are both parsed
        /// from the second-to-last cell, with the second flag selecting which kind is read.
        /// </summary>
        internal MbsObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false, bool isGeneral =false)
        {
            MbsObject thisMbsObject = new MbsObject();
            thisMbsObject.configID = (short)offsetCfgId;
            thisMbsObject.externalID = (short)offsetCfgId;
            thisMbsObject.isEnabled = Convert.ToBoolean(row.Cells[_COL_ENABLED + offsetColumn].Value);
            thisMbsObject.readWrite = (MbsReadWrite)JalvirixMb.GetIndexFromString(row.Cells[_COL_RW + offsetColumn].Value.ToString());
            thisMbsObject.description = (row.Cells[_COL_DESCRIPTION + offsetColumn].Value.ToString());
            thisMbsObject.dataLength = JalvirixMb.GetIndexFromString(row.Cells[_COL_LENBITS + offsetColumn].Value.ToString());
            thisMbsObject.format = (MbmObjectType)JalvirixMb.GetIndexFromString(row.Cells[_COL_FORMAT + offsetColumn].Value.ToString());
            if (row.Cells[_COL_BIT + offsetColumn].Value.ToString() == "-")
            {
                thisMbsObject.bit = -1;
            }
            else
            {
                thisMbsObject.bit = (short)Convert.ToInt32(row.Cells[_COL_BIT + offsetColumn].Value);
            }
                
            thisMbsObject.address = (short)Convert.ToInt32(row.Cells[_COL_ADDRESS + offsetColumn].Value);
            thisMbsObject.filterIDs = JalvirixConversion.ConvertStringToConversion(true,  true, row.Cells[row.Cells.Count-2].Value.ToString());
            thisMbsObject.operationIDs = JalvirixConversion.ConvertStringToConversion(true, false, row.Cells[row.Cells.Count-2].Value.ToString());

            if (isError)
            {
                thisMbsObject.isFixed = true;
                thisMbsObject.isVirtual = true;
            }
            else
            {
                thisMbsObject.isFixed = false;
                thisMbsObject.isVirtual = false;
            }
            thisMbsObject.isGeneral = isGeneral;
            return thisMbsObject;
        }

       

        /// <summary>
        /// Appends a default entry under cfgID: enabled, 16 bits, format 0, address 0, bit -1 and
        /// read/write 0. An exception is logged and reported as false instead of being thrown.
        /// </summary>
        internal bool ExtractObjectInfoFromESFRow(DataGridViewRow row, int cfgID, bool isESF, string description)
        {
            try
            {
                CreateMBSObject(cfgID, cfgID, description, true, 16, 0, 0, -1, 0, false, false, false);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
            return false;
        }

        /// <summary>
        /// Puts a fresh copy of the object back into its own slot, so the list holds a new instance
        /// with unchanged values.
        /// </summary>
        internal void ReplaceObjectFromESFRow(DataGridViewRow row, int objectIndex, bool isESF)
        {
            MbsObject temporalObject = new MbsObject(_mbsObjects[objectIndex]);
            _mbsObjects[objectIndex] = temporalObject;
        }

        //Update MBSparams
        internal void UpdateMBSParametersFromXBL(XblNode mbsXBL)
        {

        }
        /// <summary>
        /// Only TRIGGER and READWRITE objects accept writes. index is a position in _mbsObjects.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {

            if(_mbsObjects[index].readWrite == MbsReadWrite.TRIGGER || _mbsObjects[index].readWrite == MbsReadWrite.READWRITE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds the config ID, description, format, address and read/write columns, shifted by
        /// offset, to the caller's list.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(_COL_CONFIGID + offset);
            visibleCols.Add(_COL_DESCRIPTION + offset);
            visibleCols.Add(_COL_FORMAT + offset);
            visibleCols.Add(_COL_ADDRESS + offset);
            visibleCols.Add(_COL_RW + offset);
        }
        /// <summary>
        /// Address and enabled cells stay editable on every row. Other columns of virtual objects
        /// are locked. rowIndex is used directly as a position in _mbsObjects, and a negative
        /// columnIndex is always allowed.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            //Check if we can modify this value
            //Change virtual registers (except active one)
            if (columnIndex == _COL_ADDRESS || columnIndex == _COL_ENABLED)
            {
                return true;
            }
            if (columnIndex >= 0)
            {
                if (_mbsObjects[rowIndex].isVirtual == true)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Gives the selected address cells consecutive addresses: startIndex,
        /// startIndex+increment, and so on, in row order. Example: start 100 and increment 2 over
        /// three rows give 100, 102 and 104. If any selected cell lies outside the address column,
        /// nothing is changed and false is returned.
        /// </summary>
        internal bool AutoEnumRegisters(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset = 0)
        {
            //based on current dgv selection, we need to enumerate object registers.
            //1.- get selected cells
            List<DataGridViewCell> cells = new List<DataGridViewCell>();
            foreach (DataGridViewCell cell in cellCollection)
            {
                if (cell.ColumnIndex != _COL_ADDRESS + colOffset)
                {
                    //error: only address allowed
                    return false;
                }
                cells.Add(cell);
            }

            //2.- order by rowIndex
            cells = cells.OrderBy(x => x.RowIndex).ToList();

            //3.- go cell by cell and update
            int newAddress = startIndex;
            for (int i = 0; i < cells.Count; i++)
            {
                //Not a null exception, as we just checked we were dealing with address column only
                int thisConfigID = Convert.ToInt32(cells[i].OwningRow.Cells[0].Value) - 1;

                MbsObject temporalObject = new MbsObject(_mbsObjects[thisConfigID]);
                temporalObject.address = newAddress;
                _mbsObjects[thisConfigID] = temporalObject;

                // Each new address is pushed to the grid through the event. ObjIndex -1 and the
                // row index identify the cell to change.
                UpdateObjectInDataGridView(new CellModificationModel() { ColIndex = (_COL_ADDRESS) + colOffset, NewValue = temporalObject.address.ToString(), ObjIndex = -1, RowIndex = cells[i].RowIndex }, new EventArgs());
                newAddress += increment;
            }
            return true;
        }
        /// <summary>
        /// Copies every setting into the controls of the given form. isLoadingParams is raised for
        /// the duration and cleared at the end. With RTU disabled, the media is forced to 1 both in
        /// the control and in _media.
        /// </summary>
        public override void LoadFormOptions(System.Windows.Forms.Form internalForm)
        {
            frmInternalMBS f = (frmInternalMBS)internalForm;
            f.isLoadingParams = true;

            if (_rtuEnabled)
                f.cb_media.SelectedIndex = _media;
            else
            {
                f.cb_media.SelectedIndex = 1;
                f.cb_media.Enabled = false;
                _media = 1;
            }

            //Byte Order config
            f.cb_byteOrder.SelectedIndex = _byteOrder;
            if (_isUpdateCOV)
            {
                f.rb_updateCOV.Checked = true;
                f.rb_updateAlways.Checked = false;
            }
            else
            {
                f.rb_updateCOV.Checked = false;
                f.rb_updateAlways.Checked = true;
            }
            f.cb_analogFormat.SelectedIndex = _formatExtra;
            f.cb_addressMode.SelectedIndex = (int)AddressMode;
            f._addressMode = (int)AddressMode;
            f.nb_commLossTout.Value = CommErrorTout;
            // RTU config
            f.cb_baudrate.Text = _baudRate.ToString();
            f.cb_dataBits.Text = _dataBits.ToString();
            f.cb_parity.SelectedIndex = _parity;
            f.cb_stopBits.Text = _stopBits.ToString();

            //Config RTU Config - Connection Type
            f.cb_conType.SelectedIndex = _connectionType;
            f.nb_slaveNumber.Value = (decimal)_slaveNumber;

            //Data Type autoselect
            if (_dataBits == 8 && _parity == 0 && _stopBits == 1)//8N1
            {
                f.cb_dataType.SelectedIndex = 0;
            }
            else if (_dataBits == 8 && _parity == 2 && _stopBits == 1)//8E1
            {
                f.cb_dataType.SelectedIndex = 1;
            }
            else if (_dataBits == 8 && _parity == 1 && _stopBits == 1)//8O1
            {
                f.cb_dataType.SelectedIndex = 2;
            }
            else if (_dataBits == 8 && _parity == 0 && _stopBits == 2)//8N2
            {
                f.cb_dataType.SelectedIndex = 3;
            }

            //Config TCP Config
            f.nb_tcpPort.Value = (decimal)_tcpPort;
            f.nb_keepAlive.Value = (decimal)_keepAlive;

            f.isLoadingParams = false;
        }

        /// <summary>
        /// True for the bit, format, address and read/write columns.
        /// </summary>
        internal bool VisibleSummaryCol(int index)
        {
            if (index == _COL_BIT || index == _COL_FORMAT || index == _COL_ADDRESS || index == _COL_RW)
            {
                return true;
            }
            return false;
        }
        #region BASE CLASS FUNCTIONS
        //Función que sirve para aplicar un ordenamiento numérico en vez de alfabético
        public override bool SortByNumber(int index)
        {
            return (index == _COL_CONFIGID);
        }

        /// <summary>
        /// errorMessage starts as "Invalid value", and only the address case replaces it with a
        /// resource text. Any rejected or unknown column returns ERROR_FORMAT. Config ID and
        /// description accept anything. Lengths must be 1, 16 or 32, addresses 0 to 20000, and bits
        /// 0 to 15 or a dash. Format and read/write must map to a known entry.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null)
        {

            errorMessage = "Invalid value";
            switch (columnIndex)
            {
                case _COL_CONFIGID:
                case _COL_DESCRIPTION:
                    {
                        error = RowValidation.OK;
                        return true;
                    }
                case _COL_ENABLED:
                    {
                        bool tempValue;
                        var possibleTypes = new List<Type>() { typeof(String), typeof(Boolean) };
                        if (TypeUtils.CheckBoolean(value, out tempValue, possibleTypes))
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        break;
                    }
                case _COL_LENBITS:
                    {
                        var availableLengths = new List<int>() { 1, 16, 32 };
                        if (TypeUtils.CheckIntegerInList((String)value, availableLengths))
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        break;
                    }
                case _COL_FORMAT:
                    {

                        if (JalvirixMb.GetIndexFromFormatString((String)value) != null)
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        break;
                    }
                case _COL_ADDRESS:
                    {
                        UInt32 tempUint;
                        if (TypeUtils.CheckUInt32((string)value, out tempUint, 0, MAX_ADDRESS_VALUE))
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        errorMessage = Protocols.MB.External.Resources.col_error_MBMAddress;
                        break;
                    }

                case _COL_BIT:
                    {
                        UInt32 tempUint;
                        if (TypeUtils.CheckUIntAndDash((string)value, out tempUint, 0, 15))
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        break;
                    }
                case _COL_RW:
                    {

                        if (JalvirixMb.GetMBSFromRWString((String)value) != null)
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        break;
                    }
            }

            error = RowValidation.ERROR_FORMAT;
            return false;
        }

        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }



        //To parse strings like 0MS:0000004C=1
        internal void ParseInternalChangeOfValue(string line, ref double value, ref int id)
        {

            String[] parts = line.Split('=');
            //Extract object index
            int objectID = Int32.Parse(parts[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
            id = _enabledMbsObjects[objectID].configID;

            if (parts[1] == "f" || parts[1] == "")
            {
                value = 255;
            }
            else
            {
                String vstring = parts[1].Split(';')[0];
                value = TypeUtils.ParseDoubleFromValueString(vstring);
            }
        }

        /// <summary>
        /// Looks up the enabled object by configID and asks JalvirixMb to build the update text. On
        /// failure, any message it returns is shown in a box and "" is returned. On success, the
        /// text is prefixed with "0MS:", and an empty subsequence yields "".
        /// </summary>
        internal string CreateInternalUpdateValueLine(String value, int objConfigID)
        {
            string subsequence;
            string line;
            int objectIndex = _enabledMbsObjects.FindIndex(x => x.configID == objConfigID);
            if (!JalvirixMb.CreateMBSSignalViewerLineNoPrefix(_enabledMbsObjects[objectIndex], objectIndex, value, out subsequence, out line))
            {
                if (String.IsNullOrEmpty(line) == false)
                {
                    MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], line, "",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                return "";
            }
            else
            {
                if (String.IsNullOrEmpty(subsequence) == false)
                {
                    return "0" + _myPrefix + ":" + subsequence;
                }
                else
                {
                    return "";
                }

            }
        }
        /// <summary>
        /// Builds a request for one value using the same index form that ParseInternalChangeOfValue
        /// reads. Enabled position 76 gives "0MS:0000004C?", in uppercase hex padded to eight
        /// digits.
        /// </summary>
        internal string CreateInternalAskValueLine(int objConfigID)
        {

            int objectIndex = _enabledMbsObjects.FindIndex(x => x.configID == objConfigID);
            String idSequence = objectIndex.ToString("X");
            idSequence = idSequence.PadLeft(8, '0');
            return "0" + _myPrefix+":" + idSequence + "?";
        }
        #endregion
    }
}
