/*
 * Drives DALI commissioning for one or more ports: it scans a bus for control gear, shows the
 * results beside each port's configured ECG list, and lets the user link, unlink, re-address, wink
 * and read or write configurations. The constructor builds new DaliPort objects with new lists, so
 * edits land in _portList and reach the caller through PortList and NeedInitializeSignals. Every
 * bus action goes through _daliComm. A request is sent, then a loop sleeps and pumps messages with
 * Application.DoEvents while IsWaitingInfo stays true, and the comm events (ScannedECG,
 * ChgAddressFinish, GetCfgFinish and the rest) update the lists and grids in the meantime. Load
 * subscribes those handlers and suspends internal traffic, and FormClosing undoes both.
 * _selectedPort picks which port's ECG list and scanned list both grids show, and grid row indices
 * are used directly as list indices.
 */
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.DALI.External
{
    public partial class frmDiscoverDali : MetroFramework.Forms.MetroForm
    {
        // Constants
        private const int COL_NAME = 0;
        /// <summary>
        /// Cell positions in a dgv_ecgList row, in the order CreateECGRow adds them: name, short
        /// address, type, the Get, Set and Wink buttons, then the status progress cell. COL_NAME
        /// and COL_TYPE are also used on dgv_scanList, whose cell 0 holds the short address and
        /// cell 2 the type.
        /// </summary>
        private const int COL_ADDRESS = 1;
        private const int COL_TYPE = 2;
        private const int COL_GET = 3;
        private const int COL_SET = 4;
        private const int COL_WINK = 5;
        private const int COL_STATUS = 6;

        private const int TOUT_MS_GETCFG = 10000;
        private const int TOUT_MS_PING = 10000;
        private const int TOUT_MS_SCAN = 30000;
        private const int TOUT_MS_CHGADDR = 10000;
        private const int TOUT_MS_WINK = 15000;
        /// <summary>
        /// Limit on ECG entries per port, checked when a multi-link keeps the existing entries.
        /// Short addresses run from 0 to 63, which is 64 units, so b_addrAll_Click also formats
        /// this value into its overflow message.
        /// </summary>
        private const int MAX_ECG_UNITS = 64;

        // Workers
        DaliComm _daliComm;
        /// <summary>
        /// One list of scanned devices per port, in the same order as _portList. The constructor
        /// creates an empty list for every port, so _scannedDevices[_selectedPort] always exists.
        /// Entry i is assumed to match row i of dgv_scanList. Scans append to both in step and
        /// reloads rebuild the rows in list order.
        /// </summary>
        List<List<DaliScannedEcg>> _scannedDevices;
        /// <summary>
        /// The working copy of the ports. Links, unlinks and fetched configurations replace entries
        /// here, never in the caller's lists.
        /// </summary>
        private List<DaliPort> _portList;

        // Auxs Variables
        private DaliScannedEcg _oldChgECG;
        /// <summary>
        /// Together with _oldChgECG, holds the target of the last address request so that
        /// ChgAddressFinish can apply it to the scanned list once the bus confirms. -1 means no
        /// address, which is sent on the bus as 255.
        /// </summary>
        private int _newSA;
        /// <summary>
        /// Index into _portList and _scannedDevices. It follows cb_channelSelector.SelectedIndex
        /// and starts at 0.
        /// </summary>
        private int _selectedPort;
        /// <summary>
        /// Set when links change or configurations are fetched. The caller reads it through
        /// NeedInitializeSignals after the dialog closes.
        /// </summary>
        private bool _needInitializeSignals;
        /// <summary>
        /// True while b_addrAll_Click or b_deleteAddrAll_Click runs its batch. The batch loops pump
        /// messages, so a click on the Scan/Stop button can run b_refresh_Click in the middle of a
        /// batch. That click clears this flag, and the batch stops after its current device.
        /// </summary>
        private bool _isSetAddress;
        /// <summary>
        /// Same role as _isSetAddress, but for batches of configuration reads and writes.
        /// PerformStopSetGetCfg clears it, and the loops break on their next check.
        /// </summary>
        private bool _isSetGetConfig;
        /// <summary>
        /// Together with _debugLevel, holds the traffic settings returned by DisableInternalTraffic
        /// at Load, so closing can restore exactly what was active before.
        /// </summary>
        private bool _commsEnabled;
        private int _debugLevel;

        // ############################################
        // PROPERTIES
        // ############################################
        public bool NeedInitializeSignals { get { return _needInitializeSignals; } }
        /// <summary>
        /// The edited ports, including new links and fetched ECG configurations, for the caller to
        /// read after the dialog returns.
        /// </summary>
        public List<DaliPort> PortList { get { return _portList; } }

        #region VIEWS MANIPULATION
        ////////// ANY CROSS-THREAD CALLS MUST BE DONE BY USING DELEGATES //////////////

        delegate void SetTextInLabelCallback(Control ctrl, string text);
        /// <summary>
        /// Comm events can arrive on another thread. In that case the call is re-sent through
        /// Invoke, which blocks until the UI thread has run it. It also sets button captions, such
        /// as Scan and Stop on b_scan.
        /// </summary>
        private void SetTextInLabel(Control ctrl, string text)
        {
            if (ctrl.InvokeRequired)
            {
                SetTextInLabelCallback d = new SetTextInLabelCallback(SetTextInLabel);
                this.Invoke(d, new object[] { ctrl, text });
            }
            else
                ctrl.Text = text;
        }

        delegate void ClearDataGridViewRowsCallback(DataGridView dgv);
        /// <summary>
        /// Same marshalling pattern as SetTextInLabel. PerformScan and PerformStopScan use it to
        /// empty the scan grid.
        /// </summary>
        public void ClearDataGridViewRows(DataGridView dgv)
        {
            if (dgv.InvokeRequired)
            {
                ClearDataGridViewRowsCallback d = new ClearDataGridViewRowsCallback(ClearDataGridViewRows);
                this.Invoke(d, new object[] { dgv });
            }
            else
                dgv.Rows.Clear();
        }

        delegate void SetControlPropertiesCallback(Control ctrl, bool enabled, bool visible);
        /// <summary>
        /// Every caller here passes visible as true, so in practice it only toggles Enabled, from
        /// any thread.
        /// </summary>
        private void SetControlProperties(Control ctrl, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback d = new SetControlPropertiesCallback(SetControlProperties);
                this.Invoke(d, new object[] { ctrl,enabled, visible });
            }
            else
            {
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }

        delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
        /// <summary>
        /// A grid with no columns cannot accept a row that has cells; the framework throws on that
        /// add. The ColumnCount check skips such an add instead.
        /// </summary>
        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
        {
            if (dgv.InvokeRequired)
            {
                AddRowInDataGridViewCallback d = new AddRowInDataGridViewCallback(AddRowInDataGridView);
                this.Invoke(d, new object[] { dgv, dgvRow });
            }
            else
            {
                if (dgv.ColumnCount > 0)
                    dgv.Rows.Add(dgvRow);
            }
        }

        delegate void ClearRowsInDatagridviewCallback(DataGridView dgv);
        /// <summary>
        /// Used by LoadScannedDevicesInTable, which also runs from ScanFailed on a comm event.
        /// </summary>
        public void ClearRowsInDatagridview(DataGridView dgv)
        {
            if (dgv.InvokeRequired)
            {
                ClearRowsInDatagridviewCallback d = new ClearRowsInDatagridviewCallback(ClearRowsInDatagridview);
                this.Invoke(d, new object[] { dgv });
            }
            else
                dgv.Rows.Clear();
        }

        delegate void UpdateCellWithValueCallback(DataGridView dgv, int rowIndex, int cellIndex, string value);
        /// <summary>
        /// rowIndex and cellIndex must lie inside the grid, or the indexers throw
        /// ArgumentOutOfRangeException. UpdateScannedArray relies on scan rows matching list
        /// entries one to one.
        /// </summary>
        public void UpdateCellWithValue(DataGridView dgv, int rowIndex, int cellIndex, string value)
        {
            if (dgv.InvokeRequired)
            {
                UpdateCellWithValueCallback d = new UpdateCellWithValueCallback(UpdateCellWithValue);
                this.Invoke(d, new object[] { dgv, rowIndex, cellIndex, value });
            }
            else
                dgv.Rows[rowIndex].Cells[cellIndex].Value = value;
        }

        /// <summary>
        /// At least one port is required, because port 0 is read unconditionally. With a single
        /// port, the channel selector panel is hidden and the title is built from that port's
        /// channel. CreateHandlers must run before anything can start a scan, and the tables are
        /// loaded for _selectedPort, which is still 0 here.
        /// </summary>
        private void frmDiscoverDALI_Load(object sender, EventArgs e)
        {
            // Initlize tab order
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            if (_portList.Count < 2)
            {
                p_channel.Visible = false;
                l_channelTitle.Text = "Channel " + JalvirixDali.GetPortTypeString((DaliPortType)_portList[0].channelID).ToString() + " Commissioning";
            }

            SetCustomTooltips();
            SetOEMResources();
            CreateHandlers();
            l_statusECG.Text = "";
            l_statusScan.Text = "";
            LoadECGListInTable(_selectedPort);
            LoadScannedDevicesInTable(_selectedPort);
            // Setting index 0 raises SelectedIndexChanged. The handler does nothing because 0
            // already equals _selectedPort, so the tables are not loaded twice.
            cb_channelSelector.SelectedIndex = 0;
            _daliComm.PortString = JalvirixDali.GetPortTypeString((DaliPortType)_portList[0].channelID);
            // Suspends internal traffic and stores the previous state. FormClosing calls
            // EnableDisableComms(false) to restore it.
            EnableDisableComms(true);
            // Without a connection, Save starts disabled. Scans refuse to start in that state, so
            // only Cancel or closing leaves the dialog as normal.
            if (!_daliComm.GetConnection)
                b_save.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Each port becomes a new DaliPort whose binary input, ECG and group lists are new List
        /// instances made with ToList. Adding, clearing or replacing entries here therefore leaves
        /// the caller's lists untouched. The handlers in this form replace ECG entries with new
        /// objects instead of editing shared ones.
        /// </summary>
        public frmDiscoverDali(DaliComm daliComm, List<DaliPort> allPorts)
        {
            // The owner is set before InitializeComponent, so the dialog belongs to the main
            // window.
            this.Owner = Program.GetMainForm();

            _portList = new List<DaliPort>();
            foreach (DaliPort portList in allPorts)
            {
                DaliPort tempPort = new DaliPort();
                tempPort.binaryInputs = portList.binaryInputs.ToList<DaliBinaryInput>();
                tempPort.ecgList = portList.ecgList.ToList<DaliEcg>();
                tempPort.index = portList.index;
                tempPort.groupList = portList.groupList.ToList<DaliGroup>();
                tempPort.channelID = portList.channelID;
                tempPort.updateOnInit = portList.updateOnInit;
                tempPort.powerBus = portList.powerBus;
                tempPort.failSignalMode = portList.failSignalMode;
                _portList.Add(tempPort);
            }

            this._daliComm = daliComm;
            // Creates one empty scanned list per copied port. For example, with two ports,
            // _scannedDevices[0] and _scannedDevices[1] both exist before the first scan.
            this._scannedDevices = new List<List<DaliScannedEcg>>();
            for (int i = 0; i < _portList.Count; i++)
            {
                List<DaliScannedEcg> devList = new List<DaliScannedEcg>();
                _scannedDevices.Add(devList);
            }
            InitializeComponent();
            // This runs after InitializeComponent, so this.Name is already the value set there,
            // "frmDiscoverDALI".
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        /// <summary>
        /// Overrides the selection colour set at design time on both grids, at row level and cell
        /// level, so selected rows use the corporate colour.
        /// </summary>
        private void SetOEMResources()
        {
            this.dgv_ecgList.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            this.dgv_ecgList.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            this.dgv_scanList.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            this.dgv_scanList.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
        }
        /// <summary>
        /// true suspends internal traffic and receives the settings that were active, through the
        /// out parameters. false hands those stored values back to EnableInternalTraffic. Load
        /// makes the first call and FormClosing the second, so they must stay paired.
        /// </summary>
        private void EnableDisableComms(bool disableTraffic)
        {
            if (disableTraffic)
            {
                _commsEnabled = false;
                _debugLevel = 0;
                // Disable and get current values for _commsEnabled && _debugLevel
                _daliComm.DisableInternalTraffic(out _commsEnabled, out _debugLevel);
            }
            else
                _daliComm.EnableInternalTraffic(_commsEnabled, _debugLevel); // Re-Enable Comms
        }

        /// <summary>
        /// Tooltip texts come from the resource file. The grid's Get, Set and Wink cells get their
        /// own tooltips in CreateECGRow.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_discoverDALI.SetToolTip(b_ECGStatus, QuameTix.Properties.Resources.tooltip_dl_b_ECGStatus);
            tt_discoverDALI.SetToolTip(b_getECGConfig, QuameTix.Properties.Resources.tooltip_dl_b_getECGConfig);
            tt_discoverDALI.SetToolTip(b_sendECGConfig, QuameTix.Properties.Resources.tooltip_dl_b_sendECGConfig);
            tt_discoverDALI.SetToolTip(b_link, QuameTix.Properties.Resources.tooltip_dl_b_link);
            tt_discoverDALI.SetToolTip(b_unlink, QuameTix.Properties.Resources.tooltip_dl_b_unlink);
            tt_discoverDALI.SetToolTip(b_linkMulti, QuameTix.Properties.Resources.tooltip_dl_b_linkMulti);
            tt_discoverDALI.SetToolTip(b_scan, QuameTix.Properties.Resources.tooltip_dl_b_scan);
            tt_discoverDALI.SetToolTip(b_chgAddress, QuameTix.Properties.Resources.tooltip_dl_b_chgAddress);
            tt_discoverDALI.SetToolTip(cb_hideLinkECGs, QuameTix.Properties.Resources.tooltip_dl_cb_hideLinkECGs);
            tt_discoverDALI.SetToolTip(b_save, QuameTix.Properties.Resources.tooltip_b_save);
            tt_discoverDALI.SetToolTip(b_cancel, QuameTix.Properties.Resources.tooltip_b_cancel);
        }

        /// <summary>
        /// InitializeComms runs first, then every comm event is bound to its handler here.
        /// DeleteHandlers must remove the same set; any handler left bound would keep running on a
        /// closed form.
        /// </summary>
        private void CreateHandlers()
        {
            _daliComm.InitializeComms();
            _daliComm.ScanFinished += new EventHandler(ScanFinished);
            _daliComm.ScanFailed += new EventHandler(ScanFailed);
            _daliComm.ScannedECG += new EventHandler(ScannedECG);
            _daliComm.ChgAddressFinish += new EventHandler(ChgAddressFinish);
            _daliComm.ChgAddressNOK += new EventHandler(ChgAddressNOK);
            _daliComm.SetCfgOK += new EventHandler(SetCfgOK);
            _daliComm.SetCfgNOK += new EventHandler(SetCfgNOK);
            _daliComm.GetStatusStart += new EventHandler(GetStatusStart);
            _daliComm.GetStatusFinish += new EventHandler<MyEventArgs>(GetStatusFinish);
            _daliComm.GetStatusNOK += new EventHandler(GetStatusNOK);
            _daliComm.GetTypeStart += new EventHandler(GetTypeStart);
            _daliComm.GetTypeFinish += new EventHandler<MyEventArgs>(GetTypeFinish);
            _daliComm.GetTypeNOK += new EventHandler(GetTypeNOK);
            _daliComm.GetCfgStart += new EventHandler(GetCfgStart);
            _daliComm.GetCfgFinish += new EventHandler(GetCfgFinish);
            _daliComm.GetCfgNOK += new EventHandler(GetCfgNOK);
            _daliComm.WinkStart += new EventHandler(WinkStart);
            _daliComm.WinkFinish += new EventHandler(WinkFinish);
        }

        /// <summary>
        /// Comms are stopped before unsubscribing. Each -= uses a new delegate, which still removes
        /// the original subscription because delegates compare equal when target and method match.
        /// </summary>
        private void DeleteHandlers()
        {
            _daliComm.StopComms();
            _daliComm.ScanFinished -= new EventHandler(ScanFinished);
            _daliComm.ScanFailed -= new EventHandler(ScanFailed);
            _daliComm.ScannedECG -= new EventHandler(ScannedECG);
            _daliComm.ChgAddressFinish -= new EventHandler(ChgAddressFinish);
            _daliComm.ChgAddressNOK -= new EventHandler(ChgAddressNOK);
            _daliComm.SetCfgOK -= new EventHandler(SetCfgOK);
            _daliComm.SetCfgNOK -= new EventHandler(SetCfgNOK);
            _daliComm.GetStatusStart -= new EventHandler(GetStatusStart);
            _daliComm.GetStatusFinish -= new EventHandler<MyEventArgs>(GetStatusFinish);
            _daliComm.GetStatusNOK -= new EventHandler(GetStatusNOK);
            _daliComm.GetTypeStart -= new EventHandler(GetTypeStart);
            _daliComm.GetTypeFinish -= new EventHandler<MyEventArgs>(GetTypeFinish);
            _daliComm.GetTypeNOK -= new EventHandler(GetTypeNOK);
            _daliComm.GetCfgStart -= new EventHandler(GetCfgStart);
            _daliComm.GetCfgFinish -= new EventHandler(GetCfgFinish);
            _daliComm.GetCfgNOK -= new EventHandler(GetCfgNOK);
            _daliComm.WinkStart -= new EventHandler(WinkStart);
            _daliComm.WinkFinish -= new EventHandler(WinkFinish);
        }

        // ***************************************************
        // Check Status Button
        // ***************************************************

        private void b_ECGStatus_Click(object sender, EventArgs e)
        {
            // The first pass puts every status cell into marquee mode before any request is sent,
            // so all rows show as pending. The cast relies on CreateECGRow placing a
            // DataGridViewProgressCell at COL_STATUS.
            foreach (DataGridViewRow row in dgv_ecgList.Rows)
            {
                ((DataGridViewProgressCell)row.Cells[COL_STATUS]).ProgressBarStyle = ProgressBarStyle.Marquee;
            }

            // The second pass sends one status request per row, one at a time. Row index equals
            // ecgList index because LoadECGListInTable adds one row per entry, in order.
            foreach (DataGridViewRow row in dgv_ecgList.Rows)
            {
                int ecgListIndex = row.Index;
                row.DefaultCellStyle.BackColor = System.Drawing.Color.White;

                DataGridViewProgressCell progressBar = (DataGridViewProgressCell)row.Cells[COL_STATUS];
                progressBar.ProgressBarStyle = ProgressBarStyle.Marquee;

                // If the request cannot be sent, the row is marked ERR at once and no wait is
                // done.
                if (!_daliComm.GetECGStatus(_portList[_selectedPort].ecgList[ecgListIndex]))
                {
                    progressBar.Style.SelectionForeColor = System.Drawing.Color.Black;
                    progressBar.ProgressBarStyle = ProgressBarStyle.Continuous;
                    progressBar.Value = "ERR";
                    progressBar.ErrorText = "Not available";
                }
                else
                {
                    // Waits up to 100 × 100 ms, about 10 s. DoEvents lets GetStatusFinish write
                    // the result into this row's cell while the loop runs.
                    for (int j = 0; _daliComm.IsWaitingInfo() && j < 100; j++)
                    {
                        System.Threading.Thread.Sleep(100);
                        Application.DoEvents();
                        Cursor.Current = Cursors.WaitCursor;
                    }
                   
                    // Timeout, no response!!
                    if (_daliComm.IsWaitingInfo())
                    {
                        progressBar.Style.SelectionForeColor = System.Drawing.Color.Black;
                        progressBar.ProgressBarStyle = ProgressBarStyle.Continuous;
                        progressBar.Value = "ERR";
                    }
                    // Called after every device, answered or timed out, before the next request is
                    // sent.
                    _daliComm.InitializeFlags();
                }
            }
        }

        // ***************************************************
        // Scan Button
        // ***************************************************
        private void b_refresh_Click(object sender, EventArgs e)
        {
            // One button serves as Scan and as Stop. In order: a running scan is stopped;
            // otherwise a running address batch or config batch is stopped by clearing its flag;
            // otherwise a new scan starts. b_scan stays enabled during batches because
            // EnableAllForScanning defaults stopAvailable to true.
            if (_daliComm.GetConnection)
            {
                if (_daliComm.IsScanning())
                    PerformStopScan();
                else
                {
                    if (_isSetAddress == true)
                        PerformStopSetAddress();
                    else
                        if (_isSetGetConfig == true)
                        PerformStopSetGetCfg();
                                        else
                        PerformScan();
                }
            }
            else
            {
                // Without a connection, nothing is sent and only a warning is shown.
                MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.warning_startDaliCommissioningNotConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void b_resetECG_Click(object sender, EventArgs e)
        {
            // Only the first selected scanned device is handled. It gets address 255, so _newSA is
            // -1 and ChgAddressFinish marks it unaddressed.
            if (dgv_scanList.SelectedRows.Count != 0) //Nothing seleccted
            {
                int scanIndex = dgv_scanList.SelectedRows[0].Index;
                _oldChgECG = _scannedDevices[_selectedPort][scanIndex];
                _newSA = -1;
                if (!_daliComm.SetECGAddress(255, _scannedDevices[_selectedPort][scanIndex], false))
                    MetroMessageBox.Show(Application.OpenForms[0], string.Format(QuameTix.Properties.Resources.message_errorSendECGCfg, _scannedDevices[_selectedPort][scanIndex].shortAddr), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Waits up to 10 s for the reply. The scanned list changes only if
                // ChgAddressFinish fires during this loop.
                for (int i = 0; _daliComm.IsWaitingInfo() && i < 100; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    Application.DoEvents();
                    Cursor.Current = Cursors.WaitCursor;
                }
                _daliComm.InitializeFlags();
                Application.DoEvents();
            }
        }

        private void b_getECGConfig_Click(object sender, EventArgs e)
        {
            // At least one linked ECG (addr != -1) must exist; otherwise there is nothing to
            // query.
            if (_portList[_selectedPort].ecgList.Find(x => x.addr != -1) == null)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_errorGetECGCfg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Controls are disabled for the whole batch. _isSetGetConfig lets the Stop button end
            // it early.
            EnableAllForScanning(false);
            _isSetGetConfig = true;
            foreach (DataGridViewRow row in dgv_ecgList.Rows)
            {
                int ecgListIndex = row.Index;

                // Unlinked rows are skipped. isLast is true only for the last grid row, so the
                // success message appears at most once. Example: with rows [linked, linked,
                // unlinked], no request is marked last, so no success message appears, though
                // timeouts still report.
                if (_portList[_selectedPort].ecgList[ecgListIndex].addr != -1)
                {
                    if (row.Index == dgv_ecgList.Rows.Count - 1)
                        PerformGetConfig(ecgListIndex);
                    else
                        PerformGetConfig(ecgListIndex, false);

                    // Stop was pressed during the previous request's polling.
                    if (_isSetGetConfig == false)
                        break;
                }
                // Set on every row visited, because fetched configurations replace the ECG
                // entries.
                _needInitializeSignals = true;
            }
            _isSetGetConfig = false;
            EnableAllForScanning(true);
        }

        private void b_sendECGConfig_Click(object sender, EventArgs e)
        {
            // Same precondition and batch pattern as b_getECGConfig_Click, but each linked ECG's
            // stored configuration is written to the device.
            if (_portList[_selectedPort].ecgList.Find(x => x.addr != -1) == null)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_errorSetECGCfg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            EnableAllForScanning(false);
            _isSetGetConfig = true;
            foreach (DataGridViewRow row in dgv_ecgList.Rows)
            {
                int ecgListIndex = row.Index;
                if (_portList[_selectedPort].ecgList[ecgListIndex].addr != -1)
                {
                    if (row.Index == dgv_ecgList.Rows.Count - 1)
                        PerformSetConfig(ecgListIndex);
                    else
                        PerformSetConfig(ecgListIndex, false);

                    if (_isSetGetConfig == false)
                        break;
                }
            }
            _isSetGetConfig = false;
            EnableAllForScanning(true);
        }

        // ***************************************************
        // Change Address
        // ***************************************************
        private void b_chgAddress_Click(object sender, EventArgs e)
        {
            // Works on the first selected scanned device. needWarning is set when its address is
            // shared by another scanned device. Example: two devices both at SA 5 give a Where
            // count of 2, so the address dialog warns. An unaddressed device (-1) never triggers
            // the warning.
            if (dgv_scanList.SelectedRows.Count != 0) //Nothing seleccted
            {
                int selectedID = dgv_scanList.SelectedRows[0].Index;
                bool needWarning = false;
                if ((_scannedDevices[_selectedPort][selectedID].shortAddr != -1)
                    && (_scannedDevices[_selectedPort].Where(x => x.shortAddr == _scannedDevices[_selectedPort][selectedID].shortAddr).ToList().Count > 1))
                    needWarning = true;

                using (frmChgAddress frm = new frmChgAddress(_scannedDevices[_selectedPort][selectedID].shortAddr, _scannedDevices[_selectedPort], needWarning))
                {
                    frm.ShowDialog();
                    if (frm.DialogResult == DialogResult.OK)
                    {
                        _oldChgECG = _scannedDevices[_selectedPort][selectedID];
                        // The dialog returns 255 for no address. That value is sent as is, while
                        // _newSA records it as -1, the form the scanned list uses.
                        if (frm.newAddress == 255)
                            _newSA = -1;
                        else
                            _newSA = frm.newAddress;

                        int newAddr = frm.newAddress;
                        l_statusScan.Text = "(Changing Address...)";
                        if (!_daliComm.SetECGAddress(newAddr, _scannedDevices[_selectedPort][selectedID], false))
                            MetroMessageBox.Show(Application.OpenForms[0], string.Format(QuameTix.Properties.Resources.message_errorSendECGCfg, _scannedDevices[_selectedPort][selectedID].shortAddr), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        // Waits up to 10 s. ChgAddressFinish applies _oldChgECG and _newSA to the
                        // list and grid during this wait.
                        for (int i = 0; _daliComm.IsWaitingInfo() && i < 100; i++)
                        {
                            System.Threading.Thread.Sleep(100);
                            Application.DoEvents();
                            Cursor.Current = Cursors.WaitCursor;
                        }
                        _daliComm.InitializeFlags();
                        l_statusScan.Text = "";
                        Application.DoEvents();
                    }
                }
            }
        }

        // ***************************************************
        // Link/Unlink ECGs
        // ***************************************************
        private void b_link_Click(object sender, EventArgs e)
        {
            // Needs a selection in both grids and uses the first selected row of each. After a
            // successful link, UpdateTables reloads both grids, which greys the device's row in
            // the scan grid. _needInitializeSignals is set whether or not the link succeeded.
            if (dgv_ecgList.SelectedRows.Count != 0 && dgv_scanList.SelectedRows.Count != 0) //Nothing seleccted
            {
                int ecgIndex = dgv_ecgList.SelectedRows[0].Index;
                int devIndex = dgv_scanList.SelectedRows[0].Index;
                if (!LinkECG(ecgIndex, _scannedDevices[_selectedPort][devIndex]))
                    JalvirixLog.WriteError("Unable to LinkECG");
                else
                    UpdateTables();

                _needInitializeSignals = true;
            }
        }

        /// <summary>
        /// Every selected device must have a short address, must not already be linked in this
        /// port, and must have a known type. The first failure shows a message and returns before
        /// anything changes.
        /// </summary>
        private void b_linkMulti_Click(object sender, EventArgs e)
        {
            // NO ECG SELECTED --> WARNING
            if (dgv_scanList.SelectedRows == null || dgv_scanList.SelectedRows.Count == 0 )
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_selectOnECG, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            //Short Address not assigned
            foreach (DataGridViewRow row in dgv_scanList.SelectedRows)
            {
                // Row index doubles as index into the current port's scanned list.
                if (_scannedDevices[_selectedPort][row.Index].shortAddr == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_SAManadatory, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                //SA already assigned
                if (_portList[_selectedPort].ecgList.FindIndex(x => x.addr == _scannedDevices[_selectedPort][row.Index].shortAddr) != -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_SAAssigned, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                //Unknown Type
                if(_scannedDevices[_selectedPort][row.Index].type == DaliTypeEcg.UNKNOWN)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_unknownType, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }
            
            // IF ALREADY ONE 
            if (_portList[_selectedPort].ecgList.Count > 0)
            {
                // Yes empties the ECG list before linking; No keeps it and checks the total
                // against MAX_ECG_UNITS. Example: 60 existing entries plus 5 selected devices
                // gives 65, which is over 64, so nothing is linked. Any other answer returns.
                DialogResult result = MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_removeList, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                switch (result)
                {
                    case DialogResult.Cancel:
                        return;
                    case DialogResult.Yes: //Delete all
                        _portList[_selectedPort].ecgList.Clear();
                        _needInitializeSignals = true;
                        //No need to update tables here, will update at the end of LinkMultipleSelection
                        break;
                    case DialogResult.No: //Keep existing
                        if (_portList[_selectedPort].ecgList.Count + dgv_scanList.SelectedRows.Count > MAX_ECG_UNITS)
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], string.Format(Resources.msg_cms_maxUnits, MAX_ECG_UNITS.ToString()), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                        break;
                    default:
                        return;
                }
            }

            // Adds the new entries and may fetch their configurations. The count label is
            // refreshed afterwards, whichever answer was given.
            LinkMultipleSelection();
            SetTextInLabel(l_countECG, string.Format(QuameTix.Properties.Resources.dali_count_ECG, _portList[_selectedPort].ecgList.Count.ToString()));
            _needInitializeSignals = true;
        }

        private void LinkMultipleSelection()
        {
            // The list length before adding is kept, so the optional configuration fetch below
            // covers only the newly added entries.
            int ecgListIndex = _portList[_selectedPort].ecgList.Count;

            // Only the short address and type of each selected device are kept. The selection is
            // read before UpdateTables rebuilds the grid and clears it.
            List<DaliScannedEcg> selectedECGList = new List<DaliScannedEcg>();
            foreach (DataGridViewRow row in dgv_scanList.SelectedRows)
            {
                int scanIndex = row.Index; // from View
                DaliScannedEcg tempEcg = new DaliScannedEcg();
                tempEcg.shortAddr = _scannedDevices[_selectedPort][scanIndex].shortAddr;
                tempEcg.type = _scannedDevices[_selectedPort][scanIndex].type;
                selectedECGList.Add(tempEcg);
            }

            // New entries are appended in ascending address order, whatever the selection order.
            // Example: selected SAs 7, 2 and 5 are added as 2, 5, 7.
            selectedECGList = selectedECGList.OrderBy(x => x.shortAddr).ToList();

            foreach (DaliScannedEcg scannedEcg in selectedECGList)
            {
                // Each entry starts as a default ECG built against the current list, then takes
                // the device's type, the selected channel as port type, and the device's short
                // address.
                DaliEcg tempecg = JalvirixDali.CreateDefaultECG(_portList[_selectedPort].ecgList, -1, "");
                tempecg.type = scannedEcg.type;
                tempecg.portType = (DaliPortType)cb_channelSelector.SelectedIndex;
                tempecg.addr = scannedEcg.shortAddr;
                _portList[_selectedPort].ecgList.Add(tempecg);
            }
            // The grid is reloaded before the question, so row i matches ecgList[i] for the isLast
            // test below.
            UpdateTables();


            DialogResult result = MetroMessageBox.Show(Application.OpenForms[0], "Do you want to get ECGs' current parameters?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            switch (result)
            {
                case DialogResult.Cancel:
                    return;
                case DialogResult.Yes: //Get current parameters
                    EnableAllForScanning(false);
                    _isSetGetConfig = true;
                    // Fetches only the entries added above. The last grid row is the last new
                    // entry, so it alone shows the success message. A Stop press breaks out.
                    for (int i = ecgListIndex; i < _portList[_selectedPort].ecgList.Count; i++)
                    {
                        if (i == dgv_ecgList.Rows.Count - 1)
                            PerformGetConfig(i);
                        else
                            PerformGetConfig(i, false);

                        if (_isSetGetConfig == false)
                            break;
                    }
                    _isSetGetConfig = false;
                    EnableAllForScanning(true);
                    return;
            }
        }

        private void b_unlink_Click(object sender, EventArgs e)
        {
            // Unlinking keeps each selected entry, with its name and configuration, and only sets
            // its address to -1. The row then shows "-" cells instead of buttons. Both grids are
            // reloaded once, after all rows are processed.
            if (dgv_ecgList.SelectedRows.Count != 0)
            {
                foreach (DataGridViewRow row in dgv_ecgList.SelectedRows)
                {
                    int ecgIndex = row.Index; // from View

                    if (!UnlinkECG(ecgIndex))
                        JalvirixLog.WriteError("Unable to UnlinkECG");

                    _needInitializeSignals = true;
                }
                UpdateTables();
            }
        }
        // ***************************************************
        // All_On/All_Off/Reset_all
        // ***************************************************

        private void b_allECGON_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Comming Soon");

        }
        private void b_allECGOFF_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Comming Soon");
        }
        private void b_resetALLECG_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Comming Soon");
        }

        // ***************************************************
        // COMM FUCNTIONS
        // ***************************************************
        private void ScanFinished(object sender, EventArgs e)
        {
            // Runs when the comm reports that the scan ended. Re-enables the controls that
            // PerformScan disabled and shows the final device count. The helpers marshal to the UI
            // thread.
            EnableAllForScanning(true);
            SetTextInLabel(l_statusScan, "");
            SetTextInLabel(l_countScanned, string.Format(QuameTix.Properties.Resources.dali_count_scanECG, _scannedDevices[_selectedPort].Count.ToString()));
        }

        private void ScanFailed(object sender, EventArgs e)
        {
            // Replaces the current port's results with an empty list and rebuilds the scan grid,
            // leaving it empty.
            _scannedDevices[_selectedPort] = new List<DaliScannedEcg>();
            LoadScannedDevicesInTable(_selectedPort);
        }

        /// <summary>
        /// sender is the device just found. A new DaliScannedEcg built from it is appended, and its
        /// row is added right after, keeping list index and row index equal. A device whose address
        /// is already linked in the current port gets a greyed, unavailable row. An unaddressed
        /// device (-1) is always available.
        /// </summary>
        private void ScannedECG(object sender, EventArgs e)
        {
            var scannedDev = new DaliScannedEcg((DaliScannedEcg)sender);
            DataGridViewRow row = new DataGridViewRow();

            _scannedDevices[_selectedPort].Add(scannedDev);

            if (_portList[_selectedPort].ecgList.FindIndex(x => x.addr == scannedDev.shortAddr) == -1 || scannedDev.shortAddr == -1)
                row = CreateScannedRow(scannedDev, true, scannedDev.shortAddr != -1);
            else
                row = CreateScannedRow(scannedDev, false, scannedDev.shortAddr != -1);

            AddRowInDataGridView(dgv_scanList, row);
            SetTextInLabel(l_countScanned, string.Format(QuameTix.Properties.Resources.dali_count_scanECG, _scannedDevices[_selectedPort].Count.ToString()));
            Application.DoEvents();
        }
        private void ChgAddressFinish(object sender, EventArgs e)
        {
            // Invoke moves the update to the UI thread, where it edits grid cells. It uses
            // _oldChgECG and _newSA, which the requester set before starting to poll.
            this.Invoke((Action)(() =>
            {
                UpdateScannedArray(_oldChgECG, _newSA);
            }));
        }

        /// <summary>
        /// The parameters shadow the fields of the same names. The device is found by random
        /// address, because its short address is what is changing. If no scanned entry has that
        /// random address, nothing is updated.
        /// </summary>
        private void UpdateScannedArray(DaliScannedEcg _oldChgECG, int _newSA)
        {
            int scanIndex = _scannedDevices[_selectedPort].FindIndex(x => x.randomAddr == _oldChgECG.randomAddr);
            if (scanIndex != -1)
            {
                // For an unassign, every row whose short address equals the old one has its
                // address and type cells refreshed. The entry at scanIndex is replaced with a copy
                // holding SA -1 and type UNKNOWN.
                if (_newSA == -1)//Change Addres to unassign
                {
                    //Looking for original SA SCANNED or Linked, set UNKNOWN and update table
                    for (int i = 0; i < _scannedDevices[_selectedPort].Count; i++)
                    {
                        if (_scannedDevices[_selectedPort][i].shortAddr == _oldChgECG.shortAddr)
                        {
                            //Update original short Address to UNKNOWN and SA = -1
                            DaliScannedEcg tempDev = new DaliScannedEcg(_scannedDevices[_selectedPort][scanIndex]);
                            tempDev.shortAddr = _newSA;
                            tempDev.type = DaliTypeEcg.UNKNOWN;
                            _scannedDevices[_selectedPort][scanIndex] = tempDev;
                            UpdateCellWithValue(dgv_scanList, i, COL_NAME, JalvirixDali.GetStringFromShortAddress(tempDev.shortAddr)); //DGV
                            UpdateCellWithValue(dgv_scanList, i, COL_TYPE, JalvirixDali.GetStringFromECGType(tempDev.type)); //DGV
                        }
                    }
                }
                else
                {
                    // For a real address, only the found entry and its row change. Example: moving
                    // a device from SA 3 to 10 replaces its entry with one at SA 10 and rewrites
                    // cell 0 of the same row.
                    DaliScannedEcg tempDev = new DaliScannedEcg(_scannedDevices[_selectedPort][scanIndex]);
                    tempDev.shortAddr = _newSA;
                    _scannedDevices[_selectedPort][scanIndex] = tempDev;
                    UpdateCellWithValue(dgv_scanList, scanIndex, COL_NAME, JalvirixDali.GetStringFromShortAddress(tempDev.shortAddr)); //DGV
                }
            }
        }
        private void ChgAddressNOK(object sender, EventArgs e)
        {
            MetroMessageBox.Show(Application.OpenForms[0], "Error changing address", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// The Start and NOK handlers only reset the cursor. The polling loops set the wait cursor
        /// again on each iteration, so it stays busy until polling ends.
        /// </summary>
        private void GetStatusStart(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }

        private void GetStatusNOK(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// sender carries the short address as a boxed int, and e.Args[0] carries the status code.
        /// Every ECG row whose address cell text equals that number gets the result. A code not in
        /// the switch leaves the cell value unchanged but still switches the cell to continuous
        /// style.
        /// </summary>
        private void GetStatusFinish(object sender, MyEventArgs e)
        {
            int shortAddr = (int)sender;
            DaliStatusCode daliStatus = (DaliStatusCode)e.Args[0];

            //Update DataGridView
            for (int i = 0; i < dgv_ecgList.Rows.Count; i++)
            {
                if (dgv_ecgList.Rows[i].Cells[1].Value.ToString() == shortAddr.ToString())
                {
                    DataGridViewProgressCell progressBar = (DataGridViewProgressCell)dgv_ecgList.Rows[i].Cells[COL_STATUS];
                    switch (daliStatus)
                    {
                        case DaliStatusCode.OK:
                            progressBar.Value = "OK";
                            progressBar.ErrorText = "OK";
                            break;
                        case DaliStatusCode.NOT_AVAILABLE:
                            progressBar.Value = "ERR";
                            progressBar.ErrorText = "Not available";
                            break;
                        case DaliStatusCode.ALL_FAIL:
                            progressBar.Value = "ERR";
                            progressBar.ErrorText = "Ballast / Lamp fail";
                            break;
                        case DaliStatusCode.BALLAST_FAIL:
                            progressBar.Value = "ERR";
                            progressBar.ErrorText = "Ballast Fail";
                            break;
                        case DaliStatusCode.LAMP_FAIL:
                            progressBar.Value = "ERR";
                            progressBar.ErrorText = "Lamp Fail";
                            break;
                    }
                    progressBar.ProgressBarStyle = ProgressBarStyle.Continuous;
                    progressBar.Style.SelectionForeColor = System.Drawing.Color.Black;
                }
            }

            Cursor.Current = Cursors.Default;
        }

        private void GetTypeStart(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }

        private void GetTypeNOK(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// sender carries the short address and e.Args[0] the type. Only the first scanned entry
        /// with that address is updated, together with the grid row at the same index. If no entry
        /// has that address, nothing changes.
        /// </summary>
        private void GetTypeFinish(object sender, MyEventArgs e)
        {
            int sa = (int)sender;
            DaliTypeEcg desType = (DaliTypeEcg)e.Args[0];

            int scanDevIndex = _scannedDevices[_selectedPort].FindIndex(x => x.shortAddr == sa);

            if (scanDevIndex != -1)
            {
                //Update DataGridView
                DaliScannedEcg newScannedDev = new DaliScannedEcg(_scannedDevices[_selectedPort][scanDevIndex]);
                newScannedDev.type = desType;
                _scannedDevices[_selectedPort][scanDevIndex] = newScannedDev;
                string newType = JalvirixDali.GetStringFromECGType(desType);
                dgv_scanList.Rows[scanDevIndex].Cells[COL_TYPE].Value = newType;
            }
        }

        private void GetCfgStart(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }

        private void GetCfgNOK(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
            // The message box is shown through Invoke, so it opens on the UI thread.
            this.Invoke((Action)(() => { MetroMessageBox.Show(Application.OpenForms[0], "Get Config Failed", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }));
        }

        /// <summary>
        /// sender is the ECG with the configuration read from the bus. The list entry with the same
        /// address is replaced, so a later Save returns the fetched values.
        /// </summary>
        private void GetCfgFinish(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
            DaliEcg newECg = new DaliEcg((DaliEcg)sender);
            int index = _portList[_selectedPort].ecgList.FindIndex(x => x.addr == newECg.addr);
            _portList[_selectedPort].ecgList[index] = newECg;
        }

        private void SetCfgNOK(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
            MetroMessageBox.Show(Application.OpenForms[0], "Error Setting config", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void SetCfgOK(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }

        private void WinkStart(object sender, EventArgs e)
        {
        }

        private void WinkFinish(object sender, EventArgs e)
        {
        }

        // ***************************************************
        // IN/OUT DATAVIEW FUCNTIONS
        // ***************************************************
        private DataGridViewRow CreateECGRow(DaliEcg ecg)
        {
            // Builds the seven cells in COL_* order. Unlinked ECGs (addr -1) get read-only "-"
            // text cells in the Get, Set and Wink positions, and dgv_ecgList_CellContentClick acts
            // only on button cells, so those rows cannot send anything. The status cell starts at
            // 0 in continuous style.
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewButtonCell bcell = new DataGridViewButtonCell();
            DataGridViewProgressCell pgcell = new DataGridViewProgressCell();

            // Name  
            cell.Value = ecg.description;
            row.Cells.Add(cell);

            // ShortAdd
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixDali.GetStringFromShortAddress(ecg.addr);
            row.Cells.Add(cell);

            // Type
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixDali.GetStringFromECGType(ecg.type);
            row.Cells.Add(cell);

            if (ecg.addr == -1)
            {
                cell = new DataGridViewTextBoxCell();
                cell.Value = "-";
                row.Cells.Add(cell);
                cell.ReadOnly = true;
            }
            else
            {
                bcell = new DataGridViewButtonCell();
                bcell.Value = "Get";
                bcell.ToolTipText = QuameTix.Properties.Resources.tooltip_dl_b_cellGet;
                row.Cells.Add(bcell);
            }

            if (ecg.addr == -1)
            {
                cell = new DataGridViewTextBoxCell();
                cell.Value = "-";
                row.Cells.Add(cell);
                cell.ReadOnly = true;
            }
            else
            {
                bcell = new DataGridViewButtonCell();
                bcell.Value = "Set";
                bcell.ToolTipText = QuameTix.Properties.Resources.tooltip_dl_b_cellSet;
                row.Cells.Add(bcell);
            }

            if (ecg.addr == -1)
            {
                cell = new DataGridViewTextBoxCell();
                cell.Value = "-";
                row.Cells.Add(cell);
                cell.ReadOnly = true;
            }
            else
            {
                bcell = new DataGridViewButtonCell();
                bcell.Value = "Wink";
                bcell.ToolTipText = QuameTix.Properties.Resources.tooltip_dl_b_cellWink;
                row.Cells.Add(bcell);
            }

            pgcell.ProgressBarStyle = ProgressBarStyle.Continuous;
            pgcell.Value = 0;
            row.Cells.Add(pgcell);

            return row;
        }

        /// <summary>
        /// Builds four cells: short address, random address, type, and a Wink action. An
        /// unavailable device, meaning one already linked, is greyed and its Wink is a read-only
        /// text cell, so the click handler, which needs a button cell, ignores it.
        /// </summary>
        private DataGridViewRow CreateScannedRow(DaliScannedEcg dev, bool available, bool addressSet)
        {
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewButtonCell bcell = new DataGridViewButtonCell();

            // Name
            cell = new DataGridViewTextBoxCell();
            if (!available)
                cell.Style.BackColor = System.Drawing.Color.LightGray;
            cell.Value = JalvirixDali.GetStringFromShortAddress(dev.shortAddr);
            row.Cells.Add(cell);

            // Random Address
            cell = new DataGridViewTextBoxCell();
            if (!available)
                cell.Style.BackColor = System.Drawing.Color.LightGray;
            cell.Value = JalvirixDali.GetStringFromRndAddress(dev.randomAddr);
            row.Cells.Add(cell);

            // Type
            cell = new DataGridViewTextBoxCell();
            if (!available)
                cell.Style.BackColor = System.Drawing.Color.LightGray;
            cell.Value = JalvirixDali.GetStringFromECGType(dev.type);
            row.Cells.Add(cell);

            if (!available)
            {
                cell = new DataGridViewTextBoxCell();
                cell.Style.BackColor = System.Drawing.Color.LightGray;
                cell.Value = "Wink";
                row.Cells.Add(cell);
                cell.ReadOnly = true;
            }
            else
            {
                bcell.Value = "Wink";
                row.Cells.Add(bcell);
            }

            // The hide checkbox hides only unavailable rows. The row stays in the grid, so row
            // indices still match list indices.
            if (cb_hideLinkECGs.Checked && !available)
            {
                row.Visible = false;
            }
            else
            {
                row.Visible = true;
            }

            return row;
        }

        // ***************************************************
        // Update Table functions
        // ***************************************************

        private void UpdateTables(int selectedECGID = -1, int selectedScanned = -1)
        {
            // Rebuilds both grids from the current port's data. The optional indices reselect a
            // row once the reload is done.
            LoadECGListInTable(_selectedPort, selectedECGID);
            LoadScannedDevicesInTable(_selectedPort, selectedScanned);
        }

        /// <summary>
        /// Rows come from the current port's ECG list, one per entry in order. This grid is touched
        /// directly, so it must be called on the UI thread.
        /// </summary>
        private void LoadECGListInTable(int portIndex, int selectedID = -1)
        {
            dgv_ecgList.Rows.Clear();
            foreach (DaliEcg ecg in _portList[_selectedPort].ecgList)
            {
                dgv_ecgList.Rows.Add(CreateECGRow(ecg));
            }
            if (selectedID != -1 && dgv_ecgList.Rows.Count > selectedID)
                dgv_scanList.Rows[selectedID].Selected = true;

            SetTextInLabel(l_countECG, string.Format(QuameTix.Properties.Resources.dali_count_ECG, _portList[_selectedPort].ecgList.Count.ToString()));
        }

        /// <summary>
        /// Uses the thread-safe helpers, so ScanFailed can call it from a comm event. Availability
        /// is judged against the current port's ECG list: a device whose address is linked there is
        /// greyed. Unaddressed devices are never greyed.
        /// </summary>
        private void LoadScannedDevicesInTable(int portIndex, int selectedID = -1)
        {
            ClearRowsInDatagridview(dgv_scanList);

            foreach (DaliScannedEcg scannedDev in _scannedDevices[portIndex])
            {
                if (_portList[_selectedPort].ecgList.FindIndex(x => x.addr == scannedDev.shortAddr) == -1 || scannedDev.shortAddr == -1)
                {
                    AddRowInDataGridView(dgv_scanList, CreateScannedRow(scannedDev, true, scannedDev.shortAddr != -1));
                }
                else
                {
                    AddRowInDataGridView(dgv_scanList, CreateScannedRow(scannedDev, false, scannedDev.shortAddr != -1));
                }
            }
            if (selectedID != -1 && dgv_scanList.Rows.Count > selectedID)
                dgv_scanList.Rows[selectedID].Selected = true;

            SetTextInLabel(l_countScanned, string.Format(QuameTix.Properties.Resources.dali_count_scanECG, _scannedDevices[portIndex].Count.ToString()));
        }

        private void UpdateScannedDevicesInTable(int rowIndex, int newSA)
        {
            UpdateCellWithValue(dgv_scanList, rowIndex, COL_NAME, JalvirixDali.GetStringFromShortAddress(newSA));
        }

        // ***************************************************
        // HELPER FUCNTIONS
        // ***************************************************

        private bool LinkECG(int ecgIndex, DaliScannedEcg scannedECG)
        {
            // The checks run in order: the device must have an address; that address must not be
            // linked to any ECG in this port; the device type must equal the target entry's type.
            // On success the entry is replaced by a new one with the device's address. Any
            // exception, such as a bad index, is logged and gives false.
            try
            {
                if (scannedECG.shortAddr == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], "Please, set a Short Address before doing the assignment", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (_portList[_selectedPort].ecgList.FindIndex(x => x.addr == scannedECG.shortAddr) != -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], "Already assigned", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (_portList[_selectedPort].ecgList[ecgIndex].type != scannedECG.type)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], "Type missmatch", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                DaliEcg tempEcg = new DaliEcg(_portList[_selectedPort].ecgList[ecgIndex]);
                tempEcg.addr = scannedECG.shortAddr;
                _portList[_selectedPort].ecgList[ecgIndex] = tempEcg;
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Only the address is cleared. Name, type and configuration stay, so the entry can be
        /// linked again to a device of the same type.
        /// </summary>
        private bool UnlinkECG(int ecgIndex)
        {
            DaliEcg tempEcg = new DaliEcg(_portList[_selectedPort].ecgList[ecgIndex]);
            tempEcg.addr = -1;
            _portList[_selectedPort].ecgList[ecgIndex] = tempEcg;
            return true;
        }

        // ***************************************************
        // DAtaGridViewButtonCell
        // ***************************************************
        private void dgv_ecgList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only button cells react, and those exist only on linked rows. Row index is the
            // ecgList index. Get and Set are wrapped in disable and enable calls; PerformWink
            // disables and re-enables on its own.
            if (JalvirixUtils.DeviceUtils.IsANonHeaderLinkCell(e))
            {
                DataGridView dgv = (DataGridView)sender;
                if ((dgv[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell) && e.RowIndex >= 0)
                {
                    //Button cell value
                    int ecgIndex = e.RowIndex;
                    switch (e.ColumnIndex)
                    {
                        case (COL_WINK):
                            PerformWink(ecgIndex);
                            break;
                        case (COL_GET):
                            EnableAllForScanning(false);
                            PerformGetConfig(ecgIndex);
                            EnableAllForScanning(true);
                            break;
                        case (COL_SET):
                            EnableAllForScanning(false);
                            PerformSetConfig(ecgIndex);
                            EnableAllForScanning(true);
                            break;
                    }
                }
            }
        }
        // ***************************************************
        // DAtaGridViewButtonCell
        // ***************************************************
        private void dgv_scanList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // The only button in a scanned row is Wink, at cell 3. It is refused while the comm
            // still waits for a previous reply.
            if (JalvirixUtils.DeviceUtils.IsANonHeaderLinkCell(e))
            {
                DataGridView dgv = (DataGridView)sender;
                if ((dgv[e.ColumnIndex, e.RowIndex] is DataGridViewButtonCell) && e.RowIndex >= 0)
                {
                    //Button cell value
                    int scanIndex = e.RowIndex;
                    int columnIndex = e.ColumnIndex;
                    switch (columnIndex)
                    {
                        case 3: // Wink column of the scanned list
                            if (!_daliComm.IsWaitingInfo())
                            {
                                // The grid stays disabled during the wink so no second click can
                                // start another request.
                                dgv_scanList.Enabled = false;
                                PerformWinkOnScan(scanIndex);
                                dgv_scanList.Enabled = true;
                            }
                            else
                                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_errorWINKforBusscan, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// The list and grid are emptied before StartScan, so the devices reported by ScannedECG
        /// line up with row indices from 0. Controls stay disabled until ScanFinished re-enables
        /// them, or at once here if the scan cannot start.
        /// </summary>
        private void PerformScan()
        {
            EnableAllForScanning(false);
            ClearDataGridViewRows(dgv_scanList);
            _scannedDevices[_selectedPort].Clear();
            SetTextInLabel(l_statusScan, "(Scanning...)");
            if (!_daliComm.StartScan((DaliPortType)_portList[_selectedPort].channelID))
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_unableStartSCAN, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                EnableAllForScanning(true);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// A stopped scan discards everything found so far, both the grid rows and the list.
        /// </summary>
        private void PerformStopScan()
        {
            _daliComm.StopScan();
            EnableAllForScanning(true);
            ClearDataGridViewRows(dgv_scanList);
            SetTextInLabel(l_statusScan, "");
            _scannedDevices[_selectedPort].Clear();
        }

        /// <summary>
        /// Only clears the flag and re-enables controls. The batch loop sees the cleared flag after
        /// its current device and returns.
        /// </summary>
        private void PerformStopSetAddress()
        {
            EnableAllForScanning(true);
            SetTextInLabel(l_statusScan, "");    
            _isSetAddress = false;
        }

        /// <summary>
        /// Same as PerformStopSetAddress, for configuration batches.
        /// </summary>
        private void PerformStopSetGetCfg()
        {
            EnableAllForScanning(true);
            SetTextInLabel(l_statusScan, "");
            _isSetGetConfig = false;
        }

        /// <summary>
        /// enable toggles every editing control. stopAvailable decides whether b_scan stays
        /// clickable as the Stop button; PerformWink passes false so even Stop is off. chgText
        /// switches b_scan between "Scan" and "Stop". Example: (false, false, false) disables
        /// everything, b_scan included, and leaves its caption alone.
        /// </summary>
        private void EnableAllForScanning(bool enable, bool stopAvailable = true, bool chgText = true)
        {
            SetControlProperties(dgv_ecgList, enable, true);
            SetControlProperties(b_ECGStatus, enable, true);
            SetControlProperties(b_sendECGConfig, enable, true);
            SetControlProperties(b_getECGConfig, enable, true);
            SetControlProperties(b_linkMulti, enable, true);
            SetControlProperties(b_link, enable, true);
            SetControlProperties(b_unlink, enable, true);
            SetControlProperties(b_save, enable, true);
            SetControlProperties(cb_channelSelector, enable, true);
            SetControlProperties(b_addrAll, enable, true);
            SetControlProperties(b_deleteAddrAll, enable, true);

            SetControlProperties(b_scan, stopAvailable, true);

            // When re-enabling with rows in the scan grid, multi-link and auto-address are
            // switched on even if nothing is selected. The next selection change corrects them.
            if (dgv_scanList.RowCount > 0 &enable == true)
            {
                SetControlProperties(b_linkMulti, true, true);
                SetControlProperties(b_addrAll, true, true);
                SetControlProperties(b_deleteAddrAll, enable, true);
            } 
               
            if (chgText)
            {
                if (enable == true)
                    SetTextInLabel(b_scan, "Scan");
                else
                    SetTextInLabel(b_scan, "Stop");
            }
        }

        /// <summary>
        /// If sending fails, a message is shown, but the loop still runs; it ends at once if
        /// nothing is pending. Polling lasts up to 100 × 100 ms. GetCfgFinish replaces the ECG
        /// entry during that time. A timeout always reports; success reports only when isLast.
        /// </summary>
        private void PerformGetConfig(int selectedIndex, bool isLast = true)
        {
            //********* COMM FUNCTION *********
            if (!_daliComm.GetECGConfiguration(_portList[_selectedPort].ecgList[selectedIndex]))
                MetroMessageBox.Show(Application.OpenForms[0], string.Format(QuameTix.Properties.Resources.message_errorGetECGCfg, _portList[_selectedPort].ecgList[selectedIndex].description), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            l_statusECG.Text = "(Getting Config on Device " + _portList[_selectedPort].ecgList[selectedIndex].description + " ...)";
            Cursor.Current = Cursors.WaitCursor;
            for (int j = 0; _daliComm.IsWaitingInfo() && j < 100; j++)
            {
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
                Cursor.Current = Cursors.WaitCursor;
            }
            if (_daliComm.IsWaitingInfo())
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_timeout, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            else if (isLast)
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_getCFGOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            _daliComm.InitializeFlags();
            l_statusECG.Text = "";
            Application.DoEvents();
        }

        /// <summary>
        /// Reads the type of a scanned device. GetTypeFinish writes the type into the list and grid
        /// during the up to 10 s wait. The flags are reset on both paths, timeout and reply.
        /// </summary>
        private void PerformGetType(int selectedIndex, bool isLast = true)
        {
            //********* COMM FUNCTION *********
            if (!_daliComm.GetECGType(_scannedDevices[_selectedPort][selectedIndex]))
                MetroMessageBox.Show(Application.OpenForms[0], string.Format(QuameTix.Properties.Resources.message_errorGetECGCfg, _scannedDevices[_selectedPort][selectedIndex].shortAddr), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            l_statusScan.Text = "(Getting Type on SA " + _scannedDevices[_selectedPort][selectedIndex].shortAddr + " ...)";
            Cursor.Current = Cursors.WaitCursor;
            for (int j = 0; _daliComm.IsWaitingInfo() && j < 100; j++)
            {
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
                Cursor.Current = Cursors.WaitCursor;
            }
            if (_daliComm.IsWaitingInfo())
            {
                _daliComm.InitializeFlags();
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_timeout, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            _daliComm.InitializeFlags();
            l_statusScan.Text = "";
            Application.DoEvents();
        }

        /// <summary>
        /// Disables every control, including Stop, for the wink. Polling runs 30 × 500 ms, up to 15
        /// s, the same as TOUT_MS_WINK.
        /// </summary>
        private void PerformWink(int selectedIndex, bool isLast = true)
        {
            EnableAllForScanning(false, false, false);
            //********* COMM FUNCTION *********
            if (!_daliComm.WinkECG(_portList[_selectedPort].ecgList[selectedIndex]))
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_errorWINK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            l_statusECG.Text = "(Wink active on Device " + _portList[_selectedPort].ecgList[selectedIndex].description + " ...)";
            Cursor.Current = Cursors.WaitCursor;
            for (int j = 0; _daliComm.IsWaitingInfo() && j < 30; j++)
            {
                System.Threading.Thread.Sleep(500);
                Application.DoEvents();
                Cursor.Current = Cursors.WaitCursor;
            }
            if (_daliComm.IsWaitingInfo())
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_timeout, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            EnableAllForScanning(true);
            _daliComm.InitializeFlags();
            l_statusECG.Text = "";
            Application.DoEvents();
        }

        /// <summary>
        /// A device with no short address cannot be addressed for a wink. It first gets the lowest
        /// free address that GetMinAddress finds from 0, with no type read and no success message.
        /// After the wink it is unassigned again, which sends 255, so the scanned list ends as it
        /// began.
        /// </summary>
        private void PerformWinkOnScan(int selectedIndex, bool isLast = true)
        {
            EnableAllForScanning(false, false, false);
            bool changedAddr = false;
            if (_scannedDevices[_selectedPort][selectedIndex].shortAddr == -1)
            {
                changedAddr = true;
                PerformSetAddress(selectedIndex, JalvirixDali.GetMinAddress(_scannedDevices[_selectedPort],0), false, false);
            }


            //********* COMM FUNCTION *********
            if (!_daliComm.WinkECG(_scannedDevices[_selectedPort][selectedIndex]))
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_errorWINK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            l_statusScan.Text = "(Wink active on Short Addr " + _scannedDevices[_selectedPort][selectedIndex].shortAddr.ToString() + " ...)";
            Cursor.Current = Cursors.WaitCursor;
            for (int j = 0; _daliComm.IsWaitingInfo() && j < 30; j++)
            {
                System.Threading.Thread.Sleep(500);
                Application.DoEvents();
                Cursor.Current = Cursors.WaitCursor;
            }
            if (_daliComm.IsWaitingInfo())
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_timeout, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            l_statusScan.Text = "";
            Application.DoEvents();


            if (changedAddr)
            {
                PerformSetAddress(selectedIndex, -1, false,false);
            }

            _daliComm.InitializeFlags();
            EnableAllForScanning(true);
        }

        /// <summary>
        /// Writes the stored configuration and waits up to 10 s. A timeout always reports; success
        /// reports only when isLast.
        /// </summary>
        private void PerformSetConfig(int selectedIndex, bool isLast = true)
        {
            //********* COMM FUNCTION *********
            if (!_daliComm.SendECGConfiguration(_portList[_selectedPort].ecgList[selectedIndex]))
                MetroMessageBox.Show(Application.OpenForms[0], string.Format(QuameTix.Properties.Resources.message_errorSendECGCfg, _portList[_selectedPort].ecgList[selectedIndex].addr.ToString()), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            l_statusECG.Text = "(Setting Config on Device " + _portList[_selectedPort].ecgList[selectedIndex].description + " ...)";
            for (int j = 0; _daliComm.IsWaitingInfo() && j < 100; j++)
            {
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
                Cursor.Current = Cursors.WaitCursor;
            }
            if (_daliComm.IsWaitingInfo())
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_timeout, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            else if (isLast)
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_setCFGOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            //Add time to wait for the message
            Cursor.Current = Cursors.WaitCursor;
            System.Threading.Thread.Sleep(1000);
            Application.DoEvents();

            _daliComm.InitializeFlags();
            l_statusECG.Text = "";
        }

        /// <summary>
        /// Rebuilding the grid reapplies the hide rule in CreateScannedRow to every row.
        /// </summary>
        private void cb_showAllECG_CheckedChanged(object sender, EventArgs e)
        {
            LoadScannedDevicesInTable(_selectedPort);
        }

        private void cb_channelSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The guard skips the reload when the index is unchanged, which happens when Load sets
            // index 0. A real change moves the comm to the new port's channel and reloads both
            // grids.
            if (cb_channelSelector.SelectedIndex != _selectedPort)
            {
                _selectedPort = cb_channelSelector.SelectedIndex;
                _daliComm.PortString = JalvirixDali.GetPortTypeString((DaliPortType)_portList[_selectedPort].channelID);
                l_statusECG.Text = "";
                l_statusScan.Text = "";
                l_channelTitle.Text = "Channel " + JalvirixDali.GetPortTypeString((DaliPortType)_selectedPort).ToString() + " Commissioning";
                LoadECGListInTable(_selectedPort);
                LoadScannedDevicesInTable(_selectedPort);
            }
        }

        /// <summary>
        /// Addresses the selected devices in grid order, in two passes. The first pass unassigns
        /// every selected device that has an address, so those addresses become free. The second
        /// asks GetMinAddress for a free address starting at minAddr, assigns it, and increments
        /// minAddr so the next search starts past it. ChgAddressFinish updates the list during each
        /// wait, so each search sees the assignments already made.
        /// </summary>
        private void b_addrAll_Click(object sender, EventArgs e)
        {
            _isSetAddress = true;
            EnableAllForScanning(enable: false);
            SetControlProperties(cb_hideLinkECGs, false, true);

            //Compute Norepeat List
            int portIndex = cb_channelSelector.SelectedIndex;
            int minAddr = 0;
            int scanIndex;

            List<DataGridViewRow> selectedList = dgv_scanList.SelectedRows.Cast<DataGridViewRow>().ToList();
            selectedList = selectedList.OrderBy(x => x.Index).ToList();
            //For setting the ones addressed first
            foreach (DataGridViewRow row in selectedList)
            {
                scanIndex = row.Index;
                if (_scannedDevices[portIndex][scanIndex].shortAddr != -1)
                    PerformSetAddress(scanIndex, -1, false);
                // Stop was pressed during the last request, so the batch returns here.
                if (_isSetAddress == false)
                    return;
            }

            for (int dataSelecIndex = 0; dataSelecIndex < selectedList.Count; dataSelecIndex++)
            {
                minAddr = JalvirixDali.GetMinAddress(_scannedDevices[portIndex], minAddr);
                scanIndex = selectedList[dataSelecIndex].Index;
                // Short addresses stop at 63. Once the search passes that, the remaining devices
                // keep no address and a message reports the limit.
                if (minAddr > 63)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], string.Format(Resources.msg_cms_maxECGCount,MAX_ECG_UNITS), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                }
                else
                { 
                    if (dataSelecIndex == selectedList.Count - 1)
                        PerformSetAddress(scanIndex, minAddr, true);
                    else
                        PerformSetAddress(scanIndex, minAddr, false);
                    minAddr++;
                    if (_isSetAddress == false)
                        return;
                }
            }
            _isSetAddress = false;
            UpdateTables();
            EnableAllForScanning(enable: true);
            SetControlProperties(cb_hideLinkECGs, true, true);
        }

        private void b_deleteAddrAll_Click(object sender, EventArgs e)
        {
            // The question is asked first, but controls are disabled and re-enabled whatever the
            // answer. Only Yes unassigns the selected addressed devices, in grid order, stopping
            // early if Stop clears _isSetAddress.
            DialogResult result = MetroMessageBox.Show(this, Resources.msg_cms_ensureUnaddressECG, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            _isSetAddress = true;
            EnableAllForScanning(enable: false);
            SetControlProperties(cb_hideLinkECGs, false, true);

            if (result == DialogResult.Yes)
            {
                //Compute Norepeat List
                int portIndex = cb_channelSelector.SelectedIndex;
                int scanIndex;

                List<DataGridViewRow> selectedList = dgv_scanList.SelectedRows.Cast<DataGridViewRow>().ToList();
                selectedList = selectedList.OrderBy(x => x.Index).ToList();

                for (int dataSelecIndex = 0; dataSelecIndex < selectedList.Count; dataSelecIndex++)
                {
                    scanIndex = selectedList[dataSelecIndex].Index;
                    if (_scannedDevices[_selectedPort][scanIndex].shortAddr != -1)
                        PerformSetAddress(scanIndex, -1, false);
                    if (_isSetAddress == false)
                        break;
                }
            }
            _isSetAddress = false;
            EnableAllForScanning(enable: true);
            SetControlProperties(cb_hideLinkECGs, true, true);
        }

        private bool PerformSetAddress(int selectedIndex, int newAddr, bool isLast, bool getType = true, bool checkAvailable = false)
        {
            // Accepted values are -1 (no address) and 0..63. -1 is sent as 255, the same value
            // b_resetECG_Click sends for no address.
            if (newAddr < -1 || newAddr > 63)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_invalidAddress, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            if (newAddr == -1)
                newAddr = 255;

            if (checkAvailable == true)
            {
                if (PerformPing(newAddr) == true)
                    return false; // Assingned and received reply.
            }

            // Nothing is sent while an earlier request is still pending.
            if (_daliComm.IsWaitingInfo())
                return false;

            if (!_daliComm.SetECGAddress(newAddr, _scannedDevices[_selectedPort][selectedIndex], false))
            {
                // The message names the scanned device by its short address.
                MetroMessageBox.Show(Application.OpenForms[0], string.Format(QuameTix.Properties.Resources.message_errorGetECGCfg, _scannedDevices[_selectedPort][selectedIndex].shortAddr), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // Recorded after the send and before polling, so ChgAddressFinish, which runs during
            // the loop below, sees this device and target.
            _oldChgECG = _scannedDevices[_selectedPort][selectedIndex];
            if (newAddr == 255)
                _newSA = -1;
            else
                _newSA = newAddr;

            l_statusScan.Text = "(Set Addr " + newAddr + " on Dev "+ selectedIndex + ")";
            Application.DoEvents();

            // Returns true only when a reply arrived and isLast is set. An answered non-last call
            // returns false. Example: PerformSetAddress(2, -1, false) sends 255 and returns false
            // even on success. Only the cell validator uses the return value, and it always passes
            // isLast true.
            bool result = false;
            Cursor.Current = Cursors.WaitCursor;
            for (int i = 0; _daliComm.IsWaitingInfo() && i < 100; i++)
            {
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
                Cursor.Current = Cursors.WaitCursor;
            }
            if (_daliComm.IsWaitingInfo())
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_timeout, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                result = false;
            }
            else if (isLast)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_setAddressOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                result = true;
            }
            _daliComm.InitializeFlags();
            l_statusScan.Text = "";
            Application.DoEvents();

            // Take advantage of this delay to recover the type.
            if (newAddr != 255 && getType == true)
                PerformGetType(selectedIndex, isLast);

            l_statusECG.Text = "";
            _daliComm.InitializeFlags();
            Application.DoEvents();
            return result;
        }

        private bool PerformPing(int newAddr)
        {
            return true;
        }

        #region DataGridView protections
        private void dgv_scanList_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only a short address typed into column 0 of the scan grid is handled. A number must
            // pass CheckIfValidAddress for this row and is sent only if it differs from the shown
            // text. "na" unassigns a device that has an address. Anything else is rejected.
            // e.Cancel keeps the cell in edit when the send fails or times out. Example: typing 12
            // over 5 calls PerformSetAddress(row, 12, true).
            if (e.ColumnIndex == 0 && dgv_scanList.IsCurrentCellInEditMode == true)
            {
                string oldvalue = dgv_scanList[e.ColumnIndex, e.RowIndex].Value.ToString();
                int newValue;
                //Validate number
                if (Int32.TryParse(e.FormattedValue.ToString(), out newValue))
                {
                    //Validate Address availability
                    if (JalvirixDali.CheckIfValidAddress(_scannedDevices[_selectedPort], newValue, e.RowIndex))
                    {
                        if (oldvalue != newValue.ToString())
                        {
                            e.Cancel = !PerformSetAddress(e.RowIndex, newValue, true);
                        }
                    }
                    else
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_invalidAddressUsed, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                }
                else
                {
                    //Unassign Address ('na')
                    if (e.FormattedValue.ToString() == "na")
                    {
                        if (_scannedDevices[_selectedPort][e.RowIndex].shortAddr != -1)
                        {
                            e.Cancel = !PerformSetAddress(e.RowIndex, -1, true);
                        }
                    }
                    else
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.msg_cms_invalidAddressUsed, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                }
            }
        }

        private void dgv_ecgList_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // The ECG addresses are turned into temporary scanned entries so that
            // CheckIfValidAddress can judge the typed value. No request is sent and nothing is
            // written here; the check either accepts the value or keeps the cell in edit.
            if (e.ColumnIndex == 1 && dgv_ecgList.IsCurrentCellInEditMode == true)
            {
                // The old value is read from the ECG grid.
                string oldvalue = dgv_ecgList[e.ColumnIndex, e.RowIndex].Value.ToString();
                int newValue;
                //Validate number
                if (Int32.TryParse(e.FormattedValue.ToString(), out newValue))
                {
                    //Validate Address availability
                    if (!JalvirixDali.CheckIfValidAddress(_portList[_selectedPort].ecgList.Select(x => new DaliScannedEcg { shortAddr = x.addr }).ToList(), newValue, e.RowIndex))
                    {
                        e.Cancel = true;
                    }
                }
                else{
                    e.Cancel = true;
                }
            }
        }

        private void dgv_ecgList_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Only selection changes matter. Rows past the end of the ECG list are ignored. Link
            // stays enabled only while exactly one ECG is selected. The scan grid's handler also
            // sets this button, and the latest change wins.
            if (e.StateChanged != DataGridViewElementStates.Selected)
                return;

            int ecgIndex = e.Row.Index;
            if(_portList[_selectedPort].ecgList.Count <= ecgIndex)
                return;

            if (dgv_ecgList.SelectedRows.Count == 1){
                SetControlProperties(b_link, true, true);
            }
            else{
                SetControlProperties(b_link, false, true);
            }
        }

        private void dgv_scanList_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Linked devices are deselected at once, so they can never take part in a link or an
            // address batch. The buttons then follow the selection count: none turns all four off;
            // one enables Link; more disables Link. Multi-link and the address batches are enabled
            // unless a scan is running.
            if (e.StateChanged != DataGridViewElementStates.Selected)
                return;

            int scanIndex = e.Row.Index; // from View
            if (_scannedDevices[_selectedPort].Count <= scanIndex)
                return;

            // Not selectable if the type is already set and added to ECG list
            if (_scannedDevices[_selectedPort][scanIndex].shortAddr != -1)
            {
                if (_portList[_selectedPort].ecgList.FindIndex(x => x.addr == _scannedDevices[_selectedPort][scanIndex].shortAddr) != -1)
                {
                    e.Row.Selected = false;
                }
            }

            // ControlScannedList
            if (dgv_scanList.SelectedRows.Count == 0)
            {
                SetControlProperties(b_link, false, true);
                SetControlProperties(b_linkMulti, false, true);
                SetControlProperties(b_deleteAddrAll, false, true);
                SetControlProperties(b_addrAll, false, true); ;
            }
            else if (dgv_scanList.SelectedRows.Count == 1)
            {
                SetControlProperties(b_link, true, true);
                if (!_daliComm.IsScanning())
                {
                    SetControlProperties(b_linkMulti, true, true);
                    SetControlProperties(b_deleteAddrAll, true, true);
                    SetControlProperties(b_addrAll, true, true);
                }
            }
            else
            {
                SetControlProperties(b_link, false, true);
                if (!_daliComm.IsScanning())
                {
                    SetControlProperties(b_linkMulti, true, true);
                    SetControlProperties(b_deleteAddrAll, true, true);
                    SetControlProperties(b_addrAll, true, true);
                }
            }
        }

        private void dgv_scanList_Scroll(object sender, ScrollEventArgs e)
        {
            // DoEvents in the batch loops lets scroll events arrive mid-batch. The hint shows only
            // while an address batch runs, and is cleared afterwards only if it is still the label
            // text.
            if (_isSetAddress)
            {
                l_statusScan.Text = "Please, release scroll button...";
                return;
            }
            else
            {
                if (l_statusScan.Text == "Please, release scroll button...")
                    l_statusScan.Text = "";
            }
        }

        private void dgv_ecgList_Scroll(object sender, ScrollEventArgs e)
        {
            // Same as the scan grid's scroll handler, driven by the configuration batch flag.
            if (_isSetGetConfig)
            {
                l_statusECG.Text = "Please, release scroll button...";
                return;
            }
            else
            {
                if (l_statusECG.Text == "Please, release scroll button...")
                    l_statusECG.Text = "";
            }
        }
        #endregion
        private void b_save_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which does the comm cleanup for both Save and Cancel.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        private void frmDiscoverDALI_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close path, including the title bar. A running scan is stopped and its
            // results are dropped. The handlers are then removed, which also stops comms, and the
            // traffic settings saved at Load are restored.
            if (_daliComm.IsScanning())
                PerformStopScan();
            DeleteHandlers();
            EnableDisableComms(false);
        }

    }
}
