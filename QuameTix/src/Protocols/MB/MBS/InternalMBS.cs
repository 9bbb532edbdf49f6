/*
 * Holds the setup of a Modbus slave interface: its connection settings plus a list of MbsObject
 * signals. It converts them between a tab-separated V4 signals file, the project XML, editable
 * DataGridView rows, a tagged binary XBL tree and signal-viewer text lines. Objects enter
 * _mbsObjects through ParseMBSObjectsXML, ParseObjectsFromKNXV4Project or CreateMBSObject, are
 * edited through PopulateRow, CheckThisRow and SaveThisRow, and leave through GetXMLProtocol. The
 * binary export and the viewer lines read _enabledMbsObjects instead, which this class only reads,
 * so its owner must fill that list before CreateInternalXBLNode or the value-line methods run.
 * Every row builder and reader relies on the fixed column order given by the COL_ constants 0 to
 * 7.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Properties;
using QuameTix.Common;

namespace QuameTix.Protocols.MB.MBS
{
    /// <summary>
    /// Settings are public fields filled by SetDefaultParams, ParseProtocolXML or the options form.
    /// AutoEnumRegisters turns the shown index back into a list position, so configID is expected
    /// to match the object's position in _mbsObjects, and IncrementIdxConfig shifts the IDs of
    /// later objects in one pass.
    /// </summary>
    class InternalMbs : InternalProtocol
    {
        #region Constants

        private string _myTabName = "Modbus Slave";
        /// <summary>
        /// Returned by GetPrefix; it matches the "0MS:" head of the viewer lines built at the end
        /// of the class.
        /// </summary>
        private string _myPrefix = "MS";

        // Offset columns
        private const int _COL_CONFIGID = 0;
        private const int _COL_ENABLED = 1;
        private const int _COL_DESCRIPTION = 2;
        private const int _COL_LENBITS = 3;
        private const int _COL_FORMAT = 4;
        private const int _COL_ADDRESS = 5;
        private const int _COL_BIT = 6;
        private const int _COL_RW = 7;

        /// <summary>
        /// Public read-only views of the column offsets; the private constants stay usable as case
        /// labels in CheckAllowedValue, which needs compile-time constants.
        /// </summary>
        public int COL_CONFIGID => _COL_CONFIGID;
        public int COL_ENABLED => _COL_ENABLED;
        public int COL_DESCRIPTION => _COL_DESCRIPTION;
        public int COL_LENBITS => _COL_LENBITS;
        public int COL_FORMAT => _COL_FORMAT;
        public int COL_ADDRESS => _COL_ADDRESS;
        public int COL_BIT => _COL_BIT;
        public int COL_RW => _COL_RW;

        /// <summary>
        /// Hides the base field with new; CheckThisExcelRow compares the cell count with this value
        /// and loops over it, so it must stay equal to the eight columns GetInternalCols returns.
        /// </summary>
        public new int columnsCount = 8;

        // Digital and Analog limit values
        public new int maxObjects = -1;

        /// <summary>
        /// Caps typed input in the description and bit cells built by PopulateRow and
        /// PopulateExtraRow.
        /// </summary>
        public const int MAX_STRING_LENGTH = 128;
        /// <summary>
        /// Upper bound applied by CheckThisRow when the address cell is edited; CheckAllowedValue,
        /// used for imported rows, checks 0 to 65535 instead.
        /// </summary>
        private const int MAX_ADDRESS_VALUE = 20000;

        /// <summary>
        /// When false, LoadFormOptions locks the media selector on TCP and forces media to 1, so
        /// CreateInternalXBLNode then emits only the TCP block.
        /// </summary>
        public bool rtuEnabled = true;

        // CheckMBSParams is always on in MBS (never disabled)
        internal readonly bool CheckMBSParams = true;

        #endregion

        #region Variables

        /// <summary>
        /// Stays null when the constructor is told not to build a form; GetMyForm replaces it with
        /// a new instance on every call.
        /// </summary>
        private frmInternalMBS _myForm;

        /// <summary>
        /// Every configured signal, enabled or not; the grid, the XML export and the validation
        /// helpers index into this list.
        /// </summary>
        public List<MbsObject> _mbsObjects;
        /// <summary>
        /// Subset used for the binary export and the viewer lines; an object's position here is the
        /// index written into and read from those lines, so reordering it changes which object a
        /// line refers to.
        /// </summary>
        public List<MbsObject> _enabledMbsObjects;
        public List<MbsObject> _mbsObjectsForRestore;
        /// <summary>
        /// Counts every V4 data line read and every XML signal parsed, including V4 lines that
        /// produce no object.
        /// </summary>
        public int objectsCount;

        // Data Columns Configuration
        private DataGridViewColumn ch_configId;
        private DataGridViewColumn ch_active;
        private DataGridViewColumn ch_description;
        private DataGridViewColumn ch_lenbits;
        private DataGridViewColumn ch_format;
        private DataGridViewColumn ch_address;
        private DataGridViewColumn ch_bit;
        private DataGridViewColumn ch_rw;

        // Interface Options
        public int media;
        /// <summary>
        /// Media is written as one byte in the binary export, so it must fit 0 to 255;
        /// LoadFormOptions also uses it as a combo index.
        /// </summary>
        public int byteOrder;
        public bool isUpdateCOV;

        /// <summary>
        /// The RTU values below are exported only when media is not 1; connectionType and parity
        /// are also used directly as combo indexes in LoadFormOptions.
        /// </summary>
        public int connectionType;
        public int baudRate;
        public int parity;
        public int dataBits;
        public int stopBits;

        /// <summary>
        /// slaveNumber is exported as a single byte and tcpPort and keepAlive as two bytes each
        /// through UInt16 casts, so larger values are truncated.
        /// </summary>
        public int slaveNumber;
        public int tcpPort;
        public int keepAlive;
        /// <summary>
        /// Stored in the project XML, where a missing element means 0, and selects cb_analogFormat;
        /// the binary export does not carry it.
        /// </summary>
        public int formatExtra;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Raised by the address button of a grid row with an AutoEnumStruct of StartIndex 0 and
        /// Increment 1 as sender; it is invoked without a null check, so it needs a subscriber.
        /// </summary>
        public event EventHandler AutoEnumRegistersHandler;
        /// <summary>
        /// Raised by AutoEnumRegisters once per renumbered cell with a CellModification as sender,
        /// so the owner can write the new value into the grid; it is also invoked without a null
        /// check.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;

        #endregion

        #region Methods

        /// <summary>
        /// Builds the column set at once, so GetInternalCols returns no null columns; without
        /// defaultParams every option field keeps its zero value until ParseProtocolXML or the form
        /// fills it.
        /// </summary>
        public InternalMbs(bool defaultParams = false, bool initializeForm = true)
        {
            if (initializeForm) _myForm = new frmInternalMBS();

            // Starts empty; the parsers and CreateMBSObject append to it.
            _mbsObjects = new List<MbsObject>();

            // Data Columns
            InitializeDataColumns();

            //Options tab
            if (defaultParams)
            {
                SetDefaultParams();
            }
        }

        /// <summary>
        /// Default profile: TCP media on port 502 with keep-alive 10, plus RTU values (RS-485, 9600
        /// baud, 8 data bits, even parity, 1 stop bit) that are stored and written to XML even
        /// though TCP is selected; LoadFormOptions maps these serial values to data-type entry 0.
        /// </summary>
        private void SetDefaultParams()
        {
            media = 1; // RTU = 0, TCP = 1
            byteOrder = 0; // normal byte order = 0 , swapped word and bytes order = 1
            isUpdateCOV = true;
            connectionType = 1; // 232 = 0 , 485 = 1
            baudRate = 9600;
            dataBits = 8;
            parity = 0; // even = 0, odd = 1 and none = 2
            stopBits = 1;
            slaveNumber = 1;
            tcpPort = 502;
            keepAlive = 10;
        }

        /// <summary>
        /// Always creates a fresh form and keeps it in _myForm, dropping any earlier instance.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmInternalMBS();
            return _myForm;
        }

        /// <summary>
        /// The order here must match the COL_ constants, because row builders add cells in that
        /// order and readers index cells by those constants.
        /// </summary>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            return new List<DataGridViewColumn>
            {
                ch_configId,
                ch_active,
                ch_description,
                ch_lenbits,
                ch_format,
                ch_address,
                ch_bit,
                ch_rw
            };
        }

        /// <summary>
        /// Creates the eight column definitions; a column clones its CellTemplate for each new
        /// cell, so one textCell instance can serve as the template for several columns.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell textCell = new DataGridViewTextBoxCell();
            DataGridViewCell imageCell = new DataGridViewImageCell();
            DataGridViewCell miniTextCell = new DataGridViewTextBoxCell();
            DataGridViewCell buttonCell = new DataGridViewButtonCell();
            DataGridViewCell optionsCell = new DataGridViewComboBoxCell();
            DataGridViewCell checkBoxCell = new DataGridViewCheckBoxCell();

            // The index column shows configID plus one, is read-only and sorts as a number through
            // SortByNumber.
            ch_configId = new DataGridViewColumn();
            ch_configId.Name = Resources.mbs_index;
            ch_configId.ReadOnly = true;
            ch_configId.Width = 25;
            ch_configId.ValueType = typeof(uint);
            ch_configId.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_configId.Visible = true;
            ch_configId.CellTemplate = textCell;
            ch_configId.ToolTipText = Resources.mbs_indexTooltip;

            //Enabled
            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = checkBoxCell;
            ch_active.ToolTipText = Resources.bacnet_activeTooltip;

            //Description
            ch_description = new DataGridViewColumn();
            ch_description.Name = Resources.mbs_description;
            ch_description.Width = 250;
            ch_description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_description.Visible = true;
            ch_description.CellTemplate = textCell;
            ch_description.ToolTipText = Resources.mbs_descriptionTooltip;

            //LenBits
            ch_lenbits = new DataGridViewColumn();
            ch_lenbits.Name = Resources.mbm_lenBits;
            ch_lenbits.Width = 55;
            ch_lenbits.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_lenbits.Visible = true;
            ch_lenbits.CellTemplate = textCell;
            ch_lenbits.ToolTipText = Resources.mbm_lenBitsTooltip;

            // Format
            ch_format = new DataGridViewColumn();
            ch_format.Name = Resources.mbm_format;
            ch_format.Width = 100;
            ch_format.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_format.Visible = true;
            ch_format.CellTemplate = textCell;
            ch_format.ToolTipText = Resources.mbm_formatTooltip;

            //Address
            ch_address = new DataGridViewColumn();
            ch_address.Name = Resources.mbm_address;
            ch_address.Width = 65;
            ch_address.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_address.Visible = true;
            ch_address.CellTemplate = textCell;
            ch_address.ToolTipText = Resources.mbm_addressTooltip;

            //Bit
            ch_bit = new DataGridViewColumn();
            ch_bit.Name = Resources.mbm_bit;
            ch_bit.Width = 35;
            ch_bit.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bit.Visible = true;
            ch_bit.CellTemplate = textCell;
            ch_bit.ToolTipText = Resources.mbm_bitTooltip;

            //ReadWrite
            ch_rw = new DataGridViewColumn();
            ch_rw.Name = Resources.mbs_rw;
            ch_rw.Width = 100;
            ch_rw.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_rw.Visible = true;
            ch_rw.CellTemplate = textCell;
            ch_rw.ToolTipText = Resources.mbs_rwTooltip;
        }

        /// <summary>
        /// Dispatches a V4 signals file by the external protocol name; only "KNX" is handled, and
        /// any other name adds nothing.
        /// </summary>
        internal void ParseMBSObjectsFromV4(string signalsFile, string externalName)
        {
            switch (externalName)
            {
                case "KNX":
                    ParseObjectsFromKNXV4Project(signalsFile);
                    break;
            }
        }

        private void ParseObjectsFromKNXV4Project(string signalsFile)
        {
            // Read with Encoding.Default, so non-ASCII descriptions depend on the platform default
            // encoding.
            string[] auxLines = File.ReadAllLines(signalsFile, Encoding.Default);

            //MaxObjects line to check if it's valid
            int maxObjects = Convert.ToInt32(auxLines[2].Split('=')[1]);

            //Only included signals
            for (int i = 5; i < auxLines.Length; i++)
            {
                // A line with fewer fields than needed throws IndexOutOfRangeException and stops
                // the import; objects added before it stay in the list.
                var str = auxLines[i].Split('\t');
                string auxDescription = str[2];
                // Only the part before the first dash is the numeric length code, e.g. "16-xyz"
                // gives 16.
                int auxLenBits = Convert.ToInt32(str[10].Split('-')[0]);
                bool isActive;
                // Any "1" inside the chosen field counts as active; the fallback column 13 is the
                // same field the read/write code is read from below.
                if (str.Length > 14)
                    isActive = str[14].Contains("1");
                else
                    isActive = str[13].Contains("1");

                // One V4 length code yields both the new bit length and the format.
                int final_lenbits = JalvirixMb.GetV4LenBits(auxLenBits); //conversion from old format
                MbmObjectType tempObj = JalvirixMb.GetV4Format(auxLenBits);
                int final_address = JalvirixMb.GetV4Address(str[11]);
                int bit_number = JalvirixMb.GetV4BitNumber(str[12]);
                int ret_val = JalvirixMb.GetV4ReadWrite(Convert.ToInt32(str[13].Split('-')[0]));

                // Lines whose inclusion field starts with "0" are skipped; each added object takes
                // the current list count as its config and external ID, so included signals get
                // consecutive IDs continuing from the existing count.
                if (!str[1].StartsWith("0"))
                {
                    //Add object
                    CreateMBSObject(_mbsObjects.Count, _mbsObjects.Count, auxDescription,
                                    isActive, // on/off
                                    final_lenbits,
                                    (int)tempObj,
                                    final_address,
                                    bit_number,
                                    ret_val,
                                    false, false, false);
                }
                // Counted whether or not the line was included.
                objectsCount++;
            }
        }

        /// <summary>
        /// Validates an imported row cell by cell with CheckAllowedValue and stops at the first
        /// failure, reporting its column; a row with the wrong number of cells is rejected with
        /// column 0 and an empty message.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage, out int errorColumn)
        {
            errorMessage = "";
            if (tempRow.Cells.Count != columnsCount)
            {
                errorColumn = _COL_CONFIGID;
                return RowValidation.ERROR;
            }

            for (int j = 0; j < columnsCount; j++)
            {
                errorColumn = j;
                // A null cell value makes ToString throw here, so imported rows need every cell
                // filled.
                string tVal = tempRow.Cells[j].Value.ToString();

                RowValidation check;
                if (!CheckAllowedValue(j, tVal, out errorMessage, out check))
                {
                    return check;
                }
            }
            errorColumn = -1;
            return RowValidation.OK;
        }

        /// <summary>
        /// Builds the binary tree under tag 9 in this order: mode (1), byte order (2),
        /// update-on-COV flag (3), then the RTU block (4) or the TCP block (5) according to media,
        /// then the signals block (6) when any object is enabled. Each one-byte value passes
        /// through Convert.ToByte, which throws OverflowException outside 0 to 255, and isUpdateCOV
        /// becomes 1 or 0.
        /// </summary>
        public override XblNode CreateInternalXBLNode()
        {
            // Creation of MBS tag
            XblNode mbsXBL = new XblNode(9u, 0u, null, true);

            // Creation of mode of MBS
            byte[] modeBytes = { Convert.ToByte(media) };
            XblNode xblMode = new XblNode(1u, 1u, modeBytes);
            mbsXBL.Items.Add(xblMode);

            // Creation of the byteorder of MBS
            byte[] byteOrderBytes = { Convert.ToByte(byteOrder) };
            XblNode xblByteOrder = new XblNode(2u, 1u, byteOrderBytes);
            mbsXBL.Items.Add(xblByteOrder);

            // Creation of the update cov of MBS
            byte[] updateCov = { Convert.ToByte(isUpdateCOV) };
            XblNode xblUpdateCOV = new XblNode(3u, 1u, updateCov);
            mbsXBL.Items.Add(xblUpdateCOV);

            // Creation of RTU config of MBS
            XblNode xblRtuConfig = CreateRTUConfigNode();
            // Media 0 or 1 yields exactly one of the two config blocks; any other media value
            // makes both builders return a node.
            if (xblRtuConfig != null)
            {
                mbsXBL.Items.Add(xblRtuConfig);
            }

            // Creation of TCP config of MBS
            XblNode xblTcpConfig = CreateTCPConfigNode();
            if (xblTcpConfig != null)
            {
                mbsXBL.Items.Add(xblTcpConfig);
            }

            // Creation of system of MBS
            XblNode xblSignals = CreateSignalsNode();
            if (xblSignals != null)
            {
                mbsXBL.Items.Add(xblSignals);
            }

            // Runs after every child is in place, so whatever it derives from the children covers
            // the whole tree.
            XBLParser.UpdateNodeLenghtAndData(ref mbsXBL);
            return mbsXBL;
        }

        /// <summary>
        /// Returns null for TCP media. The baud rate is written as four bytes after ReverseBytes.
        /// The other settings take the first byte of BitConverter.GetBytes, which is the low-order
        /// byte on little-endian hardware: dataBits 8 gives byte 8, and slaveNumber 300 would give
        /// 44.
        /// </summary>
        private XblNode CreateRTUConfigNode()
        {
            if (media == 1) return null;

            XblNode xblRtuParams = new XblNode(4u, 0u, null, true);

            // Creation of baudrate
            XblNode xblBaudrate = new XblNode(1u, 4u, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)baudRate)));

            // Creation of data bit
            XblNode xblDataBits = new XblNode(2u, 1u, new[] {BitConverter.GetBytes(dataBits)[0]});

            // Creation of parity
            XblNode xblParity = new XblNode(3u, 1u, new[] {BitConverter.GetBytes(parity)[0]});

            // Creation of stop bit
            XblNode xblStopBits = new XblNode(4u, 1u, new[] {BitConverter.GetBytes(stopBits)[0]});

            // Creation of slave number
            XblNode xblSlaveNumber = new XblNode(5u, 1u, new[] {BitConverter.GetBytes(slaveNumber)[0]});

            // Creation of connection type
            XblNode xblConnectionType = new XblNode(6u, 1u, new[] {BitConverter.GetBytes(connectionType)[0]});

            // Items of RTU config
            xblRtuParams.Items.Add(xblBaudrate);
            xblRtuParams.Items.Add(xblDataBits);
            xblRtuParams.Items.Add(xblParity);
            xblRtuParams.Items.Add(xblStopBits);
            xblRtuParams.Items.Add(xblSlaveNumber);
            xblRtuParams.Items.Add(xblConnectionType);

            XBLParser.UpdateNodeLenghtAndData(ref xblRtuParams);

            return xblRtuParams;
        }

        /// <summary>
        /// Returns null for RTU media; port and keep-alive are cast to UInt16, passed through
        /// ReverseBytes and copied as exactly two bytes each.
        /// </summary>
        private XblNode CreateTCPConfigNode()
        {
            if (media == 0) return null;

            XblNode xblTcpParams = new XblNode(5u, 0u, null, true);

            // Creation of port
            byte[] portBytes = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)tcpPort)), 0, portBytes, 0, 2);
            XblNode xblPort = new XblNode(1u, (uint)portBytes.Length, portBytes);

            // Creation of keep alive
            byte[] keepAliveBytes = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)keepAlive)), 0, keepAliveBytes, 0, 2);
            XblNode xblKeepAlive = new XblNode(2u, (uint)keepAliveBytes.Length, keepAliveBytes);

            // Items of TCP config
            xblTcpParams.Items.Add(xblPort);
            xblTcpParams.Items.Add(xblKeepAlive);

            XBLParser.UpdateNodeLenghtAndData(ref xblTcpParams);

            return xblTcpParams;
        }

        /// <summary>
        /// Builds one array element per enabled object, in list order. The child tags are 1 data
        /// length, 2 format, 3 bit (only when bit is not -1), 4 address, 5 read/write, 6 external
        /// ID, 7 config ID and 8 conversion (only when conversionID is not 255). Returns null when
        /// no object is enabled, so the caller then omits tag 6.
        /// </summary>
        private XblNode CreateSignalsNode()
        {
            XblNode xblSignals = new XblNode(6u, 0u, null, true);

            XblArray xblSignal = new XblArray(1u, 0u, null, true, _enabledMbsObjects.Count);
            for (int i = 0; i < _enabledMbsObjects.Count; i++)
            {
                // Each array slot starts with an empty child list that the steps below fill before
                // UpdateArrayLenghtAndData is applied to that slot.
                xblSignal.items[i] = new List<XblElement>();
                // Data length
                byte[] bytes0 = new byte[1];
                // Only one byte is kept, so data lengths 1, 16 and 32 fit, but anything above 255
                // would wrap.
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].dataLength), 0, bytes0, 0, 1);
                XblNode xblDatalength = new XblNode(1u, (uint)bytes0.Length, bytes0);
                xblSignal.items[i].Add(xblDatalength);

                // Format
                byte[] bytes1 = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].format), 0, bytes1, 0, 1);
                XblNode xblFormat = new XblNode(2u, (uint)bytes1.Length, bytes1);
                xblSignal.items[i].Add(xblFormat);

                // Bit
                if (_enabledMbsObjects[i].bit != -1)
                {
                    // Bit -1 marks a non-bitfield object, as SaveThisRow and
                    // ExtractObjectInfoFromRow set it from a "-" cell; such objects carry no tag
                    // 3.
                    byte[] bytes = new byte[1];
                    Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].bit), 0, bytes, 0, 1);
                    XblNode xblBit = new XblNode(3u, (uint)bytes.Length, bytes);
                    xblSignal.items[i].Add(xblBit);
                }

                // Address
                byte[] bytes2 = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledMbsObjects[i].address)), 0, bytes2, 0, 2);
                // When the first of the two bytes is zero, the second moves to the front and the
                // array shrinks to one byte, so {0x00, 0x2A} becomes {0x2A} and the node is one
                // byte long; a nonzero first byte keeps both bytes.
                if (bytes2[0] == 0)
                {
                    bytes2[0] = bytes2[1];
                    Array.Resize(ref bytes2, 1);
                }
                XblNode xblAddress = new XblNode(4u, (uint)bytes2.Length, bytes2);
                xblSignal.items[i].Add(xblAddress);

                // Read/Write
                byte[] bytes3 = new byte[1];
                // The stored byte is the read/write enum value plus one, e.g. enum value 0 is
                // written as 1.
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].readWrite + 1), 0, bytes3, 0, 1);
                XblNode xblTrigger = new XblNode(5u, (uint)bytes3.Length, bytes3);
                xblSignal.items[i].Add(xblTrigger);

                // Id External
                byte[] externalIdBytes =
                    JalvirixBinaryOps.GetExternalIdBytes(_enabledMbsObjects[i].externalID,
                                                        _enabledMbsObjects[i].useLinkTables);
                // The length of the external ID follows whatever GetExternalIdBytes returns for
                // this object and its useLinkTables flag.
                XblNode xblIdExternal = new XblNode(6u, (uint)externalIdBytes.Length, externalIdBytes);
                xblSignal.items[i].Add(xblIdExternal);

                // Id ConfigXML
                byte[] bytes5 = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)_enabledMbsObjects[i].configID)), 0, bytes5, 0, 2);

                // Same shortening as for the address: a config ID whose first byte is zero is
                // written as a single byte.
                if (bytes5[0] == 0)
                {
                    bytes5[0] = bytes5[1];
                    Array.Resize(ref bytes5, 1);
                }
                XblNode xblIdConfigXML =  new XblNode(7u, (uint)bytes5.Length, bytes5);
                xblSignal.items[i].Add(xblIdConfigXML);

                // Conversion
                if (_enabledMbsObjects[i].conversionID != 255)
                {
                    // Creation of the conversion ID
                    byte[] conversion = { BitConverter.GetBytes(_enabledMbsObjects[i].conversionID)[0] };
                    // Objects from CreateMBSObject and ParseMBSObjectsXML carry 255 and so skip
                    // this node; only the low byte of the ID is written.
                    XblNode xblConversion = new XblNode(8u, 1u, conversion);
                    xblSignal.items[i].Add(xblConversion);
                }
                // Applied per slot once all of its children are added, so each element's length
                // covers its optional tags too.
                XBLParser.UpdateArrayLenghtAndData(ref xblSignal, i);
            }
            // An empty enabled list still builds the empty array above, but the method returns
            // null.
            if (_enabledMbsObjects.Count > 0)
            {
                xblSignals.Items.Add(xblSignal);
                return xblSignals;
            }
            return null;
        }

        /// <summary>
        /// Appends a new object to _mbsObjects without checking for a duplicate configID. When
        /// conversionID is not -1, it becomes one entry in operationIDs with the given inverted
        /// flag, while the conversionID field itself is always set to 255 and filterIDs starts
        /// empty. The short casts wrap IDs above 32767.
        /// </summary>
        public void CreateMBSObject(
            int idxConfig,
            int idxExternal,
            string description,
            bool enabled,
            int dataLength,
            int format,
            int address,
            int bit,
            int readWrite,
            bool isFixed,
            bool isVirtual,
            bool isGeneral,
            int conversionID = -1,
            bool conversionInverted = false)
        {
            MbsObject tempObject = new MbsObject();
            tempObject.description = description;
            tempObject.configID = (short)idxConfig;
            tempObject.externalID = (short)idxExternal;
            tempObject.isEnabled = enabled;
            tempObject.dataLength = dataLength;
            tempObject.format = (MbmObjectType)format;
            tempObject.address = address;
            tempObject.bit = bit;
            tempObject.readWrite = (MbsReadWrite)readWrite;
            tempObject.operationIDs = new List<ConversionId>();
            tempObject.filterIDs = new List<ConversionId>();
            if (conversionID != -1)
            {
                var tempConversion = new ConversionId()
                {
                    id = (short)conversionID,
                    isInverted = conversionInverted
                };
                tempObject.operationIDs.Add(tempConversion);
            }
            tempObject.conversionID = 255;
            tempObject.isFixed = isFixed;
            tempObject.isVirtual = isVirtual;
            tempObject.isGeneral = isGeneral;

            // Add it in list of datas points
            _mbsObjects.Add(tempObject);
        }

        /// <summary>
        /// Function to analyze the incoming XML.
        /// </summary>
        /// <param name="node"> Node of the protocol. </param>
        internal void ParseProtocolXML(XmlNode node)
        {
            //Parameters XML
            XmlNode auxNode;

            // Media may be stored as an integer or as boolean text: "True" gives TCP (1) and
            // anything else gives RTU (0).
            string txtMedia = node.SelectSingleNode("Media").InnerText;
            var tryMedia = int.TryParse(txtMedia, out media);
            if (!tryMedia)
                media = txtMedia == "True" ? 1 : 0;

            // ByteOrder, UpdateCOV, RTUConfig with all six attributes, and TCPConfig with Port are
            // required; a missing element makes SelectSingleNode return null and the access throw.
            // FormatExtra and KeepAlive are optional and default to 0 and 10.
            byteOrder = Convert.ToInt32(node.SelectSingleNode("ByteOrder").InnerText);

            isUpdateCOV = Convert.ToBoolean(node.SelectSingleNode("UpdateCOV").InnerText);

            if (node.SelectSingleNode("FormatExtra") != null)
                formatExtra = Convert.ToInt32(node.SelectSingleNode("FormatExtra").InnerText);
            else
                formatExtra = 0;

            connectionType =
                Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["ConnectionType"].Value);

            baudRate = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["Baudrate"].Value);

            dataBits = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["DataBits"].Value);

            parity = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["Parity"].Value);

            stopBits = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["StopBits"].Value);

            slaveNumber =
                Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["SlaveNumber"].Value);

            tcpPort = Convert.ToInt32(node.SelectSingleNode("TCPConfig").Attributes["Port"].Value);

            if (node.SelectSingleNode("TCPConfig").Attributes["KeepAlive"] != null)
                keepAlive = Convert.ToInt32(node.SelectSingleNode("TCPConfig").Attributes["KeepAlive"].Value);
            else
                keepAlive = 10;

            // Signals may be absent, and ParseMBSObjectsXML then adds nothing; objects are
            // appended to _mbsObjects, so parsing into a non-empty instance keeps the earlier
            // ones.
            auxNode = node.SelectSingleNode("Signals");

            //Parse Objects
            ParseMBSObjectsXML(auxNode);
        }

        /// <summary>
        /// Reads each Signal child into a new MbsObject and appends it; IdxFilters and
        /// IdxOperations use the id,flag;id,flag text that CreateObjectNode writes.
        /// </summary>
        internal void ParseMBSObjectsXML(XmlNode auxNode)
        {
            //Signals
            if (auxNode == null) return;

            XmlNodeList signlist = auxNode.SelectNodes("Signal");

            // MBS Objects
            foreach (XmlNode node in signlist)
            {
                //read signal
                MbsObject MBSObject = new MbsObject();
                // The config ID, external ID, data length, bit and address go through
                // Convert.ToInt16, so an address above 32767 throws OverflowException and stops
                // the rest of the list.
                MBSObject.configID = Convert.ToInt16(node.SelectSingleNode("idxConfig").InnerText);
                MBSObject.externalID = Convert.ToInt16(node.SelectSingleNode("idxExternal").InnerText);
                MBSObject.isEnabled = Convert.ToBoolean(node.SelectSingleNode("isEnabled").InnerText);
                MBSObject.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                MBSObject.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);
                MBSObject.conversionID = 255;
                MBSObject.description = node.SelectSingleNode("Description").InnerText;
                MBSObject.dataLength = Convert.ToInt16(node.SelectSingleNode("LenBits").InnerText);
                // The format is stored as a number and mapped back through GetFormatFromIndex.
                MBSObject.format = JalvirixMb.GetFormatFromIndex(Convert.ToInt16(node.SelectSingleNode("Format").InnerText));
                MBSObject.bit = Convert.ToInt16(node.SelectSingleNode("Bit").InnerText);
                MBSObject.address = Convert.ToInt16(node.SelectSingleNode("Address").InnerText);
                MBSObject.readWrite = (MbsReadWrite)Convert.ToInt16(node.SelectSingleNode("ReadWrite").InnerText);

                // Virtual carries Status and Fixed, which are then required, and an optional
                // General; without the element both flags are false and isGeneral keeps its
                // default.
                XmlNode auxVirtual = node.SelectSingleNode("Virtual");
                if (auxVirtual != null)
                {
                    MBSObject.isVirtual = Convert.ToBoolean(auxVirtual.Attributes["Status"].Value);
                    MBSObject.isFixed = Convert.ToBoolean(auxVirtual.Attributes["Fixed"].Value);
                    if (auxVirtual.Attributes["General"] != null)
                        MBSObject.isGeneral = Convert.ToBoolean(auxVirtual.Attributes["General"].Value);
                }
                else
                {
                    MBSObject.isVirtual = false;
                    MBSObject.isFixed = false;
                }

                // A stored length of 1 is loaded as a 16-bit unsigned object, so 1-bit signals
                // never survive a reload from XML.
                if (MBSObject.dataLength == 1)
                {
                    MBSObject.dataLength = 16;
                    MBSObject.format = MbmObjectType.UNSIGNED;
                }
                // Add it in list of mbsObjects
                _mbsObjects.Add(MBSObject);

                objectsCount++;
            }
        }

        /// <summary>
        /// Writes the settings and every object in _mbsObjects, enabled or not, as children of
        /// node, in the layout ParseProtocolXML reads back; media is written as an integer.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            // Media
            XmlElement newElement = xDoc.CreateElement("Media");
            newElement.InnerText = media.ToString();
            node.AppendChild(newElement);

            // ByteOrder
            newElement = xDoc.CreateElement("ByteOrder");
            newElement.InnerText = byteOrder.ToString();
            node.AppendChild(newElement);

            // UpdateCOV
            newElement = xDoc.CreateElement("UpdateCOV");
            newElement.InnerText = isUpdateCOV.ToString();
            node.AppendChild(newElement);

            // Format Extra
            newElement = xDoc.CreateElement("FormatExtra");
            newElement.InnerText = formatExtra.ToString();
            node.AppendChild(newElement);

            // "RTU Config"
            newElement = xDoc.CreateElement("RTUConfig");
            newElement.SetAttribute("ConnectionType", connectionType.ToString());
            newElement.SetAttribute("Baudrate", baudRate.ToString());
            newElement.SetAttribute("DataBits", dataBits.ToString());
            newElement.SetAttribute("Parity", parity.ToString());
            newElement.SetAttribute("StopBits", stopBits.ToString());
            newElement.SetAttribute("SlaveNumber", slaveNumber.ToString());
            node.AppendChild(newElement);

            // "TCP Config"
            newElement = xDoc.CreateElement("TCPConfig");
            newElement.SetAttribute("Port", tcpPort.ToString());
            newElement.SetAttribute("KeepAlive", keepAlive.ToString());
            node.AppendChild(newElement);

            //Objects
            newElement = xDoc.CreateElement("Signals");
            // Objects are written in list order; their ID attribute comes from configID, not from
            // the position.
            for (int i = 0; i < _mbsObjects.Count; i++)
            {
                XmlElement auxSignal = CreateObjectNode(i, xDoc);
                newElement.AppendChild(auxSignal);
            }

            node.AppendChild(newElement);

            return node;
        }

        /// <summary>
        /// Function to create the Object nodes.
        /// </summary>
        /// <param name="i">Id Object</param>
        /// <param name="xDoc"></param>
        /// <returns>The Element to append</returns>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            //create Item
            XmlElement itemElement = xDoc.CreateElement("Signal");
            // Builds one Signal element for _mbsObjects[i]; i is a list position, not a config ID.
            itemElement.SetAttribute("ID", _mbsObjects[i].configID.ToString());

            XmlElement newElementChild = xDoc.CreateElement("isEnabled");
            newElementChild.InnerText = _mbsObjects[i].isEnabled.ToString();
            itemElement.AppendChild(newElementChild);

            newElementChild = xDoc.CreateElement("idxConfig");
            newElementChild.InnerText = _mbsObjects[i].configID.ToString();
            itemElement.AppendChild(newElementChild);

            newElementChild = xDoc.CreateElement("idxExternal");
            // idxExternal is written from configID, so after a reload externalID equals configID.
            newElementChild.InnerText = _mbsObjects[i].configID.ToString();
            itemElement.AppendChild(newElementChild);

            // Operations and filters are written as id,flag pairs joined by ';', with flag 1
            // meaning inverted. For example, ids 3 and 7 with only 7 inverted give "3,0;7,1", and
            // an empty list gives empty text.
            newElementChild = xDoc.CreateElement("IdxOperations");
            StringBuilder sbAux = new StringBuilder();
            for (int j = 0; j < _mbsObjects[i].operationIDs.Count; j++)
            {
                sbAux.Append(_mbsObjects[i].operationIDs[j].id.ToString());
                sbAux.Append(_mbsObjects[i].operationIDs[j].isInverted ? ",1" : ",0");
                if (j != _mbsObjects[i].operationIDs.Count - 1)
                    sbAux.Append(";");
            }
            newElementChild.InnerText = sbAux.ToString();
            itemElement.AppendChild(newElementChild);

            newElementChild = xDoc.CreateElement("IdxFilters");
            sbAux = new StringBuilder();
            for (int j = 0; j < _mbsObjects[i].filterIDs.Count; j++)
            {
                sbAux.Append(_mbsObjects[i].filterIDs[j].id.ToString());
                sbAux.Append(_mbsObjects[i].filterIDs[j].isInverted ? ",1" : ",0");
                if (j != _mbsObjects[i].filterIDs.Count - 1)
                    sbAux.Append(";");
            }
            newElementChild.InnerText = sbAux.ToString();
            itemElement.AppendChild(newElementChild);

            newElementChild = xDoc.CreateElement("Description");
            newElementChild.InnerText = _mbsObjects[i].description;
            itemElement.AppendChild(newElementChild);

            newElementChild = xDoc.CreateElement("LenBits");
            newElementChild.InnerText = _mbsObjects[i].dataLength.ToString();
            itemElement.AppendChild(newElementChild);

            newElementChild = xDoc.CreateElement("Format");
            // Format and ReadWrite are written as their enum numbers.
            newElementChild.InnerText = ((int)_mbsObjects[i].format).ToString();
            itemElement.AppendChild(newElementChild);

            newElementChild = xDoc.CreateElement("Bit");
            newElementChild.InnerText = _mbsObjects[i].bit.ToString();
            itemElement.AppendChild(newElementChild);

            newElementChild = xDoc.CreateElement("Address");
            newElementChild.InnerText = _mbsObjects[i].address.ToString();
            itemElement.AppendChild(newElementChild);

            newElementChild = xDoc.CreateElement("ReadWrite");
            newElementChild.InnerText = ((int)_mbsObjects[i].readWrite).ToString();
            itemElement.AppendChild(newElementChild);

            // General is always written, so a reload sets isGeneral from the file.
            newElementChild = xDoc.CreateElement("Virtual");
            newElementChild.SetAttribute("Status", _mbsObjects[i].isVirtual.ToString());
            newElementChild.SetAttribute("Fixed", _mbsObjects[i].isFixed.ToString());
            newElementChild.SetAttribute("General", _mbsObjects[i].isGeneral.ToString());
            itemElement.AppendChild(newElementChild);

            return itemElement;
        }

        /// <summary>
        /// Function to save a row in MBS
        /// </summary>
        /// <param name="tempDataRow"> Temporal row to save </param>
        /// <param name="rowIndex"> Index of the row in the main table of data </param>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            // Rebuilds _mbsObjects[rowIndex] from the edited grid row, starting from a copy so
            // that fields the grid does not show, such as filters, operations and the virtual
            // flags, keep their values. The grid shows configID plus one, so a cell of "5" stores
            // configID 4, and externalID follows it; the address and bit are narrowed to Int16.
            var tempMBSObject = new MbsObject(_mbsObjects[rowIndex]);
            tempMBSObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_CONFIGID].Value.ToString()) - 1);
            tempMBSObject.externalID = tempMBSObject.configID;
            tempMBSObject.isEnabled = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value.ToString());
            tempMBSObject.description = tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            tempMBSObject.dataLength = JalvirixMb.GetIndexFromString(tempDataRow.Cells[COL_LENBITS].Value.ToString());
            tempMBSObject.format = (MbmObjectType)JalvirixMb.GetIndexFromString(tempDataRow.Cells[COL_FORMAT].Value.ToString());
            tempMBSObject.readWrite = (MbsReadWrite)JalvirixMb.GetIndexFromString(tempDataRow.Cells[COL_RW].Value.ToString());
            // A "-" bit cell, which is shown for non-bitfield formats, is stored as -1, so the
            // binary export leaves out the bit tag.
            if (tempDataRow.Cells[COL_BIT].Value.ToString() == "-") tempMBSObject.bit = -1;
            else tempMBSObject.bit = (Int16)Convert.ToInt32(tempDataRow.Cells[COL_BIT].Value);
            tempMBSObject.address = (Int16)Convert.ToInt32(tempDataRow.Cells[COL_ADDRESS].Value);

            // Save the row in the mbsObject
            _mbsObjects[rowIndex] = tempMBSObject;
        }

        /// <summary>
        /// Adds cells to row in COL_ order for _mbsObjects[i]. Fixed objects get read-only
        /// description, length, format, bit and read/write cells. The length is also locked for
        /// bitfields, the format for 1-bit objects, and the address only when forceAddress is set.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i, bool forceAddress = false)
        {
            DataGridViewCell textCell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell miniTextCell = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell combCell = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell optionsCell = new DataGridViewOptionsButtonCell();
            DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();

            // The header shows the zero-based configID, while the first cell shows it plus one.
            row.HeaderCell.Value = _mbsObjects[i].configID.ToString();

            // Config ID
            miniTextCell.Value = (_mbsObjects[i].configID + 1).ToString();
            miniTextCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(miniTextCell);
            miniTextCell.ReadOnly = true;

            //Enabled
            checkBoxCell = new DataGridViewCheckBoxCell();
            checkBoxCell.Value = _mbsObjects[i].isEnabled;
            checkBoxCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(checkBoxCell);

            //Description
            miniTextCell = new DataGridViewTextBoxCell();
            miniTextCell.Value = _mbsObjects[i].description.ToString();
            miniTextCell.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(miniTextCell);
            if (_mbsObjects[i].isFixed) miniTextCell.ReadOnly = true;

            //Data Length
            combCell = new DataGridViewComboBoxCell();
            combCell.DropDownWidth = 50;
            combCell = JalvirixMb.PopulateDataLengthComboBox(combCell, true);
            combCell.FlatStyle = FlatStyle.Flat;
            combCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            combCell.Value = _mbsObjects[i].dataLength.ToString();
            row.Cells.Add(combCell);
            // Bitfields lock the length, which CheckThisRow sets to 16 for them.
            if (_mbsObjects[i].format == MbmObjectType.BITFIELDS || _mbsObjects[i].isFixed) combCell.ReadOnly = true;

            //Format
            combCell = new DataGridViewComboBoxCell();
            combCell.DropDownWidth = 50;
            combCell = JalvirixMb.PopulateFormatComboBox(combCell, true, _mbsObjects[i].isFixed);
            combCell.FlatStyle = FlatStyle.Flat;
            combCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            // The format cell holds display text from GetFormatStringFromIndex, which SaveThisRow
            // turns back into a number with GetIndexFromString.
            combCell.Value = JalvirixMb.GetFormatStringFromIndex(_mbsObjects[i].format);
            row.Cells.Add(combCell);
            if (_mbsObjects[i].dataLength == 1 || _mbsObjects[i].isFixed) combCell.ReadOnly = true;

            //Address
            optionsCell = new DataGridViewOptionsButtonCell {
                ButtonClickHandler = (o, e) =>
                {
                    // The handler marks the cell through Tag and asks the owner to renumber
                    // addresses. It then re-reads the address from _mbsObjects[i], which picks up
                    // any change the handler made to the list.
                    optionsCell.Tag = true;
                    AutoEnumRegistersHandler(new AutoEnumStruct { Increment = 1, StartIndex = 0 }, e);
                    optionsCell.Value = _mbsObjects[i].address.ToString();
                },
            };
            optionsCell.Value = _mbsObjects[i].address.ToString();
            optionsCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(optionsCell);
            if (forceAddress) optionsCell.ReadOnly = true;

            //Bit
            miniTextCell = new DataGridViewTextBoxCell();
            miniTextCell.Value = _mbsObjects[i].bit.ToString();
            miniTextCell.MaxInputLength = MAX_STRING_LENGTH;
            miniTextCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(miniTextCell);
            // The bit cell is editable only for non-fixed bitfield objects; other formats show "-"
            // instead of the stored value.
            if (_mbsObjects[i].isFixed || _mbsObjects[i].format != MbmObjectType.BITFIELDS) miniTextCell.ReadOnly = true;
            if (_mbsObjects[i].format != MbmObjectType.BITFIELDS) miniTextCell.Value = "-";

            // ReadWrite
            combCell = new DataGridViewComboBoxCell();
            combCell.DropDownWidth = 50;
            combCell = JalvirixMb.PopulateReadWriteComboBoxMBS(combCell);
            combCell.FlatStyle = FlatStyle.Flat;
            combCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            combCell.Value = JalvirixMb.GetRWFromIndexMBS(_mbsObjects[i].readWrite);
            row.Cells.Add(combCell);
            if (_mbsObjects[i].isFixed) combCell.ReadOnly = true;
        }

        /// <summary>
        /// Same layout as PopulateRow, but the object is looked up by configID in
        /// _enabledMbsObjects; when none matches, the method returns and row gets no cells.
        /// </summary>
        internal void PopulateExtraRow(ref DataGridViewRow row, int i, bool forceAddress = false)
        {
            MbsObject obj;
            if (_enabledMbsObjects.Any(x => x.configID == i)) obj = _enabledMbsObjects.FirstOrDefault(x => x.configID == i);
            else return;

            DataGridViewCell textCell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell miniTextCell = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell combCell = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell optionsCell = new DataGridViewOptionsButtonCell();
            DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();

            row.HeaderCell.Value = obj.configID.ToString();

            // Config ID
            miniTextCell.Value = (obj.configID + 1).ToString();
            miniTextCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(miniTextCell);
            miniTextCell.ReadOnly = true;

            //Enabled
            checkBoxCell = new DataGridViewCheckBoxCell();
            checkBoxCell.Value = obj.isEnabled;
            checkBoxCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(checkBoxCell);

            //Description
            miniTextCell = new DataGridViewTextBoxCell();
            miniTextCell.Value = obj.description.ToString();
            miniTextCell.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(miniTextCell);
            if (obj.isFixed) miniTextCell.ReadOnly = true;

            //Data Length
            combCell = new DataGridViewComboBoxCell();
            combCell.DropDownWidth = 50;
            combCell = JalvirixMb.PopulateDataLengthComboBox(combCell, true);
            combCell.FlatStyle = FlatStyle.Flat;
            combCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            combCell.Value = obj.dataLength.ToString();
            row.Cells.Add(combCell);
            if (obj.format == MbmObjectType.BITFIELDS || obj.isFixed) combCell.ReadOnly = true;

            //Format
            combCell = new DataGridViewComboBoxCell();
            combCell.DropDownWidth = 50;
            combCell = JalvirixMb.PopulateFormatComboBox(combCell, true, obj.isFixed);
            combCell.FlatStyle = FlatStyle.Flat;
            combCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            combCell.Value = JalvirixMb.GetFormatStringFromIndex(obj.format);
            row.Cells.Add(combCell);
            if (obj.dataLength == 1 || obj.isFixed) combCell.ReadOnly = true;

            //Address
            optionsCell = new DataGridViewOptionsButtonCell {
                ButtonClickHandler = (o, e) =>
                {
                    // Re-reads the address from obj, the object found when the row was built.
                    optionsCell.Tag = true;
                    AutoEnumRegistersHandler(new AutoEnumStruct { Increment = 1, StartIndex = 0 }, e);
                    optionsCell.Value = obj.address.ToString();
                },
            };
            optionsCell.Value = obj.address.ToString();
            optionsCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(optionsCell);
            if (forceAddress) optionsCell.ReadOnly = true;

            //Bit
            miniTextCell = new DataGridViewTextBoxCell();
            miniTextCell.Value = obj.bit.ToString();
            miniTextCell.MaxInputLength = MAX_STRING_LENGTH;
            miniTextCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(miniTextCell);
            if (obj.isFixed || obj.format != MbmObjectType.BITFIELDS) miniTextCell.ReadOnly = true;
            if (obj.format != MbmObjectType.BITFIELDS) miniTextCell.Value = "-";

            // ReadWrite
            combCell = new DataGridViewComboBoxCell();
            combCell.DropDownWidth = 50;
            combCell = JalvirixMb.PopulateReadWriteComboBoxMBS(combCell);
            combCell.FlatStyle = FlatStyle.Flat;
            combCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            combCell.Value = JalvirixMb.GetRWFromIndexMBS(obj.readWrite);
            row.Cells.Add(combCell);
            if (obj.isFixed) combCell.ReadOnly = true;
        }

        /// <summary>
        /// Adjusts the edit rules of a row after a change in column indexChanged and may set
        /// isCorrect to false but never to true, so the caller must start it at true. newDataRow
        /// and oldDataRow are the same row object, so every write below is seen by the later checks
        /// and by the returned row.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect)
        {
            DataGridViewRow newDataRow = oldDataRow;

            {
                //Config ID can't be changed
                Convert.ToInt32(newDataRow.Cells[COL_CONFIGID].Value.ToString());
                // The conversion just above throws FormatException when the index cell is not
                // integer text.
                newDataRow.Cells[COL_CONFIGID].ReadOnly = true;
                newDataRow.Cells[COL_ENABLED].ReadOnly = false;
            }

            // Specific Rules
            if (indexChanged == COL_BIT)
            {
                // An edited bit must be digits only, so "-" or an empty value is rejected.
                if (oldDataRow.Cells[COL_BIT].Value == null || !Regex.IsMatch(oldDataRow.Cells[COL_BIT].Value.ToString(), @"^\d+$"))
                    isCorrect = false;
            }

            // An edited address must be digits only and at most MAX_ADDRESS_VALUE, e.g. "20000"
            // passes while "20001" or "-5" fails.
            if (indexChanged == COL_ADDRESS && (oldDataRow.Cells[COL_ADDRESS].Value == null ||
                !Regex.IsMatch(oldDataRow.Cells[COL_ADDRESS].Value.ToString(), @"^\d+$")
                || (Convert.ToInt32(oldDataRow.Cells[COL_ADDRESS].Value.ToString()) > MAX_ADDRESS_VALUE)))
            {
                isCorrect = false;
            }

            // A 1-bit length disables format and bit and shows "-" in both; because the format
            // cell is now "-", the format check below then also locks the bit cell.
            if (oldDataRow.Cells[COL_LENBITS].Value.ToString() == "1")
            {
                newDataRow.Cells[COL_FORMAT].ReadOnly = true;
                newDataRow.Cells[COL_FORMAT].Value = "-";

                newDataRow.Cells[COL_BIT].ReadOnly = true;
                newDataRow.Cells[COL_BIT].Value = "-";
            }
            else
            {
                newDataRow.Cells[COL_FORMAT].ReadOnly = false;
            }

            // A format text starting with "4" gets the cell rules PopulateRow gives bitfield
            // objects: the length is fixed at "16" and locked, the bit cell opens, and a "-" bit
            // becomes "0". Any other format shows "-" for the bit.
            if (!oldDataRow.Cells[COL_FORMAT].Value.ToString().StartsWith("4"))
            {
                newDataRow.Cells[COL_BIT].ReadOnly = true;
                newDataRow.Cells[COL_BIT].Value = "-";
            }
            else
            {
                newDataRow.Cells[COL_LENBITS].ReadOnly = true;
                newDataRow.Cells[COL_LENBITS].Value = "16";
                
                newDataRow.Cells[COL_BIT].ReadOnly = false;
                if (newDataRow.Cells[COL_BIT].Value.ToString() == "-")
                    newDataRow.Cells[COL_BIT].Value = "0";
            }
            return oldDataRow;
        }

        /// <summary>
        /// Function to compare with the new list of objects and check for any errors.
        /// </summary>
        /// <param name="activeMBSElements">MBS Objects to check.</param>
        /// <param name="firstError">First Id of error in the configXML.</param>
        /// <returns></returns>
        internal string CheckProjectObjects(List<MbsObject> activeMBSElements, ref int firstError)
        {
            // Checks the objects for a format error and for address clashes and returns "0" when
            // none is found. Otherwise it returns a message and sets firstError to the configID of
            // the object at fault, which for clashes is the other object found, not the one being
            // checked.
            int idx;
            foreach (MbsObject obj in activeMBSElements)
            {
                int auxAddress = obj.address;
                int auxDataLength = obj.dataLength;
                MbmObjectType auxFormat = obj.format;
                int auxBit = obj.bit;

                //Error in format
                if (obj.dataLength != 1 && obj.format == MbmObjectType.NO_FORMAT)
                {
                    // Only 1-bit objects may have NO_FORMAT.
                    firstError = obj.configID;
                    return "Please, select a valid format";
                }

                int auxAddress1 = auxAddress;
                MbmObjectType auxFormat1 = auxFormat;
                // For an object at address A that is neither 32-bit nor a bitfield, any other
                // non-32-bit object at A clashes whatever its format, since the lambda tests the
                // checked object's own format. A 32-bit object at A-1 is not caught from this
                // side, but it is caught when that object is checked.
                if (auxDataLength != 32 && auxFormat != MbmObjectType.BITFIELDS)
                {
                    idx = activeMBSElements.FindIndex(x => (x.dataLength != 32 && auxFormat1 != MbmObjectType.BITFIELDS && auxAddress1 == x.address && x.configID != obj.configID));
                    if (idx != -1)
                    {
                        firstError = activeMBSElements[idx].configID;
                        return "Address repeated";
                    }
                }
                else if (auxDataLength == 32 && auxFormat != MbmObjectType.BITFIELDS)
                {
                    // A 32-bit value also covers the next register, so one at address 100 clashes
                    // with any other object at 100 or 101, bitfields included.
                    idx = activeMBSElements.FindIndex(x => ((auxAddress1 == x.address || auxAddress1 + 1 == x.address) && x.configID != obj.configID)); //consider next 16bit add
                    if (idx != -1)
                    {
                        firstError = activeMBSElements[idx].configID;
                        return "Address repeated";
                    }
                }
                else if (auxFormat == MbmObjectType.BITFIELDS)
                {
                    // Bitfields clash only with another bitfield at the same address and bit, so
                    // bits 0 to 15 of one register can each hold a signal.
                    idx = activeMBSElements.FindIndex(x => (auxFormat1 == x.format && auxAddress1 == x.address && auxBit == x.bit && x.configID != obj.configID));
                    if (idx != -1)
                    {
                        firstError = activeMBSElements[idx].configID;
                        return "Bit repeated for this address";
                    }
                }
            }

            return "0";

        }

        public override String GetTabName()
        {
            return _myTabName;
        }

        public override String GetPrefix()
        {
            return _myPrefix;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Adds increment to configID and externalID of every object after position offset,
        /// replacing each with a modified copy. For example, offset 2 and increment 1 move objects
        /// 3 onward up by one while object 2 keeps its ID.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            //Update configID starting from offset increment offset.
            for (int i = offset + 1; i < _mbsObjects.Count; i++)
            {
                int index = _mbsObjects[i].configID + increment;

                var auxCopy = new MbsObject(_mbsObjects[i]);
                auxCopy.configID = (short)index;
                auxCopy.externalID = (short)index;
                _mbsObjects[i] = auxCopy;
            }
        }

        /// <summary>
        /// Function to get the configId and the isEnabled from the received row.
        /// </summary>
        /// <param name="row"> Row to extract info.</param>
        /// <param name="offsetColumn"> Index of the column to extract the info.</param>
        /// <param name="offsetCfgId"> Id of configId of object.</param>
        /// <param name="isError"> Is in error.</param>
        /// <param name="isGeneral"> Is General.</param>
        /// <returns></returns>
        internal MbsObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0,
                                                    bool isError = false, bool isGeneral = false)
        {
            // Builds a detached object from a grid row whose MBS cells start at offsetColumn,
            // without adding it to _mbsObjects; configID and externalID come from offsetCfgId, not
            // from the row. isError marks the object fixed and virtual, which makes CheckThisValue
            // refuse edits to most of its columns.
            var tempMBSObject = new MbsObject();

            tempMBSObject.configID = (short)offsetCfgId;
            tempMBSObject.externalID = tempMBSObject.configID;
            tempMBSObject.isEnabled = Convert.ToBoolean(row.Cells[COL_ENABLED + offsetColumn].Value);
            tempMBSObject.readWrite = (MbsReadWrite)JalvirixMb.GetIndexFromString(row.Cells[COL_RW + offsetColumn].Value.ToString());
            tempMBSObject.description = row.Cells[COL_DESCRIPTION + offsetColumn].Value.ToString();
            tempMBSObject.dataLength = JalvirixMb.GetIndexFromString(row.Cells[COL_LENBITS + offsetColumn].Value.ToString());
            tempMBSObject.format = (MbmObjectType)JalvirixMb.GetIndexFromString(row.Cells[COL_FORMAT + offsetColumn].Value.ToString());
            // As in SaveThisRow, a "-" bit cell becomes -1.
            if (row.Cells[COL_BIT + offsetColumn].Value.ToString() == "-") tempMBSObject.bit = -1;
            else tempMBSObject.bit = (Int16)Convert.ToInt32(row.Cells[COL_BIT + offsetColumn].Value);
            tempMBSObject.address = (Int16)Convert.ToInt32(row.Cells[COL_ADDRESS + offsetColumn].Value);
            tempMBSObject.filterIDs = new List<ConversionId>();
            tempMBSObject.operationIDs = new List<ConversionId>();

            if (isError)
            {
                tempMBSObject.isFixed = true;
                tempMBSObject.isVirtual = true;
            }
            else
            {
                tempMBSObject.isFixed = false;
                tempMBSObject.isVirtual = false;
            }
            tempMBSObject.isGeneral = isGeneral;

            return tempMBSObject;
        }

        /// <summary>
        /// Appends a default object for cfgID that is enabled, 16 bits long, with format and
        /// read/write 0, address 0 and bit -1; any exception is logged and reported as false.
        /// </summary>
        internal bool ExtractObjectInfoFromESFRow(DataGridViewRow row, int cfgID, bool isESF, string description)
        {
            try
            {
                CreateMBSObject(cfgID, cfgID, description,
                    true, // on/off
                    16,
                    0,
                    0,
                    -1,
                    0,
                    false, false, false);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        internal void ReplaceObjectFromESFRow(DataGridViewRow row, int objectIndex, bool isESF)
        {
            //Get initial data
            var tempMBSObject = new MbsObject(_mbsObjects[objectIndex]);
            _mbsObjects[objectIndex] = tempMBSObject;
        }

        /// <summary>
        /// Gets XBL data to internal parameters MBS
        /// </summary>
        /// <param name="mbsXBL">XBL data read</param>
        internal void UpdateMBSParametersFromXBL(XblNode mbsXBL)
        {
        }

        /// <summary>
        /// Only TRIGGER and READWRITE objects are reported as writable; index is a position in
        /// _mbsObjects.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_mbsObjects[index].readWrite == MbsReadWrite.TRIGGER ||
                _mbsObjects[index].readWrite == MbsReadWrite.READWRITE) return true;
            return false;
        }

        /// <summary>
        /// Adds the index, description, format, address and read/write columns, shifted by offset
        /// for a combined grid.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_CONFIGID + offset);
            visibleCols.Add(COL_DESCRIPTION + offset);
            visibleCols.Add(COL_FORMAT + offset);
            visibleCols.Add(COL_ADDRESS + offset);
            visibleCols.Add(COL_RW + offset);
        }

        /// <summary>
        /// Address and enabled cells are always editable, any other column of a virtual object is
        /// refused, and everything else is allowed; rowIndex is used as a position in _mbsObjects.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            //Address editing is special (by now), skip
            {
                if (columnIndex == COL_ADDRESS) return true;
                if (columnIndex == COL_ENABLED) return true;
            }

            if (columnIndex >= 0 && _mbsObjects[rowIndex].isVirtual)
            {
                return false;
            }
                
            return true;
        }

        /// <summary>
        /// Renumbers the address of each selected row from startIndex in steps of increment, e.g.
        /// start 100 and increment 2 over three rows give 100, 102 and 104. If any selected cell
        /// lies outside the address column, it returns false before changing anything.
        /// </summary>
        internal bool AutoEnumRegisters(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> cells = new List<DataGridViewCell>();
            foreach (DataGridViewCell cell in cellCollection)
            {
                if (cell.ColumnIndex != COL_ADDRESS + colOffset) return false;
                cells.Add(cell);
            }

            // Sorting by row index makes the numbering follow the on-screen order, not the order
            // in which the cells were selected.
            cells = cells.OrderBy(x => x.RowIndex).ToList();

            int currentIndex = startIndex;
            for (int j = 0; j < cells.Count; j++)
            {

                // The first cell holds configID plus one, so subtracting one gives the list
                // position only when configID matches the object's index in _mbsObjects; this cell
                // is read without colOffset.
                int objIndex = Convert.ToInt32(cells[j].OwningRow.Cells[0].Value) - 1;
                MbsObject tempObj = new MbsObject(_mbsObjects[objIndex]);

                // The list entry is replaced by a modified copy, as in IncrementIdxConfig.
                tempObj.address = currentIndex;
                _mbsObjects[objIndex] = tempObj;

                EventHandler handler = UpdateObjectInDataGridView;
                // The handler receives the column including colOffset, the grid row index and the
                // new address as text.
                handler(new CellModification { ColIndex = COL_ADDRESS + colOffset, NewValue = tempObj.address.ToString(), ObjIndex = -1, RowIndex = cells[j].RowIndex }, new EventArgs());
                currentIndex += increment;
            }

            return true;
        }

        /// <summary>
        /// Copies the settings into the options form. Values are used directly as combo indexes, so
        /// an out-of-range byteOrder, parity, connectionType or formatExtra throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override void LoadFormOptions(Form internalForm)
        {
            frmInternalMBS intForm = (frmInternalMBS)internalForm;

            //Options
            if (rtuEnabled) intForm.cb_media.SelectedIndex = media;
            else
            {
                intForm.cb_media.SelectedIndex = 1;
                intForm.cb_media.Enabled = false;
                media = 1;
            }
            intForm.cb_byteOrder.SelectedIndex = byteOrder;
            if (isUpdateCOV)
            {
                intForm.rb_updateCOV.Checked = true;
                intForm.rb_updateAlways.Checked = false;
            }
            else
            {
                intForm.rb_updateCOV.Checked = false;
                intForm.rb_updateAlways.Checked = true;
            }
            intForm.cb_analogFormat.SelectedIndex = formatExtra;

            //modes
            intForm.cb_baudrate.Text = baudRate.ToString();
            intForm.cb_dataBits.Text = dataBits.ToString();
            intForm.cb_parity.SelectedIndex = parity;
            intForm.cb_stopBits.Text = stopBits.ToString();

            intForm.cb_conType.SelectedIndex = connectionType;

            intForm.nb_slaveNumber.Value = slaveNumber;

            // The data-type combo is derived from the three serial settings, with parity 0 even, 1
            // odd and 2 none: 8E1 gives 0, 8N1 gives 1, 8O1 gives 2 and 8E2 gives 3. Any other
            // combination leaves the combo as it was.
            if (dataBits == 8 && parity == 0 && stopBits == 1)
                intForm.cb_dataType.SelectedIndex = 0;
            else if (dataBits == 8 && parity == 2 && stopBits == 1)
                intForm.cb_dataType.SelectedIndex = 1;
            else if (dataBits == 8 && parity == 1 && stopBits == 1)
                intForm.cb_dataType.SelectedIndex = 2;
            else if (dataBits == 8 && parity == 0 && stopBits == 2)
                intForm.cb_dataType.SelectedIndex = 3;

            // NumericUpDown.Value throws ArgumentOutOfRangeException when the port, keep-alive or
            // slave number lies outside the control's range.
            intForm.nb_tcpPort.Value = tcpPort;

            intForm.nb_keepAlive.Value = keepAlive;
        }

        /// <summary>
        /// The bit, format, address and read/write columns are shown in the summary; other offsets
        /// are not.
        /// </summary>
        internal bool VisibleSummaryCol(int index)
        {
            if (index == COL_BIT) return true;
            if (index == COL_FORMAT) return true;
            if (index == COL_ADDRESS) return true;
            if (index == COL_RW) return true;
            return false;
        }

        /// <summary>
        /// Only the index column sorts numerically.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            return (index == COL_CONFIGID);
        }

        /// <summary>
        /// Checks one cell value for column columnIndex. Every checked column except enabled and
        /// description casts value to string, so a non-string value there throws
        /// InvalidCastException. Index and address must be 0 to 65535, length 1, 16 or 32, and bit
        /// passes CheckIntegerAndDash with 0 to 15. Format and read/write must map through their
        /// JalvirixMb lookups, description accepts anything, and an unknown column fails.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<Object> args = null)
        {
            // This generic message is kept for every failure except the address, which gets its
            // own resource text.
            errorMessage = "Invalid value";
            //Invalid cell value
            int temp = 0;
            bool temp2 = false;

            switch (columnIndex)
            {
                case _COL_CONFIGID:
                    if (!JalvirixUtils.CheckInteger((string)value, out temp, 0, 65535))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_ENABLED:
                    List<Type> typesAllowed = new List<Type> { typeof(string), typeof(bool) };
                    if (!JalvirixUtils.CheckBoolean(value, out temp2, typesAllowed))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_DESCRIPTION:
                    break;
                case _COL_LENBITS:
                    {
                        if (!JalvirixUtils.CheckIntegerInList((string)value, new List<int> { 1, 16, 32 }))
                        {
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                        break;
                    }
                case _COL_FORMAT:
                    if (!JalvirixMb.GetIndexFromFormatString((string)value).HasValue)
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_ADDRESS:
                    if (!JalvirixUtils.CheckInteger((string)value, out temp, 0, 65535))
                    {
                        errorMessage = QuameTix.Protocols.MB.External.Resources.col_error_MBMAddress;
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_BIT:
                    if (!JalvirixUtils.CheckIntegerAndDash((string)value, out temp, 0, 15))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case _COL_RW:
                    if (!JalvirixMb.GetMBSFromRWString((string)value).HasValue)
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                default:
                    error = RowValidation.ERROR_FORMAT;
                    return false;
            }
            error = RowValidation.OK;
            return true;
        }

        /// <summary>
        /// Parses a viewer line of the form prefix:hexIndex=value;... where the hex index is a
        /// position in _enabledMbsObjects. For example, "0MS:0000000A=12.5;x" returns the configID
        /// of enabled object 10 and the value parsed from "12.5". A value of "f" or an empty value
        /// yields 255.
        /// </summary>
        internal void ParseInternalChangeOfValue(string line, ref float value, ref int id)
        {
            //parse line
            string[] lines = line.Split('=');
            string[] tAddress = lines[0].Split(':');
            int nAddress = int.Parse(tAddress[1], System.Globalization.NumberStyles.HexNumber);
            // The configID at that position is returned through id; a position past the end of the
            // list throws.
            id = _enabledMbsObjects[nAddress].configID;

            if (lines[1] == "f" || lines[1] == "")
            {
                value = 255f;
                return;
            }
            else
            {
                // Only the text before the first ';' is taken as the value.
                string valueStr = lines[1].Split(';')[0];
                value = JalvirixUtils.ParseFloatFromValueString(valueStr);
            }
        }

        /// <summary>
        /// Builds the update line for the enabled object with objConfigID and prefixes a non-empty
        /// result with "0MS:", while an empty result stays empty. The configID must be in
        /// _enabledMbsObjects; otherwise FindIndex gives -1 and the indexer throws.
        /// </summary>
        internal string CreateInternalUpdateValueLine(string value, int objConfigID)
        {
            string ret;

            int listIndex = _enabledMbsObjects.FindIndex(x => x.configID == objConfigID);
            ret = JalvirixMb.CreateSignalViewerLineNoPrefix(_enabledMbsObjects[listIndex], listIndex, value);
            if (ret == "") ret = "";
            else ret = "0MS:" + ret;

            return ret;
        }

        /// <summary>
        /// Asks for a value by enabled-list position in eight hex digits, e.g. position 10 gives
        /// "0MS:0000000A?"; a configID not in the list gives index -1, which formats as FFFFFFFF.
        /// </summary>
        internal string CreateInternalAskValueLine(int objConfigID)
        {
            string addr = _enabledMbsObjects.FindIndex(x => x.configID == objConfigID).ToString("X");
            addr = addr.PadLeft(8, '0');
            return "0MS:" + addr + "?";
        }
        #endregion
    }
}
