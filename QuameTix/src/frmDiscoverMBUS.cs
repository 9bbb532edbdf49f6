/*
 * Runs an M-Bus discovery dialog: it sends text commands over a SelroTor link, parses the device's
 * line-based replies, and lets the user pick which found meters and registers to keep. A scan
 * sends one BUSSCAN command per checked baudrate, lowest first, and InfoReceived routes each reply
 * line by the startScan/isScanning and startDiscover/isDiscovering flags. When the last baudrate's
 * scan ends, each found meter gets a DISCOVER command in turn, and its register lines are
 * collected into _tempRegisters. The meter list and register grid edit enabled flags, and
 * SaveChanges copies what is enabled into _mbusDevices and _savedRegisters for the caller to read
 * after an OK result. Control updates go through helpers that marshal to the UI thread when
 * InvokeRequired, because WaitConnection runs on a background thread.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Forms;

namespace QuameTix
{
    public partial class frmDiscoverMBUS : MetroForm
    {
        #region Variables

        /// <summary>
        /// Link to the device: commands go out through SendString, and replies come back through
        /// its NewCommMessage event, handled by InfoReceived.
        /// </summary>
        SelroTor _mComm;

        int _baudrate;
        /// <summary>
        /// Inter-frame time sent as a field of every BUSSCAN and DISCOVER command; the
        /// advanced-parameters dialog can replace it.
        /// </summary>
        int _tInterFrame;

        /// <summary>
        /// Sent as 1 or 0 in the last field of the secondary-mode BUSSCAN command only.
        /// </summary>
        bool _deepScan = false;        
        /// <summary>
        /// Per-baudrate timeouts, indexed by JalvirixMBUS.GetBaudrateIndex and not by position in
        /// _selectedBaudrates.
        /// </summary>
        List<int> _timeouts;
        /// <summary>
        /// Baudrates to scan, filled by MountBaudratesArray in ascending order from 300 to 9600.
        /// </summary>
        List<int> _selectedBaudrates;

        /// <summary>
        /// Chooses which reset subcode value SendDiscoveryStart appends to each DISCOVER command;
        /// set from the advanced-parameters dialog.
        /// </summary>
        bool _enableResetSubCode = true;

        /// <summary>
        /// startScan and startDiscover mean a command was sent and its OK/ERR reply is awaited;
        /// isScanning and isDiscovering mean the device accepted it and result lines are being
        /// parsed; isSavingRegister keeps ParseScannedRegister calls from overlapping.
        /// </summary>
        bool isScanning, startScan, isDiscovering, startDiscover, isSavingRegister;
        /// <summary>
        /// During scanning currentBaudrateIndex is a position in _selectedBaudrates;
        /// SendDiscoveryStart overwrites it with a JalvirixMBUS baud table index, which
        /// ParseScannedRegister maps back with GetBaudrateFromIndex. currentDiscoveringMeter is the
        /// _scannedMeters index being discovered.
        /// </summary>
        int currentBaudrateIndex, currentDiscoveringMeter;
        MBUSScanMode scanMode;
        /// <summary>
        /// A meter or register limit of zero or less means SaveChanges checks no limit for it.
        /// </summary>
        int lineReceived, _meterLimits, _regLimits, _resetSubCode = 80;
        /// <summary>
        /// Background thread running WaitConnection after each scan start.
        /// </summary>
        Thread scanningTimeout;

        /// <summary>
        /// Meters found by the scan. ParseScannedMeter appends each new meter to this list and to
        /// clb_meters together, so index i here matches item i in the list box.
        /// </summary>
        public List<MBUSScannedMeter> _scannedMeters;
        /// <summary>
        /// Registers from discovery; meterIndex points into _scannedMeters, or is -1 when no
        /// scanned meter matched the reply.
        /// </summary>
        public List<MBUSRegister> _tempRegisters;
        /// <summary>
        /// Registers kept by SaveChanges; here meterIndex points into _mbusDevices instead.
        /// </summary>
        public List<MBUSRegister> _savedRegisters;
        public List<MBUSDevice> _mbusDevices;
        /// <summary>
        /// Set by SaveChanges: 0 for replace signals, 1 for replace, 2 for add, following the save
        /// radio buttons.
        /// </summary>
        public int exportMode;
        JalvirixProject _myProject;
        #endregion

        #region Init
        /// <summary>
        /// Stores the link, limits and timing, takes the default timeouts, builds the controls,
        /// then subscribes to the link's message and connection-loss events; the FormClosed handler
        /// removes both subscriptions so a closed form stops receiving replies.
        /// </summary>
        public frmDiscoverMBUS(SelroTor mComm, int meterLimit, int regLimits, int baudRate, int timeInterFrame, JalvirixProject myProject)
        {
            _mComm = mComm;
            _meterLimits = meterLimit;
            _regLimits = regLimits;
            _baudrate = baudRate;
            _tInterFrame = timeInterFrame;
            _timeouts = JalvirixMBUS.GetDefaultTimeouts();
            _myProject = myProject;
            _resetSubCode = 80;

            InitializeComponent();
            // Tab order is computed over existing controls, so it must run after
            // InitializeComponent has created them.
            var orderManager = new TabOrderManager(this);
            orderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            _mComm.NewCommMessage += InfoReceived;
            _mComm.ConnectionLoss += CommLossConnection;
            this.FormClosed += (sender, args) =>
            {
                _mComm.NewCommMessage -= InfoReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
            };
            _scannedMeters = new List<MBUSScannedMeter>();

            this.dgv_registers.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

            SetCustomTooltips();

            JalvirixAnalytics.TrackScreen(Name);

            SetOEMResources();
        }
        /// <summary>
        /// Uses the OEM corporate colour as the highlight for selected register rows.
        /// </summary>
        private void SetOEMResources()
        {
            this.dgv_registers.RowsDefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
            this.dgv_registers.DefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
        }
        private void SetCustomTooltips()
        {
            this.tt_scanMBUS.SetToolTip(this.rb_primary, Resources.tooltip_mbusScan_rb_primary);
            this.tt_scanMBUS.SetToolTip(this.rb_secondary, Resources.tooltip_mbusScan_rb_primary);
            this.tt_scanMBUS.SetToolTip(this.rb_singleAddress, Resources.tooltip_mbusScan_rb_primary);
            this.tt_scanMBUS.SetToolTip(this.nb_startRange, Resources.tooltip_mbusScan_nb_startRange);
            this.tt_scanMBUS.SetToolTip(this.nb_endRange, Resources.tooltip_mbusScan_nb_endRange);
            this.tt_scanMBUS.SetToolTip(this.cb_baudrate300, Resources.tooltip_mbusScan_cb_baudrate);
            this.tt_scanMBUS.SetToolTip(this.cb_baudrate600, Resources.tooltip_mbusScan_cb_baudrate);
            this.tt_scanMBUS.SetToolTip(this.cb_baudrate1200, Resources.tooltip_mbusScan_cb_baudrate);
            this.tt_scanMBUS.SetToolTip(this.cb_baudrate2400, Resources.tooltip_mbusScan_cb_baudrate);
            this.tt_scanMBUS.SetToolTip(this.cb_baudrate4800, Resources.tooltip_mbusScan_cb_baudrate);
            this.tt_scanMBUS.SetToolTip(this.cb_baudrate9600, Resources.tooltip_mbusScan_cb_baudrate);
            this.tt_scanMBUS.SetToolTip(this.b_advParams, Resources.tooltip_mbusScan_b_advParams);
            this.tt_scanMBUS.SetToolTip(this.b_scanStart, Resources.tooltip_mbusScan_b_scanStart);
            this.tt_scanMBUS.SetToolTip(this.b_scanStop, Resources.tooltip_mbusScan_b_scanStop);
            this.tt_scanMBUS.SetToolTip(this.b_exportFile, Resources.tooltip_mbusScan_b_exportFile);
            this.tt_scanMBUS.SetToolTip(this.rb_saveReplaceSignals, Resources.tooltip_mbusScan_rb_saveReplaceSignals);
            this.tt_scanMBUS.SetToolTip(this.rb_saveReplace, Resources.tooltip_mbusScan_rb_saveReplace);
            this.tt_scanMBUS.SetToolTip(this.rb_saveAdd, Resources.tooltip_mbusScan_rb_saveAdd);
            this.tt_scanMBUS.SetToolTip(this.b_save, Resources.tooltip_b_save);
            this.tt_scanMBUS.SetToolTip(this.b_cancel, Resources.tooltip_b_cancel);
        }
        #endregion
        #region Controls help-funcs
        /// <summary>
        /// Sets a label's text from any thread: off the UI thread it re-enters itself through
        /// Invoke, on it it sets the text and forces an immediate repaint with Update. The other
        /// helpers in this region follow the same pattern.
        /// </summary>
        private void SetTextInLabel(Label l, string text)
        {
            if (l.InvokeRequired)
            {
                var d = new SetTextInLabelCallback(SetTextInLabel);
                Invoke(d, new object[] { l, text });
            }
            else
            {
                l.Text = text;
                l.Update();
            }
        }      
        /// <summary>
        /// Switches the bar to marquee style; StartDiscover calls it once the per-baudrate
        /// percentage scan is over.
        /// </summary>
        public void StartMarqueeProgressBar(MetroFramework.Controls.MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                var d = new StartMarqueeProgressBarCallback(StartMarqueeProgressBar);
                Invoke(d, new object[] { pb });
            }
            else
            {
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.Value = 20;
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.MarqueeAnimationSpeed = 300;
                pb.Enabled = true;
                pb.Update();
            }
        }
        /// <summary>
        /// Besides the bar, refreshes the status text with the baudrate being scanned and the
        /// percentage label; any exception is logged instead of propagating into the reply handler.
        /// </summary>
        private void SetProgressBarValue(MetroFramework.Controls.MetroProgressBar pb, int value)
        {
            try
            {
                if (pb.InvokeRequired)
                {
                    var d = new SetProgressBarValueCallback(SetProgressBarValue);
                    Invoke(d, new object[] { pb, value });
                }
                else
                {
                    l_scanInfo.Text = "Scanning... (" + _selectedBaudrates[currentBaudrateIndex] + " bps)";
                    pb.Value = value;
                    l_percentScan.Text = value.ToString() + " %";
                }
            }
            catch(Exception exception)
            {
                JalvirixLog.WriteError(exception);
            }
            
        }
        /// <summary>
        /// Applies colour, enabled and visible together on the UI thread; callers mostly pass the
        /// control's current BackColor so only the other two change.
        /// </summary>
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                var d = new SetControlPropertiesCallback(SetControlProperties);
                Invoke(d, new object[] { ctrl, backColor, enabled, visible});
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled =  enabled;
                ctrl.Visible = visible;
            }
        }
        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
        {
            if (dgv.InvokeRequired)
            {
                var d = new AddRowInDataGridViewCallback(AddRowInDataGridView);
                Invoke(d, new object[] { dgv, dgvRow });
            }
            else
            {
                dgv.Rows.Add(dgvRow);
            }
        }
        /// <summary>
        /// Adds a named item with its check state; ParseScannedMeter passes enabled true, so new
        /// meters appear checked.
        /// </summary>
        public void AddItemInListbox(string item, bool enabled, CheckedListBox clb)
        {
            if (clb.InvokeRequired)
            {
                var d = new AddItemInListboxCallback(AddItemInListbox);
                Invoke(d, new object[] { item, enabled, clb});
            }
            else
            {
                clb.Items.Add(item, enabled);
            }
        }
        /// <summary>
        /// Selecting index 0 raises SelectedIndexChanged, which loads that meter's details and
        /// registers; an empty list is left without a selection.
        /// </summary>
        public void SelectFirstItem(CheckedListBox clb)
        {
            if (clb.InvokeRequired)
            {
                var d = new SelectFirstItemCallback(SelectFirstItem);
                Invoke(d, new object[] { clb });
            }
            else
            {
                if (clb.Items.Count > 0)
                {
                    clb.SelectedIndex = 0;
                }
            }
        }
        #endregion

        #region Start Scan
        /// <summary>
        /// Resets the previous results, collects the checked baudrates and scan mode, sends the
        /// first BUSSCAN and sets startScan so InfoReceived waits for its acknowledgement. With no
        /// baudrate checked it shows a message and sends nothing. The watchdog thread started last
        /// stops the scan if no OK has arrived after about half a second.
        /// </summary>
        private void b_scanStart_Click(object sender, EventArgs e)
        {
            ClearControls();
            _scannedMeters.Clear();
            _tempRegisters = new List<MBUSRegister>();

            _selectedBaudrates = new List<int>();
            currentBaudrateIndex = 0;

            // Must run after the list is re-created and the index reset, since it only appends.
            MountBaudratesArray();
           

            if (this.rb_primary.Checked)
            {
                scanMode = MBUSScanMode.PRIMARY;
            }
            else if (this.rb_secondary.Checked)
            {
                scanMode = MBUSScanMode.SECONDARY;
            }
            else
            {
                scanMode = MBUSScanMode.TEST;
            }


            if (_selectedBaudrates.Count == 0)
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Select a baudrate", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            startScan = true;
            l_percentScan.Text = "0 %";
            l_scanInfo.Text = "Initializing Scan";
            pb_scan.Value = 0;

            // currentBaudrateIndex is 0 here, so the lowest checked baudrate is scanned first;
            // with 2400 and 9600 checked, that is 2400.
            StartScanAtBaudrate(_selectedBaudrates[currentBaudrateIndex]);

            // Runs after the command is sent; disables Start and Save and enables Stop.
            ArrangeControls(true);

            scanningTimeout = new Thread(WaitConnection);
            scanningTimeout.IsBackground = true;
            scanningTimeout.Start();
        }

        /// <summary>
        /// Reads the mode from the radio buttons again rather than from scanMode; with none
        /// checked, nothing is sent.
        /// </summary>
        private void StartScanAtBaudrate(int baudrate)
        {
            if (rb_primary.Checked)
            {
                SendBuscanStart(MBUSScanMode.PRIMARY, baudrate);
            }
            else if (rb_secondary.Checked)
            {
                SendBuscanStart(MBUSScanMode.SECONDARY, baudrate);
            }
            else if (rb_singleAddress.Checked)
            {
                SendBuscanStart(MBUSScanMode.TEST, baudrate);
            }
        }
        #endregion      

        #region M-BUS General Functions
        /// <summary>
        /// The order of these checks fixes the scan order, lowest baudrate first.
        /// </summary>
        private void MountBaudratesArray()
        {
            if (cb_baudrate300.Checked)
            {
                _selectedBaudrates.Add(300);
            }
            if (cb_baudrate600.Checked)
            {
                _selectedBaudrates.Add(600);
            }
            if (cb_baudrate1200.Checked)
            {
                _selectedBaudrates.Add(1200);
            }
            if (cb_baudrate2400.Checked)
            {
                _selectedBaudrates.Add(2400);
            }
            if (cb_baudrate4800.Checked)
            {
                _selectedBaudrates.Add(4800);
            }
            if (cb_baudrate9600.Checked)
            {
                _selectedBaudrates.Add(9600);
            }
        }

        /// <summary>
        /// Builds the BUSSCAN command text. Primary mode sends the address range from the two
        /// number boxes, e.g. start 0, end 250 at 2400 bps gives "1MU:CMD:BUSSCAN,P,0,250,2400,"
        /// followed by timeout and inter-frame time. Secondary mode adds the deep-scan flag; test
        /// mode sends only baudrate and timing. The timeout is looked up by the baudrate's table
        /// index.
        /// </summary>
        private void SendBuscanStart(MBUSScanMode scanMode, int baudrate)
        {
            string baudString;
            int baudIndex;

            baudIndex = JalvirixMBUS.GetBaudrateIndex(baudrate);
            baudString = baudrate.ToString();
            
            string timeout = _timeouts[baudIndex].ToString();
            string tInterframe = _tInterFrame.ToString();
            int deepScanValue = (_deepScan) ? 1 : 0;

            switch (scanMode)
            {
                case MBUSScanMode.PRIMARY:
                    _mComm.SendString("1MU:CMD:BUSSCAN,P," + nb_startRange.Value.ToString() + "," + nb_endRange.Value.ToString() + "," + baudString + "," + timeout + "," + tInterframe, true);
                    break;
                case MBUSScanMode.SECONDARY:
                    _mComm.SendString("1MU:CMD:BUSSCAN,S," + baudString + "," + timeout + "," + tInterframe + "," + deepScanValue, true);
                    break;
                case MBUSScanMode.TEST:
                    _mComm.SendString("1MU:CMD:BUSSCAN,T," + baudString + "," + timeout + "," + tInterframe, true);
                    break;
            }
        }
        
        /// <summary>
        /// Builds the DISCOVER command for one scanned meter at the highest baudrate it answered
        /// on, so a meter found at 300 and 2400 is discovered at 2400. Primary and test modes
        /// address the meter by primary address; secondary mode sends identifier, manufacturer, and
        /// version and medium as uppercase hex, the base ParseScannedMeter read them in, so version
        /// 10 goes out as "A".
        /// </summary>
        private void SendDiscoveryStart(MBUSScanMode scanMode, int meterIndex)
        {
            // Use the highest baudrate found for this meter in the previous scan
            int baudrate = _scannedMeters[meterIndex].baudrates.Max();
            int baudIndex;
            string baudString;

            baudIndex = JalvirixMBUS.GetBaudrateIndex(baudrate);
            baudString = baudrate.ToString();
            // Replaces the scan-phase meaning of currentBaudrateIndex; ParseScannedRegister relies
            // on this table index to match register lines to meters.
            currentBaudrateIndex = baudIndex;
            string timeout = _timeouts[baudIndex].ToString();
            string tInterframe = _tInterFrame.ToString();
            int resetSubcode;
            // The advanced-parameters dialog toggles between the two subcode values sent in the
            // command's last field.
            if(_enableResetSubCode)
            {
                resetSubcode = 65534;
            }
            else
            {
                resetSubcode = 65535;
            }

            switch (scanMode)
            {
                case MBUSScanMode.PRIMARY:
                    _mComm.SendString("1MU:CMD:DISCOVER,P," + _scannedMeters[meterIndex].address + "," + baudString + "," + timeout + "," + tInterframe + "," + resetSubcode, true);
                    break;
                case MBUSScanMode.SECONDARY:
                    _mComm.SendString("1MU:CMD:DISCOVER,S," + _scannedMeters[meterIndex].identifier + "," + _scannedMeters[meterIndex].man + "," + _scannedMeters[meterIndex].version.ToString("X") + "," + _scannedMeters[meterIndex].medium.ToString("X") + "," + baudString + "," + timeout + "," + tInterframe + "," + resetSubcode, true);
                    break;
                case MBUSScanMode.TEST:
                    _mComm.SendString("1MU:CMD:DISCOVER,P," + _scannedMeters[meterIndex].address + "," + baudString + "," + timeout + "," + tInterframe + "," + resetSubcode, true);
                    break;
            }
        }
        #endregion

        #region Clear Controls 
        /// <summary>
        /// Empties the meter list, register grid and detail boxes, and disables export and save
        /// until new results are loaded.
        /// </summary>
        private void ClearControls()
        {
            dgv_registers.Rows.Clear();
            clb_meters.Items.Clear();
            clb_meters.Enabled = false;
            tb_addressMeter.Text = "";
            tb_serialMeter.Text = "";
            tb_manufacturerMeter.Text = "";
            tb_versionMeter.Text = "";
            tb_mediumMeter.Text = "";
            b_exportFile.Enabled = false;
            b_save.Enabled = false;

        }
        #endregion

        #region Disconnection and timeouts
        /// <summary>
        /// Watchdog: if the device has not acknowledged BUSSCAN within 500 ms, isScanning is still
        /// false and the scan is stopped. It runs on a background thread, which is why StopScanning
        /// touches controls only through Invoke.
        /// </summary>
        private void WaitConnection()
        {
            Thread.Sleep(500);
            if (!isScanning)
            {
                StopScanning();
            }
        }
        /// <summary>
        /// The sender's text is the message to show; empty text skips the box, and the link is
        /// disconnected in either case.
        /// </summary>
        private void CommLossConnection(object sender, EventArgs e)
        {
            string msg = sender.ToString();
            if (msg != "")
            {
                Invoke(new Action(() => {
                    var s = MetroMessageBox.Show(this, msg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                }));
            }
            if (_mComm != null)
            {
                _mComm.Disconnect();
            }
        }
        #endregion

        #region Command Control
        /// <summary>
        /// Clears isScanning, tells the device to stop, restores the idle controls and shows
        /// whatever meters were found so far, selecting the first.
        /// </summary>
        private void StopScanning()
        {
            isScanning = false;
            _mComm.SendString("1MU:CMD:STOPBUSSCAN", true);
            ArrangeControls(false);
            Invoke(new MethodInvoker(() =>
            {
                LoadMetersInListBox();
            }));
        }

        /// <summary>
        /// Counterpart of StopScanning for discovery; the meter list is not reloaded here.
        /// </summary>
        private void StopDiscovering()
        {

            isDiscovering = false;
            _mComm.SendString("1MU:CMD:STOPDISCOVER", true);
            ArrangeControls(false);
        }

        /// <summary>
        /// True gives the scanning layout with only Stop enabled. False gives the idle layout: Save
        /// is enabled only when the grid has rows, and the progress bar and its two labels are
        /// hidden.
        /// </summary>
        private void ArrangeControls(bool scan)
        {
            if (scan)
            {
                SetControlProperties(b_save, this.b_save.BackColor, false, true);
                SetControlProperties(b_scanStart, this.b_scanStart.BackColor, false, true);
                SetControlProperties(b_scanStop, this.b_scanStop.BackColor, true, true);
                return;
            }
            if (dgv_registers.Rows.Count > 0)
            {
                SetControlProperties(b_save, this.b_save.BackColor, true, true);
            }
            SetControlProperties(b_scanStart, this.b_scanStart.BackColor, true, true);
            SetControlProperties(b_scanStop, this.b_scanStop.BackColor, false, true);
            SetControlProperties(pb_scan, this.pb_scan.BackColor, false, false);
            SetControlProperties(l_percentScan, this.pb_scan.BackColor, false, false);
            SetControlProperties(l_scanInfo, this.pb_scan.BackColor, false, false);
        }

        /// <summary>
        /// Reply handler. One message may carry several lines, so it is split on CRLF and each line
        /// is tested against every stage in turn: scan acknowledgement, found meters, progress,
        /// scan end, discovery acknowledgement, registers, discovery end. A scan end moves to the
        /// next checked baudrate; after the last one, discovery starts at meter 0 if any meter was
        /// found, otherwise the controls return to idle.
        /// </summary>
        private void InfoReceived(object s, EventArgs e)
        {
            var parsedStrings = Regex.Split(s.ToString(), "\r\n");

            foreach (string line in parsedStrings)
            {
                // StartScanning sets isScanning, so later lines in the same message are already
                // parsed as scan results.
                if (startScan && line.Contains("1MU:CMD:OK"))
                {
                    StartScanning();
                    startScan = false;
                }
                else if(startScan && line.Contains("1MU:CMD:ERR"))
                {
                    Invoke(new Action(() => { MetroMessageBox.Show(Application.OpenForms[0], Resources.message_fj_scanInitFail, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }));
                    StopScanning();
                }
                
                if (isScanning && line.Contains("CMD:BUSSCAN:TYPE"))
                {
                    ParseScannedMeter(line);
                }

                if (line.Contains("1MU:CMD:BUSSCAN:STATUS"))
                {
                    UpdateScanProgressBar(line);
                }
                if (isScanning && line.Contains("CMD:BUSSCAN:END"))
                {
                    // With 300, 2400 and 9600 checked, the ends at positions 0 and 1 start the
                    // next scan, and the end at position 2 starts discovery.
                    if (currentBaudrateIndex < _selectedBaudrates.Count - 1)
                    {
                        currentBaudrateIndex++;
                        StartScanAtBaudrate(_selectedBaudrates[currentBaudrateIndex]);
                    }
                    else
                    {
                        isScanning = false;
                        startScan = false;
                        if (StartDiscover())
                        {
                            // Set before the command goes out so that its OK or ERR line is
                            // matched by the checks below.
                            startDiscover = true;
                            DiscoverThisMeter(currentDiscoveringMeter);
                        }
                        else
                        {
                            ArrangeControls(false);
                        }
                    }
                }

                if (startDiscover && line.Contains("1MU:CMD:OK"))
                {
                    startDiscover = false;
                    isDiscovering = true;
                }
                else if (startDiscover && line.Contains("1MU:CMD:ERR"))
                {
                    Invoke(new Action(() => { MetroMessageBox.Show(Application.OpenForms[0], Resources.message_fj_scanInitFail, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }));
                    StopDiscovering();
                }

                if (isDiscovering && line.Contains("CMD:DISCOVER:TYPE"))
                {
                    ParseScannedRegister(line);
                }
        
                if (isDiscovering && line.Contains("CMD:DISCOVER:END"))
                {
                    // Gives a register parse still in progress time to finish before the meter
                    // index moves on.
                    if(isSavingRegister)
                    {
                        Thread.Sleep(100);
                    }
                    if (currentDiscoveringMeter == _scannedMeters.Count - 1)
                    {
                        isDiscovering = false;
                        ArrangeControls(false);
                        _tempRegisters = _tempRegisters.OrderBy(x => x.meterIndex).OrderBy(x => x.regNum).ToList();
                        Invoke(new MethodInvoker(() =>
                        {
                            LoadMetersInListBox();
                        }));
                        // Save is enabled only when at least one meter was found.
                        if(_scannedMeters.Count > 0)
                            SetControlProperties(this.b_save, this.b_save.BackColor, true, true);
                        SetTextInLabel(this.l_scanInfo, "Scan Finished");
                    }
                    else
                    {
                        currentDiscoveringMeter++;
                        DiscoverThisMeter(currentDiscoveringMeter);
                    }
                }
            }
        }

        

            /// <summary>
            /// Takes the text after the first '=' and drops its final character before parsing, so
            /// a value part of "45%" gives 45.
            /// </summary>
            private void UpdateScanProgressBar(string line)
        {
            string strvalue = line.Split('=')[1];
            int value = Convert.ToInt32(strvalue.Substring(0, strvalue.Length - 1));
            SetProgressBarValue(pb_scan, value);
        }


        #endregion

        #region SCAN AND DISCOVER PROCESS        
        /// <summary>
        /// The 200 ms pause comes before each DISCOVER command, including the first one after the
        /// scan ends.
        /// </summary>
        private void DiscoverThisMeter(int meterIndex)
        {
            Thread.Sleep(200);
            SendDiscoveryStart(scanMode, meterIndex);
        }
        /// <summary>
        /// Called on the scan's OK; from here scan-result lines are parsed and the percentage
        /// display is shown.
        /// </summary>
        private void StartScanning()
        {
            isScanning = true;
            SetControlProperties(pb_scan, this.pb_scan.BackColor, true, true);
            SetControlProperties(l_percentScan, this.pb_scan.BackColor, true, true);
            SetControlProperties(l_scanInfo, this.l_scanInfo.BackColor, true, true);
        }
        /// <summary>
        /// Returns false with nothing changed when the scan found no meters; otherwise shows the
        /// bar in marquee style and sets meter 0 as the first to discover. isDiscovering is set
        /// here, before the device acknowledges.
        /// </summary>
        private bool StartDiscover()
        {
            if (_scannedMeters.Count > 0)
            {
                isDiscovering = true;
                SetControlProperties(pb_scan, this.pb_scan.BackColor, true, true);
                SetControlProperties(l_percentScan, this.pb_scan.BackColor, true, true);
                StartMarqueeProgressBar(pb_scan);
                currentDiscoveringMeter = 0;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region SCAN Parse Response Functions
        /// <summary>
        /// Reads one scan result line split on ':', with address, identifier, manufacturer, version
        /// and medium in fields 4 to 8; version and medium are hex, so "0A" becomes 10. An
        /// identifier above 99999999 is stored as 0. A meter already found at another baudrate only
        /// gains this baudrate; a new one is appended to _scannedMeters and, checked, to
        /// clb_meters, named by its position, e.g. "Device 0" for the first.
        /// </summary>
        private void ParseScannedMeter(string line)
        {
            MBUSScannedMeter newMeter = new MBUSScannedMeter();
            string[] parsedString = line.Split(':');


            newMeter.address = Convert.ToInt32(JalvirixUtils.ParseParameter(parsedString[4]));
            newMeter.identifier = Convert.ToInt32(JalvirixUtils.ParseParameter(parsedString[5]));

            if(newMeter.identifier > 99999999)
            {
                newMeter.identifier = 0;
            }
            newMeter.man = JalvirixUtils.ParseParameter(parsedString[6]);
            newMeter.version = Convert.ToInt32(JalvirixUtils.ParseParameter(parsedString[7]), 16);
            newMeter.medium = Convert.ToInt32(JalvirixUtils.ParseParameter(parsedString[8].Trim('\n')), 16);
            newMeter.name = "Device " + this._scannedMeters.Count;
            newMeter.enabled = true;
            newMeter.baudrates = new List<int>();

            if (!newMeter.baudrates.Contains(_selectedBaudrates[currentBaudrateIndex]))
            {
                newMeter.baudrates.Add(_selectedBaudrates[currentBaudrateIndex]);
            }

            // JalvirixMBUS.RepeatedMeter returns the index of the matching meter, or -1 when there
            // is none.
            if (JalvirixMBUS.RepeatedMeter(_scannedMeters, newMeter) != -1)
            {
                int index = JalvirixMBUS.RepeatedMeter(_scannedMeters, newMeter);
                MBUSScannedMeter sm = _scannedMeters[index];
                // Add last found baudrate to the compatible list
                if (!_scannedMeters[index].baudrates.Contains(newMeter.baudrates[0]))
                {
                    sm.baudrates.Add(newMeter.baudrates[0]);
                }
                // Written back so the list entry holds the updated copy.
                _scannedMeters[index] = sm;
            }
            else
            {
                _scannedMeters.Add(newMeter);
                AddItemInListbox(newMeter.name, newMeter.enabled, clb_meters);
            }
        }
        /// <summary>
        /// Reads one register line: meter fields 4 to 8 as in ParseScannedMeter, then register
        /// number, description, scale and units in fields 9 to 12. Only one call proceeds at a
        /// time; others wait in 50 ms steps on isSavingRegister. The owning meter is found by
        /// address plus the baudrate being discovered in primary and test modes, or by
        /// manufacturer, version, identifier and medium in secondary mode; with no match meterIndex
        /// is -1 and the register is never shown in the grid or saved.
        /// </summary>
        private void ParseScannedRegister(string line)
        {
            lineReceived++;
            while(isSavingRegister)
            {
                Thread.Sleep(50);
            }
            isSavingRegister = true;
            MBUSRegister newRegister = new MBUSRegister();
            string[] parsedString = line.Split(':');
            int meterAddress = -1;
            string meterManufacturer = "";
            int meterVersion = -1;
            int meterIdentifier = -1;
            int meterMedium = -1;

            meterAddress = Convert.ToInt32(JalvirixUtils.ParseParameter(parsedString[4]));
            meterIdentifier = Convert.ToInt32(JalvirixUtils.ParseParameter(parsedString[5]));
            meterManufacturer = JalvirixUtils.ParseParameter(parsedString[6]);
            meterVersion = Convert.ToInt32(JalvirixUtils.ParseParameter(parsedString[7]), 16);
            meterMedium = Convert.ToInt32(JalvirixUtils.ParseParameter(parsedString[8]), 16);
            newRegister.regNum = Convert.ToInt32(JalvirixUtils.ParseParameter(parsedString[9]));
            newRegister.description = JalvirixUtils.ParseParameter(parsedString[10]);
            newRegister.scale = JalvirixUtils.ParseParameter(parsedString[11]);
            newRegister.units = JalvirixUtils.ParseParameter(parsedString[12].Trim('\n'));
            newRegister.enabled = true;



            if (scanMode == MBUSScanMode.PRIMARY || scanMode == MBUSScanMode.TEST)
            {
                // Uses the baud table index set by SendDiscoveryStart, which is the meter's
                // highest found baudrate.
                newRegister.meterIndex = _scannedMeters.FindIndex(x => x.address == meterAddress && x.baudrates.Contains<int>(JalvirixMBUS.GetBaudrateFromIndex(currentBaudrateIndex)));
            }
            else
            {
                newRegister.meterIndex = _scannedMeters.FindIndex(x => x.man == meterManufacturer && x.version == meterVersion && x.identifier == meterIdentifier && x.medium == meterMedium);
            }
            _tempRegisters.Add(newRegister);
            isSavingRegister = false;
        }

        

        #endregion
        #region Save and Cancel
        /// <summary>
        /// While a scan or discovery runs, asks before stopping it; answering No keeps the form
        /// open. Otherwise drops the results so the caller reads null, unsubscribes from replies
        /// and closes with Cancel.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            if (isScanning)
            {
                if (MetroMessageBox.Show(this, Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    StopScanning();
                }
                else
                {
                    return;
                }
            }
            else if (isDiscovering)
            {
                if (MetroMessageBox.Show(this, Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    StopDiscovering();
                }
                else
                {
                    return;
                }
            }
            _scannedMeters = null;
            _mbusDevices = null;
            _mComm.NewCommMessage -= InfoReceived;
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Closes with OK only when SaveChanges accepts the selection; otherwise the form stays
        /// open after its message.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            if(SaveChanges())
            {
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        /// <summary>
        /// Maps the save radio buttons to exportMode, then copies each enabled meter into a new
        /// MBUSDevice named "Meter_" plus its address, with its enabled registers re-pointed to
        /// that device's index in _mbusDevices; if meter 0 is unchecked and meter 1 checked, meter
        /// 1's registers get meterIndex 0. Going over a positive meter or register limit shows an
        /// error and returns false. Enabled meters found at different baudrates, e.g. one at 2400
        /// and one at 9600, only raise a warning.
        /// </summary>
        private bool SaveChanges()
        {
            _mbusDevices = new List<MBUSDevice>();
            _savedRegisters = new List<MBUSRegister>();
            List<int> baudrates = new List<int>();

            if (rb_saveReplaceSignals.Checked)
            {
                exportMode = 0;
            }
            else if (rb_saveReplace.Checked)
            {
                exportMode = 1;
            }
            else
            {
                exportMode = 2;
            }

            for (int i = 0; i < _scannedMeters.Count; i++)
            {
                if (_scannedMeters[i].enabled)
                {
                    MBUSDevice newdev = new MBUSDevice();
                    newdev.enabled = true;
                    newdev.address = _scannedMeters[i].address;
                    newdev.identifier = _scannedMeters[i].identifier;
                    newdev.manufacturer = _scannedMeters[i].man;
                    newdev.softVersion = _scannedMeters[i].version;
                    newdev.medium = _scannedMeters[i].medium;
                    newdev.name = "Meter_" + _scannedMeters[i].address;
                    newdev.isPrimary = (scanMode != 0);

                    _mbusDevices.Add(newdev);

                    foreach (int baud in _scannedMeters[i].baudrates)
                    {
                        if (!baudrates.Contains(baud))
                        {
                            baudrates.Add(baud);
                        }
                    }
                    foreach (MBUSRegister reg in _tempRegisters)
                    {
                        if (reg.meterIndex == i && reg.enabled)
                        {
                            MBUSRegister r = reg;
                            r.meterIndex = _mbusDevices.Count - 1;
                            _savedRegisters.Add(r);
                        }
                    }
                }
            }
            if (_meterLimits > 0 && _mbusDevices.Count > _meterLimits)
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.error_maxIUAirUnits, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            else if (_regLimits > 0 && _savedRegisters.Count > _regLimits)
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.error_maxIUAirUnits, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            else
            {
                if (baudrates.Count > 1)
                {
                    MetroMessageBox.Show(this.TopLevelControl, Resources.warning_MBUSDifferentBaudrates, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                return true;
            }
        }

        #endregion
        #region Loads for Meter and registers                    
        private void clb_meters_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (clb_meters.SelectedIndex != -1)
            {
                LoadMeterInfo(clb_meters.SelectedIndex);
            }
        }
        /// <summary>
        /// Fills the detail boxes from _scannedMeters at the list index; found baudrates are joined
        /// with " / ", e.g. "2400 / 9600". Medium and version show in decimal here.
        /// </summary>
        private void LoadMeterInfo(int selectedIndex)
        {

            dgv_registers.Rows.Clear();
            tb_addressMeter.Text = _scannedMeters[selectedIndex].address.ToString();
            tb_manufacturerMeter.Text = _scannedMeters[selectedIndex].man;
            tb_mediumMeter.Text = _scannedMeters[selectedIndex].medium.ToString();
            tb_serialMeter.Text = _scannedMeters[selectedIndex].identifier.ToString();
            tb_versionMeter.Text = _scannedMeters[selectedIndex].version.ToString();
            l_foundBaudrates.Text = "";
            for (int i = 0; i < _scannedMeters[selectedIndex].baudrates.Count; i++)
            {
                l_foundBaudrates.Text += _scannedMeters[selectedIndex].baudrates[i].ToString();
                if (i < _scannedMeters[selectedIndex].baudrates.Count - 1)
                    l_foundBaudrates.Text += " / ";
            }

            b_exportFile.Enabled = true;

            LoadRegistersInTable(selectedIndex);
        }
        /// <summary>
        /// Adds a row for each register whose meterIndex is this meter, in _tempRegisters order.
        /// </summary>
        private void LoadRegistersInTable(int meterIndex)
        {
            foreach (MBUSRegister reg in _tempRegisters.Where(x => x.meterIndex == meterIndex).ToList<MBUSRegister>())
            {
                DataGridViewRow row = CreateRowFromRegister(reg);
                dgv_registers.Rows.Add(row);
            }
        }

        /// <summary>
        /// Cell order matches the grid columns: enabled check box, description, scale, units, and
        /// register number plus one, so register 0 shows as "1". dgv_registers_CellValueChanged
        /// reads the last column back and subtracts one.
        /// </summary>
        private DataGridViewRow CreateRowFromRegister(MBUSRegister reg)
        {
            DataGridViewRow newDataRow = new DataGridViewRow();
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            DataGridViewCell cell2 = new DataGridViewCheckBoxCell();
            cell2.Value = reg.enabled;
            newDataRow.Cells.Add(cell2);


            cell = new DataGridViewTextBoxCell();
            cell.Value = reg.description.ToString();
            newDataRow.Cells.Add(cell);

            cell = new DataGridViewTextBoxCell();
            cell.Value = reg.scale.ToString();
            newDataRow.Cells.Add(cell);

            cell = new DataGridViewTextBoxCell();
            cell.Value = reg.units.ToString();
            newDataRow.Cells.Add(cell);

            cell = new DataGridViewTextBoxCell();
            cell.Value = (reg.regNum + 1).ToString();
            newDataRow.Cells.Add(cell);


            return newDataRow;
        }

        /// <summary>
        /// Enables the list and selects its first item, which loads that meter's details.
        /// </summary>
        private void LoadMetersInListBox()
        {
            SetControlProperties(clb_meters, clb_meters.BackColor, true, true);
            SelectFirstItem(clb_meters);
        }

        /// <summary>
        /// CurrentValue is the state before the click, so the new enabled flag is its inverse:
        /// Checked before gives false. The flag is stored on the selected meter, not on e.Index.
        /// </summary>
        private void clb_meters_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Saves meter state
            int index = clb_meters.SelectedIndex;
            if (index != -1)
            {
                CheckState cs = e.CurrentValue;
                MBUSScannedMeter meter = _scannedMeters[index];
                meter.enabled = !(cs == CheckState.Checked);
                _scannedMeters[index] = meter;
            }
        }

        /// <summary>
        /// Commits a check-box edit at once, so CellValueChanged fires without the user leaving the
        /// cell.
        /// </summary>
        private void dgv_registers_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex != -1)
            {
                this.dgv_registers.EndEdit();
            }
        }

        /// <summary>
        /// Writes a toggled check box back to _tempRegisters, finding the register by the selected
        /// meter and the number in column 4 minus one. Any exception, such as no matching register,
        /// is logged.
        /// </summary>
        private void dgv_registers_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0 && e.RowIndex != -1)
                {
                    bool value = false;
                    value = (bool)this.dgv_registers[e.ColumnIndex, e.RowIndex].Value;
                    int meterIndex = this.clb_meters.SelectedIndex;

                    int regValue = (Convert.ToInt32(dgv_registers.Rows[e.RowIndex].Cells[4].Value) - 1);


                    int i = this._tempRegisters.FindIndex(x => x.meterIndex == meterIndex && x.regNum == regValue);
                    MBUSRegister reg = _tempRegisters[i];
                    reg.enabled = value;
                    _tempRegisters[i] = reg;
                }
            }
            catch (Exception exception)
            {
                JalvirixLog.WriteError("Exception raised on dgv_registers_CellValueChanged: ", exception);
            }
        }

        #endregion

        #region File Export
        /// <summary>
        /// Asks for a target file and deletes any existing one because the writers below append,
        /// then writes the selected meter's line followed by one line per register of that meter.
        /// Cancelling the dialog writes nothing.
        /// </summary>
        private void b_exportFile_Click(object sender, EventArgs e)
        {
            // Create and config the SaveFileDialog
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "M-Bus Meter file (*.txt)|*.txt| All Files (*.*)|*.*";
            saveFileDialog.FileName = "MBus Meter";

            string path;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                path = saveFileDialog.FileName;
            }
            else
            {
                return;
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            CreateMeterFileLine(clb_meters.SelectedIndex, path);
            CreateRegisterFileLines(clb_meters.SelectedIndex, path);
        }
        /// <summary>
        /// One line per register as number;description;units;scale; with the raw register number,
        /// so register 0 is written as 0, not the 1 shown in the grid.
        /// </summary>
        private void CreateRegisterFileLines(int meterIndex, string filePath)
        {
            List<MBUSRegister> ConfigRegisters = _tempRegisters.Where(x => x.meterIndex == meterIndex).ToList<MBUSRegister>();
            string[] linesToWrite = new string[ConfigRegisters.Count];

            for (int i = 0; i < ConfigRegisters.Count; i++)
            {
                linesToWrite[i] = ConfigRegisters[i].regNum + ";" + ConfigRegisters[i].description + ";" + ConfigRegisters[i].units + ";" + ConfigRegisters[i].scale + ";";
            }

            File.AppendAllLines(filePath, linesToWrite);
        }
        /// <summary>
        /// A single line name;identifier;manufacturer;medium;version;address; with medium and
        /// version in decimal.
        /// </summary>
        private void CreateMeterFileLine(int meterIndex, string filePath)
        {
            string lineToWrite = _scannedMeters[meterIndex].name + ";" + _scannedMeters[meterIndex].identifier + ";" + _scannedMeters[meterIndex].man + ";" + _scannedMeters[meterIndex].medium + ";" + _scannedMeters[meterIndex].version + ";" + _scannedMeters[meterIndex].address + ";";
            string[] linesToWrite = { lineToWrite };
            File.AppendAllLines(filePath, linesToWrite);
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Delegate types for the Invoke calls in the thread-marshalling helpers; each matches its
        /// helper's signature.
        /// </summary>
        private delegate void SetTextInLabelCallback(Label l, string text);

        private delegate void StartMarqueeProgressBarCallback(MetroFramework.Controls.MetroProgressBar pb);

        private delegate void SetProgressBarValueCallback(MetroFramework.Controls.MetroProgressBar pb, int value);

        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);

        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);

        private delegate void AddItemInListboxCallback(string item, bool enabled, CheckedListBox clb);

        private delegate void SelectFirstItemCallback(CheckedListBox clb);
        #endregion

        /// <summary>
        /// Stops both phases at the device and returns the controls to idle; unlike StopScanning,
        /// it does not reload the meter list.
        /// </summary>
        private void b_scanStop_Click(object sender, EventArgs e)
        {
            _mComm.SendString("1MU:CMD:STOPBUSSCAN", true);
            if (this.isDiscovering)
            {
                _mComm.SendString("1MU:CMD:STOPDISCOVER", true);
            }
            this.ArrangeControls(false);
            this.isScanning = false;
            this.isDiscovering = false;
        }

        /// <summary>
        /// All three mode handlers test rb_primary, so the address range boxes are enabled only in
        /// primary mode, whichever button raised the event.
        /// </summary>
        private void rb_primary_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_primary.Checked)
            {
                this.nb_startRange.Enabled = true;
                this.nb_endRange.Enabled = true;
            }
            else
            {
                this.nb_startRange.Enabled = false;
                this.nb_endRange.Enabled = false;
            }
        }

        private void rb_secondary_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_primary.Checked)
            {
                this.nb_startRange.Enabled = true;
                this.nb_endRange.Enabled = true;
            }
            else
            {
                this.nb_startRange.Enabled = false;
                this.nb_endRange.Enabled = false;
            }
        }

        private void rb_singleAddress_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_primary.Checked)
            {
                this.nb_startRange.Enabled = true;
                this.nb_endRange.Enabled = true;
            }
            else
            {
                this.nb_startRange.Enabled = false;
                this.nb_endRange.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the advanced settings modally with the current values; they are copied back only
        /// when the dialog reports needSave, and apply to the next command sent.
        /// </summary>
        private void b_advParams_Click(object sender, EventArgs e)
        {
            using (var gSettingsForm = new frmAdvDiscoverMBUS(_timeouts, _tInterFrame, _deepScan, _enableResetSubCode))
            {
                gSettingsForm.ShowDialog();
                if (gSettingsForm.needSave)
                {
                    this._tInterFrame = gSettingsForm.TimeInterFrame;
                    this._deepScan = gSettingsForm.DeepScan;
                    this._enableResetSubCode = gSettingsForm.ResetSubcode;
                    this._timeouts = gSettingsForm.timeouts;
                }
            }
        }
    }
}
