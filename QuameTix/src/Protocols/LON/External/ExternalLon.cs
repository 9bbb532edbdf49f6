/*
 * Holds the LON protocol configuration: the full lists of objects (signals) and devices, the SNVT
 * table and user UNVTs, and the general network settings. It shows these as DataGridView rows,
 * checks edited cells, and reads and writes them as XML project elements. It also serializes the
 * enabled subset into an XBL tree: a node 17 with scalar children 1–6, a devices array under node
 * 7 and a signals array under node 8. Diagnostic strings from the device are mapped back to config
 * ids through list positions. Before XBL creation or diagnostics, the caller must assign
 * _enabledLonObjects, _enabledLonErrorObjects and _enabledDevices and run
 * CreateEnabledDevicesList, because the constructor and ParseProtocol leave these unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Properties;
using QuameTix.JalvirixUtils;
using QuameTix.Common;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace QuameTix.Protocols.LON.External
{
    /// <summary>
    /// LON flavour of ExternalProtocol. The five column constants fix the cell order shared by
    /// GetExternalCols, PopulateRow, CheckThisExcelRow and CheckAllowedValue.
    /// </summary>
    public class ExternalLon : ExternalProtocol
    {
        #region Constant Definitions
        /// <summary>
        /// Cell positions inside a LON row. PopulateRow adds cells in exactly this order, and
        /// CheckAllowedValue switches on these values, so reordering one place means reordering all
        /// of them.
        /// </summary>
        public const int _COL_INDEX = 0;
        public const int _COL_DEVICE = 1;
        public const int _COL_SNVTNAME = 2;
        public const int _COL_ADDRESS = 3;
        public const int _COL_RW = 4;

        /// <summary>
        /// Built once per instance by InitializeDataColumns; GetExternalCols hands out these same
        /// column objects each time it is called.
        /// </summary>
        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_device;
        private DataGridViewColumn ch_snvtName;
        private DataGridViewColumn ch_address;
        private DataGridViewColumn ch_rw;

        public const int MAX_STRING_LENGTH = 128;
        /// <summary>
        /// Upper limit for an address, used by CheckThisRow, CheckAllowedValue and the
        /// auto-enumeration button. CreateSignalsXBLNode still writes the address as a single byte.
        /// </summary>
        private const int MAX_ADDRESS_VALUE = 65535;
        #endregion

        #region Fields
        //-----------------------------------------------------------------------------
        //Variable definitions
        //-----------------------------------------------------------------------------
        private frmExternalLon _myForm;
        //Arrays
       
        public List<LonObject> _lonObjects;
        /// <summary>
        /// Objects exported to XBL. An object's position in this list is its diagnostic index (see
        /// GetDiagnosticIndex). After CreateEnabledDevicesList, its deviceIndex points into
        /// _enabledDevices rather than _lonDevices.
        /// </summary>
        public List<LonObject> _enabledLonObjects;
        /// <summary>
        /// Searched by deviceIndex when a diagnostic code has bit 15 set. CreateEnabledDevicesList
        /// also counts these objects when deciding which devices to enable.
        /// </summary>
        public List<LonObject> _enabledLonErrorObjects; //Objects with Failure Value from an enabled device
        public List<LonObject> _lonObjectsForRestore;
        /// <summary>
        /// Every configured device. A LonObject.deviceIndex is a position in this list, as read by
        /// GetDeviceIndexValue and IsEnabledDevice, and -1 means no device.
        /// </summary>
        public List<LonDevice> _lonDevices;
        /// <summary>
        /// Copies of the devices that own at least one enabled or error object, filled by
        /// CreateEnabledDevicesList. Each copy's index is its position in this list.
        /// </summary>
        public List<LonDevice> _enabledDevices;
        /// <summary>
        /// Built-in table replaced by JalvirixLon.PopulateSNVTTable in ParseProtocol; UNVTs come
        /// from the project XML instead.
        /// </summary>
        public List<Lon_Snvt> _snvtCollection;
        public List<Snvt_Item> _unvtCollection;
        /// <summary>
        /// Incremented once per signal read by ParseLONObjects.
        /// </summary>
        public int objectsCount;

        //XBL NODE
        public byte[] domain;
        /// <summary>
        /// Only the lowest byte of this, subnet, lonNode and addressingMode goes into the XBL node.
        /// For example, a subnet of 300 (0x012C) becomes 0x2C on a little-endian machine.
        /// </summary>
        public int lenghtDomain;
        public int subnet;
        public int lonNode;
        public LonAddressing addressingMode;
        /// <summary>
        /// Serialized as a two-byte field; the ushort cast keeps only the low 16 bits.
        /// </summary>
        public int pollPeriod;

        /// <summary>
        /// Invoked directly by AutoEnumRegisters and by the address button in PopulateRow, so a
        /// handler has to be attached before those paths run.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        public event EventHandler AutoEnumRegistersHandler;

        #endregion
        #region Properties
        /// <summary>
        /// Instance getters for the column constants; the grid methods below index cells through
        /// these.
        /// </summary>
        public int COL_INDEX { get { return _COL_INDEX; } }

        public int COL_DEVICE { get { return _COL_DEVICE; } }

        public int COL_SNVTNAME { get { return _COL_SNVTNAME; } }

        public int COL_ADDRESS { get { return _COL_ADDRESS; } }

        public int COL_RW { get { return _COL_RW; } }

        #endregion

        #region GeneralVariables
        /// <summary>
        /// Must equal the number of column constants; CheckThisExcelRow rejects any row whose cell
        /// count differs from it.
        /// </summary>
        public int columnsCount = 5;
        private string _myTabName = "LON";
        private string _myPrefix = "LN";
        public int maxObjects = -1;
        #endregion
        private Internal_Protocol _internalProtocol;

        /// <summary>
        /// Passing initializeForm as false skips creating the editor form; GetMyForm then creates
        /// it on first request. The enabled-object and enabled-device lists are not created here.
        /// </summary>
        public ExternalLon(Internal_Protocol internalProtocol, bool initializeForm = true)
        {            
            //-----------------------------------------------------------------------------
            //Subprogram description
            //-----------------------------------------------------------------------------
            //"""Class constructor"""

            if (initializeForm)
                this._myForm = new frmExternalLon();

            this._lonObjects = new List<LonObject>();
            this._lonDevices = new List<LonDevice>(); //List of devices
            this._snvtCollection = new List<Lon_Snvt>(); //Collection of SNVTs
            this._unvtCollection = new List<Snvt_Item>(); //Collection of UNVTs
            this._internalProtocol = internalProtocol;
            // Columns are built once, so every later GetExternalCols call shares them.
            this.InitializeDataColumns();
        }
        /// <summary>
        /// Creates the editor form lazily when the constructor was told not to.
        /// </summary>
        public override Form GetMyForm()
        {
            if (this._myForm == null)
                this._myForm = new frmExternalLon();
            return this._myForm;
        }
        #region Interface functions
        /// <summary>
        /// Returns a fresh list each call, but it always holds the same five column instances, in
        /// column-constant order.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn>
                {
                    ch_index,
                    ch_device,
                    ch_snvtName,
                    ch_address,
                    ch_rw
                };
        }
        public void InitializeDataColumns()
        {
            // A DataGridViewColumn makes new cells by cloning its CellTemplate, so this one text
            // cell can act as the template for all five columns.
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            //-----------------------------------------------------------------------------
            //Subprogram description
            //-----------------------------------------------------------------------------
            //"""Configures columns of the DataGridView in the MainForm"""

            //Index column
            this.ch_index = new DataGridViewColumn();
            this.ch_index.Name = Properties.Resources.lon_index;
            this.ch_index.ReadOnly = true;
            this.ch_index.Width = 55;
            this.ch_index.ValueType = typeof(uint);
            this.ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            // Hidden, yet its value (configID + 1, as written by PopulateRow) is what
            // CheckThisRow, SaveThisRow and AutoEnumRegisters read to find an object's list
            // position.
            this.ch_index.Visible = false;
            this.ch_index.CellTemplate = cell;
            this.ch_index.ToolTipText = Properties.Resources.lon_indexTooltip;

            //Device column
            this.ch_device = new DataGridViewColumn();
            this.ch_device.Name = Properties.Resources.lon_device;
            this.ch_device.Width = 140;
            this.ch_device.SortMode = DataGridViewColumnSortMode.Automatic;
            this.ch_device.Visible = true;
            this.ch_device.CellTemplate = cell;
            this.ch_device.ToolTipText = Properties.Resources.lon_deviceTooltip;

            //SNVTName column
            this.ch_snvtName = new DataGridViewColumn();
            this.ch_snvtName.Name = Properties.Resources.lon_snvtName;
            this.ch_snvtName.Width = 150;
            this.ch_snvtName.SortMode = DataGridViewColumnSortMode.Automatic;
            this.ch_snvtName.Visible = true;
            this.ch_snvtName.CellTemplate = cell;
            this.ch_snvtName.ToolTipText = Properties.Resources.lon_snvtNameTooltip;

            //Address column
            this.ch_address = new DataGridViewColumn();
            this.ch_address.Name = Properties.Resources.lon_address;
            this.ch_address.Width = 150;
            this.ch_address.SortMode = DataGridViewColumnSortMode.Automatic;
            this.ch_address.Visible = true;
            this.ch_address.CellTemplate = cell;
            this.ch_address.ToolTipText = Properties.Resources.lon_addressTooltip;

            //R/W column
            this.ch_rw = new DataGridViewColumn();
            this.ch_rw.Name = Properties.Resources.lon_rw;
            this.ch_rw.Width = 55;
            this.ch_rw.SortMode = DataGridViewColumnSortMode.Automatic;
            this.ch_rw.Visible = true;
            this.ch_rw.CellTemplate = cell;
            this.ch_rw.ToolTipText = Properties.Resources.lon_rwTooltip;
        }

        /// <summary>
        /// Copies the general settings and the device list into the form, then rebuilds the device
        /// tree as one root with a child per device. The autoCheckNode flag is raised for the whole
        /// rebuild and lowered at the end, so SetChecked calls made here are not treated as user
        /// actions.
        /// </summary>
        internal void LoadFormOptions(frmExternalLon externalForm)
        {
            //-----------------------------------------------------------------------------
            //Subprogram description
            //"""Loads LON options into the editor form"""
            //-----------------------------------------------------------------------------

            externalForm.InitializeDevicesArray(this._lonDevices);
            externalForm.autoCheckNode = true; //Avoid action when checking the current node at beginning

            //Load general LON options (main config)
            externalForm.tb_domain.Text = this.domain.ByteArrayToString();
            externalForm.nb_subnet.Value = this.subnet;
            externalForm.nb_pollPeriod.Value = this.pollPeriod;
            externalForm.cb_domainLength.Text = this.lenghtDomain.ToString();
            externalForm.nb_node.Value = this.lonNode;
            // Any addressing value other than these two leaves both radio buttons as the form had
            // them.
            switch (this.addressingMode)
            {
                case LonAddressing.NEURONID:
                    externalForm.rb_typeNeuronID.Checked = true;
                    break;
                case LonAddressing.SUBNET:
                    externalForm.rb_typeSubnet.Checked = true;
                    break;
            }
            //Devices table
            externalForm.tv_devices.Nodes.Clear(); //Clear all nodes & children
            // Devices are always added under Nodes[0], so this root must be created before the
            // loop.
            externalForm.tv_devices.Nodes.Add("LON Devices"); //Add root node
            //For devices
            foreach (LonDevice dev in externalForm._devicesList)
            {
                // The node's Checked flag comes from the form's GetDeviceTreeNode; it is then
                // pushed into the tri-state view explicitly.
                var tempNode = externalForm.GetDeviceTreeNode(dev);
                externalForm.tv_devices.Nodes[0].Nodes.Add(tempNode); //Add devices to the root node
                //If the device is checked (enabled)
                if (tempNode.Checked)
                    externalForm.tv_devices.SetChecked(tempNode, TriStateTreeView.CheckState.Checked);
                else
                    externalForm.tv_devices.SetChecked(tempNode, TriStateTreeView.CheckState.Unchecked);
            }

            //Expand parent nodes
            externalForm.tv_devices.ExpandAll();
            // The root starts selected, so the import panel shows and devices are added under it.
            externalForm.tv_devices.SelectedNode = externalForm.tv_devices.Nodes[0];
            // Lowered only after every programmatic check and the root selection, so later clicks
            // are handled as user changes.
            externalForm.autoCheckNode = false;
            return;
        }
        /// <summary>
        /// Orders by device first, then address. For example, (dev1, 5), (dev0, 9), (dev0, 2)
        /// becomes (dev0, 2), (dev0, 9), (dev1, 5). Diagnostic indexes are positions in this list,
        /// so they change whenever it is sorted.
        /// </summary>
        internal void SortLONArray()
        {
            //Sort the enabled device array
            this._enabledLonObjects = this._enabledLonObjects.OrderBy(x => x.deviceIndex).ThenBy(y => y.address).ToList();
        }

        /// <summary>
        /// Each cell value is turned into a string, a null cell as an empty one, and checked by its
        /// column's rule. errorColumn is -1 on success and points to the failing column otherwise.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage, out int errorColumn)
        {
            //-----------------------------------------------------------------------------
            //Subprogram description
            //""" Checks the integrity of an external row"""
            //-----------------------------------------------------------------------------
            errorMessage = "";
            // A wrong cell count is reported against column 0.
            errorColumn = 0;
            //Check number of cells
            if (tempRow.Cells.Count != this.columnsCount)
            {
                errorColumn = 0;
                return RowValidation.ERROR;
            }
            //Check every cell
            for (int i = 0; i < this.columnsCount; i++)
            {
                RowValidation errorCode;
                errorColumn = i;
                // Convert.ToString turns a null cell value into an empty string, so
                // CheckAllowedValue always receives a string.
                string tempValueStr = Convert.ToString(tempRow.Cells[i].Value);
                // Stops at the first failing column; errorColumn is already set to that column and
                // errorMessage comes from CheckAllowedValue.
                if (!CheckAllowedValue(i, tempValueStr, out errorMessage, out errorCode))
                    return errorCode;
            }
            //Everything OK
            errorColumn = -1;
            return RowValidation.OK;
        }

        /// <summary>
        /// Builds the LON root node 17 with children 1–6 (domain length, domain, subnet, node,
        /// addressing mode, poll period). It then adds node 7 for devices and node 8 for signals
        /// when those builders return non-null. Any exception is logged, the out node is set to
        /// null and false is returned with a resource message.
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";
            //-----------------------------------------------------------------------------
            //Subprogram description
            //-----------------------------------------------------------------------------
            //Function CreateExternalXBLNode()
            //-----------------------------------------------------------------------------
            try
            {
                //Create LON XBL Node
                externalNode = new XblNode(17, 0, null, true); //Create parent node for LON


                // Element 0 of BitConverter output is the low byte on a little-endian machine, so
                // only values 0–255 survive this one-byte field.
                byte[] _bytes1 = new byte[] { BitConverter.GetBytes(this.lenghtDomain)[0] };
                XblNode _newNode = new XblNode(1, 1, _bytes1); //Domain length
                externalNode.Items.Add(_newNode);
                // The domain node's length is the actual array length, so any domain byte count is
                // written as is.
                _newNode = new XblNode(2, (uint)this.domain.Length, this.domain); //Domain
                externalNode.Items.Add(_newNode);
                _bytes1 = new byte[] { BitConverter.GetBytes(this.subnet)[0] };
                _newNode = new XblNode(3, 1, _bytes1); //Subnet
                externalNode.Items.Add(_newNode);
                _bytes1 = new byte[] { BitConverter.GetBytes(this.lonNode)[0] };
                _newNode = new XblNode(4, 1, _bytes1); //Node
                externalNode.Items.Add(_newNode);
                _bytes1 = new byte[] { BitConverter.GetBytes((int)this.addressingMode)[0] };
                _newNode = new XblNode(5, 1, _bytes1); //Addressing mode
                externalNode.Items.Add(_newNode);
                // Same two-byte pattern used for every 16-bit field in this class: cast to ushort,
                // pass through XBLParser.ReverseBytes, then BitConverter.GetBytes.
                _newNode = new XblNode(6, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)pollPeriod))); //Poll period
                externalNode.Items.Add(_newNode);

                //Add the Devices array node(0x7):
                XblNode arrayXBLNode = this.CreateDevicesXBLNode();
                // Null only when there are no enabled devices, in which case node 7 is left out.
                if (arrayXBLNode != null)
                    externalNode.Items.Add(arrayXBLNode);

                //Add the Objects array node (0x8):
                arrayXBLNode = this.CreateSignalsXBLNode();
                if (arrayXBLNode != null)
                    externalNode.Items.Add(arrayXBLNode);

                return true;
            }
            catch (Exception error)
            {
                JalvirixLog.WriteError(error);
                externalNode = null;
                messageError = Properties.Resources.error_createExternalXBLNode;
                return false;
            }
        }

        /// <summary>
        /// Emits one array item per non-virtual enabled object, in list order. Each item holds tags
        /// 1–4 (device, SNVT number, address, R/W) and 5–6 (offset, type) from the resolved SNVT.
        /// Tags 7–8 are added only for set bit fields and tags 9–11 (a, b, c) unless the type is
        /// BITFIELDS with a nonzero SNVT number. Then come tag 12 (external id), tag 13 (config
        /// id), tag 14 (conversion) when not 255, and tag 15 (filter) when nonzero.
        /// </summary>
        private XblNode CreateSignalsXBLNode()
        {
            XblNode signalsFather;
            //-----------------------------------------------------------------------------
            //Subprogram description
            //"""Creates an array of LON objects XBL"""
            //-----------------------------------------------------------------------------
            //CPC constant - This is mandatory when the CPC reads the XBL file
            //-----------------------------------------------------------------------------
            XblArray signalsArray;
            int k;
            byte[] _bytes1;
            byte[] _bytes2;
            XblNode x, _newNode;
            signalsFather = new XblNode(8, 0, null, true); //Parent node (bit 1 is fixed)
            //Create an array for storing the objects
            signalsArray = new XblArray(1, 0, null, true, this._enabledLonObjects.Where(x2 => x2.isVirtual == false).ToList().Count);

            k = 0;
            //For each object
            for (int i = 0; i < this._enabledLonObjects.Count; i++)
            {
                //Do not add virtual signals
                if (this._enabledLonObjects[i].isVirtual == false)
                {
                    //For each array item
                    signalsArray.items[k] = new List<XblElement>();
                    //Device index
                    _bytes1 = new byte[2];
                    // Expects deviceIndex already remapped to an _enabledDevices position by
                    // CreateEnabledDevicesList, so it matches the device array order.
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledLonObjects[i].deviceIndex)), 0, _bytes1, 0, 2);
                    x = new XblNode(1, 2, _bytes1);
                    signalsArray.items[k].Add(x);
                    //SNVT number
                    _bytes1 = new byte[1];
                    // One byte: SNVT numbers above 255 lose their high bits here.
                    Buffer.BlockCopy(BitConverter.GetBytes(_enabledLonObjects[i].snvtNumber), 0, _bytes1, 0, 1);
                    x = new XblNode(2, 1, _bytes1);
                    signalsArray.items[k].Add(x);
                    //Address
                    _bytes1 = new byte[1];
                    Buffer.BlockCopy(BitConverter.GetBytes(_enabledLonObjects[i].address), 0, _bytes1, 0, 1);
                    x = new XblNode(3, 1, _bytes1);
                    signalsArray.items[k].Add(x);
                    //R/W mode
                    _bytes1 = new byte[1];
                    Buffer.BlockCopy(BitConverter.GetBytes((int)_enabledLonObjects[i].rwMode), 0, _bytes1, 0, 1);                    
                    x = new XblNode(4, 1, _bytes1);
                    signalsArray.items[k].Add(x);
                    //---

                    //Node: SNVTName
                    Snvt_Item currentSNVT = JalvirixLon.GetSNVTFromSNVTIndex(_enabledLonObjects[i].snvtNumber, _enabledLonObjects[i].snvtItem, this._snvtCollection, this._unvtCollection);

                    //Offset
                    _bytes1 = new byte[2];
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)currentSNVT.offset)), 0, _bytes1, 0, 2);
                    x = new XblNode(5, 2, _bytes1);
                    signalsArray.items[k].Add(x);
                    //Data type
                    _bytes1 = new byte[1];
                    Buffer.BlockCopy(BitConverter.GetBytes((byte)currentSNVT.type), 0, _bytes1, 0, 1);
                    x = new XblNode(6, 1, _bytes1);
                    signalsArray.items[k].Add(x);
                    //In case there is any bitfield, add more information
                    if (currentSNVT.bitOffset != -1)
                    {
                        _bytes1 = new byte[1];
                        Buffer.BlockCopy(BitConverter.GetBytes(currentSNVT.bitOffset), 0, _bytes1, 0, 1);
                        XblNode bn = new XblNode(7, 1, _bytes1);
                        signalsArray.items[k].Add(bn);
                    }
                    if (currentSNVT.bitLength != -1)
                    {
                        _bytes1 = new byte[1];
                        Buffer.BlockCopy(BitConverter.GetBytes(currentSNVT.bitLength), 0, _bytes1, 0, 1);
                        XblNode bn = new XblNode(8, 1, _bytes1);
                        signalsArray.items[k].Add(bn);
                    }
                    // a, b and c are skipped only for a BITFIELDS item with a nonzero SNVT number;
                    // number 0 always gets them.
                    if (currentSNVT.type != Snvt_DataType.BITFIELDS || _enabledLonObjects[i].snvtNumber == 0)
                    {
                        //A
                        _bytes1 = new byte[2];
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)currentSNVT.a)), 0, _bytes1, 0, 2);
                        XblNode bn = new XblNode(9, 2, _bytes1);
                        signalsArray.items[k].Add(bn);
                        //B
                        _bytes1 = new byte[2];
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)currentSNVT.b)), 0, _bytes1, 0, 2);
                        bn = new XblNode(10, 2, _bytes1);
                        signalsArray.items[k].Add(bn);
                        //C
                        _bytes1 = new byte[2];
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)currentSNVT.c)), 0, _bytes1, 0, 2);
                        bn = new XblNode(11, 2, _bytes1);
                        signalsArray.items[k].Add(bn);
                    }

                    //External ID
                    _bytes1 = JalvirixBinaryOps.GetExternalIdBytes(_enabledLonObjects[i].externalID, _enabledLonObjects[i].useLinkTables);
                    _newNode = new XblNode(12, (uint)_bytes1.Length, _bytes1);
                    signalsArray.items[k].Add(_newNode);
                    //Linked config ID
                    _bytes2 = new byte[2];
                    // Shortened to one byte when its first byte is zero. For example, bytes [0x00,
                    // 0x2A] become [0x2A] and node 13 gets length 1, while [0x01, 0x2C] keeps both
                    // bytes.
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_enabledLonObjects[i].configID)), 0, _bytes2, 0, 2);
                    if (_bytes2[0] == 0)
                    {
                        _bytes2[0] = _bytes2[1];
                        Array.Resize(ref _bytes2, _bytes2.Length - 1);
                    }
                    _newNode = new XblNode(13, (uint)_bytes2.Length, _bytes2);
                    signalsArray.items[k].Add(_newNode);

                    //Conversion ID
                    if (_enabledLonObjects[i].conversionID != 255)
                    {

                        _bytes1 = new byte[1] { BitConverter.GetBytes(_enabledLonObjects[i].conversionID)[0] };
                        _newNode = new XblNode(14, 1, _bytes1);
                        signalsArray.items[k].Add(_newNode);
                    }

                    //Filter conversion
                    if (currentSNVT.filter != 0)
                    {
                        _bytes1 = new byte[1];
                        Buffer.BlockCopy(BitConverter.GetBytes((uint)currentSNVT.filter), 0, _bytes1, 0, 1);
                        _newNode = new XblNode(15, 1, _bytes1);
                        signalsArray.items[k].Add(_newNode);
                    }

                    //Update lenght of the serialized object array & length+data of the array
                    XBLParser.UpdateArrayLenghtAndData(ref signalsArray, k);
                    k++;
                    //-----
                }

            }

            //Create XBL nodes and add them to the tree
            if (this._enabledLonObjects.Count > 0)
            {
                signalsFather.Items.Add(signalsArray); //Create LON_Array of Objects
                //Return the XBL class
                return signalsFather;
            }
            return null;

        }

        /// <summary>
        /// One array item per enabled device. Neuron-ID addressing writes tag 1 with the six-byte
        /// id; any other mode writes tag 2 (subnet) and tag 3 (node) as single bytes. Tag 4, the
        /// comm-status external id, is added only when idxCommError is not -1.
        /// </summary>
        private XblNode CreateDevicesXBLNode()
        {
            XblNode fatherNode;
            //-----------------------------------------------------------------------------
            //Subprogram description
            //"""Creates an array of Device XBL"""
            //-----------------------------------------------------------------------------
            //CPC -constant-  - This is mandatory when the CPC reads the XBL file
            //-----------------------------------------------------------------------------
            XblArray devicesArray;
            byte[] _bytes1;
            XblNode _newNode;
            fatherNode = new XblNode(7, 0, null, true); //Parent node (bit 1 is fixed)

            //Create an array for storing the objects
            devicesArray = new XblArray(1, 0, null, true, this._enabledDevices.Count);


            //For each enabled object
            for (int i = 0; i < this._enabledDevices.Count; i++)
            {
                //For each array item
                devicesArray.items[i] = new List<XblElement>(); //Save data of different types in a List<>

                //Create NODES
                if (this.addressingMode == LonAddressing.NEURONID)
                {
                    // The declared length is fixed at 6, whatever the length of the neuronID array
                    // parsed from the project.
                    _newNode = new XblNode(1, 6, _enabledDevices[i].neuronID); //Create node
                    devicesArray.items[i].Add(_newNode); //Add child node
                }
                else
                {
                    _bytes1 = new byte[1];
                    _bytes1[0] = BitConverter.GetBytes(_enabledDevices[i].subnet)[0];
                    _newNode = new XblNode(2, 1, _bytes1); //Create node
                    devicesArray.items[i].Add(_newNode); //Add child node

                    _bytes1 = new byte[1];
                    _bytes1[0] = BitConverter.GetBytes(_enabledDevices[i].node)[0];
                    _newNode = new XblNode(3, 1, _bytes1); //Create node
                    devicesArray.items[i].Add(_newNode); //Add child node
                }
                //Create IDX external comm status node

                if (_enabledDevices[i].idxCommError != -1)
                {
                    var idxExternalCommStatus = JalvirixBinaryOps.GetExternalIdBytes(_enabledDevices[i].idxCommError, _enabledDevices[i].useLinkTables);
                    _newNode = new XblNode(4, (uint)idxExternalCommStatus.Length, idxExternalCommStatus);
                    devicesArray.items[i].Add(_newNode);
                }

                //Update lenght of the serialized object array & length+data
                XBLParser.UpdateArrayLenghtAndData(ref devicesArray, i);

            }

            // The item count equals _enabledDevices.Count, so this is the no-enabled-devices case.
            if (devicesArray.items.Length == 0) //If no items -> no arrays
                return null;

            //Create XBL nodes and add them to the tree
            fatherNode.Items.Add(devicesArray); //Create LON_Array of Objects
            //Return the XBL class
            return fatherNode;
        }

        /// <summary>
        /// Walks _lonDevices in order and enables each device that has an enabled or error object
        /// pointing at it. The enabled objects of that device are rewritten to point at the new
        /// enabled position. For example, with objects on devices 0 and 2, _enabledDevices becomes
        /// [copy of 0, copy of 2] and device-2 objects get deviceIndex 1. A new index never exceeds
        /// the old one and i only rises, so a rewritten object is never matched again. Error
        /// objects keep their original deviceIndex.
        /// </summary>
        internal void CreateEnabledDevicesList()
        {
            //Create list of devices that will be registered in the enabled array of CPC 

            //For each device registered in the Wizard
            for (int i = 0; i < this._lonDevices.Count; i++)
            {
                //Search an index to an object of the device
                var objectEnabledIndex = this._enabledLonObjects.FindIndex(x => x.deviceIndex == i);
                var objectDisabledIndex = this._enabledLonErrorObjects.FindIndex(x => x.deviceIndex == i); //Check if there is at least an object enabled
                //If it exist any object
                if (objectEnabledIndex != -1 || objectDisabledIndex != -1)
                {
                    //Add an enabled device
                    LonDevice tempDev = new LonDevice(this._lonDevices[i]);
                    // The copy's index becomes its position in the enabled list, which is the
                    // order CreateDevicesXBLNode writes.
                    tempDev.index = this._enabledDevices.Count; //Change the device index for enabled array index
                    this._enabledDevices.Add(tempDev);
                    //For all items in the object array
                    for (int j = 0; j < this._enabledLonObjects.Count; j++)
                    {
                        if (this._enabledLonObjects[j].deviceIndex == i)
                        {
                            // A new LonObject is built from the old one and stored in its place,
                            // rather than the existing instance being modified.
                            LonObject tempObj = new LonObject(_enabledLonObjects[j]);
                            tempObj.deviceIndex = (this._enabledDevices.Count - 1);
                            this._enabledLonObjects[j] = tempObj;
                        }
                    }
                }
            }
        }
        #endregion
        #region IO

        //---------------------------------
        //LON Functions
        //---------------------------------
        internal void ParseProtocol(XmlNode node)
        {
            //<DOMAIN>
            this.domain = node.SelectSingleNode("Domain").InnerText.StringToByteArray();
            //<LenghtDomain>
            this.lenghtDomain = Convert.ToInt32(node.SelectSingleNode("LenghtDomain").InnerText);
            //<SUBNET>
            this.subnet = Convert.ToInt32(node.SelectSingleNode("Subnet").InnerText);
            //<Node>
            this.lonNode = Convert.ToInt32(node.SelectSingleNode("Node").InnerText);
            //<AddressingMode>
            this.addressingMode = (LonAddressing)Convert.ToInt32(node.SelectSingleNode("AddressingMode").InnerText);
            //<PollPeriod>
            this.pollPeriod = Convert.ToInt32(node.SelectSingleNode("PollPeriod").InnerText);

            //Parse LON structure
            this._snvtCollection = JalvirixLon.PopulateSNVTTable();
            // A missing Domain, LenghtDomain, Subnet, Node, AddressingMode or PollPeriod element
            // makes SelectSingleNode return null, so the InnerText read throws. A missing UNVTs,
            // Devices or Signals element is tolerated.
            XmlNode auxNode = node.SelectSingleNode("UNVTs");
            this._unvtCollection = ParseUNVTItems(auxNode);

            auxNode = node.SelectSingleNode("Devices"); //Get file node
            List<LonDevice> _tempDev = ParseLONDevices(auxNode);
            // Devices replace the current list, while ParseLONObjects appends signals to whatever
            // _lonObjects already holds.
            this._lonDevices = _tempDev;
            auxNode = node.SelectSingleNode("Signals"); //Get file node
            ParseLONObjects(auxNode);
        }
        /// <summary>
        /// Writes the same element names that ParseProtocol reads, including the LenghtDomain
        /// spelling, into the given node and returns that node.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement protocolNode = null;
            //Save LON params
            //Create a node <DOMAIN>
            protocolNode = xDoc.CreateElement("Domain");
            protocolNode.InnerText = this.domain.ByteArrayToString();
            node.AppendChild(protocolNode);
            //Create a node <LENGHTDOMAIN>
            protocolNode = xDoc.CreateElement("LenghtDomain");
            protocolNode.InnerText = this.lenghtDomain.ToString();
            node.AppendChild(protocolNode);
            //Create a node <SUBNET>
            protocolNode = xDoc.CreateElement("Subnet");
            protocolNode.InnerText = this.subnet.ToString();
            node.AppendChild(protocolNode);
            //Create a node <NODE>
            protocolNode = xDoc.CreateElement("Node");
            protocolNode.InnerText = this.lonNode.ToString();
            node.AppendChild(protocolNode);
            //Create a node <ADDRESSINGMODE>
            protocolNode = xDoc.CreateElement("AddressingMode");
            protocolNode.InnerText = ((int)this.addressingMode).ToString();
            node.AppendChild(protocolNode);
            //Create a node <POLLPERIOD>
            protocolNode = xDoc.CreateElement("PollPeriod");
            protocolNode.InnerText = this.pollPeriod.ToString();
            node.AppendChild(protocolNode);
            //-------------
            //Save UNVTS
            protocolNode = xDoc.CreateElement("UNVTs");
            //For all UNVTs
            for (int i = 0; i < this._unvtCollection.Count; i++)
            {
                // The list position is written as the Index attribute; ParseUNVTFromXML does not
                // read it, so UNVT order is kept by element order alone.
                XmlElement deviceNode = CreateUNVTNode(this._unvtCollection[i], i, xDoc);
                protocolNode.AppendChild(deviceNode);
            }
            //Add the UNVTs node
            node.AppendChild(protocolNode);

            //Save DEVICES
            protocolNode = xDoc.CreateElement("Devices");
            //For all devices
            for (int i = 0; i < this._lonDevices.Count; i++)
            {
                XmlElement deviceNode = CreateDeviceNode(this._lonDevices[i], xDoc);
                protocolNode.AppendChild(deviceNode);
            }
            //Add the devices node
            node.AppendChild(protocolNode);
            //-------------

            //Save LON signals
            protocolNode = xDoc.CreateElement("Signals");
            //For all signals
            for (int i = 0; i < this._lonObjects.Count; i++)
            {
                // Signals are written in list order, each through CreateObjectNode.
                XmlElement signalNode = this.CreateObjectNode(i, xDoc);
                protocolNode.AppendChild(signalNode);
            }
            //Add the lon signals node
            node.AppendChild(protocolNode);
            return node;
        }

        /// <summary>
        /// Signals without a Virtual element load as non-virtual and not fixed. conversionID is
        /// always set to 255 here, so no conversion tag is emitted for loaded objects.
        /// </summary>
        internal void ParseLONObjects(XmlNode auxNode)
        {
            //Only add objects if that node exists
            if (auxNode == null) return;

            //Save all objects in a list
            foreach (XmlNode signalConfig in auxNode.SelectNodes("Signal")) //For all objects in the list
            {
                LonObject tempObj = new LonObject();
                // Convert.ToInt16 throws OverflowException for ids outside the short range.
                tempObj.configID = Convert.ToInt16(signalConfig.SelectSingleNode("idxConfig").InnerText);
                tempObj.externalID = Convert.ToInt16(signalConfig.SelectSingleNode("idxExternal").InnerText);
                tempObj.filterIDs = JalvirixConversion.ParseConversionIDs(signalConfig.SelectSingleNode("IdxFilters").InnerText);
                tempObj.operationIDs = JalvirixConversion.ParseConversionIDs(signalConfig.SelectSingleNode("IdxOperations").InnerText);
                tempObj.conversionID = 255;
                tempObj.deviceIndex = Convert.ToInt16(signalConfig.SelectSingleNode("DeviceIndex").InnerText);
                tempObj.rwMode = (LonReadWriteMode)Convert.ToInt32(signalConfig.SelectSingleNode("RWMode").InnerText);
                tempObj.snvtNumber = Convert.ToInt32(signalConfig.SelectSingleNode("SNVTIndex").InnerText);
                tempObj.snvtItem = Convert.ToInt32(signalConfig.SelectSingleNode("SNVTItem").InnerText);
                tempObj.address = Convert.ToInt32(signalConfig.SelectSingleNode("Address").InnerText);  
                XmlNode type = signalConfig.SelectSingleNode("Virtual");
                if (type != null)
                {
                    tempObj.isVirtual = Convert.ToBoolean(type.Attributes["Status"].Value);
                    tempObj.isFixed = Convert.ToBoolean(type.Attributes["Fixed"].Value);
                }
                else
                {
                    tempObj.isVirtual = false;
                    tempObj.isFixed = false;
                }

                this._lonObjects.Add(tempObj);
                this.objectsCount++;
            }
        }
        /// <summary>
        /// A missing UNVTs element gives an empty list, not null, so later lookups can still
        /// iterate it.
        /// </summary>
        private List<Snvt_Item> ParseUNVTItems(XmlNode auxNode)
        {
            //Parse UNVT items and return a list

            //Only add UNVTs if that node exists
            if (auxNode == null) return new List<Snvt_Item>();

            List<Snvt_Item> tempList = new List<Snvt_Item>();
            //Save all UNVTs in a list
            foreach (XmlNode unvtItem in auxNode.SelectNodes("UNVT")) //For all items in the list
            {
                Snvt_Item unvtDev = ParseUNVTFromXML(unvtItem);
                //Add it to the list
                tempList.Add(unvtDev);
            }

           return tempList;
        }

        /// <summary>
        /// A missing Devices element likewise yields an empty list.
        /// </summary>
        internal List<LonDevice> ParseLONDevices(XmlNode auxNode)
        {
            //Only add devices if that node exists
            if (auxNode == null) return new List<LonDevice>();

            List<LonDevice> tempList = new List<LonDevice>();
            //Save all devices in a list
            foreach (XmlNode devItem in auxNode.SelectNodes("Device")) //For all items in the list
            {
                LonDevice lonDev = ParseLONDevice(devItem);
                //Add it to the list
                tempList.Add(lonDev);
            }

            return tempList;
        }

        /// <summary>
        /// Name, DataType, Offset, A, B and C are required attributes. Filter defaults to 0 and the
        /// bit fields to -1, the values that make CreateSignalsXBLNode leave out tags 15, 7 and 8.
        /// </summary>
        private Snvt_Item ParseUNVTFromXML(XmlNode unvtNode)
        {
            return new Snvt_Item
            {
                name = unvtNode.Attributes["Name"].Value.ToString(),
                type = (Snvt_DataType)Convert.ToInt32(unvtNode.Attributes["DataType"].Value),
                offset = Convert.ToInt32(unvtNode.Attributes["Offset"].Value),
                a = Convert.ToInt32(unvtNode.Attributes["A"].Value),
                b = Convert.ToInt32(unvtNode.Attributes["B"].Value),
                c = Convert.ToInt32(unvtNode.Attributes["C"].Value),
                filter = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(unvtNode,"Filter","0")),
                bitOffset = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(unvtNode,"BitOffset","-1")),
                bitLength = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(unvtNode,"BitLength","-1"))

            };                        
        }

        /// <summary>
        /// idxCommError starts at -1, so tag 4 is not written for a freshly loaded device unless it
        /// is set later.
        /// </summary>
        internal LonDevice ParseLONDevice(XmlNode devNode)
        {

            return new LonDevice
            {
                index = Convert.ToInt32(devNode.Attributes["Index"].Value),
                name = devNode.Attributes["Name"].Value.ToString(),
                neuronID = devNode.Attributes["NeuronID"].Value.ToString().StringToByteArray(),
                node = Convert.ToInt32(devNode.Attributes["Node"].Value),
                subnet = Convert.ToInt32(devNode.Attributes["Subnet"].Value),
                enabled = Convert.ToBoolean(devNode.Attributes["Enabled"].Value),
                idxCommError = -1
            };
        }

        /// <summary>
        /// Builds a Signal element for the object at list position i. idxExternal is written from
        /// configID, so a reload brings externalID back equal to configID.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            //Create a node for the signal: <SIGNAL ID=""></SIGNAL>
            XmlElement signalNode = xDoc.CreateElement("Signal");
            signalNode.SetAttribute("ID", this._lonObjects[i].configID.ToString());

            //Create a node <CONFIGID> inside
            XmlElement objProperty = xDoc.CreateElement("idxConfig");
            objProperty.InnerText = this._lonObjects[i].configID.ToString();
            signalNode.AppendChild(objProperty);
            //Create a node <EXTERNALID> inside
            objProperty = xDoc.CreateElement("idxExternal");
            objProperty.InnerText = this._lonObjects[i].configID.ToString();
            signalNode.AppendChild(objProperty);

            //Create a node <IdxOperations> inside
            objProperty = xDoc.CreateElement("IdxOperations");
            // Conversions serialize as "index,inverted" pairs joined by ';'. For example, index 3
            // inverted and index 7 not inverted give "3,1;7,0", and an empty list gives "".
            string conversionIds = "";
            for (int k = 0; k < this._lonObjects[i].operationIDs.Count; k++)
            {
                conversionIds += this._lonObjects[i].operationIDs[k].ConversionIndex.ToString();
                if (this._lonObjects[i].operationIDs[k].IsInverted)
                    conversionIds += ",1";
                else
                    conversionIds += ",0";

                if (k != this._lonObjects[i].operationIDs.Count - 1)
                    conversionIds += ";";
            }
            objProperty.InnerText = conversionIds;
            signalNode.AppendChild(objProperty);

            //Create a node <IdxFilters> inside
            objProperty = xDoc.CreateElement("IdxFilters");
            conversionIds = "";
            for (int k = 0; k < this._lonObjects[i].filterIDs.Count; k++)
            {
                conversionIds += this._lonObjects[i].filterIDs[k].ConversionIndex.ToString();
                if (this._lonObjects[i].filterIDs[k].IsInverted)
                    conversionIds += ",1";
                else
                    conversionIds += ",0";

                if (k != this._lonObjects[i].filterIDs.Count - 1)
                    conversionIds += ";";
            }
            objProperty.InnerText = conversionIds;
            signalNode.AppendChild(objProperty);

            //Create a node <DEVICEINDEX>
            objProperty = xDoc.CreateElement("DeviceIndex");
            objProperty.InnerText = this._lonObjects[i].deviceIndex.ToString();
            signalNode.AppendChild(objProperty);
            //Create a node <RWMode>
            objProperty = xDoc.CreateElement("RWMode");
            objProperty.InnerText = ((int)this._lonObjects[i].rwMode).ToString();
            signalNode.AppendChild(objProperty);
            //Create a node <SNVTINDEX>
            objProperty = xDoc.CreateElement("SNVTIndex");
            objProperty.InnerText = this._lonObjects[i].snvtNumber.ToString();
            signalNode.AppendChild(objProperty);
            //Create a node <SNVTITEM>
            objProperty = xDoc.CreateElement("SNVTItem");
            objProperty.InnerText = this._lonObjects[i].snvtItem.ToString();
            signalNode.AppendChild(objProperty);
            //Create a node <ADDRESS>
            objProperty = xDoc.CreateElement("Address");
            objProperty.InnerText = this._lonObjects[i].address.ToString();
            signalNode.AppendChild(objProperty);

            // Always written with both attributes, so ParseLONObjects' fallback applies only to
            // files lacking this element.
            objProperty = xDoc.CreateElement("Virtual");
            objProperty.SetAttribute("Status", this._lonObjects[i].isVirtual.ToString());
            objProperty.SetAttribute("Fixed", this._lonObjects[i].isFixed.ToString()); //This will avoid deleting them
            signalNode.AppendChild(objProperty);
            return signalNode;
        }
        /// <summary>
        /// The attribute set mirrors what ParseUNVTFromXML reads back, including BitOffset and
        /// BitLength even when they are -1.
        /// </summary>
        private XmlElement CreateUNVTNode(Snvt_Item snvtItem, int idx, XmlDocument xDoc)
        {

            //Create a node for the signal: <UNVT Name="" ...></UNVT>
            XmlElement deviceNode = xDoc.CreateElement("UNVT");
            deviceNode.SetAttribute("Index", idx.ToString());
            deviceNode.SetAttribute("Name", snvtItem.name.ToString());
            deviceNode.SetAttribute("DataType", ((int)snvtItem.type).ToString());
            deviceNode.SetAttribute("Offset", snvtItem.offset.ToString());
            deviceNode.SetAttribute("A", snvtItem.a.ToString());
            deviceNode.SetAttribute("B", snvtItem.b.ToString());
            deviceNode.SetAttribute("C", snvtItem.c.ToString());
            deviceNode.SetAttribute("Filter", snvtItem.filter.ToString());
            //Bitfields
            deviceNode.SetAttribute("BitOffset", snvtItem.bitOffset.ToString());
            deviceNode.SetAttribute("BitLength", snvtItem.bitLength.ToString());

            return deviceNode;
        }
        /// <summary>
        /// Mirrors ParseLONDevice's attributes; idxCommError is not saved.
        /// </summary>
        internal XmlElement CreateDeviceNode(LonDevice dev, XmlDocument xDoc)
        {
            //Create a node for the device: <Device Index="0"></Device>
            XmlElement devNode = xDoc.CreateElement("Device");
            devNode.SetAttribute("Index", dev.index.ToString());
            devNode.SetAttribute("Name", dev.name.ToString());
            devNode.SetAttribute("NeuronID", dev.neuronID.ByteArrayToString());
            devNode.SetAttribute("Node", dev.node.ToString());
            devNode.SetAttribute("Subnet", dev.subnet.ToString());
            devNode.SetAttribute("Enabled", dev.enabled.ToString());
            return devNode;
        }
        #endregion IO


        #region Support functions
        //---------------------------------
        //Mode2
        //---------------------------------        
        /// <summary>
        /// A new blank row passes only the two ids: no device (-1, shown "-"), address 0, READ
        /// and no SNVT (-1, shown "-").
        /// </summary>
        public void CreateLONObject(
            int idxConfig,
            int idxExternal,
            int idxCreated = -1,
            int idxParam = 0,
            int idxRW = 0,
            int snvtNumber = -1,
            int snvtIndex = 0,
            bool isVirtual = false,
            bool isFixed = false)
        {
            //Add a new object
            LonObject tempObj = new LonObject();
            // Narrowed to short; ids outside the short range wrap instead of throwing.
            tempObj.configID = (short)idxConfig;
            tempObj.externalID = (short)idxExternal;
            tempObj.deviceIndex = idxCreated;
            tempObj.rwMode = (LonReadWriteMode)idxRW;
            tempObj.snvtNumber = snvtNumber;
            tempObj.snvtItem = snvtIndex;
            tempObj.address = idxParam;
            tempObj.filterIDs = new List<ConversionId>();
            tempObj.operationIDs = new List<ConversionId>();
            // 255 means no conversion, which keeps tag 14 out of the XBL.
            tempObj.conversionID = 255;
            tempObj.isVirtual = isVirtual;
            tempObj.isFixed = isFixed;
            this._lonObjects.Add(tempObj);
        }

        /// <summary>
        /// Returns the string "0" when the object has both a device and an SNVT/UNVT. Otherwise it
        /// returns a message and stores the object's configID in firstError.
        /// </summary>
        internal string CheckProjectObjects(LonObject checkObject, ref int firstError)
        {
            //This function validates LON information before creating XBL. It checks
            //that the object has a device and a SNVT / UNVT
            //-----------------------------------------------------------------------------
            //Check if the device has been configured
            if (checkObject.deviceIndex == -1)
            {
                firstError = checkObject.configID;
                return "A Device need to be chosen for the LON register";
            }

            if (checkObject.snvtNumber == -1)
            {
                firstError = checkObject.configID;
                return "Plesae, select a valid SNVT / UNVT for this object";
            }
            //This can NOT BE BLANK
            return "0";
        }

        /// <summary>
        /// Performs no checks; every call returns true.
        /// </summary>
        internal bool CheckLONParams()
        {
            return true;
        }

        /// <summary>
        /// Adds cells in column-constant order: index, device, SNVT, address, R/W. The row header
        /// holds the 0-based configID and the index cell shows configID + 1. Fixed objects get
        /// every editable cell set read-only.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell cellCombo = new DataGridViewComboBoxCell();
            DataGridViewOptionsButtonCell cellButton = new DataGridViewOptionsButtonCell();
            //-----------------------------------------------------------------------------
            // Set row header in Row header (It allows to keep the index)
            row.HeaderCell.Value = this._lonObjects[i].configID.ToString();
            // Configuration ID (COL_INDEX)
            cell.Value = (this._lonObjects[i].configID + 1).ToString();
            (cell).Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);

            // Device (COL_DEVICE)
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 50;
            // The combo holds every device name plus "-". GetDeviceIndexValue returns one of those
            // strings, so the value is always among the items.
            cellCombo = this.AddDevicesToCombo(cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = GetDeviceIndexValue(_lonObjects[i]);
            row.Cells.Add(cellCombo);
            // Fixed objects cannot change device, SNVT, address or R/W mode from the grid.
            if (this._lonObjects[i].isFixed) cellCombo.ReadOnly = true;

            //SNVT name
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo.DropDownWidth = 250;
            cellCombo = JalvirixLon.AddAllSNVTItemsToCombo(cellCombo, this._snvtCollection, this._unvtCollection);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            //Get the correct item from the combo and report this to the table
            cellCombo.Value = JalvirixLon.ConvertSNVTValueToString(this._lonObjects[i].snvtNumber, this._lonObjects[i].snvtItem, this._snvtCollection, this._unvtCollection);
            row.Cells.Add(cellCombo);
            if (this._lonObjects[i].isFixed) cellCombo.ReadOnly = true;

            //Address
            cellButton = new DataGridViewOptionsButtonCell();
            // Marks the cell through its Tag and raises AutoEnumRegistersHandler with start 1,
            // step 1 and a max of MAX_ADDRESS_VALUE, passing that settings struct as the sender.
            cellButton.ButtonClickHandler += (object o, OptionsButton.OptionsButtonEventArgs e) =>
            {
                cellButton.Tag = true;
                AutoEnumRegistersHandler(new AutoEnumStruct { Increment = 1, StartIndex = 1, MaxValue = MAX_ADDRESS_VALUE }, e);
            };
            cellButton.Value = JalvirixLon.GetAddressString(this._lonObjects[i]);
            (cellButton).Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cellButton);
            if (this._lonObjects[i].isFixed)
                cellButton.ReadOnly = true;

            //R/W Mode
            cellCombo = new DataGridViewComboBoxCell();
            cellCombo = JalvirixLon.PopulateRWComboBox(cellCombo);
            cellCombo.FlatStyle = FlatStyle.Flat;
            cellCombo.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            cellCombo.Value = JalvirixLon.ParseRWModeString(this._lonObjects[i].rwMode);
            row.Cells.Add(cellCombo);
            //This will be editable by default
            cellCombo.ReadOnly = false;
            if (this._lonObjects[i].isFixed)
                cellCombo.ReadOnly = true;

        }

        private string GetSNVTName(LonObject lonObject)
        {
            if (lonObject.snvtNumber == -1 || lonObject.snvtItem == -1) return "-";
            return _snvtCollection[lonObject.snvtNumber].snvt_items[lonObject.snvtItem].name;
        }

        /// <summary>
        /// deviceIndex is a position in _lonDevices; -1 shows as "-", matching the extra combo
        /// item.
        /// </summary>
        private string GetDeviceIndexValue(LonObject lonObject)
        {            
            if (lonObject.deviceIndex == -1) return "-";
            return this._lonDevices[lonObject.deviceIndex].name;
            
        }

        /// <summary>
        /// "-" goes last and stands for no device; GetIndexFromDeviceName maps it back to -1.
        /// </summary>
        private DataGridViewComboBoxCell AddDevicesToCombo(DataGridViewComboBoxCell cellCombo)
        {
            foreach (LonDevice dev in this._lonDevices)
                cellCombo.Items.Add(dev.name);
            cellCombo.Items.Add("-");
            return cellCombo;
        }
        /// <summary>
        /// Validates only an address edit on a non-virtual object. The value must be non-null,
        /// digits only and at most 65535: "70000" and "12a" fail, "300" passes. isCorrect is only
        /// ever set to false here, never back to true. The object is found through the 1-based
        /// index cell.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            int linIdx = Convert.ToInt32(dataGridViewRow.Cells[COL_INDEX].Value) - 1; //index is on the index column

            int idxConfigPos = Convert.ToInt32(dataGridViewRow.Cells[COL_INDEX].Value);
            //Check the address of the modified row
            if (this._lonObjects[linIdx].isVirtual == false)
            {
                if (indexChanged == this.COL_ADDRESS)
                {
                    // The regex guarantees digits before Convert.ToInt32, but a digit string
                    // beyond Int32 range still makes that conversion throw OverflowException.
                    if (dataGridViewRow.Cells[COL_ADDRESS].Value == null || !Regex.IsMatch(dataGridViewRow.Cells[COL_ADDRESS].Value.ToString(), @"^\d+$") || Convert.ToInt32(dataGridViewRow.Cells[COL_ADDRESS].Value.ToString()) > MAX_ADDRESS_VALUE)
                    {
                        isCorrect = false;
                    }
                }
            }
            return dataGridViewRow;
        }
        /// <summary>
        /// False when the object has no device or its device is disabled in _lonDevices.
        /// </summary>
        internal bool IsEnabledDevice(LonObject lonObject)
        {
            int devIndex = lonObject.deviceIndex;
            if (devIndex == -1) return false;
            //If device is disabled
            if (!this._lonDevices[devIndex].enabled) return false;
            return true;
        }
        /// <summary>
        /// Starts from a copy of the stored object, so filters, conversion and virtual/fixed flags
        /// carry over. It then overwrites the fields that have cells: the 1-based index cell minus
        /// one gives configID, which is also used as externalID, and the device, R/W, SNVT and
        /// address come from their cells.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            LonObject tempObj = new LonObject(this._lonObjects[rowIndex]); //Get other values
            tempObj.configID = (short)(Convert.ToInt32(tempDataRow.Cells[COL_INDEX].Value.ToString()) - 1);
            tempObj.externalID = tempObj.configID;
            tempObj.deviceIndex = GetIndexFromDeviceName(tempDataRow.Cells[COL_DEVICE].Value.ToString());
            tempObj.rwMode = (LonReadWriteMode)JalvirixLon.GetIndexFromString(tempDataRow.Cells[COL_RW].Value.ToString());
            tempObj.snvtNumber = JalvirixLon.GetSNVTIndexFromString(tempDataRow.Cells[COL_SNVTNAME].Value.ToString(), this._snvtCollection, this._unvtCollection);
            tempObj.snvtItem = JalvirixLon.GetSNVTItemFromString(tempDataRow.Cells[COL_SNVTNAME].Value.ToString(), tempObj.snvtNumber, this._snvtCollection, this._unvtCollection);
            tempObj.address = JalvirixLon.GetIndexFromString(tempDataRow.Cells[COL_ADDRESS].Value.ToString());
            this._lonObjects[rowIndex] = tempObj;
        }

        /// <summary>
        /// Returns the first device whose name matches, so duplicate names resolve to the lowest
        /// index; "-" or an unknown name gives -1.
        /// </summary>
        private short GetIndexFromDeviceName(string value)
        {
            try
            {
                //If it is not a device:
                if (value == "-") return -1;
                for (int i = 0; i < _lonDevices.Count; i++)
                {
                    if (_lonDevices[i].name == value) return (short)i;
                }
                return -1;
            }
            catch (Exception error)
            {
                JalvirixLog.WriteError(error);
                return -1;
            }
        }
        #endregion

        #region ProjectManager

        //---------------------------------
        //Mode 2 starts everything at 1
        //---------------------------------
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < this._lonObjects.Count; i++)
            {
                int newId = this._lonObjects[i].configID + increment;
                LonObject tempObj = new LonObject(_lonObjects[i]);
                tempObj.configID = (short)newId;
                tempObj.externalID = (short)newId;
                this._lonObjects[i] = tempObj;
            }
        }

        /// <summary>
        /// Builds a new object from a row whose LON columns may start offsetColumn cells to the
        /// right. Filters and operations are both parsed from the second-to-last cell, the first
        /// bool argument choosing which kind. Virtual objects get address -1 and are marked fixed.
        /// </summary>
        internal LonObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isVirtual = false)
        {
            //Create a temporal object
            LonObject tempObj = new LonObject();
            tempObj.configID = offsetCfgId;
            tempObj.externalID = tempObj.configID;
            tempObj.deviceIndex = GetIndexFromDeviceName(row.Cells[COL_DEVICE + offsetColumn].Value.ToString());
            tempObj.snvtNumber = JalvirixLon.GetSNVTIndexFromString(row.Cells[COL_SNVTNAME + offsetColumn].Value.ToString(), this._snvtCollection, this._unvtCollection);
            tempObj.snvtItem = JalvirixLon.GetSNVTItemFromString(row.Cells[COL_SNVTNAME + offsetColumn].Value.ToString(), tempObj.snvtNumber, this._snvtCollection, this._unvtCollection);
            tempObj.rwMode = (LonReadWriteMode)JalvirixLon.GetIndexFromString(row.Cells[COL_RW + offsetColumn].Value.ToString());

            tempObj.filterIDs = JalvirixConversion.ConvertStringToConversion(false, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            tempObj.operationIDs = JalvirixConversion.ConvertStringToConversion(false, false, row.Cells[row.Cells.Count - 2].Value.ToString());

            if (isVirtual)
            {
                tempObj.isFixed = true;
                tempObj.isVirtual = true;
                tempObj.address = -1;
            }
            else
            {
                // Convert.ToInt32 turns a null cell value into 0 and throws on non-numeric text.
                tempObj.address = Convert.ToInt32(row.Cells[COL_ADDRESS + offsetColumn].Value);
                tempObj.isFixed = false;
                tempObj.isVirtual = false;
            }
            return tempObj;
        }

        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }

        /// <summary>
        /// Adds device, address and SNVT columns, shifted by offset; the index and R/W columns are
        /// not included.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_DEVICE + offset);
            visibleCols.Add(COL_ADDRESS + offset);
            visibleCols.Add(COL_SNVTNAME + offset);
        }
        #endregion

        #region HMIs
        /// <summary>
        /// Virtual objects never qualify; otherwise true only for READ or READWRITE mode.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (_lonObjects[index].isVirtual)
                return false;
            return ((_lonObjects[index].rwMode == LonReadWriteMode.READ) || (_lonObjects[index].rwMode == LonReadWriteMode.READWRITE));
        }

        /// <summary>
        /// Node name and label are both dev.Name, and the node is checked when dev.Enabled is set.
        /// </summary>
        internal TreeNode GetDeviceTreeNode(MB.MbmDevice dev)
        {
            return new TreeNode
            {
                Name = dev.Name,
                Text = dev.Name,
                Checked = dev.Enabled
            }; //Add child nodes;
        }

        /// <summary>
        /// Descriptions longer than 10 characters are cut to 10 and followed by "...". For example,
        /// "Boiler room 1" becomes "Boiler roo... (address:port)". Name and Text get the same
        /// string.
        /// </summary>
        internal TreeNode GetTCPNodeTreeNode(MB.MbmTcpNode tcpNode)
        {
            TreeNode node = new TreeNode();
            string name = tcpNode.Description;
            if (name.Length > 10)
                name = name.Substring(0, 10) + "...";
            node.Name = name + " (" + tcpNode.IPAddress.ToString() + ":" + tcpNode.Port + ")";
            node.Text = name + " (" + tcpNode.IPAddress.ToString() + ":" + tcpNode.Port + ")";
            return node;
        }
        /// <summary>
        /// Every LON column accepts multi-cell selection.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            //Most of the elements of LON can be pasted
            return true;
        }

        /// <summary>
        /// Returns false without changing anything if any selected cell lies outside the address
        /// column. Otherwise it assigns addresses in row order, starting at startIndex and adding
        /// increment after each non-virtual row. Virtual rows are skipped without using up a value:
        /// start 10, step 5 over rows (real, virtual, real) gives 10, unchanged, 15. No upper-limit
        /// check is made here.
        /// </summary>
        internal bool AutoEnumRegisters(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            //Auto enum the addresses selected

            //Firstly, check that all the selected cells are in the correct column
            List<DataGridViewCell> tempList = new List<DataGridViewCell>();
            foreach (DataGridViewCell modifiedCell in cellCollection)
            {
                if (modifiedCell.ColumnIndex != COL_ADDRESS + colOffset)
                    return false;
                tempList.Add(modifiedCell);
            }
            //Order list
            tempList = tempList.OrderBy(x => x.RowIndex).ToList();
            int newValue = startIndex;
            //Check again the values:
            for (int i = 0; i < tempList.Count; i++)
            {
                // Column 0 holds configID + 1, so subtracting one gives the object's position in
                // _lonObjects.
                int linIdx = Convert.ToInt32(tempList[i].OwningRow.Cells[0].Value) - 1; //index is on the 0 column
                LonObject tempObj = new LonObject(_lonObjects[linIdx]);
                if (tempObj.isVirtual == false)
                {
                    //Update the changes in the config array
                    tempObj.address = newValue;
                    _lonObjects[linIdx] = tempObj;
                    //Update form information
                    UpdateObjectInDataGridView(new CellModificationModel { ColIndex = COL_ADDRESS + colOffset, NewValue = tempObj.address.ToString(), ObjIndex = -1, RowIndex = tempList[i].RowIndex }, new EventArgs());
                    //Increment the address with the increment selected in the options form
                    newValue = newValue + increment;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads characters 4–7 of the diagnostic string as hex. When bit 15 is set, the low 15
        /// bits are a device index, and the first error object on that device supplies the
        /// configID; if there is none, -1 is returned. Otherwise the value indexes
        /// _enabledLonObjects directly. For example, "0000800A" gives device 10, while "00000003"
        /// gives the configID of enabled object 3. An index past the list end throws.
        /// </summary>
        internal int GetConfigIndexFromDiagnostic(string diagStringIdx)
        {
            int confIndex = -1;
            //Get the RW signal from the value
            int temp = Convert.ToInt32(diagStringIdx.Substring(4, 4), 16);

            //Check if bit 16 is active --> error value
            if (((temp & 0x8000) >> 15) == 1)
            {
                //Get DeviceIndex and check if it is an object from device
                int devIndex = temp & 0x7FFF;
                int errorObjIndex = this._enabledLonErrorObjects.FindIndex(x => x.deviceIndex == devIndex);
                if (errorObjIndex != -1)
                {
                    confIndex = this._enabledLonErrorObjects[errorObjIndex].configID;
                }
            }
            else
                confIndex = this._enabledLonObjects[temp].configID; //Get config index from external variable index

            return confIndex;
        }
        /// <summary>
        /// Reverses GetConfigIndexFromDiagnostic. An enabled object at position 26 gives
        /// "0000001A"; an error object on device 2 gives "00008002". An error object with no device
        /// gives "", and an id in neither list gives "FFFFFFFF".
        /// </summary>
        internal string GetDiagnosticIndex(int objectIndex)
        {
            string sigIdx = "";
            if (this._enabledLonObjects.FindIndex(x => x.configID == objectIndex) != -1)
            {
                int enabledObjIdx = this._enabledLonObjects.FindIndex(x => x.configID == objectIndex);
                sigIdx = enabledObjIdx.ToString("X");
                sigIdx = "0000" + sigIdx.PadLeft(4, '0');
            }
            else if (this._enabledLonErrorObjects.FindIndex(x => x.configID == objectIndex) != -1)
            {
                LonObject tempObj = new LonObject(this._enabledLonErrorObjects.Find(x => x.configID == objectIndex));
                if (tempObj.deviceIndex != -1)
                    sigIdx = ((0x8000 + tempObj.deviceIndex)).ToString("X").PadLeft(8, '0');
            }
            else
            {
                return "FFFFFFFF";
            }
            return sigIdx;
        }

        /// <summary>
        /// Swaps the object with its lower or upper neighbour and exchanges their config and
        /// external ids, so each id keeps following its list position. For example, moving index 2
        /// down gives it id 3 and gives the former index 3 id 2 before the swap. The neighbour has
        /// to exist, or the list indexer throws.
        /// </summary>
        internal void MoveRowByOne(int index, SignalsMove move)
        {
            //Move LON objects by one -same as the others
            if (move == SignalsMove.MOVE_DOWN)
            {
                this._lonObjects[index].configID++;
                this._lonObjects[index].externalID++;
                this._lonObjects[index + 1].configID--;
                this._lonObjects[index + 1].externalID--;
                TypeUtils.SwapListItems<LonObject>(this._lonObjects, index, index + 1);
            }
            else
            {
                this._lonObjects[index].configID--;
                this._lonObjects[index].externalID--;
                this._lonObjects[index - 1].configID++;
                this._lonObjects[index - 1].externalID++;
                TypeUtils.SwapListItems<LonObject>(this._lonObjects, index, index - 1);
            }

        }

        /// <summary>
        /// Removes the device at the position named by its index field, then decrements the index
        /// of every device that followed it, so index and list position stay equal.
        /// </summary>
        internal void DeleteDevice(LonDevice deletedDevice)
        {
            //Delete device
            this._lonDevices.RemoveAt(deletedDevice.index);
            //Reindex devices
            for (int i = 0; i < _lonDevices.Count; i++)
            {
                if (_lonDevices[i].index > deletedDevice.index)
                {
                    // Replaced with a modified copy rather than changed in place, as elsewhere for
                    // devices.
                    LonDevice tempDev = new LonDevice(_lonDevices[i]);
                    tempDev.index--;
                    this._lonDevices[i] = tempDev;
                }
            }
        }

        /// <summary>
        /// Only the index column is sorted numerically.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            //Index
            if (index == COL_INDEX) return true;
            return false;
        }

        /// <summary>
        /// Index, device and R/W columns accept anything. The SNVT column accepts "-", or a name
        /// whose SNVT number exists in the table and whose item also resolves. A name not found in
        /// the table passes only when its index is 0, and any exception during lookup counts as a
        /// format error. The address column accepts what CheckUIntAndDash allows between 0 and
        /// 65535, with a dedicated message. Unknown columns fail.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation errorRow, List<object> args = null)
        {
            errorMessage = "Invalid value";
            switch (columnIndex)
            {
                case _COL_INDEX:
                case _COL_DEVICE:
                case _COL_RW:
                    errorRow = RowValidation.OK;
                    return true;
                case _COL_SNVTNAME:
                    {
                        try
                        {
                            if ((string)value != "-")
                            {
                                int snvtIndex = JalvirixLon.GetSNVTIndexFromString((string)value, this._snvtCollection, this._unvtCollection);
                                // The table is searched by each entry's number field, not by list
                                // position.
                                if (snvtIndex != -1 && this._snvtCollection.Exists(x => x.number == snvtIndex))
                                {
                                    //Get snvt index from name
                                    Lon_Snvt currentSNVT = this._snvtCollection.Find(x => x.number == snvtIndex);
                                    //Get item
                                    int snvtItem = JalvirixLon.GetSNVTItemFromString((string)value, currentSNVT.number, this._snvtCollection, this._unvtCollection);
                                    if (snvtItem == -1)
                                    {
                                        errorRow = RowValidation.ERROR_FORMAT;
                                        return false;
                                    }
                                }
                                else if (snvtIndex != 0) {
                                    errorRow = RowValidation.ERROR_FORMAT;
                                    return false;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            errorRow = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                        errorRow = RowValidation.OK;
                        return true;
                    }
                case _COL_ADDRESS:
                    uint addr;
                    if (((string)value).CheckUIntAndDash(out addr, 0, MAX_ADDRESS_VALUE))
                    {
                        errorRow = RowValidation.OK;
                        return true;
                    }

                    errorMessage = Resources.col_error_lonIndex;
                    errorRow = RowValidation.ERROR_FORMAT;
                    return false;
                default:
                    errorRow = RowValidation.ERROR_FORMAT;
                    return false;
            }
        }

        /// <summary>
        /// Expects lines like "1LN:00000003=21.5;…". The part before '=' is split on ':' and its
        /// second piece goes to GetConfigIndexFromDiagnostic. For that example, this yields the
        /// configID of enabled object 3, and "21.5" is handed to
        /// TypeUtils.ParseDoubleFromValueString. A value of "f" or an empty value sets 255.
        /// </summary>
        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id)
        {
            string[] values = line.Split('=');
            id = GetConfigIndexFromDiagnostic(values[0].Split(':')[1]);

            if (values[1] == "f" || values[1] == "") //This can happen after a failer condition (config mode?)
            {
                value = 255;
            }
            else
            {
                string valueString = values[1].Split(';')[0]; //Get value separated by;
                value = TypeUtils.ParseDoubleFromValueString(valueString);
            }
        }

        /// <summary>
        /// id is a position in _lonObjects. An empty line from the builder stays empty; any other
        /// line gets the "1LN:" prefix.
        /// </summary>
        internal string CreateExternalUpdateValueLine(string value, int id)
        {
            var line = JalvirixLon.CreateSignalViewerLineNoPrefix(this._lonObjects[id], this.GetDiagnosticIndex(this._lonObjects[id].configID), value, this._snvtCollection, this._unvtCollection);
            if (line == "")
                return "";
            else
                return "1LN:" + line;
        }
        /// <summary>
        /// Builds a query such as "1LN:00000003?" for the enabled object at position 3, or
        /// "1LN:FFFFFFFF?" when the id is in neither enabled list.
        /// </summary>
        internal string CreateExternalAskValueLine(int objConfigID)
        {
            string strDiagIdx = this.GetDiagnosticIndex(objConfigID);
            return "1LN:" + strDiagIdx + "?";
        }
        #endregion
    }
}
