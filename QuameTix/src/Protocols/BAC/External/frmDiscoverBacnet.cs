#region permanent

using QuameTix.Protocols.BAC;

using QuameTix.JalvirixUtils;

using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.External
{
    public partial class frmDiscoverBacnet : MetroForm
    {

        #region constants

        private const int COL_OBJ_CHECK   = 0;

        private const int COL_DEV_ASSIGN  = 5;
        private const int COL_DEV_DISCOVER = 6;
        private const int COL_DEV_OBJCOUNT = 7;
        
        /// <summary>
        /// These are import limits checked by CheckValidConfiguration for ADD and REPLACE.
        /// </summary>
        private const int MAX_DEVICES     = 256;
        private const int MAX_OBJECTS     = 5000;
        
        // Used for the form logic
        private bool formModified = false;

        // Flag that indicates if the protocol is configured in ROUTER mode
        private bool _isRouter = false;

        // Internal explorer configuration Structure
        private BACNetExplorerConfig _explorerConfig;
 
        // Internal import mode
        private BacnetDiscoverImportMode _importMode;

        // BACcommon class
        private BacComm _bacComm;

        // Internal device info
        private List<BACnetScannedDevice> _scannedDevices;
        private List<BACnetDevice> _devices;
        private List<BACnetDevice> _userDevices;

        // Internal object info
        private List<BACNetClientObject> _bacObjects;

        // Internal value to manage de current selected device
        private int _currentSelectedIndex;

        // Flag to indicate if we need to perform the signal initializations
        private bool _needInitializeSignals = false;

        /// <summary>
        /// Flag to indicate that the user forced the discover stop
        /// </summary>
        private bool _forceStop;

        /// <summary>
        /// Flag to indicate that the user forced the total discover stop
        /// </summary>
        private bool _forceMassiveStop;

        // Flag to indicate when a device is select from the list
        private bool _needUpdateTable;

        // Flag to indicate that the driver is being explored
        private bool _isListening;

        // Flag to indicate if the first row is added to the table
        private bool _isFirstTableRow;

        // Flag to indicate when a row is been updated automatically and doesnt need to be selected
        private bool _isAutomaticRowUpdate;

        // Flag to indicate if the objects are being updated or not
        private bool _updatingObjects = false;

        // Flags to disable communication while the user is discovering
        private bool _commsEnabled;
        private int _debugLevel;
        #endregion


        #region get_set

        /// <summary>
        /// Gets the flag that indicates if the signals need to be assigned
        /// </summary>
        public bool NeedInitializeSignals { get { return _needInitializeSignals; } }

        /// <summary>
        /// Gets the internal device list
        /// </summary>
        public List<BACnetDevice> DiscoveredDevices { get { return _devices; } }

        /// <summary>
        /// Gets the internal private device list
        /// </summary>
        public List<BACnetDevice> UserDevices { get { return _userDevices; } }

        /// <summary>
        /// Gets the internal object list
        /// </summary>
        public List<BACNetClientObject> DiscoveredObjects { get { return _bacObjects; } }

        /// <summary>
        /// Gets the internal import mode
        /// </summary>
        public BacnetDiscoverImportMode ImportMode { get { return _importMode; } }

        #endregion


        #region helper_functions

        
        
        /// <summary>
        /// Method to set the value of the progress bar in a thread safe way 
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="value"></param>
        private void SetProgressBarValue(MetroProgressBar pb, int value)
        {
            try
            {
                if (pb.InvokeRequired)
                {
                    SetProgressBarValueCallback d = new SetProgressBarValueCallback(SetProgressBarValue);
                    // Invoke is synchronous, so a worker thread blocks until the UI thread has
                    // applied the value. This keeps progress updates in order.
                    this.Invoke(d, new object[] { pb, value });
                }
                else
                {
                    this.l_scanInfo.Text = "Scanning...";
                    // Change value 
                    pb.Value = value;
                    // This is the integer percent of pb_scan.Maximum, for example value 37 with
                    // Maximum 150 gives 3700 / 150 = 24 %. Maximum is never 0 here, because
                    // SetProgressBarMode sets it from the object count only when this path is
                    // reached with count > 0.
                    this.l_percentScan.Text = (value * 100 / this.pb_scan.Maximum).ToString() + " %";

                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                JalvirixLog.WriteError("Unable to update progress bar in", 0);
            }


        }

        /// <summary>
        /// Method to set the mode of the progress bar in a thread safe way 
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="max"></param>
        /// <param name="style"></param>
        private void SetProgressBarMode(MetroProgressBar pb, int max, ProgressBarStyle style)
        {
            if (pb != null)
            {
                if (pb.InvokeRequired)
                {
                    SetProgressBarModeCallback d = new SetProgressBarModeCallback(SetProgressBarMode);
                    this.Invoke(d, new object[] { pb, max, style });
                    return;
                }

                // The fields pb_scan are changed rather than the pb argument. Every caller passes
                // pb_scan.
                this.pb_scan.ProgressBarStyle = style;
                this.pb_scan.Maximum = max;
                this.pb_scan.Value = 0;
            }
        }

        /// <summary>
        /// Method to add an item in a datagridview in insert in a thread safety way
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="row"></param>
        public void AddItemInListbox(System.Windows.Forms.DataGridView dgv, System.Windows.Forms.DataGridViewRow row)
        {
            if (dgv != null && row != null && this.dgv_bacDevices != null)
            {
                if (dgv_bacDevices.InvokeRequired)
                {
                    AddItemInListboxCallback d = new AddItemInListboxCallback(AddItemInListbox);
                    this.Invoke(d, new object[] { dgv, row });
                }
                else
                {
                    // _isFirstTableRow is recorded before the add, so that it is true only for the
                    // row that turned an empty grid into a non-empty one.
                    _isFirstTableRow = dgv.Rows.Count == 0;

                    // Adding a row can raise SelectionChanged. This flag tells that handler to
                    // clear the auto-selection instead of loading the device, which would start a
                    // blocking name request.
                    _isAutomaticRowUpdate = true;

                    if (dgv.ColumnCount != 0)
                    {
                        dgv.Rows.Add(row);
                    }
                    _isAutomaticRowUpdate = false;
                    SetControlProperties(this.b_discoverAll, true, true);
                }
            }
        }

        /// <summary>
        /// Method to update the text a label in thread safety way
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="text"></param>
        private void SetTextInLabel(System.Windows.Forms.Control ctrl, string text)
        {
            if (ctrl.InvokeRequired)
            {
                SetTextInLabelCallback d = new SetTextInLabelCallback(SetTextInLabel);
                this.Invoke(d, new object[] { ctrl, text });
            }
            else
            {
                ctrl.Text = text;
            }
        }

        /// <summary>
        /// Method to clear the rows from a datagridView in a thread safety way
        /// </summary>
        /// <param name="dgv"></param>
        public void ClearDataGridViewRows(DataGridView dgv)
        {
            if (dgv != null)
            {
                if (dgv.InvokeRequired)
                {
                    ClearDataGridViewRowsCallback d = new ClearDataGridViewRowsCallback(ClearDataGridViewRows);
                    this.Invoke(d, new object[] { dgv });
                }
                else
                {
                    if (dgv.Rows != null && dgv.Rows.Count > 0)
                    {
                        dgv.Rows.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Method to enable or disable a control in a thread safety way
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="enabled"></param>
        private void SetControlProperties(System.Windows.Forms.Control ctrl, bool enabled, bool visible)
        {
            if (ctrl != null)
            {
                if (ctrl.InvokeRequired)
                {
                    // The IsDisposed check avoids Invoke on a handle the form has already torn
                    // down while a worker thread is still finishing.
                    if (!ctrl.IsDisposed)
                    {
                        SetControlPropertiesCallback d = new SetControlPropertiesCallback(SetControlProperties);
                        this.Invoke(d, new object[] { ctrl, enabled, visible });
                    }
                }
                else
                {
                    ctrl.Enabled = enabled;
                    ctrl.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Method to Add a DataGridViewRow to a dataGridView class in a thread safety way
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="dgvRow"></param>
        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
        {
            if (dgv != null && dgvRow != null)
            {
                if (dgv.InvokeRequired)
                {
                    AddRowInDataGridViewCallback d = new AddRowInDataGridViewCallback(AddRowInDataGridView);
                    this.Invoke(d, new object[] { dgv, dgvRow });
                }
                else
                {
                    if (dgv.ColumnCount > 0)
                    {
                        dgv.Rows.Add(dgvRow);
                    }
                }
            }
        }

        /// <summary>
        /// Method to clear all the rows from a dataGridView in a thread safety way
        /// </summary>
        /// <param name="dgv"></param>
        public void ClearRowsInDatagridview(DataGridView dgv)
        {
            if (dgv != null)
            {
                if (dgv.InvokeRequired)
                {
                    ClearRowsInDatagridviewCallback d = new ClearRowsInDatagridviewCallback(ClearRowsInDatagridview);
                    this.Invoke(d, new object[] { dgv });
                }
                else
                {
                    if (dgv.Rows != null && dgv.Rows.Count > 0)
                    {
                        dgv.Rows.Clear();
                    }
                }
            }

        }

        /// <summary>
        /// Method to clear all the items from a checkedlistbox in a thread safety way
        /// </summary>
        /// <param name="clb"></param>
        public void ClearListBox(CheckedListBox clb)
        {
            if (clb != null)
            {
                if (clb.InvokeRequired)
                {
                    ClearListBoxCallback d = new ClearListBoxCallback(ClearListBox);
                    this.Invoke(d, new object[] { clb });
                }
                else
                {
                    if (clb.Items != null && clb.Items.Count > 0)
                    {
                        clb.Items.Clear();
                    }

                    // Clearing the list box here also clears the device grid.
                    if (this.dgv_bacDevices != null && this.dgv_bacDevices.Rows != null && this.dgv_bacDevices.Rows.Count > 0)
                    {
                        this.dgv_bacDevices.Rows.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Method to update a cell with a value in a thread safety way
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cellIndex"></param>
        /// <param name="value"></param>
        public void UpdateCellWithValue(DataGridView dgv, int rowIndex, int cellIndex, String value)
        {
            if (dgv != null)
            {
                if (dgv.InvokeRequired)
                {
                    if (!dgv.IsDisposed)
                    {
                        UpdateCellWithValueCallback d = new UpdateCellWithValueCallback(UpdateCellWithValue);
                        this.Invoke(d, new object[] { dgv, rowIndex, cellIndex, value });
                    }
                }
                else
                {

                    // A row or cell index out of range is silently ignored. This can happen when
                    // the object grid has been cleared or reloaded while names are still arriving.
                    if (dgv.Rows != null && dgv.Rows.Count > rowIndex && dgv.Rows[rowIndex].Cells != null && cellIndex < dgv.Rows[rowIndex].Cells.Count)
                    {
                        dgv.Rows[rowIndex].Cells[cellIndex].Value = value;
                    }

                }
            }
        }

        #endregion


        #region Delegates
        private delegate void AddItemInListboxCallback(DataGridView dgv, DataGridViewRow row);
        private delegate void SetProgressBarValueCallback(MetroProgressBar pb, int value);
        private delegate void SetTextInLabelCallback(System.Windows.Forms.Control ctrl, string text);
        private delegate void ClearDataGridViewRowsCallback(DataGridView dgv);
        private delegate void SetControlPropertiesCallback(System.Windows.Forms.Control ctrl, bool enabled, bool visible);
        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
        private delegate void ClearRowsInDatagridviewCallback(DataGridView dgv);
        private delegate void ClearListBoxCallback(System.Windows.Forms.CheckedListBox clb);
        private delegate void UpdateCellWithValueCallback(DataGridView dgv, int rowIndex, int cellIndex, String value);
        private delegate void SetProgressBarModeCallback(MetroProgressBar pb, int max, ProgressBarStyle style);
        #endregion

        #region Mutex

        /// <summary>
        /// The flag is cleared by DiscoverFinished and set again by UpdateDeviceObjectsNames, which
        /// orders devices in a bulk discover.
        /// </summary>
        private bool _canDiscoverNext = true;
        private readonly Mutex _mutex = new Mutex();
        /// <summary>
        /// _mutexObj serializes per-object name requests, and _mutex serializes device naming
        /// passes.
        /// </summary>
        private readonly Mutex _mutexObj = new Mutex();
        private readonly Mutex _mutexReceive = new Mutex();


        #endregion

        #endregion


        #region Session

        /// <summary>
        /// Constructor method for the form
        /// </summary>
        /// <param name="mComm"></param>
        /// <param name="intProt"></param>
        public frmDiscoverBacnet(SelroTor.V6CommObject mComm, Internal_Protocol intProt, List<BACnetDevice> userDevices, string prefix)
        {
            this.Owner = Program.GetMainForm(null);

            _scannedDevices = new List<BACnetScannedDevice>();
            _devices = new List<BACnetDevice>();
            _userDevices = userDevices;
            _bacObjects = new List<BACNetClientObject>();
            _explorerConfig = JalvirixBACnet.InitDefaultExplorerConfig();

            _bacComm = new BacComm(mComm, prefix);
            _bacComm.SetInternalProtocol(intProt);

            InitializeComponent();
            JalvirixAnalytics.TrackScreen(this.Name);

            SetOEMResources();

            // The "0BR" prefix switches the dialog to explore-only router mode.
            if (prefix == "0BR")
            {
                this.ApplyModeRestriction();
            }
        }

        /// <summary>
        /// Method to apply the EXPLORE ONLY mode restriction on the protocol discover
        /// </summary>
        private void ApplyModeRestriction()
        {
            _isRouter = true;

            rb_saveAdd.Visible = false;
            rb_saveAssign.Visible = false;
            rb_saveReplace.Visible = false;
            b_save.Visible = false;
            b_cancel.Text = "Close";
        }

        /// <summary>
        /// Method to assign OEM resources to style objects
        /// </summary>
        private void SetOEMResources()
        {
            this.dgv_bacDevices.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            this.dgv_bacDevices.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;

            this.dgv_bacObjects.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            this.dgv_bacObjects.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
        }

        /// <summary>
        /// Method to disable communication between protocol and driver while the user makes the discover
        /// </summary>
        private void EnableDisableComms(bool disableTraffic)
        {
            if (disableTraffic)
            {
                _commsEnabled = false;
                _debugLevel = 0;
                _bacComm.DisableInternalTraffic(out _commsEnabled, out _debugLevel, "");
            }
            else
            {
                _bacComm.EnableInternalTraffic(_commsEnabled, _debugLevel, "");
            }
        }

        /// <summary>
        /// Method to update the tooltip text with custom texts
        /// </summary>
        private void SetCustomTooltips()
        {
            this.tt_discoverBACnet.SetToolTip(this.b_advConfig, QuameTix.Properties.Resources.tooltip_bacdisc_b_scan);
            this.tt_discoverBACnet.SetToolTip(this.b_scan, QuameTix.Properties.Resources.tooltip_bacdisc_b_scan);
            this.tt_discoverBACnet.SetToolTip(this.b_discoverAll, QuameTix.Properties.Resources.tooltip_bacdisc_b_discoverAll);
            this.tt_discoverBACnet.SetToolTip(this.b_save, QuameTix.Properties.Resources.tooltip_b_save);
            this.tt_discoverBACnet.SetToolTip(this.b_cancel, QuameTix.Properties.Resources.tooltip_b_cancel);
            this.tt_discoverBACnet.SetToolTip(this.rb_saveReplace, QuameTix.Properties.Resources.tooltip_bacdisc_rb_saveReplace);
            this.tt_discoverBACnet.SetToolTip(this.rb_saveAdd, QuameTix.Properties.Resources.tooltip_bacdisc_rb_saveAdd);
        }

        /// <summary>
        /// Method to create event hadlers for the driver to communicate with the driver
        /// </summary>
        private void CreateHandlers()
        {
            _bacComm.InitializeComms();
            _bacComm.ScannedDevice += ScannedDevice;
            _bacComm.DiscoverFinished += DiscoverFinished;
            _bacComm.DiscoverFailed += DiscoverFailed;
            _bacComm.DiscoveredObject += DiscoveredObject;
        }

        /// <summary>
        /// Method to delete event hadlers for the driver to communicate with the driver
        /// </summary>
        private void DeleteHandlers()
        {
            _bacComm.StopComms();
            _bacComm.ScannedDevice -= ScannedDevice;
            _bacComm.DiscoverFinished -= DiscoverFinished;
            _bacComm.DiscoverFailed -= DiscoverFailed;
            _bacComm.DiscoveredObject -= DiscoveredObject;
        }

        #endregion


        #region scan


        /// <summary>
        /// Event handler to add a found device to the table
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScannedDevice(object sender, EventArgs e)
        {
            // ScannedDevice can fire from several driver callbacks at once. The mutex keeps the
            // contains check and the add atomic, so that the list and the grid get rows in the
            // same order.
            _mutexReceive.WaitOne();

            try
            {
                // The sender is copied before it is stored, so that later changes the driver makes
                // to its own instance do not reach the list. The same copy is done for objects in
                // DiscoveredObject.
                var device = new BACnetScannedDevice((BACnetScannedDevice)sender);
                
                // The same device can be reported by several scan replies, so a device already
                // contained is ignored. This keeps _scannedDevices and the grid rows
                // index-aligned, which every handler that uses a row index depends on.
                if (!JalvirixBACnet.IsDeviceContained(_scannedDevices, device))
                {
                    _scannedDevices.Add(device);
                    AddItemInListbox(this.dgv_bacDevices, device.GetScannedRow(_userDevices));
                }
            }
            catch (Exception exception)
            {
                JalvirixLog.WriteError(exception);
            }
            finally
            {
                _mutexReceive.ReleaseMutex();
            }
        }

        /// <summary>
        /// Method to expand object names from de BACnet Table
        /// </summary>
        private void UpdateDeviceObjectsNames(int selectedIndex)
        {
            _mutex.WaitOne();
            try
            {
                _updatingObjects = true;
                // The progress bar maximum is the object count. With 0 objects the loop does not
                // run, and the percent label is never computed, so no division by zero happens.
                SetProgressBarMode(pb_scan, _scannedDevices[selectedIndex].objects.Count,
                    ProgressBarStyle.Continuous);
                Application.DoEvents();

                // Update the MAC and NetNumber parameters from the scanned device
                _bacComm.DiscoveringMAC = _scannedDevices[selectedIndex].MacAddress;
                _bacComm.DiscoveringNetNumber = _scannedDevices[selectedIndex].NetNumber;

                // _forceStop ends the naming loop early. Objects not reached keep whatever
                // description they had.
                for (int i = 0; i < _scannedDevices[selectedIndex].objects.Count && !_forceStop; i++)
                {
                    SetProgressBarValue(pb_scan, i);
                    UpdateDeviceObjectName(selectedIndex, i);
                }

                SetControlProperties(this.dgv_bacDevices, true, true);
                SetTextInLabel(this.b_discoverAll, "Discover Selected Devices");

                // These are reset while _mutex is still held, so that PerformMassiveDiscover can
                // move to the next device only after this device has been fully named.
                _forceStop = false;
                _canDiscoverNext = true;
                ArrangeControls(false);
            }
            finally
            {
                _mutex.ReleaseMutex();
                // _updatingObjects is cleared after the mutex is released.
                // PerformMassiveDiscover's final wait checks this flag.
                _updatingObjects = false;
            }
        }
        

        /// <summary>
        /// Event handler to add a found object to the table
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiscoveredObject(object sender, MyEventArgs e)
        {
            BACNetClientObject obj = new BACNetClientObject((BACNetClientObject) sender);

            int devIndex = (int)e.Args[0];
            var mac = _bacComm.DiscoveringMAC;
            var netNumber = _bacComm.DiscoveringNetNumber;
            // A device is identified by instance, MAC and network number together, because two
            // devices on different networks can share an instance number. If there is no match,
            // index is -1 and the object is dropped.
            int index = _scannedDevices.FindIndex(x => x.DevInstance == devIndex &&
                                                       x.MacAddress == mac &&
                                                       x.NetNumber == netNumber);

            if (index != -1)
            {
                _scannedDevices[index].objects.Add(obj);
                // The row is added to the object grid only when exactly one device row is selected
                // and it is the device being discovered. Otherwise the object is only stored in
                // _scannedDevices[index].objects and appears when that device is selected.
                if (this.dgv_bacDevices.SelectedRows.Count == 1 && index == this.dgv_bacDevices.SelectedRows[0].Index)
                {
                    // The running object count is put in the description column as a placeholder.
                    // UpdateDeviceObjectName later overwrites that cell with the real name, using
                    // the same row position.
                    AddRowInDataGridView(this.dgv_bacObjects, CreateBACObjectRow(obj, _scannedDevices[index].objects.Count.ToString()));
                }
            }
        }

        private void DiscoverFailed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event handler send when the device finished his discovery
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiscoverFinished(object sender, EventArgs e)
        {
            // Setting this to false makes PerformMassiveDiscover wait until
            // UpdateDeviceObjectsNames has finished naming every object of this device. Only that
            // method sets the flag back to true.
            _canDiscoverNext = false;

            // Reset MAC and NetNumber for next discover
            _bacComm.DiscoveringMAC = "";
            _bacComm.DiscoveringNetNumber = 0;

            // Object names are fetched on a new thread, because this handler runs inside the
            // driver's event callback and UpdateDeviceObjectsNames blocks on _mutex and on one
            // AskProperty call per object. _currentSelectedIndex is read when the thread runs, not
            // when it is created.
            Thread asnObj = new Thread(() => UpdateDeviceObjectsNames(_currentSelectedIndex));
            asnObj.Start();

            UpdateCellWithValue(dgv_bacDevices, _currentSelectedIndex, COL_DEV_OBJCOUNT, _scannedDevices[_currentSelectedIndex].objects.Count.ToString());
        }

        #endregion


        #region event_handlers
        
        /// <summary>
        /// Method to set modified flag if a value changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }
        
        #endregion

        #region protocol_functions

        /// <summary>
        /// Method to discover the device properties and objects
        /// </summary>
        /// <param name="selectedIndex">index of the selected device</param>
        /// <param name="needUpdateTable">flag to indicate if tha table needs to be updated</param>
        private void PerformDiscover(int selectedIndex, bool needUpdateTable)
        {
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();

            _needUpdateTable = needUpdateTable;
            SetProgressBarMode(pb_scan, 100, ProgressBarStyle.Marquee);

            // An out-of-range index shows an error and returns before the discover starts.
            if (selectedIndex >= _scannedDevices.Count)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.invalid_Device, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Objects from an earlier discover are dropped, so that repeated discovers do not
            // duplicate entries.
            _scannedDevices[selectedIndex].objects.Clear();
            ClearDataGridViewRows(this.dgv_bacObjects);

            SetControlProperties(this.dgv_bacDevices, false, true);
            SetTextInLabel(this.b_discoverAll, "Stop discover devices");
            SetControlProperties(this.b_cancel, false, true);
            SetControlProperties(this.b_save, false, this.b_save.Visible);
            SetTextInLabel(this.l_percentScan, "0 %");
            SetTextInLabel(this.l_scanInfo, "Initializing Discover on DevInstace: " +
                                            _scannedDevices[selectedIndex].DevInstance);
            ArrangeControls(true);
            _bacComm.StartDiscoverDevice(_scannedDevices[selectedIndex].DevInstance, _scannedDevices[selectedIndex].MacAddress, _scannedDevices[selectedIndex].NetNumber);
            _currentSelectedIndex = selectedIndex;

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Method to arrange the controls before and after discover
        /// </summary>
        /// <param name="scan"></param>
        private void ArrangeControls(bool scan)
        {
            if (scan)
            {
                SetControlProperties(this.b_scan, false, true);
                SetControlProperties(this.l_scanInfo, true, true);
                SetControlProperties(this.pb_scan, true, true);
                SetControlProperties(this.l_percentScan, true, true);
            }
            else
            {
                if (dgv_bacObjects.Rows.Count > 0)
                {
                    SetControlProperties(this.b_save, true, b_save.Visible); 
                }
                SetControlProperties(this.b_cancel, true, true);
                SetControlProperties(this.b_scan, true, true);
                SetControlProperties(this.pb_scan, false, false);
                SetControlProperties(this.l_percentScan, false, false);
                SetControlProperties(this.l_scanInfo, true, false);
                SetControlProperties(this.pb_scan, true, false);
                SetControlProperties(this.l_percentScan, true, false);
            }
        }

        /// <summary>
        /// Method to save the device into the internal collection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_save_Click(object sender, EventArgs e)
        {
            string errorMessage;
            if (!CheckValidConfiguration(out errorMessage))
            {
                MetroMessageBox.Show(Application.OpenForms[0], errorMessage, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }   

            if (!CreateDevicesObjectsCollection())
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Unable to create Device / Objects collection", "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Handlers are removed and internal traffic is restored before the dialog closes, so
            // that no driver event reaches a disposed form.
            DeleteHandlers();
            EnableDisableComms(false);
            if (_isListening)
            {
                StopListening();
            }
            StopDiscover();
            // This gives the driver time to handle the stop requests before DialogResult closes
            // the form.
            Thread.Sleep(200);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Method to check that the selected import configuration is valid
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool CheckValidConfiguration(out string errorMessage)
        {
            errorMessage = "";

            switch(_importMode)
            {
                case BacnetDiscoverImportMode.ASSIGN:
                    // An AssignIndex beyond the user list is rejected. -1 is allowed because it
                    // means "unassigned".
                    if (_scannedDevices.Any(x => x.AssignIndex >= _userDevices.Count))
                    {
                        errorMessage = Resources.message_discoverInvalidAssign;
                        return false;
                    }

                    // Two scanned devices pointing at the same user device is a duplicate and is
                    // rejected. Skip(1) leaves each group non-empty only when its index was used
                    // more than once.
                    if (_scannedDevices.Where(x => x.AssignIndex != -1)
                                    .GroupBy(s => s.AssignIndex)
                                    .SelectMany(grp => grp.Skip(1))
                                    .Any())
                    {
                        errorMessage = Resources.message_discoverInvalidAssign;
                        return false;
                    }
                    break;
                case BacnetDiscoverImportMode.ADD:
                case BacnetDiscoverImportMode.REPLACE:
                    // A device row counts as selected by its check cell in column 0. Row position
                    // equals list position because both are filled in the same order by
                    // ScannedDevice.
                    var selectedScannedDevices = _scannedDevices.Where(x => (bool)this.dgv_bacDevices[COL_OBJ_CHECK, _scannedDevices.IndexOf(x)].Value).ToList();
                    int selectedObjectsCount = 0;

                    foreach (BACnetScannedDevice scannedDevice in selectedScannedDevices)
                    {
                        // Only objects that are both active and of a type supported by
                        // JalvirixBACnet.TypeSupportedBACnetClient count toward the limit.
                        // CreateDevicesObjectsCollection imports exactly these objects.
                        selectedObjectsCount += scannedDevice.objects.Where(x => JalvirixBACnet.TypeSupportedBACnetClient(x.typeIndex) && x.active).ToList().Count;
                    }
                    
                    if (selectedObjectsCount > MAX_OBJECTS)
                    {
                        errorMessage = String.Format(Resources.limitDiscover_objects, MAX_OBJECTS);
                        return false;
                    }

                    // REPLACE drops the current user devices, so only the new count is checked.
                    // ADD appends, so user devices plus selected devices must stay within
                    // MAX_DEVICES, for example 250 existing + 7 selected = 257 > 256 is rejected.
                    if((_importMode == BacnetDiscoverImportMode.REPLACE && selectedScannedDevices.Count > MAX_DEVICES)
                        || (_importMode == BacnetDiscoverImportMode.ADD && (_userDevices.Count + selectedScannedDevices.Count) > MAX_DEVICES))
                    {
                        errorMessage = String.Format(Resources.limitDiscover_devices, MAX_DEVICES);
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Method to create the device and objects collection for the process
        /// </summary>
        /// <returns></returns>
        private bool CreateDevicesObjectsCollection()
        {
            _devices = new List<BACnetDevice>();
            _bacObjects = new List<BACNetClientObject>();

            if (_importMode == BacnetDiscoverImportMode.ASSIGN)
            {
                // No signal initialization on assign mode
                _needInitializeSignals = false;
                
                return AssignSelectedDevices();
            }
            else
            {
                // Update signals on add or replace mode
                _needInitializeSignals = true;

                // The count is captured once, because in ADD mode new device indexes continue
                // after the existing user devices. For example, with 3 user devices the first
                // added device gets index 3.
                int userDevCount = _userDevices.Count;

                foreach (BACnetScannedDevice device in _scannedDevices)
                {
                    // Rows that carry an assignment are skipped in ADD and REPLACE modes, so an
                    // assigned row is never also imported as a new device.
                    if ((bool)this.dgv_bacDevices[COL_OBJ_CHECK, _scannedDevices.IndexOf(device)].Value && device.AssignIndex == -1)
                    {
                        if(_importMode == BacnetDiscoverImportMode.ADD)
                        {
                            _devices.Add(CreateDeviceFromScanned(device, _devices.Count + userDevCount, _importMode)); 
                        }
                        else
                        {
                            _devices.Add(CreateDeviceFromScanned(device, _devices.Count, _importMode));
                        }
                        

                        foreach (BACNetClientObject obj in device.objects)
                        {
                            if (JalvirixBACnet.TypeSupportedBACnetClient(obj.typeIndex) && obj.active)
                            {
                                // Each object is linked to the device just added. This is the last
                                // list position, shifted by userDevCount in ADD mode so it matches
                                // dev.Index.
                                obj.devIndex = _devices.Count - 1;

                                if (_importMode == BacnetDiscoverImportMode.ADD)
                                {
                                    obj.devIndex += userDevCount;
                                }

                                _bacObjects.Add(obj);
                            }
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Method to assign data from an scanned device to an existing Device on AssignImport Mode
        /// </summary>
        /// <returns></returns>
        private bool AssignSelectedDevices()
        {
            foreach (BACnetScannedDevice device in _scannedDevices)
            {
                if ((bool)this.dgv_bacDevices[COL_OBJ_CHECK, _scannedDevices.IndexOf(device)].Value &&  device.AssignIndex != -1)
                {
                    if (!PerformDeviceAssignment(device))
                        return false;

                }
            }
            return true;
        }

        /// <summary>
        /// Method to assign device fields from an scannedDevice
        /// </summary>
        /// <param name="exploredDevice"></param>
        /// <returns></returns>
        private bool PerformDeviceAssignment(BACnetScannedDevice exploredDevice)
        {
            // The user device is changed in place. The caller holds the same list reference, so
            // the changes reach it without being returned.
            BACnetDevice storeDevice = _userDevices[exploredDevice.AssignIndex];

            // Replace devInstance and ip address and port
            storeDevice.RecipientInstance = exploredDevice.DevInstance;
            storeDevice.RecipientAddressMSTP = exploredDevice.GetMSTPAddress(storeDevice.RecipientAddressMSTP);
            storeDevice.RecipientAddressIP = exploredDevice.GetIPAddress(storeDevice.RecipientAddressIP);
            storeDevice.RecipientAddressPort = exploredDevice.GetPort();
            storeDevice.RecipientNetworkNumber = exploredDevice.NetNumber;

            return true;
        }

        /// <summary>
        /// Method to create a device to the Internal collection
        /// </summary>
        /// <param name="scanDev"></param>
        /// <returns></returns>
        private BACnetDevice CreateDeviceFromScanned(BACnetScannedDevice scanDev, int index, BacnetDiscoverImportMode importMode)
        {
            BACnetDevice dev = new BACnetDevice(JalvirixBACnet.CreateDefaultDevice(null));

            // Some fixed fields
            if (importMode == BacnetDiscoverImportMode.ADD)
            {
                dev.Name = JalvirixBACnet.GetFirstFreeScannedDeviceName(scanDev.Name, _userDevices);
            }
            else
            {
                dev.Name = scanDev.Name;
            }
           
            dev.RecipientInstance = scanDev.DevInstance;
            dev.RecipientNetworkNumber = scanDev.NetNumber;
            dev.Index = index;

            switch (scanDev.ExplorerMode)
            {
                case BacnetExplorerMode.IP:
                    dev.RecipientType = BacRecipientType.DEVICE;
                    break;
                case BacnetExplorerMode.MSTP:
                    dev.RecipientType = BacRecipientType.ADDRESS_MSTP;
                    break;
                default:
                    dev.RecipientType = BacRecipientType.DEVICE;
                    break;
            }

            // A 1-byte MAC is taken as an MS/TP station address. A 6-byte MAC is four IPv4 octets
            // followed by a big-endian port. Other lengths leave the default address fields.
            byte[] bytes = JalvirixUtils.TypeUtils.StringToByteArray(scanDev.MacAddress);

            if (bytes.Length == 1)
            {
                dev.RecipientAddressMSTP = Convert.ToInt32(bytes[0]);
            }
            else if (bytes.Length == 6)
            {
                dev.RecipientAddressIP = bytes[0] + "." + bytes[1] + "." + bytes[2] + "." + bytes[3];
                // The port bytes are swapped because BitConverter reads host order, which is
                // little-endian on Windows. For example, bytes 0xBA 0xC0 become 0xBAC0 = 47808.
                byte[] port_arr = new[] { bytes[5], bytes[4] };
                dev.RecipientAddressPort = BitConverter.ToUInt16(port_arr, 0);
            }
            return dev;
        }

        /// <summary>
        /// Method to cancel the discover operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            _forceStop = true;
            StopDiscover();
            if (_isListening)
            {
                StopListening();
            }

            _bacComm.InitializeFlags();
            Application.DoEvents();
            DeleteHandlers();
            this.DialogResult = DialogResult.Cancel;
            EnableDisableComms(false);
            this.Close();
        }

        #endregion

        #region BACnet_UI_functions

        /// <summary>
        /// Method to create a row for the BACnetObject Table
        /// </summary>
        /// <param name="bacObject"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        private DataGridViewRow CreateBACObjectRow(BACNetClientObject bacObject, String description)
        {
            return new DataGridViewRow
            {
                Cells =
                {
                    new DataGridViewCheckBoxCell
                    {
                        Value = bacObject.active
                    },
                    new DataGridViewTextBoxCell
                    {
                        Value = description
                    },
                    new DataGridViewTextBoxCell
                    {
                        Value = bacObject.bacInstance
                    },
                    new DataGridViewTextBoxCell
                    {
                        Value = JalvirixBACnet.GetStringFromBacType(bacObject.typeIndex)
                    }
                }
            };
        }

        /// <summary>
        /// Method to load the list of explored devices
        /// </summary>
        private void LoadScannedDevices()
        {
            ClearRowsInDatagridview(this.dgv_bacObjects);

            ClearRowsInDatagridview(dgv_bacDevices);
            foreach (BACnetScannedDevice dev in _scannedDevices)
            {
                var row = new DataGridViewRow();
                row.Cells.Add(new DataGridViewCheckAndTextCell()
                {
                  Value = dev.Enabled, Text = dev.Name + " (" + dev.DevInstance + ")"
                });
                AddItemInListbox(this.dgv_bacDevices, row);
                SetControlProperties(this.b_discoverAll, true, true);
            }
        }

        /// <summary>
        /// Method to refresh the row of a scanned device
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="devIndex"></param>
        private void UpdateScannedDevice(BACnetScannedDevice dev, int devIndex)
        {
            dgv_bacDevices.Invoke(new Action(() =>
            {
                var cell = (DataGridViewCheckAndTextCell)dgv_bacDevices.Rows[devIndex].Cells[COL_OBJ_CHECK];
                cell.Value = dev.Enabled;
                cell.Text = dev.Name + " (" + dev.DevInstance + ")";
                Application.DoEvents();
            }));
        }

        /// <summary>
        /// Method to start, or stop, the device discover
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_discoverAll_Click(object sender, EventArgs e)
        {
            // The button text doubles as the running state. Any text containing "Stop" means a
            // discover is in progress.
            if (!this.b_discoverAll.Text.Contains("Stop"))
            {
                _forceMassiveStop = false;
                _forceStop = false;
                Thread doIt = new Thread(PerformMassiveDiscover);
                doIt.Start();
            }
            else
            {
                _forceMassiveStop = true;
                StopDiscover();
            }
        }
        
        private void PerformMassiveDiscover()
        {
            SetTextInLabel(this.b_discoverAll, "Stop Discover"); 
            // Perform a whole explore of enabled devices
            for (int i = 0; i < dgv_bacDevices.Rows.Count; i++)
            {
                // Discover the devices only if they are checked
                if ((bool)this.dgv_bacDevices[0, i].Value)
                {
                    // Each device waits until the driver has no request pending and the previous
                    // device's naming thread has finished, so only one discover is in flight at a
                    // time.
                    while (_bacComm.IsWaitingInfo() || !_canDiscoverNext)
                    {
                        Thread.Sleep(10);
                    }

                    // The stop flag is checked after the wait, so that a stop pressed during a
                    // long naming pass prevents the next device from starting.
                    if (_forceMassiveStop) break;
                    
                    // Discover name and objects
                    if (_scannedDevices[i].Name == "")
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        UpdateDeviceName(_scannedDevices[i], i);
                        Cursor.Current = Cursors.Default;
                    }

                    // needUpdateTable is false here, so the bulk pass does not write names into
                    // the object grid while the user may be viewing another device.
                    PerformDiscover(i, false);
                }
            }

            // This waits, as before each device, until the last device is discovered and all its
            // objects are named.
            while (_bacComm.IsWaitingInfo() || !_canDiscoverNext)
            {
                // We need to wait until the last request is performed before stop
                Thread.Sleep(10);
            }

            StopDiscover();
        }

        /// <summary>
        /// Method to stop the discover and reinit all UI components
        /// </summary>
        private void StopDiscover()
        {
            _forceStop = true;
            _bacComm.StopDiscover();

            SetControlProperties(this.pb_scan, true, false);
            SetProgressBarMode(pb_scan, 100, ProgressBarStyle.Continuous);

            SetControlProperties(this.dgv_bacDevices, true, true);
            SetControlProperties(this.b_cancel, true, true);
            SetControlProperties(this.b_save, true, this.b_save.Visible);

            SetTextInLabel(this.b_discoverAll, "Discover Selected Devices");
            ArrangeControls(false);
        }

        /// <summary>
        /// Method to discover a specific device name by its DevInstance
        /// </summary>
        private void UpdateDeviceName(BACnetScannedDevice dev, int devIndex)
        {
            _mutex.WaitOne();
            try
            {
                // Get the class name
                string className;

                if (_bacComm.AskProperty(
                        dev.DevInstance,
                        dev.MacAddress,
                        dev.NetNumber,
                        JalvirixBACnet.GetObjectID(BacnetType.DEV, dev.DevInstance),
                        BacProperty.OBJECT_NAME,
                        out className))
                {
                    // Update the values
                    string nameBefore = dev.Name;
                    // AskProperty returns the name as a hex string. It is turned into bytes and
                    // decoded as UTF-8.
                    dev.Name = System.Text.Encoding.UTF8.GetString(JalvirixUtils.TypeUtils.StringToByteArray(className));

                    _scannedDevices[devIndex] = dev;

                    if (nameBefore != dev.Name) UpdateScannedDevice(dev, devIndex);
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Method to discover device name by its objID
        /// </summary>
        /// <returns></returns>
        private void UpdateDeviceObjectName(int devIndex, int objectIndex)
        {
            _mutexObj.WaitOne();
            try
            {
                // A copy is changed and written back instead of the stored object, the same
                // pattern SaveObjectInformation uses.
                BACNetClientObject obj = new BACNetClientObject(_scannedDevices[devIndex].objects[objectIndex]);

                String className;
                if (_bacComm.AskProperty(_scannedDevices[devIndex].DevInstance, _scannedDevices[devIndex].MacAddress,
                        _scannedDevices[devIndex].NetNumber, obj.objectID, BacProperty.OBJECT_NAME,
                        out className))
                {
                    // Update the values
                    obj.description = System.Text.Encoding.UTF8.GetString(JalvirixUtils.TypeUtils.StringToByteArray(className));
                    _scannedDevices[devIndex].objects[objectIndex] = obj;

                    // The grid cell is updated only for an interactive single-device discover that
                    // has not been stopped.
                    if (_needUpdateTable && !_forceStop) UpdateCellWithValue(this.dgv_bacObjects, objectIndex, 1, obj.description);
                }
            }
            finally
            {
                _mutexObj.ReleaseMutex();
            }
        }

        /// <summary>
        /// Method to load the information of device by its index
        /// </summary>
        /// <param name="selectedIndex"></param>
        private void LoadDeviceInformation(int selectedIndex)
        {
            if (selectedIndex != -1 && _scannedDevices.Count > selectedIndex)
            {
                LoadDeviceObjects(_scannedDevices[selectedIndex].objects);
            }
        }

        /// <summary>
        /// Method to load an Internal list of objects
        /// </summary>
        /// <param name="objects"></param>
        private void LoadDeviceObjects(List<BACNetClientObject> objects)
        {
            dgv_bacObjects.Rows.Clear();

            foreach (BACNetClientObject obj in objects)
            {
                AddRowInDataGridView(this.dgv_bacObjects, CreateBACObjectRow(obj, obj.description));
            }
        }

        /// <summary>
        /// Method to handle the mouse selection inside the datagridview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgv_bacObjects_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgv_bacObjects.SelectedCells.Count > 0)
            {
                foreach (DataGridViewCell selectedCell in dgv_bacObjects.SelectedCells)
                {
                    if (selectedCell.ColumnIndex != 0)
                    {
                        selected = null;
                        return;
                    }
                }
                selected = dgv_bacObjects.SelectedCells;
            }
            else
            {
                selected = null;
            }
        }

        /// <summary>
        /// Method to handle the cell data changed to modified objects enabled state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgv_bacObjects_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (selected != null)
            {
                if (selected.Count < 1) return;

                if (selected.Count == 1)
                {
                    // For a single-cell toggle, the new value is read from CurrentCell. The device
                    // row is taken from the selected device row.
                    dgv_bacObjects.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    SaveObjectInformation(dgv_bacDevices.SelectedRows[0].Index, selected[0].RowIndex,
                        Convert.ToBoolean(dgv_bacObjects.CurrentCell.Value));
                }
                else
                {
                    bool toggleValue = false;

                    // For a multi-cell toggle, every selected check cell is set to the inverse of
                    // the current cell's old value.
                    if (selected[0].ColumnIndex == 0)
                    {
                        if (Convert.ToBoolean(dgv_bacObjects.CurrentCell.Value))
                        {
                            toggleValue = false;
                        }
                        else
                        {
                            toggleValue = true;
                        }
                    }

                    for (int i = 0; i < selected.Count; i++)
                    {
                        selected[i].Value = toggleValue;
                        SaveObjectInformation(dgv_bacDevices.SelectedRows[0].Index, selected[i].RowIndex, toggleValue);
                    }
                }
                selected = null;
            }
        }

        /// <summary>
        /// Method to save the object enabled state on internal structure
        /// </summary>
        /// <param name="objIndex"></param>
        /// <param name="enabled"></param>
        private void SaveObjectInformation(int devIndex, int objectIndex, bool enabled)
        {
            BACNetClientObject obj = new BACNetClientObject(_scannedDevices[devIndex].objects[objectIndex]);

            obj.active = enabled;
            _scannedDevices[devIndex].objects[objectIndex] = obj;
        }

        private DataGridViewSelectedCellCollection selected;
        private DataGridViewSelectedCellCollection selectedDevs;

        /// <summary>
        /// Method to handle selection changed event on devices datagridview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgv_bacDevices_SelectionChanged(object sender, EventArgs e)
        {
            // This selection was caused by an automatic row add, so it is undone and no device is
            // loaded.
            if (_isAutomaticRowUpdate)
            {
                dgv_bacDevices.ClearSelection();
                _isAutomaticRowUpdate = false;
                return;
            }

            if (dgv_bacDevices.SelectedRows.Count == 1)
            {
                this.dgv_bacObjects.Visible = true;
                int selectedIndex = dgv_bacDevices.SelectedRows[0].Index;

                // A device with no name yet is named on first selection. This blocks the UI thread
                // until AskProperty returns.
                if (_scannedDevices[selectedIndex].Name == "")
                {
                    Cursor.Current = Cursors.WaitCursor;
                    UpdateDeviceName(_scannedDevices[selectedIndex], selectedIndex);
                    Cursor.Current = Cursors.Default;
                }

                LoadDeviceInformation(selectedIndex);
            }
            else if (dgv_bacDevices.SelectedRows.Count > 1)
            {
                this.dgv_bacObjects.Visible = false;
            }

            _isAutomaticRowUpdate = false;
        }


        /// <summary>
        /// Method to handle the mouse selection inside the datagridview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgv_bacDevices_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgv_bacDevices.SelectedCells.Count > 0)
            {
                foreach (DataGridViewCell selectedCell in dgv_bacDevices.SelectedCells)
                {
                    if (selectedCell.ColumnIndex != 0)
                    {
                        selectedDevs = null;
                        return;
                    }
                }
                selectedDevs = dgv_bacDevices.SelectedCells;
            }
            else
            {
                selectedDevs = null;
            }
        }

        /// <summary>
        /// Method to handle the cell data changed to modified device enabled state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgv_bacDevices_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (selectedDevs != null)
            {
                if (selectedDevs.Count < 1) return;

                if (selectedDevs.Count == 1)
                {
                    SaveDeviceEnabled(dgv_bacDevices.SelectedRows[0].Index, Convert.ToBoolean(dgv_bacDevices.CurrentCell.Value));
                }
                else
                {
                    bool toggleValue = false;

                    if (selectedDevs[0].ColumnIndex == 0)
                    {
                        if (Convert.ToBoolean(dgv_bacDevices.CurrentCell.Value))
                        {
                            toggleValue = false;
                        }
                        else
                        {
                            toggleValue = true;
                        }
                    }

                    for (int i = 0; i < selectedDevs.Count; i++)
                    {
                        selectedDevs[i].Value = toggleValue;
                        SaveDeviceEnabled(selectedDevs[i].RowIndex, toggleValue);
                    }
                }
                selectedDevs = null;
            }
        }

        /// <summary>
        /// Method to save the device enabled state on internal structure
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        private void SaveDeviceEnabled(int index, bool value)
        {
            _scannedDevices[index].Enabled = value;
        }

        /// <summary>
        /// Method to open the discover configuration customization menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_advConfig_Click(object sender, EventArgs e)
        {
            using (var advForm = new frmAdvDiscoverBACnet(_explorerConfig, false))
            {
                advForm.ShowDialog();
                if (advForm.DialogResult == DialogResult.OK)
                {
                    _explorerConfig = advForm.ExplorerConfig;
                    _bacComm.StartScan(_explorerConfig);
                }
            }
        }
        #endregion


        private void rb_saveAdd_CheckedChanged(object sender, EventArgs e)
        {
            UpdateImportModeFlags();
        }

        private void rb_saveReplace_CheckedChanged(object sender, EventArgs e)
        {
            UpdateImportModeFlags();
        }

        private void rb_saveAssign_CheckedChanged(object sender, EventArgs e)
        {
            UpdateImportModeFlags();
        }

        /// <summary>
        /// Method to update the import mode bases on rabioButtom checked value
        /// </summary>
        private void UpdateImportModeFlags()
        {
            if (this.rb_saveAdd.Checked)
            {
                _importMode = BacnetDiscoverImportMode.ADD;
            }
            else if (this.rb_saveReplace.Checked)
            {
                _importMode = BacnetDiscoverImportMode.REPLACE;
            }
            else if (this.rb_saveAssign.Checked)
            {
                _importMode = BacnetDiscoverImportMode.ASSIGN;
            }

            this.dgv_bacDevices.Columns[COL_DEV_ASSIGN].Visible = this.rb_saveAssign.Checked;
            this.dgv_bacDevices.Columns[COL_DEV_DISCOVER].Visible = !this.rb_saveAssign.Checked;
            this.dgv_bacDevices.Columns[COL_DEV_OBJCOUNT].Visible = !this.rb_saveAssign.Checked;
        }

        /// <summary>
        /// Method to perform acctions when the form has been loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmDiscoverBacnet_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();
            SetCustomTooltips();
            CreateHandlers();
            LoadScannedDevices();
            // Internal traffic is disabled while the dialog is open, and the previous state and
            // debug level are saved so EnableDisableComms(false) can restore them.
            EnableDisableComms(true);
            if (_bacComm.GetConnection)
            {
                StartListening();
            }
            else
            {
                b_save.Enabled = false;
            }

            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            // Setting up the change handlers can itself fire them, so the modified flag is reset
            // afterwards.
            formModified = false;
        }

        /// <summary>
        /// Method to start the device exploration process
        /// </summary>
        private void StartListening()
        {
            if (_bacComm.GetConnection)
            {
                if (_isRouter)
                {
                    // In router mode the medium is read from the driver, so the explore mode label
                    // reflects the live setting.
                    _bacComm.AskMedia(out _explorerConfig.mode);
                    SetTextInLabel(this.l_exploreMode, JalvirixBACnet.GetExplorerModeString(_explorerConfig.mode));
                }

                _bacComm.StartListening();
                SetTextInLabel(this.b_scan, "Stop");
                SetTextInLabel(this.l_exploreStatus, "Exploring...");
                _isListening = true;
                _bacComm.StartScan(_explorerConfig);
                SetTextInLabel(this.b_scan, "Stop");
                SetTextInLabel(this.l_exploreStatus, "Exploring...");
                _isListening = true;
            }
            else
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.warning_startExploreNotConnected, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Method to stop the device exploration process
        /// </summary>
        private void StopListening()
        {
            _bacComm.StopListening();
            _isListening = false;
            SetTextInLabel(this.b_scan, "Start explore");
            SetTextInLabel(this.l_exploreStatus, "");

            if (_bacComm.IsScanning())
            {
                _bacComm.StopScan();
            }
        }

        private void b_scan_Click(object sender, EventArgs e)
        {
            if (_isListening)
            {
                StopListening();
            }
            else
            {
                StartListening();
            }
        }
        
        /// <summary>
        /// Method to handle key events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmDiscoverBacnet_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape
                  && e.Modifiers == 0)
            {
                if (formModified)
                {
                    if (MetroMessageBox.Show(TopLevelControl, QuameTix.Properties.Resources.message_closeForm,
                            "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                        b_cancel_Click(null, null);
                }
                else
                    b_cancel_Click(null, null);
            }
        }
        #region protocol_funcions
                
        /// <summary>
        /// Method to handle the Discover Button Cell Click controled by the cell it self enabled property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgv_bacDevices_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (DeviceUtils.IsANonHeaderLinkCell(e) &&
                dgv_bacDevices[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell &&
                e.RowIndex >= 0)
            {
                switch (e.ColumnIndex)
                {
                    case COL_DEV_DISCOVER:
                        if(((DataGridViewDisableButtonCell) dgv_bacDevices[COL_DEV_DISCOVER, e.RowIndex]).Enabled)
                        {
                            PerformDiscover(dgv_bacDevices.SelectedRows[0].Index, true);    
                        }
                        break;
                }   
            }
        }

        /// <summary>
        /// Method to handle the CellValidation when mode is ASSIGN 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgv_bacDevices_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (DeviceUtils.IsANonHeaderLinkCell(e) &&
                dgv_bacDevices[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell &&
                e.RowIndex >= 0)
            {
                switch (e.ColumnIndex)
                {
                    case COL_DEV_ASSIGN:

                        // In ASSIGN mode, the combo text in column 5 is turned into an index into
                        // the user device list. If the text matches no device, AssignIndex becomes
                        // -1, which means the row is not assigned.
                        _scannedDevices[e.RowIndex].SetAssignIndexFromCell((string)dgv_bacDevices[COL_DEV_ASSIGN, e.RowIndex].Value, _userDevices);

                        // An assigned row takes its identity from an existing device, so its
                        // Discover button is swapped for a read-only "-" cell. If the assignment
                        // is cleared, a fresh enabled button is put back. CellContentClick only
                        // acts on button cells, so the "-" cell cannot start a discover.
                        if(_scannedDevices[e.RowIndex].AssignIndex != -1)
                        {
                            DataGridViewCell cell = new DataGridViewTextBoxCell();
                            cell.Value = "-";
                            dgv_bacDevices[COL_DEV_DISCOVER, e.RowIndex] = cell;
                            cell.ReadOnly = true;
                        }
                        else
                        {
                            DataGridViewDisableButtonCell cell = new DataGridViewDisableButtonCell();
                            cell.Value = "Discover";
                            cell.Enabled = true;
                            dgv_bacDevices[COL_DEV_DISCOVER, e.RowIndex] = cell;
                        }
                        break;
                }
            }
        }
        #endregion
    }
}
