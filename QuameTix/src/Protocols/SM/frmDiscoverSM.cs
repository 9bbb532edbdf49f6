/*
 * Runs a bus scan for SM units over a V6CommObject link and lets the user choose which of the
 * found units to keep. Start sends the scan command and starts a 500 ms watchdog thread. Replies
 * arrive through InfoReceived, which moves the form from waiting for the OK reply (startScan) to
 * scanning (isScanning), parses each reported unit into _scannedUnits, updates the progress bar
 * and, on the end marker, fills the grid on the UI thread. The cross-thread helpers send control
 * changes from the message thread to the UI thread. Save keeps the checked rows, renumbers them,
 * stores replace or add in exportMode and sets saveChanges before closing.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using SelroTor;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace QuameTix.Protocols.SM
{
    public partial class frmDiscoverSM : MetroForm
    {
        /// <summary>
        /// Set by InputControls_OnChange and read by the Escape handler to decide whether to ask
        /// before closing.
        /// </summary>
        private bool formModified = false;

        #region Objects & variables
        /// <summary>
        /// Link to the module: scan commands go out through it, and its NewCommMessage and
        /// ConnectionLoss events drive InfoReceived and CommLossConnection.
        /// </summary>
        private V6CommObject _mComm;

        /// <summary>
        /// True from the OK reply to the scan command (StartScanning) until the end marker, an
        /// error or StopScanning. Unit and end lines are only processed while it is set.
        /// </summary>
        private bool isScanning = false;
        /// <summary>
        /// True between sending BUSSCAN and receiving its OK or ERR reply; InfoReceived only acts
        /// on OK lines while it is set.
        /// </summary>
        private bool startScan = false;
        /// <summary>
        /// Background watchdog that stops the scan if the module has not acknowledged it within 500
        /// ms.
        /// </summary>
        private Thread scanningTimeout;

        /// <summary>
        /// 0 when the user chose replace and 1 when they chose add; set only in SaveChanges.
        /// </summary>
        public int exportMode = 0;

        /// <summary>
        /// Units from the current scan. After SaveChanges it holds only the checked units,
        /// renumbered from 0.
        /// </summary>
        public List<SMUnit> _scannedUnits;

        private int _unitsLimit;

        /// <summary>
        /// Busy flag that ParseScannedUnit spins on, so only one unit is appended at a time.
        /// </summary>
        private bool isSavingUnit = false;

        /// <summary>
        /// Becomes true only when Save succeeds, so code holding the form can tell a save from a
        /// cancel.
        /// </summary>
        internal bool saveChanges = false;
        #endregion

        #region Delegates
        /// <summary>
        /// Signatures used to re-enter the matching helper on the UI thread through Invoke when it
        /// is called from the message thread.
        /// </summary>
        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
        private delegate void SetContinuousProgressBarCallback(MetroProgressBar pb);
        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);
        private delegate void SetProgressBarValueCallback(MetroProgressBar pb, int value);
        private delegate void SetTextInLabelCallback(Label l, string text);
        private delegate void StartMarqueeProgressBarCallback(MetroProgressBar pb);
        #endregion

        #region Initializations
        private void frmDiscoverSM_Load(object sender, EventArgs e)
        {
            // Set Tab order
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            // Tab order is set first so it follows the layout built by InitializeComponent.
            tabOrderManager.SetTabOrder();

            SetOEMResources();
            SetCustomTooltips();

            // Handlers are hooked here and unhooked on Save and Cancel, so replies keep reaching
            // this form only while it is open.
            _mComm.NewCommMessage += new EventHandler(InfoReceived);
            _mComm.ConnectionLoss += new EventHandler(CommLossConnection);
            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            // Cleared after the change handlers are attached, so the form opens as unmodified.
            formModified = false;
        }

        /// <summary>
        /// unitsMax is stored in _unitsLimit; mComm must be set before Load runs, because Load
        /// subscribes to its events.
        /// </summary>
        public frmDiscoverSM(V6CommObject mComm, int unitsMax)
        {
            // The main form is made the owner, so this dialog stays tied to it.
            Owner = Program.GetMainForm();

            _mComm = mComm;
            _unitsLimit = unitsMax;
            _scannedUnits = new List<SMUnit>();

            InitializeComponent();

            //Tracking analytics
            JalvirixAnalytics.TrackScreen(Name);
        }
        private void SetCustomTooltips()
        {
            // Each action button gets a tooltip text from the resource strings.
            this.tt_scanSM.SetToolTip(this.b_scanStart, Resources.tooltip_smScan_b_start);
            this.tt_scanSM.SetToolTip(this.b_scanStop, Resources.tooltip_smScan_b_stop);
            this.tt_scanSM.SetToolTip(this.b_save, Resources.tooltip_b_save);
            this.tt_scanSM.SetToolTip(this.b_cancel, Resources.tooltip_b_cancel);
        }

        private void SetOEMResources()
        {
            // The grid's selection colour is set to the OEM colour at both row level and cell
            // level.
            dgv_units.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_units.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_units.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        }
        #endregion

        #region Cross thread functions
        private void SetTextInLabel(Label l, string text)
        {
            // When the call comes from the comm thread, it is sent to the UI thread and this
            // method runs again there.
            if (l.InvokeRequired)
            {
                SetTextInLabelCallback d = new SetTextInLabelCallback(SetTextInLabel);
                Invoke(d, new object[] { l, text });
            }
            else
            {
                l.Text = text;
                l.Update();
            }
        }

        public void StartMarqueeProgressBar(MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                StartMarqueeProgressBarCallback d = new StartMarqueeProgressBarCallback(StartMarqueeProgressBar);
                Invoke(d, new object[] { pb });
            }
            else
            {
                // Switches the bar to an animated marquee with a fixed value and speed, using the
                // same marshalling pattern as SetTextInLabel.
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.Value = 20;
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.MarqueeAnimationSpeed = 300;
                pb.Enabled = true;
                pb.Update();
            }
        }

        public void SetContinuousProgressBar(MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                SetContinuousProgressBarCallback d = new SetContinuousProgressBarCallback(SetContinuousProgressBar);
                Invoke(d, new object[] { pb });
            }
            else
            {
                // Goes back to a normal bar with a 0–100 range, which matches the percent values
                // from UpdateScanProgressBar.
                pb.ProgressBarStyle = ProgressBarStyle.Continuous;
                pb.Maximum = 100;
            }
        }

        private void SetProgressBarValue(MetroProgressBar pb, int value)
        {
            if (pb.InvokeRequired)
            {
                SetProgressBarValueCallback d = new SetProgressBarValueCallback(SetProgressBarValue);
                Invoke(d, new object[] { pb, value });
            }
            else
            {
                // Every progress update also sets the status label and the "N %" label. For
                // example, 50 shows "50 %".
                l_scanInfo.Text = "Scanning...";
                // Update the progress Bar
                pb.Value = value;

                // Update the label text with the percent.
                l_percentScan.Text = value.ToString() + " %";

                // Let the form process pending OS messages so the display is refreshed.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Sets colour, enabled state and visibility together, so one marshalled call updates a
        /// control from any thread.
        /// </summary>
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback d = new SetControlPropertiesCallback(SetControlProperties);
                Invoke(d, new object[] { ctrl, backColor, enabled, visible });
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }

        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
        {
            if (dgv.InvokeRequired)
            {
                AddRowInDataGridViewCallback d = new AddRowInDataGridViewCallback(AddRowInDataGridView);
                Invoke(d, new object[] { dgv, dgvRow });
            }
            else
            {
                // Appends the prebuilt row on the UI thread.
                dgv.Rows.Add(dgvRow);
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// true locks Save and Start and enables Stop while a scan runs. false enables Start,
        /// disables Stop and hides the progress bar and both labels.
        /// </summary>
        private void ArrangeControls(bool scan)
        {
            if (scan)
            {
                // Buttons
                SetControlProperties(this.b_save, this.b_save.BackColor, false, true);
                SetControlProperties(this.b_scanStart, this.b_scanStart.BackColor, false, true);
                SetControlProperties(this.b_scanStop, this.b_scanStop.BackColor, true, true);
            }
            else
            {
                // Buttons
                if (dgv_units.Rows.Count > 0)
                    SetControlProperties(this.b_save, this.b_save.BackColor, true, true);
                SetControlProperties(this.b_scanStart, this.b_scanStart.BackColor, true, true);
                SetControlProperties(this.b_scanStop, this.b_scanStop.BackColor, false, true);

                // ProgressBar
                SetControlProperties(this.pb_scan, this.pb_scan.BackColor, false, false);
                // The labels take the progress bar's background colour, not their own.
                SetControlProperties(this.l_percentScan, this.pb_scan.BackColor, false, false);
                SetControlProperties(this.l_scanInfo, this.pb_scan.BackColor, false, false);
            }
        }

        /// <summary>
        /// Empties the grid and locks Save before a new scan.
        /// </summary>
        private void ClearControls()
        {
            dgv_units.Rows.Clear();
            b_save.Enabled = false;
        }
        #endregion

        #region Form controls events
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        /// <summary>
        /// The scan only starts on a connected link; otherwise the user gets a warning.
        /// </summary>
        private void b_scanStart_Click(object sender, EventArgs e)
        {
            if (_mComm.Connected)
            {
                // The grid and _scannedUnits are emptied together, so row indexes and list indexes
                // stay aligned for the new scan.
                ClearControls();
                _scannedUnits.Clear();

                l_percentScan.Text = "0 %";
                l_scanInfo.Text = "Initializing Scan";
                pb_scan.Value = 0;

                // Set before sending the command so that an OK reply arriving at once is still
                // recognised by InfoReceived.
                startScan = true;
                _mComm.SendString("1SM:CMD:BUSSCAN", true);
                ArrangeControls(true);

                // Create a new thread for the processing that has to be made after the scan to avoid blocking the one that
                // is listening for incoming messages from the module.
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

        private void b_save_Click(object sender, EventArgs e)
        {
            // SaveChanges always returns true, so this branch always runs.
            if(SaveChanges())
            {
                saveChanges = true;
                // Stops listening before closing, so late module messages do not reach a closed
                // form.
                _mComm.NewCommMessage -= InfoReceived;

                this.Close();
            }
        }

        private void b_scanStop_Click(object sender, EventArgs e)
        {
            // Stop only asks, and acts, while a scan is actually running.
            if (isScanning
                && (MetroMessageBox.Show(this, Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
                StopScanning();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // During a scan the user must confirm the stop; choosing No keeps the form open.
            if (isScanning)
            {
                if (MetroMessageBox.Show(this, Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    StopScanning();
                else
                    return;
            }

            _mComm.NewCommMessage -= InfoReceived;
            
            Close();
        }

        private void frmDiscoverSM_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape only counts without modifier keys. The designer sets KeyPreview, so the form
            // sees the key before the focused control.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {

                // With unsaved changes the user must confirm with OK; otherwise the form closes
                // through the same path as Cancel.
                if (formModified)
                {
                    if (MetroMessageBox.Show(TopLevelControl, Resources.message_closeForm, "",
                                           MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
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
        #endregion

        #region Functions
        /// <summary>
        /// Builds the result from the checked rows and returns true every time.
        /// </summary>
        private bool SaveChanges()
        {
            List<SMUnit> keptUnits = new List<SMUnit>();

            if (rb_saveReplace.Checked)
            {
                exportMode = 0;
            }
            else
            {
                exportMode = 1;
            }

            // Row i maps to _scannedUnits[row.Index]. This depends on LoadUnitsInDGV adding the
            // rows in the same order as the sorted list.
            for (int i = 0; i < dgv_units.Rows.Count; i++)
            {
                DataGridViewRow row = dgv_units.Rows[i];
                if (Convert.ToBoolean(row.Cells[0].Value))
                {
                    keptUnits.Add(_scannedUnits[row.Index]);
                }
            }

            // Kept units are rebuilt with idx 0..n-1. For example, if units at rows 0, 2 and 5 are
            // kept, they get idx 0, 1 and 2.
            for (int i = 0; i < keptUnits.Count; i++)
            {
                SMUnit keptUnit = new SMUnit(keptUnits[i]);
                keptUnit.idx = i;
                keptUnits[i] = keptUnit;
            }


            _scannedUnits = keptUnits;

            return true;
        }

        /// <summary>
        /// Watchdog body: if the OK reply has not arrived after 500 ms, isScanning is still false
        /// and the scan is stopped.
        /// </summary>
        private void WaitConnection()
        {
            Thread.Sleep(500);
            if (!isScanning)
            {
                // Closing the form during the wait can make the Invoke in StopScanning throw; both
                // exception types are ignored here.
                try
                {
                    StopScanning();
                }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { }
            }
        }

        /// <summary>
        /// sender holds the error text. A non-empty message is shown on the UI thread, then the
        /// link is disconnected; any failure is only logged.
        /// </summary>
        private void CommLossConnection(object sender, EventArgs e)
        {
            try
            {
                string errorMsg = sender.ToString();
                if (errorMsg != "")
                {
                    Invoke(new Action(() => MetroMessageBox.Show(this, errorMsg, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information)));
                }

                if (_mComm != null) _mComm.Disconnect();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// Clears the scanning state, sends the stop command to the module and restores the idle
        /// layout.
        /// </summary>
        private void StopScanning()
        {
            isScanning = false;
            _mComm.SendString("1SM:CMD:STOPBUSSCAN", true);
            ArrangeControls(false);
            // Invoke with an empty delegate makes a background caller wait until the UI thread has
            // reached this point.
            Invoke(new MethodInvoker(() => { }));
        }

        private void InfoReceived(Object s, EventArgs e)
        {
            // One event can carry several CRLF-separated lines, and each line is checked against
            // every marker below.
            string[] lines = Regex.Split(s.ToString(), "\r\n");
            foreach (string line in lines)
            {
                if (startScan)
                {
                    // An OK reply after BUSSCAN starts the scanning state. startScan is then
                    // cleared, so later OK lines are ignored.
                    if (line.Contains("1SM:CMD:OK"))
                    {
                        StartScanning();
                        startScan = false;
                    }
                }

                // A command error shows a failure message on the UI thread and then sends the stop
                // command.
                if (line.Contains("1SM:CMD:ERR"))
                {
                    startScan = false;
                    Invoke(new Action(() => MetroMessageBox.Show(Application.OpenForms[0], Resources.message_sm_scanFailed, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information)));
                    StopScanning();
                }

                // A scan-specific error only resets the state and the layout; it does not send the
                // stop command.
                if (line.Contains("1SM:CMD:BUSSCAN:ERR"))
                {
                    Invoke(new Action(() => MetroMessageBox.Show(Application.OpenForms[0], Resources.message_sm_scanFailed, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information)));
                    isScanning = false;
                    startScan = false;
                    ArrangeControls(false);
                }

                if (isScanning && line.Contains("CMD:BUSSCAN:MODEL"))
                {
                    ParseScannedUnit(line);
                }

                // Any line containing % is treated as a progress line of the form shown in the
                // comment.
                if (line.Contains("%"))   // BACK:SCANSTATE= 50%
                {
                    UpdateScanProgressBar(line);
                }

                if (isScanning && line.Contains("CMD:BUSSCAN:END"))
                {
                    isScanning = false;
                    startScan = false;

                    // Puts units back in arrival order before the grid is filled.
                    _scannedUnits = _scannedUnits.OrderBy(x => x.idx).ToList();

                    ArrangeControls(false);
                    // The grid is built on the UI thread, because this handler runs on the message
                    // thread.
                    Invoke(new MethodInvoker(() => LoadUnitsInDGV()));
                }
            }
        }

        private void LoadUnitsInDGV()
        {
            dgv_units.Rows.Clear();

            // The second OrderBy is stable, so the list ends up sorted by outdoor unit, then by
            // indoor unit. For example, (2,1),(1,3),(1,2) becomes (1,2),(1,3),(2,1).
            _scannedUnits = _scannedUnits.OrderBy(x => x.indoorUnit).OrderBy(x => x.outdoorUnit).ToList();
            foreach (SMUnit unit in _scannedUnits)
            {
                dgv_units.Rows.Add(GetRowFromUnit(unit));
            }

            // Save is only enabled when at least one unit was found.
            if (dgv_units.RowCount > 0) b_save.Enabled = true;
        }

        /// <summary>
        /// Cells are added in the grid's column order: enabled checkbox, outdoor, indoor, type and
        /// temperature sensor.
        /// </summary>
        private DataGridViewRow GetRowFromUnit(SMUnit unit)
        {
            // Build a row for the given unit
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            // Enabled Checkbox
            cell = new DataGridViewCheckBoxCell();
            cell.Value = unit.enabled;
            row.Cells.Add(cell);

            // Outdoor
            cell = new DataGridViewTextBoxCell();
            // Unit numbers are padded to two digits, so 5 shows as "05".
            cell.Value = unit.outdoorUnit.ToString().PadLeft(2, '0');
            row.Cells.Add(cell);

            // Indoor
            cell = new DataGridViewTextBoxCell();
            cell.Value = unit.indoorUnit.ToString().PadLeft(2, '0');
            row.Cells.Add(cell);

            // Type
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixSM.GetTypeTextFromIndex(unit.type);
            row.Cells.Add(cell);

            // Temperature sensor
            cell = new DataGridViewTextBoxCell();
            cell.Value = JalvirixSM.GetTempSensorTextFromIndex(unit.tempSensor);
            row.Cells.Add(cell);

            return row;
        }

        private void ParseScannedUnit(string line)
        {
            // Fields 3, 4 and 5 of the colon-separated line give type, outdoor unit and indoor
            // unit; field 6, if present, holds optional parameters.
            string[] lineParts = line.Split(':');

            // Parse line
            while (isSavingUnit)
            {
                Thread.Sleep(50);
            }

            isSavingUnit = true;

            SMUnit unitToSave = new SMUnit();
            // idx records the arrival position, which is used to restore arrival order at the end
            // of the scan.
            unitToSave.idx = _scannedUnits.Count;
            unitToSave.type = JalvirixSM.GetTypeFromText(TypeUtils.ParseParameter(lineParts[3]));
            unitToSave.outdoorUnit = Convert.ToInt32(TypeUtils.ParseParameter(lineParts[4]));
            unitToSave.indoorUnit = Convert.ToInt32(TypeUtils.ParseParameter(lineParts[5]));
            // The sensor is read only for EHS units with a seventh field; every other unit gets
            // NA.
            if (lineParts.Length > 6 && unitToSave.type == SmUnitType.EHS)  // The temperature sensor only exist in EHS unit
                unitToSave.tempSensor = PraseTemperatureSensor(lineParts[6]);
            else
                unitToSave.tempSensor = SmTempSensor.NA;

            unitToSave.description = "";
            unitToSave.enabled = true;

            // Outdoor-only (OU) entries are parsed but never added to the list.
            if (unitToSave.type != SmUnitType.OU)
                _scannedUnits.Add(unitToSave);

            isSavingUnit = false;
        }

        private SmTempSensor PraseTemperatureSensor(string optionalParams)
        {
            // Enabled only when the optional field mentions RoomTS; any other content means
            // disabled.
            if (optionalParams.Contains("RoomTS")) return SmTempSensor.ENABLED;
            else return SmTempSensor.DISABLED;
        }

        private void UpdateScanProgressBar(string line)  // BACK:SCANSTATE= 50%
        {
            // For "BACK:SCANSTATE= 50%", the text after '=' is " 50%". Dropping the last character
            // leaves " 50", and Convert.ToInt32 accepts the surrounding spaces, giving 50.
            string[] lineParts = line.Split('=');
            string percent = lineParts[1];
            int percentValue = Convert.ToInt32(percent.Substring(0, percent.Length - 1));

            SetProgressBarValue(pb_scan, percentValue);
        }

        /// <summary>
        /// Called on the OK reply. It sets isScanning and shows the progress bar and both labels.
        /// </summary>
        private void StartScanning()
        {
            isScanning = true;
            SetControlProperties(this.pb_scan, this.pb_scan.BackColor, true, true);
            SetControlProperties(this.l_percentScan, this.pb_scan.BackColor, true, true);
            SetControlProperties(this.l_scanInfo, this.l_scanInfo.BackColor, true, true);
            SetTextInLabel(this.l_scanInfo, "Preparing Samsung Scan...");
        }
        #endregion
    }
}
