using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using QuameTix.Protocols;
using SelroTor;
using MetroFramework;
using QuameTix.JalvirixUtils;
using static QuameTix.JalvirixUtils.TypeUtils;
using QuameTix.Properties;

namespace QuameTix.Protocols.HS
{
    public partial class frmDiscoverHs : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Set by any input change hooked in Load; when true, Escape asks before closing.
        /// </summary>
        bool formModified = false;
        V6CommObject _mComm;
        /// <summary>
        /// True from the device's CMD:OK reply until the scan ends, fails or is stopped; MODEL
        /// lines are only parsed while it is set.
        /// </summary>
        bool isScanning = false;
        /// <summary>
        /// True from sending BUSSCAN until the first CMD:OK or CMD:ERR reply, so a stray OK outside
        /// a scan start does not begin one.
        /// </summary>
        bool startScan = false;
        System.Threading.Thread scanningTimeout;
        /// <summary>
        /// 0 when the replace option was chosen, 1 when add was chosen; written only by
        /// SaveChanges.
        /// </summary>
        public int exportMode;
        delegate void SetTextInLabelCallback(Label l, string text);
        delegate void StartMarqueeProgressBarCallback(MetroFramework.Controls.MetroProgressBar pb);
        delegate void SetContinuousProgressBarCallback(MetroFramework.Controls.MetroProgressBar pb);
        delegate void SetProgressBarValueCallback(MetroFramework.Controls.MetroProgressBar pb, int value);
        delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);
        delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);

        /// <summary>
        /// Units found in the current scan; after a successful save it holds only the checked
        /// units, renumbered from 0.
        /// </summary>
        public List<HsUnit> _scannedUnits;
        /// <summary>
        /// Largest number of units the save may keep; -1 means no limit.
        /// </summary>
        int _unitsLimit;
        /// <summary>
        /// Guards ParseScannedUnit so a second call waits until the first has added its unit.
        /// </summary>
        bool isSavingUnit = false;
        internal bool saveChanges;
        bool _isHitachi;

        /// <summary>
        /// Attaches the comm handlers only here and detaches them on FormClosed, so a closed form
        /// no longer reacts to device traffic.
        /// </summary>
        private void frmDiscoverHS_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();
            SetOEMResources();
            SetCustomTooltips();

            _mComm.NewCommMessage += new EventHandler(InfoReceived);
            _mComm.ConnectionLoss += new EventHandler(CommLossConnection);
            FormClosed += (s, a) => { _mComm.NewCommMessage -= InfoReceived; _mComm.ConnectionLoss -= CommLossConnection; };
            CommonUtils.EventsChangedOnForm(this, new EventHandler(InputControls_OnChange));
            // Reset after the change hooks are attached, so Escape closes without asking until the
            // user actually changes an input.
            formModified = false;
        }

        /// <summary>
        /// unitsMax becomes the save limit (-1 for none); isHitachi picks the command prefix and
        /// display names used throughout.
        /// </summary>
        public frmDiscoverHs(V6CommObject mComm, int unitsMax, bool isHitachi)
        {
            this.Owner = Program.GetMainForm(null);
            _mComm = mComm;
            _unitsLimit = unitsMax;
            _isHitachi = isHitachi;
            _scannedUnits = new List<HsUnit>();
            InitializeComponent();

            JalvirixAnalytics.TrackScreen(this.Name);
        }

        void SetCustomTooltips()
        {
            //Forms
            this.Text = string.Format(Properties.Resources.frmDiscoverHS_Text, JalvirixHs.GetHSHIName(_isHitachi));

            //Tooltips
            tt_scanSM.SetToolTip(b_scanStart, string.Format(Resources.tooltip_hsScanStart, JalvirixHs.GetHSHIName(_isHitachi)));
            tt_scanSM.SetToolTip(b_scanStop, Resources.tooltip_hsScanStop);
            tt_scanSM.SetToolTip(b_save, Resources.tooltip_b_save);
            tt_scanSM.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
        }

        void SetOEMResources()
        {
            dgv_units.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_units.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_units.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        }

        /// <summary>
        /// If the label belongs to another thread, Invoke runs this same method on the UI thread
        /// and waits for it; otherwise the text is set and repainted at once. The other helpers
        /// below follow the same pattern.
        /// </summary>
        void SetTextInLabel(Label l, string text)
        {
            // InvokeRequired required compares the thread ID of the calling thread to the thread ID of the creating thread. If these threads are different, it returns true.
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

        //Function that sets Marquee style to Progress Bar
        public void StartMarqueeProgressBar(MetroFramework.Controls.MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                StartMarqueeProgressBarCallback d = new StartMarqueeProgressBarCallback(StartMarqueeProgressBar);
                Invoke(d, new object[] { pb });
            }
            else
            {
                // Config software progress bar.
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                // Sets a value of 20 before starting the marquee animation at speed 300.
                pb.Value = 20;
                pb.ProgressBarStyle = ProgressBarStyle.Marquee;
                pb.MarqueeAnimationSpeed = 300;
                pb.Enabled = true;
                pb.Update();
            }

        }

        //Function that sets Continuous style to Progress Bar
        public void SetContinuousProgressBar(MetroFramework.Controls.MetroProgressBar pb)
        {
            if (pb.InvokeRequired)
            {
                SetContinuousProgressBarCallback d = new SetContinuousProgressBarCallback(SetContinuousProgressBar);
                Invoke(d, new object[] { pb });
            }
            else
            {
                // Config software progress bar.
                pb.ProgressBarStyle = ProgressBarStyle.Continuous;
                pb.Maximum = 100;
            }
        }

        // Set Progress Bar to a specific value
        void SetProgressBarValue(MetroFramework.Controls.MetroProgressBar pb, int value)
        {
            if (pb.InvokeRequired)
            {
                SetProgressBarValueCallback d = new SetProgressBarValueCallback(SetProgressBarValue);
                Invoke(d, new object[] { pb, value });
            }
            else
            {
                // Besides moving the bar, resets the status text and writes the percent label,
                // e.g. 45 becomes "45 %"; DoEvents lets the form repaint during the scan.
                l_scanInfo.Text = "Scanning...";
                pb.Value = value;
                l_percentScan.Text = value.ToString() + " %";
                Application.DoEvents();
            }
        }

        void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback d = new SetControlPropertiesCallback(SetControlProperties);
                Invoke(d, new object[] { ctrl, backColor, enabled, visible });
            }
            else
            {
                // Set control properties.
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
                dgv.Rows.Add(dgvRow);
            }
        }

        /// <summary>
        /// With scan true only Stop is usable; with false Start comes back, Stop is disabled and
        /// the progress bar and its labels are hidden.
        /// </summary>
        void ArrangeControls(bool scan)
        {
            if (scan)
            {
                SetControlProperties(b_save, b_save.BackColor, false, true);
                SetControlProperties(b_scanStart, b_scanStart.BackColor, false, true);
                SetControlProperties(b_scanStop, b_scanStop.BackColor, true, true);
            }
            else
            {
                // Save is only enabled when rows exist, and this branch never disables it;
                // ClearControls does that.
                if (dgv_units.Rows.Count > 0)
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

        // Funtion that clears all controls
        void ClearControls()
        {
            dgv_units.Rows.Clear();
            b_save.Enabled = false;
        }

        void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        /// <summary>
        /// Without a connection only a warning is shown and nothing is sent.
        /// </summary>
        void b_scanStart_Click(object sender, EventArgs e)
        {
            if (_mComm.Connected)
            {
                ClearControls();
                _scannedUnits.Clear();
                l_percentScan.Text = "0 %";
                l_scanInfo.Text = "Initializing Scan";
                pb_scan.Value = 0;
                // Must be set before the command is sent, so the CMD:OK reply is taken as the scan
                // start.
                startScan = true;
                _mComm.SendString("1" + JalvirixHs.GetHSHIPrefix(_isHitachi) + ":CMD:BUSSCAN", true);
                ArrangeControls(true);
                // The watchdog stops the scan if no confirmation has arrived within its wait time.
                scanningTimeout = new System.Threading.Thread(WaitConnection);
                scanningTimeout.IsBackground = true;
                scanningTimeout.Start();

            }
            else
            {
                MetroMessageBox.Show(Application.OpenForms[0], Resources.warning_startScanNotConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // On false the form stays open and the user can untick units and try again.
            if (SaveChanges())
            {
                saveChanges = true;
                _mComm.NewCommMessage -= new System.EventHandler(InfoReceived);
                _mComm.ConnectionLoss -= new System.EventHandler(CommLossConnection);
                Close();
            }
            else
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Max Units count reached", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        void b_scanStop_Click(object sender, EventArgs e)
        {
            // Ignored before the device has confirmed the scan; after confirmation the user must
            // agree to stop it.
            if (isScanning)
            {
                if (MetroMessageBox.Show(this, Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    StopScanning();
                }
            }
        }

        void b_cancel_Click(object sender, EventArgs e)
        {
            // If the user declines to stop a running scan, the form stays open.
            if (isScanning)
            {
                if (MetroMessageBox.Show(this, Resources.message_questionStopScan, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    StopScanning();
                }
                else
                {
                    return;
                }
            }
            // Both handlers are detached here, so neither stays attached to _mComm after the
            // dialog closes.
            _mComm.NewCommMessage -= new System.EventHandler(InfoReceived);
            _mComm.ConnectionLoss -= new System.EventHandler(CommLossConnection);
            this.Close();
        }

        /// <summary>
        /// Copies the checked rows into a new list and checks it against the limit; _scannedUnits
        /// is replaced only when the limit holds. Example: 5 rows checked with a limit of 4 returns
        /// false and leaves the list as it was; with a limit of -1 any count passes.
        /// </summary>
        bool SaveChanges()
        {
            List<HsUnit> backupHsUnits = new List<HsUnit>();

            // Check selected mode
            if (rb_saveReplace.Checked)
            {
                exportMode = 0;
            }
            else
            {
                exportMode = 1;
            }

            // Rebuild dgv ordering/save changes in _scannedUnits list.
            foreach (DataGridViewRow dgv in dgv_units.Rows)
            {
                // Row index equals list index because LoadUnitsInDGV fills the grid straight from
                // the sorted _scannedUnits.
                if (Convert.ToBoolean(dgv.Cells[0].Value))
                {
                    backupHsUnits.Add(_scannedUnits[dgv.Index]);
                }
            }

            //Asign indexes correctly
            for(int i = 0; i < backupHsUnits.Count; i++)
            {
                // Each kept unit is copied through the HsUnit constructor before idx is rewritten
                // to its position, so three kept units get 0, 1 and 2.
                HsUnit tmp = new HsUnit(backupHsUnits[i]);
                tmp.idx = i;
                backupHsUnits[i] = tmp;
            }

            if(backupHsUnits.Count > _unitsLimit && _unitsLimit != -1)
            {
                return false;
            }
            else
            {
                _scannedUnits = backupHsUnits;
                return true;
            }
        }

        /// <summary>
        /// Runs on the background thread started by the scan button: after 500 ms, if CMD:OK has
        /// not set isScanning, the scan is stopped. A reply at 300 ms means nothing happens here.
        /// </summary>
        void WaitConnection()
        {
            System.Threading.Thread.Sleep(500);
            if (!isScanning)
            {
                StopScanning();
            }
        }

        /// <summary>
        /// The sender's text, if not empty, is shown on the UI thread before the link is dropped;
        /// any exception is written to the log and not rethrown.
        /// </summary>
        private void CommLossConnection(object sender, EventArgs e)
        {
            try
            {
                string s = sender.ToString();
                if (s != "")
                    this.Invoke(new Action(() => MetroMessageBox.Show(this, s, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));

                if (_mComm != null)
                    _mComm.Disconnect();
            }
            catch(Exception error)
            {
                JalvirixLog.WriteError(error);
            }
        }

        void StopScanning()
        {
            // Cleared first so the parsing branches in InfoReceived stop acting on later MODEL and
            // END lines.
            isScanning = false;
            _mComm.SendString("1" + JalvirixHs.GetHSHIPrefix(_isHitachi) + ":CMD:STOPBUSSCAN", true);
            ArrangeControls(false);
            Invoke((MethodInvoker)delegate
            {
            });
        }

        /// <summary>
        /// One message can carry several lines; each line is tested against every branch, so a
        /// single line can match more than one.
        /// </summary>
        void InfoReceived(object s, EventArgs e)
        {
            string[] lines = Regex.Split(s.ToString(),"\r\n");
            foreach (string line in lines)
            {
                // SCAN ---------------------------------------------
                // First command received
                if (startScan && line.Contains("1" + JalvirixHs.GetHSHIPrefix(_isHitachi) + ":CMD:OK"))
                {
                    // Starts the scan only while startScan is set, then clears it so later OK
                    // replies are ignored.
                    StartScanning();
                    startScan = false;
                }

                // Second command received
                if (line.Contains("1" + JalvirixHs.GetHSHIPrefix(_isHitachi) + ":CMD:ERR"))
                {
                    startScan = false;
                    this.Invoke(new Action(() => MetroMessageBox.Show(Application.OpenForms[0], Resources.message_sm_scanFailed, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
                    StopScanning();
                }

                // Third command received
                if (line.Contains("1" + JalvirixHs.GetHSHIPrefix(_isHitachi) + ":CMD:BUSSCAN:ERR"))
                {
                    Invoke(new Action(() => MetroMessageBox.Show(Application.OpenForms[0], Resources.message_sm_scanFailed, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
                    isScanning = false;
                    startScan = false;
                    ArrangeControls(false);
                }

                // Scanned devices received
                if (isScanning && line.Contains("CMD:BUSSCAN:MODEL"))
                {
                    // Units are only accepted while isScanning is true, so late MODEL lines after
                    // a stop are dropped.
                    ParseScannedUnit(line);
                }

                // Update Progress Bar
                if (line.Contains("%"))
                {
                    // Any line containing a percent sign is taken as a progress report.
                    UpdateScanProgressBar(line);
                }

                // Scan ended
                if (isScanning && line.Contains("CMD:BUSSCAN:END"))
                {
                    isScanning = false;
                    startScan = false;
                    // Puts the units back in arrival order before the grid is rebuilt.
                    _scannedUnits = _scannedUnits.OrderBy(x => x.idx).ToList();
                    ArrangeControls(false);
                    this.Invoke((MethodInvoker)delegate
                    {
                        // The grid is filled on the UI thread.
                        LoadUnitsInDGV();
                    });
                }
            }
        }

        void LoadUnitsInDGV()
        {
            dgv_units.Rows.Clear();
            // The second OrderBy sorts the whole list again; because LINQ ordering is stable, the
            // result is by outdoor unit, with indoor unit order kept inside equal outdoor units.
            // Example: (2,1),(1,3),(1,0) as (outdoor,indoor) becomes (1,0),(1,3),(2,1).
            _scannedUnits = _scannedUnits.OrderBy(x => x.indoorUnit).OrderBy(x => x.outdoorUnit).ToList(); // Order

            foreach (HsUnit unit in _scannedUnits)
            {
                dgv_units.Rows.Add(GetRowFromUnit(unit));
            }

            if(dgv_units.RowCount > 0)
            {
                b_save.Enabled = true;
            }
        }

        /// <summary>
        /// Cells follow the grid's column order: checkbox from enabled, outdoor and indoor numbers
        /// shown 1-based and padded to two digits (0 shows as "01", 11 as "12"), then the type
        /// text.
        /// </summary>
        DataGridViewRow GetRowFromUnit(HsUnit unit)
        {
            DataGridViewRow tmp = new DataGridViewRow()
            {
                Cells =
                {
                    new DataGridViewCheckBoxCell() { Value = unit.enabled },
                    new DataGridViewTextBoxCell() { Value = (unit.outdoorUnit + 1).ToString().PadLeft(2,'0') },
                    new DataGridViewTextBoxCell() { Value = (unit.indoorUnit + 1).ToString().PadLeft(2,'0') },
                    new DataGridViewTextBoxCell() { Value = JalvirixHs.GetTypeTextFromIndex(unit.type) }
                }
            };

            return tmp;
        }

        /// <summary>
        /// Reads the type, outdoor and indoor fields from positions 3, 4 and 5 of the colon-split
        /// line; both numbers are stored 0-based, so a reported 1 becomes 0.
        /// </summary>
        void ParseScannedUnit(string line)
        {
            // Add scanned device. (":CMD:BUSSCAN:MODEL:XXX:x:x:x FW:x.x.x = END CMD" ; x(0 to 15))
            string[] vtk = line.Split(':');

            // Loop until last row was saved
            while (isSavingUnit)
            {
                System.Threading.Thread.Sleep(50);
            }
            isSavingUnit = true;

            //Create unit 
            HsUnit hsUnit = new HsUnit();
            // idx is the number of units already kept, which records arrival order for the sort at
            // scan end.
            hsUnit.idx = _scannedUnits.Count; // Añado al final d la lista
            hsUnit.type = JalvirixHs.GetTypeFromText(TypeUtils.ParseParameter(vtk[3]));
            hsUnit.outdoorUnit = Convert.ToInt32(TypeUtils.ParseParameter(vtk[4])) - 1;
            hsUnit.indoorUnit = Convert.ToInt32(TypeUtils.ParseParameter(vtk[5])) - 1;
            hsUnit.description = "";
            hsUnit.enabled = true;

            // We must not add Outdoors to the list
            if (hsUnit.type != HsUnitType.OU)
            {
                _scannedUnits.Add(hsUnit);
            }

            // Released so the next waiting call can add its unit.
            isSavingUnit = false;
        }

        /// <summary>
        /// Takes the text after the first '=' and drops its last character before parsing, so
        /// "...=45%" gives 45.
        /// </summary>
        void UpdateScanProgressBar(string line)
        {
            string[] vtk = line.Split('=');
            string aux = vtk[1];
            int percent = Convert.ToInt32(aux.Substring(0, aux.Length - 1));

            SetProgressBarValue(pb_scan, percent);
        }

        /// <summary>
        /// Called when the device answers CMD:OK; shows the progress bar and status labels that
        /// ArrangeControls(false) hides.
        /// </summary>
        void StartScanning()
        {
            isScanning = true;
            SetControlProperties(pb_scan, pb_scan.BackColor, true, true);
            SetControlProperties(l_percentScan, pb_scan.BackColor, true, true);
            SetControlProperties(l_scanInfo, l_scanInfo.BackColor, true, true);
            SetTextInLabel(l_scanInfo, "Preparing Hisense Scan...");
        }

        /// <summary>
        /// The designer turns on KeyPreview, so the form sees Escape before its controls do. A
        /// changed form asks first; b_cancel_Click may then ask again if a scan is running.
        /// </summary>
        private void frmDiscoverHs_KeyDown(object sender, KeyEventArgs e)
        {
            // Close form
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                if (formModified)
                {
                    if (MetroMessageBox.Show(this.TopLevelControl, Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                        b_cancel_Click(null, null);
                }
                else
                {
                    b_cancel_Click(null, null);
                }
            }
        }
    }

}
