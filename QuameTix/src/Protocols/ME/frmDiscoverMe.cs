/*
 * Runs a bus scan on an ME controller over a shared communication object and turns the replies
 * into a table of groups that can be saved into the controller or exported to a text file. The
 * Start button sends a BUSSCAN command and starts a 500 ms watchdog thread. Replies arrive on
 * InfoReceived, possibly off the UI thread: an OK line switches the form into scanning mode, GROUP
 * lines are parsed into _scannedGroups, percentage lines move the progress bar, and an END line
 * rebuilds the grid. The Invoke-based helpers marshal control updates onto the form's thread.
 * Saving rebuilds the controller's group list from the grid rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using SelroTor;
using MetroFramework;
using MetroFramework.Forms;
using MetroFramework.Components;

namespace QuameTix.Protocols.ME
{
    public partial class frmDiscoverMe : MetroForm
    {
        /// <summary>
        /// Delegates with the same signatures as the helpers below, so each helper can re-invoke
        /// itself on the UI thread when called from another thread.
        /// </summary>
        private delegate void SetTextInLabelCallback(Label l, string text);
        private delegate void StartMarqueeProgressBarCallback(MetroFramework.Controls.MetroProgressBar pb);
        private delegate void SetProgressBarValueCallback(MetroFramework.Controls.MetroProgressBar pb, int value);
        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);
        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);

        #region Variables
        /// <summary>
        /// Set by InputControls_OnChange once the user edits any input. Escape asks for
        /// confirmation only while this is true.
        /// </summary>
        bool formModified = false;
        V6CommObject _mComm;
        /// <summary>
        /// True from the first OK reply until the scan ends, fails or is stopped. It gates group
        /// parsing and the END handling in InfoReceived.
        /// </summary>
        bool isScanning;
        /// <summary>
        /// Set when BUSSCAN is sent and cleared on the first OK reply, so only that first OK starts
        /// scanning mode.
        /// </summary>
        bool startScan = false;
        /// <summary>
        /// Background watchdog started with each scan. See WaitConnection.
        /// </summary>
        Thread scanningTimeout;
        public List<ScannedGroup> _scannedGroups;
        private MeController _controller;
        public int exportMode;
        private int _groupLimits;
        /// <summary>
        /// Filled by SaveChanges. It refers to the same object as _controller, so saving also
        /// replaces the passed-in controller's groups.
        /// </summary>
        public MeController newController;
        /// <summary>
        /// Set to true only after a successful save, just before the form closes. Cancel and Escape
        /// leave it false.
        /// </summary>
        internal bool saveChanges;
        /// <summary>
        /// Held for the whole of ParseScannedGroup. Every return path inside it releases the mutex.
        /// </summary>
        public  Mutex savingGroupMutex;
        #endregion

        #region Initialization

        /// <summary>
        /// With initializeForm false, the owner, the designer controls and screen tracking are
        /// skipped. The comm handlers are still attached.
        /// </summary>
        public frmDiscoverMe(V6CommObject mComm, MeController controller, int groupLimits, bool initializeForm = true)
        {
            if (initializeForm)
                Owner = Program.GetMainForm();
            savingGroupMutex = new Mutex();
            _mComm = mComm;
            _groupLimits = groupLimits;
            _mComm.NewCommMessage += new EventHandler(InfoReceived);
            _mComm.ConnectionLoss += new EventHandler(CommLossConnection);
            // Removing a new delegate built from the same method works because delegates compare
            // equal by target and method. Detaching on close stops a closed form from receiving
            // replies.
            FormClosed += (sender, e) =>
            {
                _mComm.NewCommMessage -= new EventHandler(InfoReceived);
                _mComm.ConnectionLoss -= new EventHandler(CommLossConnection);
            };
            _scannedGroups = new List<ScannedGroup>();
            _controller = controller;

            if (initializeForm)
            {
                InitializeComponent();
                JalvirixAnalytics.TrackScreen(Name);
            }
        }

        /// <summary>
        /// Changes the selection colors of the DataGridView depending on the customization of the software
        /// </summary>
        private void SetOEMResources()
        {
            dgv_groups.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_groups.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
        }

        /// <summary>
        /// Sets the custom tooltips over the controls of the form
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_meScan.SetToolTip(b_scanStart, Resources.tooltip_meScan_b_scanStart);
            tt_meScan.SetToolTip(b_scanStop, Resources.tooltip_meScan_b_scanStop);
            tt_meScan.SetToolTip(b_exportConfig, Resources.tooltip_meScan_b_exportConfig);
            tt_meScan.SetToolTip(b_save, Resources.tooltip_b_save);
            tt_meScan.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
        }
       
        #endregion

        #region Error and Warning management

        /// <summary>
        /// Sets a message in a specific label without delay
        /// </summary>
        /// <param name="l">Label identifier</param>
        /// <param name="text">Message to be displayed</param>
        private void SetTextInLabel(Label l, string text)
        {
            // When called from a non-UI thread, the call is re-issued through Invoke, which blocks
            // until the UI thread runs it. Update repaints the label at once.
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
        /// Sets in marquee progress bar
        /// </summary>
        /// <param name="pb">Progress bar control</param>
        public void StartMarqueeProgressBar(MetroFramework.Controls.MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                var d = new StartMarqueeProgressBarCallback(StartMarqueeProgressBar);
                Invoke(d, new object[] { pb });
            }
            else
            {
                // Value 20 and speed 300 only shape the marquee animation. The value is not read
                // back anywhere here.
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.Value = 20;
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.MarqueeAnimationSpeed = 300;
                pb.Enabled = true;
                pb.Update();
            }
        }

        /// <summary>
        /// Sets the value in the progress bar
        /// </summary>
        /// <param name="pb">Progress bar control</param>
        /// <param name="value">Value to be set</param>
        private void SetProgressBarValue(MetroFramework.Controls.MetroProgressBar pb, int value)
        {
            if (pb.InvokeRequired)
            {
                var d = new SetProgressBarValueCallback(SetProgressBarValue);
                Invoke(d, new object[] { pb, value });
            }
            else
            {
                // This runs only on the UI thread. Besides the bar, it sets the status text and
                // the percentage label, for example value 45 gives "45 %".
                l_scanInfo.Text = "Scanning...";
                pb.Value = value;
                l_percentScan.Text = value.ToString() + " %";
            }
        }

        /// <summary>
        /// Sets the enabled and visible control properties and backcolor
        /// </summary>
        /// <param name="ctrl">Control object</param>
        /// <param name="backColor">Color to be set</param>
        /// <param name="enabled">Enabled property state</param>
        /// <param name="visible">Visible property state</param>
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                var d = new SetControlPropertiesCallback(SetControlProperties);
                Invoke(d, new object[] { ctrl, backColor, enabled, visible });
            }
            else
            {
                // All three properties are applied together. Callers that only want to toggle
                // Enabled pass the control's current BackColor.
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }

        /// <summary>
        /// Adds a row in one DataGridView
        /// </summary>
        /// <param name="dgv">DataGridView which will receive the row</param>
        /// <param name="dgvRow">Row to be added to the DataGridView</param>
        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
        {
            if (dgv.InvokeRequired)
            {
                var d = new AddRowInDataGridViewCallback(AddRowInDataGridView);
                Invoke(d, new object[] { dgv, dgvRow });
            }
            else
            {
                // Executes on the UI thread, because the grid must be changed there.
                dgv.Rows.Add(dgvRow);
            }
        }
        #endregion

        #region Events

        private void b_scanStart_Click(object sender, EventArgs e)
        {
            // A scan starts only on a live connection. Otherwise a warning is shown and nothing is
            // sent.
            if (_mComm.Connected)
            {
                // Earlier results are discarded before sending, so groups from a previous scan
                // cannot mix with the new one.
                ClearControls();
                l_percentScan.Text = "0 %";
                _scannedGroups.Clear();
                l_scanInfo.Text = "Initializing Scan";
                pb_scan.Value = 0;
                startScan = true;
                _mComm.SendString("1ME:CMD:BUSSCAN," + _controller.type + "," + _controller.IP + ":" + _controller.port, true);
                ArrangeControls(true);
                // The watchdog stops the scan if no OK reply has set isScanning within 500 ms.
                scanningTimeout = new Thread(new ThreadStart(WaitConnection));
                scanningTimeout.IsBackground = true;
                scanningTimeout.Start();
            }
            else
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.warning_startScanNotConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }

        private void ArrangeControls(bool scan)
        {
            // While scanning, only Stop is usable. Save and Start are disabled but stay visible.
            if (scan)
            {
                SetControlProperties(b_save, b_save.BackColor, false, true);
                SetControlProperties(b_scanStart, b_scanStart.BackColor, false, true);
                SetControlProperties(b_scanStop, b_scanStop.BackColor, true, true);
            }
            else
            {
                // Save is re-enabled only when the grid has rows. With no rows it keeps whatever
                // state it had, which ClearControls sets to disabled at scan start.
                if (dgv_groups.Rows.Count > 0)
                    SetControlProperties(b_save, b_save.BackColor, true, true);
                SetControlProperties(b_scanStart, b_scanStart.BackColor, true, true);
                SetControlProperties(b_scanStop, b_scanStop.BackColor, false, true);
                // The progress bar and both status labels are hidden when the scan ends.
                // StartScanning shows them again.
                SetControlProperties(pb_scan, pb_scan.BackColor, false, false);
                SetControlProperties(l_percentScan, pb_scan.BackColor, false, false);
                SetControlProperties(l_scanInfo, pb_scan.BackColor, false, false);
            }
        }
     
        private void ClearControls()
        {
            dgv_groups.Rows.Clear();
            b_save.Enabled = false;
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            if (SaveChanges())
            {
                saveChanges = true;
                this.Close();
            }
        }

        private bool SaveChanges()
        {
            // The list is rebuilt with exactly one group per index 0 to 49, taken from the
            // matching grid row or a disabled default.
            newController = _controller;
            newController.groups = new List<MeGroup>();

            // First we create the default groups in all indexes
            for (int i = 0; i < 50; i++)
            {
                bool found = false;
                // Then we find the actual group and update it
                for (int j = 0; j < dgv_groups.RowCount; j++)
                {
                    // The row label "G05" becomes "05", then 5, then 5 minus 1, which is 4, so it
                    // matches index 4. A row labelled "G00" gives -1 and never matches.
                    if (Convert.ToInt32(dgv_groups.Rows[j].Cells[1].Value.ToString().Substring(1)) - 1 == i)
                    {
                        MeGroup newG;
                        // If a matching row cannot be converted, a default group takes its place,
                        // so the index is still filled.
                        if (GenerateGroupFromRow(dgv_groups.Rows[j], i, out newG))
                            newController.groups.Add(newG);
                        else
                            GenerateDefaultGroup(i);
                        found = true;
                        break;
                    }
                }
                if (!found)
                    GenerateDefaultGroup(i);
            }
            // Always returns true. Rows that fail are replaced by defaults instead of aborting the
            // save.
            return true;
        }

        /// <summary>
        /// Placeholder for an index with no usable scanned group: IC model, fan speed 4, bus
        /// address equal to the index, and disabled.
        /// </summary>
        private void GenerateDefaultGroup(int idx)
        {
            MeGroup newG;
            newG = new MeGroup();
            newG.idx = idx;
            newG.type = MEGroupType.IC;
            newG.fanSpeed = 4;
            newG.mnetAddr = idx;
            newG.enabled = false;
            newG.description = "";
            newController.groups.Add(newG);
        }

        /// <summary>
        /// Reads the cells in the order GetRowFromGroup writes them: 0 enabled, 1 label, 2
        /// addresses, 3 model, 4 fan speed, 5 fan auto, 6 fan exlow, 7 URC.
        /// </summary>
        public bool GenerateGroupFromRow(DataGridViewRow row, int groupIdx, out MeGroup newGroup)
        {
            try
            {
                // newGroup is assigned first, so the out parameter is set even when the null-row
                // or negative-index check returns false.
                newGroup = new MeGroup();
                string type = "";
                string speed = "";
                string exlow = "";
                string urc = "";

                if (row == null || groupIdx < 0)
                    return false;
                newGroup.idx = groupIdx;
                newGroup.mnetAddr = groupIdx;
                
                // A missing model is logged and treated as "IC".
                if (row.Cells[3].Value != null)
                    type = row.Cells[3].Value.ToString();
                else
                {
                    JalvirixLog.WriteError(String.Format(Resources.error_discoverME_column, "Model", groupIdx));
                    type = "IC";
                }

                newGroup.type = JalvirixMe.GetModelIdxFromString(type);

                // A missing fan speed is logged and treated as "4STAGES". The exlow value read
                // next is combined with it in GetFanSpeedFromString.
                if (row.Cells[4].Value != null)
                    speed = row.Cells[4].Value.ToString();
                else
                {
                    JalvirixLog.WriteError(String.Format(Resources.error_discoverME_column, "Fan Speed", groupIdx));
                    speed = "4STAGES";
                }

                if (row.Cells[6].Value != null)
                    exlow = row.Cells[6].Value.ToString();
                else
                {
                    JalvirixLog.WriteError(String.Format(Resources.error_discoverME_column, "Fan Exlow", groupIdx));
                    exlow = "";
                }

                newGroup.fanSpeed = JalvirixMe.GetFanSpeedFromString(speed, exlow);

                if (row.Cells[7].Value != null)
                    urc = row.Cells[7].Value.ToString();
                else
                {
                    JalvirixLog.WriteError(String.Format(Resources.error_discoverME_column, "URC", groupIdx));
                    urc = "";
                }

                // Only the exact text "Enabled", which GetRowFromGroup writes, turns URC on. The
                // "-" placeholder or an empty value leaves it off.
                newGroup.urc = GetURCFromCell(urc);

                if (newGroup.type == MEGroupType.SYS_COMPONENT)
                    newGroup.description = "Mitsubishi Electric System Component";
                else
                    newGroup.description = "";

                // A null checkbox value makes this cast throw. The catch then logs the error and
                // returns false.
                if ((bool)row.Cells[0].Value)
                    newGroup.enabled = true;
                else
                    newGroup.enabled = false;

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                JalvirixLog.WriteError(String.Format(Resources.error_generateGroupFromRow, groupIdx));
                newGroup = new MeGroup();
                return false;
            }
        }

        /// <summary>
        /// Case-sensitive comparison, so "enabled" counts as false.
        /// </summary>
        private bool GetURCFromCell(string value)
        {
            if (value == "Enabled")
                return true;
            return false;
        }

        /// <summary>
        /// Runs on the watchdog thread. After 500 ms it checks whether an OK reply has already
        /// started scanning mode.
        /// </summary>
        private void WaitConnection()
        {
            Thread.Sleep(500);

            // Comm Ok but no scan transmitting, we have to stop the scanning
            if (!isScanning)
                StopScanning();
        }

        private void CommLossConnection(object sender, EventArgs e)
        {
            // The sender's text is used as the message. An empty text disconnects without showing
            // a dialog.
            string errorMsg = sender.ToString();
            if (errorMsg != "")
            {
                // The dialog is shown through Invoke, because this handler may run on the comm
                // thread.
                Invoke(new Action(() =>
                {
                    MetroMessageBox.Show(this, errorMsg, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }));
            }
            if (_mComm != null)
                _mComm.Disconnect();
        }

        /// <summary>
        /// Clears the flag first, so later GROUP and END lines are ignored once the stop command is
        /// sent.
        /// </summary>
        private void StopScanning()
        {
            isScanning = false;
            _mComm.SendString("1ME:CMD:STOPBUSSCAN", true);
            ArrangeControls(false);
            // The empty delegate runs nothing itself. Invoke only returns after the UI thread has
            // processed it.
            Invoke(new MethodInvoker(delegate { }));
        }

        /// <summary>
        /// Scan progress
        /// </summary>
        private void InfoReceived(object s, EventArgs e)
        {
            // A message may carry several CRLF-separated lines. Every check below runs on every
            // line independently, so one line can hit more than one branch.
            foreach (string line in (Regex.Split(s.ToString(), "\r\n")))
            {
                // The BUSCAN was found the first command is OKR, send GROUP info in this moment
                if (startScan && line.Contains("1ME:CMD:OK"))
                {
                    StartScanning();
                    startScan = false;
                }

                // Error in MNET CCN Scanning command
                if (line.Contains("1ME:CMD:ERR"))
                {
                    Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.message_me_scanFailed, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }));
                    StopScanning();
                }

                // Error in MEScan command info, cancel scanning
                if (line.Contains("1ME:CMD:BUSSCAN:ERR"))
                {
                    Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.message_me_scanFailed, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }));
                    // Unlike the generic error branch, no STOPBUSSCAN is sent here. The flags and
                    // controls are reset directly.
                    isScanning = false;
                    startScan = false;
                    ArrangeControls(false);
                }

                // Process the scan group frames
                if(isScanning && line.Contains("CMD:BUSSCAN:GROUP"))
                {
                    int addNewIndex;
                    ScannedGroup newGroup;
                    // An index of -1 means the group ID is new and is appended. Otherwise the
                    // entry at that index is overwritten, so repeated frames for one group
                    // accumulate.
                    if (ParseScannedGroup(line, out newGroup, out addNewIndex))
                    {
                        if (addNewIndex == -1)
                            _scannedGroups.Add(newGroup);
                        else
                            _scannedGroups[addNewIndex] = newGroup;
                    }
                }

                // Update progress bar
                if (line.Contains("%"))
                    UpdateScanProgressBar(line);
                
                // End of scan --> reopen controls and parse  all groups inserted in rows and columns
                if (isScanning && line.Contains("CMD:BUSSCAN:END"))
                {
                    isScanning = false;
                    startScan = false;
                    ArrangeControls(false);

                    // The grid is rebuilt on the UI thread from everything gathered in
                    // _scannedGroups.
                    Invoke(new MethodInvoker(delegate
                    {
                        LoadGroupsInDGV();
                    }));
                }
            }
        }

        /// <summary>
        /// Returns false and logs when the line fails validation, an address is not an integer, or
        /// a non-URC model follows an address above 50. The out values are set on every path.
        /// </summary>
        public bool ParseScannedGroup(string line, out ScannedGroup newGroup, out int index)
        {
            try
            {
                savingGroupMutex.WaitOne();

                if (!ValidateScannedLine(line))
                {
                    JalvirixLog.WriteError(String.Format(Resources.error_parseScannedGroup, line));
                    newGroup = new ScannedGroup();
                    index = -1;
                    savingGroupMutex.ReleaseMutex();
                    return false;
                }
                string[] parameters = line.Split(':');

                // Find group index in current scanned group list, or -1 if not found
                int mnetIndex = Convert.ToInt32(parameters[3].ParseParameter());
                index = _scannedGroups.FindIndex(x => x.groupID == mnetIndex);
                if (index == -1)
                {
                    newGroup = new ScannedGroup();
                    newGroup.addresses = new List<int>();
                }
                else
                    newGroup = _scannedGroups[index];

                newGroup.groupID = mnetIndex;

                // Group ID 0 never sets enabled here. A group first stored as enabled stays
                // enabled on later frames.
                if (mnetIndex > 0)
                    newGroup.enabled = true;

                bool ignoreMembers = false;
                foreach (string parameter in parameters)
                {
                    if (parameter.StartsWith("ADDRESS["))
                    {
                        int address;
                        if (!Int32.TryParse(parameter.ParseParameter(), out address))
                        {
                            JalvirixLog.WriteError(String.Format(Resources.error_parseScannedGroup, line));
                            newGroup = new ScannedGroup();
                            index = -1;
                            savingGroupMutex.ReleaseMutex();
                            return false;
                        }
                        // Addresses above 50 are still recorded. They mark the following MODEL
                        // field of the line as belonging to a URC member.
                        if (address > 50)
                        {
                            ignoreMembers = true;
                        }
                        // Duplicate addresses from repeated frames are recorded only once.
                        if (!newGroup.addresses.Exists(x => x == address))
                            newGroup.addresses.Add(address);
                    }
                    else if (parameter.StartsWith("MODEL["))
                    {
                        // This relies on field order: the MODEL field is judged by any ADDRESS
                        // above 50 seen earlier in the same line. After an address like 51, "URC"
                        // sets the flag and any other model rejects the line.
                        if (ignoreMembers && parameter.ParseParameter() == "URC")
                        {
                            newGroup.urc = true;
                        }
                        else if (ignoreMembers)
                        {
                            JalvirixLog.WriteError(String.Format(Resources.warning_SGNotAdded, line));
                            savingGroupMutex.ReleaseMutex();
                            return false;
                        }
                        else
                            newGroup.model = parameter.ParseParameter();
                    }
                    else if (parameter.StartsWith("FANSPEEDSW["))
                    {
                        newGroup.fanSpeed = parameter.ParseParameter();
                    }
                    else if (parameter.StartsWith("FANAUTOSW["))
                    {
                        newGroup.fanAuto = parameter.ParseParameter();
                    }
                    else if (parameter.StartsWith("FANEXLOWSW["))
                    {
                        newGroup.fanExlow = parameter.ParseParameter();
                    }
                }
                savingGroupMutex.ReleaseMutex();
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(String.Format(Resources.error_parseScannedGroup, line));
                JalvirixLog.WriteError(ex);
                newGroup = new ScannedGroup();
                index = -1;
                savingGroupMutex.ReleaseMutex();
                return false;
            }
        }

        /// <summary>
        /// A line is valid when it has at least five colon-separated fields, the fourth parses as
        /// an integer, it contains "GROUP[", and it contains "ADDRESS[" or "FANSPEEDSW[".
        /// </summary>
        private bool ValidateScannedLine(string line)
        {
            bool valid = true;

            if (line == null)
                return false;

            string[] parameters = line.Split(':');
            if (parameters.Count() < 5)
                return false;

            int mnetIndex;
            if (!Int32.TryParse(parameters[3].ParseParameter(), out mnetIndex))
                valid = false;

            if (line.Contains("GROUP["))
            {
                if (!(line.Contains("ADDRESS[") || line.Contains("FANSPEEDSW[")))
                    valid = false;
            }
            else
                valid = false;

            return valid;
        }

        /// <summary>
        /// Update progress bar
        /// </summary>
        /// <param name="line">Line holding the progress percentage</param>
        private void UpdateScanProgressBar(string line)
        {
            // Expects the text after the first '=' to end with one trailing character, for example
            // "...=45%" gives "45%", then "45", then 45.
            string[] progress = line.Split('=');
            string percentText = progress[1];
            int intProgress = Convert.ToInt32(percentText.Substring(0, (percentText.Length - 1)));
            SetProgressBarValue(pb_scan, intProgress);
        }

        private void StartScanning()
        {
            // From here GROUP and END lines are processed. The progress controls become visible
            // and enabled.
            isScanning = true;
            SetControlProperties(pb_scan, pb_scan.BackColor, true, true);
            SetControlProperties(l_percentScan, pb_scan.BackColor, true, true);
            SetControlProperties(l_scanInfo, l_scanInfo.BackColor, true, true);
        }

        private void b_scanStop_Click(object sender, EventArgs e)
        {
            // Stop works only during an active scan and needs a Yes confirmation.
            if (isScanning)
            {
                DialogResult dr = MetroMessageBox.Show(this, Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    StopScanning();
                }
            }
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // Answering No keeps the scan running and the form open. Otherwise the results are
            // dropped and the form closes without saving.
            if (isScanning)
            {
                DialogResult dr = MetroMessageBox.Show(this, Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    StopScanning();
                }
                else
                    return;
            }
            _scannedGroups = null;
            _mComm.NewCommMessage -= new EventHandler(InfoReceived);
            Close();
        }

        private void frmDiscoverMe_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape with no modifier keys acts like Cancel. KeyPreview lets the form see the key
            // before any child control.
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                if (formModified)
                {
                    DialogResult dr = MetroMessageBox.Show(this.TopLevelControl, Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    if (dr == DialogResult.OK)
                        b_cancel_Click(null, null);
                }
                else
                {
                    b_cancel_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Form Load
        /// </summary>
        private void frmDiscoverME_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderMgr = new TabOrderManager(this);
            tabOrderMgr.SetTabOrder();

            SetOEMResources();
            
            SetCustomTooltips();

            // Headers stay on a single line, while the designer style wraps text in the row
            // headers.
            dgv_groups.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

            // The connection fields are read-only and only show the controller being scanned.
            tb_ip.Text = _controller.IP;
            tb_port.Text = _controller.port.ToString();
            tb_type.Text = GetControllerTypeString(_controller.type);

            // Add forms modified event handlers to know if the user has modified an input control
            CommonUtils.EventsChangedOnForm(this, new EventHandler(InputControls_OnChange));  
            // Reset after the change handlers are attached, so the form starts out as unmodified.
            formModified = false;
        }

        private string GetControllerTypeString(int type)
        {
            // Types 0 to 3 have names. Any other value shows "Unknown".
            switch(type)
            {
                case 0:
                    return "Controller Direct Connection";
                case 1:
                    return "Expansion Controller 1";
                case 2:
                    return "Expansion Controller 2";
                case 3:
                    return "Expansion Controller 3";
                default:
                    return "Unknown";
            }
        }

        private void LoadGroupsInDGV()
        {
            dgv_groups.Rows.Clear();
            // Sorted by group ID so that rows appear in bus order no matter how the frames
            // arrived.
            _scannedGroups = _scannedGroups.OrderBy(x => x.groupID).ToList();
            foreach (ScannedGroup group in _scannedGroups)
                dgv_groups.Rows.Add(GetRowFromGroup(group));

            // Save and Export are enabled only when at least one group was found.
            if (dgv_groups.RowCount > 0)
            {
                b_save.Enabled = true;
                b_exportConfig.Enabled = true;
            }
        }

        private DataGridViewRow GetRowFromGroup(ScannedGroup group)
        {
            DataGridViewRow dgvRow = new DataGridViewRow();
            DataGridViewCell dgvCell = new DataGridViewTextBoxCell();
            // Cells are added in the column order of the grid. GenerateGroupFromRow reads them
            // back by these positions.
            DataGridViewCell dgvCheckBoxCell = new DataGridViewCheckBoxCell();
            dgvCheckBoxCell.Value = group.enabled;
            dgvRow.Cells.Add(dgvCheckBoxCell);

            dgvCell = new DataGridViewTextBoxCell();
            // The ID is zero-padded to two digits, for example 5 gives "G05". SaveChanges strips
            // the "G" to recover the index.
            dgvCell.Value = "G" + group.groupID.ToString().PadLeft(2, '0');
            dgvRow.Cells.Add(dgvCell);

            // The addresses are joined with commas, for example [1, 2, 51] gives "1,2,51".
            string add = String.Join(",", group.addresses);

            dgvCell = new DataGridViewTextBoxCell();
            dgvCell.Value = add;
            dgvRow.Cells.Add(dgvCell);


            dgvCell = new DataGridViewTextBoxCell();
            dgvCell.Value = group.model;
            dgvRow.Cells.Add(dgvCell);

            dgvCell = new DataGridViewTextBoxCell();
            dgvCell.Value = group.fanSpeed;
            dgvRow.Cells.Add(dgvCell);

            dgvCell = new DataGridViewTextBoxCell();
            dgvCell.Value = group.fanAuto;
            dgvRow.Cells.Add(dgvCell);

            dgvCell = new DataGridViewTextBoxCell();
            dgvCell.Value = group.fanExlow;
            dgvRow.Cells.Add(dgvCell);

            dgvCell = new DataGridViewTextBoxCell();
            if (group.urc)
                dgvCell.Value = "Enabled";
            else
                dgvCell.Value = "-";
            dgvRow.Cells.Add(dgvCell);

            return dgvRow;
        }

        private void InputControls_OnChange(object sender, System.EventArgs e)
        {
            formModified = true;
        }

        #endregion

        private void pb_scan_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The controller line replaces any existing content of the file, and the group lines are
        /// appended after it.
        /// </summary>
        private void b_exportConfig_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Mitsubishi Controller file (*.txt)|*.txt| All Files (*.*)|*.*";
            fileDialog.FileName = "Controller";
            string openedFilePath;
            // Cancelling the dialog exits without touching any file.
            if (fileDialog.ShowDialog() == DialogResult.OK)
                openedFilePath = fileDialog.FileName;
            else
                return;
            // The order matters: the controller line creates or overwrites the file before the
            // group lines are appended.
            CreateControllerFileLine(openedFilePath);
            CreateGroupFileLines(openedFilePath);     
        }

        private void CreateControllerFileLine(string filePath)
        {
            // One line with description, IP and model separated by semicolons.
            string controllerLine = _controller.description + ";" + _controller.IP.ToString() + ";" + _controller.model.ToString();
            File.WriteAllLines(filePath, new string[] { controllerLine });
        }

        private void CreateGroupFileLines(string filePath)
        {
            string[] groups = new string[_scannedGroups.Count] ;
            for (int i = 0; i < _scannedGroups.Count; i++)
            {
                // Unlike the grid, the ID is not padded here, so group 5 is written as
                // "G5;<model>;<fan speed>". The lines follow the current order of _scannedGroups.
                string groupLine = "G" + _scannedGroups[i].groupID + ";" + _scannedGroups[i].model + ";" + _scannedGroups[i].fanSpeed;
                groups[i] = groupLine;
            }
            File.AppendAllLines(filePath, groups);
            }


    }
}
