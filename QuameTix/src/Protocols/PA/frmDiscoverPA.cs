/*
 * Discovers the units on one bus line of a connected device over a text command channel, lists
 * them in a grid and keeps the checked ones when the user saves. A start click sends a scan
 * command, and DataReceived, which the channel's NewCommMessage event calls with the reply text,
 * moves the scan through its stages using two flags per scan: startScan_* (command sent, waiting
 * for OK) and isScanning_* (OK received, results arriving). A deep scan first runs an outdoor-unit
 * scan. When it ends, the selected outdoor numbers that were also found are used to start an
 * indoor-unit scan. At the end of an indoor scan, the parsed PAUnit list is sorted and shown in
 * dgv_units. On save, the checked rows are copied back into _scannedUnits with renumbered idx
 * values, as long as their count does not exceed _maxUnits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;

namespace QuameTix.Protocols.PA
{
    public partial class frmDiscoverPA : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Set by any input change after construction; Escape asks for confirmation only when it is
        /// true.
        /// </summary>
        private bool formModified = false;
        private SelroTor.V6CommObject _mComm;

        /// <summary>
        /// Indoor-scan state: set when the device answers OK to an indoor scan command, cleared at
        /// END, on error or on stop; only while set are BUSSCAN result lines parsed.
        /// </summary>
        bool isScanning_IU;
        /// <summary>
        /// Set just before an indoor scan command is sent, so the next 1PA:CMD:OK is taken as that
        /// command's answer; cleared once it arrives or an error arrives.
        /// </summary>
        bool startScan_IU;

        /// <summary>
        /// Outdoor-scan counterparts of the two indoor flags above, used only by the first stage of
        /// a deep scan.
        /// </summary>
        bool isScanning_OU;
        bool startScan_OU;
        /// <summary>
        /// Watchdog thread from the most recent scan start; each start replaces it with a new one.
        /// </summary>
        private Thread scanningTimeout;

        public int exportMode = 0; // 0 - replace, 1 - append

        /// <summary>
        /// Indoor units parsed from BUSSCAN lines; after a successful save it holds only the
        /// checked units, renumbered from 0.
        /// </summary>
        public List<PAUnit> _scannedUnits;
        /// <summary>
        /// Outdoor unit numbers reported by the outdoor scan; intersected with selectedOUUnits to
        /// choose which outdoor units the deep indoor scan covers.
        /// </summary>
        private List<int> _scannedOUUnits;
        /// <summary>
        /// Outdoor numbers from nb_startOU to nb_endOU inclusive, rebuilt on each deep scan start.
        /// </summary>
        private List<int> selectedOUUnits;
        /// <summary>
        /// Upper limit on how many units SaveChanges accepts.
        /// </summary>
        private int _maxUnits;
        /// <summary>
        /// Held while JalvirixPA parses a result line into one of the scanned lists.
        /// </summary>
        private Mutex savingUnitMutex;
        /// <summary>
        /// Set to true only when a save succeeds, just before the form closes.
        /// </summary>
        internal bool saveChanges;

        /// <summary>
        /// Zero-based bus line sent as the LNK argument of every scan command.
        /// </summary>
        private int _lineIdx;

        /// <summary>
        /// The comm object is shared with the caller: this form adds handlers to its events and
        /// removes them again when it closes.
        /// </summary>
        public frmDiscoverPA(SelroTor.V6CommObject mComm, int maxUnits, int lineIdx)
        {
            _mComm = mComm;
            _maxUnits = maxUnits;
            _lineIdx = lineIdx;

            _scannedUnits = new List<PAUnit>();
            _scannedOUUnits = new List<int>();

            InitializeComponent();
            // Shows the line one-based: lineIdx 0 is shown as 1.
            l_lineName.Text = string.Format(Resources.discover_l_lineName, (lineIdx + 1).ToString());

            /* Initialize TabOrderManager */
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            SetOEMResources();
            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(Name);


            /* Attach delegates */
            _mComm.NewCommMessage += new EventHandler(DataReceived);
            // A connection loss shows the sender's text and disconnects the comm object.
            _mComm.ConnectionLoss += new EventHandler(CommLossConnection);
            // Detaches both handlers so a closed form gets no more comm events; removing a handler
            // that is already gone, as after save or cancel, has no effect.
            this.FormClosed += (sender, e) => { _mComm.NewCommMessage -= DataReceived; _mComm.ConnectionLoss -= CommLossConnection; };

            // Guards the scanned lists while result lines are parsed into them.
            savingUnitMutex = new Mutex();

            /* Attach event to the inputs to track if the window has been modified */
            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            // Reset after wiring, so only changes the user makes later count as modifications.
            formModified = false;
        }

        #region TOOLTIPS
        /// <summary>
        /// Sets custom tooltips for the class' Form
        /// </summary>
        private void SetCustomTooltips()
        {
            // Tooltip texts come from resources, one for each interactive control.
            tt_scanPA.SetToolTip(cb_enableDeepScan, Resources.tt_disc_cb_enableDeepScan);
            tt_scanPA.SetToolTip(nb_startOU, Resources.tt_disc_nb_startOU);
            tt_scanPA.SetToolTip(nb_endOU, Resources.tt_disc_nb_endOU);
            tt_scanPA.SetToolTip(b_scanStart, Resources.tt_disc_b_scanStart);
            tt_scanPA.SetToolTip(b_scanStop, Resources.tt_disc_b_scanStop);
            tt_scanPA.SetToolTip(rb_saveAdd, Resources.tt_disc_rb_saveAdd);
            tt_scanPA.SetToolTip(rb_saveReplace, Resources.tt_disc_rb_saveReplace);
            tt_scanPA.SetToolTip(b_save, Resources.tt_disc_b_save);
            tt_scanPA.SetToolTip(b_cancel, Resources.tt_disc_b_cancel);
        }
        #endregion //TOOLTIPS

        private void SetOEMResources()
        {
            // Row selection in the grid uses the OEM colour, set both per-row and as the grid
            // default.
            dgv_units.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_units.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_units.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        }

        #region THREAD_SAFE_FORM_OBJECTS
        /// <summary>
        /// The helpers in this region follow one pattern: when called from a thread that does not
        /// own the control, they re-post themselves through Invoke and wait for the UI thread to
        /// run them.
        /// </summary>
        private delegate void SetTextInLabelCallback(Label l, string text);
        private void SetTextInLabel(Label l, string text)
        {
            // Checks the label's owning thread, but marshals through the form, which runs on the
            // same UI thread.
            if (l.InvokeRequired)
            {
                SetTextInLabelCallback d = new SetTextInLabelCallback(SetTextInLabel);
                this.Invoke(d, new object[] { l, text });
            }
            else
            {
                l.Text = text;
                // Update repaints now instead of waiting for the next paint message.
                l.Update();
            }
        }
        private delegate void StartMarqueeProgressBarCallback(MetroFramework.Controls.MetroProgressBar pb);
        public void StartMarqueeProgressBar(MetroFramework.Controls.MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                StartMarqueeProgressBarCallback d = new StartMarqueeProgressBarCallback(StartMarqueeProgressBar);
                this.Invoke(d, new object[] { pb });
            }
            else
            {
                // Marquee style with speed 300 animates without a real percentage; Value 20 sets
                // the bar before the animation starts.
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.Value = 20;
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.MarqueeAnimationSpeed = 300;
                pb.Enabled = true;
                pb.Update();
            }
        }
        private delegate void SetContinuousProgressBarCallback(MetroFramework.Controls.MetroProgressBar pb);
        public void SetContinuousProgressBar(MetroFramework.Controls.MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                SetContinuousProgressBarCallback d = new SetContinuousProgressBarCallback(SetContinuousProgressBar);
                this.Invoke(d, new object[] { pb });
            }
            else
            {
                // Switches back to a 0-based percentage bar with Maximum 100, matching the values
                // from UpdateScanProgressBar.
                pb.ProgressBarStyle = ProgressBarStyle.Continuous;
                pb.Maximum = 100;
            }
        }
        private delegate void SetProgressBarValueCallback(MetroFramework.Controls.MetroProgressBar pb, int value);
        private void SetProgressBarValue(MetroFramework.Controls.MetroProgressBar pb, int value)
        {
            if (pb.InvokeRequired)
            {
                SetProgressBarValueCallback d = new SetProgressBarValueCallback(SetProgressBarValue);
                this.Invoke(d, new object[] { pb, value });
            }
            else
            {
                // The status text depends on which scan flag is set; if neither is set, the
                // previous text is kept.
                if (isScanning_IU)
                {
                    l_scanInfo.Text = "Scanning Indoor Units...";
                }
                else if (isScanning_OU)
                {
                    l_scanInfo.Text = "Scanning Outdoor Units...";
                }

                // value is written to the bar unchecked, so it must lie within the bar's range
                // (0-100 after SetContinuousProgressBar).
                pb.Value = value;
                l_percentScan.Text = value.ToString() + " %";
                // Pumps pending UI messages so the new percentage is drawn during a burst of
                // status lines.
                Application.DoEvents();
            }
        }
        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback d = new SetControlPropertiesCallback(SetControlProperties);
                this.Invoke(d, new object[] { ctrl, backColor, enabled, visible });
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }
        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
        {
            if (dgv.InvokeRequired)
            {
                AddRowInDataGridViewCallback d = new AddRowInDataGridViewCallback(AddRowInDataGridView);
                this.Invoke(d, new object[] { dgv, dgvRow });
            }
            else
            {
                dgv.Rows.Add(dgvRow);
            }
        }

        #endregion

        /// <summary>
        /// true locks the form for a running scan: save and start disabled, stop enabled. false
        /// re-enables start, disables stop and hides the progress widgets. Every change goes
        /// through SetControlProperties, so this can be called from the comm thread.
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
                // Save is re-enabled only when there are rows; this branch never disables it,
                // since ClearControls already did so when the scan started.
                if (dgv_units.Rows.Count > 0)
                {
                    SetControlProperties(b_save, b_save.BackColor, true, true);
                }
                SetControlProperties(b_scanStart, b_scanStart.BackColor, true, true);
                SetControlProperties(b_scanStop, b_scanStop.BackColor, false, true);
                SetControlProperties(pb_scan, pb_scan.BackColor, false, false);
                // The percent and info labels take the bar's back colour so the three hidden
                // widgets match.
                SetControlProperties(l_percentScan, pb_scan.BackColor, false, false);
                SetControlProperties(l_scanInfo, pb_scan.BackColor, false, false);

            }
        }
        /// <summary>
        /// Empties the grid and disables save; every scan start calls it so stale rows cannot be
        /// saved against a new unit list.
        /// </summary>
        private void ClearControls()
        {
            dgv_units.Rows.Clear();
            b_save.Enabled = false;
        }

        #region INPUTS CONTROLS ONCHANGE
        /// <summary>
        /// Handles the OnChange event of the Input controls
        /// </summary>
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// A deep scan goes outdoor first, then indoor on the chosen outdoor units; a normal scan
        /// sends a single indoor command. If the comm object is not connected, it only shows a
        /// warning.
        /// </summary>
        private void b_scanStart_Click(object sender, EventArgs e)
        {
            if (_mComm.Connected)
            {
                bool enableDeepScan = cb_enableDeepScan.Checked;

                if (enableDeepScan)
                {
                    MetroMessageBox.Show(this,
                        Resources.warning_deepScan, "",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);

                    selectedOUUnits = new List<int>();
                    // Inclusive range, e.g. 1 to 30 gives 30 entries; if start is greater than
                    // end, the list stays empty and the later intersection is empty too.
                    for (int ou = (int)nb_startOU.Value; ou <= nb_endOU.Value; ou++) { selectedOUUnits.Add(ou); }

                    StartOUBusscan(_lineIdx);
                }
                else
                {
                    // With deepScan false the list is used only to get a non-empty OU string past
                    // the check in StartIUBusscan; the command sent then carries only the link.
                    StartIUBusscan(_lineIdx, new List<int> { 0, 1 }, enableDeepScan);
                }
            }
            else
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.warning_startScanNotConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Does nothing unless JalvirixPA.GetOUArrayForScan returns a non-empty string for ouList.
        /// Otherwise it resets the grid and progress, sends BUSSCAN with that string (deep) or
        /// CABUSSCAN (normal), locks the controls and starts a 500 ms watchdog.
        /// </summary>
        private void StartIUBusscan(int linkID, List<int> ouList, bool deepScan = false)
        {
            string ouString;

            if ((ouString = JalvirixPA.GetOUArrayForScan(ouList)) != "")
            {
                ClearControls();
                _scannedUnits.Clear();

                l_percentScan.Text = "0 %";
                l_scanInfo.Text = "Initializing Scan";
                pb_scan.Value = 0;

                // Set before sending so that an OK which arrives immediately is still paired with
                // this command in DataReceived.
                startScan_IU = true;
                if (deepScan)
                {
                    _mComm.SendString("1PA:CMD:BUSSCAN:LNK:" + linkID.ToString() + ":" + ouString, true);
                }
                else
                {
                    _mComm.SendString("1PA:CMD:CABUSSCAN:LNK:" + linkID.ToString(), true);
                }


                ArrangeControls(true);

                // Background thread, so it never keeps the process alive. If no OK has set
                // isScanning_IU within 500 ms, it stops the scan.
                scanningTimeout = new Thread(new ThreadStart(WaitConnection_IU));
                scanningTimeout.IsBackground = true;
                scanningTimeout.Start();
            }
        }

        /// <summary>
        /// Also clears _scannedOUUnits, because the intersection done when the outdoor scan ends
        /// must see only this scan's results.
        /// </summary>
        private void StartOUBusscan(int linkID)
        {
            ClearControls();
            _scannedUnits.Clear();
            _scannedOUUnits.Clear();

            l_percentScan.Text = "0 %";
            l_scanInfo.Text = "Initializing OU Scan";
            pb_scan.Value = 0;

            startScan_OU = true;
            _mComm.SendString("1PA:CMD:OUBUSSCAN:LNK:" + linkID.ToString(), true);

            ArrangeControls(true);

            // Watchdog for the outdoor stage: it checks isScanning_OU after 500 ms.
            scanningTimeout = new Thread(new ThreadStart(WaitConnection_OU));
            scanningTimeout.IsBackground = true;
            scanningTimeout.Start();
        }

        /// <summary>
        /// A failed save keeps the form open with the grid intact; a successful one detaches the
        /// message handler first, so no later scan line can change _scannedUnits after the save.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            if (SaveChanges())
            {
                _mComm.NewCommMessage -= DataReceived;
                saveChanges = true;
                Close();
            }
            else
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Max Units count reached", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        private void b_scanStop_Click(object sender, EventArgs e)
        {
            // Only an indoor scan in progress is asked about and stopped here.
            if (isScanning_IU)
            {
                if (MetroMessageBox.Show(this,
                    Properties.Resources.message_questionStopScan, "",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    == DialogResult.Yes)
                {
                    StopScanning_IU();
                }
            }
        }
        private void b_cancel_Click(object sender, EventArgs e)
        {
            // If an indoor scan is running, answering No leaves the form open; Yes stops the scan
            // and then closes.
            if (isScanning_IU)
            {
                if (MetroMessageBox.Show(this,
                    Properties.Resources.message_questionStopScan, "",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    == DialogResult.Yes)
                {
                    StopScanning_IU();
                }
                else
                {
                    return;
                }
            }
            _mComm.NewCommMessage -= DataReceived;
            Close();
        }
        private void frmDiscoverPA_KeyDown(object sender, KeyEventArgs e)
        {
            #region ESCAPE
            // KeyPreview is on, so the form gets Escape before the focused control; Escape with
            // any modifier held does nothing.
            if (e.KeyCode == Keys.Escape)
            {
                if (e.Modifiers == 0)
                {
                    if (formModified)
                    {
                        if (MetroMessageBox.Show(TopLevelControl,
                                                    Properties.Resources.message_closeForm, "",
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Asterisk)
                            == DialogResult.OK)
                        {
                            // Both branches end in b_cancel_Click, so a running indoor scan still
                            // asks its own stop question.
                            b_cancel_Click(null, null);
                        }
                    }
                    else
                    {
                        b_cancel_Click(null, null);
                    }
                }
            }
            #endregion
        }
        #endregion EVENTS

        /// <summary>
        /// Returns false, leaving _scannedUnits unchanged, when more than _maxUnits rows are
        /// checked. It relies on row i of the grid being _scannedUnits[i], which LoadUnitsInDGV
        /// sets up by adding the rows in list order.
        /// </summary>
        private bool SaveChanges()
        {
            List<PAUnit> toSave = new List<PAUnit>();

            if (rb_saveReplace.Checked)
            {
                // Records whether the caller should replace its unit list (0) or append to it (1),
                // as chosen by the two radio buttons.
                exportMode = 0;
            }
            else
            {
                exportMode = 1;
            }

            foreach (DataGridViewRow row in dgv_units.Rows)
            {
                // Column 0 is the checkbox column; Convert.ToBoolean treats a null cell value as
                // false.
                if (Convert.ToBoolean(row.Cells[0].Value))
                {
                    toSave.Add(_scannedUnits[row.Index]);
                }
            }

            // idx is renumbered in grid order: if rows 0, 2 and 5 are checked, those units get idx
            // 0, 1 and 2.
            for (int i = 0; i < toSave.Count; i++)
            {
                PAUnit temp = toSave[i];
                temp.idx = i;

                toSave[i] = temp;
            }

            if(toSave.Count > _maxUnits)
            {
                // Cannot save Units Limit exceeded
                return false;
            }

            _scannedUnits = toSave;

            return true;
        }

        /// <summary>
        /// Runs on the watchdog thread. isScanning_IU still false after 500 ms means no OK came for
        /// the command, and the scan is stopped.
        /// </summary>
        private void WaitConnection_IU()
        {
            Thread.Sleep(500);
            if (!isScanning_IU)
            {
                StopScanning_IU();
            }
        }

        private void WaitConnection_OU()
        {
            Thread.Sleep(500);
            if (!isScanning_OU)
            {
                StopScanning_IU();
            }
        }
        /// <summary>
        /// Called by the comm object on connection loss; sender's string form is the message to
        /// show. The message box is marshalled to the UI thread, and any exception is logged, not
        /// rethrown.
        /// </summary>
        private void CommLossConnection(object sender, EventArgs e)
        {
            try
            {
                var msg = sender.ToString();
                if (msg != "")
                {
                    this.Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(this, msg, "",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                }
                if (_mComm != null)
                {
                    _mComm.Disconnect();
                }
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
            }
        }
        /// <summary>
        /// Stops current Indoor Units scan
        /// </summary>
        private void StopScanning_IU()
        {
            // Cleared before the stop command is sent, so that result or END lines that arrive
            // later are ignored.
            isScanning_IU = false;
            _mComm.SendString("1PA:CMD:STOPBUSSCAN", true);
            ArrangeControls(false);

            this.Invoke(new MethodInvoker(() =>
            {
            }));
        }

        private void StopScanning_OU()
        {
            isScanning_OU = false;
            _mComm.SendString("1PA:CMD:STOPBUSSCAN", true);
            ArrangeControls(false);

            this.Invoke(new MethodInvoker(() =>
            {
            }));
        }

        #region DATA MANAGEMENT
        /// <summary>
        /// The payload may hold several CRLF-separated lines. Each line is tested against every
        /// condition in turn with no else, so one line can trigger more than one branch. UI work
        /// from here goes through Invoke or the thread-safe helpers.
        /// </summary>
        private void DataReceived(object s, EventArgs e)
        {
            List<string> sRecv = Regex.Split(s.ToString(), "\r\n").ToList();

            foreach (string DataReceived in sRecv)
            {
                #region SCAN INDOOR UNITS
                // The OK counts only while startScan_IU is set, so each command starts one scan,
                // and later OKs, including the answer to STOPBUSSCAN, do not restart it.
                if (startScan_IU && DataReceived.Contains("1PA:CMD:OK"))
                {
                    StartScanning_IU();
                    startScan_IU = false;
                }
                // Any CMD:ERR line reaches both this branch and the outdoor one below, so it shows
                // the message in each and stops both scans.
                if (DataReceived.Contains("1PA:CMD:ERR"))
                {
                    startScan_IU = false;
                    this.Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableStartScan, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                    StopScanning_IU();
                }
                // The text CMD:BUSSCAN:LNK does not occur inside CMD:OUBUSSCAN:LNK, so indoor and
                // outdoor result lines reach only their own parser.
                if (isScanning_IU && DataReceived.Contains("CMD:BUSSCAN:LNK"))
                {
                    savingUnitMutex.WaitOne();

                    JalvirixPA.ParseScannedIUUnit(DataReceived, _scannedUnits);

                    savingUnitMutex.ReleaseMutex();
                }
                if (isScanning_IU && DataReceived.Contains("CMD:BUSSCAN:END"))
                {
                    isScanning_IU = false;
                    startScan_IU = false;

                    // Sorted by idx here, then sorted again by unit numbers in LoadUnitsInDGV
                    // before display.
                    _scannedUnits = _scannedUnits.OrderBy(x => x.idx).ToList();

                    ArrangeControls(false);
                    this.Invoke(new MethodInvoker(() =>
                    {
                        LoadUnitsInDGV();
                    }));
                }
                #endregion

                #region SCAN OUTDOOR UNITS

                // Same OK handshake as the indoor branch, tied to the outdoor command.
                if (startScan_OU && DataReceived.Contains("1PA:CMD:OK"))
                {
                    StartScanning_OU();
                    startScan_OU = false;
                }
                if (DataReceived.Contains("1PA:CMD:ERR"))
                {
                    startScan_OU = false;
                    this.Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableStartScan, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                    StopScanning_OU();
                }
                if (isScanning_OU && DataReceived.Contains("CMD:OUBUSSCAN:LNK"))
                {
                    savingUnitMutex.WaitOne();

                    JalvirixPA.ParseScannedOUUnit(DataReceived, _scannedOUUnits);

                    savingUnitMutex.ReleaseMutex();
                }
                // Ends the first stage of a deep scan. The intersection keeps selectedOUUnits
                // order without duplicates; e.g. selected 1 to 5 and found {2, 4, 9} gives [2, 4],
                // and the deep indoor scan starts on the UI thread.
                if (isScanning_OU && DataReceived.Contains("CMD:OUBUSSCAN:END"))
                {
                    isScanning_OU = false;
                    startScan_OU = false;
                    ArrangeControls(false);

                    this.Invoke(new MethodInvoker(() =>
                    {
                        var scanOUList = selectedOUUnits.Intersect(_scannedOUUnits).ToList();
                        StartIUBusscan(_lineIdx, scanOUList, true);
                    }));
                }

                #endregion


                // A BUSSCAN error clears all four scan flags, so later result, END and OK lines
                // are ignored until a new scan starts.
                if (DataReceived.Contains("1PA:CMD:BUSSCAN:ERR"))
                {
                    this.Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableStartScan, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                    isScanning_IU = false;
                    startScan_IU = false;
                    isScanning_OU = false;
                    startScan_OU = false;
                    ArrangeControls(false);
                }
                // STATUS lines update the progress bar whatever state the scan flags are in.
                if (DataReceived.Contains("STATUS"))
                {
                    UpdateScanProgressBar(DataReceived);
                }
            }
        }

        /// <summary>
        /// Must run on the UI thread; the DataReceived END branch calls it through Invoke.
        /// </summary>
        private void LoadUnitsInDGV()
        {
            dgv_units.Rows.Clear();

            // LINQ OrderBy is stable, so the second OrderBy sorts by outdoor unit and keeps
            // indoor-unit order within each outdoor unit: (OU1,IU3),(OU0,IU5),(OU0,IU2) becomes
            // (OU0,IU2),(OU0,IU5),(OU1,IU3).
            _scannedUnits =
                _scannedUnits.OrderBy(x => x.indoorUnit)
                    .OrderBy(x => x.outdoorUnit)
                    .ToList();

            // The rows are added in the same order as the list, which SaveChanges relies on when
            // it maps row.Index back to _scannedUnits.
            foreach (PAUnit unit in _scannedUnits)
            {
                dgv_units.Rows.Add(GetRowFromUnit(unit));
            }

            // Save stays disabled when the scan found no units.
            if (dgv_units.RowCount > 0) b_save.Enabled = true;
        }

        /// <summary>
        /// The cells are created in the grid's column order; cell 0 is the checkbox that
        /// SaveChanges reads. Unit numbers are stored from 0 and shown from 1 with two digits:
        /// outdoorUnit 0 gives "01", 9 gives "10".
        /// </summary>
        private DataGridViewRow GetRowFromUnit(PAUnit unit)
        {
            return new DataGridViewRow()
            {
                Cells =
                {
                    new DataGridViewCheckBoxCell() { Value = unit.enabled },
                    new DataGridViewTextBoxCell() { Value = (unit.outdoorUnit+ 1).ToString().PadLeft(2, '0') },
                    new DataGridViewTextBoxCell() { Value = (unit.indoorUnit + 1).ToString().PadLeft(2, '0') },
                    new DataGridViewTextBoxCell() { Value = JalvirixPA.GetTypeTextFromIndex(unit.type) },
                    new DataGridViewTextBoxCell() { Value = JalvirixPA.GetMasterSlaveText(unit.isMaster) },
                    new DataGridViewTextBoxCell() { Value = JalvirixPA.GetCCAddressText(unit.ccAddress) }
                }
            };
        }

        private void UpdateScanProgressBar(string line)
        {
            // Takes the fourth colon-separated field, the part after its first '=', and drops the
            // last character; a field "x=45%" gives "45%" and then 45. A line in another shape
            // throws out of this method.
            string toParse = line.Split(':')[3].Split('=')[1];
            int percentage = Convert.ToInt32(toParse.Substring(0, toParse.Length - 1));

            SetProgressBarValue(pb_scan, percentage);
        }

        #endregion

        /// <summary>
        /// Called from DataReceived when the OK arrives. Setting isScanning_IU here lets result
        /// lines through and tells the watchdog the scan has started.
        /// </summary>
        private void StartScanning_IU()
        {
            isScanning_IU = true;
            SetControlProperties(pb_scan, pb_scan.BackColor, true, true);
            SetControlProperties(l_percentScan, pb_scan.BackColor, true, true);
            SetControlProperties(l_scanInfo, l_scanInfo.BackColor, true, true);
            // The label text is replaced once the first STATUS line arrives, because
            // SetProgressBarValue sets its own text.
            SetTextInLabel(l_scanInfo, "Preparing Panasonic Indoor Units Scan...");
        }

        private void StartScanning_OU()
        {
            // Outdoor counterpart of StartScanning_IU: it lets OUBUSSCAN lines through and
            // satisfies the outdoor watchdog.
            isScanning_OU = true;
            SetControlProperties(pb_scan, pb_scan.BackColor, true, true);
            SetControlProperties(l_percentScan, pb_scan.BackColor, true, true);
            SetControlProperties(l_scanInfo, l_scanInfo.BackColor, true, true);
            SetTextInLabel(l_scanInfo, "Preparing Panasonic Outdoor Units Scan...");
        }

        private void cb_enableDeepScan_CheckedChanged(object sender, EventArgs e)
        {
            // The outdoor range inputs are shown only while deep scan is checked, the only mode
            // that reads them.
            p_OURange.Visible = cb_enableDeepScan.Checked;
        }

    }
}
