/*
 * Runs a bus scan for VRF air units over a V6CommObject, lists the units found in dgv_airUnits and
 * turns the checked ones into FjAirUnit entries on save. A scan goes through states: clicking
 * start sends a BUSSCAN command and sets _startingScan; an OK reply in InfoReceived sets
 * _isScanning; REFR and STATUS lines then fill _discoveredUnits and the progress bar; an END or
 * ERR line stops the scan. Comm events can arrive off the UI thread, so every control update from
 * them goes through the Invoke helpers. After a scan, row i of the grid and entry i of
 * _discoveredUnits describe the same unit, and the checkbox handler relies on that. SaveChanges
 * sorts the list, applies the indoor and outdoor limits, and leaves the result in _airUnits and
 * exportMode.
 */
using SelroTor;
using QuameTix.JalvirixUtils;
using MetroFramework;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace QuameTix.Protocols.FJ
{
    public partial class frmDiscoverFj : MetroForm
    {
        #region Globals

        /// <summary>
        /// Set by InputControls_OnChange and read on Escape to decide whether closing needs
        /// confirmation.
        /// </summary>
        private bool _formModified;
        private V6CommObject _mComm;
        /// <summary>
        /// True from the device's OK reply until StopScanning; InfoReceived ignores REFR, STATUS,
        /// END and ERR lines while it is false.
        /// </summary>
        private bool _isScanning;
        /// <summary>
        /// True from sending BUSSCAN until the OK reply arrives; only in this window is an OK or a
        /// BUSSCAN:ERR line treated as the answer to the start command.
        /// </summary>
        private bool _startingScan = false;
        /// <summary>
        /// Background thread running WaitConnection, started once per scan request.
        /// </summary>
        private Thread _scanningTimeout;
        /// <summary>
        /// Units parsed from REFR lines, keyed by refrigerant ID, unit ID and indoor flag; set to
        /// null by b_cancel_Click.
        /// </summary>
        public List<ScannedVrfDevice> _discoveredUnits;

        /// <summary>
        /// Filled by SaveChanges with one entry per enabled unit.
        /// </summary>
        public List<FjAirUnit> _airUnits;
        public DefaultAirUnit _defUnit;
        /// <summary>
        /// 0 when the replace radio button is checked at save, 1 for add.
        /// </summary>
        public int exportMode;
        /// <summary>
        /// Upper bounds on indoor and outdoor units checked in SaveChanges.
        /// </summary>
        private int _iuLimit;
        private int _ouLimit;

        #endregion Globals

        #region PrivateMethods

        /// <summary>
        /// Subscribes to the comm events only once the form loads, and removes the handlers again
        /// when the form closes.
        /// </summary>
        private void frmDiscoverFJ_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            _mComm.NewCommMessage += InfoReceived;
            _mComm.ConnectionLoss += CommLossConnection;
            FormClosed += (s, a) =>
            {
                _mComm.NewCommMessage -= InfoReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
            };

            // The list is created here rather than in the constructor, so b_scan_Click needs the
            // form to have loaded before it can clear it.
            _discoveredUnits = new List<ScannedVrfDevice>();
            dgv_airUnits.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            SetCustomTooltips();
            // Every change reported through EventsChangedOnForm marks the form as modified.
            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            // Reset after the hooks are in place, so the form starts as unmodified.
            _formModified = false;
        }

        #endregion PrivateMethods

        #region Publicmethods

        /// <summary>
        /// The limit parameters have the same names as the fields, hence the this qualifier below.
        /// </summary>
        public frmDiscoverFj(V6CommObject mComm, DefaultAirUnit defUnit, int _iuLimit, int _ouLimit)
        {
            // Owner is set before InitializeComponent, so the main form owns the dialog from the
            // start.
            Owner = Program.GetMainForm(null);
            _mComm = mComm;
            _defUnit = defUnit;
            this._iuLimit = _iuLimit;
            this._ouLimit = _ouLimit;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }



        #endregion Publicmethods


        #region ImportJVCMethods

        /// <summary>
        /// Tooltip texts come from the resource file, one for each scan, save and option control.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_scanFJ.SetToolTip(cb_priority, Properties.Resources.tooltip_cb_priority);
            tt_scanFJ.SetToolTip(nb_startRange, Properties.Resources.tooltip_nb_startRange);
            tt_scanFJ.SetToolTip(nb_endRange, Properties.Resources.tooltip_nb_endRange);
            tt_scanFJ.SetToolTip(b_scanStart, Properties.Resources.tooltip_b_scanStart);
            tt_scanFJ.SetToolTip(b_scanStop, Properties.Resources.tooltip_b_scanStop);
            tt_scanFJ.SetToolTip(rb_saveAdd, Properties.Resources.tooltip_rb_saveAdd);
            tt_scanFJ.SetToolTip(rb_saveReplace, Properties.Resources.tooltip_rb_saveReplace);
            tt_scanFJ.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_scanFJ.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);

        /// <summary>
        /// Can be called from any thread; off the UI thread it re-enters itself through Invoke,
        /// which blocks until the row is added.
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
                dgv.Rows.Add(dgvRow);
            }
        }

        private delegate void UpdateRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow, int index);

        /// <summary>
        /// Replaces the row at rowIndex by removing it and inserting dgvRow at the same position,
        /// marshalled to the UI thread when needed.
        /// </summary>
        public void UpdateRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow, int rowIndex)
        {
            if (dgv.InvokeRequired)
            {
                UpdateRowInDataGridViewCallback d = new UpdateRowInDataGridViewCallback(UpdateRowInDataGridView);
                this.Invoke(d, new object[] { dgv, dgvRow, rowIndex });
            }
            else
            {
                dgv.Rows.RemoveAt(rowIndex);
                dgv.Rows.Insert(rowIndex, dgvRow);
            }
        }

        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);

        /// <summary>
        /// Sets colour, enabled and visible state together on the UI thread, using the same Invoke
        /// re-entry pattern as the row helpers.
        /// </summary>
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

        private delegate void SetProgressBarValueCallback(MetroFramework.Controls.MetroProgressBar pb, int value);

        /// <summary>
        /// Marshals to the UI thread and also updates l_percentSent, so the label always shows the
        /// same number as the bar.
        /// </summary>
        private void SetProgressBarValue(MetroFramework.Controls.MetroProgressBar pb, int value)
        {
            if (pb.InvokeRequired)
            {
                SetProgressBarValueCallback d = new SetProgressBarValueCallback(SetProgressBarValue);
                this.Invoke(d, new object[] { pb, value });
            }
            else
            {
                pb.Value = value;
                l_percentSent.Text = value.ToString() + " %";
            }
        }

        private void InputControls_OnChange(object sender, EventArgs e)
        {
            _formModified = true;
        }

        private void b_scanStop_Click(object sender, EventArgs e)
        {
            StopScanning();
        }

        /// <summary>
        /// The form closes only when SaveChanges passes both unit limits; otherwise it stays open
        /// with the scan results.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            if (SaveChanges())
            {
                Close();
            }
        }

        /// <summary>
        /// Shared by the cancel button and the Escape key; when a scan is running and the user
        /// answers No, the method returns and the form stays open.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            if (_isScanning)
            {
                if (MetroMessageBox.Show(this, Properties.Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    StopScanning();
                }
                else
                {
                    return;
                }
            }
            // The list is dropped before closing, so a caller reading _discoveredUnits after
            // cancel gets null.
            _discoveredUnits = null;

            _mComm.NewCommMessage -= InfoReceived;
            Close();
        }

        /// <summary>
        /// Starts a scan only while the comm link is connected; the grid, the list and the progress
        /// display are cleared first, even if the range check below then rejects the input.
        /// </summary>
        private void b_scan_Click(object sender, EventArgs e)
        {
            if (_mComm.Connected)
            {
                dgv_airUnits.Rows.Clear();
                _discoveredUnits.Clear();

                l_percentSent.Text = "0 %";
                pb_scan.Value = 0;

                // Rejects, for example, start 10 and end 5, because the end is below the start.
                if (nb_startRange.Value < 0 || nb_endRange.Value > 99 || nb_endRange.Value < nb_startRange.Value)
                {

                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_fj_range, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Set before sending, so an OK reply that arrives quickly is still recognised as
                // the answer to this command.
                _startingScan = true;
                // The command carries a 1 or 0 flag from the priority checkbox, then the start and
                // end numbers as typed, e.g. "1FV:CMD:BUSSCAN,1,0,99".
                if (cb_priority.Checked)
                {
                    _mComm.SendString("1FV:CMD:BUSSCAN,1," + nb_startRange.Text + "," + nb_endRange.Text, true);
                }
                else
                {
                    _mComm.SendString("1FV:CMD:BUSSCAN,0," + nb_startRange.Text + "," + nb_endRange.Text, true);
                }

                ArrangeControls(true);
                // WaitConnection cancels the scan if no OK has arrived 500 ms after the command
                // was sent.
                _scanningTimeout = new Thread(WaitConnection);
                _scanningTimeout.IsBackground = true;
                _scanningTimeout.Start();
            }
            else
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.warning_startScanNotConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Only checkbox edits in data rows (column 0, row not -1) are copied back to
        /// _discoveredUnits.
        /// </summary>
        private void dgv_airUnits_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex != -1)
            {
                var enabled = (bool)dgv_airUnits[e.ColumnIndex, e.RowIndex].Value;
                // Uses the grid row index as the list index; this holds because the rows were
                // added in list order after the scan.
                ScannedVrfDevice newValue = _discoveredUnits[dgv_airUnits.CurrentCell.RowIndex];
                newValue.enabled = enabled;
                _discoveredUnits[dgv_airUnits.CurrentCell.RowIndex] = newValue;
                UpdateLabelCounters();
            }
        }

        /// <summary>
        /// Counts the checked rows, using the "IU" text in column 3 to tell indoor from outdoor;
        /// any other text counts as outdoor.
        /// </summary>
        private void UpdateLabelCounters()
        {
            var IUs = 0;
            var OUs = 0;
            foreach (DataGridViewRow row in dgv_airUnits.Rows)
            {
                if ((bool)row.Cells[0].Value)
                {
                    if ((string)row.Cells[3].Value == "IU")
                    {
                        IUs++;
                    }
                    else
                    {
                        OUs++;
                    }
                }
            }
            l_selectedIU.Text = IUs.ToString();
            l_selectedOU.Text = OUs.ToString();
        }

        /// <summary>
        /// Ending the edit on mouse-up commits the checkbox value at once, so CellValueChanged
        /// fires on the click and not only when the cell loses focus.
        /// </summary>
        private void dgv_airUnits_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex != -1)
            {
                dgv_airUnits.EndEdit();
            }
        }

        /// <summary>
        /// The designer sets KeyPreview, so the form sees Escape before its child controls do.
        /// </summary>
        private void frmDiscoverFj_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Escape) && (e.Modifiers == Keys.None))
            {
                if (_formModified)
                {
                    // Asks for confirmation only when an input control has changed; in both cases
                    // the close goes through b_cancel_Click, which also handles a running scan.
                    if (MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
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

        /// <summary>
        /// Runs on the background thread started by b_scan_Click.
        /// </summary>
        private void WaitConnection()
        {
            Thread.Sleep(500);
            // StopScanning sends STOPBUSSCAN and restores the buttons when the start command was
            // never confirmed.
            if (!_isScanning) StopScanning();
        }

        /// <summary>
        /// The sender's string form is the text to show; an empty string skips the message box, but
        /// the link is disconnected in every case.
        /// </summary>
        private void CommLossConnection(object sender, EventArgs e)
        {
            var msg = sender.ToString();
            if (msg != "")
            {
                Invoke(new Action(() =>
                {
                    MetroMessageBox.Show(this, msg, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }));
            }

            _mComm?.Disconnect();
        }

        /// <summary>
        /// With scan true, only the stop button is enabled. With false, start is re-enabled, stop
        /// disabled, the progress bar and percent label hidden, and save enabled only when the grid
        /// has rows.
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
                // Save is not disabled here when the grid is empty, so it keeps whatever state it
                // had before.
                if (dgv_airUnits.Rows.Count > 0)
                {
                    SetControlProperties(b_save, b_save.BackColor, true, true);
                }
                SetControlProperties(b_scanStart, b_scanStart.BackColor, true, true);
                SetControlProperties(b_scanStop, b_scanStop.BackColor, false, true);
                SetControlProperties(pb_scan, pb_scan.BackColor, false, false);
                SetControlProperties(l_percentSent, pb_scan.BackColor, false, false);
            }
        }

        /// <summary>
        /// One event can carry several lines, so each line is checked on its own against the start,
        /// progress, end and error markers.
        /// </summary>
        private void InfoReceived(object s, EventArgs e)
        {
            string[] messageList = Regex.Split(s.ToString(), Environment.NewLine);
            foreach (string line in messageList)
            {
                // An OK line seen while _startingScan is set switches the form into scanning mode
                // and clears _startingScan, so later OK lines are ignored.
                if (_startingScan && line.Contains("1FV:CMD:OK"))
                {
                    StartScanning();
                    _startingScan = false;
                }
                else if (_startingScan && line.Contains("CMD:BUSSCAN:ERR"))
                {
                    // A BUSSCAN error before the OK means the start failed; the message is shown
                    // on the UI thread, then the scan is stopped.
                    Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_fj_scanInitFail, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }));
                    StopScanning();
                }
                // StartScanning may set _isScanning while this same line is handled, so the checks
                // below also run for that line.
                if (_isScanning)
                {
                    if (line.Contains("1FV:CMD:BUSSCAN:REFR"))
                    {
                        ParseDiscoveredUnit(line);
                    }
                    if (line.Contains("1FV:CMD:BUSSCAN:STATUS"))
                    {
                        UpdateScanProgressBar(line);
                    }
                    // On END, incomplete refrigerant groups are pruned, the rows are added, a
                    // firmware warning is shown for each outdoor unit that reports POWER_MONITOR 1
                    // and ENERGY_SAVING_SUPPORT 0, and only then is the scan stopped.
                    if (_isScanning && line.Contains("1FV:CMD:BUSSCAN:END"))
                    {
                        JalvirixLog.WriteMessage(line + " message received. Discover VRF Units ends", ActionKind.Undefined, ActionType.Application);
                        // BeginInvoke queues the completion message without waiting, so row
                        // building continues while it is pending.
                        BeginInvoke(new Action(() =>
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_fj_scanFinished,
                                "",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }));
                        // Pruning comes before the rows are built, so grid rows and list entries
                        // keep the same index order.
                        CheckScanUnits();
                        JalvirixLog.WriteMessage("Placing discovered VRF units in DGV", ActionKind.Undefined, ActionType.Application);
                        foreach (ScannedVrfDevice dev in _discoveredUnits)
                        {
                            DataGridViewRow newRow = CreateAirUnitRowFromDevice(dev);
                            // AddRowInDataGridView blocks until the row exists, so all rows are in
                            // the grid before StopScanning calls ArrangeControls, which enables
                            // save.
                            AddRowInDataGridView(dgv_airUnits, newRow);

                            if (dev.isIndoor == false)
                            {
                                if (_defUnit.GetParamValue(dev.extraParameters, "POWER_MONITOR") == 1)
                                {
                                    if (_defUnit.GetParamValue(dev.extraParameters, "ENERGY_SAVING_SUPPORT") == 0)
                                    {
                                        JalvirixLog.WriteMessage($"Invalid FW for VRF unit REF:{dev.refrigerantID}, ID={dev.unitID}", ActionKind.Undefined, ActionType.Application);
                                        Invoke(new Action(() =>
                                       {
                                           // Refrigerant and unit IDs are printed as two digits
                                           // each, e.g. refrigerant 3 and unit 5 become "03_05".
                                           MetroMessageBox.Show(this, $"{Properties.Resources.message_fj_updateFWrequired} {dev.refrigerantID:00}_{dev.unitID:00}", "",
                                               MessageBoxButtons.OK, MessageBoxIcon.Information);
                                       }));
                                    }
                                }
                            }
                        }
                        StopScanning();
                    }
                    // An ERR line during the scan stops it without adding any rows.
                    if (_isScanning && line.Contains("1FV:CMD:BUSSCAN:ERR"))
                    {
                        Invoke(new Action(() =>
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_fj_scanError,
                                "",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }));
                        StopScanning();
                    }
                }
            }
        }

        /// <summary>
        /// Removes every unit whose refrigerant group lacks a master outdoor unit or any indoor
        /// unit, e.g. a refrigerant with indoor units only loses all its entries.
        /// </summary>
        private void CheckScanUnits()
        {
            JalvirixLog.WriteMessage("Check VRF scanned units...", ActionKind.Undefined, ActionType.Application);
            var toBeDeleted = new List<int>();
            for (int i = 0; i < _discoveredUnits.Count; i++)
            {
                if (!CheckHasOUMaster(_discoveredUnits[i].refrigerantID) || CheckHasIU(_discoveredUnits[i].refrigerantID) == false)
                {
                    toBeDeleted.Add(i);
                }
            }
            // Sorting the indices in descending order keeps the lower indices valid while entries
            // are removed.
            toBeDeleted = toBeDeleted.OrderByDescending(x => x).ToList();
            // Indices are removed highest first, so the remaining indices stay valid.
            for (int i = 0; i < toBeDeleted.Count; i++)
            {
                JalvirixLog.WriteMessage("Deleting VRF unit " + i, ActionKind.Undefined, ActionType.Application);
                _discoveredUnits.RemoveAt(toBeDeleted[i]);
            }
        }

        /// <summary>
        /// True when at least one indoor unit shares the given refrigerant ID.
        /// </summary>
        private bool CheckHasIU(int refrigerantID)
        {
            var vrfIus = _discoveredUnits.Where(x => x.refrigerantID == refrigerantID).ToList();
            foreach (ScannedVrfDevice iur in vrfIus)
            {
                if (iur.isIndoor == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when an outdoor unit with isMaster set shares the given refrigerant ID.
        /// </summary>
        private bool CheckHasOUMaster(int refrigerantID)
        {
            var vrfOus = _discoveredUnits.Where(x => x.refrigerantID == refrigerantID).ToList();
            foreach (ScannedVrfDevice iur in vrfOus)
            {
                if (iur.isIndoor == false && iur.isMaster == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds or updates one unit from a colon-separated line. Every key is matched against the
        /// identity parsed so far, so once, e.g., REFR[2] and IU[7] are read, a stored unit with
        /// refrigerant 2, indoor, ID 7 is picked up and the remaining keys update that entry.
        /// </summary>
        private void ParseDiscoveredUnit(string line)
        {
            ScannedVrfDevice newDevice = new ScannedVrfDevice();
            // A new device starts from the default parameter set; this is replaced when a stored
            // entry is matched.
            newDevice.extraParameters = _defUnit.LoadDefaultParams();

            string[] keys = line.Split(':');

            // With -1 IDs, keys read before REFR and IU or OU only match a stored entry that also
            // has -1 IDs.
            newDevice.refrigerantID = -1;
            newDevice.unitID = -1;
            newDevice.enabled = true;
            var index = -1;
            foreach (string key in keys)
            {
                index = _discoveredUnits.FindIndex(x => (x.unitID == newDevice.unitID && x.isIndoor == newDevice.isIndoor && x.refrigerantID == newDevice.refrigerantID));
                if (index != -1)
                {
                    // From here on, newDevice is the stored entry, and it is written back at the
                    // end of each iteration.
                    newDevice = _discoveredUnits[index];
                    newDevice.extraParameters = _discoveredUnits[index].extraParameters;
                }
                if (key.StartsWith("REFR["))
                {
                    newDevice.refrigerantID = Convert.ToInt32(ParseAirUnitParameter("REFR", key));
                }
                else if (key.StartsWith("IU["))
                {
                    newDevice.unitID = Convert.ToInt32(ParseAirUnitParameter("IU", key));
                    newDevice.isIndoor = true;
                }
                else if (key.StartsWith("OU["))
                {
                    var outdoorIndex = Convert.ToInt32(ParseAirUnitParameter("OU", key));
                    // Outdoor numbers are shifted down by 65, e.g. OU[66] gives unit ID 1.
                    newDevice.unitID = outdoorIndex - 65;
                    newDevice.isIndoor = false;
                }
                else if (key.StartsWith("M/S["))
                {
                    // Uses the refrigerant and unit IDs parsed so far, so the result depends on
                    // REFR and IU or OU appearing earlier in the line.
                    newDevice.master_slave = ParseAirUnitParameter("M/S", key);
                    newDevice = UpdateRefrigerantMasterStatus(newDevice, _discoveredUnits);
                    // Records the refrigerant ID and the master ID in the parameter array as
                    // MASTER_REFR and MASTER_UNIT_NO.
                    newDevice.extraParameters = _defUnit.UpdateParamsArray(newDevice.extraParameters, "MASTER_REFR", newDevice.refrigerantID);
                    newDevice.extraParameters = _defUnit.UpdateParamsArray(newDevice.extraParameters, "MASTER_UNIT_NO", newDevice.masterID);
                }
                else if (key.StartsWith("SYSTEM_TYPE["))
                {
                    newDevice.system_type = ParseAirUnitParameter("SYSTEM_TYPE", key);
                }
                else if (key.StartsWith("DISPLAY_ICON["))
                {
                    newDevice.display_icon = ParseAirUnitParameter("DISPLAY_ICON", key);
                }
                else if (key.StartsWith("CAPACITY["))
                {
                    newDevice.capacity_iu = ParseAirUnitParameter("CAPACITY", key);
                }
                
                else if (key.StartsWith("RB_GA["))
                {
                    newDevice.rb_ga = ParseAirUnitParameter("RB_GA", key);
                }

                
                else if (key.Contains("["))
                {
                    // Any other bracketed key becomes a named parameter, e.g. "POWER_MONITOR[1]"
                    // sets POWER_MONITOR to 1; Convert.ToInt32 throws if the bracket content is
                    // not a whole number.
                    string param = key.Split('[')[0];
                    int value = Convert.ToInt32(key.Split('[')[1].Substring(0, (key.Split('[')[1].Length - 1)));
                    newDevice.extraParameters = _defUnit.UpdateParamsArray(newDevice.extraParameters, param, value);
                }

                // A matched entry is stored back after each key, so UpdateRefrigerantMasterStatus
                // and the next lookup see the latest values.
                if (index != -1)
                {
                    _discoveredUnits[index] = newDevice;
                }
            }
            // Uses index from the last key only; when no key matched a stored unit, the device is
            // appended as a new unit.
            if (index == -1)
            {
                _discoveredUnits.Add(newDevice);
            }
        }

        /// <summary>
        /// A MASTER unit sets masterID to its own unit ID on every stored unit of the same
        /// refrigerant. Any other value clears isMaster and takes masterID from the first stored
        /// master of that refrigerant, so it relies on that master having been parsed earlier.
        /// </summary>
        private ScannedVrfDevice UpdateRefrigerantMasterStatus(ScannedVrfDevice newDevice, List<ScannedVrfDevice> discoveredUnits)
        {
            if (newDevice.master_slave == "MASTER")
            {
                newDevice.isMaster = true;
                // Each updated copy from deviceSameRef is written back to its entry stored in
                // discoveredUnits.
                List<ScannedVrfDevice> deviceSameRef = discoveredUnits.Where(x => x.refrigerantID == newDevice.refrigerantID).ToList();
                for (int i = 0; i < deviceSameRef.Count; i++)
                {
                    ScannedVrfDevice currentrow = deviceSameRef[i];
                    currentrow.masterID = newDevice.unitID;
                    int stored = discoveredUnits.FindIndex(x => x.refrigerantID == currentrow.refrigerantID && x.unitID == currentrow.unitID && x.isIndoor == currentrow.isIndoor);
                    discoveredUnits[stored] = currentrow;
                }
            }
            else
            {
                newDevice.isMaster = false;
                // Only units already in discoveredUnits are searched; the device being parsed is
                // not in the list until ParseDiscoveredUnit adds it.
                ScannedVrfDevice masterDevice = discoveredUnits.Find(x => x.refrigerantID == newDevice.refrigerantID && x.isMaster);
                newDevice.masterID = masterDevice.unitID;
            }

            return newDevice;
        }

        /// <summary>
        /// Cells follow the grid's column order: enabled checkbox, refrigerant ID, unit ID, "IU" or
        /// "OU", RCG_REFR and RCG_UNIT.
        /// </summary>
        private DataGridViewRow CreateAirUnitRowFromDevice(ScannedVrfDevice newDevice)
        {
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            var cbCell = new DataGridViewCheckBoxCell();
            cbCell.Value = newDevice.enabled;
            row.Cells.Add(cbCell);

            //Ref
            cell = new DataGridViewTextBoxCell();
            cell.Value = newDevice.refrigerantID.ToString();
            row.Cells.Add(cell);

            //Id unit
            cell = new DataGridViewTextBoxCell();
            cell.Value = newDevice.unitID.ToString();
            row.Cells.Add(cell);

            //Indoor or Outdoor

            cell = new DataGridViewTextBoxCell();
            // UpdateLabelCounters reads this exact "IU" text to count indoor units.
            cell.Value = (newDevice.isIndoor) ? "IU" : "OU";
            row.Cells.Add(cell);

            //RCG master
            cell = new DataGridViewTextBoxCell();
            // A parameter value of -1 is shown as "-", any other value as the number.
            if (_defUnit.GetParamValue(newDevice.extraParameters, "RCG_REFR") == -1)
            {
                cell.Value = "-";
            }
            else
            {
                cell.Value = _defUnit.GetParamValue(newDevice.extraParameters, "RCG_REFR");
            }
            row.Cells.Add(cell);

            //IU master
            cell = new DataGridViewTextBoxCell();
            if (_defUnit.GetParamValue(newDevice.extraParameters, "RCG_UNIT") == -1)
            {
                cell.Value = "-";
            }
            else
            {
                cell.Value = _defUnit.GetParamValue(newDevice.extraParameters, "RCG_UNIT");
            }
            row.Cells.Add(cell);

            return row;
        }

        /// <summary>
        /// Returns the text between the first '[' and the last character, e.g. "CAPACITY[40]" gives
        /// start 9, length 12 - 9 - 1 = 2, so "40".
        /// </summary>
        private string ParseAirUnitParameter(string key, string line)
        {
            var start = line.IndexOf('[') + 1;
            var len = line.Length - start - 1;
            return line.Substring(start, len);
        }

        /// <summary>
        /// Takes the text after the first '=' and drops its last character, e.g. a part "45%" gives
        /// 45.
        /// </summary>
        private void UpdateScanProgressBar(string line)
        {
            string percentString = line.Split('=')[1];
            int _val = Convert.ToInt32(percentString.Substring(0, percentString.Length - 1));
            SetProgressBarValue(pb_scan, _val);
        }

        /// <summary>
        /// Clears _isScanning first, so lines that arrive after this are no longer parsed; the stop
        /// command is sent even when no scan was confirmed.
        /// </summary>
        private void StopScanning()
        {
            _isScanning = false;
            _mComm.SendString("1FV:CMD:STOPBUSSCAN", true);
            ArrangeControls(false);
        }

        /// <summary>
        /// Called only from InfoReceived on the OK reply; it also shows the progress bar and
        /// percent label that ArrangeControls(false) hid.
        /// </summary>
        private void StartScanning()
        {
            _isScanning = true;
            SetControlProperties(pb_scan, pb_scan.BackColor, true, true);
            SetControlProperties(l_percentSent, pb_scan.BackColor, true, true);
        }

        /// <summary>
        /// Returns false when either limit is exceeded; in that case the form stays open with
        /// _discoveredUnits back in scan order.
        /// </summary>
        private bool SaveChanges()
        {
            _airUnits = new List<FjAirUnit>();
            // Keeps the scan-order list so it can be restored if the limits fail, keeping grid
            // rows and list indices aligned for the checkbox handler.
            var scanOrder = _discoveredUnits;
            // Sorts by refrigerant, then outdoor before indoor (false sorts before true), then
            // unit ID.
            _discoveredUnits = _discoveredUnits.OrderBy(x => x.refrigerantID).ThenBy(x => x.isIndoor).ThenBy(x => x.unitID).ToList();
            if (rb_saveReplace.Checked)
            {
                exportMode = 0;
            }
            else
            {
                exportMode = 1;
            }
            for (var i = 0; i < _discoveredUnits.Count; i++)
            {
                if (_discoveredUnits[i].enabled)
                {
                    FjAirUnit newUnit = new FjAirUnit();
                    // idx counts only enabled units, e.g. with three sorted units and the second
                    // unchecked, the saved units get idx 0 and 1.
                    newUnit.idx = _airUnits.Count;
                    newUnit.enabled = true;
                    newUnit.refrigID = _discoveredUnits[i].refrigerantID;
                    // The description is the unit ID as text.
                    newUnit.description = _discoveredUnits[i].unitID.ToString();
                    newUnit.isIndoor = _discoveredUnits[i].isIndoor;
                    newUnit.unitID = _discoveredUnits[i].unitID;
                    newUnit.extraParameters = _discoveredUnits[i].extraParameters;
                    newUnit.isMaster = _discoveredUnits[i].isMaster;
                    newUnit.masterID = _discoveredUnits[i].masterID;
                    _airUnits.Add(newUnit);
                }
            }

            var lstIUs = _airUnits.Where(x => x.isIndoor == true).ToList();
            var lstOUs = _airUnits.Where(x => x.isIndoor == false).ToList();

            // Counts only the enabled units that were copied into _airUnits.
            if (lstIUs.Count > _iuLimit)
            {
                MetroMessageBox.Show(TopLevelControl, Properties.Resources.error_maxIUAirUnits, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                _discoveredUnits = scanOrder;
                return false;
            }
            if (lstOUs.Count > _ouLimit)
            {
                MetroMessageBox.Show(TopLevelControl, Properties.Resources.error_maxOUAirUnits, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                _discoveredUnits = scanOrder;
                return false;
            }

            return true;
        }

        #endregion ImportJVCMethods
    }
}
