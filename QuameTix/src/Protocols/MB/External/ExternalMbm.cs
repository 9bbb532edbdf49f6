/*
 * Keeps a Modbus master configuration (RTU devices, TCP nodes holding devices, and a list of
 * register objects) and converts it between XML, data-grid rows and a binary XBL tree. Grid rows
 * are checked by CheckThisRow and CheckAllowedValue, stored by SaveThisRow or
 * ExtractObjectInfoFromRow, and rebuilt by PopulateRow in the order the COL_ constants fix. An
 * object names its device by a port (0 for RTU, n for the nth TCP node, -1 for none) plus a device
 * index. The grid shows this as a "<port>_<device>" string that helpers parse back. For export,
 * prefilled enabled lists pass through CreateEnabledDevicesList and SortMBMArray before
 * CreateExternalXBLNode reads them.
 */
using QuameTix.Common;
using QuameTix.Enums;
using QuameTix.JalvirixUtils;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.KNX;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Protocols.MB.External
{
    /// <summary>
    /// Overrides of ExternalProtocol here supply the settings form, grid columns, tab name, prefix,
    /// row checks and the XBL export.
    /// </summary>
    public class ExternalMbm : ExternalProtocol
    {
        /// <summary>
        /// Column positions of a Modbus row. GetExternalCols, PopulateRow and CheckThisExcelRow all
        /// rely on cells appearing in exactly this 0 to 10 order. CheckAllowedValue switches on the
        /// private constants, which a C# case label needs to be compile-time constants, while other
        /// code reads the same numbers through the public properties.
        /// </summary>
        private const int _COL_INDEX = 0;
        private const int _COL_DEVICE = 1;
        public int COL_INDEX { get { return _COL_INDEX; } }
        public int COL_DEVICE { get { return _COL_DEVICE; } }
        private const int _COL_SLAVENUM = 2;
        public int COL_SLAVENUM { get { return _COL_SLAVENUM; } }
        private const int _COL_READ = 3;
        public int COL_READ { get { return _COL_READ; } }
        private const int _COL_WRITE = 4;
        public int COL_WRITE { get { return _COL_WRITE; } }
        private const int _COL_DATA_LENGTH = 5;
        public int COL_DATALENGTH { get { return _COL_DATA_LENGTH; } }
        private const int _COL_FORMAT = 6;
        public int COL_FORMAT { get { return _COL_FORMAT; } }
        private const int _COL_BYTEORDER = 7;
        public int COL_BYTEORDER { get { return _COL_BYTEORDER; } }
        private const int _COL_ADDRESS = 8;
        public int COL_ADDRESS { get { return _COL_ADDRESS; } }
        private const int _COL_BIT = 9;
        public int COL_BIT { get { return _COL_BIT; } }
        /// <summary>
        /// Also used by GetTCPNodeTreeNode as the number of characters a node description is cut
        /// to.
        /// </summary>
        private const int _COL_BITLENGHT = 10;
        public int COL_BITLENGHT { get { return _COL_BITLENGHT; } }

        //Auxiliar constants
        public const int MAX_STRING_LENGTH = 128;
        /// <summary>
        /// Upper bound for a register address, the top of the 16-bit Modbus range. SortMBMArray
        /// also stores it as a device's first index when the device has no read objects, pairing it
        /// with a last index of 0 to mark an empty range.
        /// </summary>
        private const int MAX_ADDRESS_VALUE = 65535;

        /// <summary>
        /// Device part of the combo strings that mark a broadcast target, as in "RTU_Broadcast".
        /// Such a selection resolves to device index -1 with isBroadcast set.
        /// </summary>
        private const string BROADCAST_DEVICE_STRING = "Broadcast";

        /// <summary>
        /// Settings form. It is replaced by every GetMyForm call and stays null when the
        /// constructor is told not to build one.
        /// </summary>
        private frmExternalMBM _myForm;
        /// <summary>
        /// Every object in grid order. MoveRowByOne keeps configID equal to the list position when
        /// it swaps neighbours.
        /// </summary>
        public List<MbmObject> _mbmObjects;
        /// <summary>
        /// Objects chosen for export. The constructor does not create this or the other _enabled
        /// lists, so they must be assigned before CreateEnabledDevicesList, SortMBMArray or
        /// CreateExternalXBLNode run. Those methods rewrite port and device fields and replace the
        /// lists.
        /// </summary>
        public List<MbmObject> _enabledMbmObjects;
        public List<MbmObject> _mbmObjectsForRestore;
        public List<MbmDevice> _rtuDevices;
        public List<MbmTcpNode> _tcpNodes;
        /// <summary>
        /// Flat list of exported devices. RTU devices carry NodeIndex 0 and TCP devices the
        /// compacted port number CreateEnabledDevicesList gives their node. Each device's Index
        /// equals its position here.
        /// </summary>
        public List<MbmDevice> _enabledDevices;
        /// <summary>
        /// Virtual objects reporting errors. A device's ErrExternalID is taken from the one
        /// matching its port and device index, and one on RTU port 0 with device index -1 sets
        /// idxPollReadSignal.
        /// </summary>
        public List<MbmObject> _enabledMBMErrorObjects;
        /// <summary>
        /// TCP nodes kept for export, in compacted port order, so CreateTCPNodesXBLNode can index
        /// it with port minus one.
        /// </summary>
        public List<MbmTcpNode> _enabledTCPNodes;
        /// <summary>
        /// Incremented once for each object parsed from XML or imported from a legacy file.
        /// </summary>
        public int objectsCount;
        /// <summary>
        /// Poll records for export; when the list is null, CreatePollRecordsNode writes nothing.
        /// </summary>
        public List<PollRecord> _enabledPollRecords;

        #region dataGridViewColumns

        /// <summary>
        /// Grid columns created once by InitializeDataColumns and handed out by GetExternalCols.
        /// </summary>
        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_device;
        private DataGridViewColumn ch_slaveNum;
        private DataGridViewColumn ch_write;
        private DataGridViewColumn ch_read;
        private DataGridViewColumn ch_format1;
        private DataGridViewColumn ch_format2;
        private DataGridViewColumn ch_format3;
        private DataGridViewColumn ch_address;
        private DataGridViewColumn ch_bit;
        private DataGridViewColumn ch_bitLenght;

        /// <summary>
        /// Returned by GetTabName and GetPrefix. The prefix also opens the value lines built by
        /// CreateExternalUpdateValueLine and CreateExternalAskValueLine.
        /// </summary>
        private string _myTabName = "Modbus Master";
        private string _myPrefix = "MM";

        #endregion dataGridViewColumns

        //Protocol parameters
        public int media;
        public int baudRate;
        public int dataBits;
        public int parity;
        public int stopBits;
        /// <summary>
        /// Written as a 4-byte value in the RTU config node and shown in a numeric box on the form.
        /// </summary>
        public int timeInterFrame;
        /// <summary>
        /// Only added to the XBL tree when nonzero.
        /// </summary>
        public float deadband;
        public bool enabledPollRecords;
        public bool pollRecordMissReg;
        public int pollRecordMaxReg;
        public bool pollAfterWrite;
        public bool pollEnableReadSignal;
        /// <summary>
        /// External ID written into the RTU config node unless it is -1. CreateEnabledDevicesList
        /// sets it from an RTU error object that has no device.
        /// </summary>
        public int idxPollReadSignal;
        public bool useLinkTablesidxPollReadSignal;
        private Internal_Protocol _internalProtocol;

        /// <summary>
        /// Must match the number of COL_ positions and the cells PopulateRow adds;
        /// CheckThisExcelRow rejects rows of any other width.
        /// </summary>
        public int columnsCount = 11;
        public int maxObjects = -1;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ExternalMbm(Internal_Protocol internalProtocol, bool initilizeForm = true)
        {
            // With initilizeForm false no form is built here, though GetMyForm still creates one
            // on request. Only the editable lists are created below; the _enabled lists stay null
            // until assigned. InitializeDataColumns then builds the columns once per instance.
            if (initilizeForm)
            {
                _myForm = new frmExternalMBM();
            }

            //initialize arrays
            _mbmObjects = new List<MbmObject>();
            _rtuDevices = new List<MbmDevice>();
            _tcpNodes = new List<MbmTcpNode>();

            // In this class the internal protocol is only passed on to the form in
            // LoadFormOptions.
            _internalProtocol = internalProtocol;

            //initialize datagridviews columns
            InitializeDataColumns();
        }

        #region Methods

        public override System.Windows.Forms.Form GetMyForm()
        {
            // A fresh form is created on each call and the previous _myForm reference is dropped.
            _myForm = new frmExternalMBM();
            return _myForm;
        }

        public override List<DataGridViewColumn> GetExternalCols()
        {
            // Order follows the COL_ constants, from 0 for index through 10 for bit length. The
            // length, format and byte-order columns are ch_format1, ch_format2 and ch_format3.
            // Reordering this list without also changing the constants and PopulateRow would put
            // cell values under the wrong headers. The list is new on each call, but the column
            // objects in it are the ones created in the constructor.
            return new List<DataGridViewColumn>()
                {
                    ch_index,
                    ch_device,
                    ch_slaveNum,
                    ch_read,
                    ch_write,
                    ch_format1,
                    ch_format2,
                    ch_format3,
                    ch_address,
                    ch_bit,
                    ch_bitLenght
                };
        }

        public void InitializeDataColumns()
        {
            // One text-box cell serves as the template for every column, so all new cells start as
            // text boxes. PopulateRow then adds combo and button cells explicitly.
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            ch_index = new DataGridViewColumn();
            ch_index.Name = Properties.Resources.mbm_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            // Typed as unsigned so the automatic sort orders index values numerically.
            ch_index.ValueType = typeof(System.UInt32);
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false; //Hidden by default
            ch_index.CellTemplate = cell;
            ch_index.ToolTipText = Properties.Resources.mbm_indexTooltip;

            ch_device = new DataGridViewColumn();
            ch_device.Name = Properties.Resources.mbm_device;
            ch_device.Width = 140;
            ch_device.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_device.Visible = true;
            ch_device.CellTemplate = cell;
            ch_device.ToolTipText = Properties.Resources.mbm_deviceTooltip;

            ch_slaveNum = new DataGridViewColumn();
            ch_slaveNum.Name = Properties.Resources.mbm_slaveNum;
            ch_slaveNum.Width = 140;
            ch_slaveNum.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_slaveNum.Visible = true;
            ch_slaveNum.CellTemplate = cell;
            ch_slaveNum.ToolTipText = Properties.Resources.mbm_slaveNumTooltip;

            ch_read = new DataGridViewColumn();
            ch_read.Name = Properties.Resources.mbm_read;
            ch_read.Width = 150;
            ch_read.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_read.Visible = true;
            ch_read.CellTemplate = cell;
            ch_read.ToolTipText = Properties.Resources.mbm_readTooltip;

            ch_write = new DataGridViewColumn();
            ch_write.Name = Properties.Resources.mbm_write;
            ch_write.Width = 150;
            ch_write.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_write.Visible = true;
            ch_write.CellTemplate = cell;
            ch_write.ToolTipText = Properties.Resources.mbm_writeTooltip;

            ch_format1 = new DataGridViewColumn();
            ch_format1.Name = Properties.Resources.mbm_lenBits;
            ch_format1.Width = 55;
            ch_format1.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_format1.Visible = true;
            ch_format1.CellTemplate = cell;
            ch_format1.ToolTipText = Properties.Resources.mbm_lenBitsTooltip;

            ch_format2 = new DataGridViewColumn();
            ch_format2.Name = Properties.Resources.mbm_format;
            ch_format2.Width = 100;
            ch_format2.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_format2.Visible = true;
            ch_format2.CellTemplate = cell;
            ch_format2.ToolTipText = Properties.Resources.mbm_formatTooltip;

            ch_format3 = new DataGridViewColumn();
            ch_format3.Name = Properties.Resources.mbm_byteOrder;
            ch_format3.Width = 65;
            ch_format3.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_format3.Visible = true;
            ch_format3.CellTemplate = cell;
            ch_format3.ToolTipText = Properties.Resources.mbm_byteOrderTooltip;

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
            ch_bit.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bit.Visible = false; //Hidden by default
            ch_bit.CellTemplate = cell;
            ch_bit.ToolTipText = Properties.Resources.mbm_bitTooltip;

            ch_bitLenght = new DataGridViewColumn();
            ch_bitLenght.Name = Properties.Resources.mbm_numOfBits;
            ch_bitLenght.Width = 35;
            ch_bitLenght.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bitLenght.Visible = false; //Hidden by default
            ch_bitLenght.CellTemplate = cell;
            ch_bitLenght.ToolTipText = Properties.Resources.mbm_numOfBitsTooltip;
        }

        /// <summary>
        /// Raised by AutoEnumRegisters for each address it rewrites. A CellModificationModel is
        /// passed as the sender rather than the source object.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        /// <summary>
        /// Raised when the address cell's button is clicked. An AutoEnumStruct is passed as the
        /// sender, carrying start 0, increment 1 and the address ceiling.
        /// </summary>
        public event EventHandler AutoEnumRegistersHandler;

        /// <summary>
        /// Copies the settings into the form and builds its device tree. autoCheckNode is held true
        /// only while the tree is filled and is reset at the end.
        /// </summary>
        internal void LoadFormOptions(frmExternalMBM externalForm)
        {
            // ToList gives the form its own lists, so adding or removing entries there does not
            // change _rtuDevices or _tcpNodes.
            externalForm.InitializeDevicesArray(_rtuDevices.ToList(), _tcpNodes.ToList());
            externalForm.InitializeInternalProtocol(_internalProtocol);
            externalForm.autoCheckNode = true;

            externalForm.cb_baudrate.Text = baudRate.ToString();
            externalForm.cb_dataBits.Text = dataBits.ToString();
            externalForm.cb_parity.SelectedIndex = parity;
            externalForm.cb_stopBits.Text = stopBits.ToString();
            externalForm.nb_timeInterFrame.Value = timeInterFrame;
            externalForm.cb_enablePollRecords.Checked = enabledPollRecords;
            externalForm.cb_addReadSignal.Checked = pollEnableReadSignal;
            externalForm.cb_pollAfterWrite.Checked = pollAfterWrite;
            // The float deadband goes into the numeric box as a decimal.
            externalForm.nb_deadband.Value = (decimal)deadband;

            // Maps the serial framing to the shortcut combo. Eight data bits with parity 0 and 1
            // stop bit selects entry 0, parity 2 selects entry 1, parity 1 selects entry 2, and
            // parity 0 with 2 stop bits selects entry 3. Any other mix leaves the combo selection
            // as it was.
            if (dataBits == 8 && parity == 0 && stopBits == 1)
            {
                externalForm.cb_dataType.SelectedIndex = 0;
            }
            else if (dataBits == 8 && parity == 2 && stopBits == 1)
            {
                externalForm.cb_dataType.SelectedIndex = 1;
            }
            else if (dataBits == 8 && parity == 1 && stopBits == 1)
            {
                externalForm.cb_dataType.SelectedIndex = 2;
            }
            else if (dataBits == 8 && parity == 0 && stopBits == 2)
            {
                externalForm.cb_dataType.SelectedIndex = 3;
            }

            // The tree is rebuilt from scratch each time.
            externalForm.tv_devices.Nodes.Clear();

            // Root node 0 holds the RTU devices and TCP nodes are added after it, so every tree
            // index from 1 up is a TCP node. The loops below rely on that when greying one side.
            externalForm.tv_devices.Nodes.Add("RTU Node");

            foreach (MbmDevice dev in _rtuDevices)
            {
                // The TreeNode's Checked mirrors the device's Enabled flag. SetChecked then sets
                // the tri-state view's own check state to match.
                TreeNode newTvNode = GetDeviceTreeNode(dev);
                externalForm.tv_devices.Nodes[0].Nodes.Add(newTvNode);
                //Set the checkbox
                if (newTvNode.Checked) //If device enabled
                {
                    externalForm.tv_devices.SetChecked(newTvNode, TriStateTreeView.CheckState.Checked);
                }
                else //If device disabled
                {
                    externalForm.tv_devices.SetChecked(newTvNode, TriStateTreeView.CheckState.Unchecked);
                }
            }

            foreach (MbmTcpNode node in _tcpNodes)
            {
                TreeNode newTvNode = GetTCPNodeTreeNode(node);
                // Device nodes go under their TCP node before the TCP node joins the tree.
                foreach (MbmDevice dev in node.ContainedDevices)
                {
                    TreeNode devTvNode = GetDeviceTreeNode(dev);
                    newTvNode.Nodes.Add(devTvNode);

                    //Set the checkbox
                    if (devTvNode.Checked) //If device enabled
                    {
                        externalForm.tv_devices.SetChecked(devTvNode, TriStateTreeView.CheckState.Checked);
                    }
                    else //If device disabled
                    {
                        externalForm.tv_devices.SetChecked(devTvNode, TriStateTreeView.CheckState.Unchecked);
                    }
                }
                externalForm.tv_devices.Nodes.Add(newTvNode);
            }

            // Media 0 is RTU only: TCP branches are greyed and collapsed, the node buttons are
            // hidden, and the RTU root is selected.
            if (media == 0)
            {
                externalForm.rb_typeRTU.Checked = true;
                externalForm.l_devicestitle.Text = Resources.l_devices_RTU;

                foreach (TreeNode n in externalForm.tv_devices.Nodes)
                {
                    if (n.Index != 0)
                    {
                        n.ForeColor = SystemColors.GrayText;
                        n.Collapse();
                    }
                }
                externalForm.b_addTCPNode.Visible = false;
                externalForm.b_deleteTCPNode.Visible = false;

                externalForm.tv_devices.Nodes[0].ForeColor = Color.Black;
                externalForm.tv_devices.Nodes[0].Expand();
                externalForm.tv_devices.SelectedNode = externalForm.tv_devices.Nodes[0];
            }
            else if (media == 1)
            {
                // Media 1 is TCP only: the RTU root is greyed and collapsed, and the TCP branches
                // are expanded and shown in normal colour.
                externalForm.l_devicestitle.Text = Resources.l_devices_TCP;
                foreach (TreeNode n in externalForm.tv_devices.Nodes)
                {
                    if (n.Index != 0)
                    {
                        n.ForeColor = Color.Black;
                        n.Expand();
                    }
                }
                externalForm.b_addTCPNode.Visible = true;
                externalForm.b_deleteTCPNode.Visible = true;

                externalForm.tv_devices.Nodes[0].ForeColor = SystemColors.GrayText;
                externalForm.tv_devices.Nodes[0].Collapse();
                externalForm.tv_devices.SelectedNode = null;
                externalForm.rb_typeTCP.Checked = true;
            }
            else
            {
                // Any other media value is the mixed mode. Every branch is shown in normal colour
                // and the TCP node buttons are available, but expansion and selection are left as
                // they are.
                externalForm.l_devicestitle.Text = Resources.l_devices_BOTH;
                foreach (TreeNode n in externalForm.tv_devices.Nodes)
                {
                    if (n.Index != 0)
                    {
                        n.ForeColor = Color.Black;
                    }
                }
                externalForm.tv_devices.Nodes[0].ForeColor = Color.Black;
                externalForm.b_addTCPNode.Visible = true;
                externalForm.b_deleteTCPNode.Visible = true;
                externalForm.rb_typeBoth.Checked = true;
            }
            externalForm.autoCheckNode = false;
        }

        /// <summary>
        /// Validates a pasted or imported row cell by cell through CheckAllowedValue and returns
        /// the first failure with its column. When all cells pass, errorColumn is -1 and the result
        /// is OK. Each cell's Value must be non-null, because ToString is called on it.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage, out int errorColumn)
        {
            errorMessage = "";

            // A row with the wrong cell count reports column 0 without checking any values.
            if (tempRow.Cells.Count != columnsCount)
            {
                errorColumn = 0;
                return RowValidation.ERROR;
            }

            RowValidation rowError;

            MbmObjectType? signalFormat = null;

            for (int i = 0; i < columnsCount; i++)
            {
                errorColumn = i;

                //Get tested cell contents
                string cellContents = tempRow.Cells[i].Value.ToString();

                // Until the format column is reached, an empty list is passed, and
                // CheckAllowedValue appends the parsed format to it at column 6. From then on the
                // format is passed in. The bit and bit-count columns that follow are then checked
                // with bitfield rules when the format is BITFIELDS, and must be a dash otherwise.
                if (!signalFormat.HasValue)
                {
                    List<object> auxColTypes = new List<object>();
                    if (!CheckAllowedValue(i, cellContents, out errorMessage, out rowError, auxColTypes))
                    {
                        return rowError;
                    }
                    else if (auxColTypes.Count > 0)
                    {
                        signalFormat = (MbmObjectType)auxColTypes[0];
                    }
                }
                else if (!CheckAllowedValue(i, cellContents, out errorMessage, out rowError, new List<object>() { signalFormat }))
                {
                    return rowError;
                }
            }

            errorColumn = -1;
            return RowValidation.OK;
        }

        /// <summary>
        /// Creates the XBL array for the external protocol from the different xml nodes previously created (RTU configuration and TCP configuration)
        /// </summary>
        /// <returns></returns>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            // Writes the top node with children in a fixed order: media, optional deadband, RTU
            // config, RTU devices, poll-records flag, TCP nodes, signals and poll records. Helpers
            // with nothing to write return null and their child is left out. It reads the enabled
            // lists and device register ranges, so CreateEnabledDevicesList and SortMBMArray must
            // have run first. Any exception is logged and gives a false return with a null node.
            messageError = "";
            try
            {
                //Create the main node
                externalNode = new XblNode(6, 0, null, true);

                int auxMedia = media;
                // A mixed configuration whose enabled devices all sit on one side is exported as
                // that side alone. With 0 RTU and 3 TCP devices auxMedia becomes 1; with 2 RTU and
                // 0 TCP it becomes 0. With devices on both sides, or on neither, it stays as
                // configured.
                if (media == (int)Media.HYBRID)
                {
                    // NodeIndex 0 marks RTU devices; every other value is a TCP port.
                    int numEnabledRtu = _enabledDevices.Where(x => x.NodeIndex == 0).ToList().Count;
                    int numEnabledTCP = _enabledDevices.Where(x => x.NodeIndex != 0).ToList().Count;

                    
                    if (numEnabledRtu == 0 && numEnabledTCP != 0) //Enable TCP
                    {
                        auxMedia = 1;
                    }
                    else if (numEnabledRtu != 0 && numEnabledTCP == 0) //Enabled RTU
                    {
                        auxMedia = 0;
                    }
                }

                //Create the media node
                byte[] aux = new byte[1];
                aux[0] = Convert.ToByte(auxMedia);
                XblNode mediaNode = new XblNode(1, 1, aux, false);
                externalNode.Items.Add(mediaNode);

                if (deadband != 0.0f)
                {
                    // The float's four bytes go in host byte order, unlike the integer fields
                    // elsewhere, which are byte-reversed first.
                    var deadbandNode = new XblNode(8, (uint)BitConverter.GetBytes(deadband).Length, BitConverter.GetBytes(deadband), false);
                    externalNode.Items.Add(deadbandNode);
                }

                //Create RTU config node
                XblNode rtuConfigNode = CreateRTUConfigNode();

                if (rtuConfigNode != null)
                {
                    externalNode.Items.Add(rtuConfigNode);
                }

                //Create RTU Devices node
                XblNode rtuDevicesNode = CreateRTUDevicesXBLNode();
                if (rtuDevicesNode != null)
                {
                    externalNode.Items.Add(rtuDevicesNode);
                }
                //pollRecords node:
                aux = new byte[1];
                // Always written as a single 0 or 1 byte, even when poll records are disabled.
                aux[0] = Convert.ToByte(enabledPollRecords);
                XblNode pollRecordsEn = new XblNode(4, 1, aux, false); //Generates Modbus simple query commands
                externalNode.Items.Add(pollRecordsEn);

                //Create TCP Nodes
                XblNode tcpNodesNode = CreateTCPNodesXBLNode();

                if (tcpNodesNode != null)
                {
                    externalNode.Items.Add(tcpNodesNode);
                }

                //Create signals node
                XblNode mbmSignalsNode = CreateSignalsNode();

                if (mbmSignalsNode != null)
                {
                    externalNode.Items.Add(mbmSignalsNode);
                }

                //Create pollRecords node
                XblNode pollRecordsNode = CreatePollRecordsNode();

                if (pollRecordsNode != null)
                {
                    externalNode.Items.Add(pollRecordsNode);
                }
                // Recomputes the top node's length and data from the children added above, so it
                // has to run after the last child is attached.
                XBLParser.UpdateNodeLenghtAndData(ref externalNode);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                externalNode = null;
                messageError = Properties.Resources.error_createExternalXBLNode;
                return false;
            }
        }
        /// <summary>
        /// Generates all the device arrays and inserts the correct ID of the mbm signal
        /// </summary>
        internal void CreateEnabledDevicesList()
        {
            // Builds _enabledDevices from devices that have at least one enabled object, and
            // rewrites object references to match. RTU devices, skipped in TCP-only mode, take the
            // next position first. TCP nodes, skipped in RTU-only mode, are then renumbered from
            // port 1. Objects and error objects are replaced by copies carrying the new device
            // index and port. Index values equal positions only if _enabledDevices starts empty.
            if (media != (int)Media.TCP)
            {
                for (int i = 0; i < _rtuDevices.Count; i++)
                {
                    // An RTU device is exported only if some enabled object on port 0 points at
                    // it. Devices with nothing to poll or write are left out.
                    if (_enabledMbmObjects.FindIndex(x => x.port == 0 && x.deviceIndex == i) != -1)
                    {
                        MbmDevice newDev = new MbmDevice(_rtuDevices[i]);

                        for (int j = 0; j < _enabledMbmObjects.Count; j++)
                        {
                            if (_enabledMbmObjects[j].port == 0 && _enabledMbmObjects[j].deviceIndex == i)
                            {
                                var newObj = new MbmObject(_enabledMbmObjects[j]);
                                // The new index is the device's future position, which is never
                                // greater than its original position i. Later passes look for
                                // larger i, so they never match an object already rewritten here.
                                newObj.deviceIndex = _enabledDevices.Count;
                                _enabledMbmObjects[j] = newObj;
                            }
                        }

                        for (int j = 0; j < _enabledMBMErrorObjects.Count; j++)
                        {
                            if (_enabledMBMErrorObjects[j].port == 0 && _enabledMBMErrorObjects[j].deviceIndex == i)
                            {
                                var newObj = new MbmObject(_enabledMBMErrorObjects[j]);
                                newObj.deviceIndex = _enabledDevices.Count;
                                _enabledMBMErrorObjects[j] = newObj;
                                // If several error objects match the device, the last one decides
                                // ErrExternalID.
                                newDev.ErrExternalID = newObj.externalID;
                            }
                            else if (_enabledMBMErrorObjects[j].port == 0 && _enabledMBMErrorObjects[j].deviceIndex == -1)
                            {
                                // An RTU error object with no device becomes the poll read signal.
                                // This happens only while some enabled RTU device is being
                                // processed.
                                idxPollReadSignal = _enabledMBMErrorObjects[j].externalID;
                            }
                        }

                        newDev.Index = _enabledDevices.Count;
                        _enabledDevices.Add(newDev);
                    }
                }
            }

            if (media != (int)Media.RTU)
            {
                // The rewritten objects go into copies while the searches below keep reading the
                // original lists. Within one node the port can stay the same, and a new device
                // index (the count of devices so far) could equal a later device's position j. For
                // example, with two RTU devices enabled, device 0 of the first node gets index 2
                // and would match device 2 again if written in place.
                var tempMbmObjects = _enabledMbmObjects.ToList().ToList();
                var tempErrorObjects = _enabledMBMErrorObjects.ToList().ToList();

                int tcpPortIndex = 1;
                for (int i = 0; i < _tcpNodes.Count; i++)
                {
                    bool isThisNodeEnabled = false;
                    for (int j = 0; j < _tcpNodes[i].ContainedDevices.Count; j++)
                    {
                        if (_enabledMbmObjects.FindIndex(x => x.port - 1 == i && x.deviceIndex == j) != -1)
                        {
                            isThisNodeEnabled = true;
                            MbmDevice newDev = new MbmDevice(_tcpNodes[i].ContainedDevices[j]);
                            // All devices of one node share the port number the node will receive
                            // if it is kept.
                            newDev.NodeIndex = tcpPortIndex;
                            newDev.Index = _enabledDevices.Count;
                            for (int q = 0; q < _enabledMbmObjects.Count; q++)
                            {
                                if (_enabledMbmObjects[q].port - 1 == i && _enabledMbmObjects[q].deviceIndex == j)
                                {
                                    var newObj = new MbmObject(_enabledMbmObjects[q]);
                                    newObj.port = tcpPortIndex;
                                    newObj.deviceIndex = _enabledDevices.Count;
                                    tempMbmObjects[q] = newObj;
                                }
                            }

                            for (int q = 0; q < _enabledMBMErrorObjects.Count; q++)
                            {
                                if (_enabledMBMErrorObjects[q].port - 1 == i && _enabledMBMErrorObjects[q].deviceIndex == j)
                                {
                                    var newObj = new MbmObject(_enabledMBMErrorObjects[q]);
                                    newObj.port = tcpPortIndex;
                                    newObj.deviceIndex = _enabledDevices.Count;
                                    tempErrorObjects[q] = newObj;
                                    newDev.ErrExternalID = newObj.externalID;
                                }
                            }
                            _enabledDevices.Add(newDev);
                        }
                    }

                    // A node is kept if any of its devices was enabled, or if an enabled broadcast
                    // object targets its original port. Only then does the counter advance, so
                    // ports stay contiguous. For example, of three nodes, if the first and third
                    // qualify they become ports 1 and 2, and each kept node's Index is its port
                    // minus one.
                    if (isThisNodeEnabled || _enabledMbmObjects.FindIndex(x=> x.isBroadcast && x.port == i+1 ) != -1)
                    {
                        MbmTcpNode newTcpNode = _tcpNodes[i];
                        newTcpNode.Index = tcpPortIndex - 1;
                        _enabledTCPNodes.Add(newTcpNode);
                        tcpPortIndex++;
                    }
                }
                // Replaces the lists with the rewritten copies. Objects that matched no device,
                // such as broadcasts, keep their original port and index.
                _enabledMbmObjects = tempMbmObjects.ToList().ToList();
                _enabledMBMErrorObjects = tempErrorObjects.ToList().ToList();
            }
        }
        /// <summary>
        /// Creates the XBLNode for the RTU configuration
        /// </summary>
        /// <returns></returns>
        private XblNode CreateRTUConfigNode()
        {
            // Serial settings for the RTU bus. They are written only when the mode includes RTU
            // and there is an enabled RTU device or an RTU broadcast object; otherwise null is
            // returned.
            if (media == (int)Media.TCP) //If the mode is only TCP, there's no RTU config!!
            {
                return null;
            }

            List<MbmDevice> RTUEnabledDeviceTemp = _enabledDevices.Where(x => x.NodeIndex == 0).ToList();

            bool containsBroadcast = (_enabledMbmObjects.FindIndex(x => x.port == 0 && x.isBroadcast) != -1);

            if (RTUEnabledDeviceTemp.Count == 0 && !containsBroadcast)                          //If no Enabled RTU devices, skip the node
            {
                return null;
            }

            XblNode configNode = new XblNode(2, 0, null, true);
            // Baud rate and inter-frame time are 4-byte unsigned values byte-reversed before
            // BitConverter, which on a little-endian host yields big-endian bytes: 9600 becomes 00
            // 00 25 80.
            XblNode baudNode = new XblNode(1, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)baudRate)), false);
            configNode.Items.Add(baudNode);

            byte[] aux = new byte[1];
            // Data bits, parity, stop bits and the poll-after-write flag each keep only the first
            // byte of BitConverter's output, the low byte on a little-endian host.
            aux[0] = BitConverter.GetBytes(dataBits)[0];
            XblNode bitsNode = new XblNode(2, 1, aux, false);
            configNode.Items.Add(bitsNode);

            aux = new byte[1];
            aux[0] = BitConverter.GetBytes(parity)[0];
            XblNode parityNode = new XblNode(3, 1, aux, false);
            configNode.Items.Add(parityNode);

            aux = new byte[1];
            aux[0] = BitConverter.GetBytes(stopBits)[0];
            XblNode stopNode = new XblNode(4, 1, aux, false);
            configNode.Items.Add(stopNode);

            XblNode timeInterFrameNode = new XblNode(5, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)timeInterFrame)), false);
            configNode.Items.Add(timeInterFrameNode);

            aux = new byte[1];
            aux[0] = BitConverter.GetBytes(pollAfterWrite)[0];
            XblNode pollAfterWriteNode = new XblNode(6, 1, aux, false);
            configNode.Items.Add(pollAfterWriteNode);

            if (idxPollReadSignal != -1)
            {
                // The ID bytes and their length come from GetExternalIdBytes, which also takes the
                // link-tables flag.
                byte[] b = JalvirixBinaryOps.GetExternalIdBytes((idxPollReadSignal), useLinkTablesidxPollReadSignal);
                XblNode pollReadSignalNode = new XblNode(7, (UInt32)b.Length, b, false);
                configNode.Items.Add(pollReadSignalNode);
            }

            XBLParser.UpdateNodeLenghtAndData(ref configNode);

            return configNode;
        }

        /// <summary>
        /// Creates the devices array XBL Node
        /// </summary>
        /// <returns></returns>
        private XblNode CreateRTUDevicesXBLNode()
        {
            // Writes one array element per enabled RTU device with slave number, optional timeout,
            // register range and optional error ID. An RTU broadcast with no enabled device gets a
            // placeholder element instead. With neither, the node is skipped.
            if (media == (int)Media.TCP) //If the mode is only TCP, there's no RTU device config!!
            {
                return null;
            }

            byte[] aux;

            //Create the node
            XblNode devicesNode = new XblNode(3, 0, null, true);

            List<MbmDevice> RTUDeviceTemp;
            // Filtering on NodeIndex 0 keeps the RTU devices in their _enabledDevices order, where
            // CreateEnabledDevicesList placed them first.
            RTUDeviceTemp = _enabledDevices.Where(x => x.NodeIndex == 0).ToList();

            XblArray devicesArray = new XblArray(1, 0, null, true, RTUDeviceTemp.Count);

            //Create for each device
            for (int i = 0; i < RTUDeviceTemp.Count; i++)
            {
                devicesArray.items[i] = new List<XblElement>(); //Create the child list

                //Node 1
                aux = new byte[1];
                // The slave number is one byte, the first byte of the ushort (its low byte on a
                // little-endian host), so slave 247 is stored as F7.
                System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)RTUDeviceTemp[i].SlaveIndex), 0, aux, 0, 1);
                XblNode slaveIndexNode = new XblNode(1, (uint)aux.Length, aux, false);
                devicesArray.items[i].Add(slaveIndexNode);

                // A zero timeout leaves the timeout child out entirely.
                if (RTUDeviceTemp[i].Timeout != 0)
                {
                    aux = new byte[2];
                    System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)RTUDeviceTemp[i].Timeout)), 0, aux, 0, 2);
                    XblNode timeoutNode = new XblNode(2, (uint)aux.Length, aux, false);
                    devicesArray.items[i].Add(timeoutNode);
                }

                // Four bytes hold the first and last index, each big-endian. These are positions
                // in the sorted object list set by SortMBMArray: a device whose read objects sit
                // at 4 to 9 writes 00 04 00 09, and a device with no read objects yields FF FF 00
                // 00.
                aux = new byte[4];
                //First register (the first two bytes)
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)RTUDeviceTemp[i].FirstIndex)), 0, aux, 0, 2);
                //Last register (the last two bytes)
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)RTUDeviceTemp[i].LastIndex)), 0, aux, 2, 2);
                XblNode registerIndex = new XblNode(3, (uint)aux.Length, aux, false);
                devicesArray.items[i].Add(registerIndex);
                if (RTUDeviceTemp[i].ErrExternalID != -1)
                {
                    byte[] b = JalvirixBinaryOps.GetExternalIdBytes(_enabledDevices[i].ErrExternalID,_enabledDevices[i].UseLinkTables);
                    XblNode errIDNode = new XblNode(4, (UInt32)b.Length, b, false);
                    devicesArray.items[i].Add(errIDNode);
                }


                // Each array element's length and data are updated right after its children are
                // added, before the next element is started.
                XBLParser.UpdateArrayLenghtAndData(ref devicesArray, i);
            }



            // The array was sized by the device count, so zero length means no enabled RTU device.
            if (devicesArray.items.Length == 0)
            {
                bool containsBroadcast = (_enabledMbmObjects.FindIndex(x => x.port == 0 && x.isBroadcast) != -1);
                if (containsBroadcast) //If there is a device defined in the node with Broadcast enabled, create the config node
                {
                    // The placeholder uses slave 1, a fixed timeout and the FF FF 00 00 range, the
                    // same empty-range marker SortMBMArray gives devices without read objects.
                    devicesArray = new XblArray(1, 0, null, true, 1);

                    devicesArray.items[0] = new List<XblElement>(); //Create the child list

                    //Node 1
                    XblNode slaveIndexNode = new XblNode(1, 1, new byte[] { 1 }, false);
                    devicesArray.items[0].Add(slaveIndexNode);

                    //Node 2
                    XblNode timeoutNode = new XblNode(2, 2, new byte[] { 0x03, 0xe8 }, false);
                    devicesArray.items[0].Add(timeoutNode);

                    //Node 3
                    XblNode registerIndex = new XblNode(3, 4, new byte[] { 0xff, 0xff, 0x00, 0x00 }, false);
                    devicesArray.items[0].Add(registerIndex);

                    XBLParser.UpdateArrayLenghtAndData(ref devicesArray, 0);

                    //Add the array to the node
                    devicesNode.Items.Add(devicesArray);

                    return devicesNode;
                }
                return null; //If no devices enabled, skip this node
            }

            //Add the array to the node
            devicesNode.Items.Add(devicesArray);

            return devicesNode;
        }
        /// <summary>
        /// Creates the TCP nodes XBL array
        /// </summary>
        /// <returns></returns>
        private XblNode CreateTCPNodesXBLNode()
        {
            // Writes one element per TCP port that has an enabled device or a broadcast object.
            // Each element holds IP, port, four 2-byte timing values, a nested device array and a
            // 4-byte inter-frame time. Ports index _enabledTCPNodes as port minus one, so they
            // must already be the compacted numbers from CreateEnabledDevicesList.
            if (media == (int)Media.RTU) //If the mode is only RTU, there's no TCP config!!
            {
                return null;
            }

            //Create the node
            XblNode tcpNodeModeNode = new XblNode(5, 0, null, true);

            // Ports appear in the order their first device appears in _enabledDevices, followed by
            // ports that only broadcast objects use. Removing 0 drops the RTU bus.
            List<int> containedPorts = _enabledDevices.Select(x => x.NodeIndex).Distinct().ToList();

            foreach (MbmObject objTemp in _enabledMbmObjects.Where(x => x.isBroadcast).ToList())
            {
                if (!containedPorts.Contains(objTemp.port))
                {
                    containedPorts.Add(objTemp.port);
                }
            }
            containedPorts.Remove(0);

            //Create the array
            XblArray tcpNodesArray = new XblArray(1, 0, null, true, containedPorts.Count);

            //Create for each device
            for (int i = 0; i < containedPorts.Count; i++)
            {
                // The port was compacted to start at 1, so minus one is the node's position in
                // _enabledTCPNodes.
                MbmTcpNode currNode = _enabledTCPNodes[containedPorts[i] - 1];

                tcpNodesArray.items[i] = new List<XblElement>(); //Create the child list

                //IP of the first node
                XblNode tcpNodeIP = new XblNode(1, 4, currNode.IPAddress.GetAddressBytes(), false);
                // The IP child declares four bytes from GetAddressBytes, the length of an IPv4
                // address.
                tcpNodesArray.items[i].Add(tcpNodeIP);

                //Port of the first node
                XblNode tcpNodePort = new XblNode(2, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)currNode.Port)), false);
                // Port and the timing values after it are cast to ushort and written big-endian,
                // as in the RTU nodes; port 502 becomes 01 F6.
                tcpNodesArray.items[i].Add(tcpNodePort);

                //Time inter frame on slave change of the first node
                XblNode tcpNodeTimeInterFrame = new XblNode(3, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)currNode.TimeInterFrameOnSlvChg)), false);
                tcpNodesArray.items[i].Add(tcpNodeTimeInterFrame);

                //Time to retry on reset with this node
                XblNode tcpNodeTimeoutRes = new XblNode(4, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)currNode.TimeoutRetry)), false);
                tcpNodesArray.items[i].Add(tcpNodeTimeoutRes);

                //Time to retry on with this node
                XblNode tcpNodeTimeoutCon = new XblNode(5, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)currNode.TimeoutConn)), false);
                tcpNodesArray.items[i].Add(tcpNodeTimeoutCon);

                //Time for Rx fail
                XblNode tcpNodeTimeoutRx = new XblNode(6, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)currNode.TimeoutRx)), false);
                tcpNodesArray.items[i].Add(tcpNodeTimeoutRx);

                //Create an array containing all the TCP devices
                List<MbmDevice> auxTCPDevicesList = _enabledDevices.Where(x => x.NodeIndex == containedPorts[i]).ToList();

                XblNode tcpDevicesNode = new XblNode(7, 0, null, true);

                XblArray tcpDevicesArray = new XblArray(1, 0, null, true, auxTCPDevicesList.Count);

                for (int j = 0; j < auxTCPDevicesList.Count; j++)
                {
                    tcpDevicesArray.items[j] = new List<XblElement>();

                    //Slave Index
                    byte[] single_device_element = new byte[1];
                    // As in the RTU array, only the low byte of the slave number is written.
                    Buffer.BlockCopy(BitConverter.GetBytes((ushort)auxTCPDevicesList[j].SlaveIndex), 0, single_device_element, 0, 1);
                    XblNode slaveIndexNode = new XblNode(1, (uint)single_device_element.Length, single_device_element, false);
                    tcpDevicesArray.items[j].Add(slaveIndexNode);

                    //Register index
                    single_device_element = new byte[4];
                    //First register (the first two bytes, swapped)
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)auxTCPDevicesList[j].FirstIndex)), 0, single_device_element, 0, 2);
                    //Last register(the last two bytes, swapped)
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)auxTCPDevicesList[j].LastIndex)), 0, single_device_element, 2, 2);
                    XblNode registerIndex = new XblNode(2, (uint)single_device_element.Length, single_device_element, false);
                    tcpDevicesArray.items[j].Add(registerIndex);

                    //Signal Error
                    if (auxTCPDevicesList[j].ErrExternalID != -1)
                    {
                        // The error ID is two big-endian bytes, shortened to one when the high
                        // byte is zero: 0x0012 is written as 12 and 0x0105 as 01 05. This differs
                        // from the RTU array, which uses GetExternalIdBytes.
                        single_device_element = new byte[2];
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)auxTCPDevicesList[j].ErrExternalID)), 0, single_device_element, 0, 2);
                        if (single_device_element[0] == 0x00)
                        {
                            single_device_element[0] = single_device_element[1];
                            Array.Resize(ref single_device_element, 1);
                        }
                        XblNode pollReadSignalNode = new XblNode(3, (uint)single_device_element.Length, single_device_element, false);
                        tcpDevicesArray.items[j].Add(pollReadSignalNode);
                    }

                    XBLParser.UpdateArrayLenghtAndData(ref tcpDevicesArray, j);
                }

                // A node kept only for broadcast objects has no devices, so a placeholder device
                // with slave 1 and the FF FF 00 00 empty range is written in its place.
                if (tcpDevicesArray.items.Length == 0) //If no devices, create a not defined device
                {
                    tcpDevicesArray = new XblArray(1, 0, null, true, 1);

                    tcpDevicesArray.items[0] = new List<XblElement>();

                    XblNode slaveIndexNode = new XblNode(1, 1, new byte[] { 1 }, false);
                    tcpDevicesArray.items[0].Add(slaveIndexNode);

                    //Register index
                    XblNode registerIndex = new XblNode(2, 4, new byte[] { 0xff, 0xff, 0x00, 0x00 }, false);
                    tcpDevicesArray.items[0].Add(registerIndex);

                    XBLParser.UpdateArrayLenghtAndData(ref tcpDevicesArray, 0);
                }

                tcpDevicesNode.Items.Add(tcpDevicesArray); //Add devices array to the node
                tcpNodesArray.items[i].Add(tcpDevicesNode);

                //Time inter frame of the first node
                XblNode tcpNodeTimeIFrame = new XblNode(8, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)currNode.TimeInterFrame)), false);
                // Unlike the 2-byte timing values above, this inter-frame time is written as 4
                // bytes, after the device array.
                tcpNodesArray.items[i].Add(tcpNodeTimeIFrame);

                XBLParser.UpdateArrayLenghtAndData(ref tcpNodesArray, i);
            }

            // No qualifying port means no TCP section in the output.
            if (tcpNodesArray.items.Length == 0)
            {
                return null;
            }

            tcpNodeModeNode.Items.Add(tcpNodesArray); //Add array to node

            return tcpNodeModeNode;
        }
        /// <summary>
        /// Create the signals XBL Node
        /// </summary>
        /// <returns></returns>
        private XblNode CreateSignalsNode()
        {
            //Create the node
            XblNode mbmSignalsModeNode = new XblNode(6, 0, null, true);

            //Create the array
            XblArray mbmSignalsArray = new XblArray(1, 0, null, true, _enabledMbmObjects.Count);

            // One array element per enabled object, built by the object itself against
            // _enabledDevices in the list's current order, which SortMBMArray sets. With no
            // enabled objects null is returned.
            for (int i = 0; i < _enabledMbmObjects.Count; i++) //Create for each signal
            {
                mbmSignalsArray.items[i] = _enabledMbmObjects[i].GenerateXBLItem(_enabledDevices);

                XBLParser.UpdateArrayLenghtAndData(ref mbmSignalsArray, i);
            }

            if (_enabledMbmObjects.Count > 0)
            {
                mbmSignalsModeNode.Items.Add(mbmSignalsArray); //Add array to node

                return mbmSignalsModeNode;
            }

            return null;
        }
        /// <summary>
        /// Create the poll records XBL Node
        /// </summary>
        /// <returns></returns>
        private XblNode CreatePollRecordsNode()
        {
            // Writes each poll record as a 4-byte range of object positions followed by a 2-byte
            // register count. Returns null when the list is null or empty.
            if (_enabledPollRecords == null)
            {
                return null;
            }
            XblNode pollRecordsNode = new XblNode(7, 0, null, true);
            //Create the array
            XblArray polRecordsArray = new XblArray(1, 0, null, true, _enabledPollRecords.Count);

            for (int i = 0; i < _enabledPollRecords.Count; i++) //Create for each poll record
            {
                polRecordsArray.items[i] = new List<XblElement>();

                byte[] aux = new byte[4];
                byte[] indexRange = new byte[4];

                // indexFirst and indexLast are positions in _enabledMbmObjects filled in by
                // GenerateAllPollRecords, each written as a big-endian ushort.
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledPollRecords[i].indexFirst)), 0, indexRange, 0, 2);
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledPollRecords[i].indexLast)), 0, indexRange, 2, 2);               

                XblNode indexNode = new XblNode(1, (uint)indexRange.Length, indexRange, false);

                polRecordsArray.items[i].Add(indexNode);

                aux = new byte[2];
                // The count includes both ends: regStart 10 and regStop 13 give 4, written as 00
                // 04.
                System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)(_enabledPollRecords[i].regStop - _enabledPollRecords[i].regStart + 1))), 0, aux, 0, 2);

                XblNode numIndexes = new XblNode(2, (uint)aux.Length, aux, false);
                polRecordsArray.items[i].Add(numIndexes);

                XBLParser.UpdateArrayLenghtAndData(ref polRecordsArray, i);
            }
            if (_enabledPollRecords.Count > 0)
            {
                pollRecordsNode.Items.Add(polRecordsArray); //Add array to node
                return pollRecordsNode;
            }

            return null;
        }

        /// <summary>
        /// Reorders _enabledMbmObjects so every object with a read function comes before every
        /// write-only object, each group sorted by SortAuxiliarMBMArray. It then sets each enabled
        /// device's FirstIndex and LastIndex to the span its read objects occupy. The read group is
        /// the head of the final list, so those spans are also positions in the final list.
        /// </summary>
        internal void SortMBMArray()
        {
            var auxReadList = new List<MbmObject>();
            var auxWriteList = new List<MbmObject>();

            foreach (var mbmObj in _enabledMbmObjects)
            {
                if (mbmObj.readFunc != ModbusFunction.NO_FUNCTION)
                {
                    auxReadList.Add(mbmObj);
                }
                else
                {
                    auxWriteList.Add(mbmObj);
                }
            }

            auxReadList = SortAuxiliarMBMArray(auxReadList);
            auxWriteList = SortAuxiliarMBMArray(auxWriteList);

            //Hardcode FirstRegister and LastRegister in Devices Array!!!!! Startup performance only
            for (int i = 0; i < _enabledDevices.Count; i++)
            {
                // Matching deviceIndex to the loop position relies on CreateEnabledDevicesList
                // having set each device index to its position in _enabledDevices. For example,
                // sorted reads [dev0, dev0, dev1] give dev0 the range 0 to 1 and dev1 the range 2
                // to 2.
                int firstReg = auxReadList.FindIndex(x => x.deviceIndex == i && x.port == _enabledDevices[i].NodeIndex);
                int lastReg = auxReadList.FindLastIndex(x => x.deviceIndex == i && x.port == _enabledDevices[i].NodeIndex);
                // A device with only write objects gets first 65535 and last 0, an empty range.
                if (firstReg == -1)
                {
                    firstReg = MAX_ADDRESS_VALUE;
                }

                if (lastReg == -1)
                {
                    lastReg = 0;
                }

                // The device is copied and the copy put back rather than edited in place.
                var newDev = new MbmDevice(_enabledDevices[i]);
                newDev.FirstIndex = firstReg;
                newDev.LastIndex = lastReg;
                _enabledDevices[i] = newDev;
            }

            auxReadList.AddRange(auxWriteList);

            _enabledMbmObjects = auxReadList.ToList();
        }

        /// <summary>
        /// Without poll records, objects are only grouped by port, then device. With poll records
        /// they are further ordered by read function, address and bit, so the objects a record's
        /// first-to-last range covers sit together. OrderBy is stable, so ties keep their previous
        /// order.
        /// </summary>
        private List<MbmObject> SortAuxiliarMBMArray(List<MbmObject> objectsArray)
        {
            List<MbmObject> newList;
            if (enabledPollRecords == false)
            {
                newList = objectsArray.OrderBy(x => x.port).ThenBy(z => z.deviceIndex).ToList();
            }
            else
            {
                newList =
                    objectsArray.OrderBy(x => x.port).ThenBy(z => z.deviceIndex).ThenBy(x => x.readFunc).ThenBy(x => x.address).ThenBy(x => x.bit).ToList();
            }

            return newList;
        }

        #region XML Methods
        /// <summary>
        /// Loads settings from a protocol XML element in the layout GetXMLProtocol writes. Media
        /// through TimeInterFrame must be present, since their InnerText is read straight from
        /// SelectSingleNode. Deadband, PollAfterWrite and PollReadSignal fall back to 0 and False.
        /// RTU devices replace the current list, but TCP nodes and signals are appended, so calling
        /// this on a loaded instance duplicates them.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            this.media = Convert.ToInt32(node.SelectSingleNode("Media").InnerText);
            this.baudRate = Convert.ToInt32(node.SelectSingleNode("Baudrate").InnerText);
            this.dataBits = Convert.ToInt32(node.SelectSingleNode("DataBits").InnerText);
            this.parity = Convert.ToInt32(node.SelectSingleNode("Parity").InnerText);
            this.stopBits = Convert.ToInt32(node.SelectSingleNode("StopBits").InnerText);
            this.timeInterFrame = Convert.ToInt32(node.SelectSingleNode("TimeInterFrame").InnerText);
            deadband = (float)Convert.ToDouble(JalvirixXML.GetInnerTextWithDefault(node, "Deadband", "0"));

            pollAfterWrite = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "PollAfterWrite", "False"));
            pollEnableReadSignal = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "PollReadSignal", "False"));

            //By default, disable Poll records
            if (node.SelectSingleNode("PollRecords") != null)
            {
                // When the PollRecords element exists, all three attributes are required.
                this.enabledPollRecords = Convert.ToBoolean(node.SelectSingleNode("PollRecords").Attributes["Enabled"].Value);
                this.pollRecordMissReg = Convert.ToBoolean(node.SelectSingleNode("PollRecords").Attributes["UseMissingReg"].Value);
                this.pollRecordMaxReg = Convert.ToInt32(node.SelectSingleNode("PollRecords").Attributes["MaxRegisters"].Value);
            }
            else
            {
                // A missing PollRecords element means poll records off, missing registers not
                // used, and a maximum of 100 registers.
                this.enabledPollRecords = false;
                this.pollRecordMissReg = false;
                this.pollRecordMaxReg = 100;
            }
            //Parse RTUDevices
            XmlNode auxNode = node.SelectSingleNode("RTUDevices");
            List<MbmDevice> auxDevices = this.ParseMBMDevices(auxNode);
            this._rtuDevices = auxDevices;

            //Parse TCPNodes
            auxNode = node.SelectSingleNode("TCPNodes");
            ParseTCPNodes(auxNode);
            //Parse signal objects
            auxNode = node.SelectSingleNode("Signals");
            ParseMBMObjects(auxNode);
        }
        /// <summary>
        /// Appends one child per setting under the element names ParseProtocolXML reads, then the
        /// RTUDevices, TCPNodes and Signals lists. Values use default ToString forms, such as True
        /// and False for booleans. Returns the same element it was given.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement aux = xDoc.CreateElement("Media");
            aux.InnerText = media.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("Baudrate");
            aux.InnerText = baudRate.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("DataBits");
            aux.InnerText = dataBits.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("Parity");
            aux.InnerText = parity.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("StopBits");
            aux.InnerText = stopBits.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("TimeInterFrame");
            aux.InnerText = timeInterFrame.ToString();
            node.AppendChild(aux);

            aux = aux = xDoc.CreateElement("Deadband");
            aux.InnerText = deadband.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("PollAfterWrite");
            aux.InnerText = pollAfterWrite.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("PollReadSignal");
            aux.InnerText = pollEnableReadSignal.ToString();
            node.AppendChild(aux);

            // PollRecords is always written, so reading it back takes the attribute branch rather
            // than the defaults.
            aux = xDoc.CreateElement("PollRecords");
            aux.SetAttribute("Enabled", this.enabledPollRecords.ToString());
            aux.SetAttribute("UseMissingReg", this.pollRecordMissReg.ToString());
            aux.SetAttribute("MaxRegisters", this.pollRecordMaxReg.ToString());
            node.AppendChild(aux);


            //RTU Devices
            aux = xDoc.CreateElement("RTUDevices");
            for (int i = 0; i < _rtuDevices.Count; i++)
            {
                aux.AppendChild(_rtuDevices[i].ToXML(xDoc));
            }
            node.AppendChild(aux);

            //TCP Nodes
            aux = xDoc.CreateElement("TCPNodes");
            for (int i = 0; i < _tcpNodes.Count; i++)
            {
                XmlElement auxNode = CreateTCPNodeNode(i, xDoc);
                aux.AppendChild(auxNode);
            }
            node.AppendChild(aux);

            //MBM signals
            aux = xDoc.CreateElement("Signals");
            for (int i = 0; i < _mbmObjects.Count; i++)
            {
                XmlElement objectNode = CreateObjectNode(i, xDoc);
                aux.AppendChild(objectNode);
            }
            node.AppendChild(aux);

            return node;
        }

        /// <summary>
        /// Creates one object per Signal child and appends it; a null node adds nothing. Every
        /// child element read here except IsBroadcast and Virtual must exist.
        /// </summary>
        internal void ParseMBMObjects(XmlNode auxNode)
        {
            if (auxNode == null)
                return;

            XmlNodeList nodeList = auxNode.SelectNodes("Signal");
            foreach (XmlNode signalNode in nodeList)
            {
                var newObj = new MbmObject();
                newObj.configID = Convert.ToInt16(signalNode.SelectSingleNode("idxConfig").InnerText);
                newObj.externalID = Convert.ToInt16(signalNode.SelectSingleNode("idxExternal").InnerText);
                newObj.filterIDs = JalvirixConversion.ParseConversionIDs(signalNode.SelectSingleNode("IdxFilters").InnerText);
                newObj.operationIDs = JalvirixConversion.ParseConversionIDs(signalNode.SelectSingleNode("IdxOperations").InnerText);
                // The conversion ID is not read from XML and is set to 255, as CreateMBMObject
                // also does.
                newObj.conversionID = 255;
                newObj.port = Convert.ToInt16(signalNode.SelectSingleNode("Port").InnerText);
                newObj.deviceIndex = Convert.ToInt16(signalNode.SelectSingleNode("DeviceIndex").InnerText);
                newObj.isBroadcast = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(signalNode, "IsBroadcast", "False"));

                newObj.readFunc = JalvirixMb.GetModbusFuncFromString(signalNode.SelectSingleNode("ReadFunc").InnerText);
                newObj.writeFunc = JalvirixMb.GetModbusFuncFromString(signalNode.SelectSingleNode("WriteFunc").InnerText);
                newObj.dataLength = Convert.ToInt16(signalNode.SelectSingleNode("LenBits").InnerText);
                newObj.format = (MbmObjectType)Convert.ToInt16(signalNode.SelectSingleNode("Format").InnerText);
                newObj.byteOrder = Convert.ToInt16(signalNode.SelectSingleNode("ByteOrder").InnerText);
                newObj.bit = Convert.ToInt16(signalNode.SelectSingleNode("Bit").InnerText);
                newObj.numOfBits = Convert.ToInt16(signalNode.SelectSingleNode("NumOfBits").InnerText);
                newObj.address = Convert.ToInt32(signalNode.SelectSingleNode("Address").InnerText);

                // Files without a Virtual element load as ordinary, non-fixed objects.
                var virtNode = signalNode.SelectSingleNode("Virtual");
                if (virtNode != null)
                {
                    newObj.isVirtual = Convert.ToBoolean(virtNode.Attributes["Status"].Value);
                    newObj.isFixed = Convert.ToBoolean(virtNode.Attributes["Fixed"].Value);
                }
                else
                {
                    newObj.isVirtual = false;
                    newObj.isFixed = false;
                }

                if (newObj.isVirtual)
                {
                    // A virtual object is given a data length of -1 in memory, whatever LenBits
                    // held. ExtractObjectInfoFromRow treats the same -1 as marking a fixed row.
                    newObj.dataLength = -1;
                }

                _mbmObjects.Add(newObj);

                this.objectsCount++;
            }
        }

        /// <summary>
        /// Returns a fresh list, empty when the node is missing. Each Device child is handed to the
        /// MbmDevice constructor together with 0.
        /// </summary>
        internal List<MbmDevice> ParseMBMDevices(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return new List<MbmDevice>();
            }

            List<MbmDevice> outDevList = new List<MbmDevice>();

            XmlNodeList nodeList = auxNode.SelectNodes("Device");
            foreach (XmlNode deviceNode in nodeList)
            {
                outDevList.Add(new MbmDevice(deviceNode, 0));
            }
            return outDevList;
        }

        /// <summary>
        /// Appends each TCPNode child to _tcpNodes; a missing node adds nothing.
        /// </summary>
        internal void ParseTCPNodes(XmlNode auxNode)
        {
            if (auxNode == null)
                return;

            XmlNodeList nodeList = auxNode.SelectNodes("TCPNode");
            foreach (XmlNode TCPNode in nodeList)
            {
                _tcpNodes.Add(new MbmTcpNode(TCPNode));
            }
        }

        /// <summary>
        /// Serialises the object at position i into a Signal element, the counterpart of
        /// ParseMBMObjects. Functions and format are written as their numeric enum values.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement signalNode = xDoc.CreateElement("Signal");
            signalNode.SetAttribute("ID", _mbmObjects[i].configID.ToString());

            XmlElement aux = xDoc.CreateElement("idxConfig");
            aux.InnerText = (_mbmObjects[i].configID).ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("idxExternal");
            aux.InnerText = (_mbmObjects[i].configID).ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("IdxOperations");
            // Operations and filters are written as index,flag pairs separated by semicolons, with
            // flag 1 when inverted. Index 3 inverted followed by index 7 not inverted gives
            // "3,1;7,0"; an empty list gives an empty string.
            string idsString = "";
            for (int j = 0; j < _mbmObjects[i].operationIDs.Count; j++)
            {
                idsString += _mbmObjects[i].operationIDs[j].ConversionIndex;
                if (_mbmObjects[i].operationIDs[j].IsInverted)
                {
                    idsString += ",1";
                }
                else
                {
                    idsString += ",0";
                }
                if (j != _mbmObjects[i].operationIDs.Count - 1)
                {
                    idsString += ";";
                }
            }

            aux.InnerText = idsString;
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("IdxFilters");
            idsString = "";
            for (int j = 0; j < _mbmObjects[i].filterIDs.Count; j++)
            {
                idsString += _mbmObjects[i].filterIDs[j].ConversionIndex;
                if (_mbmObjects[i].filterIDs[j].IsInverted)
                {
                    idsString += ",1";
                }
                else
                {
                    idsString += ",0";
                }
                if (j != _mbmObjects[i].filterIDs.Count - 1)
                {
                    idsString += ";";
                }
            }
            aux.InnerText = idsString;
            signalNode.AppendChild(aux);


            aux = xDoc.CreateElement("Port");
            aux.InnerText = _mbmObjects[i].port.ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("DeviceIndex");
            aux.InnerText = _mbmObjects[i].deviceIndex.ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("IsBroadcast");
            aux.InnerText = _mbmObjects[i].isBroadcast.ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("ReadFunc");
            aux.InnerText = ((int)_mbmObjects[i].readFunc).ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("WriteFunc");
            aux.InnerText = ((int)_mbmObjects[i].writeFunc).ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("LenBits");
            aux.InnerText = _mbmObjects[i].dataLength.ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("Format");
            aux.InnerText = ((int)_mbmObjects[i].format).ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("ByteOrder");
            aux.InnerText = _mbmObjects[i].byteOrder.ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("Bit");
            aux.InnerText = (_mbmObjects[i].bit).ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("NumOfBits");
            aux.InnerText = (_mbmObjects[i].numOfBits).ToString();
            signalNode.AppendChild(aux);

            aux = xDoc.CreateElement("Address");
            aux.InnerText = _mbmObjects[i].address.ToString();
            signalNode.AppendChild(aux);

            // Always written, with Status holding isVirtual and Fixed holding isFixed, so
            // ParseMBMObjects reads both back instead of defaulting.
            aux = xDoc.CreateElement("Virtual");
            aux.SetAttribute("Status", _mbmObjects[i].isVirtual.ToString());
            aux.SetAttribute("Fixed", _mbmObjects[i].isFixed.ToString());
            signalNode.AppendChild(aux);

            return signalNode;
        }

        /// <summary>
        /// Each TCP node serialises itself; the returned element goes under TCPNodes.
        /// </summary>
        internal XmlElement CreateTCPNodeNode(int i, XmlDocument xDoc)
        {
            return _tcpNodes[i].ToXML(xDoc);
        }

        #endregion XML metods

        #region Import V4 Methods

        /// <summary>
        /// Parse the MBM configuration from a string array (Signals file line splittted) version v4
        /// </summary>
        /// <param name="textLines"></param>
        internal void ParseMBM_RTUObjectsFromEIBV4(string signalsFile, bool isBigEndian, bool zeroBased)
        {
            // Imports RTU objects from a tab-separated legacy file read with the system default
            // encoding; data rows start at index 4. Columns used are 0 signal index, 1 one-based
            // device, 2 function code before a dash, 3 format, 4 address, 5 bit, and 10 to 13 the
            // R, W, T and U flags. Each row appends one object whose config and external IDs are
            // the list count at that moment.
            string[] textLines = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            // Line index 2 must contain an equals sign followed by a number, or Convert throws
            // before any row is read.
            int numRecords = Convert.ToInt32(textLines[2].Split('=')[1]);

            for (int i = 4; i < textLines.Length; i++)
            {           
                // Every column indexed below must be present, so a row that is too short throws an
                // index exception.
                string[] strings = textLines[i].Split('\t');
                int signalIndex = Convert.ToInt32(strings[0]);
                // Device numbers in the file are one-based; 1 becomes index 0.
                int devIndex = Convert.ToInt32(strings[1]) - 1;

                // The defaults describe a single bit with no format or byte order. They are kept
                // when the format column is a dash or empty.
                int lenBits = 1, format = 255, byteOrder = 255;
                if (strings[3] != "-" && strings[3] != "")
                {
                    ParseMBMFormatFromV4(strings[3], out lenBits, out format, out byteOrder, isBigEndian);
                }

                int readFunc = 255, writeFunc = 255;
                // Columns 10 to 13 only need to contain their letter; together the four flags pick
                // the read/write mode.
                V4ReadWriteMode rwMode = JalvirixKnx.GetV4ReadWriteMode(strings[10].Contains("R"), strings[11].Contains("W"), strings[12].Contains("T"), strings[13].Contains("U"));
                // Only the number before the first dash in the function column is used.
                ParseMBMFunctionFromV4(Convert.ToInt32(strings[2].Split('-')[0]), lenBits, out readFunc, out writeFunc, rwMode);              

                int bitNum = -1;
                if (strings[5] != "-" && strings[5] != "")
                {
                    bitNum = Convert.ToInt32(strings[5]);
                }

                int addr = 255;
                if (strings[4] != "-" && strings[4] != "")
                {
                    addr = Convert.ToInt32(strings[4]);
                    // With one-based numbering the address is shifted down by one, so 40 becomes
                    // 39. A dash or empty cell leaves the value 255.
                    if (!zeroBased) addr--;
                }

                // A function column starting with 0 creates a virtual, fixed object that keeps
                // only the parsed read function and the bit. Length 255, format 99, byte order
                // 255, address 255 and write function 255 take the place of real values.
                if (strings[2].StartsWith("0"))
                {
                    CreateMBMObject(_mbmObjects.Count, _mbmObjects.Count, 0, devIndex, readFunc, 255, 255, 99, 255, bitNum, 0, 255, true, true);
                }
                else
                {
                    CreateMBMObject(_mbmObjects.Count, _mbmObjects.Count, 0, devIndex, readFunc, writeFunc, lenBits, format, byteOrder, bitNum, 0, addr, false, false);
                }

                this.objectsCount++;
            }
        }

        /// <summary>
        /// Looks an object up by config ID among enabled objects first, then among error objects.
        /// Find returns null when neither list has it.
        /// </summary>
        internal MbmObject GetSortedObject(int objConfigID)
        {
            //Find the signal in the sorted arrays
            if (_enabledMbmObjects.FindIndex(x => x.configID == objConfigID) != -1)
            {
                return _enabledMbmObjects.Find(x => x.configID == objConfigID);
            }
            else
            {
                return _enabledMBMErrorObjects.Find(x => x.configID == objConfigID);
            }
        }

        /// <summary>
        /// Parse the MBM configuration from a string array (Signals file line splittted) version v4
        /// </summary>
        /// <param name="textLines"></param>
        internal void ParseMBM_RTUObjectsFromBACV4(string signalsFile, bool isBigEndian, bool zeroBased, out List<ConversionV4> conversions)
        {
            // Same layout as the EIB import except for three differences. Data rows start at index
            // 5. Column 8 holds a BACnet type whose number picks the read/write mode. Column 6 may
            // carry a fraction value. conversions stays null unless some row has a nonzero
            // fraction.
            conversions = null;
            string[] textLines = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            int numRecords = Convert.ToInt32(textLines[2].Split('=')[1]);

            for (int i = 5; i < textLines.Length; i++)
            {
                string[] strings = textLines[i].Split('\t');
                int signalIndex = Convert.ToInt32(strings[0]);
                int devIndex = Convert.ToInt32(strings[1]) - 1;

                int lenBits = 1, format = 255, byteOrder = 255;
                if (strings[3] != "-" && strings[3] != "")
                {
                    ParseMBMFormatFromV4(strings[3], out lenBits, out format, out byteOrder, isBigEndian);
                }

                int readFunc = 255, writeFunc = 255;
                // The type number before the dash in column 8 decides the read/write mode.
                V4ReadWriteMode rwMode = JalvirixBACnet.GetV4ReadWriteMode((BacnetType)Convert.ToInt32(strings[8].Split('-')[0]));
                ParseMBMFunctionFromV4(Convert.ToInt32(strings[2].Split('-')[0]), lenBits, out readFunc, out writeFunc, rwMode);              

                int bitNum = -1;
                if (strings[5] != "-" && strings[5] != "")
                {
                    bitNum = Convert.ToInt32(strings[5]);
                }

                int addr = 255;
                if (strings[4] != "-" && strings[4] != "")
                {
                    addr = Convert.ToInt32(strings[4]);
                    if (!zeroBased) addr--;
                }

                UInt16 fracValue;
                // Non-numeric or zero fractions add no conversion.
                if (UInt16.TryParse(strings[6], out fracValue) && fracValue != 0)
                {
                    if (conversions == null)
                    {
                        conversions = new List<ConversionV4>();
                    }
                    // Uses the list count before CreateMBMObject runs, which is the config ID this
                    // row's object is about to receive, tying the conversion to that object.
                    conversions.Add(ManageThisFracValue(fracValue, _mbmObjects.Count));
                }

                if (strings[2].StartsWith("0"))
                {
                    CreateMBMObject(_mbmObjects.Count, _mbmObjects.Count, 0, devIndex, readFunc, 255, 255, 99, 255, bitNum, 0, 255, true, true);
                }
                else
                {
                    CreateMBMObject(_mbmObjects.Count, _mbmObjects.Count, 0, devIndex, readFunc, writeFunc, lenBits, format, byteOrder, bitNum, 0, addr, false, false);
                }

                this.objectsCount++;
            }
        }

        /// <summary>
        /// Builds an arithmetic conversion with the fraction as the first parameter, 1 as the
        /// second and zeros after that, tagged with the config ID. A zero fraction returns null.
        /// </summary>
        private ConversionV4 ManageThisFracValue(UInt16 fracValue, int cfgId)
        {
            if (fracValue > 0)
            {
                //Create the conversion
                Conversion newConversion = new Conversion();
                newConversion.Param1 = fracValue;
                newConversion.Param2 = 1;
                newConversion.Param3 = 0;
                newConversion.Param4 = 0;
                newConversion.Type = ConversionType.ARITH;

                return new ConversionV4() { Conversion = newConversion, ConfigID = cfgId };
            }

            return null;
        }

        internal void ParseMBM_TCPObjectsFromBACV4(string signalsFile, bool isBigEndian, bool zeroBased)
        {
            // Imports TCP objects: column 1 is a one-based TCP node and column 2 a slave number
            // looked up among that node's devices. The function, format, address and bit columns
            // sit one place right of the RTU layout, and column 9 holds the BACnet type. Rows
            // whose node does not exist or whose slave column is not a number are dropped.
            string[] textLines = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            int numRecords = Convert.ToInt32(textLines[2].Split('=')[1]);
            for (int i = 4; i < textLines.Length; i++)
            {
                bool markAsDisabled = false;

                string[] strings = textLines[i].Split('\t');
                int tcpNodeIndex = Convert.ToInt32(strings[1]);

                //parse TCP Node
                if (tcpNodeIndex - 1 >= _tcpNodes.Count)
                {
                    //If device is not created, discard the signal
                    markAsDisabled = true;
                }

                //parse Device index
                int devIndex = -1;

                int pwodSlaveIndex = -1;
                // The slave number must parse and the node must exist before the lookup, so
                // _tcpNodes is never indexed out of range here.
                if ((Int32.TryParse(strings[2], out pwodSlaveIndex)) &&  (tcpNodeIndex - 1 < _tcpNodes.Count)) //Parse only if the device associated has been created
                {
                    // FindIndex gives -1 when no device in the node has that slave number. Such
                    // rows are still imported, with device index -1.
                    devIndex = _tcpNodes[tcpNodeIndex - 1].ContainedDevices.FindIndex(x => x.SlaveIndex == pwodSlaveIndex);
                }
                else
                {
                    //If device is not created, discard the signal
                    markAsDisabled = true;
                }

                int lenBits = 1, format = 255, byteOrder = 255;
                if (strings[4] != "-" && strings[4] != "")
                {
                    ParseMBMFormatFromV4(strings[4], out lenBits, out format, out byteOrder, isBigEndian);
                }

                int readFunc = 255, writeFunc = 255;
                V4ReadWriteMode rwMode = JalvirixBACnet.GetV4ReadWriteMode((BacnetType)Convert.ToInt32(strings[9].Split('-')[0]));
                ParseMBMFunctionFromV4(Convert.ToInt32(strings[3].Split('-')[0]), lenBits, out readFunc, out writeFunc, rwMode);              

                int bitNum = -1;
                if (strings[6] != "-" && strings[6] != "")
                {
                    bitNum = Convert.ToInt32(strings[6]);
                }

                int addr = 255;
                if (strings[5] != "-" && strings[5] != "")
                {
                    addr = Convert.ToInt32(strings[5]);
                    if (!zeroBased) addr--;
                }

                if (!markAsDisabled) //If marked as disabled, don't create the signal
                {

                    // Rows whose slave column starts with 0 are skipped in TCP imports, unlike the
                    // RTU imports, where rows marked that way become virtual objects.
                    if (!strings[2].StartsWith("0"))
                    {
                        // The port is the one-based node number from the file, matching the object
                        // convention where 0 is RTU and n is the nth TCP node.
                        CreateMBMObject(_mbmObjects.Count, _mbmObjects.Count, tcpNodeIndex, devIndex, readFunc, writeFunc, lenBits, format, byteOrder, bitNum, 0, addr, false, false);
                        this.objectsCount++;
                    }
                }
            }
        }

        internal void ParseMBM_TCPObjectsFromEIBV4(string signalsFile, bool isBigEndian, bool zeroBased)
        {
            // Same as the BACnet TCP import, except that the R, W, T and U flags in columns 11 to
            // 14 decide the read/write mode.
            string[] textLines = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            int numRecords = Convert.ToInt32(textLines[2].Split('=')[1]);
            for (int i = 4; i < textLines.Length; i++)
            {
                bool markAsDisabled = false;

                string[] strings = textLines[i].Split('\t');
                int tcpNodeIndex = Convert.ToInt32(strings[1]);

                //parse TCP Node
                if (tcpNodeIndex - 1 >= _tcpNodes.Count)
                {
                    //If device is not created, discard the signal
                    markAsDisabled = true;
                }

                //parse Device index
                int devIndex = -1;

                int pwodSlaveIndex = -1;
                if ((Int32.TryParse(strings[2], out pwodSlaveIndex)) && (tcpNodeIndex - 1 < _tcpNodes.Count)) //Parse only if the device associated has been created
                {
                    devIndex = _tcpNodes[tcpNodeIndex - 1].ContainedDevices.FindIndex(x => x.SlaveIndex == pwodSlaveIndex);
                }
                else
                {
                    //If device is not created, discard the signal
                    markAsDisabled = true;
                }

                int lenBits = 1, format = 255, byteOrder = 255;
                if (strings[4] != "-" && strings[4] != "")
                {
                    ParseMBMFormatFromV4(strings[4], out lenBits, out format, out byteOrder, isBigEndian);
                }

                int readFunc = 255, writeFunc = 255;
                V4ReadWriteMode rwMode = JalvirixKnx.GetV4ReadWriteMode(strings[11].Contains("R"), strings[12].Contains("W"), strings[13].Contains("T"), strings[14].Contains("U"));
                ParseMBMFunctionFromV4(Convert.ToInt32(strings[3].Split('-')[0]), lenBits, out readFunc, out writeFunc, rwMode);

                int bitNum = -1;
                if (strings[6] != "-" && strings[6] != "")
                {
                    bitNum = Convert.ToInt32(strings[6]);
                }

                int addr = 255;
                if (strings[5] != "-" && strings[5] != "")
                {
                    addr = Convert.ToInt32(strings[5]);
                    if (!zeroBased) addr--;
                }

                if (!markAsDisabled) //If marked as disabled, don't create the signal
                {
                    if (!strings[2].StartsWith("0"))
                    {
                        CreateMBMObject(_mbmObjects.Count, _mbmObjects.Count, tcpNodeIndex, devIndex, readFunc, writeFunc, lenBits, format, byteOrder, bitNum, 0, addr, false, false);
                        this.objectsCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the object at index with its neighbour below or above, first exchanging their
        /// config and external IDs so each still equals its new position. Moving down needs index +
        /// 1 inside the list; moving up needs index above 0. For example, moving row 2 down gives
        /// the object from 2 the ID 3 and the one from 3 the ID 2 before they trade places.
        /// </summary>
        internal void MoveRowByOne(int index, SignalsMove move)
        {
            if (move == SignalsMove.MOVE_DOWN)
            {
                _mbmObjects[index].configID++;
                _mbmObjects[index].externalID++;

                _mbmObjects[index + 1].configID--;
                _mbmObjects[index + 1].externalID--;

                TypeUtils.SwapListItems<MbmObject>(_mbmObjects, index, index + 1);
                return;
            }

            _mbmObjects[index].configID--;
            _mbmObjects[index].externalID--;

            _mbmObjects[index - 1].configID++;
            _mbmObjects[index - 1].externalID++;

            TypeUtils.SwapListItems<MbmObject>(_mbmObjects, index, index - 1);
        }

        internal List<MbmDevice> GetMBMDevicesInNodeV4(string signalsFile, int nodeIndex, bool nodeEnabled)
        {
            // Builds one device per distinct slave number found on rows of TCP node nodeIndex + 1,
            // skipping rows whose column 3 starts with 0. Devices are named Device 0, Device 1 and
            // so on in order of first appearance. Each gets a 1000 timeout and takes its enabled
            // state from nodeEnabled.
            List<MbmDevice> outDevices = new List<MbmDevice>();

            string[] textLines = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            int numRecords = Convert.ToInt32(textLines[2].Split('=')[1]);
            int i = 0;
            for (int j = 4; j < textLines.Length; j++)
            {
                string[] strings = textLines[j].Split('\t');

                // The node column holds one-based numbers compared as text, so nodeIndex 0 matches
                // "1".
                if (strings[1] == (nodeIndex + 1).ToString()) //If matches the node
                {
                    if (!strings[3].StartsWith("0")) // And isn't a virtual signal
                    {
                        MbmDevice dev = new MbmDevice();
                        dev.Manufacturer = "";
                        dev.Index = i;
                        dev.Name = "Device " + dev.Index.ToString();
                        dev.NodeIndex = nodeIndex + 1;
                        dev.Enabled = nodeEnabled;
                        dev.Timeout = 1000;
                        // Slave numbers must parse as integers here; a dash would throw.
                        dev.SlaveIndex = Convert.ToInt32(strings[2]);

                        //Update the list
                        if (!outDevices.Exists(x => x.NodeIndex == dev.NodeIndex && x.SlaveIndex == dev.SlaveIndex))
                        {
                            outDevices.Add(dev);
                            // The counter only advances for a new slave, so names and indices stay
                            // contiguous even when a slave repeats on many rows.
                            i++;
                        }
                    }
                }
            }

            return outDevices;
        }

        private void ParseMBMFunctionFromV4(int func, int lenBits, out int readFunc, out int writeFunc, V4ReadWriteMode rwMode)
        {
            // Turns a legacy function code into read and write codes, with -1 meaning none. Code 0
            // gives none and codes above 4 are write-only. Codes 1 to 4 become the read function
            // when the mode allows reading. A write is derived for 1 (write 5) and for 3 (16 when
            // the length is 16 bits or more, otherwise 6). For example, code 3 at 32 bits in
            // READWRITE mode gives read 3 and write 16.
            readFunc = -1; writeFunc = -1;

            if (func == 0) //NO FUNCTION
            {
                return;
            }
            else if (func > 4) //Write only
            {
                writeFunc = func;
            }
            else //Read write and write only function
            {
                if (rwMode == V4ReadWriteMode.READ || rwMode == V4ReadWriteMode.READWRITE)
                {
                    readFunc = func;
                }

                //Write func generation
                if (func == 1)
                {
                    writeFunc = 5;
                }
                else if (func == 3)
                {
                    if (lenBits >= 16) //Need to determine the length bits
                    {
                        writeFunc = 16;
                    }
                    else
                    {
                        writeFunc = 6;
                    }
                }
            }

            // READ mode clears any write chosen above, so code 1 in READ mode gives read 1 and no
            // write.
            if (rwMode == V4ReadWriteMode.READ)
            {
                writeFunc = -1;
            }
        }

        private void ParseMBMFormatFromV4(string lineContent, out int lenBits, out int format, out int byteOrder, bool isBigEndian)
        {
            // Maps the data type number before the dash to length, format and byte order; unknown
            // numbers give a single bit with 255 for format and byte order. Byte order codes
            // follow PopulateRow (0 big endian, 1 little endian, 2 and 3 word inverted) and depend
            // on isBigEndian. Most types take 0 or 1; types 9, 28 and 30 take the swapped pair;
            // 10, 22, 23, 29 and 31 take 2 or 3.
            int dataType = Convert.ToInt32(lineContent.Split(new char[] { '-' })[0].Trim());

            switch (dataType)
            {
                case 1:
                    lenBits = 1;
                    format = 255;
                    byteOrder = 255;
                    return;
                case 2:
                    lenBits = 16;
                    format = (int)MbmObjectType.UINT;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 3:
                    lenBits = 16;
                    format = (int)MbmObjectType.HEX;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 4:
                    lenBits = 16;
                    format = (int)MbmObjectType.INT;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 5:
                    lenBits = 32;
                    format = (int)MbmObjectType.UINT;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 6:
                    lenBits = 32;
                    format = (int)MbmObjectType.HEX;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 7:
                    lenBits = 32;
                    format = (int)MbmObjectType.INT;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 8:
                    lenBits = 32;
                    format = (int)MbmObjectType.FLOAT;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 9:
                    lenBits = 32;
                    format = (int)MbmObjectType.FLOAT;
                    byteOrder = isBigEndian ? 1 : 0;
                    return;
                case 10:
                    lenBits = 32;
                    format = (int)MbmObjectType.FLOAT;
                    byteOrder = isBigEndian ? 2 : 3;
                    return;
                case 11:
                    lenBits = 16;
                    format = (int)MbmObjectType.BITFIELDS;
                    byteOrder = 255;
                    return;
                case 22:
                    lenBits = 32;
                    format = (int)MbmObjectType.UINT;
                    byteOrder = isBigEndian ? 2 : 3;
                    return;
                case 23:
                    lenBits = 32;
                    format = (int)MbmObjectType.INT;
                    byteOrder = isBigEndian ? 2 : 3;
                    return;
                case 24:
                    lenBits = 64;
                    format = (int)MbmObjectType.FLOAT;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 26:
                    lenBits = 16;
                    format = (int)MbmObjectType.FLOAT;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 27:
                    lenBits = 64;
                    format = (int)MbmObjectType.INT;
                    byteOrder = isBigEndian ? 0 : 1;
                    return;
                case 28:
                    lenBits = 64;
                    format = (int)MbmObjectType.INT;
                    byteOrder = isBigEndian ? 1 : 0;
                    return;
                case 29:
                    lenBits = 64;
                    format = (int)MbmObjectType.INT;
                    byteOrder = isBigEndian ? 2 : 3;
                    return;
                case 30:
                    lenBits = 64;
                    format = (int)MbmObjectType.FLOAT;
                    byteOrder = isBigEndian ? 1 : 0;
                    return;
                case 31:
                    lenBits = 64;
                    format = (int)MbmObjectType.FLOAT;
                    byteOrder = isBigEndian ? 2 : 3;
                    return;
                default:
                    lenBits = 1;
                    format = 255;
                    byteOrder = 255;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Create a MbmObject
        /// </summary>
        /// <param name="idxConfig"></param>
        /// <param name="idxExternal"></param>
        /// <param name="port"></param>
        /// <param name="deviceIndex"></param>
        /// <param name="readFunc"></param>
        /// <param name="writeFunc"></param>
        /// <param name="dataLength"></param>
        /// <param name="format"></param>
        /// <param name="byteOrder"></param>
        /// <param name="bit"></param>
        /// <param name="numOfBits"></param>
        /// <param name="address"></param>
        public void CreateMBMObject(int idxConfig, int idxExternal, int port, int deviceIndex, int readFunc, int writeFunc, int dataLength, int format, int byteOrder, int bit, int numOfBits, int address, bool isVirtual, bool isFixed)
        {
            // Appends a new non-broadcast object built from raw numbers. IDs are cast to short,
            // and functions and format to their enums, without checks. A bit of -1 forces
            // numOfBits to -1 whatever was passed, and filters and operations start empty.
            MbmObject newMBMObject = new MbmObject();

            newMBMObject.configID = (short)idxConfig;
            newMBMObject.externalID = (short)idxExternal;
            newMBMObject.port = port;
            newMBMObject.deviceIndex = deviceIndex;
            newMBMObject.isBroadcast = false;
            newMBMObject.readFunc = (ModbusFunction)readFunc;
            newMBMObject.writeFunc = (ModbusFunction)writeFunc;
            newMBMObject.dataLength = dataLength;
            newMBMObject.format = (MbmObjectType)format;
            newMBMObject.byteOrder = byteOrder;
            newMBMObject.address = address;
            newMBMObject.bit = bit;
            if (bit == -1)
            {
                newMBMObject.numOfBits = -1;
            }
            else
            {
                newMBMObject.numOfBits = numOfBits;
            }
            
            newMBMObject.filterIDs = new List<ConversionId>();
            newMBMObject.operationIDs = new List<ConversionId>();
            newMBMObject.conversionID = 255;

            newMBMObject.isVirtual = isVirtual;
            newMBMObject.isFixed = isFixed;

            _mbmObjects.Add(newMBMObject);
        }

        /// <summary>
        /// Checks one object against the rules below in order, stopping at the first failure. It
        /// stores that object's config ID in firstError and returns the message; "0" means every
        /// rule passed. Broadcast objects may only write and may not be bitfields. Register
        /// functions need a length other than 1, 16-bit data may not use word-inverted orders 2 and
        /// 3, and bitfields are at most 16 bits.
        /// </summary>
        internal string CheckProjectObjects(MbmObject checkObject, ref int firstError)
        {
            //COMMON FOR ALL MODEBUS OBJECTS

            if (checkObject.deviceIndex == -1 && !checkObject.isBroadcast)
            {
                //CHECK: A device must be selected
                firstError = checkObject.configID;
                return Resources.error_check_deviceNeeded;
            }

            if (checkObject.isBroadcast && checkObject.readFunc != ModbusFunction.NO_FUNCTION)
            {
                //CHECK: A broadcast signal can be used only for writing
                firstError = checkObject.configID;
                return Resources.error_check_broadcastWriteOnly;
            }
            if (checkObject.isBroadcast && checkObject.format == MbmObjectType.BITFIELDS)
            {
                //CHECK: A broadcast signal can't be a bitfield type
                firstError = checkObject.configID;
                return Resources.error_check_broadcastNotBitfield;
            }


            if (checkObject.readFunc == ModbusFunction.NO_FUNCTION && checkObject.writeFunc == ModbusFunction.NO_FUNCTION)
            {
                firstError = checkObject.configID;
                return Resources.error_check_selectRW;
            }

            if (checkObject.readFunc == ModbusFunction.READ_COILS || checkObject.readFunc == ModbusFunction.READ_DISC_INPUTS)
            {
                if (checkObject.writeFunc == ModbusFunction.WRITE_SINGLE_REG || checkObject.writeFunc == ModbusFunction.WRITE_MULT_REGS)
                {
                    firstError = checkObject.configID;
                    return Resources.error_check_invalidRW;
                }
            }
            if (checkObject.readFunc == ModbusFunction.READ_HOLD_REGS || checkObject.readFunc == ModbusFunction.READ_INPUT_REGS)
            {
                if (checkObject.writeFunc == ModbusFunction.WRITE_SINGLE_COIL || checkObject.writeFunc == ModbusFunction.WRITE_MULT_COILS)
                {
                    firstError = checkObject.configID;
                    return Resources.error_check_invalidRW;
                }
            }
            if (checkObject.readFunc == ModbusFunction.READ_HOLD_REGS ||
                checkObject.readFunc == ModbusFunction.READ_INPUT_REGS ||
                checkObject.writeFunc == ModbusFunction.WRITE_SINGLE_REG ||
                checkObject.writeFunc == ModbusFunction.WRITE_MULT_REGS)
            {
                if (checkObject.dataLength == 1)
                {
                    firstError = checkObject.configID;
                    return Resources.error_check_invalidLenBits;
                }
            }

            if (checkObject.writeFunc == ModbusFunction.WRITE_MULT_REGS && checkObject.dataLength == 1)
            {
                firstError = checkObject.configID;
                return Resources.error_check_selectBitLength;
            }

            // A 48-bit float is refused; 48 bits are allowed for other formats.
            if (checkObject.dataLength == 48 && checkObject.format == MbmObjectType.FLOAT)
            {
                firstError = checkObject.configID;
                return Resources.error_check_Float48;
            }

            if (checkObject.dataLength == 16)
            {
                if (checkObject.byteOrder == 2 || checkObject.byteOrder == 3)
                {
                    firstError = checkObject.configID;
                    return Resources.error_check_invalidByteOrder16;
                }
            }

            if (checkObject.dataLength != 1 && checkObject.format == MbmObjectType.NO_FORMAT)
            {
                firstError = checkObject.configID;
                return Resources.error_check_invalidFormat;
            }
            // Multi-bit objects need a byte order, and -1 means none was chosen.
            if (checkObject.dataLength != 1 && checkObject.byteOrder == -1)
            {
                firstError = checkObject.configID;
                return Resources.error_check_invalidByteOrder;
            }

            if (checkObject.format == MbmObjectType.BITFIELDS && checkObject.dataLength > 16)
            {
                firstError = checkObject.configID;
                return Resources.error_check_invalidLenBitsBitfields;
            }
            // For 16-bit data, bit 15 is the last allowed, and the message reports length minus
            // one.
            if (checkObject.bit > checkObject.dataLength - 1)
            {
                firstError = checkObject.configID;
                return string.Format(Resources.error_check_invalidBitNumber, (checkObject.dataLength - 1).ToString());
            }
            // Bit plus count may reach the length but not pass it. With 16 bits, bit 12 and 4 bits
            // give 16 and pass; bit 12 and 5 bits give 17 and fail.
            if (checkObject.bit + checkObject.numOfBits > checkObject.dataLength)
            {
                firstError = checkObject.configID;
                return string.Format(Resources.error_check_invalidBitfieldsValues, checkObject.dataLength.ToString());
            }
            return "0";
        }

        /// <summary>
        /// Splits a packed ID: bit 15 flags a virtual object, bits 11 to 14 give a port or mode,
        /// and bits 3 to 10 give an index. For example, 0x8818 has bit 15 set, port field 1 and
        /// index field 3, naming the error object of the fourth enabled device on port 1.
        /// </summary>
        internal int GetConfigIndexFromDiagnostic(int fullID)
        {
            //Check if is Virtual
            bool isVirt = (((fullID & 32768) >> 15) == 1);

            //Port
            int signalMode = ((fullID & 30720) >> 11);

            if (isVirt)
            {
                MbmObject virtObject = null;
                switch (signalMode)
                {
                    // Port field 15 selects the virtual error object that has no port and no
                    // device, or -1 if there is none.
                    case 15: //Global errors
                        virtObject = _enabledMBMErrorObjects.FirstOrDefault(x => x.isVirtual && x.port == -1 && x.deviceIndex == -1 && x.isVirtual);
                        if (virtObject != null)
                        {
                            return virtObject.configID;
                        }
                        return -1;
                    default: //Port or Device Error
                        // An index field of 255, all eight bits set, selects the port's own
                        // virtual error object rather than a device's.
                        if (((fullID & 2040) >> 3) == 255) //Virtual port error
                        {
                            virtObject = _enabledMBMErrorObjects.FirstOrDefault(x => x.port == signalMode && x.deviceIndex == -1 && x.isVirtual);
                            if (virtObject != null)
                            {
                                return virtObject.configID;
                            }
                            return -1;
                        }

                        int signalIndex = ((fullID & 2040) >> 3);
                        List<MbmDevice> auxDevArray = _enabledDevices.Where(x => x.NodeIndex == signalMode).ToList();
                        // The index counts only the enabled devices on that port, in
                        // _enabledDevices order. It is turned back into the device's global Index
                        // before the error object is looked up.
                        int devIndex = auxDevArray[signalIndex].Index;
                        return _enabledMBMErrorObjects.Find(x => x.port == signalMode && x.deviceIndex == devIndex && x.isVirtual).configID;
                }

            }
            else
            {
                // A non-virtual ID is used whole as a position in _enabledMbmObjects, so it must
                // lie inside that list.
                return _enabledMbmObjects[fullID].configID;
            }
        }

        /// <summary>
        /// Rejects configurations where two enabled devices on the RTU bus, or two in the same TCP
        /// node, share a slave number. Disabled devices, and the same number on different nodes,
        /// are allowed. Grouping by slave number and skipping the first of each group leaves only
        /// the duplicates, so any element left means a clash.
        /// </summary>
        internal bool CheckMBMParams(out string errorMessage)
        {
            //CHECK ERRORS IN RTU!!
            if (_rtuDevices.Where(x => x.Enabled).GroupBy(x => x.SlaveIndex).SelectMany(grp => grp.Skip(1)).ToList().Count > 0)
            {
                errorMessage = "Slave Index must be unique";
                return false;
            }

            //CHECK ERRORS IN TCP NODES
            foreach (var TcpNode in _tcpNodes)
            {
                if (TcpNode.ContainedDevices.Where(x => x.Enabled).GroupBy(x => x.SlaveIndex).SelectMany(grp => grp.Skip(1)).ToList().Count > 0)
                {
                    errorMessage = "Slave Index must be unique";
                    return false;
                }
            }
            
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Adds eleven cells in COL_ order for the object at position i. Fixed objects get most
        /// cells read-only. Coil and discrete-input functions lock length, format and byte order.
        /// Bit and bit count show a dash unless the format is BITFIELDS.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell cellTextbox = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell cellButton = new DataGridViewOptionsButtonCell();

            // The header keeps the zero-based config ID while the index cell shows it plus one.
            // CheckThisRow and AutoEnumRegisters subtract one from the index cell to get back to
            // the list position.
            row.HeaderCell.Value = _mbmObjects[i].configID.ToString();

            ////Index
            cell.Value = (_mbmObjects[i].configID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);

            //DEVICE
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50; //HIDDEN THE LIST
            cellCombo = AddDevicesToCombo(cellCombo);

            cellCombo.FlatStyle = FlatStyle.Flat;
            // DisplayStyle Nothing hides the dropdown button, so the combo reads like plain text
            // until edited.
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            // The value must be one of the strings AddDevicesToCombo listed, and
            // GetDeviceIndexValue builds it in that same <port>_<device> form.
            cellCombo.Value = GetDeviceIndexValue(_mbmObjects[i]);

            row.Cells.Add(cellCombo);

            if (_mbmObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //Slave Num
            cellTextbox = new DataGridViewTextBoxCell();
            // The slave number is derived from the device and is never edited directly.
            cellTextbox.Value = GetDeviceSlaveNum(_mbmObjects[i]);
            cellTextbox.MaxInputLength = MAX_STRING_LENGTH; //Maximum lenght of the text box
            row.Cells.Add(cellTextbox);
            cellTextbox.ReadOnly = true;

            //READ
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50; //HIDDEN THE LIST
            cellCombo.Items.Add("-");
            cellCombo.Items.Add(JalvirixMb.GetFunctionFromIndex(ModbusFunction.READ_COILS));
            cellCombo.Items.Add(JalvirixMb.GetFunctionFromIndex(ModbusFunction.READ_DISC_INPUTS));
            cellCombo.Items.Add(JalvirixMb.GetFunctionFromIndex(ModbusFunction.READ_HOLD_REGS));
            cellCombo.Items.Add(JalvirixMb.GetFunctionFromIndex(ModbusFunction.READ_INPUT_REGS));

            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            cellCombo.Value = JalvirixMb.GetFunctionFromIndex(_mbmObjects[i].readFunc);

            row.Cells.Add(cellCombo);

            if (_mbmObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //WRITE
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50; //HIDDEN THE LIST
            cellCombo.Items.Add("-");
            cellCombo.Items.Add(JalvirixMb.GetFunctionFromIndex(ModbusFunction.WRITE_SINGLE_COIL));
            cellCombo.Items.Add(JalvirixMb.GetFunctionFromIndex(ModbusFunction.WRITE_SINGLE_REG));
            cellCombo.Items.Add(JalvirixMb.GetFunctionFromIndex(ModbusFunction.WRITE_MULT_COILS));
            cellCombo.Items.Add(JalvirixMb.GetFunctionFromIndex(ModbusFunction.WRITE_MULT_REGS));

            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            cellCombo.Value = JalvirixMb.GetFunctionFromIndex(_mbmObjects[i].writeFunc);

            row.Cells.Add(cellCombo);

            if (_mbmObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //DATA LENGHT
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50; //HIDDEN THE LIST
            cellCombo = JalvirixMb.PopulateDataLengthComboBox(cellCombo, false, _mbmObjects[i].isFixed);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            cellCombo.Value = JalvirixMb.GetLenBitStringFromIndex(_mbmObjects[i].dataLength);

            row.Cells.Add(cellCombo);

            // Coil and discrete-input functions, on either the read or the write side, are
            // single-bit, so length, format and byte order are locked. The later isFixed check can
            // only lock further, never unlock.
            if (_mbmObjects[i].readFunc == ModbusFunction.READ_COILS || _mbmObjects[i].readFunc == ModbusFunction.READ_DISC_INPUTS || _mbmObjects[i].writeFunc == ModbusFunction.WRITE_SINGLE_COIL || _mbmObjects[i].writeFunc == ModbusFunction.WRITE_MULT_COILS)
            {
                cellCombo.ReadOnly = true;
            }
            else
            {
                cellCombo.ReadOnly = false;
            }

            if (_mbmObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //FORMAT
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50; //HIDDEN THE LIST
            cellCombo = JalvirixMb.PopulateFormatComboBox(cellCombo, false, _mbmObjects[i].isFixed);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            cellCombo.Value = JalvirixMb.GetFormatStringFromIndex(_mbmObjects[i].format);

            row.Cells.Add(cellCombo);

            if (_mbmObjects[i].readFunc == ModbusFunction.READ_COILS || _mbmObjects[i].readFunc == ModbusFunction.READ_DISC_INPUTS || _mbmObjects[i].writeFunc == ModbusFunction.WRITE_SINGLE_COIL || _mbmObjects[i].writeFunc == ModbusFunction.WRITE_MULT_COILS)
            {
                cellCombo.ReadOnly = true;
            }
            else
            {
                cellCombo.ReadOnly = false;
            }

            if (_mbmObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //BYTEORDER
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50; //HIDDEN THE LIST

            cellCombo.Items.Add("-");
            cellCombo.Items.Add("0: Big Endian");
            cellCombo.Items.Add("1: Little Endian");
            cellCombo.Items.Add("2: Word Inv BE");
            cellCombo.Items.Add("3: Word Inv LE");

            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            // The five items above cover a dash and byte orders 0 to 3; the stored number is
            // converted to one of these labels.
            cellCombo.Value = JalvirixMb.GetByteOrderFromIndex(_mbmObjects[i].byteOrder);
            row.Cells.Add(cellCombo);

            if (_mbmObjects[i].readFunc == ModbusFunction.READ_COILS || _mbmObjects[i].readFunc == ModbusFunction.READ_DISC_INPUTS || _mbmObjects[i].writeFunc == ModbusFunction.WRITE_SINGLE_COIL || _mbmObjects[i].writeFunc == ModbusFunction.WRITE_MULT_COILS)
            {
                cellCombo.ReadOnly = true;
            }
            else
            {
                cellCombo.ReadOnly = false;
            }

            if (_mbmObjects[i].isFixed)
            {
                cellCombo.ReadOnly = true;
            }

            //ADDRESS
            cellButton = new DataGridViewOptionsButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // Runs on click: marks the button cell through Tag, then asks listeners to
                    // number addresses from 0 in steps of 1, up to the address ceiling.
                    cellButton.Tag = true;
                    var listEv = new AutoEnumStruct()
                    {
                        Increment = 1,
                        StartIndex = 0,
                        MaxValue = MAX_ADDRESS_VALUE,
                    };
                    // The AutoEnumStruct is passed as the sender along with the click arguments.
                    // The event is invoked without a null check, so a listener must be attached.
                    AutoEnumRegistersHandler(listEv, e); //Notifies the auto enumeration request
                }
            };
            cellButton.Value = _mbmObjects[i].address.ToString();
            cellButton.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            row.Cells.Add(cellButton);

            // Fixed objects show a dash instead of their stored address.
            if (_mbmObjects[i].isFixed)
            {
                cellButton.ReadOnly = true;
                cellButton.Value = "-";
            }

            //BIT
            cellTextbox = new DataGridViewTextBoxCell();
            cellTextbox.Value = _mbmObjects[i].bit.ToString();
            cellTextbox.MaxInputLength = MAX_STRING_LENGTH; //Maximum lenght of the text box
            row.Cells.Add(cellTextbox);

            // Bit and bit count only apply to bitfields, so other formats show a dash.
            if (_mbmObjects[i].isFixed || _mbmObjects[i].format != MbmObjectType.BITFIELDS)
            {
                cellTextbox.ReadOnly = true;
                cellTextbox.Value = "-";
            }

            //#BIT
            cellTextbox = new DataGridViewTextBoxCell();
            cellTextbox.Value = JalvirixMb.GetBitLength(_mbmObjects[i].numOfBits);
            cellTextbox.MaxInputLength = MAX_STRING_LENGTH; //Maximum lenght of the text box
            row.Cells.Add(cellTextbox);

            if (_mbmObjects[i].isFixed || _mbmObjects[i].format != MbmObjectType.BITFIELDS)
            {
                cellTextbox.ReadOnly = true;
                cellTextbox.Value = "-";
            }
        }

        /// <summary>
        /// Builds the device combo string: "RTU_&lt;name&gt;" for port 0, or "&lt;node
        /// description&gt;_&lt;name&gt;" for TCP ports, using Broadcast as the name for broadcast
        /// objects. Gives a dash when the object has no port, or has no device and is not a
        /// broadcast.
        /// </summary>
        private string GetDeviceIndexValue(MbmObject mbmObject)
        {
            //not connected
            if (mbmObject.port == -1)
            {
                return "-";
            }

            //No broadcast nor port assigned (for trigger and virtual)
            if (mbmObject.deviceIndex == -1 && !mbmObject.isBroadcast)
            {
                return "-";
            }

            string portName, deviceName;
            if (mbmObject.port == 0)
            {
                //Device index not relevant when the signal is broadcast
                portName = "RTU";
                if (mbmObject.isBroadcast)
                {
                    deviceName = BROADCAST_DEVICE_STRING;
                }
                else
                {
                    deviceName = _rtuDevices[mbmObject.deviceIndex].Name;
                }
            }
            else
            {
                //Device index not relevant when the signal is broadcast
                portName = _tcpNodes[mbmObject.port - 1].Description;
                if (mbmObject.isBroadcast)
                {
                    deviceName = BROADCAST_DEVICE_STRING;
                }
                else
                {
                    deviceName = _tcpNodes[mbmObject.port - 1].ContainedDevices[mbmObject.deviceIndex].Name;
                }
            }
            return portName + "_" + deviceName;
        }

        /// <summary>
        /// Turns a combo string back into a device index on the given port. Gives -1 for no port,
        /// for broadcast, or when nothing matches (which is also logged). Any exception is logged
        /// and gives -1.
        /// </summary>
        private Int16 GetDeviceIndexFromDeviceString(string value, int port)
        {
            try
            {
                //Not connected
                if (port == -1)
                {
                    return -1;
                }

                string valueToSearch;
                if (port == 0) //is RTU
                {
                    // For RTU, everything after the first underscore is the name, so "RTU_Pump_2"
                    // looks up Pump_2.
                    valueToSearch = value.Substring(value.IndexOf('_') + 1);
                }
                else
                {
                    string prefix = _tcpNodes[port - 1].Description + "_";
                    valueToSearch = value.Replace(prefix, "");
                }

                if (valueToSearch == BROADCAST_DEVICE_STRING)
                {
                    return -1;
                }
                else
                {
                    if (port == 0) //is RTU
                    {
                        for (int i = 0; i < _rtuDevices.Count; i++)
                        {
                            if (_rtuDevices[i].Name == valueToSearch)
                            {
                                return (Int16)i;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _tcpNodes[port - 1].ContainedDevices.Count; i++)
                        {
                            // TCP devices are matched by suffix on the full string, and the first
                            // device whose underscore-prefixed name ends the string wins.
                            if (value.EndsWith("_" + _tcpNodes[port - 1].ContainedDevices[i].Name))
                            {
                                return (Int16)i;
                            }
                        }
                    }
                }
                JalvirixLog.WriteError("Unable to parse the MBM devName. Index not found!. ", 0);
                return -1;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to parse the MBM devName. GetIndexFromDeviceName. ", ex);
                return -1;
            }
        }

        /// <summary>
        /// Returns true for a dash, a broadcast on the port, or a string naming an existing device
        /// on that port. An exception, such as a TCP port with no node, is logged and gives false.
        /// </summary>
        private bool CheckValidDeviceName(string value, int port)
        {
            try
            {
                //Not connected (case for virtual and triggers)
                if (value == "-")
                {
                    return true;
                }

                string valueToSearch;
                if (port == 0) //is RTU
                {
                    // Substring(4) skips the four characters of "RTU_"; a shorter string throws
                    // and ends in the catch.
                    valueToSearch = value.Substring(4);
                    if (GetBroadcastFromDeviceName(value,port)) //Broadcast
                    {
                        return true;
                    }
                    
                    for (int i = 0; i < _rtuDevices.Count; i++)
                    {
                        if (_rtuDevices[i].Name == valueToSearch)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    string prefix = _tcpNodes[port - 1].Description + "_";
                    valueToSearch = value.Replace(prefix, "");
                    if (GetBroadcastFromDeviceName(value, port)) //Broadcast
                    {
                        return true;
                    }
                    for (int i = 0; i < _tcpNodes[port - 1].ContainedDevices.Count; i++)
                    {
                        if (_tcpNodes[port - 1].ContainedDevices[i].Name == valueToSearch)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the slave number of the object's device as text. Gives a dash when the object
        /// has no port or no device, which includes broadcast objects with device -1.
        /// </summary>
        private string GetDeviceSlaveNum(MbmObject mbmObject)
        {
            if (mbmObject.port == -1 || mbmObject.deviceIndex == -1)
            {
                return "-";
            }

            if (mbmObject.port == 0)
            {
                return _rtuDevices[mbmObject.deviceIndex].SlaveIndex.ToString();
            }
            else
            {
                return _tcpNodes[mbmObject.port - 1].ContainedDevices[mbmObject.deviceIndex].SlaveIndex.ToString();
            }
        }

        /// <summary>
        /// Same lookup from a port and a device index, used by CheckThisRow after the device cell
        /// changes.
        /// </summary>
        private string GetDeviceSlaveNum(int devIndex, int port)
        {
            if (port == -1 || devIndex == -1)
            {
                return "-";
            }

            if (port == 0)
            {
                return _rtuDevices[devIndex].SlaveIndex.ToString();
            }
            else
            {
                return _tcpNodes[port - 1].ContainedDevices[devIndex].SlaveIndex.ToString();
            }
        }

        /// <summary>
        /// Items go in a fixed order: RTU broadcast, RTU devices, then each TCP node's broadcast
        /// followed by its devices, and a dash last for no device.
        /// </summary>
        private DataGridViewComboBoxCell AddDevicesToCombo(DataGridViewComboBoxCell cellCombo)
        {
            //Add RTU broadcast (not added to the _rtuDevices array, but indentified with null)
            cellCombo.Items.Add("RTU" + "_" + BROADCAST_DEVICE_STRING);
            //RTU Devices
            foreach (MbmDevice rtu in _rtuDevices)
            {
                cellCombo.Items.Add("RTU" + "_" + rtu.Name);
            }

            //TCP Devices
            foreach (MbmTcpNode node in _tcpNodes)
            {
                cellCombo.Items.Add(node.Description + "_" + BROADCAST_DEVICE_STRING);
                foreach (MbmDevice tcp in node.ContainedDevices)
                {
                    cellCombo.Items.Add(node.Description + "_" + tcp.Name);
                }
            }

            cellCombo.Items.Add("-");

            return cellCombo;
        }

        /// <summary>
        /// Re-evaluates a row after the cell at indexChanged is edited. It clears isCorrect for a
        /// bit, bit count or address that is not a plain number; addresses above 65535 also fail,
        /// but addresses of virtual objects are not checked. It then adjusts the read-only state
        /// and values of dependent cells. isCorrect is only ever cleared, so the caller's initial
        /// value stands when all checks pass.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            // The index cell is one-based, so subtracting one gives the object's position in
            // _mbmObjects.
            int i = Convert.ToInt32(dataGridViewRow.Cells[this.COL_INDEX].Value) - 1;
            DataGridViewRow editRow = dataGridViewRow;

            if (indexChanged < columnsCount && indexChanged > 0 && dataGridViewRow.Cells[indexChanged].Value != null)
            {
                string value = (string)dataGridViewRow.Cells[indexChanged].Value;
            }

            if (indexChanged == COL_BIT)
            {
                if (dataGridViewRow.Cells[COL_BIT].Value == null || !System.Text.RegularExpressions.Regex.IsMatch(dataGridViewRow.Cells[COL_BIT].Value.ToString(), "^\\d+$"))
                {
                    isCorrect = false;
                }
            }

            if (indexChanged == COL_BITLENGHT)
            {
                if (dataGridViewRow.Cells[COL_BITLENGHT].Value == null || !System.Text.RegularExpressions.Regex.IsMatch(dataGridViewRow.Cells[COL_BITLENGHT].Value.ToString(), "^\\d+$"))
                {
                    isCorrect = false;
                }
            }
            if (!_mbmObjects[i].isVirtual)
            {
                if (indexChanged == COL_ADDRESS)
                {
                    if (dataGridViewRow.Cells[COL_ADDRESS].Value == null || !System.Text.RegularExpressions.Regex.IsMatch(dataGridViewRow.Cells[COL_ADDRESS].Value.ToString(), "^\\d+$") || Convert.ToInt32(dataGridViewRow.Cells[COL_ADDRESS].Value.ToString()) > MAX_ADDRESS_VALUE)
                    {
                        isCorrect = false;
                    }
                }
            }

            // Read labels starting with 1 or 2, and write labels starting with 5 or 15, are the
            // coil and discrete-input functions. Such a row is forced to length 1, with dashes in
            // the format, byte order and bit cells.
            if (dataGridViewRow.Cells[COL_READ].Value.ToString().StartsWith("1") || dataGridViewRow.Cells[COL_READ].Value.ToString().StartsWith("2") ||
                dataGridViewRow.Cells[COL_WRITE].Value.ToString().StartsWith("5") || dataGridViewRow.Cells[COL_WRITE].Value.ToString().StartsWith("15"))
            {
                editRow.Cells[COL_DATALENGTH].ReadOnly = true; //DataLength
                editRow.Cells[COL_DATALENGTH].Value = "1";
                editRow.Cells[COL_BYTEORDER].ReadOnly = true; //ByteOrder
                editRow.Cells[COL_BYTEORDER].Value = "-";
                editRow.Cells[COL_FORMAT].ReadOnly = true; //Format
                editRow.Cells[COL_FORMAT].Value = "-";
                editRow.Cells[COL_BIT].ReadOnly = true; //Bit
                editRow.Cells[COL_BIT].Value = "-";
                editRow.Cells[COL_BITLENGHT].ReadOnly = true; //#Bit
                editRow.Cells[COL_BITLENGHT].Value = "-";
            }
            else
            {
                // Otherwise the length becomes editable again, and byte order and format are
                // unlocked if they were locked. Their values are left for the user to change.
                editRow.Cells[COL_DATALENGTH].ReadOnly = false; //DataLength
                if (editRow.Cells[COL_BYTEORDER].ReadOnly)
                {
                    editRow.Cells[COL_BYTEORDER].ReadOnly = false;
                }

                if (editRow.Cells[COL_FORMAT].ReadOnly)
                {
                    editRow.Cells[COL_FORMAT].ReadOnly = false;
                }
            }

            // Choosing length 1 by hand locks format and byte order to a dash, matching the
            // single-bit case above.
            if (indexChanged == COL_DATALENGTH && dataGridViewRow.Cells[COL_DATALENGTH].Value.ToString() == "1")
            {
                editRow.Cells[COL_FORMAT].ReadOnly = true; //Format
                editRow.Cells[COL_FORMAT].Value = "-";
                editRow.Cells[COL_BYTEORDER].ReadOnly = true; //ByteOrder
                editRow.Cells[COL_BYTEORDER].Value = "-";
            }

            // Format labels starting with 4 are treated as bitfields: the length is forced to 16
            // and the bit cells are unlocked. Any other format blanks and locks them.
            if (!dataGridViewRow.Cells[COL_FORMAT].Value.ToString().StartsWith("4"))
            {
                editRow.Cells[COL_BIT].ReadOnly = true; //Bit
                editRow.Cells[COL_BIT].Value = "-";
                editRow.Cells[COL_BITLENGHT].ReadOnly = true; //#Bit
                editRow.Cells[COL_BITLENGHT].Value = "-";
            }
            else
            {
                editRow.Cells[COL_DATALENGTH].ReadOnly = true; //DataLength
                editRow.Cells[COL_DATALENGTH].Value = "16";

                editRow.Cells[COL_BIT].ReadOnly = false; //Bit
                editRow.Cells[COL_BITLENGHT].ReadOnly = false; //#Bit
            }
            // The bit cells are reset only when the format itself was just changed, to bit 0 and
            // count 1 for a bitfield. Edits to other cells keep the user's bit values.
            if (indexChanged == COL_FORMAT)
            {
                if (dataGridViewRow.Cells[COL_FORMAT].Value.ToString().StartsWith("4"))
                {
                    editRow.Cells[COL_BIT].Value = "0";
                    editRow.Cells[COL_BITLENGHT].Value = "1";
                }
                else
                {
                    editRow.Cells[COL_BIT].Value = "-";
                    editRow.Cells[COL_BITLENGHT].Value = "-";
                }
            }

            editRow.Cells[COL_SLAVENUM].ReadOnly = true;
            // After a device change, the slave number is recomputed from the port and device the
            // new string resolves to.
            if (indexChanged == COL_DEVICE)
            {
                int port = GetPortFromDeviceName(editRow.Cells[COL_DEVICE].Value.ToString());
                int devIndex = GetDeviceIndexFromDeviceString(editRow.Cells[COL_DEVICE].Value.ToString(), port);
                editRow.Cells[COL_SLAVENUM].Value = GetDeviceSlaveNum(devIndex, port);
            }

            return editRow;
        }

        /// <summary>
        /// Returns false when the object's port does not belong to the current media. Virtual or
        /// broadcast objects without a device return true, and other objects without one return
        /// false. Otherwise the device's Enabled flag decides. Any exception, such as an index past
        /// the device list, is logged and gives false.
        /// </summary>
        internal bool IsEnabledDevice(MbmObject mbmObject)
        {
            try
            {
                if (mbmObject.port == 0 && media == (int)DevMedia.TCP)
                {
                    return false;
                }
                if (mbmObject.port != 0 && media == (int)DevMedia.RTU)
                {
                    return false;
                }

                int devIndex = mbmObject.deviceIndex;
                if (devIndex == -1)
                {
                    if (mbmObject.isVirtual)
                    {
                        return true;
                    }
                    else if (mbmObject.isBroadcast)
                    {
                        return true;
                    }
                    return false;
                }

                if (mbmObject.port == 0)
                {
                    if (_rtuDevices[devIndex].Enabled)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (_tcpNodes[mbmObject.port - 1].ContainedDevices[devIndex].Enabled)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Stores edited grid values into a copy of the object at rowIndex and puts the copy back,
        /// so fields not in the grid, such as isVirtual, isFixed and the conversions, carry over.
        /// The port is resolved first because the device index and broadcast flag are looked up
        /// relative to it.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            MbmObject editObject = new MbmObject(_mbmObjects[rowIndex]);

            // The one-based index cell becomes the zero-based ID, and the external ID is set equal
            // to it.
            editObject.configID = (Int16)(Convert.ToInt32(tempDataRow.Cells[COL_INDEX].Value.ToString()) - 1);
            editObject.externalID = editObject.configID;

            // Virtual objects with a dash device resolve to port 0 rather than -1.
            editObject.port = GetPortFromDeviceName(tempDataRow.Cells[COL_DEVICE].Value.ToString(), editObject.isVirtual);
            editObject.deviceIndex = GetDeviceIndexFromDeviceString(tempDataRow.Cells[COL_DEVICE].Value.ToString(), editObject.port);
            editObject.isBroadcast = GetBroadcastFromDeviceName(tempDataRow.Cells[COL_DEVICE].Value.ToString(), editObject.port);
            editObject.writeFunc = (ModbusFunction)JalvirixMb.GetIndexFromString(tempDataRow.Cells[COL_WRITE].Value.ToString());
            editObject.readFunc = (ModbusFunction)JalvirixMb.GetIndexFromString(tempDataRow.Cells[COL_READ].Value.ToString());
            editObject.dataLength = JalvirixMb.GetIndexFromString(tempDataRow.Cells[COL_DATALENGTH].Value.ToString());
            editObject.format = (MbmObjectType)JalvirixMb.GetIndexFromString(tempDataRow.Cells[COL_FORMAT].Value.ToString());
            editObject.byteOrder = JalvirixMb.GetIndexFromString(tempDataRow.Cells[COL_BYTEORDER].Value.ToString());

            // Fixed objects ignore the bit, count and address cells and store -1 for all three.
            if (editObject.isFixed)
            {
                editObject.bit = -1;
                editObject.numOfBits = -1;
                editObject.address = -1;
            }
            else
            {
                if (tempDataRow.Cells[COL_BIT].Value.ToString() == "-")
                {
                    editObject.bit = -1;
                }
                else
                {
                    editObject.bit = (Int16)Convert.ToInt32(tempDataRow.Cells[COL_BIT].Value);
                }

                if (tempDataRow.Cells[COL_BITLENGHT].Value.ToString() == "-")
                {
                    editObject.numOfBits = -1;
                }
                else
                {
                    editObject.numOfBits = (Int16)Convert.ToInt32(tempDataRow.Cells[COL_BITLENGHT].Value);
                }


                // The value is cast through UInt16, so an out-of-range number wraps: 65536 stores
                // 0 and 70000 stores 4464.
                editObject.address = (UInt16)Convert.ToInt32(tempDataRow.Cells[COL_ADDRESS].Value);
            }

            _mbmObjects[rowIndex] = editObject;
        }

        /// <summary>
        /// Returns true when the combo string names the port's broadcast entry; a dash is never
        /// broadcast. RTU strings are read from character 4, after "RTU_", and TCP strings with
        /// "&lt;description&gt;_" removed. Errors are logged and give false.
        /// </summary>
        private bool GetBroadcastFromDeviceName(string value, int port)
        {
            try
            {
                if (value == "-")
                {
                    return false;
                }

                if (port == 0)
                {
                    return value.Substring(4) == BROADCAST_DEVICE_STRING;
                }
                else
                {
                    string prefix = _tcpNodes[port - 1].Description + "_";
                    return value.Replace(prefix, "") == BROADCAST_DEVICE_STRING;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Resolves a combo string to a port. A dash gives 0 for virtual objects and -1 otherwise.
        /// A first underscore-separated part of RTU gives 0. Anything else gives the one-based
        /// position of the first TCP node FindNodeByValue accepts. No match is logged and gives -1.
        /// </summary>
        private Int16 GetPortFromDeviceName(string value, bool isVirtual = false)
        {
            try
            {
                if (value == "-" && isVirtual)
                {
                    return 0;
                }

                if (value.Equals("-"))
                {
                    return -1;
                }

                if (value.Split('_')[0] == "RTU")
                {
                    return 0;
                }
                else
                {
                    for (int i = 0; i < _tcpNodes.Count; i++) //Search among all the nodes for the device name 
                    {
                        bool found = FindNodeByValue(_tcpNodes[i], value);
                        if (found)
                        {
                            return (Int16)(i + 1);
                        }
                    }
                }

                JalvirixLog.WriteError("Unable to GetPortFromDeviceName. Index not found!", 0);
                return -1;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GetPortFromDeviceName.", ex);
                return -1;
            }
        }

        /// <summary>
        /// Accepts a string of the form "&lt;description&gt;_&lt;rest&gt;" when rest is the name of
        /// one of the node's devices, or when the string is exactly
        /// "&lt;description&gt;_Broadcast".
        /// </summary>
        private bool FindNodeByValue(MbmTcpNode node, string value)
        {
            string sTest = node.Description + "_";
            if (value.StartsWith(sTest))
            {
                // StartsWith has already succeeded, so index is 0 and the device name is
                // everything after the description and its underscore.
                int index = value.IndexOf(sTest);
                //Search if it's a TCP device
                if (node.ContainedDevices.Exists(x => x.Name == value.Substring(index + node.Description.Length + 1)))
                {
                    return true;
                }
                else
                {
                    //Search if it's a TCP broadcast
                    if (node.Description + "_Broadcast" == value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds increment, which may be negative, to the config and external IDs of every object
        /// after position offset; offset itself is unchanged. For example, offset 4 with increment
        /// 1 turns IDs 5, 6 and 7 into 6, 7 and 8. Objects are copied and replaced rather than
        /// edited in place.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _mbmObjects.Count; i++)
            {
                Int16 newIDX = (Int16)(_mbmObjects[i].configID + increment);
                var editedObj = new MbmObject(_mbmObjects[i]);
                editedObj.configID = newIDX;
                editedObj.externalID = newIDX;
                _mbmObjects[i] = editedObj;
            }
        }

        /// <summary>
        /// Builds a new object from a grid row whose columns may be shifted right by offsetColumn,
        /// with config and external ID set to offsetCfgId. A length of -1 marks the row fixed,
        /// which makes a dash device resolve to port 0 and makes bit, count and address -1. The
        /// final isFixed and isVirtual flags are then set from the isVirtual argument alone.
        /// </summary>
        internal MbmObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isVirtual = false)
        {
            MbmObject newObj = new MbmObject();
            newObj.configID = offsetCfgId;
            newObj.externalID = newObj.configID;

            newObj.dataLength = JalvirixMb.GetIndexFromString(row.Cells[COL_DATALENGTH + offsetColumn].Value.ToString());

            newObj.port = GetPortFromDeviceName(row.Cells[(COL_DEVICE + offsetColumn)].Value.ToString(), (newObj.dataLength == -1));

            newObj.deviceIndex = GetDeviceIndexFromDeviceString(row.Cells[COL_DEVICE + offsetColumn].Value.ToString(), newObj.port);
            newObj.isBroadcast = GetBroadcastFromDeviceName(row.Cells[COL_DEVICE + offsetColumn].Value.ToString(), newObj.port);
            newObj.writeFunc = (ModbusFunction)JalvirixMb.GetIndexFromString(row.Cells[COL_WRITE + offsetColumn].Value.ToString());
            newObj.readFunc = (ModbusFunction)JalvirixMb.GetIndexFromString(row.Cells[COL_READ + offsetColumn].Value.ToString());

            newObj.format = (MbmObjectType)JalvirixMb.GetIndexFromString(row.Cells[COL_FORMAT + offsetColumn].Value.ToString());
            newObj.byteOrder = JalvirixMb.GetIndexFromString(row.Cells[COL_BYTEORDER + offsetColumn].Value.ToString());

            if (newObj.dataLength == -1)
            {
                newObj.isFixed = true;
            }
            if (newObj.isFixed)
            {
                newObj.bit = -1;
                newObj.numOfBits = -1;
                newObj.address = -1;
            }
            else
            {
                // A dash bit clears both bit and count; otherwise the count cell must hold a
                // number as well.
                if (row.Cells[COL_BIT + offsetColumn].Value.ToString() == "-")
                {
                    newObj.bit = -1;
                    newObj.numOfBits = -1;
                }
                else
                {
                    newObj.bit = (Int16)Convert.ToInt32(row.Cells[COL_BIT + offsetColumn].Value);
                    newObj.numOfBits = (Int16)Convert.ToInt32(row.Cells[COL_BITLENGHT + offsetColumn].Value);
                }

                newObj.address = (UInt16)Convert.ToInt32(row.Cells[COL_ADDRESS + offsetColumn].Value);
            }

            // Filters and operations are both parsed from the second-to-last cell of the row,
            // differing only in the second argument passed to the parser.
            newObj.filterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            newObj.operationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());

            if (isVirtual)
            {
                newObj.isFixed = true;
                newObj.isVirtual = true;
            }
            else
            {
                newObj.isFixed = false;
                newObj.isVirtual = false;
            }

            return newObj;
        }

        #region Import Methods
        internal void UpdateMBMParametersFromXBL(XblNode mbmXBL)
        {

        }

        #endregion
        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }

        /// <summary>
        /// Adds the device, write, read and address column positions, each shifted by offset.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(this.COL_DEVICE + offset);
            visibleCols.Add(this.COL_WRITE + offset);
            visibleCols.Add(this.COL_READ + offset);
            visibleCols.Add(this.COL_ADDRESS + offset);
        }

        /// <summary>
        /// Returns false for virtual objects and for objects with no read function; every other
        /// object returns true.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_mbmObjects[index].isVirtual)
            {
                return false;
            }
            if (_mbmObjects[index].readFunc == ModbusFunction.NO_FUNCTION)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Name is the device name and Text adds the slave number in brackets, as in Pump (3). The
        /// check mirrors Enabled.
        /// </summary>
        internal TreeNode GetDeviceTreeNode(MbmDevice dev)
        {
            TreeNode newTvNode = new TreeNode();
            newTvNode.Name = dev.Name;
            newTvNode.Text = dev.Name + " (" + dev.SlaveIndex + ")";
            newTvNode.Checked = dev.Enabled;
            return newTvNode;
        }

        /// <summary>
        /// Descriptions longer than 10 characters are cut to 10 and followed by an ellipsis, then
        /// IP and port are appended in brackets. Name and Text get the same string.
        /// </summary>
        internal TreeNode GetTCPNodeTreeNode(MbmTcpNode tcpNode)
        {
            TreeNode newTvNode = new TreeNode();
            string shortDesc = tcpNode.Description;
            if (shortDesc.Length > _COL_BITLENGHT)
            {
                shortDesc = shortDesc.Substring(0, _COL_BITLENGHT) + "...";
            }
            newTvNode.Name = shortDesc + " (" + tcpNode.IPAddress.ToString() + ":" + tcpNode.Port + ")";
            newTvNode.Text = shortDesc + " (" + tcpNode.IPAddress.ToString() + ":" + tcpNode.Port + ")";
            return newTvNode;
        }

        /// <summary>
        /// Every column allows multi-selection.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Rejects edits to any column of a virtual object; a negative column index is accepted.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (columnIndex >= 0 && _mbmObjects[rowIndex].isVirtual)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Numbers the address of every selected row from startIndex in steps of increment, in row
        /// order. Returns false without changes if any selected cell is outside the address column.
        /// Virtual rows are skipped and use no number: start 100, step 2, and rows A, virtual B, C
        /// give A 100 and C 102. Each change is stored in _mbmObjects and announced through
        /// UpdateObjectInDataGridView.
        /// </summary>
        internal bool AutoEnumRegisters(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            List<DataGridViewCell> editCells = new List<DataGridViewCell>();

            foreach (DataGridViewCell cell in cellCollection)
            {
                if (cell.ColumnIndex != COL_ADDRESS + colOffset) //All the cells have to be on the address column
                {
                    return false;
                }

                editCells.Add(cell);
            }

            editCells = editCells.OrderBy(x => x.RowIndex).ToList();

            int i = startIndex;
            for (int j = 0; j < editCells.Count; j++)
            {
                // Column 0 holds the one-based index, so minus one gives the position in
                // _mbmObjects however the grid is sorted.
                int index = Convert.ToInt32(editCells[j].OwningRow.Cells[0].Value) - 1;
                var auxObj = new MbmObject(_mbmObjects[index]);
                if (!auxObj.isVirtual)
                {
                    auxObj.address = i;
                    _mbmObjects[index] = auxObj;

                    // ObjIndex is passed as -1 and RowIndex as the grid row of the changed cell.
                    UpdateObjectInDataGridView(new CellModificationModel()
                    {
                        ColIndex = COL_ADDRESS + colOffset,
                        NewValue = auxObj.address.ToString(),
                        ObjIndex = -1,
                        RowIndex = editCells[j].RowIndex
                    }, new EventArgs());

                    //Recalculate position
                    i += increment;
                }
            }
            return true;
        }

        /// <summary>
        /// For every pair of device index and read function among enabled objects, merges the
        /// objects' registers into poll records of at most max_elements registers. Each record gets
        /// its device, its function, and the first and last positions in _enabledMbmObjects it
        /// covers. Any exception is logged and yields an empty list.
        /// </summary>
        internal List<PollRecord> GenerateAllPollRecords(int max_elements, bool allowMissRegisters)
        {
            try
            {
                //Sample (RTU)
                //READ COILS
                //  - Slave1: Index(0 to 3)Index(6 to 7) --> Bytes 3F, C0
                //  - Slave2: Index(0 to 2)Index(4 to 9)Index(15) --> Bytes 17, 3E 01
                //READ DISC INPUTS
                //  - Slave1: Index(0 to 1)Index(3 to 7) --> Bytes 1B, F0
                //  - Slave3: Index(0 to 1) --> Bytes 03

                //Get how many devices there's registers
                var indexList = _enabledMbmObjects.Select(x => x.deviceIndex).Distinct().ToList();
                //Get how many functions there's allocated
                var funcList = _enabledMbmObjects.Select(x => x.readFunc).Distinct().ToList();


                // Write-only objects have no read function and never generate polls.
                if (funcList.Contains(ModbusFunction.NO_FUNCTION))
                {
                    funcList.Remove(ModbusFunction.NO_FUNCTION);
                }

                var records = new List<PollRecord>();

                foreach (var devIndex in indexList)
                {
                    foreach (var readIndex in funcList)
                    {
                        //Get the enabled objects with deviceIndex and readFunc
                        var objectsList = _enabledMbmObjects.Where(x => x.deviceIndex == devIndex && x.readFunc == readIndex).ToList();

                        if (objectsList.Count > 0 && readIndex != ModbusFunction.NO_FUNCTION)
                        {
                            //Order by address
                            objectsList = objectsList.Where(x => x.readFunc != ModbusFunction.NO_FUNCTION).OrderBy(x => x.address).ToList();

                            //Filtering equal addresses for read and write functions 
                            var candidatesList = GeneratePollCandidatesList(objectsList);

                            // Each device and function pair is split on its own, so a record never
                            // mixes devices or functions.
                            var auxRecords = GeneratePollRecordsV2(candidatesList, max_elements, allowMissRegisters);
                            for (int i = 0; i < auxRecords.Count; i++)
                            {
                                var newPR = new PollRecord(auxRecords[i]);

                                newPR.device = devIndex;
                                newPR.func = readIndex;
                                // Positions are searched in the current _enabledMbmObjects, so
                                // they match the exported signal order only when SortMBMArray has
                                // already set that order.
                                newPR.indexFirst = _enabledMbmObjects.FindIndex(x => x.address == newPR.regStart && x.deviceIndex == devIndex && x.readFunc == readIndex);

                                // The last covered object is one whose address equals the record's
                                // end. Failing that, it is a 32-, 48- or 64-bit object whose last
                                // register (address plus 1, 2 or 3) is the end. If none matches, 0
                                // is kept.
                                int auxIndx = 0;
                                if (_enabledMbmObjects.FindLastIndex(x => x.address == newPR.regStop && x.deviceIndex == devIndex && x.readFunc == readIndex) != -1)
                                {
                                    auxIndx = _enabledMbmObjects.FindLastIndex(x => x.address == newPR.regStop && x.deviceIndex == devIndex && x.readFunc == readIndex);
                                }
                                else if (_enabledMbmObjects.FindLastIndex(x => x.address + 1 == newPR.regStop && x.dataLength == 32 && x.deviceIndex == devIndex && x.readFunc == readIndex) != -1)
                                {
                                    auxIndx = _enabledMbmObjects.FindLastIndex(x => x.address + 1 == newPR.regStop && x.dataLength == 32 && x.deviceIndex == devIndex && x.readFunc == readIndex);
                                }
                                else if (_enabledMbmObjects.FindLastIndex(x => x.address + 2 == newPR.regStop && x.dataLength == 48 && x.deviceIndex == devIndex && x.readFunc == readIndex) != -1)
                                {
                                    auxIndx = _enabledMbmObjects.FindLastIndex(x => x.address + 2 == newPR.regStop && x.dataLength == 48 && x.deviceIndex == devIndex && x.readFunc == readIndex);
                                }
                                else if (_enabledMbmObjects.FindLastIndex(x => x.address + 3 == newPR.regStop && x.dataLength == 64 && x.deviceIndex == devIndex && x.readFunc == readIndex) != -1)
                                {
                                    auxIndx = _enabledMbmObjects.FindLastIndex(x => x.address + 3 == newPR.regStop && x.dataLength == 64 && x.deviceIndex == devIndex && x.readFunc == readIndex);
                                }

                                newPR.indexLast = auxIndx;
                                auxRecords[i] = newPR;
                            }

                            if (auxRecords.Count != 0)
                            {
                                records.AddRange(auxRecords);
                            }
                        }
                    }
                }
                return records;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return new List<PollRecord>();
            }
        }

        /// <summary>
        /// Turns each object into a register span, each register holding 16 bits. Single-bit and
        /// 16-bit objects cover only their address; 32-bit objects span address to address + 1,
        /// 48-bit to + 2 and 64-bit to + 3. For example, a 32-bit object at 11 spans 11 to 12.
        /// </summary>
        private List<PollingCandidate> GeneratePollCandidatesList(List<MbmObject> singleObjectList)
        {
            List<PollingCandidate> auxList = new List<PollingCandidate>();
            foreach (var mbmSignal in singleObjectList)
            {
                PollingCandidate newCandidate = new PollingCandidate();
                newCandidate.startRegister = mbmSignal.address;
                newCandidate.endRegister = mbmSignal.address;
                if (mbmSignal.dataLength == 32)
                {
                    newCandidate.endRegister++;
                }
                else if (mbmSignal.dataLength == 48)
                {
                    newCandidate.endRegister = newCandidate.endRegister + 2;
                }
                else if (mbmSignal.dataLength == 64)
                {
                    newCandidate.endRegister = newCandidate.endRegister + 3;
                }
                auxList.Add(newCandidate);
            }
            return auxList;
        }

        /// <summary>
        /// Walks addresses from the lowest start (held in addrMax) to the highest end (held in
        /// addrMin). A record opens at each candidate start and extends until a gap (unless missing
        /// registers are allowed), the size limit, or the last address. At the limit or the end it
        /// steps back to the nearest candidate end, so a multi-register value is never split across
        /// records.
        /// </summary>
        private List<PollRecord> GeneratePollRecordsV2(List<PollingCandidate> registersArray, int maxElements, bool allowMissingRegisters)
        {
            List<PollRecord> records = new List<PollRecord>();

            int addrMin = registersArray.Max(x => x.endRegister);

            int addrMax = registersArray.Min(x => x.startRegister);

            for (int curAddr = addrMax; curAddr <= addrMin;)
            {
                //If the current candidate is not Min, go to next one
                if (!registersArray.Any(x => x.startRegister == curAddr))
                {
                    curAddr++;
                    continue;
                }

                //Calculate how many registers there's between startCandidatesIndex and index
                int start = curAddr;
                int stop = -1;
                // With spans 10, 11 to 12 and 14, limit 100 and no missing registers, the first
                // record stops at the gap at 13, giving 10 to 12, and 14 forms a second record.
                // Allowing missing registers gives one record, 10 to 14. With a limit of 2, the
                // walk reaches 11, steps back to the end at 10 and closes 10 to 10.
                while (curAddr <= addrMin && curAddr < maxElements + start)
                {
                    //First, we can detect if there's a broken registers, and if the behavior is as expected we'll add the registers before that
                    if (!registersArray.Any(x => PollCandidateContains(x, curAddr)) && !allowMissingRegisters)
                    {
                        stop = curAddr - 1;
                        break;
                    }

                    //If we reach the maximum register or the last address, close the record at the last register end
                    if (curAddr - start == maxElements - 1 || curAddr == addrMin)
                    {
                        // Backing up until some candidate ends at curAddr keeps the record's last
                        // register on a value boundary.
                        while (!registersArray.Any(x => x.endRegister == curAddr))
                        {
                            curAddr--;
                        }
                        stop = curAddr;
                        curAddr++;
                        break;
                    }

                    curAddr++;
                }

                //The register is valid
                records.Add(JalvirixMb.CreatePollRecord(start, stop));

                //Go to the next candidates
                while (!registersArray.Any(x => curAddr >= x.startRegister && x.endRegister <= curAddr))
                {
                    curAddr++;
                }

                while (registersArray.Any(x => (x.endRegister > stop + 1) && x.endRegister > curAddr && x.startRegister <= curAddr) && curAddr > start + 1)
                {
                    curAddr--;
                }
            }
            return records;
        }

        /// <summary>
        /// Both ends of the span count as inside.
        /// </summary>
        private bool PollCandidateContains(PollingCandidate pc, int register)
        {
            return (register >= pc.startRegister && register <= pc.endRegister);
        }

        /// <summary>
        /// Returns 13 plus the inter-frame time divided by 1000 and multiplied by baud rate over
        /// 11. For example, 5 and 9600 give 13 + 0.005 × 872.7, about 17.36.
        /// </summary>
        private double GenerateOverCostTime(int timeInterFrame, ModbusFunction readFunc, int baudrate)
        {
            return 13 + (((double)timeInterFrame) / 1000d) * (baudrate / 11d);
        }

        /// <summary>
        /// Renumbers after the TCP node at indexDeleted is removed. Later nodes and their devices
        /// move down by one. Objects on the deleted node's port lose their port, device and
        /// broadcast flag, and objects on later ports move down. For example, deleting node 1 (port
        /// 2) leaves port 1 objects alone, unassigns port 2 objects and makes port 3 objects port
        /// 2.
        /// </summary>
        internal void UpdateTCPNodesAfterDelete(int indexDeleted)
        {
            for (int i = 0; i < _tcpNodes.Count; i++)
            {
                if (_tcpNodes[i].Index > indexDeleted)
                {
                    //Update device indexes
                    for (int j = 0; j < _tcpNodes[i].ContainedDevices.Count; j++)
                    {
                        var newDevice = new MbmDevice(_tcpNodes[i].ContainedDevices[j]);
                        newDevice.NodeIndex--;
                        _tcpNodes[i].ContainedDevices[j] = newDevice;
                    }

                    //Update the node
                    var newNode = _tcpNodes[i];
                    newNode.Index--;
                    _tcpNodes[i] = newNode;
                }
            }

            for (int i = 0; i < _mbmObjects.Count; i++)
            {
                // Every object is copied and replaced, including those that need no change.
                var newObj = new MbmObject(_mbmObjects[i]);
                if (newObj.port == indexDeleted + 1)
                {
                    newObj.port = -1;
                    newObj.deviceIndex = -1;
                    newObj.isBroadcast = false;
                }
                else if (newObj.port > indexDeleted + 1)
                {
                    newObj.port--;
                }
                _mbmObjects[i] = newObj;
            }
        }

        /// <summary>
        /// Choose if a columns is numeric or not
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override bool SortByNumber(int index)
        {
            // Only index, bit and address sort numerically; the other columns sort as text.
            if (index == this.COL_INDEX)
            {
                return true;
            }

            if (index == this.COL_BIT)
            {
                return true;
            }

            if (index == this.COL_ADDRESS)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks one text value against its column's rules and reports OK, ERROR_FORMAT or
        /// ERROR_COMPATIBILITY. Address, bit and bit-count failures use a resource message; other
        /// failures use "Invalid value". args carries the row's format once known. For the format
        /// column, a non-null args list also receives the parsed format, which is how
        /// CheckThisExcelRow learns it.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null)
        {
            errorMessage = "Invalid value";
            MbmObjectType? objFormat;
            if (args != null && args.Count > 0)
            {
                objFormat = (MbmObjectType?)args[0];
            }
            else
            {
                objFormat = null;
            }

            switch (columnIndex)
            {
                //Config Index doesn't need to be validated, it's computed in code
                case _COL_INDEX:
                    error = RowValidation.OK;
                    return true;

                // A device string passes when its port resolves to -1, which covers a dash and
                // names matching no port. It also passes when CheckValidDeviceName finds the name
                // on the resolved port. A port that resolves but names no device is a
                // compatibility error.
                case _COL_DEVICE:
                    {
                        Int16 auxPort = GetPortFromDeviceName((string)value);
                        if (auxPort == -1 || CheckValidDeviceName((string)value, auxPort)) //Check port match with dev name
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        error = RowValidation.ERROR_COMPATIBILITY;
                        return false;
                    }

                case _COL_SLAVENUM:
                    {
                        uint auxDev;
                        // Slave numbers are 0 to 255, or a dash.
                        if (TypeUtils.CheckUIntAndDash((string)value, out auxDev, 0, 255))
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }

                case _COL_READ:
                    {
                        if (JalvirixMb.GetIndexFromFunction((string)value) != null)
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                case _COL_WRITE:
                    {
                        if (JalvirixMb.GetIndexFromFunction((string)value) != null)
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }

                case _COL_DATA_LENGTH:
                    {
                        // Lengths are limited to 1, 16, 32, 48 and 64 bits.
                        if (TypeUtils.CheckIntegerInList((string)value, new List<int>() { 1, 16, 32, 48, 64 }))
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }

                case _COL_FORMAT:
                    {
                        // With args null the format value is not parsed at all and passes.
                        if (args != null)
                        {
                            if (JalvirixMb.GetIndexFromFormatString((string)value) == null)
                            {
                                error = RowValidation.ERROR_FORMAT;
                                return false;
                            }
                            else
                            {
                                args.Add(JalvirixMb.GetIndexFromFormatString((string)value));
                            }
                        }

                        error = RowValidation.OK;
                        return true;
                    }

                case _COL_BYTEORDER:
                    {
                        if (JalvirixMb.GetIndexFromByteOrder((string)value) != null)
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }

                case _COL_ADDRESS:
                    {
                        uint auxAddr;
                        // Addresses run from 0 to 65535, or a dash.
                        if (TypeUtils.CheckUIntAndDash((string)value, out auxAddr, 0, MAX_ADDRESS_VALUE))
                        {
                            error = RowValidation.OK;
                            return true;
                        }
                        errorMessage = Resources.col_error_MBMAddress;
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }

                case _COL_BIT:
                    {
                        // For bitfields the bit must be a number from 0 to 15, with no dash. For
                        // other known formats only a dash passes. With the format unknown, either
                        // a dash or 0 to 15 is accepted.
                        if (objFormat.HasValue)
                        {
                            if (objFormat.Value == MbmObjectType.BITFIELDS)
                            {
                                UInt16 auxBitInd;
                                if (TypeUtils.CheckUInt16((string)value, out auxBitInd, 0, 15))
                                {
                                    error = RowValidation.OK;
                                    return true;
                                }
                                errorMessage = Resources.col_error_Bit;
                                error = RowValidation.ERROR_FORMAT;
                                return false;
                            }
                            //Not a bitfield: only the dash is allowed
                            if ((string)value == "-")
                            {
                                error = RowValidation.OK;
                                return true;
                            }
                            errorMessage = Resources.col_error_Bit;
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                        else
                        {
                            uint auxBitInd;
                            if (TypeUtils.CheckUIntAndDash((string)value, out auxBitInd, 0, 15))
                            {
                                error = RowValidation.OK;
                                return true;
                            }
                            errorMessage = Resources.col_error_Bit;
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                    }

                case _COL_BITLENGHT:
                    {
                        // Same scheme for the bit count, whose numeric range is 1 to 15.
                        if (objFormat.HasValue)
                        {
                            if (objFormat.Value == MbmObjectType.BITFIELDS)
                            {
                                UInt16 auxBitNum;
                                if (TypeUtils.CheckUInt16((string)value, out auxBitNum, 1, 15))
                                {
                                    error = RowValidation.OK;
                                    return true;
                                }
                                errorMessage = Resources.col_error_NumOfBits;
                                error = RowValidation.ERROR_FORMAT;
                                return false;
                            }
                            //Not a bitfield: only the dash is allowed
                            if ((string)value == "-")
                            {
                                error = RowValidation.OK;
                                return true;
                            }
                            errorMessage = Resources.col_error_NumOfBits;
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                        else
                        {
                            uint auxBitNum;
                            if (TypeUtils.CheckUIntAndDash((string)value, out auxBitNum, 1, 15))
                            {
                                error = RowValidation.OK;
                                return true;
                            }
                            errorMessage = Resources.col_error_NumOfBits;
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                    }

                // Columns beyond 10 are never valid.
                default:
                    error = RowValidation.ERROR_FORMAT;
                    return false;
            }
        }

        /// <summary>
        /// Parses a line shaped like prefix:hexID=value;... The hex ID becomes a config ID through
        /// GetConfigIndexFromDiagnostic, and the first value part becomes a double. An "f" or empty
        /// value sets 255 instead. For example, hex 0000000A is ID 10, non-virtual, mapping to the
        /// config ID of the eleventh enabled object.
        /// </summary>
        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id)
        {
            string[] auxStrings = line.Split('=');

            int parsedValue = Int32.Parse(auxStrings[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
            id = GetConfigIndexFromDiagnostic(parsedValue);
            if (auxStrings[1] == "f" || auxStrings[1] == "")
            {
                value = (double)byte.MaxValue;
                return;
            }
            else
            {
                string[] valueParts = auxStrings[1].Split(';');

                value = TypeUtils.ParseDoubleFromValueString(valueParts[0]);
            }

            return;
        }

        /// <summary>
        /// Formats a value write for the object with this config ID. It finds the object among
        /// enabled or error objects, passes its sorted position to the Modbus helper, and returns
        /// "1MM:" followed by the helper's text. When the helper fails, any message it gave is
        /// shown over the first open form and an empty string is returned; empty helper text also
        /// gives an empty string.
        /// </summary>
        internal string CreateExternalUpdateValueLine(string value, int objConfigID)
        {
            MbmObject associatedObject = GetSortedObject(objConfigID);

            string auxMessage;
            string message;  
            int sorteIndex = _enabledMbmObjects.FindIndex(x => x.configID == associatedObject.configID);
            if (!JalvirixMb.CreateMBMSignalViewerLineNoPrefix(associatedObject, sorteIndex, value, _enabledDevices, out auxMessage, out message))
            {
                if (!string.IsNullOrEmpty(message))
                {
                    MetroMessageBox.Show(Application.OpenForms[0], message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                return "";
            }

            if (!string.IsNullOrEmpty(auxMessage))
            {
                return "1" + _myPrefix +':'+ auxMessage;
            }

            return "";
        }

        /// <summary>
        /// Builds a value query from the computed ID, written as eight upper-case hex digits after
        /// "1MM:" and followed by a question mark. For example, ID 26 becomes 1MM:0000001A?.
        /// </summary>
        internal string CreateExternalAskValueLine(int objConfigID)
        {
            var associatedObject = GetSortedObject(objConfigID);

            int eID = JalvirixMb.ConstructMBMExternalID(associatedObject,_enabledMbmObjects.FindIndex(x => x.configID == associatedObject.configID), _enabledDevices);

            string auxMessage = eID.ToString("X");
            auxMessage = auxMessage.PadLeft(8, '0');

            return "1" + _myPrefix + ':' + auxMessage+ '?';
        }

        #endregion
    }
}
