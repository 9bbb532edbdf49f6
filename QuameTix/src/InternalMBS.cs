/*
 * Holds the Modbus slave side of a project: its link settings (media, byte order, update mode,
 * serial RTU values, TCP port and keep-alive) and a list of MBSObject signals. Signals come in
 * from project XML (ParseProtocol, then ParseMBSObjects), from a tab-separated V4 export, or from
 * grid rows (SaveThisRow, ExtractObjectInfoFromRow). They go out to XML (GetXMLProtocol,
 * CreateObjectNode), to grid rows (PopulateRow) and to a binary XBL tree (CreateInternalXBLNode).
 * The XBL tree is built from _enabledMbsObjects, which the caller must fill first. The COL_*
 * indexes tie grid cells to object fields; config IDs are 0-based in the list and shown 1-based in
 * the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms.Calendar;
using Ookii.Dialogs;
using FileDlgExtenders.FileDialogExtender;
using System.Text.RegularExpressions;
using System.Configuration;
using Ionic.Zip;
using WeifenLuo.WinFormsUI.Docking;

namespace QuameTix
{
    /// <summary>
    /// Protocol handler for the Modbus slave tab. Objects are read, changed and written back into
    /// the list by index, so an update takes effect whether MBSObject is a value or a reference
    /// type.
    /// </summary>
    class InternalMBS : InternalProtocol
    {
        /// <summary>
        /// Grid column positions used to read and write row cells. COL_CONFIGID is left at its
        /// default of 0, so with the values below the order is index, enabled, description, length,
        /// format, address, bit, read/write. That matches the order returned by GetInternalCols and
        /// the order in which PopulateRow appends cells.
        /// </summary>
        public int COL_ENABLED = 1;        
        public int COL_CONFIGID;
        public int COL_DESCRIPTION = 2;
        public int COL_LENBITS = 3;
        public int COL_FORMAT = 4;
        public int COL_ADDRESS = 5;
        public int COL_BIT = 6;
        public int COL_RW = 7;
        /// <summary>
        /// Applied as MaxInputLength to the description and bit text cells, so typing in the grid
        /// stops at 128 characters.
        /// </summary>
        public const int MAX_STRING_LENGTH = 128;

        /// <summary>
        /// Upper bound for an address typed into the grid; CheckThisRow marks the row incorrect
        /// above it, so 20000 passes and 20001 fails.
        /// </summary>
        private const int MAX_ADDRESS_VALUE = 20000;
        private frmInternalMBS _myForm;

        /// <summary>
        /// Every configured signal, enabled or not; XML output, grid rows and the index-based edit
        /// methods all work on this list.
        /// </summary>
        public List<MBSObject> _mbsObjects;
        /// <summary>
        /// Enabled subset read by CreateSignalsNode and PopulateExtraRow; it is not filled here, so
        /// it must be assigned before either of those runs.
        /// </summary>
        public List<MBSObject> _enabledMbsObjects;
        public List<MBSObject> _errorSignals;
        public List<MBSObject> _mbsObjectsForRestore;
        /// <summary>
        /// Incremented once for each signal line the parsers read; V4 lines that create no object
        /// are counted too.
        /// </summary>
        public int objectsCount = 0;
        private DataGridViewColumn ch_configId;
        private DataGridViewColumn ch_active;
        private DataGridViewColumn ch_description;
        private DataGridViewColumn ch_lenbits;
        private DataGridViewColumn ch_format;
        private DataGridViewColumn ch_address;
        private DataGridViewColumn ch_bit;
        private DataGridViewColumn ch_rw;
        private string _myTabName = "Modbus Slave";
        private string _myPrefix = "MS";
        /// <summary>
        /// Column count a row must have in CheckThisExcelRow; CheckThisRow also uses it to bound
        /// the changed column index.
        /// </summary>
        public int columnsCount = 8;    
        /// <summary>
        /// Selects which link nodes go into the XBL tree: 0 writes only the RTU node, 1 writes only
        /// the TCP node, and any other value writes both.
        /// </summary>
        public int media;
        public int byteOrder;
        public bool isUpdateCOV;
        /// <summary>
        /// Written to the RTU node as its config type and shown as the selected index of the
        /// connection type combo.
        /// </summary>
        public int connectionType = 0;
        public int baudRate;
        public int parity;
        public int dataBits;
        public int stopBits;
        public int slaveNumber;        
        public int tcpPort;
        public int keepAlive;
        public int formatExtra;
        public int maxObjects = -1;

        /// <summary>
        /// Both events are raised with a data object passed as the sender: a CellModification for
        /// the first, an AutoEnumStruct for the second. A handler must be attached before either is
        /// raised.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        public event EventHandler AutoEnumRegistersHandler;

        /// <summary>
        /// Builds the form, an empty signal list and the grid column definitions. Without
        /// defaultParams, the numeric link settings stay at zero until ParseProtocol or a caller
        /// sets them.
        /// </summary>
        public InternalMBS(bool defaultParams = false)
        {
            _myForm = new frmInternalMBS();            
            this._mbsObjects = new List<MBSObject>();
            InitializeDataColumns();

            if(defaultParams)
            {
                SetDefaultParams();
            }
        }

        /// <summary>
        /// Defaults: TCP media, 9600 baud, 8 data bits, parity 0, 1 stop bit, slave 1, port 502
        /// (the standard Modbus TCP port) and a keep-alive of 10. The keep-alive matches the
        /// fallback ParseProtocol uses when that attribute is missing.
        /// </summary>
        private void SetDefaultParams()
        {
            media = 1;
            byteOrder = 0;
            isUpdateCOV = true;
            connectionType = 1;
            baudRate = 9600;            
            dataBits = 8;
            parity = 0;
            stopBits = 1;
            slaveNumber = 1;
            tcpPort = 502;
            keepAlive = 10;
        }

        /// <summary>
        /// Creates a new form on every call and replaces the stored one, so callers always get a
        /// fresh instance.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmInternalMBS();
            return _myForm;
        }

        /// <summary>
        /// Returns the columns in the order the COL_* indexes expect. The columns are created by
        /// InitializeDataColumns, which the constructor runs, so they are never null here.
        /// </summary>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            return new List<DataGridViewColumn>
            {
                {
                    ch_configId
                },
                {
                    ch_active
                },
                {
                    ch_description
                },
                {
                    ch_lenbits
                },
                {
                    ch_format
                },
                {
                    ch_address
                },
                {
                    ch_bit
                },
                {
                    ch_rw
                }                
            };
        }

        /// <summary>
        /// Creates the eight column definitions. All text-like columns share one
        /// DataGridViewTextBoxCell template, and the enabled column uses a checkbox column. The
        /// index column is read-only and typed uint, so automatic sorting can compare its values as
        /// numbers.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewImageCell imageCell = new DataGridViewImageCell();
            DataGridViewTextBoxCell textCell = new DataGridViewTextBoxCell();
            DataGridViewButtonCell buttonCell = new DataGridViewButtonCell();
            DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();
            DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();
            ch_configId = new DataGridViewColumn();
            ch_configId.Name = Properties.Resources.mbs_index;
            ch_configId.ReadOnly = true;
            ch_configId.Width = 25;
            ch_configId.ValueType = typeof(uint);
            ch_configId.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_configId.Visible = true;
            ch_configId.CellTemplate = cell;
            ch_configId.ToolTipText = Properties.Resources.mbs_indexTooltip;

            ch_active = new DataGridViewCheckBoxColumn();                        
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = checkBoxCell;
            ch_active.ToolTipText = Properties.Resources.bacnet_activeTooltip;

            ch_description = new DataGridViewColumn();
            ch_description.Name = Properties.Resources.mbs_description;
            ch_description.Width = 250;
            ch_description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_description.Visible = true;
            ch_description.CellTemplate = cell;
            ch_description.ToolTipText = Properties.Resources.mbs_descriptionTooltip;

            ch_lenbits = new DataGridViewColumn();
            ch_lenbits.Name = Properties.Resources.mbm_lenBits;
            ch_lenbits.Width = 55;
            ch_lenbits.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_lenbits.Visible = true;
            ch_lenbits.CellTemplate = cell;
            ch_lenbits.ToolTipText = Properties.Resources.mbm_lenBitsTooltip;

            ch_format = new DataGridViewColumn();
            ch_format.Name = Properties.Resources.mbm_format;
            ch_format.Width = 100;
            ch_format.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_format.Visible = true;
            ch_format.CellTemplate = cell;
            ch_format.ToolTipText = Properties.Resources.mbm_formatTooltip;            

            ch_address = new DataGridViewColumn();
            ch_address.Name = Properties.Resources.mbm_address;
            ch_address.Width = 65;
            ch_address.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_address.Visible = true;
            ch_address.CellTemplate = cell;
            ch_address.ToolTipText = Properties.Resources.mbm_addressTooltip;

            ch_bit = new DataGridViewColumn();
            ch_bit.Name = Properties.Resources.mbm_bit;
            ch_bit.Width = 35;
            ch_bit.SortMode = DataGridViewColumnSortMode.Automatic; ;
            ch_bit.Visible = true;
            ch_bit.CellTemplate = cell;
            ch_bit.ToolTipText = Properties.Resources.mbm_bitTooltip;

            ch_rw = new DataGridViewColumn();
            ch_rw.Name = Properties.Resources.mbs_rw;
            ch_rw.Width = 100;
            ch_rw.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_rw.Visible = true;
            ch_rw.CellTemplate = cell;
            ch_rw.ToolTipText = Properties.Resources.mbs_rwTooltip;
        }

        /// <summary>
        /// Only the "KNX" external name is handled; any other name leaves the list untouched.
        /// </summary>
        internal void ParseMBSObjectsFromV4(string signalsFile, string externalName)
        {
            if (externalName == "KNX")
            {
                ParseObjectsFromKNXV4Project(signalsFile);
            }
        }

        /// <summary>
        /// Reads a tab-separated export with the system default encoding. The first five lines are
        /// skipped as header, and each later line becomes at most one object. Column 2 is the
        /// description and column 10 the length/format code before '-'. Columns 11, 12 and 13 give
        /// the address, bit and read/write code, and column 14 enables the signal when it contains
        /// "1". A line whose field 1 starts with "0" adds nothing. A line with fewer than 15
        /// fields, or a non-numeric code, throws and stops the import.
        /// </summary>
        private void ParseObjectsFromKNXV4Project(string signalsFile)
        {
            string[] texto = File.ReadAllLines(signalsFile, Encoding.Default);
            int beginSignals = Convert.ToInt32(texto[2].Split('=')[1]);
            for (int i = 5; i < texto.Length; i++)
            {
                string[] columns = texto[i].Split('\t');
                string description = columns[2];
                int lenFormat = Convert.ToInt32(columns[10].Split('-')[0]);
                bool isEnabled = columns[14].Contains("1");
                int lenBits = JalvirixModbus.GetV4LenBits(lenFormat);
                MBMObjectType format = JalvirixModbus.GetV4Format(lenFormat);
                int address = JalvirixModbus.GetV4Address(columns[11]);
                int bit = JalvirixModbus.GetV4BitNumber(columns[12]);
                int rw = JalvirixModbus.GetV4ReadWrite(Convert.ToInt32(columns[13].Split('-')[0]));                
                // Lines whose second field starts with "0" are still counted below but create no
                // object.
                if (!columns[1].StartsWith("0"))
                {
                    // Config and external IDs both take the current list count, so imported
                    // objects are numbered 0, 1, 2 and so on. With three objects already present,
                    // the next gets ID 3 and shows as 4 in the grid.
                    CreateMBSObject(_mbsObjects.Count, _mbsObjects.Count, description, isEnabled, lenBits, (int)format, address, bit, rw, false, false, false);
                }
                objectsCount++;
            }
        }

        /// <summary>
        /// Accepts an imported row only if it has exactly columnsCount cells, an integer index and
        /// an integer address. The format must be "-" or a string that maps to an index and back to
        /// a format string, and the bit must be "-" or an integer. Description, length and
        /// read/write cells are not checked. errorMessage is always returned empty.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            int checkInt;
            errorMessage = "";
            if (tempRow.Cells.Count != columnsCount)
            {
                return RowValidation.ERROR;
            }
            if (!int.TryParse(tempRow.Cells[COL_CONFIGID].Value.ToString(), out checkInt))
            {
                return RowValidation.ERROR;
            }
            if (tempRow.Cells[COL_FORMAT].Value.ToString() != "-")
            {
                // A format passes only if GetIndexFromString finds it (not -1) and the resulting
                // index also maps back to a non-null format string.
                if (JalvirixModbus.GetIndexFromString(tempRow.Cells[COL_FORMAT].Value.ToString()) == -1 || JalvirixModbus.GetFormatStringFromIndex((MBMObjectType)JalvirixModbus.GetIndexFromString(tempRow.Cells[COL_FORMAT].Value.ToString())) == null)
                {
                    return RowValidation.ERROR;
                }
            }
            if (!int.TryParse(tempRow.Cells[COL_ADDRESS].Value.ToString(), out checkInt))
            {
                return RowValidation.ERROR;
            }            
            if (tempRow.Cells[COL_BIT].Value.ToString() != "-")
            {
                if (!int.TryParse(tempRow.Cells[COL_BIT].Value.ToString(), out checkInt))
                {
                    return RowValidation.ERROR;
                }
            }                   
            
            return RowValidation.OK;
        }

        /// <summary>
        /// Builds the binary tree for this protocol. Media, byte order and the update mode go in as
        /// one byte each; Convert.ToByte turns true into 1 and false into 0. The RTU, TCP and
        /// signal nodes follow, each only when its builder returns a node. Media or byte order
        /// values outside 0 to 255 make Convert.ToByte throw.
        /// </summary>
        public override XBLNode CreateInternalXBLNode()
        {
            XBLNode mbsXBL = new XBLNode(9, (int)XBLDataType.NODE, null, true);
            // MBS Media
            XBLNode media = new XBLNode((int)MBSLabels.MEDIA, (int)XBLDataType.CHAR, new byte[] { (byte)Convert.ToByte(this.media) }, false);
            mbsXBL.items.Add(media);
            // MBS ByteOrder
            XBLNode byteOrder = new XBLNode((int)MBSLabels.BYTEORDER, (int)XBLDataType.CHAR, new byte[] { Convert.ToByte(this.byteOrder) }, false);
            mbsXBL.items.Add(byteOrder);
            XBLNode updateCOV = new XBLNode((int)MBSLabels.CONTROLCOV, (int)XBLDataType.CHAR, new byte[] { Convert.ToByte((this.isUpdateCOV)) }, false);
            mbsXBL.items.Add(updateCOV);
            // MBS RTU Config
            XBLNode rtuConfig = CreateRTUConfigNode();
            if (rtuConfig != null)
            {
                mbsXBL.items.Add(rtuConfig);
            }
            XBLNode tcpConfig = CreateTCPConfigNode();
            if (tcpConfig != null)
            {
                mbsXBL.items.Add(tcpConfig);
            }
            XBLNode signals = CreateSignalsNode();
            if (signals != null)
            {                
                mbsXBL.items.Add(signals);
            }
            // Run once every child is in place, so the root sees its complete item list; adding
            // items after this call would leave it out of step.
            XBLParser.UpdateNodeLenghtAndData(ref mbsXBL);
            return mbsXBL;
        }

        /// <summary>
        /// Returns null for TCP-only media (1), so the root omits the RTU block. Baud rate is
        /// stored in four bytes after XBLParser.ReverseBytes. Here sizeof(uint) (4) is passed where
        /// other nodes pass a data type. The other settings take index 0 of BitConverter.GetBytes,
        /// which on a little-endian host is the low byte. So 8 data bits gives 0x08, and any value
        /// above 255 keeps only its low byte.
        /// </summary>
        private XBLNode CreateRTUConfigNode()
        {
            if (media == 1)
            {
                return null;
            }
            XBLNode mbsRTU = new XBLNode((int)MBSLabels.RTU_CONFIG, (int)XBLDataType.NODE, null, true);
            XBLNode mbsBaudrate = new XBLNode((int)MBSLabels.RTU_BAUDRATE, sizeof(uint), System.BitConverter.GetBytes(XBLParser.ReverseBytes((uint)baudRate)), false);
            XBLNode mbsDataBits = new XBLNode((int)MBSLabels.RTU_DATABITS, (int)XBLDataType.CHAR, new byte[] { System.BitConverter.GetBytes(dataBits)[0] }, false);
            XBLNode mbsParity = new XBLNode((int)MBSLabels.RTU_PARITY, (int)XBLDataType.CHAR, new byte[] { System.BitConverter.GetBytes(parity)[0] }, false);
            XBLNode mbsStopbits = new XBLNode((int)MBSLabels.RTU_STOPBITS, (int)XBLDataType.CHAR, new byte[] { System.BitConverter.GetBytes(stopBits)[0] }, false);
            XBLNode mbsSlaveNumber = new XBLNode((int)MBSLabels.RTU_SLAVENUMBER, (int)XBLDataType.CHAR, new byte[] { System.BitConverter.GetBytes(slaveNumber)[0] }, false);
            XBLNode mbsRTUConfigType = new XBLNode((int)MBSLabels.RTU_CONFIGTYPE, (int)XBLDataType.CHAR, new byte[] { System.BitConverter.GetBytes(connectionType)[0] }, false);
            mbsRTU.items.Add(mbsBaudrate);
            mbsRTU.items.Add(mbsDataBits);
            mbsRTU.items.Add(mbsParity);
            mbsRTU.items.Add(mbsStopbits);
            mbsRTU.items.Add(mbsSlaveNumber);
            mbsRTU.items.Add(mbsRTUConfigType);
            // Child nodes are all added before this call, for the same reason as in
            // CreateInternalXBLNode.
            XBLParser.UpdateNodeLenghtAndData(ref mbsRTU);
            return mbsRTU;
        }

        /// <summary>
        /// Returns null for RTU-only media (0). Port and keep-alive are each cast to ushort and
        /// written as two bytes, so values above 65535 wrap. For example, port 70000 becomes 4464.
        /// </summary>
        private XBLNode CreateTCPConfigNode()
        {
            if (media == 0)
            {
                return null;
            }

            XBLNode mbsTCP = new XBLNode((int)MBSLabels.TCP_CONFIG, (int)XBLDataType.NODE, null, true);
            byte[] bytes = new byte[2];
            Buffer.BlockCopy(System.BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)tcpPort)), 0, bytes, 0, 2);
            XBLNode mbsTCPPort = new XBLNode((int)MBSLabels.TCP_PORT, (uint)bytes.Length, bytes, false);
            mbsTCP.items.Add(mbsTCPPort);
            bytes = new byte[2];
            Buffer.BlockCopy(System.BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)keepAlive)), 0, bytes, 0, 2);
            XBLNode mbsKeepAlive = new XBLNode((int)MBSLabels.TCP_KEEPALIVE, (uint)bytes.Length, bytes, false);
            mbsTCP.items.Add(mbsKeepAlive);
            XBLParser.UpdateNodeLenghtAndData(ref mbsTCP);
            return mbsTCP;
        }

        /// <summary>
        /// Builds one array element per enabled signal, in list order. Each element holds the
        /// length, format, an optional bit, the address, read/write, external ID, config ID and an
        /// optional conversion ID. One-byte fields copy index 0 of the four-byte value, which is
        /// the low byte on a little-endian host. Returns null when there are no enabled signals, so
        /// the root leaves out the whole signals block.
        /// </summary>
        private XBLNode CreateSignalsNode()
        {
            XBLNode mbsSignals = new XBLNode((int)MBSLabels.SIGNALS, (int)XBLDataType.NODE, null, true);
            XBLArray mbsSignal = new XBLArray((int)MBSLabels.SIGNAL, (int)XBLDataType.NODE, null, true, _enabledMbsObjects.Count);
            for (int i = 0; i < _enabledMbsObjects.Count; i++)
            {
                mbsSignal.items[i] = new List<XBLElement>();
                //Len Bits
                byte[] bytes = new byte[1];                
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].lenbits), 0, bytes, 0, 1);                
                XBLNode lenbits = new XBLNode((int)IndividualSignalBaseLabels.SIGBASE_LENBITS, (uint)bytes.Length, bytes, false);
                mbsSignal.items[i].Add(lenbits);
                // Format
                bytes = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].format), 0, bytes, 0, 1);                           
                XBLNode format = new XBLNode((int)MBM_SignalLabels.MBM_SIGNAL_FORMAT, (uint)bytes.Length, bytes, false);
                mbsSignal.items[i].Add(format);
                // A bit of -1 means "no bit" (SaveThisRow and ExtractObjectInfoFromRow store -1
                // for a "-" cell), so the bit node is only written for objects that have one.
                if (_enabledMbsObjects[i].bit != -1)
                {
                    bytes = new byte[1];                    
                    Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].bit), 0, bytes, 0, 1);                    
                    XBLNode bit = new XBLNode((int)MBM_SignalLabels.MBM_SIGNAL_BIT, (uint)bytes.Length, bytes, false);
                    mbsSignal.items[i].Add(bit);
                }
                // Address
                bytes = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledMbsObjects[i].address)), 0, bytes, 0, 2);
                // Drops a leading zero byte so small values take one byte. If the two bytes come
                // out as [0x00, 0x2A], the node carries just [0x2A]; [0x01, 0x2C] keeps both.
                // Address 0 ends up as the single byte 0x00.
                if(bytes[0] == 0)
                {
                    bytes[0] = bytes[1];
                    Array.Resize(ref bytes, 1);
                }
                XBLNode address = new XBLNode((int)MBM_SignalLabels.MBM_SIGNAL_ADDRESS, (uint)bytes.Length, bytes, false);
                mbsSignal.items[i].Add(address);
                // Read/Write
                bytes = new byte[1];
                // The read/write value goes out one higher than the enum value, so enum value 0 is
                // written as 1 and 1 as 2.
                Buffer.BlockCopy(BitConverter.GetBytes((uint)_enabledMbsObjects[i].readWrite+1), 0, bytes, 0, 1);                
                XBLNode readwrite = new XBLNode((int)MBM_SignalLabels.MBM_SIGNAL_READ, (uint)bytes.Length, bytes, false);
                mbsSignal.items[i].Add(readwrite);
                // External ID
                bytes = JalvirixBinaryOps.GetExternalIdBytes(_enabledMbsObjects[i].externalID, _enabledMbsObjects[i].useLinkTables);
                XBLNode mextern = new XBLNode((int)MBM_SignalLabels.MBM_SIGNAL_EXTERNALID, (uint)bytes.Length, bytes, false);
                mbsSignal.items[i].Add(mextern);
                // Config ID
                bytes = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledMbsObjects[i].configID)), 0, bytes, 0, 2);
                // Same leading-zero trim as the address: config IDs whose first byte is zero are
                // written as one byte.
                if (bytes[0] == 0)
                {
                    bytes[0] = bytes[1];
                    Array.Resize(ref bytes, 1);
                }
                XBLNode mid = new XBLNode((int)MBM_SignalLabels.MBM_SIGNAL_ID, (uint)bytes.Length, bytes, false);                
                mbsSignal.items[i].Add(mid);
                // CreateMBSObject and ParseMBSObjects always set conversionID to 0xFF, so objects
                // made by those two methods never get a conversion node here.
                if (_enabledMbsObjects[i].conversionID != 0xFF)
                {
                    bytes = new byte[1];
                    bytes[0] = BitConverter.GetBytes(_enabledMbsObjects[i].conversionID)[0];
                    XBLNode mconvertionID = new XBLNode((int)MBM_SignalLabels.MBM_SIGNAL_CONVID, (uint)bytes.Length, bytes, false);
                    mbsSignal.items[i].Add(mconvertionID);
                }                
                // Finalises element i once all of its items are added, before the next element is
                // started.
                XBLParser.UpdateArrayLenghtAndData(ref mbsSignal, i);
            }
            if (_enabledMbsObjects.Count>0)
            {
                mbsSignals.items.Add(mbsSignal);
                return mbsSignals;
            }
            return null;
        }

        /// <summary>
        /// Appends a new object built from plain values; the caller picks both IDs, and the list is
        /// not checked for duplicates. IDs, bit and address are stored as given, with the IDs cast
        /// to short. A conversionID of -1 means none. Any other value adds one operation entry; for
        /// example, 3 with conversionInverted true gives operationIDs = [{id 3, inverted}]. The
        /// filter list starts empty, and the conversionID field is set to 0xFF either way.
        /// </summary>
        public void CreateMBSObject(int idxConfig, int idxExternal, string description, bool enabled, int lenBits, int format, int address, int bit, int readWrite, bool isFixed, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            MBSObject mbsObject = new MBSObject();
            mbsObject.description = description;
            mbsObject.configID = (short)idxConfig;
            mbsObject.externalID = (short)idxExternal;
            mbsObject.isEnabled = enabled;            
            mbsObject.lenbits = lenBits;
            mbsObject.format = (MBMObjectType)format;
            mbsObject.address = address;
            mbsObject.bit = bit;
            mbsObject.readWrite = (MBSReadWrite)readWrite;
            mbsObject.operationIDs = new List<ConversionID>();
            mbsObject.filterIDs = new List<ConversionID>();
            if (conversionID != -1)
            {
                ConversionID convID = new ConversionID();
                convID.id = (short)conversionID;
                convID.isInverted = conversionInverted;
                mbsObject.operationIDs.Add(convID);
            }
            mbsObject.conversionID = 0xFF;
            mbsObject.isFixed = isFixed;
            mbsObject.isVirtual = isVirtual;
            mbsObject.isGeneral = isGeneral;
            _mbsObjects.Add(mbsObject);
        }

        /// <summary>
        /// Loads settings from a protocol element written by GetXMLProtocol. Media, ByteOrder,
        /// UpdateCOV, the six RTUConfig attributes and TCPConfig's Port must exist. If one is
        /// missing, SelectSingleNode or the attribute lookup returns null and the read throws.
        /// FormatExtra and KeepAlive are optional and fall back to 0 and 10. Signals are appended
        /// to the current list, not put in place of it.
        /// </summary>
        internal void ParseProtocol(XmlNode node)
        {
            media = Convert.ToInt32(node.SelectSingleNode("Media").InnerText);
            byteOrder = Convert.ToInt32(node.SelectSingleNode("ByteOrder").InnerText);
            // Convert.ToBoolean accepts the "True"/"False" text that bool.ToString writes in
            // GetXMLProtocol.
            isUpdateCOV = Convert.ToBoolean(node.SelectSingleNode("UpdateCOV").InnerText);

            var formatExtraNode = node.SelectSingleNode("FormatExtra");
            if (formatExtraNode != null)
            {
                formatExtra = Convert.ToInt32(node.SelectSingleNode("FormatExtra").InnerText);
            }
            else
            {
                formatExtra = 0;
            }

            connectionType = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["ConnectionType"].Value);
            baudRate = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["Baudrate"].Value);
            dataBits = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["DataBits"].Value);
            parity = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["Parity"].Value);
            stopBits = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["StopBits"].Value);
            slaveNumber = Convert.ToInt32(node.SelectSingleNode("RTUConfig").Attributes["SlaveNumber"].Value);
            tcpPort = Convert.ToInt32(node.SelectSingleNode("TCPConfig").Attributes["Port"].Value);

            if (node.SelectSingleNode("TCPConfig").Attributes["KeepAlive"] != null)
            {
                keepAlive = Convert.ToInt32(node.SelectSingleNode("TCPConfig").Attributes["KeepAlive"].Value);
            }
            else
            {
                keepAlive = 10;
            }
            XmlNode auxNode = node.SelectSingleNode("Signals");

            ParseMBSObjects(auxNode);
        }

        /// <summary>
        /// Adds one object per Signal child; a null node, meaning no Signals element, adds nothing.
        /// Every listed child element must exist, and the numeric ones must fit in a short or
        /// Convert.ToInt16 throws. The conversion lists use the "id,inverted;id,inverted" text that
        /// CreateObjectNode writes.
        /// </summary>
        internal void ParseMBSObjects(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }
            XmlNodeList mbsNode = auxNode.SelectNodes("Signal");
            foreach (XmlNode node2 in mbsNode)
            {
                MBSObject mbsObject = new MBSObject();
                mbsObject.configID = Convert.ToInt16(node2.SelectSingleNode("idxConfig").InnerText);
                mbsObject.externalID = Convert.ToInt16(node2.SelectSingleNode("idxExternal").InnerText);
                mbsObject.isEnabled = Convert.ToBoolean(node2.SelectSingleNode("isEnabled").InnerText);
                mbsObject.filterIDs = JalvirixConversion.ParseConversionIDs(node2.SelectSingleNode("IdxFilters").InnerText);
                mbsObject.operationIDs = JalvirixConversion.ParseConversionIDs(node2.SelectSingleNode("IdxOperations").InnerText);
                mbsObject.conversionID = 0xFF;
                mbsObject.description = node2.SelectSingleNode("Description").InnerText;
                mbsObject.lenbits = Convert.ToInt16(node2.SelectSingleNode("LenBits").InnerText);
                // The stored number is mapped through GetFormatFromIndex rather than cast
                // directly; CreateObjectNode writes it as the enum's integer value.
                mbsObject.format = JalvirixModbus.GetFormatFromIndex(Convert.ToInt16(node2.SelectSingleNode("Format").InnerText));
                mbsObject.bit = Convert.ToInt16(node2.SelectSingleNode("Bit").InnerText);
                mbsObject.address = Convert.ToInt16(node2.SelectSingleNode("Address").InnerText);
                mbsObject.readWrite = (MBSReadWrite)Convert.ToInt16(node2.SelectSingleNode("ReadWrite").InnerText);
                                
                // Virtual is optional. When it is absent, the object is neither virtual nor fixed
                // and isGeneral is not set. When present, Status and Fixed are required and
                // General is optional.
                XmlNode temp = node2.SelectSingleNode("Virtual");
                if (temp != null)
                {
                    mbsObject.isVirtual = Convert.ToBoolean(temp.Attributes["Status"].Value);
                    mbsObject.isFixed = Convert.ToBoolean(temp.Attributes["Fixed"].Value);
                    if (temp.Attributes["General"] != null)
                    {
                        mbsObject.isGeneral = Convert.ToBoolean(temp.Attributes["General"].Value);
                    }
                }
                else
                {
                    mbsObject.isVirtual = false;
                    mbsObject.isFixed = false;
                }
                _mbsObjects.Add(mbsObject);
                objectsCount++;
            }
        }

        /// <summary>
        /// Writes the settings under the element names ParseProtocol reads, with the RTU and TCP
        /// values as attributes. Every object in _mbsObjects goes under Signals, enabled or not.
        /// The children are appended to the given node, which is also returned.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement subnode = xDoc.CreateElement("Media");
            subnode.InnerText = this.media.ToString();
            node.AppendChild(subnode);

            subnode = xDoc.CreateElement("ByteOrder");
            subnode.InnerText = this.byteOrder.ToString();
            node.AppendChild(subnode);

            subnode = xDoc.CreateElement("UpdateCOV");
            subnode.InnerText = this.isUpdateCOV.ToString();
            node.AppendChild(subnode);

            subnode = xDoc.CreateElement("FormatExtra");
            subnode.InnerText = this.formatExtra.ToString();
            node.AppendChild(subnode);

            subnode = xDoc.CreateElement("RTUConfig");
            subnode.SetAttribute("ConnectionType", this.connectionType.ToString());
            subnode.SetAttribute("Baudrate", this.baudRate.ToString());
            subnode.SetAttribute("DataBits", this.dataBits.ToString());
            subnode.SetAttribute("Parity", this.parity.ToString());
            subnode.SetAttribute("StopBits", this.stopBits.ToString());
            subnode.SetAttribute("SlaveNumber", this.slaveNumber.ToString());
            node.AppendChild(subnode);

            subnode = xDoc.CreateElement("TCPConfig");
            subnode.SetAttribute("Port", this.tcpPort.ToString());
            subnode.SetAttribute("KeepAlive", this.keepAlive.ToString());
            node.AppendChild(subnode);

            XmlElement signals = xDoc.CreateElement("Signals");
            for (int i = 0; i < _mbsObjects.Count; i++)
            {
                XmlElement signalNode = CreateObjectNode(i, xDoc);
                signals.AppendChild(signalNode);
            }
            node.AppendChild(signals);
            return node;
        }

        /// <summary>
        /// Serialises object i as a Signal element in the form ParseMBSObjects reads back. The ID
        /// attribute is written but not read by that parser.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement signalNode = xDoc.CreateElement("Signal");

            signalNode.SetAttribute("ID", _mbsObjects[i].configID.ToString());
            XmlElement subnode = xDoc.CreateElement("isEnabled");
            subnode.InnerText = _mbsObjects[i].isEnabled.ToString();
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("idxConfig");
            subnode.InnerText = _mbsObjects[i].configID.ToString();
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("idxExternal");
            // idxExternal is written from configID, so after a save and reload an object's
            // external ID always equals its config ID.
            subnode.InnerText = _mbsObjects[i].configID.ToString();
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("IdxOperations");
            // Each entry becomes "id,flag" with flag 1 for inverted and 0 otherwise, and entries
            // are joined with ';'. Operations {5, not inverted} and {7, inverted} give "5,0;7,1";
            // an empty list gives "".
            string conversionIDsString = "";
            for(int j=0; j<_mbsObjects[i].operationIDs.Count; j++)
            {
                conversionIDsString += _mbsObjects[i].operationIDs[j].id.ToString();
                if (_mbsObjects[i].operationIDs[j].isInverted)
                {
                    conversionIDsString += ",1";
                }
                else
                {
                    conversionIDsString += ",0";
                }
                if (j!= _mbsObjects[i].operationIDs.Count - 1)
                {
                    conversionIDsString += ";";
                }
            }
            subnode.InnerText = conversionIDsString;
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("IdxFilters");
            conversionIDsString = "";
            for (int j = 0; j < _mbsObjects[i].filterIDs.Count; j++)
            {
                conversionIDsString += _mbsObjects[i].filterIDs[j].id.ToString();
                if (_mbsObjects[i].filterIDs[j].isInverted)
                {
                    conversionIDsString += ",1";
                }
                else
                {
                    conversionIDsString += ",0";
                }
                if (j != _mbsObjects[i].filterIDs.Count - 1)
                {
                    conversionIDsString += ";";
                }
            }
            subnode.InnerText = conversionIDsString;
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("Description");
            subnode.InnerText = _mbsObjects[i].description;
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("LenBits");
            subnode.InnerText = _mbsObjects[i].lenbits.ToString();
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("Format");
            subnode.InnerText = ((int)_mbsObjects[i].format).ToString();
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("Bit");
            subnode.InnerText = _mbsObjects[i].bit.ToString();
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("Address");
            subnode.InnerText = _mbsObjects[i].address.ToString();
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("ReadWrite");
            subnode.InnerText = ((int)_mbsObjects[i].readWrite).ToString();
            signalNode.AppendChild(subnode);
            subnode = xDoc.CreateElement("Virtual");
            subnode.SetAttribute("Status", _mbsObjects[i].isVirtual.ToString());
            subnode.SetAttribute("Fixed", _mbsObjects[i].isFixed.ToString());
            subnode.SetAttribute("General", _mbsObjects[i].isGeneral.ToString());
            signalNode.AppendChild(subnode);
            
            return signalNode;
        }

        /// <summary>
        /// Copies a grid row back into the object at rowIndex, keeping its conversion lists and
        /// virtual/fixed/general flags. The grid shows IDs one higher than stored, so an index cell
        /// of "4" stores configID 3, and the external ID follows it. Length, format and read/write
        /// go through GetIndexFromString on the cell text. A "-" bit is stored as -1.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            MBSObject mbsObject = _mbsObjects[rowIndex];
            mbsObject.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_CONFIGID].Value.ToString()) - 1);
            mbsObject.externalID = mbsObject.configID;
            mbsObject.isEnabled = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value.ToString());
            mbsObject.description = tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            mbsObject.lenbits = JalvirixModbus.GetIndexFromString(tempDataRow.Cells[COL_LENBITS].Value.ToString());
            mbsObject.format = (MBMObjectType)JalvirixModbus.GetIndexFromString(tempDataRow.Cells[COL_FORMAT].Value.ToString());
            mbsObject.readWrite = (MBSReadWrite)(JalvirixModbus.GetIndexFromString(tempDataRow.Cells[COL_RW].Value.ToString()));
            if (tempDataRow.Cells[COL_BIT].Value.ToString() == "-")
            {
                mbsObject.bit = -1;
            }
            else
            {
                mbsObject.bit = (short)Convert.ToInt32(tempDataRow.Cells[COL_BIT].Value);
            }
            mbsObject.address = (short)Convert.ToInt32(tempDataRow.Cells[COL_ADDRESS].Value);
            _mbsObjects[rowIndex] = mbsObject;
        }

        /// <summary>
        /// Appends one cell per column, in COL_* order, to the given row, so the row must start
        /// empty for the indexes to line up. The header holds the 0-based ID and the first cell the
        /// 1-based one. Fixed objects get every cell but the index, enabled and address locked.
        /// Bitfield objects lock their length; a 1-bit length locks the format. The bit cell is
        /// editable only for non-fixed bitfields, and forceAddress locks the address.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i, bool forceAddress = false)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell cellText = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell cellButton = new DataGridViewOptionsButtonCell();
            DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();

            //First column => Configuration Identifier
            row.HeaderCell.Value = this._mbsObjects[i].configID.ToString();
            cell = new DataGridViewTextBoxCell();
            cell.Value = (this._mbsObjects[i].configID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            checkBoxCell = new DataGridViewCheckBoxCell();
            checkBoxCell.Value = this._mbsObjects[i].isEnabled;
            checkBoxCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(checkBoxCell);

            cellText = new DataGridViewTextBoxCell();
            cellText.Value = this._mbsObjects[i].description.ToString();
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(cellText);
            if (this._mbsObjects[i].isFixed)
            {
                cellText.ReadOnly = true;
            }

            //LenBits
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo.Items.Add("1");
            cellCombo.Items.Add("16");
            cellCombo.Items.Add("32");
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            // The stored length is shown through its text, so it only selects an entry when it is
            // one of the listed values 1, 16 or 32.
            cellCombo.Value = this._mbsObjects[i].lenbits.ToString();
            row.Cells.Add(cellCombo);
            if (this._mbsObjects[i].format == MBMObjectType.BITFIELDS || this._mbsObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //Format
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo.Items.Add("-");
            cellCombo.Items.Add("0: Unsigned");
            cellCombo.Items.Add("1: Signed (C2)");
            cellCombo.Items.Add("2: Signed (C1)");
            cellCombo.Items.Add("3: Float");
            cellCombo.Items.Add("4: BitFields");
            if (this._mbsObjects[i].isFixed)
            {
                // The "99: Error comm" entry is offered only to fixed objects, so only those rows
                // can show that format.
                cellCombo.Items.Add("99: Error comm");
            }
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixModbus.GetFormatStringFromIndex(this._mbsObjects[i].format);            
            row.Cells.Add(cellCombo);
            if (this._mbsObjects[i].lenbits == 1 || this._mbsObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //Address
            cellButton = new DataGridViewOptionsButtonCell();
            // The address cell's button marks the cell through Tag and raises
            // AutoEnumRegistersHandler with a start of 0 and a step of 1, passing the struct as
            // the sender.
            cellButton.ButtonClickHandler = (object o, OptionsButton.OptionsButtonEventArgs e) =>
            {
                cellButton.Tag = true;
                AutoEnumRegistersHandler(new AutoEnumStruct()
                {
                    startIndex = 0,
                    increment = 1
                }, e);
            };
            cellButton.Value = this._mbsObjects[i].address.ToString();
            cellButton.Style.Alignment = DataGridViewContentAlignment.MiddleRight;            

            row.Cells.Add(cellButton);
            if (forceAddress)
            {
                cellButton.ReadOnly = true;
            }

            // Bit
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = this._mbsObjects[i].bit.ToString();
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            cellText.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellText);
            if (this._mbsObjects[i].isFixed || this._mbsObjects[i].format != MBMObjectType.BITFIELDS)
            {
                cellText.ReadOnly = true;
            }
            // Non-bitfield rows always show "-" for the bit, whatever value is stored; SaveThisRow
            // then turns that back into -1.
            if (this._mbsObjects[i].format != MBMObjectType.BITFIELDS)
            {
                cellText.Value = "-";
            }

            //RW            
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo = JalvirixModbus.PopulateReadWriteComboBoxMBS(cellCombo);            
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixModbus.GetRWFromIndexMBS(this._mbsObjects[i].readWrite);
            row.Cells.Add(cellCombo);
            if (this._mbsObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }
        }

        /// <summary>
        /// Fills a row like PopulateRow but takes the object from _enabledMbsObjects. It matches by
        /// configID equal to i, not by list position, and returns without adding any cells when no
        /// enabled object has that ID. If several share the ID, the first in the list is used.
        /// </summary>
        internal void PopulateExtraRow(ref DataGridViewRow row, int i, bool forceAddress = false)
        {
            MBSObject obj;
            if (_enabledMbsObjects.FindIndex(x=>x.configID==i) != -1)
            {
                obj = _enabledMbsObjects.Where(x => x.configID == i).First();
            }
            else
            {
                return;
            }

            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell cellText = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell cellButton = new DataGridViewOptionsButtonCell();
            DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();

            //First column => Configuration Identifier
            row.HeaderCell.Value = obj.configID.ToString();
            cell = new DataGridViewTextBoxCell();
            cell.Value = (obj.configID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            checkBoxCell = new DataGridViewCheckBoxCell();
            checkBoxCell.Value = obj.isEnabled;
            checkBoxCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(checkBoxCell);

            cellText = new DataGridViewTextBoxCell();
            cellText.Value = obj.description.ToString();
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            row.Cells.Add(cellText);
            if (obj.isFixed)
            {
                cellText.ReadOnly = true;
            }

            //LenBits
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo.Items.Add("1");
            cellCombo.Items.Add("16");
            cellCombo.Items.Add("32");
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = obj.lenbits.ToString();
            row.Cells.Add(cellCombo);
            if (obj.format == MBMObjectType.BITFIELDS || obj.isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //Format
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo.Items.Add("-");
            cellCombo.Items.Add("0: Unsigned");
            cellCombo.Items.Add("1: Signed (C2)");
            cellCombo.Items.Add("2: Signed (C1)");
            cellCombo.Items.Add("3: Float");
            cellCombo.Items.Add("4: BitFields");
            if (obj.isFixed)
            {
                cellCombo.Items.Add("99: Error comm");
            }
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixModbus.GetFormatStringFromIndex(obj.format);
            row.Cells.Add(cellCombo);
            if (obj.lenbits == 1 || obj.isFixed)
            {
                cellCombo.ReadOnly = true;
            }
            // Same address button behaviour as in PopulateRow: it marks the cell and raises
            // AutoEnumRegistersHandler with start 0 and step 1.
            cellButton = new DataGridViewOptionsButtonCell();
            cellButton.ButtonClickHandler = (object o, OptionsButton.OptionsButtonEventArgs e) =>
            {
                cellButton.Tag = true;
                AutoEnumRegistersHandler(new AutoEnumStruct()
                {
                    startIndex = 0,
                    increment = 1
                }, e);
            };
            cellButton.Value = obj.address.ToString();
            cellButton.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            row.Cells.Add(cellButton);
            if (forceAddress)
            {
                cellButton.ReadOnly = true;
            }
            // Bit
            cellText = new DataGridViewTextBoxCell();
            cellText.Value = obj.bit.ToString();
            cellText.MaxInputLength = MAX_STRING_LENGTH;
            cellText.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellText);
            if (obj.isFixed || obj.format != MBMObjectType.BITFIELDS)
            {
                cellText.ReadOnly = true;
            }
            if (obj.format != MBMObjectType.BITFIELDS)
            {
                cellText.Value = "-";
            }

            //RW            
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            cellCombo = JalvirixModbus.PopulateReadWriteComboBoxMBS(cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixModbus.GetRWFromIndexMBS(obj.readWrite);
            row.Cells.Add(cellCombo);
            if (obj.isFixed)
            {
                cellCombo.ReadOnly = true;
            }
        }

        /// <summary>
        /// Checks and adjusts a row in place after a cell change; newDataRow is the same object as
        /// oldDataRow, so every change lands on the returned row. isCorrect is only ever set to
        /// false, so the caller must set it to true beforehand. A bit must be all digits. An
        /// address must be all digits and at most MAX_ADDRESS_VALUE, so "20001" and "-5" both fail.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, int indexChanged, ref bool isCorrect)
        {
            DataGridViewRow newDataRow = oldDataRow;            
            int currentIndex = Convert.ToInt32(newDataRow.Cells[COL_CONFIGID].Value.ToString());
            newDataRow.Cells[COL_CONFIGID].ReadOnly = true;
            newDataRow.Cells[COL_ENABLED].ReadOnly = false;            
            string changedContent = "";
            if (indexChanged > 0 && indexChanged < columnsCount)
            {
                if (oldDataRow.Cells[indexChanged].Value != null)
                {
                    changedContent = oldDataRow.Cells[indexChanged].Value.ToString();
                }
            }
            if (indexChanged == COL_BIT)
            {
                if (oldDataRow.Cells[COL_BIT].Value == null || !System.Text.RegularExpressions.Regex.IsMatch(oldDataRow.Cells[COL_BIT].Value.ToString(), @"^\d+$"))
                {
                    isCorrect = false;
                }
            }
            if (indexChanged == COL_ADDRESS)
            {
                if (oldDataRow.Cells[COL_ADDRESS].Value == null || !System.Text.RegularExpressions.Regex.IsMatch(oldDataRow.Cells[COL_ADDRESS].Value.ToString(), @"^\d+$") || Convert.ToInt32(oldDataRow.Cells[COL_ADDRESS].Value.ToString()) > MAX_ADDRESS_VALUE)
                {
                    isCorrect = false;
                }
            }
            // A 1-bit length clears and locks the format and the bit. Because this runs before the
            // format check and on the same row, the "-" written here is what the next test reads,
            // so the bit stays locked.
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
            // Format text starting with "4" is the "4: BitFields" entry. It forces a locked length
            // of "16" and unlocks the bit, turning a "-" bit into "0". Any other format clears and
            // locks the bit.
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
                {
                    newDataRow.Cells[COL_BIT].Value = "0";
                }
            }
            return oldDataRow;
        }

        /// <summary>
        /// Checks the active objects in order and stops at the first problem. It returns the
        /// message and sets firstError to an offending config ID, or returns "0" when all pass. An
        /// object wider than 1 bit with no format reports its own ID; a clash reports the ID of the
        /// other object.
        /// </summary>
        internal string CheckProjectObjects(List<MBSObject> activeMBSElements, ref int firstError)
        {
            int counter;
            foreach(MBSObject obj in activeMBSElements)
            {
                if (obj.lenbits != 1 && obj.format == MBMObjectType.NO_FORMAT)
                {
                    firstError = obj.configID;
                    return "Please, select a valid format";
                }
                var address = obj.address;
                var lenBits = obj.lenbits;
                var format = obj.format;
                var bit = obj.bit;

                // For an object that is neither 32-bit nor a bitfield, any other object not 32
                // bits wide at the same address counts as a clash.
                if (lenBits != 32 && format != MBMObjectType.BITFIELDS)
                {
                    counter = activeMBSElements.FindIndex(x => x.lenbits != 32 && format != MBMObjectType.BITFIELDS && address == x.address && x.configID != obj.configID);
                    if (counter != -1)
                    {
                        firstError = activeMBSElements[counter].configID;
                        return "Address repeated";
                    }
                }
                else if (lenBits == 32 && format != MBMObjectType.BITFIELDS)
                {                    
                    // A 32-bit object covers its address and the next one. At address 100 it
                    // clashes with any other object at 100 or 101. A 32-bit object at 99 is caught
                    // when that object is checked, since 99 + 1 = 100.
                    counter = activeMBSElements.FindIndex(x => (address == x.address || address + 1 == x.address) && x.configID != obj.configID);
                    if (counter != -1)
                    {
                        firstError = activeMBSElements[counter].configID;
                        return "Address repeated";
                    }
                }
                else if (format == MBMObjectType.BITFIELDS)
                {
                    // Bitfield objects clash only with another bitfield at the same address and
                    // bit, so bits 0 and 1 of one register can coexist.
                    counter = activeMBSElements.FindIndex(x => format == x.format && address == x.address && bit == x.bit && x.configID != obj.configID);
                    if (counter != -1)
                    {
                        firstError = activeMBSElements[counter].configID;
                        return "Bit repeated for this address";
                    }
                }
            }
            return "0";
        }

        internal bool CheckMBSParams()
        {
            return true;
        }

        /// <summary>
        /// Caption of the tab that shows this protocol.
        /// </summary>
        public override string GetTabName()
        {
            return _myTabName;
        }

        /// <summary>
        /// Short prefix identifying this protocol.
        /// </summary>
        public override string GetPrefix()
        {
            return _myPrefix;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Shifts the config and external IDs of every object after list position offset by
        /// increment, leaving the objects up to offset unchanged. With offset 2 and increment 1,
        /// positions 3 onward gain one. A negative increment moves them down, and results are cast
        /// to short.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset+1; i < _mbsObjects.Count; i++)
            {
                int desiredConfigId = _mbsObjects[i].configID + increment;
                MBSObject tempObj = _mbsObjects[i];
                tempObj.configID = (short)desiredConfigId;
                tempObj.externalID = (short)desiredConfigId;
                _mbsObjects[i] = tempObj;
            }
        }

        /// <summary>
        /// Builds a new object from a row without adding it to the list. offsetColumn shifts every
        /// COL_* index, so the method can read rows where these columns start further right. The
        /// config and external IDs come from offsetCfgId, not from the row. Error objects are
        /// marked both fixed and virtual. Conversion lists start empty, and a "-" bit becomes -1.
        /// </summary>
        internal MBSObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false, bool isGeneral = false)
        {
            MBSObject mbsObject = new MBSObject();
            mbsObject.configID = (short)offsetCfgId;
            mbsObject.externalID = mbsObject.configID;
            mbsObject.isEnabled = Convert.ToBoolean(row.Cells[COL_ENABLED + offsetColumn].Value);
            mbsObject.readWrite = (MBSReadWrite)(JalvirixModbus.GetIndexFromString(row.Cells[COL_RW + offsetColumn].Value.ToString()));
            mbsObject.description = row.Cells[COL_DESCRIPTION + offsetColumn].Value.ToString();
            mbsObject.lenbits = JalvirixModbus.GetIndexFromString(row.Cells[COL_LENBITS + offsetColumn].Value.ToString());
            mbsObject.format = (MBMObjectType)JalvirixModbus.GetIndexFromString(row.Cells[COL_FORMAT + offsetColumn].Value.ToString());

            if (row.Cells[COL_BIT + offsetColumn].Value.ToString() == "-")
            {
                mbsObject.bit = -1;
            }
            else
            {
                mbsObject.bit = (short)Convert.ToInt32(row.Cells[COL_BIT + offsetColumn].Value);
            }
            mbsObject.address = (short)Convert.ToInt32(row.Cells[COL_ADDRESS + offsetColumn].Value);
            mbsObject.filterIDs = new List<ConversionID>();
            mbsObject.operationIDs = new List<ConversionID>();

            if (isError)
            {
                mbsObject.isFixed = true;
                mbsObject.isVirtual = true;
            }
            else
            {
                mbsObject.isFixed = false;
                mbsObject.isVirtual = false;
            }
            mbsObject.isGeneral = isGeneral;
            return mbsObject;
        }

        /// <summary>
        /// Adds a default signal under cfgID: enabled, 16 bits, format index 0, address 0, no bit
        /// (-1) and read/write 0. The row and isESF are not read. Any exception is logged and
        /// turned into a false result.
        /// </summary>
        internal bool ExtractObjectInfoFromESFRow(DataGridViewRow row, int cfgID, bool isESF, string description)
        {
            try
            {
                CreateMBSObject(cfgID, cfgID, description, true, 16,0 ,0 ,-1, 0, false, false, false);
                return true;
            }
            catch (Exception mbmException)
            {
                JalvirixLog.WriteError(mbmException);
                return false;
            }
        }

        internal void ReplaceObjectFromESFRow(DataGridViewRow row, int objectIndex, bool isESF)
        {
            MBSObject objectToModify = _mbsObjects[objectIndex];            
            _mbsObjects[objectIndex] = objectToModify;
        }


        internal void UpdateMBSParametersFromXBL(XBLNode mbsXBL)
        {

        }

        /// <summary>
        /// Only trigger and read-write signals accept writes.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_mbsObjects[index].readWrite == MBSReadWrite.TRIGGER || _mbsObjects[index].readWrite == MBSReadWrite.READWRITE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the index, description, format, address and read/write columns, each shifted by
        /// offset. The enabled, length and bit columns are left out.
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
        /// Address and enabled cells are always editable. Every other column with a non-negative
        /// index is refused for virtual objects. rowIndex is a position in _mbsObjects.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if(columnIndex == COL_ADDRESS || columnIndex == COL_ENABLED)
            {
                return true;
            }
            if(columnIndex >= 0 && _mbsObjects[rowIndex].isVirtual)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Renumbers the addresses of the selected cells. If any selected cell lies outside the
        /// address column, it returns false before anything is changed. Cells are handled top to
        /// bottom by row index, so a start of 100 with a step of 2 over three rows gives 100, 102
        /// and 104. The grid is refreshed through UpdateObjectInDataGridView for each one.
        /// </summary>
        internal bool AutoEnumRegisters(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> selectedCells = new List<DataGridViewCell>();
            foreach(DataGridViewCell cell in cellCollection)
            {
                if(cell.ColumnIndex != COL_ADDRESS + colOffset)
                {
                    return false;
                }
                else
                {
                    selectedCells.Add(cell);
                }
            }
            selectedCells = selectedCells.OrderBy(x => x.RowIndex).ToList();                        
            int currentValue = startIndex;
            for (int i=0; i< selectedCells.Count; i++)
            {
                // The object is found from the 1-based index shown in the row's first cell. This
                // relies on the list position equalling configID, as it does for lists numbered by
                // CreateMBSObject or kept in step by IncrementIdxConfig.
                int objIndex = Convert.ToInt32(selectedCells[i].OwningRow.Cells[0].Value) - 1;
                MBSObject tempObj = _mbsObjects[objIndex];
                tempObj.address = currentValue;
                _mbsObjects[objIndex] = tempObj;

                UpdateObjectInDataGridView(new CellModification()
                {
                   colIndex = COL_ADDRESS + colOffset,
                   newValue = tempObj.address.ToString(),
                   objIndex = -1,
                   rowIndex = selectedCells[i].RowIndex
                }, new EventArgs());
                currentValue += increment;
            }
            return true;
        }

        /// <summary>
        /// Copies the stored settings into the form controls. rtuDisabled forces TCP media,
        /// disables the media selector and also writes media = 1 back to this object. Several
        /// controls are set by index, so stored values must be valid positions in their combos.
        /// </summary>
        internal void LoadFormOptions(frmInternalMBS internalForm, bool rtuDisabled = false)
        {
            if (rtuDisabled)
            {
                internalForm.cb_media.SelectedIndex = 1;
                internalForm.cb_media.Enabled = false;
                media = 1;
            }
            else
            {
                internalForm.cb_media.SelectedIndex = media;
            }
            internalForm.cb_byteOrder.SelectedIndex = byteOrder;
            if(isUpdateCOV)
            {
                internalForm.rb_updateCOV.Checked = true;
                internalForm.rb_updateAlways.Checked = false;
            }
            else
            {
                internalForm.rb_updateCOV.Checked = false;
                internalForm.rb_updateAlways.Checked = true;
            }
            internalForm.cb_analogFormat.SelectedIndex = this.formatExtra;
            internalForm.cb_baudrate.Text = this.baudRate.ToString();
            internalForm.cb_dataBits.Text = this.dataBits.ToString();
            internalForm.cb_parity.SelectedIndex = this.parity;
            internalForm.cb_stopBits.Text = this.stopBits.ToString();
            internalForm.cb_conType.SelectedIndex = this.connectionType;
            internalForm.nb_slaveNumber.Value = this.slaveNumber;
            // Maps the serial settings to a preset: 8N1 gives 0, 8 data bits with parity 2 and 1
            // stop bit gives 1, parity 1 gives 2, and 8N2 gives 3. Any other combination leaves
            // the preset selection as it was.
            if (dataBits == 8 && parity == 0 && stopBits == 1)
            {
                internalForm.cb_dataType.SelectedIndex = 0;
            }
            else if (dataBits == 8 && parity == 2 && stopBits == 1)
            {
                internalForm.cb_dataType.SelectedIndex = 1;
            }
            else if (dataBits == 8 && parity == 1 && stopBits == 1)
            {
                internalForm.cb_dataType.SelectedIndex = 2;
            }
            else if (dataBits == 8 && parity == 0 && stopBits == 2)
            {
                internalForm.cb_dataType.SelectedIndex = 3;
            }
            internalForm.nb_tcpPort.Value = tcpPort;
            internalForm.nb_keepAlive.Value = keepAlive;
        }

        /// <summary>
        /// Summary views show the bit, format, address and read/write columns; every other column
        /// index returns false.
        /// </summary>
        internal bool VisibleSummaryCol(int index)
        {
            if (index == COL_BIT)
            {
                return true;
            }
            else if (index == COL_FORMAT)
            {
                return true;
            }
            else if (index == COL_ADDRESS)
            {
                return true;
            }
            else if (index == COL_BIT)
            {
                return true;
            }
            else if (index == COL_RW)                   
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the index column is sorted by number; every other column returns false.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_CONFIGID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts every value and leaves the message empty.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage)
        {
            errorMessage = "";
            return true;
        }
    }
}
