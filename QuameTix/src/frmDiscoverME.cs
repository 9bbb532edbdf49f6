/*
 * Asks a controller over a communication link to scan its bus for groups, collects the group
 * reports as they arrive, shows them in a grid, and then either rebuilds the controller's group
 * list from the grid or writes a text export. A scan starts in b_scanStart_Click, which sends a
 * BUSSCAN command and starts a background thread that calls StopScanning after 500 ms unless an OK
 * reply has already set isScanning. InfoReceived handles the link's NewCommMessage event and
 * drives the scan state line by line: OK starts scanning, GROUP lines feed ParseScannedGroup into
 * _scannedGroups, percentage lines move the progress bar, and END fills the grid on the UI thread.
 * Control changes go through Invoke-based helpers because the timeout thread, and possibly the
 * link's events, run off the UI thread. Saving reads the grid back by cell position, so
 * GetRowFromGroup and GenerateGroupFromRow must keep the same column order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using MetroFramework;
using MetroFramework.Forms;
using System.IO;
using System.Text.RegularExpressions;
using MetroFramework.Controls;
using System.Drawing.Printing;


namespace QuameTix
{
    public partial class frmDiscoverME : MetroForm
    {
        #region Variables
        /// <summary>
        /// Link used to send commands; the constructor subscribes to its message and
        /// connection-loss events, and those handlers are removed when the form closes.
        /// </summary>
        private SelroTor _mComm;
        /// <summary>
        /// Set by StartScanning once the controller accepts the scan; GROUP and END lines are
        /// processed only while it is true, and WaitConnection stops the scan if it is still false
        /// after the wait.
        /// </summary>
        private bool isScanning;
        /// <summary>
        /// True from sending BUSSCAN until the first OK line arrives, so only that first OK starts
        /// the scan.
        /// </summary>
        private bool startScan;
        /// <summary>
        /// Background thread running WaitConnection; a new one is created on each scan start.
        /// </summary>
        private Thread scanningTimeout;

        /// <summary>
        /// Groups built from GROUP lines, one entry per group ID; cleared at each scan start and
        /// re-sorted by ID when loaded into the grid.
        /// </summary>
        private List<ScannedGroup> _scannedGroups = new List<ScannedGroup>();

        /// <summary>
        /// Its type, IP and port form the scan command, and its description, IP and model head the
        /// export file.
        /// </summary>
        private MEController _controller;

        public int exportMode = -1;
        #endregion Variables
        private int _groupLimits;       // depends on the model
        public frmDiscoverME(SelroTor mComm, MEController controller, int groupLimits)
        {
            _mComm = mComm;
            _groupLimits = groupLimits;
            _mComm.NewCommMessage += InfoReceived;
            _mComm.ConnectionLoss += CommLossConnection;
            // Detaching both handlers on close stops the link from calling into this form after it
            // is gone.
            this.FormClosed += (s, e) => { _mComm.NewCommMessage -= InfoReceived; _mComm.ConnectionLoss -= CommLossConnection; };
            _scannedGroups = new List<ScannedGroup>();
            _controller = controller;
            InitializeComponent();

            // Runs after InitializeComponent because the tab order is computed from controls that
            // must already exist.
            QuameTix.TabOrderManager tabOrderManager = new QuameTix.TabOrderManager(this);
            tabOrderManager.SetTabOrder(QuameTix.TabOrderManager.TabScheme.AcrossFirst);
            SetOEMResources();
            SetCustomTooltips();
            QuameTix.JalvirixAnalytics.TrackScreen(this.Name);

            // Keeps column header text on a single line instead of wrapping.
            dgv_groups.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        }

        #region Init

        private void SetOEMResources()
        {
            // Both the row style and the default style are set, so selected rows use the OEM
            // colour.
            dgv_groups.RowsDefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
            dgv_groups.DefaultCellStyle.SelectionBackColor = JalvirixOEM.CorporativeColor;
        }

        private void SetCustomTooltips()
        {
            tt_meScan.SetToolTip(b_scanStart, Properties.Resources.tooltip_meScan_b_scanStart);
            tt_meScan.SetToolTip(b_scanStop, Properties.Resources.tooltip_meScan_b_scanStop);
            tt_meScan.SetToolTip(b_exportConfig, Properties.Resources.tooltip_meScan_b_exportConfig);
            tt_meScan.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_meScan.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        #endregion Init

        #region Scanning
        #region Methods

        #region Modify Controls delegates

        private delegate void SetTextInLabelCallback(Label l, string text);
        /// <summary>
        /// If called from a thread other than the one that owns the label, the method re-invokes
        /// itself through the form's Invoke and blocks until the UI thread runs it; on the UI
        /// thread it sets the text and repaints at once with Update.
        /// </summary>
        private void SetTextInLabel(Label l, string text)
        {
            if (l.InvokeRequired)
            {
                SetTextInLabelCallback d = new SetTextInLabelCallback(SetTextInLabel);
                this.Invoke(d, new object[] { l, text });
            }
            else
            {
                l.Text = text;
                l.Update();
            }
        }

        private delegate void StartMarqueeProgressBarCallback(MetroProgressBar pb);
        /// <summary>
        /// Same marshalling pattern; on the UI thread it switches the bar to a running marquee
        /// animation.
        /// </summary>
        public void StartMarqueeProgressBar(MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                StartMarqueeProgressBarCallback d = new StartMarqueeProgressBarCallback(StartMarqueeProgressBar);
                this.Invoke(d, new object[] { pb });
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

        private delegate void SetProgressBarValueCallback(MetroProgressBar pb, int value);

        /// <summary>
        /// Besides the bar, it writes the status and percent labels, so a value of 42 shows "42 %".
        /// </summary>
        private void SetProgressBarValue(MetroProgressBar pb, int value)
        {
            if (pb.InvokeRequired)
            {
                SetProgressBarValueCallback d = new SetProgressBarValueCallback(SetProgressBarValue);
                this.Invoke(d, new object[] { pb, value });
            }
            else
            {
                l_scanInfo.Text = "Scanning...";
                pb.Value = value;
                l_percentScan.Text = value.ToString() + " %";

            }
        }

        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);

        /// <summary>
        /// Applies colour, enabled state and visibility in one marshalled call; callers pass a
        /// current BackColor when they only need to change state.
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

        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
        /// <summary>
        /// Same marshalling pattern for adding a prepared row.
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
        #endregion

        /// <summary>
        /// Clears the grid and earlier results, resets the progress display, sends
        /// "1ME:CMD:BUSSCAN," followed by the controller type, IP, ":" and port, switches the
        /// buttons to scan mode, then starts the timeout thread.
        /// </summary>
        private void b_scanStart_Click(object sender, EventArgs e)
        {
            ClearControls();

            _scannedGroups.Clear();
            l_percentScan.Text = "0 %";
            l_scanInfo.Text = "Initializing Scan";
            pb_scan.Value = 0;

            // Set before the send so that an OK reply arriving right after it is recognized by
            // InfoReceived.
            startScan = true;
            _mComm.SendString("1ME:CMD:BUSSCAN," + _controller.type + "," + _controller.IP + ":" + _controller.port, true);

            ArrangeControls(true);

            // Run as a background thread so the 500 ms wait never blocks the UI and does not keep
            // the process alive.
            scanningTimeout = new Thread(WaitConnection);
            scanningTimeout.IsBackground = true;
            scanningTimeout.Start();
        }

        /// <summary>
        /// With scan true, Save and Start are disabled and Stop is enabled. With false, Save comes
        /// back only if the grid has rows, Start is enabled, Stop is disabled, and the progress bar
        /// and both labels are hidden until StartScanning shows them again.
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
                if (dgv_groups.Rows.Count > 0)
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

        private void ClearControls()
        {
            dgv_groups.Rows.Clear();
            b_save.Enabled = false;
        }

        /// <summary>
        /// Becomes true only through a successful Save, so after the form closes the caller can
        /// tell Save from Cancel; newController then holds the controller with the rebuilt groups.
        /// </summary>
        internal bool saveChanges = false;
        public MEController newController;

        private void b_save_Click(object sender, EventArgs e)
        {
            if (SaveChanges())
            {
                saveChanges = true;
                this.Close();
            }
        }

        /// <summary>
        /// Fills newController.groups with exactly 50 entries: entry i comes from the grid row for
        /// group number i + 1, or holds defaults if no such row exists.
        /// </summary>
        private bool SaveChanges()
        {
            newController = _controller;
            newController.groups = new List<MEGroup>();
            for (int i = 0; i < 50; i++)
            {
                MEGroup group = GenerateGroupFromRow(i);

                newController.groups.Add(group);
            }
            return true;
        }

        /// <summary>
        /// Finds the grid row whose group cell, with its leading "G" removed, equals groupIdx + 1;
        /// "G07" gives 7 and matches groupIdx 6. The first matching row wins. Cells are read by
        /// position: 0 enabled box, 3 model, 4 fan speed, 6 fan extra-low, 7 URC text.
        /// </summary>
        private MEGroup GenerateGroupFromRow(int groupIdx)
        {
            bool parsed = false;
            MEGroup group = new MEGroup();

            for (int i = 0; i < dgv_groups.RowCount; i++)
            {
                if (Convert.ToInt32(dgv_groups.Rows[i].Cells[1].Value.ToString().Substring(1)) - 1 == groupIdx)
                {
                    group.idx = groupIdx;
                    group.mnetAddr = groupIdx;

                    // The model text is converted into a group type, and the type decides the
                    // description below.
                    group.type = JalvirixME.GetModelIdxFromString(dgv_groups.Rows[i].Cells[3].Value.ToString());

                    group.fanSpeed = JalvirixME.GetFanSpeedFromString(dgv_groups.Rows[i].Cells[4].Value.ToString(),dgv_groups.Rows[i].Cells[6].Value.ToString());

                    group.urc = GetURCFromCell(dgv_groups.Rows[i].Cells[7].Value.ToString());

                    if (group.type == MEGroupType.SYS_COMPONENT)
                    {
                        group.description = "Mitsubishi Electric System Component";
                    }
                    else
                    {
                        group.description = "";
                    }

                    // The check-box cell holds a bool set from the scanned group and possibly
                    // changed by the user in the grid.
                    if ((bool)dgv_groups.Rows[i].Cells[0].Value)
                    {
                        group.enabled = true;
                    }
                    else
                    {
                        group.enabled = false;
                    }

                    parsed = true;
                    break;
                }
            }

            //if no data for current group, fill it with default values
            if (!parsed)
            {
                // Group numbers that the scan did not find become disabled entries with type IC
                // and fan speed 4, so the list still has all 50 slots.
                group.idx = groupIdx;
                group.type = MEGroupType.IC;
                group.fanSpeed = 4;
                group.mnetAddr = groupIdx;
                group.enabled = false;
                group.description = "";
            }

            return group;
        }

        /// <summary>
        /// Only the exact text "-" means no URC; "Enabled" or any other text counts as true.
        /// </summary>
        private bool GetURCFromCell(string value)
        {
            if(value == "-")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs on the timeout thread. If no OK reply has started the scan after 500 ms, it sends
        /// the stop command and restores the idle controls. Otherwise the thread just ends, and the
        /// scan runs until END, an error or a manual stop.
        /// </summary>
        private void WaitConnection()
        {
            System.Threading.Thread.Sleep(500);
            if (!isScanning)
            {
                StopScanning();
            }
        }

        /// <summary>
        /// The event sender's text is used as the alert message, shown on the UI thread when it is
        /// non-empty; the link is then disconnected.
        /// </summary>
        private void CommLossConnection(object sender, EventArgs e)
        {
            string cAlert = sender.ToString();

            if (cAlert != "")
            {
                this.Invoke(new Action(() =>
                {
                    MetroMessageBox.Show(this, cAlert, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }));
            }

            if (_mComm != null) { _mComm.Disconnect(); }
        }

        private void StopScanning()
        {
            // Cleared first so GROUP and END lines arriving after the stop request are ignored.
            isScanning = false;
            _mComm.SendString("1ME:CMD:STOPBUSSCAN", true);
            ArrangeControls(false);
            this.Invoke(new MethodInvoker(delegate
            {
            }));
        }

        /// <summary>
        /// A package may hold several lines. Each line is tested against every pattern with
        /// Contains, not equality, so the tests are independent branches on the same line.
        /// </summary>
        private void InfoReceived(object s, EventArgs e)
        {
            //Splitting package by returns (can be multiple).
            var pkg = Regex.Split(s.ToString(), "\r\n");
            foreach (string line in pkg)
            {
                // Clearing startScan means later OK replies, such as the one for a stop command,
                // do not restart scanning.
                if (startScan && line.Contains("1ME:CMD:OK"))
                {
                    StartScanning();
                    startScan = false;
                }
                //scan error
                if (line.Contains("1ME:CMD:ERR"))
                {
                    // The error box is shown on the UI thread over the first open form, then
                    // StopScanning sends the stop command and restores the controls.
                    this.Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_me_scanFailed, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                    StopScanning();
                }
                if (line.Contains("1ME:CMD:BUSSCAN:ERR"))
                {
                    this.Invoke(new Action(() =>
                    {
                        MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_me_scanFailed, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                    // A bus-scan error ends the scan locally without sending the stop command.
                    isScanning = false;
                    startScan = false;
                    ArrangeControls(false);
                }
                if (isScanning && line.Contains("CMD:BUSSCAN:GROUP"))
                {
                    ParseScannedGroup(line);
                }
                // Any line containing '%' is treated as a progress report, whether or not a scan
                // is running.
                if (line.Contains("%"))
                {
                    UpdateScanProgressBar(line);
                }
                if (isScanning && line.Contains("CMD:BUSSCAN:END"))
                {
                    isScanning = false;
                    startScan = false;
                    ArrangeControls(false);
                    // Marshalled because LoadGroupsInDGV changes the grid and buttons directly,
                    // without the helpers.
                    this.Invoke(new MethodInvoker(delegate
                    {
                        LoadGroupsInDGV();
                    }));
                }
            }
        }

        /// <summary>
        /// Splits a GROUP line on ':' and reads the group ID from the fourth field. The
        /// isSavingGroup flag makes a second caller wait in 50 ms steps until the previous line has
        /// been stored. Lines with an ID already seen update that entry, so addresses from several
        /// lines for one group add up without duplicates.
        /// </summary>
        private void ParseScannedGroup(string line)
        {
            //wait until previous group is processed (race condition).
            int timeout = 0;
            while (isSavingGroup)
            {
                timeout++;
                System.Threading.Thread.Sleep(50);
            }
            if (isSavingGroup)
            {
                isSavingGroup = false;
                return;
            }
            isSavingGroup = true;

            //split parameters by ':'
            var parameters = line.Split(':');

            int mnetIndex = Convert.ToInt32(JalvirixUtils.ParseParameter(parameters[3]));

            //Find group in the scannedGroups list. Create new group info structure if not found.
            ScannedGroup groupInfo;
            // -1 means this is the first line seen for this group ID.
            int index = _scannedGroups.FindIndex(x => x.groupID == mnetIndex);
            if (index == -1)
            {
                groupInfo = new ScannedGroup();
                groupInfo.addresses = new List<int>();
            }
            else
                groupInfo = _scannedGroups[index];

            groupInfo.groupID = mnetIndex;
            groupInfo.enabled = true;

            bool isURC = false;

            //Go thru all parameters and add them to the group info structure
            foreach (string parameter in parameters)
            {
                // Once an address above 50 appears, isURC stays true for the rest of this line. A
                // later MODEL must then be "URC", which only sets the urc flag; any other model
                // ends the method before the list is updated. For example, ADDRESS[51] then
                // MODEL[URC] marks URC, while ADDRESS[51] then MODEL[X] drops the line, although
                // 51 has already been added to addresses.
                if (parameter.StartsWith("ADDRESS["))
                {
                    int address = Convert.ToInt32(JalvirixUtils.ParseParameter(parameter));
                    if (address > 50)
                        isURC = true;
                    if (!groupInfo.addresses.Exists(x => x == address))
                        groupInfo.addresses.Add(address);
                }
                else if (parameter.StartsWith("MODEL["))
                {
                    if (isURC && JalvirixUtils.ParseParameter(parameter) == "URC")
                        groupInfo.urc = true;
                    else if (isURC)
                    {
                        // The flag is released before the early return so the next GROUP line is
                        // not left waiting.
                        isSavingGroup = false;
                        return;
                    }
                    else
                    {
                        groupInfo.model = JalvirixUtils.ParseParameter(parameter);
                    }
                }
                else if (parameter.StartsWith("FANSPEEDSW["))
                {
                    // The switch values stay as the raw strings from ParseParameter and appear in
                    // the grid unchanged.
                    groupInfo.fanSpeed = JalvirixUtils.ParseParameter(parameter);
                }
                else if (parameter.StartsWith("FANAUTOSW["))
                {
                    groupInfo.fanAuto = JalvirixUtils.ParseParameter(parameter);
                }
                else if (parameter.StartsWith("FANEXLOWSW["))
                {
                    groupInfo.fanExlow = JalvirixUtils.ParseParameter(parameter);
                }
            }

            // New groups are appended; a known group is written back to the index where it was
            // found.
            if (index == -1)
                _scannedGroups.Add(groupInfo);
            else
                _scannedGroups[index] = groupInfo;
            isSavingGroup = false;
        }

        /// <summary>
        /// Expects text such as "X=42%": it splits on '=', drops the last character of the second
        /// part and converts "42" to 42. If '%' is not the final character, or the line has no '=',
        /// the parsing throws.
        /// </summary>
        private void UpdateScanProgressBar(string line)
        {
            var param = line.Split('=');
            param[1] = param[1].Substring(0, param[1].Length - 1);

            int percent = Convert.ToInt32(param[1]);

            SetProgressBarValue(pb_scan, percent);
        }

        /// <summary>
        /// Called from InfoReceived, so it uses the marshalled helper to show the progress bar and
        /// labels that ArrangeControls(false) hid.
        /// </summary>
        private void StartScanning()
        {
            isScanning = true;
            SetControlProperties(pb_scan, pb_scan.BackColor, true, true);
            SetControlProperties(l_percentScan, pb_scan.BackColor, true, true);
            SetControlProperties(l_scanInfo, l_scanInfo.BackColor, true, true);     
        }

        /// <summary>
        /// Does nothing unless a scan is running, and stops only after the user answers Yes.
        /// </summary>
        private void b_scanStop_Click(object sender, EventArgs e)
        {
            if (isScanning)
            {
                if (MetroMessageBox.Show(this, Properties.Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    StopScanning();
                }
            }
        }

        /// <summary>
        /// During a scan, answering No keeps the form open and the scan running. Otherwise the
        /// results are dropped and the form closes with saveChanges still false.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            if (isScanning)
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
            _scannedGroups = null;
            _mComm.NewCommMessage -= InfoReceived;
            Close();
        }
        #endregion Methods
        #endregion Scanning

        private void frmDiscoverME_Load(object sender, EventArgs e)
        {
            // Fills the read-only text boxes with the connection that the scan command will use.
            tb_ip.Text = _controller.IP;
            tb_port.Text = _controller.port.ToString();
            tb_type.Text = GetControllerTypeString(_controller.type);
        }

        /// <summary>
        /// Maps 0 to the direct connection, 1 to 3 to the expansion controllers, and any other
        /// value to "Unknown".
        /// </summary>
        private string GetControllerTypeString(int type)
        {
            switch (type)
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

        /// <summary>
        /// Fill data grid view with all scanned groups.
        /// </summary>
        private void LoadGroupsInDGV()
        {
            dgv_groups.Rows.Clear();
            // The sorted copy replaces the list, so a later export also writes groups in ID order.
            _scannedGroups = _scannedGroups.OrderBy(x => x.groupID).ToList();

            foreach (ScannedGroup group in _scannedGroups)
            {
                dgv_groups.Rows.Add(GetRowFromGroup(group));
            }
            // Save and Export are enabled only when at least one group was found.
            if (dgv_groups.RowCount > 0)
            {
                b_save.Enabled = true;
                b_exportConfig.Enabled = true;
            }
        }

        /// <summary>
        /// Cells must follow the grid's column order, which GenerateGroupFromRow reads by index:
        /// enabled box, "G" plus the ID padded to two digits (5 gives "G05"), comma-joined
        /// addresses such as "3,4,51", model, fan speed, fan auto, fan extra-low, and URC as
        /// "Enabled" or "-".
        /// </summary>
        private DataGridViewRow GetRowFromGroup(ScannedGroup group)
        {
            //create a new row
            DataGridViewRow dgvrow = new DataGridViewRow();

            //create cells
            DataGridViewCell dgvcell = new DataGridViewTextBoxCell();
            DataGridViewCell dgvcell1 = new DataGridViewCheckBoxCell();

            //enabled check box
            dgvcell1.Value = group.enabled;

            //add cell to the row
            dgvrow.Cells.Add(dgvcell1);

            //Add Group to Text Cell
            dgvcell = new DataGridViewTextBoxCell();
            dgvcell.Value = "G" + group.groupID.ToString().PadLeft(2, '0');

            //add cell to the row
            dgvrow.Cells.Add(dgvcell);

            string addresses = string.Join(",", group.addresses);

            //add address
            dgvcell = new DataGridViewTextBoxCell();
            dgvcell.Value = addresses;
            dgvrow.Cells.Add(dgvcell);

            //add Model
            dgvcell = new DataGridViewTextBoxCell();
            dgvcell.Value = group.model;
            dgvrow.Cells.Add(dgvcell);

            //add Fan Speed
            dgvcell = new DataGridViewTextBoxCell();
            dgvcell.Value = group.fanSpeed;
            dgvrow.Cells.Add(dgvcell);

            //add Fan Auto
            dgvcell = new DataGridViewTextBoxCell();
            dgvcell.Value = group.fanAuto;
            dgvrow.Cells.Add(dgvcell);

            //add Fan ExLow
            dgvcell = new DataGridViewTextBoxCell();
            dgvcell.Value = group.fanExlow;
            dgvrow.Cells.Add(dgvcell);

            //add URC
            dgvcell = new DataGridViewTextBoxCell();
            if (group.urc)
                dgvcell.Value = "Enabled";
            else
                dgvcell.Value = "-";
            dgvrow.Cells.Add(dgvcell);

            return dgvrow;
        }

        /// <summary>
        /// Shared between ParseScannedGroup calls so that only one stores a group at a time.
        /// </summary>
        private bool isSavingGroup = false;


        private void pb_scan_Click(object sender, EventArgs e)
        {

        }


        #region Export Configuration

        /// <summary>
        /// Returns without writing anything if the dialog is cancelled. Otherwise it writes the
        /// controller line, then one line per scanned group; both steps append, so picking an
        /// existing file adds to its end instead of replacing it.
        /// </summary>
        private void b_exportConfig_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();

            sfd.Filter = "Mitsubishi Controller file (*.txt)|*.txt| All Files (*.*)|*.*";
            sfd.FileName = "Controller";

            string savePath;

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                savePath = sfd.FileName;
            }
            else
            {
                return;
            }


            CreateControllerFileLine(savePath);

            CreateGroupFileLines(savePath);
        }

        private void CreateControllerFileLine(string filePath)
        {
            // Fields are joined with ';' in the order description, IP, model.
            string controllerLine = _controller.description + ";" + _controller.IP.ToString() + ";" + _controller.model.ToString();

            File.AppendAllLines(filePath, new string[] { controllerLine });
        }

        private void CreateGroupFileLines(string filePath)
        {
            string[] groupsLines = new string[_scannedGroups.Count];
            for (int i = 0; i < _scannedGroups.Count; i++)
            {
                // Group 7 with model M and fan speed 3 gives "G7;M;3"; unlike the grid's "G07",
                // the ID is not zero-padded.
                string lineToAdd = "G" + _scannedGroups[i].groupID + ";" + _scannedGroups[i].model + ";" + _scannedGroups[i].fanSpeed;
                groupsLines[i] = lineToAdd;
            }
            File.AppendAllLines(filePath, groupsLines);
        }
        #endregion Export Configuration
    }
}
