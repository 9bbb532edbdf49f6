/*
 * Keeps the BACnet client side of a gateway project and moves it between four places: the settings
 * form, the signals grid, the XML project file and the binary XBL gateway file. Settings reach the
 * form through LoadFormOptions and come back one control at a time through UpdateInfoExternal.
 * Each signal row maps onto one entry of _bacObjects by config id, and most edits replace that
 * entry with a changed copy. Before the XBL node is written, MountDevicesArray must build the
 * enabled device list and SortBACObjectsArray must order the enabled objects. This is needed
 * because device numbers, first and last object positions and signals viewer ids are all positions
 * in those two lists.
 */
namespace QuameTix.Protocols.BAC.External
{
    using QuameTix.JalvirixUtils;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;
    using System.Xml;
    using MetroFramework;
    using ClosedXML.Excel;

    /// <summary>
    /// BACnet client on the external side: the gateway reads and writes objects of BACnet
    /// devices (IP or MS/TP). Each signal is one client object of one device; the devices list
    /// holds the address of each device, and each device also has a virtual signal for its
    /// communication error (instance "-").
    /// </summary>
    public class ExternalBacNet : ExternalProtocol
    {
        #region Constants

        /// <summary>
        /// These are the positions of the external columns within this protocol's part of the
        /// signals grid; callers add their own offset to them. columnsCount must equal the number
        /// of columns GetExternalCols returns, because CheckThisExcelRow rejects rows with any
        /// other cell count.
        /// </summary>
        public int COL_INDEX = 0;
        public int COL_DEVINDEX = 1;
        public int COL_TYPE = 2;
        public int COL_INSTANCE = 3;
        public int columnsCount = 4;

        private readonly string _myTabName = "BACnet Client";
        private readonly string _myPrefix = "BC";

        /// <summary>
        /// XBL tag of the BACnet client's node among the external protocols.
        /// </summary>
        private const int XBL_TAG_BACNET_CLIENT = 9;
        /// <summary>
        /// These are the byte limits of the gateway's name and password in the XBL node; the buffer
        /// length passed with each is one more than its limit.
        /// </summary>
        private const int MAX_LENGTH_NAME = 64;
        private const int MAX_LENGTH_PWD = 20;

        #endregion

        #region Attributes

        /// <summary>
        /// The constructor creates this form only when initializeForm is true, and each GetMyForm
        /// call replaces it with a new one.
        /// </summary>
        private frmExternalBacnet _myForm;
        private Internal_Protocol _internalProtocol;

        /// <summary>
        /// _bacDevices and _bacObjects hold the whole project. The enabled lists are rebuilt from
        /// them for the XBL file and the signals viewer, where an object's position in
        /// _enabledBacObjects is its id on the wire.
        /// </summary>
        public List<BACnetDevice> _bacDevices;
        public List<BACnetDevice> _enabledBacDevices;
        public List<BACNetClientObject> _bacObjects;
        public List<BACNetClientObject> _enabledBacObjects;
        public List<BACNetClientObject> _enabledVirtualBacObjects;
        public List<BACNetClientObject> _bacObjectsForRestore;
        /// <summary>
        /// ParseProtocolXML resets this count. ParseProtocolXML and ParseBACnetObjectsFromV4 each
        /// add one for every object they append.
        /// </summary>
        public int objectsCount;
        public int maxObjects = -1;
        /// <summary>
        /// LoadFormOptions hands this to the form as its device limit.
        /// </summary>
        public int maxDevices = 256;

        // Device of the gateway on the BACnet network
        public string devName = "JalvirixBox";
        public int devInstance = 246;
        public string password = "";
        public bool seqComms;
        /// <summary>
        /// true for BACnet/IP, false for MS/TP.
        /// </summary>
        public bool media = true;
        /// <summary>
        /// UpdateInfoExternal also copies this port into the first BDT entry, which stands for this
        /// device.
        /// </summary>
        public ushort udpPort = KnownUDPPorts.BACNET_PORT;
        public bool foreignDevice;
        public bool isBBMD;
        public string bbmdIP = "0.0.0.0";
        public short registrationTTL = 60;
        public List<BacBDTObject> _BDTTable;
        /// <summary>
        /// CreateExternalXBLNode writes the MS/TP values as single bytes, keeping only their low
        /// byte. baudRate is the index of the baud rate combo, not a rate.
        /// </summary>
        public int macAddress = 1;
        public short baudRate;
        public short maxMasters = 127;
        public short maxInfoFrames = 1;

        /// <summary>
        /// InitializeDataColumns builds these columns once, and GetExternalCols hands out the same
        /// objects every time.
        /// </summary>
        private DataGridViewColumn ch_index;
        private DataGridViewColumn ch_devIndex;
        private DataGridViewColumn ch_type;
        private DataGridViewColumn ch_instance;

        #endregion

        #region Events

        /// <summary>
        /// AutoEnumRegisters raises the first event once for each renumbered cell, with a
        /// CellModificationModel as sender. The instance cell's button raises the second event with
        /// an AutoEnumStruct as sender.
        /// </summary>
        public event EventHandler UpdateObjectInDataGridView;
        public event EventHandler AutoEnumRegistersHandler;

        #endregion

        /// <summary>
        /// With initializeForm false, no form is created, so _myForm stays null until GetMyForm.
        /// Every list starts empty rather than null, so parsing and XBL creation can run on a new
        /// object.
        /// </summary>
        public ExternalBacNet(Internal_Protocol internalProtocol, bool initializeForm = true)
        {
            _internalProtocol = internalProtocol;
            if (initializeForm)
            {
                _myForm = new frmExternalBacnet();
                _myForm.InitializeInternalProtocol(internalProtocol);
            }

            _bacDevices = new List<BACnetDevice>();
            _enabledBacDevices = new List<BACnetDevice>();
            _bacObjects = new List<BACNetClientObject>();
            _enabledBacObjects = new List<BACNetClientObject>();
            _enabledVirtualBacObjects = new List<BACNetClientObject>();
            _bacObjectsForRestore = new List<BACNetClientObject>();
            _BDTTable = new List<BacBDTObject>();

            InitializeDataColumns();
        }

        #region Form and columns

        /// <summary>
        /// Builds a fresh form on each call and replaces the stored one. The new form gets the
        /// internal protocol and the current device list.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmExternalBacnet();
            _myForm.InitializeInternalProtocol(_internalProtocol);
            _myForm.InitializeUnitsArray(_bacDevices);
            return _myForm;
        }

