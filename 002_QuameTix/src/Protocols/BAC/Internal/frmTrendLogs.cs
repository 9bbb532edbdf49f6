using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class frmTrendLogs : MetroFramework.Forms.MetroForm
    {
        private bool formModified = false;
        public List<BacTrendLog> _trendLogsArray;
        private List<BACNetSrvObject> _bacObjectsArray;
        private int _maxlengthname;
        bool needSaveTL = false;
        int selectedTLIndex;
        const int MAX_TL = 5;
        const int MAX_OBJECTS = 10;

        public frmTrendLogs(List<BacTrendLog> tlArray, List<BACNetSrvObject> objects, int maxNameLength)
        {
            base.Owner = (Form)Program.GetMainForm(null);

            _trendLogsArray = new List<BacTrendLog>();
            // Copies are edited, so Cancel leaves the caller's list untouched. The caller reads
            // _trendLogsArray after OK.
            foreach (BacTrendLog o in tlArray) { _trendLogsArray.Add(new BacTrendLog(o)); }
            _bacObjectsArray = objects;
            _maxlengthname = maxNameLength;

            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void SetCustomTooltips()
        {
            tt_trendLogs.SetToolTip(b_addTrendLog, Properties.Resources.tooltip_trendLog_b_addTrendLog);
            tt_trendLogs.SetToolTip(b_removeTrendLog, Properties.Resources.tooltip_trendLog_b_removeTrendLog);
            tt_trendLogs.SetToolTip(tb_trendLogName, Properties.Resources.tooltip_trendLog_name);
            tt_trendLogs.SetToolTip(nb_trendLogInstance, Properties.Resources.tooltip_trendLog_instance);
            tt_trendLogs.SetToolTip(cb_trendMode, Properties.Resources.tooltip_trendLog_mode);
            tt_trendLogs.SetToolTip(nb_trendLogInterval, Properties.Resources.tooltip_trendLog_interval);
            tt_trendLogs.SetToolTip(nb_COVIncrement, Properties.Resources.tooltip_trendLog_cov);
            tt_trendLogs.SetToolTip(cb_trendLogEnabled, Properties.Resources.tooltip_trendLog_enabled);
            tt_trendLogs.SetToolTip(cb_trendLogStopFull, Properties.Resources.tooltip_trendLog_stopFull);
            tt_trendLogs.SetToolTip(rb_trendLogAlways, Properties.Resources.tooltip_trendLog_timeRange);
            tt_trendLogs.SetToolTip(rb_trendLogRange, Properties.Resources.tooltip_trendLog_timeRange);
            tt_trendLogs.SetToolTip(b_addObjects, Properties.Resources.tooltip_trendLog_b_addObjects);
            tt_trendLogs.SetToolTip(b_deleteObject, Properties.Resources.tooltip_trendLog_b_deleteObject);
            tt_trendLogs.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_trendLogs.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
            tt_trendLogs.SetToolTip(dtp_startTime, Properties.Resources.tooltip_trengLog_startTime);
            tt_trendLogs.SetToolTip(dtp_stopTime, Properties.Resources.tooltip_trengLog_endTime);
        }

        private void frmCalendars_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();
            SetCustomTooltips();

            // The name limit comes from the caller and overrides the designer value.
            tb_trendLogName.MaxLength = _maxlengthname;
            // The empty-state panel sits on the same spot and is shown instead of the editor when
            // there are no logs.
            p_TrendLogEmpty.Location = p_trendLog.Location;

            // Add objects to listbox
            lb_trendLogs.Items.Clear();
            foreach (BacTrendLog o in _trendLogsArray)
            {
                lb_trendLogs.Items.Add(o.Name);
            }

            if (lb_trendLogs.Items.Count > 0)
            {
                p_trendLog.Visible = true;
                p_TrendLogEmpty.Visible = false;
                lb_trendLogs.SelectedIndex = 0;
            }
            else
            {
                p_trendLog.Visible = false;
                p_TrendLogEmpty.Visible = true;
            }

            // Change handlers are attached only after loading, and the flag is reset, so loading
            // alone does not count as a change.
            CommonUtils.EventsChangedOnForm(this, new EventHandler(InputControls_OnChange));
            formModified = false;
        }

        // On any control on Form Change , set flag and confirm before exit
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }


        //COMMON FUNCTIONS FOR FORM OPERATION
        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // Flush the edits of the shown log before the per-log checks read _trendLogsArray.
            if (needSaveTL)
            {
                saveCurrentTLSelection(selectedTLIndex);
            }

            // CHECK VALUES
            //at least one object per trend log

            foreach (BacTrendLog tl in _trendLogsArray)
            {
                // Every log needs at least one point. The save is refused on the first empty log,
                // and the dialog stays open.
                if (tl.ObjectIdList.Count == 0)
                {
                    MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_bacTLAddObj, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void lb_trendLogs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Save current trend log
            if (needSaveTL)
            {
                saveCurrentTLSelection(selectedTLIndex);
            }

            LoadTLConfiguration(lb_trendLogs.SelectedIndex);
            selectedTLIndex = lb_trendLogs.SelectedIndex;
            needSaveTL = false;
        }

        /// <summary>
        /// Rebuilds the whole log from the controls and the grid and replaces the stored entry. Any
        /// field that is not shown in a control is lost.
        /// </summary>
        private void saveCurrentTLSelection(int saveIndex) //Save current trend log before change to another
        {
            BacTrendLog tlTemp = new BacTrendLog();

            tlTemp.Name = tb_trendLogName.Text;
            tlTemp.BacInstance = (int)nb_trendLogInstance.Value;
            tlTemp.ObjectIdList = new List<int>();
            foreach (DataGridViewRow row in dgv_BACObjects.Rows)
            {
                // Column 0 holds ConfigID + 1, as written by AddPointsToTable, so subtracting 1
                // gives the index into _bacObjectsArray. This relies on ConfigID matching the
                // object's position in that list.
                int index_obj = Convert.ToInt32(row.Cells[0].Value.ToString()) - 1;
                tlTemp.ObjectIdList.Add(_bacObjectsArray[index_obj].ObjectID);
            }
            // A log with more than one monitored point is typed TL_M, otherwise TL_S. This also
            // applies to a log with no points.
            if (tlTemp.ObjectIdList.Count > 1)
            {
                tlTemp.TypeIndex = BacnetType.TL_M;
            }
            else
            {
                tlTemp.TypeIndex = BacnetType.TL_S;
            }
            // The object type goes in the top 10 bits and the instance in the low 22: appending 22
            // zeros shifts the type left by 22, so type 20 with instance 5 gives 20 * 4194304 + 5
            // = 83886085. The instance must stay within 0..0x3FFFFF or it spills into the type
            // bits.
            string temp = Convert.ToString((int)tlTemp.TypeIndex, 2);
            temp = temp + "0000000000000000000000";

            tlTemp.ObjectId = Convert.ToInt32(temp, 2) + tlTemp.BacInstance;
            tlTemp.Enabled = cb_trendLogEnabled.Checked;

            tlTemp.AlwaysValid = rb_trendLogAlways.Checked;
            tlTemp.StartTime = dtp_startTime.Value;
            tlTemp.StopTime = dtp_stopTime.Value;
            tlTemp.TrendMode = cb_trendMode.SelectedIndex;
            tlTemp.Interval = (int)nb_trendLogInterval.Value;
            tlTemp.CovIncrement = (float)nb_COVIncrement.Value;
            tlTemp.StopWhenFull = cb_trendLogStopFull.Checked;

            // This writes to selectedTLIndex, not to saveIndex, so callers must keep
            // selectedTLIndex pointing at the log whose values are shown.
            _trendLogsArray[selectedTLIndex] = tlTemp;
        }

        private void LoadTLConfiguration(int selectedIndex)
        {
            tb_trendLogName.Text = _trendLogsArray[selectedIndex].Name;
            nb_trendLogInstance.Value = _trendLogsArray[selectedIndex].BacInstance;
            cb_trendLogEnabled.Checked = _trendLogsArray[selectedIndex].Enabled;

            if (_trendLogsArray[selectedIndex].AlwaysValid)
            {
                rb_trendLogAlways.Checked = true;
            }
            else
            {
                rb_trendLogRange.Checked = true;
            }
            dtp_startTime.Value = _trendLogsArray[selectedIndex].StartTime;
            dtp_stopTime.Value = _trendLogsArray[selectedIndex].StopTime;
            cb_trendMode.SelectedIndex = _trendLogsArray[selectedIndex].TrendMode;
            nb_trendLogInterval.Value = _trendLogsArray[selectedIndex].Interval;
            nb_COVIncrement.Value = (decimal)_trendLogsArray[selectedIndex].CovIncrement;
            cb_trendLogStopFull.Checked = _trendLogsArray[selectedIndex].StopWhenFull;

            AddPointsToTable(_trendLogsArray[selectedIndex].ObjectIdList, true, _trendLogsArray[selectedIndex].TrendMode);
        }

        private void b_addTrendLog_Click(object sender, EventArgs e)
        {
            if (!CreateTrendLog()) return;

            lb_trendLogs.Items.Clear();
            foreach (BacTrendLog o in _trendLogsArray)
            {
                lb_trendLogs.Items.Add(o.Name);
            }

            // The new log is always appended, so it is last. Selecting it fires
            // SelectedIndexChanged, which first saves the log shown before.
            lb_trendLogs.SelectedIndex = _trendLogsArray.Count - 1;
            p_trendLog.Visible = true;
            p_TrendLogEmpty.Visible = false;
        }

        private bool CreateTrendLog()
        {
            //if MAX Trend log returns false
            if (_trendLogsArray.Count >= MAX_TL)
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_maxTL, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            BacTrendLog tlTemp = new BacTrendLog();
            // The default name uses the current count. After deletions it can repeat an existing
            // name, and only the name validation catches that.
            tlTemp.Name = "Trend Log " + _trendLogsArray.Count.ToString();
            int counter = 0;
            // The next instance number is taken from the helper so that it does not clash with the
            // existing logs.
            tlTemp.BacInstance = JalvirixBACnet.GetNextBACInstance(counter, _trendLogsArray);
            tlTemp.TypeIndex = BacnetType.TL_S;
            //calculate object id
            string temp = Convert.ToString((int)tlTemp.TypeIndex, 2);
            temp = temp + "0000000000000000000000";

            tlTemp.ObjectId = Convert.ToInt32(temp, 2) + tlTemp.BacInstance;
            tlTemp.Enabled = true;

            tlTemp.AlwaysValid = true;
            tlTemp.StartTime = DateTime.Now;
            tlTemp.StopTime = DateTime.Now.AddDays(1);
            tlTemp.TrendMode = 0;
            tlTemp.Interval = 300;
            tlTemp.CovIncrement = 0;
            tlTemp.StopWhenFull = true;
            tlTemp.ObjectIdList = new List<int>();

            _trendLogsArray.Add(tlTemp);
            return true;
        }

        private void b_removeTrendLog_Click(object sender, EventArgs e)
        {
            if (lb_trendLogs.SelectedItem != null)
            {
                int index = lb_trendLogs.SelectedIndex;

                // Save before deleting, while selectedTLIndex still points at the shown log. After
                // RemoveAt the indexes shift.
                if (needSaveTL)
                {
                    saveCurrentTLSelection(selectedTLIndex);
                }

                needSaveTL = false;
                DeleteTrendLog(lb_trendLogs.SelectedIndex);

                lb_trendLogs.Items.Clear();
                foreach (BacTrendLog o in _trendLogsArray)
                {
                    lb_trendLogs.Items.Add(o.Name);
                }

                // After removal, select the previous log. If the first log was removed, select the
                // new first log, if any.
                if (index > 0)
                {
                    lb_trendLogs.SelectedIndex = index - 1;
                }
                else
                {
                    if (lb_trendLogs.Items.Count > 0)
                    {
                        lb_trendLogs.SelectedIndex = 0;
                    }
                }
                if (_trendLogsArray.Count == 0)
                {
                    p_trendLog.Visible = false;
                    p_TrendLogEmpty.Visible = true;
                }
                else
                {
                    p_trendLog.Visible = true;
                    p_TrendLogEmpty.Visible = false;
                }
            }
        }

        private void DeleteTrendLog(int tlIndex)
        {
            _trendLogsArray.RemoveAt(tlIndex);
        }

        private void tb_trendLogName_Leave(object sender, EventArgs e)
        {
            // Save current trend log
            saveCurrentTLSelection(selectedTLIndex);
            LoadTLConfiguration(lb_trendLogs.SelectedIndex);
            selectedTLIndex = lb_trendLogs.SelectedIndex;

            lb_trendLogs.Items.Clear();
            foreach (BacTrendLog o in _trendLogsArray)
            {
                lb_trendLogs.Items.Add(o.Name);
            }

            // Rebuilding the list cleared the selection, so restore it. This fires
            // SelectedIndexChanged, which reloads the same log.
            lb_trendLogs.SelectedIndex = selectedTLIndex;
            needSaveTL = false;
        }

        private void TextBoxChanged(object sender, EventArgs e)
        {
            needSaveTL = true;
        }

        /// <summary>
        /// The instance is stored right after it passes validation, so the ObjectId picks up the
        /// new instance.
        /// </summary>
        private void nb_trendLogInstance_Validated(object sender, EventArgs e)
        {
            saveCurrentTLSelection(selectedTLIndex);
        }

        private void cb_trendMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            needSaveTL = true;

            if (cb_trendMode.SelectedIndex == 0)
            {
                nb_trendLogInterval.Enabled = true;
                nb_COVIncrement.Enabled = false;
            }
            else if (cb_trendMode.SelectedIndex == 1)
            {
                nb_trendLogInterval.Enabled = false;
                nb_COVIncrement.Enabled = true;
            }
            else
            {
                nb_trendLogInterval.Enabled = false;
                nb_COVIncrement.Enabled = false;
            }
        }

        private void dtp_startTime_ValueChanged(object sender, EventArgs e)
        {
            needSaveTL = true;
        }

        private void dtp_stopTime_ValueChanged(object sender, EventArgs e)
        {
            needSaveTL = true;
        }

        private void b_addObjects_Click(object sender, EventArgs e)
        {
            // The picker is limited to MAX_OBJECTS and is passed the current point list so it can
            // show what is already chosen.
            using (frmTrendLogObjectSelect frm = new frmTrendLogObjectSelect(_bacObjectsArray, _trendLogsArray[selectedTLIndex].ObjectIdList, BacnetType.TL_S, MAX_OBJECTS, new List<int>()))
            {
                frm.ShowDialog();
                if (frm.DialogResult == DialogResult.OK && frm.SelectedPoints != null)
                {
                    AddPointsToTable(frm.SelectedPoints, false, cb_trendMode.SelectedIndex);
                    // Store the new rows at once instead of waiting for the next selection change
                    // or save.
                    saveCurrentTLSelection(selectedTLIndex);
                }
            }
        }

        private void AddPointsToTable(List<int> _selectedPoints, bool replace, int trendMode)
        {
            if (replace)
            {
                dgv_BACObjects.Rows.Clear();
            }

            foreach (int objectID in _selectedPoints)
            {
                // In mode 1 only one point is accepted. Extra points are dropped silently, and the
                // sort below is skipped in that case.
                if (trendMode == 1 && dgv_BACObjects.Rows.Count >= 1)
                {
                    //if trend mode is COV only can add one point
                    return;
                }

                DataGridViewRow row = new DataGridViewRow();
                DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

                // IDs that are no longer in the object list are skipped, so the grid can hold
                // fewer rows than the stored list.
                if (_bacObjectsArray.Exists(x => x.ObjectID == objectID))
                {
                    BACNetSrvObject bo = new BACNetSrvObject(_bacObjectsArray.Find(x => x.ObjectID == objectID));

                    cell.Value = bo.ConfigID + 1;
                    row.Cells.Add(cell);

                    cell = new DataGridViewTextBoxCell();
                    cell.Value = bo.Name;
                    row.Cells.Add(cell);

                    cell = new DataGridViewTextBoxCell();
                    cell.Value = (int)bo.TypeIndex + "-" + JalvirixBACnet.GetStringFromBacType(bo.TypeIndex);     //TYPE
                    row.Cells.Add(cell);

                    cell = new DataGridViewTextBoxCell();
                    cell.Value = bo.BacInstance.ToString();
                    row.Cells.Add(cell);

                    dgv_BACObjects.Rows.Add(row);
                }
                needSaveTL = true;
            }

            //sort by object index
            dgv_BACObjects.Sort(dgv_BACObjects.Columns[0], System.ComponentModel.ListSortDirection.Ascending);

            needSaveTL = true;
        }

        private void b_deleteObject_Click(object sender, EventArgs e)
        {
            DeleteSelectedObjects(dgv_BACObjects.SelectedRows);
        }

        private void DeleteSelectedObjects(DataGridViewSelectedRowCollection selectedRows)
        {
            foreach (DataGridViewRow _selectedRow in selectedRows)
            {
                // Same ConfigID + 1 encoding as in saveCurrentTLSelection. Removing from the
                // stored list and from the grid together keeps the two in step.
                int idArray = Convert.ToInt32(_selectedRow.Cells[0].Value) - 1;

                _trendLogsArray[selectedTLIndex].ObjectIdList.Remove(_bacObjectsArray[idArray].ObjectID);
                dgv_BACObjects.Rows.Remove(_selectedRow);
            }
        }

        /// <summary>
        /// The limit 0x3FFFFF (4194303) is the largest value that fits the 22-bit instance field
        /// used when building ObjectId.
        /// </summary>
        private void nb_trendLogInstance_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int newInstance = (int)((NumericUpDown)sender).Value;

            if (newInstance < 0 || newInstance > 0x3FFFFF)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }

            // The loop does not stop at the first duplicate, so several duplicates each show a
            // message.
            for (int i = 0; i < _trendLogsArray.Count; i++)
            {
                // The current log is excluded by comparing against the list's selected index,
                // which must match the position in _trendLogsArray.
                if ((decimal)_trendLogsArray[i].BacInstance == nb_trendLogInstance.Value && i != lb_trendLogs.SelectedIndex)
                {
                    e.Cancel = true;
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_instanceDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void cb_trendMode_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Mode 1 cannot be chosen while more than one point is listed, matching the
            // single-point rule in AddPointsToTable.
            if (cb_trendMode.SelectedIndex == 1 && dgv_BACObjects.Rows.Count > 1)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_trendModeCOVInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        private void rb_trendLogAlways_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_trendLogAlways.Checked == true)
            {
                p_validTimeRange.Visible = false;
            }
            else
            {
                p_validTimeRange.Visible = true;
            }
            needSaveTL = true;
        }

        private void tb_trendLogName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            for (int i = 0; i < _trendLogsArray.Count; i++)
            {
                if (_trendLogsArray[i].Name == tb_trendLogName.Text && i != lb_trendLogs.SelectedIndex)
                {
                    e.Cancel = true;
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_TLDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void dtp_startTime_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Both pickers use this handler, so editing either one enforces start <= stop. The
            // check runs even when the log is set to always valid.
            if (dtp_startTime.Value > dtp_stopTime.Value)
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_bac_TLInvalidTime, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        private void frmTrendLogs_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape asks for confirmation only if something was edited since the form loaded.
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                if (formModified)
                {
                    if (MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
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

namespace QuameTix.Protocols.BAC.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Picks BACnet server objects for a trend log or a schedule. It lists the objects that are
    /// not chosen yet and whose type is not filtered out; OK gives their object IDs in
    /// SelectedPoints, as many as still fit under the maximum.
    /// </summary>
    public partial class frmTrendLogObjectSelect : MetroFramework.Forms.MetroForm
    {
        private readonly List<BACNetSrvObject> _objects;
        private readonly int _freePoints;

        /// <summary>
        /// Object IDs picked, or null when the dialog was cancelled.
        /// </summary>
        public List<int> SelectedPoints { get; private set; }

        /// <param name="objects">The server's objects.</param>
        /// <param name="currentPoints">Object IDs already chosen; they are not listed again.</param>
        /// <param name="ownerType">Type of the object the points are for; names the dialog.</param>
        /// <param name="maxPoints">Most points the owner can hold, the current ones included.</param>
        /// <param name="excludedTypes">Object type numbers that can't be chosen.</param>
        public frmTrendLogObjectSelect(List<BACNetSrvObject> objects, List<int> currentPoints, BacnetType ownerType, int maxPoints, List<int> excludedTypes)
        {
            InitializeComponent();

            List<int> chosen = currentPoints ?? new List<int>();
            _objects = objects.Where(o => !chosen.Contains(o.ObjectID) && !excludedTypes.Contains((int)o.TypeIndex)).ToList();
            _freePoints = Math.Max(0, maxPoints - chosen.Count);

            Text = JalvirixBACnet.ParseFullBacTypeName(ownerType);
            foreach (BACNetSrvObject bo in _objects)
            {
                dgv_objects.Rows.Add(false, bo.ConfigID + 1, bo.Name, (int)bo.TypeIndex + "-" + JalvirixBACnet.GetStringFromBacType(bo.TypeIndex), bo.BacInstance.ToString());
            }
            UpdateCount();

            JalvirixAnalytics.TrackScreen(Name);
        }

        private List<int> CheckedPoints()
        {
            List<int> points = new List<int>();
            for (int i = 0; i < dgv_objects.Rows.Count; i++)
            {
                if (Convert.ToBoolean(dgv_objects.Rows[i].Cells[0].Value))
                    points.Add(_objects[i].ObjectID);
            }
            return points;
        }

        private void UpdateCount()
        {
            l_count.Text = CheckedPoints().Count + " / " + _freePoints;
            b_ok.Enabled = CheckedPoints().Count <= _freePoints;
        }

        private void dgv_objects_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // The check box value is committed at once, so the count follows each click.
            if (dgv_objects.IsCurrentCellDirty)
                dgv_objects.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_objects_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            UpdateCount();
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            SelectedPoints = CheckedPoints();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            SelectedPoints = null;
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}

namespace QuameTix.Protocols.BAC.Internal
{

    partial class frmTrendLogObjectSelect
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgv_objects = new System.Windows.Forms.DataGridView();
            this.ch_select = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ch_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_instance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.l_count = new MetroFramework.Controls.MetroLabel();
            this.b_ok = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objects)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_objects
            // 
            this.dgv_objects.AllowUserToAddRows = false;
            this.dgv_objects.AllowUserToDeleteRows = false;
            this.dgv_objects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_objects.BackgroundColor = System.Drawing.Color.White;
            this.dgv_objects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_objects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ch_select,
            this.ch_index,
            this.ch_name,
            this.ch_type,
            this.ch_instance});
            this.dgv_objects.Location = new System.Drawing.Point(23, 63);
            this.dgv_objects.Name = "dgv_objects";
            this.dgv_objects.RowHeadersVisible = false;
            this.dgv_objects.Size = new System.Drawing.Size(454, 300);
            this.dgv_objects.TabIndex = 0;
            this.dgv_objects.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_objects_CellValueChanged);
            this.dgv_objects.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_objects_CurrentCellDirtyStateChanged);
            // 
            // ch_select
            // 
            this.ch_select.HeaderText = "";
            this.ch_select.Name = "ch_select";
            this.ch_select.Width = 30;
            // 
            // ch_index
            // 
            this.ch_index.HeaderText = "#";
            this.ch_index.Name = "ch_index";
            this.ch_index.ReadOnly = true;
            this.ch_index.Width = 45;
            // 
            // ch_name
            // 
            this.ch_name.HeaderText = "Name";
            this.ch_name.Name = "ch_name";
            this.ch_name.ReadOnly = true;
            this.ch_name.Width = 180;
            // 
            // ch_type
            // 
            this.ch_type.HeaderText = "Type";
            this.ch_type.Name = "ch_type";
            this.ch_type.ReadOnly = true;
            this.ch_type.Width = 100;
            // 
            // ch_instance
            // 
            this.ch_instance.HeaderText = "Instance";
            this.ch_instance.Name = "ch_instance";
            this.ch_instance.ReadOnly = true;
            this.ch_instance.Width = 80;
            // 
            // l_count
            // 
            this.l_count.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.l_count.Location = new System.Drawing.Point(23, 375);
            this.l_count.Name = "l_count";
            this.l_count.Size = new System.Drawing.Size(150, 23);
            this.l_count.TabIndex = 1;
            // 
            // b_ok
            // 
            this.b_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.b_ok.Location = new System.Drawing.Point(296, 372);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(85, 28);
            this.b_ok.TabIndex = 2;
            this.b_ok.Text = "OK";
            this.b_ok.UseSelectable = true;
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.b_cancel.Location = new System.Drawing.Point(392, 372);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 3;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmTrendLogObjectSelect
            // 
            this.ClientSize = new System.Drawing.Size(500, 420);
            this.Controls.Add(this.b_cancel);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.l_count);
            this.Controls.Add(this.dgv_objects);
            this.Name = "frmTrendLogObjectSelect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objects)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgv_objects;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ch_select;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_index;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_type;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_instance;
        private MetroFramework.Controls.MetroLabel l_count;
        private MetroFramework.Controls.MetroButton b_ok;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
