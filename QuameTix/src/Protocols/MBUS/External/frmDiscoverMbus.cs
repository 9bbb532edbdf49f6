/*
 * Runs an M-Bus discovery dialog. It sends text commands over a V6CommObject, parses the
 * line-based replies, and lets the user choose which meters and registers to keep. A scan click
 * builds the list of checked baudrates and sends a BUSSCAN for the first one. InfoReceived,
 * subscribed on load, works as a state machine over startScan, isScanning, startDiscover and
 * isDiscovering: each BUSSCAN END moves to the next baudrate, and after the last one a DISCOVER is
 * sent for each found meter in turn. Replies may arrive off the UI thread, so every control change
 * goes through the Invoke-based helpers. Meters live in _scannedMeters and registers in
 * _tempRegisters, linked by list index, and Save turns the enabled ones into _mbusDevices and
 * _savedRegisters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using QuameTix.Projects;
using SelroTor;
using MetroFramework;
using MetroFramework.Components;
using MetroFramework.Controls;
using MetroFramework.Forms;


namespace QuameTix.Protocols.MBUS.External
{
    using DWORD = UInt32;
    using WORD = UInt16;
    using BOOL = UInt32;

    public partial class frmDiscoverMbus : MetroForm
    {
        #region Variables
        /// <summary>
        /// Set by any input change hooked up in the Load handler; Escape asks for confirmation
        /// before closing only when this is true.
        /// </summary>
        private bool formModified;

        /// <summary>
        /// Connection used for every command. Its NewCommMessage and ConnectionLoss events are
        /// subscribed in Load and removed again in the save and cancel handlers before the form
        /// closes.
        /// </summary>
        private V6CommObject _mComm;
        private int _baudrate;
        /// <summary>
        /// Inter-frame time added to every BUSSCAN and DISCOVER command; the advanced-parameters
        /// dialog may replace it.
        /// </summary>
        private int _tInterFrame;
        /// <summary>
        /// Sent as 1 or 0 as the last field of the secondary BUSSCAN command only.
        /// </summary>
        private bool _deepScan;
        /// <summary>
        /// Chooses the reset sub-code field of DISCOVER: true sends 65534, false sends 65535.
        /// </summary>
        private bool _enableResetSubCode = true;
        /// <summary>
        /// Timeouts indexed by the JalvirixMbus baudrate index. It starts from the library defaults
        /// and may be replaced by the list edited in the advanced dialog.
        /// </summary>
        private List<int> _timeouts;
        /// <summary>
        /// Baudrates checked by the user, rebuilt on every scan start in ascending order from 300
        /// to 9600; the scan walks them one at a time.
        /// </summary>
        private List<int> _selectedBaudrates;
        private bool isScanning;            //Waiting response from Scan
        private bool startScan;             //Used to control the <<ok>>/<<err>> responses from the JA.
        private bool isDiscovering;         //Waiting response from Discover
        private bool startDiscover;         //Used to control the <<ok>>/<<err>> responses from the JA.
        private bool isSavingRegister;      //Mutex used to wait when a register is being saved
        /// <summary>
        /// Index into _selectedBaudrates during the bus scan, and a JalvirixMbus baudrate index
        /// during discovery.
        /// </summary>
        private int currentBaudrateIndex;
        private int currentDiscoveringMeter;//Meter which is in discovering when buscan has been finished
        /// <summary>
        /// Only set in b_scanStart_Click. ParseScannedRegister and SaveChanges both branch on it,
        /// so the value chosen at scan start decides how registers are matched and how devices are
        /// saved.
        /// </summary>
        private MbusScanMode scanMode;
        private int lineReceived;           //Number of lines of response for "DISCOVER"
        /// <summary>
        /// _meterLimits and _regLimits cap the counts SaveChanges accepts; a value of 0 or less
        /// turns the check off.
        /// </summary>
        private int _meterLimits;
        private int _regLimits;
        /// <summary>
        /// Background thread that runs WaitConnection once per scan start.
        /// </summary>
        private Thread scanningTimeout;
        /// <summary>
        /// Meters found by the bus scan. A meter's position here is also its item index in
        /// clb_meters and the meterIndex stored in its registers in _tempRegisters.
        /// </summary>
        public List<MbusScannedMeter> _scannedMeters;
        /// <summary>
        /// Registers reported during discovery for all meters; replaced by a new list at each scan
        /// start.
        /// </summary>
        public List<MbusRegister> _tempRegisters;
        /// <summary>
        /// Filled by SaveChanges with the enabled registers of enabled meters, each meterIndex
        /// rewritten to point into _mbusDevices.
        /// </summary>
        public List<MbusRegister> _savedRegisters;
        public List<MbusDevice> _mbusDevices;
        /// <summary>
        /// Set by SaveChanges to 0, 1 or 2 from the replace-signals, replace and add radio buttons,
        /// in that order.
        /// </summary>
        public int exportMode;
        private JalvirixProject _myProject;

        #endregion

        #region Delegates

        /// <summary>
        /// Signatures the helpers below use to call themselves again on the UI thread through
        /// Invoke when a reply arrives on another thread.
        /// </summary>
        private delegate void AddItemInListboxCallback(string item, bool enabled, CheckedListBox clb);
        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
        private delegate void SelectFirstItemCallback(CheckedListBox clb);
        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);
        private delegate void SetProgressBarValueCallback(MetroProgressBar pb, int value);
        private delegate void SetTextInLabelCallback(Label l, string text);
        private delegate void StartMarqueeProgressBarCallback(MetroProgressBar pb);

        #endregion

        #region Events

        /// <summary>
        /// The comm events are subscribed here rather than in the constructor, so replies are only
        /// handled once the form is loaded. _scannedMeters must exist before any BUSSCAN reply is
        /// parsed.
        /// </summary>
        private void frmDiscoverMBUS_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            //Suscribe to an event, which allow to know when any data has been received
            _mComm.NewCommMessage += InfoReceived;
            _mComm.ConnectionLoss += CommLossConnection;
            _scannedMeters = new List<MbusScannedMeter>();

            // Keeps the register grid's header text on one line.
            dgv_registers.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

            SetCustomTooltips();
            SetOEMResources();

            // Hooks the change events of the form's input controls to InputControls_OnChange.
            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            //At the beginning the _formModified is set to false. When the controls are checked, sets the flag to true so the center must be saved.
            formModified = false;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the connection, the meter and register limits, and the timing values. The owner
        /// is set to the main form and the default timeouts are loaded before the controls are
        /// built.
        /// </summary>
        public frmDiscoverMbus(V6CommObject mComm, int meterLimit, int regLimits, int baudRate, int timeInterFrame,
            JalvirixProject myProject)
        {
            Owner = (Form)Program.GetMainForm(null);
            _mComm = mComm;
            _meterLimits = meterLimit;
            _regLimits = regLimits;
            _baudrate = baudRate;
            _tInterFrame = timeInterFrame;
            _timeouts = JalvirixMbus.GetDefaultTimeouts();
            _myProject = myProject;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Set the relevant OEM resources: mostly colors
        /// </summary>
        private void SetOEMResources()
        {
            dgv_registers.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_registers.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
        }

        /// <summary>
        /// Attaches the resource tooltips to the scan-mode buttons, the address range, the baudrate
        /// boxes, the save-mode buttons and the dialog buttons.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_scanMBUS.SetToolTip(rb_primary, Resources.tooltip_mbusScan_rb_primary);
            tt_scanMBUS.SetToolTip(rb_secondary, Resources.tooltip_mbusScan_rb_primary);
            tt_scanMBUS.SetToolTip(rb_singleAddress, Resources.tooltip_mbusScan_rb_primary);

            tt_scanMBUS.SetToolTip(nb_startRange, Resources.tooltip_mbusScan_nb_startRange);
            tt_scanMBUS.SetToolTip(nb_endRange, Resources.tooltip_mbusScan_nb_endRange);

            tt_scanMBUS.SetToolTip(cb_baudrate300, Resources.tooltip_mbusScan_cb_baudrate);
            tt_scanMBUS.SetToolTip(cb_baudrate600, Resources.tooltip_mbusScan_cb_baudrate);
            tt_scanMBUS.SetToolTip(cb_baudrate1200, Resources.tooltip_mbusScan_cb_baudrate);
            tt_scanMBUS.SetToolTip(cb_baudrate2400, Resources.tooltip_mbusScan_cb_baudrate);
            tt_scanMBUS.SetToolTip(cb_baudrate4800, Resources.tooltip_mbusScan_cb_baudrate);
            tt_scanMBUS.SetToolTip(cb_baudrate9600, Resources.tooltip_mbusScan_cb_baudrate);
            tt_scanMBUS.SetToolTip(b_advParams, Resources.tooltip_mbusScan_b_advParams);
            tt_scanMBUS.SetToolTip(b_scanStart, Resources.tooltip_mbusScan_b_scanStart);
            tt_scanMBUS.SetToolTip(b_scanStop, Resources.tooltip_mbusScan_b_scanStop);

            tt_scanMBUS.SetToolTip(rb_saveReplaceSignals, Resources.tooltip_mbusScan_rb_saveReplaceSignals);
            tt_scanMBUS.SetToolTip(rb_saveReplace, Resources.tooltip_mbusScan_rb_saveReplace);
            tt_scanMBUS.SetToolTip(rb_saveAdd, Resources.tooltip_mbusScan_rb_saveAdd);

            tt_scanMBUS.SetToolTip(b_save, Resources.tooltip_b_save);
            tt_scanMBUS.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
        }
        /// <summary>
        /// Off the UI thread it calls itself again through Invoke, which waits until the UI thread
        /// has run it. Update forces an immediate repaint. The helpers below use the same pattern.
        /// </summary>
        private void SetTextInLabel(Label l, string text)
        {
            if (l.InvokeRequired)
            {
                SetTextInLabelCallback d = SetTextInLabel;
                Invoke(d, new object[] { l, text });
            }
            else
            {
                l.Text = text;
                l.Update();
            }
        }
        /// <summary>
        /// Used when discovery starts, where no percentage is parsed; the bar switches to marquee
        /// animation instead of showing a value.
        /// </summary>
        public void StartMarqueeProgressBar(MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                StartMarqueeProgressBarCallback d = StartMarqueeProgressBar;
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
        /// Also rewrites l_scanInfo with the baudrate at currentBaudrateIndex. Any exception raised
        /// here is logged and not rethrown.
        /// </summary>
        private void SetProgressBarValue(MetroProgressBar pb, int value)
        {
            try
            {
                if (pb.InvokeRequired)
                {
                    SetProgressBarValueCallback d = SetProgressBarValue;
                    Invoke(d, new object[] { pb, value });
                }
                else
                {
                    l_scanInfo.Text =
                        "Scanning... (" + _selectedBaudrates[currentBaudrateIndex] + " bps)";
                    pb.Value = value;
                    l_percentScan.Text = value + " %";
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
            }
        }

        /// <summary>
        /// Sets colour, enabled state and visibility in one call, so the background thread and the
        /// reply handler can change controls through one Invoke.
        /// </summary>
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback d = SetControlProperties;
                Invoke(d, new object[] { ctrl, backColor, enabled, visible });
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }

        /// <summary>
        /// Adds a ready-built row to the grid on the UI thread.
        /// </summary>
        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
        {
            if (dgv.InvokeRequired)
            {
                AddRowInDataGridViewCallback d = AddRowInDataGridView;
                Invoke(d, new object[] { dgv, dgvRow });
            }
            else
            {
                dgv.Rows.Add(dgvRow);
            }
        }

        /// <summary>
        /// Adds a meter name to the checked list on the UI thread; the enabled flag sets its
        /// initial check state.
        /// </summary>
        public void AddItemInListbox(string item, bool enabled, CheckedListBox clb)
        {
            if (clb.InvokeRequired)
            {
                AddItemInListboxCallback d = AddItemInListbox;
                Invoke(d, new object[] { item, enabled, clb });
            }
            else
            {
                clb.Items.Add(item, enabled);
            }
        }

        /// <summary>
        /// Selecting index 0 raises SelectedIndexChanged, which loads that meter's details. An
        /// empty list is left without a selection.
        /// </summary>
        public void SelectFirstItem(CheckedListBox clb)
        {
            if (clb.InvokeRequired)
            {
                SelectFirstItemCallback d = SelectFirstItem;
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

        #region Control events

        /// <summary>
        /// Event raised when any change has been made on the center
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        /// <summary>
        /// Without a connection it only warns. Otherwise it clears earlier results, builds the
        /// baudrate list and the mode, and sends the first BUSSCAN. Nothing is sent when no
        /// baudrate is checked.
        /// </summary>
        private void b_scanStart_Click(object sender, EventArgs e)
        {
            if (_mComm.Connected)
            {
                ClearControls();
                _scannedMeters.Clear();
                _tempRegisters = new List<MbusRegister>();
                _selectedBaudrates = new List<int>();
                currentBaudrateIndex = 0;
                // Must run after the new list is created and before the empty check below.
                MountBaudratesArray();
                if (rb_primary.Checked)
                {
                    scanMode = MbusScanMode.PRIMARY;
                }
                else if (rb_secondary.Checked)
                {
                    scanMode = MbusScanMode.SECONDARY;
                }
                else
                {
                    // If neither primary nor secondary is checked, the single-address option is
                    // selected, which is scanned in TEST mode.
                    scanMode = MbusScanMode.TEST;
                }

                if (_selectedBaudrates.Count == 0)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], "Select a baudrate", "", MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    return;
                }

                //Scan mode primary or secondary according to the selected radiobutton
                startScan = true;

                l_percentScan.Text = "0 %";
                l_scanInfo.Text = "Initializing Scan";
                pb_scan.Value = 0;
                // startScan is already true, so InfoReceived treats the OK or ERR answer to this
                // command as the acknowledgement of the scan start.
                StartScanAtBaudrate(_selectedBaudrates[currentBaudrateIndex]);
                ArrangeControls(true);

                // Watchdog: WaitConnection stops the scan if no acknowledgement has cleared
                // startScan within 500 ms.
                scanningTimeout = new Thread(WaitConnection);
                scanningTimeout.IsBackground = true;
                scanningTimeout.Start();
            }
            else
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.warning_startScanNotConnected, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Picks the command type from the radio buttons at send time, so every later baudrate uses
        /// the same type; with none checked nothing is sent.
        /// </summary>
        private void StartScanAtBaudrate(int baudrate)
        {
            if (rb_primary.Checked)
            {
                SendBuscanStart(MbusScanMode.PRIMARY, baudrate);
            }
            else if (rb_secondary.Checked)
            {
                SendBuscanStart(MbusScanMode.SECONDARY, baudrate);
            }
            else if (rb_singleAddress.Checked)
            {
                SendBuscanStart(MbusScanMode.TEST, baudrate);
            }

        }

        /// <summary>
        /// Adds the checked rates in ascending order. With 2400 and 9600 checked the list is [2400,
        /// 9600] and 2400 is scanned first. Only 2400 is checked when the form opens.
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
        /// Builds a comma-separated BUSSCAN command. Primary adds the start and end address from
        /// the range boxes, secondary adds the deep-scan flag, and TEST sends only baudrate,
        /// timeout and inter-frame time. For example, primary with range 0 to 250 at 2400 bps sends
        /// 1MU:CMD:BUSSCAN,P,0,250,2400,t,i, where t is that rate's timeout and i the inter-frame
        /// time.
        /// </summary>
        private void SendBuscanStart(MbusScanMode scanMode, int baudrate)
        {
            int baudrateIndex = JalvirixMbus.GetBaudrateIndex(baudrate);
            string baudrateString = baudrate.ToString();
            // _timeouts is indexed by the JalvirixMbus baudrate index, not by the baudrate itself.
            string timeoutString = _timeouts[baudrateIndex].ToString();
            string timeInterFrameString = _tInterFrame.ToString();

            int deepScanValue = _deepScan ? 1 : 0;
            switch (scanMode)
            {
                case MbusScanMode.PRIMARY:
                    _mComm.SendString("1MU:CMD:BUSSCAN,P," + nb_startRange.Value + "," + nb_endRange.Value + "," +
                                      baudrateString + "," + timeoutString + "," + timeInterFrameString, true);
                    break;
                case MbusScanMode.SECONDARY:
                    _mComm.SendString("1MU:CMD:BUSSCAN,S," + baudrateString + "," + timeoutString
                        + "," + timeInterFrameString + "," + deepScanValue, true);

                    break;
                case MbusScanMode.TEST:
                    _mComm.SendString("1MU:CMD:BUSSCAN,T," + baudrateString + "," + timeoutString + "," + timeInterFrameString, true);
                    break;
            }
        }

        /// <summary>
        /// Sends DISCOVER for one scanned meter at the highest baudrate it answered on. With
        /// baudrates [2400, 9600] it uses 9600 and the timeout stored for 9600.
        /// </summary>
        private void SendDiscoveryStart(MbusScanMode scanMode, int meterIndex)
        {
            int baudrateIndex, baudrate;
            string baudrateString;
            baudrate = _scannedMeters[meterIndex].baudrates.Max(); //Get the highest baudrate to try

            baudrateIndex = JalvirixMbus.GetBaudrateIndex(baudrate);
            baudrateString = baudrate.ToString();
            // From here on, currentBaudrateIndex holds a JalvirixMbus baudrate-table index, not a
            // position in _selectedBaudrates. ParseScannedRegister turns it back into a baudrate
            // with GetBaudrateFromIndex, so both must use the same table.
            currentBaudrateIndex = baudrateIndex;

            string timeoutString = _timeouts[baudrateIndex].ToString();
            string timeInterFrameString = _tInterFrame.ToString();

            // The value comes from _enableResetSubCode, which the advanced dialog can change.
            DWORD resetSubCode;
            if (_enableResetSubCode)
                resetSubCode = 65534;
            else
                resetSubCode = 65535;

            switch (scanMode)
            {
                case MbusScanMode.PRIMARY:
                    _mComm.SendString("1MU:CMD:DISCOVER,P," + _scannedMeters[meterIndex].address + "," + baudrateString
                                      + "," + timeoutString + "," + timeInterFrameString + "," + resetSubCode, true);
                    break;
                case MbusScanMode.SECONDARY:
                    // Secondary discovery addresses the meter by identifier, manufacturer, version
                    // and medium. Version and medium are written back in hex, so a version stored
                    // as 48 goes out as 30, the same text ParseScannedMeter read.
                    _mComm.SendString("1MU:CMD:DISCOVER,S," + _scannedMeters[meterIndex].identifier + ","
                                      + _scannedMeters[meterIndex].man + ","
                                      + _scannedMeters[meterIndex].version.ToString("X") + ","
                                      + _scannedMeters[meterIndex].medium.ToString("X") + "," + baudrateString + ","
                                      + timeoutString + "," + timeInterFrameString + "," + resetSubCode, true);

                    break;
                // TEST mode discovers by primary address and uses the P form of the command.
                case MbusScanMode.TEST:
                    _mComm.SendString("1MU:CMD:DISCOVER,P," + _scannedMeters[meterIndex].address + "," + baudrateString
                                      + "," + timeoutString + "," + timeInterFrameString + "," + resetSubCode, true);
                    break;
            }
        }

        /// <summary>
        /// Empties the meter list and the register grid, clears the info boxes, and disables the
        /// list and Save until new results arrive.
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
            b_save.Enabled = false;
        }

        /// <summary>
        /// Function called when the startScan is set to true. 
        /// Waits 500 ms to "ok"/"err" receive. If no response is received during 500 ms,
        /// we assume that the MB-USB is not connectes on the MAPS.
        /// </summary>
        private void WaitConnection()
        {
            // Runs on a background thread. If the device has not acknowledged within 500 ms,
            // startScan is still true and the scan is stopped (a scan already over is left alone).
            Thread.Sleep(500);
            if (startScan)
            {
                StopScanning();
            }
        }

        /// <summary>
        /// Function to abort when connection with the Maps has been close.
        /// Shows a message published from the communication form and disconnects.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommLossConnection(object sender, EventArgs e)
        {
            // The event sender carries the message text. An empty text skips the message box but
            // still disconnects. The box is shown through Invoke because the event may be raised
            // off the UI thread.
            string alert = sender.ToString();
            if (alert != "")
            { //Show the reported problem
                Invoke(new Action(() =>
                {
                    MetroMessageBox.Show(this, alert, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }));
            }

            _mComm?.Disconnect();
        }

        /// <summary>
        /// Can run on the WaitConnection thread or inside InfoReceived, so the list refresh goes
        /// through Invoke. Meters found so far stay listed and become selectable.
        /// </summary>
        private void StopScanning()
        {
            isScanning = false;
            _mComm.SendString("1MU:CMD:STOPBUSSCAN", true);
            ArrangeControls(false);
            Invoke(new MethodInvoker(delegate { LoadMetersInListBox(); }));
        }

        /// <summary>
        /// Stops discovery but keeps the meters found and the registers gathered so far.
        /// </summary>
        private void StopDiscovering()
        {
            isDiscovering = false;
            _mComm.SendString("1MU:CMD:STOPDISCOVER", true);
            ArrangeControls(false);
        }

        /// <summary>
        /// true locks Start and Save and enables Stop while a scan runs. false enables Start,
        /// enables Save only if the grid holds rows, disables Stop, and hides the progress bar and
        /// both of its labels.
        /// </summary>
        private void ArrangeControls(bool scan)
        {
            if (scan)
            {
                SetControlProperties(b_save, b_save.BackColor, false, true);
                SetControlProperties(b_scanStart, b_scanStart.BackColor, false, true);
                SetControlProperties(b_scanStop, b_scanStop.BackColor, true, true);
            }
            else
            {
                if (dgv_registers.Rows.Count > 0)
                {
                    SetControlProperties(b_save, b_save.BackColor, true, true);
                }
                SetControlProperties(b_scanStart, b_scanStart.BackColor, true, true);
                SetControlProperties(b_scanStop, b_scanStop.BackColor, false, true);
                SetControlProperties(pb_scan, pb_scan.BackColor, false, false);
                SetControlProperties(l_percentScan, pb_scan.BackColor, false, false);
                SetControlProperties(l_scanInfo, pb_scan.BackColor, false, false);
            }
        }

        /// <summary>
        /// A message may hold several lines, and each line is tested against every branch in turn.
        /// The phase flags guard the branches, so a line is only acted on in the phase that expects
        /// it.
        /// </summary>
        private void InfoReceived(object s, EventArgs e)
        {
            string[] lines = Regex.Split(s.ToString(), "\r\n");
            foreach (string l in lines)
            {
                // The first OK after a BUSSCAN start begins accepting meter lines. An ERR shows a
                // message and stops the scan.
                if (startScan && l.Contains("1MU:CMD:OK"))
                {
                    StartScanning();
                    startScan = false;
                }
                else if (startScan && l.Contains("1MU:CMD:ERR"))
                {
                    Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.message_fj_scanInitFail, "",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }));
                    StopScanning();
                }

                // Each TYPE line describes one meter found at the current baudrate.
                if (isScanning && l.Contains("CMD:BUSSCAN:TYPE"))
                {
                    ParseScannedMeter(l);
                }

                // STATUS lines update the percentage whatever the phase.
                if (l.Contains("1MU:CMD:BUSSCAN:STATUS"))
                {
                    UpdateScanProgressBar(l);
                }

                if (isScanning && l.Contains("CMD:BUSSCAN:END"))
                {
                    // Baudrates remain, so the next one is scanned. With [2400, 9600], the END at
                    // index 0 starts 9600, and the END at index 1 moves on to discovery.
                    if (currentBaudrateIndex < _selectedBaudrates.Count - 1)
                    {
                        currentBaudrateIndex++;
                        StartScanAtBaudrate(_selectedBaudrates[currentBaudrateIndex]);
                    }
                    else
                    {
                        // startScan is cleared before startDiscover is set, so the DISCOVER
                        // acknowledgement is not taken for a scan acknowledgement.
                        isScanning = false;
                        startScan = false;
                        //Start Discovering
                        if (StartDiscover())
                        {
                            startDiscover = true;
                            DiscoverThisMeter(currentDiscoveringMeter);
                        }
                        else
                        {
                            // No meters were found, so only the buttons are restored.
                            ArrangeControls(false);
                        }
                    }

                }

                // OK to a DISCOVER command clears the pending acknowledgement and keeps register
                // lines flowing. ERR shows a message and stops discovery.
                if (startDiscover && l.Contains("1MU:CMD:OK"))
                {
                    startDiscover = false;
                    isDiscovering = true;
                }
                else if (startDiscover && l.Contains("1MU:CMD:ERR"))
                {
                    Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.message_fj_scanInitFail, "",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }));
                    StopDiscovering();
                }

                // Each TYPE line here is one register of the meter being discovered.
                if (isDiscovering && l.Contains("CMD:DISCOVER:TYPE"))
                {
                    ParseScannedRegister(l);
                }

                if (isDiscovering && l.Contains("CMD:DISCOVER:END"))
                {
                    // Gives a register still being stored 100 ms before the next meter is started.
                    if (isSavingRegister)
                    {
                        Thread.Sleep(100);
                    }
                    // The last meter is done, so the results are finished and shown. Otherwise the
                    // next meter in _scannedMeters is discovered.
                    if (currentDiscoveringMeter == _scannedMeters.Count - 1)
                    {
                        isDiscovering = false;
                        ArrangeControls(false);
                        //Sort ascending by register number
                        _tempRegisters = _tempRegisters.OrderBy(x => x.meterIndex).OrderBy(x => x.regNum).ToList();
                        // OrderBy is stable, so the sorted list is ordered by regNum, with equal
                        // numbers kept in meterIndex order.
                        Invoke(new MethodInvoker(delegate { LoadMetersInListBox(); }));
                        if (_scannedMeters.Count > 0)
                        {
                            // Save is enabled once any meter exists, even if no register was
                            // reported.
                            SetControlProperties(b_save, b_save.BackColor, true, true);
                        }

                        SetTextInLabel(l_scanInfo, "Scan Finished");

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
        /// Takes the text after the first '=' and drops its last character before converting, so a
        /// value part of 45 followed by one trailing character gives 45. A line without '=' throws
        /// an exception here.
        /// </summary>
        private void UpdateScanProgressBar(string line)
        {
            string[] spl = line.Split('=');
            string progressString = spl[1];
            int progress = Convert.ToInt32(progressString.Substring(0, progressString.Length - 1));
            SetProgressBarValue(pb_scan, progress);
        }

        /// <summary>
        /// Pauses the calling thread for 200 ms before each DISCOVER command.
        /// </summary>
        private void DiscoverThisMeter(int meterIndex)
        {
            Thread.Sleep(200);
            SendDiscoveryStart(scanMode, meterIndex);
        }

        /// <summary>
        /// Marks the scan as running and shows the progress bar and both labels.
        /// </summary>
        private void StartScanning()
        {
            isScanning = true;
            SetControlProperties(pb_scan, pb_scan.BackColor, true, true);
            SetControlProperties(l_percentScan, pb_scan.BackColor, true, true);
            SetControlProperties(l_scanInfo, l_scanInfo.BackColor, true, true);
        }

        /// <summary>
        /// Returns false when no meter was found, leaving discovery off. Otherwise it starts from
        /// meter 0 with a marquee bar.
        /// </summary>
        private bool StartDiscover()
        {
            if (_scannedMeters.Count > 0)
            {
                //Start discovering
                isDiscovering = true;
                SetControlProperties(pb_scan, pb_scan.BackColor, true, true);
                SetControlProperties(l_percentScan, pb_scan.BackColor, true, true);
                StartMarqueeProgressBar(pb_scan);
                currentDiscoveringMeter = 0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads fields by position after splitting on ':'. Positions 4 to 8 give address,
        /// identifier, manufacturer, version and medium. Version and medium are parsed as hex, so
        /// 30 becomes 48.
        /// </summary>
        private void ParseScannedMeter(string line)
        {
            MbusScannedMeter scannedMeter = new MbusScannedMeter();
            string[] data = line.Split(':');
            scannedMeter.address = Convert.ToInt32(TypeUtils.ParseParameter(data[4]));
            scannedMeter.identifier = TypeUtils.ParseParameter(data[5]);
            // An identifier that fails the hex check with length 8 is stored as "0".
            if (!TypeUtils.OnlyHexInString(scannedMeter.identifier, 8))
            {
                scannedMeter.identifier = "0";
            }

            scannedMeter.man = TypeUtils.ParseParameter(data[6]);
            scannedMeter.version = Convert.ToInt32(TypeUtils.ParseParameter(data[7]), 16);
            scannedMeter.medium = Convert.ToInt32(TypeUtils.ParseParameter(data[8].Trim('\n')), 16);
            // Names are numbered by list size, so the first meter is Device 0.
            scannedMeter.name = "Device " + _scannedMeters.Count;
            scannedMeter.enabled = true;
            scannedMeter.baudrates = new List<int>();
            // A new meter records only the baudrate it was just found at.
            if (!scannedMeter.baudrates.Contains(_selectedBaudrates[currentBaudrateIndex]))
            {
                scannedMeter.baudrates.Add(_selectedBaudrates[currentBaudrateIndex]);
            }

            // A meter already found at an earlier baudrate gets this rate appended on a copy, and
            // the copy replaces the entry; no list item is added. A meter seen at 2400 and then
            // 9600 ends with [2400, 9600] and a single list item.
            if (JalvirixMbus.RepeatedMeter(_scannedMeters, scannedMeter) != -1)
            {
                //There is a replicated meter
                int repeatedIndex = JalvirixMbus.RepeatedMeter(_scannedMeters, scannedMeter);
                MbusScannedMeter replicatedMeter = new MbusScannedMeter(_scannedMeters[repeatedIndex]);
                if (!replicatedMeter.baudrates.Contains(scannedMeter.baudrates[0]))
                {
                    replicatedMeter.baudrates.Add(scannedMeter.baudrates[0]);
                }

                _scannedMeters[repeatedIndex] = replicatedMeter;
            }
            else
            {
                _scannedMeters.Add(scannedMeter);
                AddItemInListbox(scannedMeter.name, scannedMeter.enabled, clb_meters);
            }
        }

        /// <summary>
        /// Builds one MbusRegister from a DISCOVER TYPE line and links it to a scanned meter
        /// through meterIndex.
        /// </summary>
        private void ParseScannedRegister(string line)
        //1MU:CMD:DISCOVER:TYPE=P:CA1=30:MAN=ELS:VER=30:MED=48:ADDR=0:NUM=0000:TYPE=12:DESC=B1:SCALE=INST:UNITS=W
        {
            lineReceived += 1;

            // Waits in 50 ms steps while isSavingRegister is set, then holds it set until this
            // register has been added.
            while (isSavingRegister)
            {
                Thread.Sleep(50);
            }

            isSavingRegister = true;

            MbusRegister savedRegister = new MbusRegister();
            string[] data = line.Split(':');
            int meterAddress = -1;
            string meterManufacturer = "";
            int meterVersion = -1;
            string meterIdentifier = "-1";
            int meterMedium = -1;
            meterAddress = Convert.ToInt32(TypeUtils.ParseParameter(data[4]));
            meterIdentifier = TypeUtils.ParseParameter(data[5]);
            meterManufacturer = TypeUtils.ParseParameter(data[6]);
            meterVersion = Convert.ToInt32(TypeUtils.ParseParameter(data[7]), 16);
            meterMedium = Convert.ToInt32(TypeUtils.ParseParameter(data[8]), 16);
            savedRegister.regNum = Convert.ToInt32(TypeUtils.ParseParameter(data[9]));
            savedRegister.description = TypeUtils.ParseParameter(data[10]);
            savedRegister.scale = TypeUtils.ParseParameter(data[11]);
            savedRegister.units = TypeUtils.ParseParameter(data[12].Trim('\n'));
            savedRegister.enabled = true;
            // Primary and TEST match by address plus the baudrate from currentBaudrateIndex, which
            // during discovery is a library index turned back into a rate. Secondary matches
            // manufacturer, version, identifier and medium.
            if (scanMode == MbusScanMode.PRIMARY || scanMode == MbusScanMode.TEST)
            {
                //FIND BY ADDRESS AND BAUDRATE
                savedRegister.meterIndex =
                    _scannedMeters.FindIndex(x => x.address == meterAddress
                                                  && x.baudrates.Contains(JalvirixMbus.GetBaudrateFromIndex(currentBaudrateIndex)));
            }
            else
            {
                //FIND BY CODE IDENTIFIER
                savedRegister.meterIndex =
                    _scannedMeters.FindIndex(x => x.man == meterManufacturer && x.version == meterVersion && x.identifier == meterIdentifier
                                                  && x.medium == meterMedium);
            }

            // With no match, meterIndex is -1, so the register is never shown in the grid and
            // never saved.
            _tempRegisters.Add(savedRegister);
            isSavingRegister = false;
        }


        /// <summary>
        /// While a scan or discovery runs, the user must confirm. Answering No leaves the form open
        /// and the operation running.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            if (isScanning)
            {
                if (MetroMessageBox.Show(this, Resources.message_questionStopScan, "",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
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
                if (MetroMessageBox.Show(this, Resources.message_questionStopScan, "",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    StopDiscovering();
                }
                else
                {
                    return;
                }
            }

            // Results are dropped and both event handlers removed before closing, so later replies
            // no longer reach this form.
            _scannedMeters = null;
            _mbusDevices = null;
            _mComm.NewCommMessage -= InfoReceived;
            _mComm.ConnectionLoss -= CommLossConnection;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closes with OK only when SaveChanges accepts the selection; otherwise the form stays
        /// open unchanged.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            //Save in _mbusDevice the user values
            if (SaveChanges())
            {
                _mComm.NewCommMessage -= InfoReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Rebuilds _mbusDevices and _savedRegisters from scratch on each call, copying each
        /// enabled meter into an MbusDevice and gathering its enabled registers.
        /// </summary>
        private bool SaveChanges()
        {
            _mbusDevices = new List<MbusDevice>();
            _savedRegisters = new List<MbusRegister>();
            List<int> tempBaudrates = new List<int>();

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
                    //Save meters
                    MbusDevice mbusDevice = new MbusDevice();
                    mbusDevice.Enabled = true;
                    mbusDevice.Address = _scannedMeters[i].address;
                    mbusDevice.Identifier = _scannedMeters[i].identifier;
                    mbusDevice.Manufacturer = _scannedMeters[i].man;
                    mbusDevice.SoftVersion = _scannedMeters[i].version;
                    mbusDevice.Medium = _scannedMeters[i].medium;
                    mbusDevice.Name = "Meter_" + _scannedMeters[i].address;
                    // TEST-mode devices count as primary.
                    mbusDevice.IsPrimary = scanMode != MbusScanMode.SECONDARY; //Primary and test
                    _mbusDevices.Add(mbusDevice);
                    //Take the baudrates which has been used to discover --> it will determine the project baudrate
                    foreach (int baudrate in _scannedMeters[i].baudrates)
                    {
                        // Collects the distinct baudrates of all kept meters; more than one
                        // triggers the warning below.
                        if (!tempBaudrates.Contains(baudrate))
                        {
                            tempBaudrates.Add(baudrate);
                        }
                    }

                    //Saved registers must have been discovered before
                    foreach (var item in _tempRegisters)
                    {
                        if (item.meterIndex == i && item.enabled)
                        {
                            MbusRegister tempRegister = item;
                            // because when we save, we add meters one by one in our project, so the index will grow 
                            // until the last added meter
                            tempRegister.meterIndex = _mbusDevices.Count - 1;
                            // For example, with meter 1 disabled, the registers of meter 2 get
                            // meterIndex 1, its position in _mbusDevices.
                            _savedRegisters.Add(tempRegister);
                        }
                    }
                }
            }

            //Might be 0
            if (_meterLimits > 0 && _mbusDevices.Count > _meterLimits)
            {
                //Max meters number exceeded
                MetroMessageBox.Show(TopLevelControl, Resources.error_maxIUAirUnits, "", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return false;
            }

            //Might be 0
            if (_regLimits > 0 && _savedRegisters.Count > _regLimits)
            {
                //Max registers number exceeded
                MetroMessageBox.Show(TopLevelControl, Resources.error_maxIUAirUnits, "", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return false;
            }

            // Mixed baudrates only warn; the save still succeeds.
            if (tempBaudrates.Count > 1)
            {
                MetroMessageBox.Show(TopLevelControl, Resources.warning_MBUSDifferentBaudrates, "", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            return true;
        }

        /// <summary>
        /// Loads details only for a real selection; -1 means none.
        /// </summary>
        private void clb_meters_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (clb_meters.SelectedIndex != -1)
            {
                LoadMeterInfo(clb_meters.SelectedIndex);
            }
        }

        /// <summary>
        /// Fills the info boxes and the register grid for one meter. Found baudrates are joined
        /// with " / ", so [2400, 9600] shows as 2400 / 9600.
        /// </summary>
        private void LoadMeterInfo(int selectedIndex)
        {
            dgv_registers.Rows.Clear();
            tb_addressMeter.Text = _scannedMeters[selectedIndex].address.ToString();
            tb_manufacturerMeter.Text = _scannedMeters[selectedIndex].man;
            // Medium and version are shown in decimal, so a hex 30 read from the bus appears as
            // 48.
            tb_mediumMeter.Text = _scannedMeters[selectedIndex].medium.ToString();
            tb_serialMeter.Text = _scannedMeters[selectedIndex].identifier.ToString();
            tb_versionMeter.Text = _scannedMeters[selectedIndex].version.ToString();
            l_foundBaudrates.Text = "";
            for (int i = 0; i < _scannedMeters[selectedIndex].baudrates.Count; i++)
            {
                l_foundBaudrates.Text += _scannedMeters[selectedIndex].baudrates[i];
                if (i < _scannedMeters[selectedIndex].baudrates.Count - 1)
                {
                    l_foundBaudrates.Text += " / ";
                }
            }

            LoadRegistersInTable(selectedIndex);
        }

        /// <summary>
        /// Shows only the registers whose meterIndex equals the list index, in _tempRegisters
        /// order.
        /// </summary>
        private void LoadRegistersInTable(int meterIndex)
        {
            var meterRegisters = _tempRegisters.Where(x => x.meterIndex == meterIndex).ToList();
            foreach (MbusRegister mbusRegister in meterRegisters)
            {
                DataGridViewRow row = CreateRowFromRegister(mbusRegister);
                dgv_registers.Rows.Add(row);
            }
        }

        /// <summary>
        /// Cell order must match the grid columns: check box, description, scale, units, then
        /// number. CellValueChanged reads the number from cell 4.
        /// </summary>
        private DataGridViewRow CreateRowFromRegister(MbusRegister reg)
        {
            DataGridViewRow ret = new DataGridViewRow();
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewCheckBoxCell itemChk = new DataGridViewCheckBoxCell();
            itemChk.Value = reg.enabled;
            ret.Cells.Add(itemChk);

            cell = new DataGridViewTextBoxCell();
            cell.Value = reg.description.ToString();
            ret.Cells.Add(cell);

            cell = new DataGridViewTextBoxCell();
            cell.Value = reg.scale.ToString();
            ret.Cells.Add(cell);

            cell = new DataGridViewTextBoxCell();
            cell.Value = reg.units.ToString();
            ret.Cells.Add(cell);

            cell = new DataGridViewTextBoxCell();
            // Shown one-based, so regNum 0 appears as 1; CellValueChanged subtracts 1 to find the
            // register again.
            cell.Value = (reg.regNum + 1).ToString();
            ret.Cells.Add(cell);
            return ret;
        }

        /// <summary>
        /// Enables the meter list and selects its first entry, which loads that meter's details.
        /// </summary>
        private void LoadMetersInListBox()
        {
            SetControlProperties(clb_meters, clb_meters.BackColor, true, true);
            SelectFirstItem(clb_meters);
        }

        /// <summary>
        /// CurrentValue is the state before the click, so Checked becomes enabled = false and any
        /// other state becomes true. The entry at SelectedIndex is replaced by an updated copy.
        /// </summary>
        private void clb_meters_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            //Update the value of the meter check status
            int selectedIndex = clb_meters.SelectedIndex;
            if (selectedIndex != -1)
            {
                CheckState cs = e.CurrentValue;
                MbusScannedMeter tempMeter = new MbusScannedMeter(_scannedMeters[selectedIndex]);
                tempMeter.enabled = (cs == CheckState.Checked) ? false : true;
                _scannedMeters[selectedIndex] = tempMeter;
            }
        }

        /// <summary>
        /// Ends the edit as soon as a check-box cell is released, so CellValueChanged fires at once
        /// instead of when the cell loses focus.
        /// </summary>
        private void dgv_registers_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex != -1)
            {
                dgv_registers.EndEdit();
            }
        }

        /// <summary>
        /// Finds the register by the selected meter and the shown number minus 1, then writes the
        /// new enabled value back. A failed lookup or cast is logged.
        /// </summary>
        private void dgv_registers_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0 && e.RowIndex != -1)
                {
                    bool _cellValue = false;

                    _cellValue = (bool)(dgv_registers[e.ColumnIndex, e.RowIndex].Value);
                    int meterIndex = clb_meters.SelectedIndex;
                    int regValue = Convert.ToInt32(dgv_registers.Rows[e.RowIndex].Cells[4].Value) - 1;
                    int selectedIndex =
                        _tempRegisters.FindIndex(x => x.meterIndex == meterIndex && x.regNum == regValue);
                    MbusRegister tempRegister = _tempRegisters[selectedIndex];
                    tempRegister.enabled = _cellValue;
                    _tempRegisters[selectedIndex] = tempRegister;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Exception raised on dgv_registers_CellValueChanged: ", ex);
            }
        }

        /// <summary>
        /// Always sends the bus-scan stop and sends the discovery stop only while discovery runs,
        /// then clears both phase flags. Results gathered so far stay.
        /// </summary>
        private void b_scanStop_Click(object sender, EventArgs e)
        {
            _mComm.SendString("1MU:CMD:STOPBUSSCAN", true);
            if (isDiscovering)
            {
                _mComm.SendString("1MU:CMD:STOPDISCOVER", true);
            }
            ArrangeControls(false);
            isScanning = false;
            isDiscovering = false;
        }

        /// <summary>
        /// The address range only feeds the primary BUSSCAN command, so it is enabled only when
        /// primary is chosen; all three radio handlers apply the same rule.
        /// </summary>
        private void rb_primary_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_primary.Checked)
            {
                nb_startRange.Enabled = true;
                nb_endRange.Enabled = true;
            }
            else
            {
                nb_startRange.Enabled = false;
                nb_endRange.Enabled = false;
            }
        }

        private void rb_secondary_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_primary.Checked)
            {
                nb_startRange.Enabled = true;
                nb_endRange.Enabled = true;
            }
            else
            {
                nb_startRange.Enabled = false;
                nb_endRange.Enabled = false;
            }
        }

        private void rb_singleAddress_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_primary.Checked)
            {
                nb_startRange.Enabled = true;
                nb_endRange.Enabled = true;
            }
            else
            {
                nb_startRange.Enabled = false;
                nb_endRange.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the advanced dialog with the current values. They are replaced only when it sets
        /// needSave, and take effect from the next command sent.
        /// </summary>
        private void b_advParams_Click(object sender, EventArgs e)
        {
            using (frmAdvDiscoverMbus frm = new frmAdvDiscoverMbus(_timeouts, _tInterFrame, _deepScan, _enableResetSubCode))
            {
                frm.ShowDialog();
                if (frm.needSave)
                {
                    _tInterFrame = frm.TimeInterFrame;
                    _deepScan = frm.DeepScan;
                    _enableResetSubCode = frm.ResetSubcode;
                    _timeouts = frm.timeouts;
                }
            }
        }

        #endregion

        /// <summary>
        /// Escape with no modifier keys acts like Cancel, asking first only when an input was
        /// changed.
        /// </summary>
        private void frmDiscoverMbus_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                if (formModified)
                {
                    if (MetroMessageBox.Show(TopLevelControl, Resources.message_closeForm, "",
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Information) == DialogResult.OK)
                    {
                        b_cancel_Click(null, null);
                    }
                }
                else
                {
                    b_cancel_Click(null, null);
                }
            }
        }
    }
}