        /// <summary>
        /// The list follows the COL_ order, so a column's position here equals its COL_ constant.
        /// </summary>
        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn> { ch_index, ch_devIndex, ch_type, ch_instance };
        }

        /// <summary>
        /// The same text box cell serves as template for three columns; DataGridView clones a
        /// template for each new cell. The index column is hidden and read-only, since its value
        /// comes from the config id.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell textBoxCell = new DataGridViewTextBoxCell();
            DataGridViewCell comboCell = new DataGridViewComboBoxCell();

            ch_index = new DataGridViewColumn();
            ch_index.Name = Properties.Resources.bacClient_ch_index;
            ch_index.ReadOnly = true;
            ch_index.Width = 55;
            ch_index.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_index.Visible = false;
            ch_index.CellTemplate = textBoxCell;
            ch_index.ToolTipText = Properties.Resources.bacClient_ch_indexTooltip;

            ch_devIndex = new DataGridViewColumn();
            ch_devIndex.Name = Properties.Resources.bacClient_ch_devIndex;
            ch_devIndex.Width = 70;
            ch_devIndex.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_devIndex.CellTemplate = textBoxCell;
            ch_devIndex.ToolTipText = Properties.Resources.bacClient_ch_devIndexTooltip;

            ch_type = new DataGridViewColumn();
            ch_type.Name = Properties.Resources.bacClient_ch_type;
            ch_type.Width = 70;
            ch_type.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_type.CellTemplate = comboCell;
            ch_type.ToolTipText = Properties.Resources.bacClient_ch_typeTooltip;

            ch_instance = new DataGridViewColumn();
            ch_instance.Name = Properties.Resources.bacClient_ch_instance;
            ch_instance.Width = 80;
            ch_instance.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_instance.CellTemplate = textBoxCell;
            ch_instance.ToolTipText = Properties.Resources.bacClient_ch_instanceTooltip;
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
        /// The index column is left out, so it stays hidden. offset is where this protocol's
        /// columns start in the signals grid.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_DEVINDEX + offset);
            visibleCols.Add(COL_TYPE + offset);
            visibleCols.Add(COL_INSTANCE + offset);
        }

        /// <summary>
        /// Loads the settings into the form: the gateway's device, its network, the devices.
        /// </summary>
        internal void LoadFormOptions(Form externalForm, SelroTor.V6CommObject mComm)
        {
            // The form passed in must be a frmExternalBacnet, or this cast throws
            // InvalidCastException.
            frmExternalBacnet form = (frmExternalBacnet)externalForm;
            form.InitializeComms(mComm);
            form.InitializeInternalProtocol(_internalProtocol);
            form.InitializeLicense(maxDevices);

            form.tb_deviceName.Text = devName;
            form.tb_pwd.Text = password;
            // A stored value outside the control's Minimum..Maximum range makes the NumericUpDown
            // Value setter throw.
            form.nb_devInstance.Value = devInstance;
            form.cb_seqComms.Checked = seqComms;
            form.tb_udpPort.Text = udpPort.ToString();
            // Foreign device wins over BBMD when both flags are set, as on the server.
            if (foreignDevice)
                form.cb_networkRole.SelectedIndex = 1;
            else if (isBBMD)
                form.cb_networkRole.SelectedIndex = 2;
            else
                form.cb_networkRole.SelectedIndex = 0;
            form.tb_bbmdIP.Text = bbmdIP;
            form.tb_registrationTTL.Text = registrationTTL.ToString();

            form.dgv_bdt.Rows.Clear();
            foreach (BacBDTObject bdt in _BDTTable)
            {
                int row = form.dgv_bdt.Rows.Add(bdt.Enabled, bdt.Ip, bdt.Port.ToString(), bdt.Mask, bdt.Description);
                // For the fixed entry, the enabled flag, IP and port are read-only, as on the server.
                if (bdt.FixedBDT)
                    for (int cell = 0; cell < 3; cell++) form.dgv_bdt.Rows[row].Cells[cell].ReadOnly = true;
            }
            // On a shown grid Mono starts editing the first cell as the first row is added, before
            // its value is set; that edit is dropped, or the next click would untick the fixed entry.
            form.dgv_bdt.CancelEdit();

            form.nb_macAddress.Value = macAddress;
            // baudRate is stored as the combo index, so it goes straight back into SelectedIndex.
            form.cb_baudrate.SelectedIndex = baudRate;
            form.nb_maxMasters.Value = maxMasters;
            form.nb_maxFrames.Value = maxInfoFrames;

            form.rb_IP.Checked = media;
            form.rb_MSTP.Checked = !media;
            // The panels are arranged from the values just loaded, not from the radio buttons'
            // events.
            form.ArrangeGWModePanelsAfterSelect(media ? MediaType.IP : MediaType.MSTP, foreignDevice, isBBMD);

            form.InitializeUnitsArray(_bacDevices);
            // AutoCheckNode is on only while FillDevicesTreeView fills the tree, and is switched
            // off again afterwards.
            form.AutoCheckNode = true;
            form.FillDevicesTreeView();
            form.AutoCheckNode = false;
        }

        /// <summary>
        /// Takes a changed control of the form into the settings. hasChanged tells the project it
        /// needs saving, needUpdateSignals that the signals grid must be drawn again.
        /// </summary>
        internal void UpdateInfoExternal(object sender, EventArgs e, ref bool hasChanged, ref bool needUpdateSignals)
        {
            // Senders that are not controls are ignored, and so is any control name the switch
            // does not list.
            if (!(sender is Control ctrl))
                return;

            switch (ctrl.Name)
            {
                case "tb_deviceName":
                    // Each case compares before it assigns, so hasChanged becomes true only on a
                    // real change; this method never sets it back to false.
                    if (devName != ctrl.Text) hasChanged = true;
                    devName = ctrl.Text;
                    break;
                case "tb_pwd":
                    if (password != ctrl.Text) hasChanged = true;
                    password = ctrl.Text;
                    break;
                case "nb_devInstance":
                    int instance = (int)((NumericUpDown)ctrl).Value;
                    if (devInstance != instance) hasChanged = true;
                    devInstance = instance;
                    break;
                case "cb_seqComms":
                    bool seq = ((CheckBox)ctrl).Checked;
                    if (seqComms != seq) hasChanged = true;
                    seqComms = seq;
                    break;
                case "tb_udpPort":
                    // Convert.ToInt32 throws on empty or non-numeric text. The ushort cast keeps
                    // the low 16 bits in the default unchecked context, so 70000 becomes 4464.
                    ushort port = (ushort)Convert.ToInt32(ctrl.Text);
                    if (udpPort != port) hasChanged = true;
                    udpPort = port;
                    // The first BDT entry is this device, so it follows the port.
                    if (_BDTTable.Count > 0) _BDTTable[0].Port = udpPort;
                    break;
                case "tb_bbmdIP":
                    if (bbmdIP != ctrl.Text) hasChanged = true;
                    bbmdIP = ctrl.Text;
                    break;
                case "tb_registrationTTL":
                    // As with the port, the short cast wraps in the unchecked context: 40000
                    // becomes -25536.
                    short ttl = (short)Convert.ToInt32(ctrl.Text);
                    if (registrationTTL != ttl) hasChanged = true;
                    registrationTTL = ttl;
                    break;
                case "cb_networkRole":
                    // For example, index 2 gives isBBMD true and foreignDevice false, and index 0
                    // clears both flags.
                    int role = ((ComboBox)ctrl).SelectedIndex;
                    // 1 is foreign device, 2 is BBMD, anything else neither.
                    bool newFD = role == 1, newBBMD = role == 2;
                    if (newFD != foreignDevice || newBBMD != isBBMD) hasChanged = true;
                    foreignDevice = newFD;
                    isBBMD = newBBMD;
                    break;
                case "dgv_bdt":
                    // The table is written out as a string before and after the grid is read back,
                    // so a change to any of the five edited values sets hasChanged. FixedBDT is
                    // not part of the comparison.
                    Func<string> bdt = () => string.Join(";", _BDTTable.Select(x => string.Join(",", x.Enabled, x.Ip, x.Port, x.Mask, x.Description)));
                    string oldBdt = bdt();
                    UpdateBDTValues((DataGridView)ctrl);
                    if (bdt() != oldBdt) hasChanged = true;
                    break;
                // Both radio buttons report changes, and each sets media from its own state. A
                // checked rb_MSTP gives false, so either event leaves media matching the
                // selection.
                case "rb_IP":
                    if (media != ((RadioButton)ctrl).Checked) hasChanged = true;
                    media = ((RadioButton)ctrl).Checked;
                    break;
                case "rb_MSTP":
                    if (media != !((RadioButton)ctrl).Checked) hasChanged = true;
                    media = !((RadioButton)ctrl).Checked;
                    break;
                case "nb_macAddress":
                    int mac = (int)((NumericUpDown)ctrl).Value;
                    if (macAddress != mac) hasChanged = true;
                    macAddress = mac;
                    break;
                case "cb_baudrate":
                    // The combo index is stored as is, the same value LoadFormOptions puts back.
                    short baud = (short)((ComboBox)ctrl).SelectedIndex;
                    if (baudRate != baud) hasChanged = true;
                    baudRate = baud;
                    break;
                case "nb_maxMasters":
                    short masters = (short)((NumericUpDown)ctrl).Value;
                    if (maxMasters != masters) hasChanged = true;
                    maxMasters = masters;
                    break;
                case "nb_maxFrames":
                    short frames = (short)((NumericUpDown)ctrl).Value;
                    if (maxInfoFrames != frames) hasChanged = true;
                    maxInfoFrames = frames;
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the table from scratch, reading cells by position in the order LoadFormOptions
        /// adds them: enabled, IP, port, mask, description. Empty cells become empty strings, port
        /// 0 and enabled false. Non-numeric port text makes Convert.ToInt32 throw.
        /// </summary>
        private void UpdateBDTValues(DataGridView dgv)
        {
            _BDTTable.Clear();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // The grid's placeholder row for new entries is skipped.
                if (row.IsNewRow) continue;
                BacBDTObject bdt = new BacBDTObject();
                bdt.Enabled = Convert.ToBoolean(row.Cells[0].Value);
                bdt.Ip = row.Cells[1].Value != null ? row.Cells[1].Value.ToString() : "";
                bdt.Port = Convert.ToInt32(row.Cells[2].Value != null ? row.Cells[2].Value.ToString() : "0");
                bdt.Mask = row.Cells[3].Value != null ? row.Cells[3].Value.ToString() : "";
                bdt.Description = row.Cells[4].Value != null ? row.Cells[4].Value.ToString() : "";
                // The first entry is always this device.
                if (_BDTTable.Count == 0) bdt.FixedBDT = true;
                _BDTTable.Add(bdt);
            }
        }

        /// <summary>
        /// The gateway's own IP is the first BDT entry.
        /// </summary>
        internal void UpdateBBMDIP(string ip)
        {
            if (_BDTTable.Count > 0) _BDTTable[0].Ip = ip;
        }

        /// <summary>
        /// A BBMD needs a fixed address, so BBMD with DHCP is refused.
        /// </summary>
        internal bool CheckBACnetParams(bool isDHCP)
        {
            // Only the BBMD role together with DHCP fails; every other combination passes.
            if (isBBMD && isDHCP)
                return false;
            return true;
        }

        #endregion

        #region Devices

        internal bool IsEnabledDevice(BACNetClientObject bacObject)
        {
            // Devices are matched by their Index, not their list position. An object whose device
            // is missing counts as disabled.
            BACnetDevice device = _bacDevices.FirstOrDefault(x => x.Index == bacObject.devIndex);
            return device != null && device.Enabled;
        }

        /// <summary>
        /// Removes a device and its objects' reference to it: the devices after it move down one
        /// index, and so do their objects.
        /// </summary>
        internal void DeleteDevice(BACnetDevice device)
        {
            // The device is looked up by Index. If no device has it, nothing changes.
            int position = _bacDevices.FindIndex(x => x.Index == device.Index);
            if (position == -1)
                return;
            _bacDevices.RemoveAt(position);
            // The devices after the removed one take their new positions as Index. For example,
            // removing Index 1 from 0, 1, 2 turns device 2 into device 1.
            for (int i = position; i < _bacDevices.Count; i++)
            {
                _bacDevices[i].Index = i;
            }
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                // Objects are compared with the removed device's old Index, so those of a later
                // device follow it down: devIndex 2 becomes 1 in the example above.
                if (_bacObjects[i].devIndex > device.Index)
                {
                    BACNetClientObject obj = new BACNetClientObject(_bacObjects[i]);
                    obj.devIndex--;
                    _bacObjects[i] = obj;
                }
            }
        }

        /// <summary>
        /// The enabled devices, in index order, each with the position it has in the XBL list.
        /// </summary>
        internal void MountDevicesArray()
        {
            // Keeps only enabled devices, sorted by Index, as new instances built from them.
            // Position i in this list is the device number that the XBL object entries use.
            _enabledBacDevices = _bacDevices.Where(x => x.Enabled).OrderBy(x => x.Index).Select(x => new BACnetDevice(x)).ToList();
        }

        /// <summary>
        /// Orders the enabled objects by device (in the order of the enabled devices) and then by
        /// object id, so each device's objects stand together; each device then gets the first
        /// and last position of its objects (-1 when it has none).
        /// </summary>
        internal void SortBACObjectsArray()
        {
            // An object's device key is that device's position among the enabled devices; an
            // object whose device is not enabled gets -1 and sorts first. With enabled devices of
            // Index 0 and 3, device 3's objects get key 1 and follow device 0's. Within a device,
            // objects sort by objectID.
            _enabledBacObjects = _enabledBacObjects
                .OrderBy(x => _enabledBacDevices.FindIndex(d => d.Index == x.devIndex))
                .ThenBy(x => x.objectID)
                .ToList();

            foreach (BACnetDevice device in _enabledBacDevices)
            {
                // The sort keeps each device's objects together, so the first and last match bound
                // one block. A device without objects gets -1 for both, which DeviceToXBL writes
                // as 0xFF.
                device.IndexFirst = _enabledBacObjects.FindIndex(x => x.devIndex == device.Index);
                device.IndexLast = _enabledBacObjects.FindLastIndex(x => x.devIndex == device.Index);
            }
        }

        #endregion

        #region Objects

        /// <summary>
        /// Appends a client object. A device's error signal is virtual and fixed, with instance -1;
        /// a new empty row has no device (-1).
        /// </summary>
        public void CreateBACnetObject(int idxConfig, int idxExternal, int devIndex = -1, BacnetType type = BacnetType.AI, int bacInstance = -1,
            bool active = false, bool isVirtual = false, bool isFixed = false, bool isGeneral = false)
        {
            BACNetClientObject obj = new BACNetClientObject();
            obj.configID = (short)idxConfig;
            obj.externalID = idxExternal;
            obj.devIndex = devIndex;
            obj.typeIndex = type;
            obj.bacInstance = bacInstance;
            // A negative instance, as on error signals and new empty rows, gives objectID 0.
            // Otherwise the type and instance are packed into the id.
            obj.objectID = bacInstance < 0 ? 0 : JalvirixBACnet.GetObjectID(type, bacInstance);
            obj.active = active;
            obj.description = "";
            obj.isVirtual = isVirtual;
            obj.isFixed = isFixed;
            obj.isGeneral = isGeneral;
            // -1 means no conversion. The filter and operation lists start empty rather than null,
            // so the XML writes them as empty strings.
            obj.conversionID = -1;
            obj.filterIDs = new List<ConversionId>();
            obj.operationIDs = new List<ConversionId>();
            _bacObjects.Add(obj);
        }

        /// <summary>
        /// Objects after position offset have their config id moved by increment, and their
        /// external id kept equal to it. With offset 4 and increment 2, the object at position 5
        /// goes from config id 5 to 7.
        /// </summary>
        internal void IncrementIdxConfig(int offset, int increment = 1)
        {
            for (int i = offset + 1; i < _bacObjects.Count; i++)
            {
                BACNetClientObject aux = new BACNetClientObject(_bacObjects[i]);
                aux.configID = (short)(aux.configID + increment);
                aux.externalID = aux.configID;
                _bacObjects[i] = aux;
            }
        }

        /// <summary>
        /// Swaps two neighbouring objects and exchanges their config ids, so each list position
        /// keeps its id. With index 2 and MOVE_DOWN, the old object 2 moves to position 3 with
        /// config id 3. An index 0 with MOVE_UP gives position -1, and the list access throws.
        /// </summary>
        internal void MoveRowByOne(int index, SignalsMove move)
        {
            int other = move == SignalsMove.MOVE_DOWN ? index + 1 : index - 1;
            BACNetClientObject a = new BACNetClientObject(_bacObjects[index]);
            BACNetClientObject b = new BACNetClientObject(_bacObjects[other]);
            short configA = a.configID;
            a.configID = b.configID;
            a.externalID = a.configID;
            b.configID = configA;
            b.externalID = b.configID;
            _bacObjects[index] = b;
            _bacObjects[other] = a;
        }

        /// <summary>
        /// Cells are added in COL_ order, and the index cell shows the config id plus one (config
        /// id 0 shows "1"). A fixed object's device is read-only, and its type and instance are
        /// read-only too when it is fixed or virtual.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            BACNetClientObject obj = _bacObjects[i];

            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = (obj.configID + 1).ToString();
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            cell.Value = obj.devIndex.ToString();
            row.Cells.Add(cell);
            cell.ReadOnly = obj.isFixed;

            DataGridViewComboBoxCell typeCell = new DataGridViewComboBoxCell();
            typeCell = JalvirixBACnet.PopulateTypesComboBox(typeCell, true);
            typeCell.FlatStyle = FlatStyle.Flat;
            typeCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            typeCell.Value = JalvirixBACnet.ParseBacTypeString(obj.typeIndex);
            row.Cells.Add(typeCell);
            typeCell.ReadOnly = obj.isFixed || obj.isVirtual;

            // The instance cell's button asks frmMain for the numbering of the selected instances.
            DataGridViewOptionsButtonCell cellButton = new DataGridViewOptionsButtonCell();
            // Each click raises AutoEnumRegistersHandler with start 0, step 1 and MAX_BACINSTANCE
            // as limit.
            cellButton.ButtonClickHandler = (o, e) => AutoEnumRegistersHandler?.Invoke(new QuameTix.Common.AutoEnumStruct { Increment = 1, StartIndex = 0, MaxValue = JalvirixBACnet.MAX_BACINSTANCE }, e);
            cellButton.Value = JalvirixBACnet.GetInstanceString(obj.bacInstance);
            row.Cells.Add(cellButton);
            cellButton.ReadOnly = obj.isFixed || obj.isVirtual;
        }

        /// <summary>
        /// A client object from the external cells of a signals row, which start at offsetColumn.
        /// An existing object (the device's error signal) keeps instance -1.
        /// </summary>
        internal BACNetClientObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn, int offsetCfgId, bool isExistingObject = false)
        {
            // The device, type and instance cells must hold values, or Value.ToString throws
            // NullReferenceException. A new object is active and has no conversion.
            BACNetClientObject obj = new BACNetClientObject();
            obj.configID = (short)offsetCfgId;
            obj.externalID = offsetCfgId;
            obj.devIndex = Convert.ToInt32(row.Cells[COL_DEVINDEX + offsetColumn].Value.ToString());
            obj.typeIndex = (BacnetType)JalvirixBACnet.ParseBacType(row.Cells[COL_TYPE + offsetColumn].Value.ToString());
            // An existing error object ignores the instance cell: it gets instance -1 and objectID
            // 0, and is marked virtual and fixed.
            obj.bacInstance = isExistingObject ? -1 : JalvirixBACnet.ParseBacInstance(row.Cells[COL_INSTANCE + offsetColumn].Value.ToString());
            obj.objectID = obj.bacInstance < 0 ? 0 : JalvirixBACnet.GetObjectID(obj.typeIndex, obj.bacInstance);
            obj.active = true;
            obj.description = "";
            obj.isVirtual = isExistingObject;
            obj.isFixed = isExistingObject;
            obj.conversionID = -1;
            obj.filterIDs = new List<ConversionId>();
            obj.operationIDs = new List<ConversionId>();
            return obj;
        }

        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            // The index cell is made read-only on every check.
            dataGridViewRow.Cells[COL_INDEX].ReadOnly = true;

            // The device must be one of the project's devices.
            int devIndex;
            // An unparsable device or an Index no device has marks the row incorrect. isCorrect is
            // only ever set to false here, so otherwise the caller's starting value stands.
            if (!int.TryParse(Convert.ToString(dataGridViewRow.Cells[COL_DEVINDEX].Value), out devIndex) || !_bacDevices.Exists(x => x.Index == devIndex))
                isCorrect = false;

            // A device's error signal has no instance, and its type and instance stay fixed.
            BACNetClientObject obj = _bacObjects[Convert.ToInt32(dataGridViewRow.Cells[COL_INDEX].Value) - 1];
            if (obj.isFixed || obj.isVirtual)
            {
                dataGridViewRow.Cells[COL_TYPE].ReadOnly = true;
                dataGridViewRow.Cells[COL_INSTANCE].ReadOnly = true;
            }
            return dataGridViewRow;
        }

        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            // The changes go into a copy, so the config id, flags and conversions stay as they
            // were. objectID is rebuilt from the parsed type and instance.
            BACNetClientObject obj = new BACNetClientObject(_bacObjects[rowIndex]);
            obj.devIndex = Convert.ToInt32(tempDataRow.Cells[COL_DEVINDEX].Value.ToString());
            obj.typeIndex = (BacnetType)JalvirixBACnet.ParseBacType(tempDataRow.Cells[COL_TYPE].Value.ToString());
            obj.bacInstance = JalvirixBACnet.ParseBacInstance(tempDataRow.Cells[COL_INSTANCE].Value.ToString());
            obj.objectID = obj.bacInstance < 0 ? 0 : JalvirixBACnet.GetObjectID(obj.typeIndex, obj.bacInstance);
            _bacObjects[rowIndex] = obj;
        }

        /// <summary>
        /// Inputs can't be written; outputs and values can.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            return !JalvirixBACnet.ObjectIsInput(_bacObjects[index]);
        }

        public override bool SortByNumber(int index)
        {
            // Index, device and instance sort as numbers; the type column sorts as text.
            return index == COL_INDEX || index == COL_DEVINDEX || index == COL_INSTANCE;
        }

        internal bool CheckColumnMultiselect(int columnIndex)
        {
            // Every column allows multiple selection.
            return true;
        }

        /// <summary>
        /// A device's error signal keeps its type and instance in a multiple change.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // A virtual object refuses only type and instance. Other columns are accepted for it,
            // and every column is accepted for other objects.
            if (columnIndex == COL_TYPE || columnIndex == COL_INSTANCE)
                return !_bacObjects[rowIndex].isVirtual;
            return true;
        }

        /// <summary>
        /// The value goes through Convert.ToString, so null becomes "", which fails the number
        /// parses. Columns other than device, type and instance accept any value.
        /// </summary>
        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null)
        {
            errorMessage = "";
            error = RowValidation.OK;
            string text = Convert.ToString(value);

            if (columnIndex == COL_DEVINDEX)
            {
                int devIndex;
                if (!int.TryParse(text, out devIndex) || !_bacDevices.Exists(x => x.Index == devIndex))
                {
                    errorMessage = Properties.Resources.message_validDeviceIndex;
                    error = RowValidation.ERROR;
                    return false;
                }
            }
            else if (columnIndex == COL_TYPE)
            {
                BacnetType? type;
                if (!JalvirixBACnet.ValidTypeFromString(text, out type) || !JalvirixBACnet.TypeSupportedBACnetClient(type.Value))
                {
                    errorMessage = "Invalid BACnet type";
                    error = RowValidation.ERROR_FORMAT;
                    return false;
                }
            }
            else if (columnIndex == COL_INSTANCE)
            {
                int instance;
                // "-" is accepted as the text for no instance. Any other text must be an integer
                // from 0 to MAX_BACINSTANCE, both ends included.
                if (text != "-" && (!int.TryParse(text, out instance) || instance < 0 || instance > JalvirixBACnet.MAX_BACINSTANCE))
                {
                    errorMessage = Properties.Resources.message_rangeBacInstance;
                    error = RowValidation.ERROR;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the external cells of an imported row, cell by cell.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            errorMessage = "";
            // A row must have exactly columnsCount cells. The index column is skipped because its
            // value comes from the config id.
            if (tempRow.Cells.Count != columnsCount)
                return RowValidation.ERROR;

            for (int i = 0; i < columnsCount; i++)
            {
                if (i == COL_INDEX) continue;
                RowValidation result;
                // The first failing column ends the check, and its message and result are
                // returned.
                if (!CheckAllowedValue(i, tempRow.Cells[i].Value, out errorMessage, out result))
                    return result;
            }
            return RowValidation.OK;
        }

        /// <summary>
        /// "0" when the object is fine, else the fault; firstError gets its config id.
        /// </summary>
        internal string CheckProjectObjects(BACNetClientObject bacObject, ref int firstError)
        {
            // The checks run in order: the device exists, the instance is in range, the object is
            // not a duplicate. The first one that fails gives the message, and virtual objects
            // skip the last two.
            if (!_bacDevices.Exists(x => x.Index == bacObject.devIndex))
            {
                firstError = bacObject.configID;
                return Properties.Resources.message_validDeviceIndex;
            }
            if (!bacObject.isVirtual && (bacObject.bacInstance < 0 || bacObject.bacInstance > JalvirixBACnet.MAX_BACINSTANCE))
            {
                firstError = bacObject.configID;
                return Properties.Resources.message_rangeBacInstance;
            }
            // A duplicate is another non-virtual object with the same device, type and instance
            // but a different config id. Each object of such a pair is reported when it is
            // checked.
            if (!bacObject.isVirtual && _bacObjects.Exists(x => x != bacObject && !x.isVirtual && x.devIndex == bacObject.devIndex
                && x.typeIndex == bacObject.typeIndex && x.bacInstance == bacObject.bacInstance && x.configID != bacObject.configID))
            {
                firstError = bacObject.configID;
                return Properties.Resources.message_bac_instanceDuplicated;
            }
            return "0";
        }

        /// <summary>
        /// Numbers the instances of the selected instance cells from startIndex by increment.
        /// </summary>
        internal bool AutoEnumRegisters(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            // Only cells of the instance column at colOffset are used. They are sorted by row, so
            // numbering runs top to bottom whatever order they were selected in.
            List<DataGridViewCell> cells = cellCollection.Cast<DataGridViewCell>()
                .Where(c => c.ColumnIndex == COL_INSTANCE + colOffset)
                .OrderBy(c => c.RowIndex).ToList();
            if (cells.Count == 0)
                return false;

            int instance = startIndex;
            foreach (DataGridViewCell cell in cells)
            {
                // The index cell holds the config id plus one.
                int cfgId = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                // Virtual rows are skipped without using a number. With start 10 and step 5 over
                // rows A, a virtual row and B, A gets 10 and B gets 15.
                if (_bacObjects[cfgId].isVirtual)
                    continue;
                BACNetClientObject obj = new BACNetClientObject(_bacObjects[cfgId]);
                obj.bacInstance = instance;
                obj.objectID = JalvirixBACnet.GetObjectID(obj.typeIndex, obj.bacInstance);
                _bacObjects[cfgId] = obj;

                CellModificationModel model = new CellModificationModel();
                model.ColIndex = COL_INSTANCE + colOffset;
                model.ObjIndex = obj.configID;
                model.NewValue = instance.ToString();
                // The grid is updated through the event, with the model as sender.
                UpdateObjectInDataGridView?.Invoke(model, new EventArgs());
                instance += increment;
            }
            return true;
        }

        internal IXLWorksheet GetExcelSheet(XLWorkbook wb)
        {
            // Row 1 holds the bold header, and device i goes in row i + 2.
            IXLWorksheet ws = wb.Worksheets.Add("BACnet Devices");
            ws.Cell(1, 1).Value = "Index";
            ws.Cell(1, 2).Value = "Name";
            ws.Cell(1, 3).Value = "Instance";
            ws.Row(1).Style.Font.Bold = true;
            for (int i = 0; i < _bacDevices.Count; i++)
            {
                ws.Cell(i + 2, 1).Value = _bacDevices[i].Index;
                ws.Cell(i + 2, 2).Value = _bacDevices[i].Name;
                ws.Cell(i + 2, 3).Value = _bacDevices[i].RecipientInstance;
            }
            return ws;
        }

        /// <summary>
        /// Objects of a V4 signals list whose BACnet side is the client: column 0 the index,
        /// 1 the device (from 1), 2 the type ("n-Name"; "999" a device's error signal), 3 the
        /// instance. The header takes the first four lines.
        /// </summary>
        internal void ParseBACnetObjectsFromV4(string signalsFile, string externalName)
        {
            // Data starts at index 4, and reading stops at the first line that is empty or holds
            // only tabs and spaces; lines after it are ignored.
            string[] lines = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            for (int i = 4; i < lines.Length; i++)
            {
                if (string.IsNullOrEmpty(lines[i].Replace('\t', ' ').Trim()))
                    break;
                string[] fields = lines[i].Split('\t');
                // V4 numbers devices from 1, so "1" becomes devIndex 0.
                int devIndex = Convert.ToInt32(fields[1]) - 1;
                if (fields[2].StartsWith("999"))
                {
                    // The config id and external id are the current count, so objects keep file
                    // order. An error signal becomes an active, virtual, fixed BI with no
                    // instance.
                    CreateBACnetObject(_bacObjects.Count, _bacObjects.Count, devIndex, BacnetType.BI, -1, true, true, true);
                }
                else
                {
                    // The type number comes before the '-': "4-BO" gives 4, which is BO. These
                    // objects are created inactive.
                    BacnetType type = (BacnetType)Convert.ToInt32(fields[2].Split('-')[0]);
                    CreateBACnetObject(_bacObjects.Count, _bacObjects.Count, devIndex, type, JalvirixBACnet.ParseBACInstanceFromV4(fields[3]));
                }
                objectsCount++;
            }
        }

        #endregion

        #region Values (signals viewer)

        /// <summary>
        /// "1BC:IIIIIIII=value[;x;param]", the id in hex being the object's position among the
        /// enabled objects.
        /// </summary>
        internal void ParseExternalChangeOfValue(string line, ref double value, ref int id, ref int optParam1)
        {
            // Trace of "1BC:0000000A=12.5;x;3": the hex "0000000A" is 10, so id becomes
            // _enabledBacObjects[10].configID. value becomes 12.5, and the three ';' parts set
            // optParam1 to 3. A position outside the list leaves id unchanged.
            string[] tokens = line.Split('=');
            int idx = int.Parse(tokens[0].Split(':')[1], NumberStyles.HexNumber);
            if (idx >= 0 && idx < _enabledBacObjects.Count)
                id = _enabledBacObjects[idx].configID;

            // The text "f" gives 255. Any other text is parsed with the invariant culture, so '.'
            // is the decimal mark.
            if (tokens[1] == "f")
            {
                value = 255;
            }
            else
            {
                value = float.Parse(tokens[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
            }
            if (tokens[1].Split(';').Length == 3)
            {
                optParam1 = Convert.ToInt32(tokens[1].Split(';')[2]);
            }
        }

        internal string CreateExternalUpdateValueLine(string value, int objConfigID, string priority)
        {
            // The wire id is the object's position among the enabled objects. An object that is
            // not enabled gets an empty line.
            int idx = _enabledBacObjects.FindIndex(x => x.configID == objConfigID);
            if (idx == -1)
                return "";
            string line = JalvirixBACnet.CreateSignalViewerLineNoPrefix(_enabledBacObjects[idx], idx, value, priority);
            if (line == "")
                return "";
            return "1" + _myPrefix + ":" + line;
        }

        internal string CreateExternalAskValueLine(int objConfigID)
        {
            int idx = _enabledBacObjects.FindIndex(x => x.configID == objConfigID);
            if (idx == -1)
                return "";
            // For the object at enabled position 26, this gives "1BC:0000001A?".
            return "1" + _myPrefix + ":" + idx.ToString("X").PadLeft(8, '0') + "?";
        }

        #endregion

        #region Project file (XML)

        internal void ParseProtocolXML(XmlNode node)
        {
            // Each default is the field's current value, so a missing element keeps what the
            // object already holds.
            devName = JalvirixXML.GetInnerTextWithDefault(node, "DevName", devName);
            devInstance = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "DevInstance", devInstance.ToString()));
            password = JalvirixXML.GetInnerTextWithDefault(node, "Password", password);
            seqComms = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "SequentialComms", seqComms.ToString()));
            media = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "MediaIP", media.ToString()));

            // Without a BACnetIP element, the IP settings and the BDT table stay as they were.
            XmlNode ipNode = node.SelectSingleNode("BACnetIP");
            if (ipNode != null)
            {
                udpPort = (ushort)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(ipNode, "UDPPort", udpPort.ToString()));
                foreignDevice = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(ipNode, "ForeignDevice", foreignDevice.ToString()));
                isBBMD = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(ipNode, "IsBBMD", isBBMD.ToString()));
                bbmdIP = JalvirixXML.GetInnerTextWithDefault(ipNode, "BBMDIP", bbmdIP);
                registrationTTL = (short)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(ipNode, "RegistrationTTL", registrationTTL.ToString()));
                _BDTTable.Clear();
                foreach (XmlNode bdtNode in ipNode.SelectNodes("BDT"))
                {
                    BacBDTObject bdt = new BacBDTObject();
                    bdt.Enabled = JalvirixXML.GetAttributeWithDefault(bdtNode, "Enabled", false);
                    bdt.Ip = JalvirixXML.GetAttributeWithDefault(bdtNode, "IP", "");
                    bdt.Port = JalvirixXML.GetAttributeWithDefault(bdtNode, "Port", KnownUDPPorts.BACNET_PORT);
                    bdt.Mask = JalvirixXML.GetAttributeWithDefault(bdtNode, "Mask", "");
                    bdt.Description = JalvirixXML.GetAttributeWithDefault(bdtNode, "Description", "");
                    // The first entry read is marked fixed, as in UpdateBDTValues.
                    bdt.FixedBDT = _BDTTable.Count == 0;
                    _BDTTable.Add(bdt);
                }
            }

            XmlNode mstpNode = node.SelectSingleNode("BACnetMSTP");
            if (mstpNode != null)
            {
                macAddress = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(mstpNode, "MACAddress", macAddress.ToString()));
                baudRate = (short)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(mstpNode, "BaudRate", baudRate.ToString()));
                maxMasters = (short)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(mstpNode, "MaxMasters", maxMasters.ToString()));
                maxInfoFrames = (short)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(mstpNode, "MaxInfoFrames", maxInfoFrames.ToString()));
            }

            // Devices and objects are always cleared, even when the node has none.
            _bacDevices.Clear();
            foreach (XmlNode devNode in node.SelectNodes("BACnetDevice"))
            {
                _bacDevices.Add(ParseDeviceXML(devNode));
            }

            _bacObjects.Clear();
            objectsCount = 0;
            foreach (XmlNode objNode in node.SelectNodes("BACnetObject"))
            {
                _bacObjects.Add(ParseObjectXML(objNode));
                objectsCount++;
            }
        }

        private BACnetDevice ParseDeviceXML(XmlNode devNode)
        {
            BACnetDevice dev = new BACnetDevice();
            dev.Index = JalvirixXML.GetAttributeWithDefault(devNode, "Index", 0);
            dev.Name = JalvirixXML.GetAttributeWithDefault(devNode, "Name", "");
            dev.Enabled = JalvirixXML.GetAttributeWithDefault(devNode, "Enabled", true);
            dev.ReadType = (BacDeviceReadType)JalvirixXML.GetAttributeWithDefault(devNode, "ReadType", 0);
            dev.WritePriority = JalvirixXML.GetAttributeWithDefault(devNode, "WritePriority", 0);
            dev.LifeTimeCOV = JalvirixXML.GetAttributeWithDefault(devNode, "LifeTimeCOV", 0);
            dev.KeepAliveCOV = JalvirixXML.GetAttributeWithDefault(devNode, "KeepAliveCOV", 0);
            dev.TimeInterFrame = JalvirixXML.GetAttributeWithDefault(devNode, "TimeInterFrame", 0);
            dev.RecipientType = (BacRecipientType)JalvirixXML.GetAttributeWithDefault(devNode, "RecipientType", 0);
            dev.RecipientNetworkNumber = JalvirixXML.GetAttributeWithDefault(devNode, "NetworkNumber", 0);
            dev.RecipientAddressIP = JalvirixXML.GetAttributeWithDefault(devNode, "IP", JalvirixBACnet.DefaultRecipientIP);
            dev.RecipientAddressPort = JalvirixXML.GetAttributeWithDefault(devNode, "Port", KnownUDPPorts.BACNET_PORT);
            dev.RecipientAddressMSTP = JalvirixXML.GetAttributeWithDefault(devNode, "MSTP", 0);
            dev.RecipientInstance = JalvirixXML.GetAttributeWithDefault(devNode, "Instance", 0);
            dev.RecipientOtherAddress = TypeUtils.StringToByteArray(JalvirixXML.GetAttributeWithDefault(devNode, "OtherAddress", "FF"));
            // These positions and the error id are reset here; SortBACObjectsArray sets the
            // positions before the XBL node is built.
            dev.IndexFirst = -1;
            dev.IndexLast = -1;
            dev.ErrExternalID = -1;
            return dev;
        }

        private BACNetClientObject ParseObjectXML(XmlNode objNode)
        {
            BACNetClientObject obj = new BACNetClientObject();
            // The external id is kept equal to the config id. objectID is not stored in the XML,
            // so it is rebuilt from type and instance.
            obj.configID = (short)JalvirixXML.GetAttributeWithDefault(objNode, "ID", 0);
            obj.externalID = obj.configID;
            obj.devIndex = JalvirixXML.GetAttributeWithDefault(objNode, "Device", 0);
            obj.typeIndex = (BacnetType)JalvirixXML.GetAttributeWithDefault(objNode, "Type", 0);
            obj.bacInstance = JalvirixXML.GetAttributeWithDefault(objNode, "Instance", -1);
            obj.objectID = obj.bacInstance < 0 ? 0 : JalvirixBACnet.GetObjectID(obj.typeIndex, obj.bacInstance);
            obj.active = JalvirixXML.GetAttributeWithDefault(objNode, "Active", true);
            obj.description = JalvirixXML.GetAttributeWithDefault(objNode, "Description", "");
            obj.isVirtual = JalvirixXML.GetAttributeWithDefault(objNode, "Virtual", false);
            obj.isFixed = JalvirixXML.GetAttributeWithDefault(objNode, "Fixed", false);
            obj.isGeneral = JalvirixXML.GetAttributeWithDefault(objNode, "General", false);
            obj.conversionID = (short)JalvirixXML.GetAttributeWithDefault(objNode, "Conversion", -1);
            obj.filterIDs = JalvirixConversion.ParseConversionIDs(JalvirixXML.GetAttributeWithDefault(objNode, "IdxFilters", ""));
            obj.operationIDs = JalvirixConversion.ParseConversionIDs(JalvirixXML.GetAttributeWithDefault(objNode, "IdxOperations", ""));
            return obj;
        }

        /// <summary>
        /// Writes the same element and attribute names that ParseProtocolXML reads. FixedBDT and
        /// objectID are not written, since reading rebuilds them. The node passed in is returned
        /// with its children appended.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            JalvirixXML.CreateInnerTextElement(node, "DevName", devName, xDoc);
            JalvirixXML.CreateInnerTextElement(node, "DevInstance", devInstance.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(node, "Password", password, xDoc);
            JalvirixXML.CreateInnerTextElement(node, "SequentialComms", seqComms.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(node, "MediaIP", media.ToString(), xDoc);

            XmlElement ipNode = xDoc.CreateElement("BACnetIP");
            JalvirixXML.CreateInnerTextElement(ipNode, "UDPPort", udpPort.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(ipNode, "ForeignDevice", foreignDevice.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(ipNode, "IsBBMD", isBBMD.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(ipNode, "BBMDIP", bbmdIP, xDoc);
            JalvirixXML.CreateInnerTextElement(ipNode, "RegistrationTTL", registrationTTL.ToString(), xDoc);
            foreach (BacBDTObject bdt in _BDTTable)
            {
                XmlElement bdtNode = xDoc.CreateElement("BDT");
                bdtNode.SetAttribute("Enabled", bdt.Enabled.ToString());
                bdtNode.SetAttribute("IP", bdt.Ip);
                bdtNode.SetAttribute("Port", bdt.Port.ToString());
                bdtNode.SetAttribute("Mask", bdt.Mask);
                bdtNode.SetAttribute("Description", bdt.Description);
                ipNode.AppendChild(bdtNode);
            }
            node.AppendChild(ipNode);

            XmlElement mstpNode = xDoc.CreateElement("BACnetMSTP");
            JalvirixXML.CreateInnerTextElement(mstpNode, "MACAddress", macAddress.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(mstpNode, "BaudRate", baudRate.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(mstpNode, "MaxMasters", maxMasters.ToString(), xDoc);
            JalvirixXML.CreateInnerTextElement(mstpNode, "MaxInfoFrames", maxInfoFrames.ToString(), xDoc);
            node.AppendChild(mstpNode);

            foreach (BACnetDevice dev in _bacDevices)
            {
                XmlElement devNode = xDoc.CreateElement("BACnetDevice");
                devNode.SetAttribute("Index", dev.Index.ToString());
                devNode.SetAttribute("Name", dev.Name);
                devNode.SetAttribute("Enabled", dev.Enabled.ToString());
                // Enums are written as numbers, which the parse casts back.
                devNode.SetAttribute("ReadType", ((int)dev.ReadType).ToString());
                devNode.SetAttribute("WritePriority", dev.WritePriority.ToString());
                devNode.SetAttribute("LifeTimeCOV", dev.LifeTimeCOV.ToString());
                devNode.SetAttribute("KeepAliveCOV", dev.KeepAliveCOV.ToString());
                devNode.SetAttribute("TimeInterFrame", dev.TimeInterFrame.ToString());
                devNode.SetAttribute("RecipientType", ((int)dev.RecipientType).ToString());
                devNode.SetAttribute("NetworkNumber", dev.RecipientNetworkNumber.ToString());
                devNode.SetAttribute("IP", dev.RecipientAddressIP);
                devNode.SetAttribute("Port", dev.RecipientAddressPort.ToString());
                devNode.SetAttribute("MSTP", dev.RecipientAddressMSTP.ToString());
                devNode.SetAttribute("Instance", dev.RecipientInstance.ToString());
                devNode.SetAttribute("OtherAddress", TypeUtils.ByteArrayToString(dev.RecipientOtherAddress));
                node.AppendChild(devNode);
            }

            foreach (BACNetClientObject obj in _bacObjects)
            {
                XmlElement objNode = xDoc.CreateElement("BACnetObject");
                objNode.SetAttribute("ID", obj.configID.ToString());
                objNode.SetAttribute("Device", obj.devIndex.ToString());
                objNode.SetAttribute("Type", ((int)obj.typeIndex).ToString());
                objNode.SetAttribute("Instance", obj.bacInstance.ToString());
                objNode.SetAttribute("Active", obj.active.ToString());
                // A null description is written as an empty attribute.
                objNode.SetAttribute("Description", obj.description ?? "");
                objNode.SetAttribute("Virtual", obj.isVirtual.ToString());
                objNode.SetAttribute("Fixed", obj.isFixed.ToString());
                objNode.SetAttribute("General", obj.isGeneral.ToString());
                objNode.SetAttribute("Conversion", obj.conversionID.ToString());
                objNode.SetAttribute("IdxFilters", ConversionIDsToString(obj.filterIDs));
                objNode.SetAttribute("IdxOperations", ConversionIDsToString(obj.operationIDs));
                node.AppendChild(objNode);
            }
            return node;
        }

        /// <summary>
        /// "index,inverted;index,inverted", the form ParseConversionIDs reads.
        /// </summary>
        private static string ConversionIDsToString(List<ConversionId> ids)
        {
            if (ids == null) return "";
            // Two ids, index 3 not inverted and index 5 inverted, give "3,0;5,1"; an empty list
            // gives "".
            return string.Join(";", ids.Select(x => x.ConversionIndex + "," + (x.IsInverted ? "1" : "0")));
        }

        #endregion

        #region Gateway file (XBL)

        /// <summary>
        /// The client's node: gateway device name (1), password (3), instance (4), BACnet/IP (5)
        /// and MS/TP (6) settings as the server writes them, then the devices (7) and the enabled
        /// objects (8). MountDevicesArray and SortBACObjectsArray must have run.
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";
            try
            {
                // Children are added first, and the node lengths are computed at the end.
                externalNode = new XblNode(XBL_TAG_BACNET_CLIENT, 0, null, true);

                byte[] buffName = XBLParser.ConvertStringToByteArrayFixLen(devName, MAX_LENGTH_NAME, MAX_LENGTH_NAME + 1);
                externalNode.Items.Add(new XblNode(0x01, (uint)buffName.Length, buffName, false));
                byte[] buffPwd = XBLParser.ConvertStringToByteArrayNull(password, MAX_LENGTH_PWD, MAX_LENGTH_PWD + 1);
                externalNode.Items.Add(new XblNode(0x03, (uint)buffPwd.Length, buffPwd, false));
                // On a little-endian host, ReverseBytes followed by GetBytes gives big-endian
                // bytes; the same pattern is used for every multi-byte number here.
                externalNode.Items.Add(new XblNode(0x04, 4, BitConverter.GetBytes(XBLParser.ReverseBytes((uint)devInstance)), false));

                XblNode ipNode = new XblNode(0x05, 0, null, true);
                ipNode.Items.Add(new XblNode(0x01, 2, BitConverter.GetBytes(XBLParser.ReverseBytes(udpPort)), false));
                ipNode.Items.Add(new XblNode(0x02, 1, new byte[] { Convert.ToByte(foreignDevice) }, false));
                // IPAddress.Parse throws FormatException on text it can't read. The catch below
                // then returns false with a null node.
                ipNode.Items.Add(new XblNode(0x03, 4, IPAddress.Parse(bbmdIP).GetAddressBytes(), false));
                ipNode.Items.Add(new XblNode(0x04, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)registrationTTL)), false));
                ipNode.Items.Add(new XblNode(0x05, 1, new byte[] { Convert.ToByte(isBBMD) }, false));
                // The BDT goes in only for a BBMD with entries, at 10 bytes per entry: 3 entries
                // take 30 bytes, and entry 2 starts at byte 20.
                if (isBBMD && _BDTTable.Count > 0)
                {
                    // Each entry is IPv4 address, big-endian port and IPv4 mask; a disabled entry
                    // stays zero.
                    byte[] buffBDT = new byte[_BDTTable.Count * 10];
                    for (int i = 0; i < _BDTTable.Count; i++)
                    {
                        // A disabled entry keeps its slot, so later entries stay at their table
                        // positions.
                        if (!_BDTTable[i].Enabled) continue;
                        Buffer.BlockCopy(IPAddress.Parse(_BDTTable[i].Ip).GetAddressBytes(), 0, buffBDT, i * 10, 4);
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)_BDTTable[i].Port)), 0, buffBDT, i * 10 + 4, 2);
                        Buffer.BlockCopy(IPAddress.Parse(_BDTTable[i].Mask).GetAddressBytes(), 0, buffBDT, i * 10 + 6, 4);
                    }
                    ipNode.Items.Add(new XblNode(0x06, (uint)buffBDT.Length, buffBDT, false));
                }
                // This must come after all children are added, so the computed length covers them;
                // the MS/TP node and the outer node follow the same order.
                XBLParser.UpdateNodeLenghtAndData(ref ipNode);
                externalNode.Items.Add(ipNode);

                XblNode mstpNode = new XblNode(0x06, 0, null, true);
                // Each cast keeps only the low byte of the value.
                mstpNode.Items.Add(new XblNode(0x01, 1, new byte[] { (byte)maxMasters }, false));
                mstpNode.Items.Add(new XblNode(0x02, 1, new byte[] { (byte)maxInfoFrames }, false));
                mstpNode.Items.Add(new XblNode(0x03, 1, new byte[] { (byte)macAddress }, false));
                mstpNode.Items.Add(new XblNode(0x04, 1, new byte[] { (byte)baudRate }, false));
                XBLParser.UpdateNodeLenghtAndData(ref mstpNode);
                externalNode.Items.Add(mstpNode);

                // Devices: one 24-byte entry each.
                const int DEV_LEN = 24;
                // This reads the lists built by MountDevicesArray and SortBACObjectsArray; without
                // them, the entries are empty or out of date.
                byte[] buffDev = new byte[_enabledBacDevices.Count * DEV_LEN];
                for (int i = 0; i < _enabledBacDevices.Count; i++)
                {
                    byte[] entry = DeviceToXBL(_enabledBacDevices[i]);
                    Buffer.BlockCopy(entry, 0, buffDev, i * DEV_LEN, DEV_LEN);
                }
                externalNode.Items.Add(new XblNode(0x07, (uint)buffDev.Length, buffDev, false));

                // Objects: device position (1 byte), big-endian object id (4 bytes).
                const int OBJ_LEN = 5;
                byte[] buffObj = new byte[_enabledBacObjects.Count * OBJ_LEN];
                for (int i = 0; i < _enabledBacObjects.Count; i++)
                {
                    // The device byte is the device's position among the enabled devices; -1 for a
                    // device that is not enabled is written as 0xFF. An AV with instance 5 on
                    // device position 2 gives the bytes 02 00 80 00 05.
                    buffObj[i * OBJ_LEN] = (byte)_enabledBacDevices.FindIndex(x => x.Index == _enabledBacObjects[i].devIndex);
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_enabledBacObjects[i].objectID)), 0, buffObj, i * OBJ_LEN + 1, 4);
                }
                externalNode.Items.Add(new XblNode(0x08, (uint)buffObj.Length, buffObj, false));

                XBLParser.UpdateNodeLenghtAndData(ref externalNode);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported through messageError, and externalNode is
                // set to null.
                JalvirixLog.WriteError(ex);
                externalNode = null;
                messageError = Properties.Resources.error_createExternalXBLNode;
                return false;
            }
        }

        /// <summary>
        /// A device entry: recipient type, read type, write priority (1 byte each), big-endian
        /// instance (4), network number (2), address length (1) and address (8), COV lifetime and
        /// keep alive (2 each), first and last object position (1 each), inter-frame time (1).
        /// </summary>
        private static byte[] DeviceToXBL(BACnetDevice dev)
        {
            // Bytes 10 to 17 hold up to 8 address bytes; unused bytes stay zero.
            byte[] entry = new byte[24];
            entry[0] = (byte)dev.RecipientType;
            entry[1] = (byte)dev.ReadType;
            entry[2] = (byte)dev.WritePriority;
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)dev.RecipientInstance)), 0, entry, 3, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)dev.RecipientNetworkNumber)), 0, entry, 7, 2);
            byte[] address;
            // NONE and DEVICE_INSTANCE are aliases of DEVICE, so they take the default branch and
            // get address length 0.
            switch (dev.RecipientType)
            {
                case BacRecipientType.ADDRESS_IP:
                    address = TypeUtils.IpPortToByteArray(dev.RecipientAddressIP, dev.RecipientAddressPort);
                    break;
                case BacRecipientType.ADDRESS_MSTP:
                    address = new byte[] { (byte)dev.RecipientAddressMSTP };
                    break;
                case BacRecipientType.ADDRESS_OTHER:
                    address = dev.RecipientOtherAddress ?? new byte[0];
                    break;
                default:
                    address = new byte[0];
                    break;
            }
            // An address longer than 8 bytes is cut to 8, and the length byte records how many
            // bytes were kept.
            entry[9] = (byte)Math.Min(address.Length, 8);
            Buffer.BlockCopy(address, 0, entry, 10, Math.Min(address.Length, 8));
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)dev.LifeTimeCOV)), 0, entry, 18, 2);
            entry[20] = (byte)dev.KeepAliveCOV;
            // A position of -1, meaning a device without objects, is written as 0xFF.
            entry[21] = (byte)(dev.IndexFirst < 0 ? 0xFF : dev.IndexFirst);
            entry[22] = (byte)(dev.IndexLast < 0 ? 0xFF : dev.IndexLast);
            entry[23] = (byte)dev.TimeInterFrame;
            return entry;
        }

        /// <summary>
        /// Reads back the gateway device settings that CreateExternalXBLNode writes.
        /// </summary>
        internal void UpdateBACNetParametersFromXBL(XblNode bacXBL)
        {
            // Only tags 1, 4, 5 and 6 are read back. The password, devices and objects in the node
            // are left as they are.
            foreach (XblElement e in bacXBL.Items)
            {
                switch (e.tagId)
                {
                    case 1:
                        devName = XBLParser.ConvertByteArrayFixedToString(e.rawContent);
                        break;
                    case 4:
                        // The big-endian bytes are reversed by hand: 00 00 00 F6 becomes 246 on a
                        // little-endian host.
                        devInstance = (int)BitConverter.ToUInt32(new byte[] { e.rawContent[3], e.rawContent[2], e.rawContent[1], e.rawContent[0] }, 0);
                        break;
                    case 5:
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            switch (p.tagId)
                            {
                                case 1: udpPort = BitConverter.ToUInt16(new byte[] { p.rawContent[1], p.rawContent[0] }, 0); break;
                                case 2: foreignDevice = p.rawContent[0] != 0; break;
                                case 3: bbmdIP = new IPAddress(p.rawContent).ToString(); break;
                                case 4: registrationTTL = BitConverter.ToInt16(new byte[] { p.rawContent[1], p.rawContent[0] }, 0); break;
                                case 5: isBBMD = p.rawContent[0] != 0; break;
                                // The BDT table is replaced by the one ExtractBDTInfoFromXBL
                                // builds from the raw bytes.
                                case 6: _BDTTable = JalvirixBACnet.ExtractBDTInfoFromXBL(p.rawContent); break;
                            }
                        }
                        break;
                    case 6:
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            switch (p.tagId)
                            {
                                // Each MS/TP value is the single byte that CreateExternalXBLNode
                                // wrote.
                                case 1: maxMasters = p.rawContent[0]; break;
                                case 2: maxInfoFrames = p.rawContent[0]; break;
                                case 3: macAddress = p.rawContent[0]; break;
                                case 4: baudRate = p.rawContent[0]; break;
                            }
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
