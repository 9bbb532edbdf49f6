/*
 * Lets the user edit a working list of trend logs, each with a name, a unique instance, a trend
 * mode, a validity window and up to ten monitored objects, and on Save hands the list back through
 * the public _trendLogsArray. Selecting a list entry loads it into the editor panel through
 * LoadTLConfiguration, and saveCurrentTLSelection rebuilds the entry at selectedTLIndex from the
 * controls. Change handlers only raise needSaveTL, and the flush happens before a selection
 * change, a removal or a save, so the order "save the outgoing entry, then move selectedTLIndex"
 * must be kept. The object grid is a view of the current entry's ObjectIdList, and each row's
 * first cell is the object's ConfigID plus one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class frmTrendLogs : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Set by the form-wide change hook after load. It only decides whether Esc asks for
        /// confirmation before cancelling.
        /// </summary>
        private bool formModified = false;
        public List<BacTrendLog> _trendLogsArray;
        private List<BACNetSrvObject> _bacObjectsArray;
        private int _maxlengthname;
        /// <summary>
        /// Raised by any editor change and cleared after each flush or load. It means the controls
        /// hold edits that the entry at selectedTLIndex does not have yet.
        /// </summary>
        bool needSaveTL = false;
        /// <summary>
        /// Index of the entry currently shown in the editor. It is updated only after the outgoing
        /// entry has been flushed, so that entry is written to its own slot.
        /// </summary>
        int selectedTLIndex;
        /// <summary>
        /// Upper limit checked in CreateTrendLog; once the list holds five entries, adding another
        /// shows a message instead.
        /// </summary>
        const int MAX_TL = 5;
        /// <summary>
        /// Passed to the object picker as the most objects a trend log may hold.
        /// </summary>
        const int MAX_OBJECTS = 10;

        public frmTrendLogs(List<BacTrendLog> tlArray, List<BACNetSrvObject> objects, int maxNameLength)
        {
            base.Owner = Program.GetMainForm(null);

            // The caller's list is not modified: a new list is filled with a BacTrendLog built
            // from each entry, and saves replace slots in this new list. The object list is stored
            // by reference.
            _trendLogsArray = new List<BacTrendLog>();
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

        /// <summary>
        /// Load order matters. Setting SelectedIndex to 0 fires lb_trendLogs_SelectedIndexChanged,
        /// which fills the editor, and the change hook is attached only after that.
        /// </summary>
        private void frmCalendars_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();
            SetCustomTooltips();

            // Replaces the designer's fixed 32-character limit with the length passed in by the
            // caller.
            tb_trendLogName.MaxLength = _maxlengthname;
            // The placeholder panel sits exactly over the editor panel, and only one of the two is
            // visible at a time.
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

            CommonUtils.EventsChangedOnForm(this, new EventHandler(InputControls_OnChange));
            // Cleared so that the form counts as unmodified right after load.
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
            if (needSaveTL)
            {
                // Flushes pending editor changes first, so the check below sees the current state
                // of the entry being edited.
                saveCurrentTLSelection(selectedTLIndex);
            }

            // CHECK VALUES
            //at least one object per trend log

            foreach (BacTrendLog tl in _trendLogsArray)
            {
                // Save is refused while any trend log has no objects. The first such entry shows a
                // message and the form stays open.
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
                // Writes the outgoing entry before selectedTLIndex moves to the new selection.
                saveCurrentTLSelection(selectedTLIndex);
            }

            LoadTLConfiguration(lb_trendLogs.SelectedIndex);
            selectedTLIndex = lb_trendLogs.SelectedIndex;
            // Loading values into the controls fires their change handlers, which raise
            // needSaveTL. Clearing it here keeps a plain selection from counting as an edit.
            needSaveTL = false;
        }

        private void saveCurrentTLSelection(int saveIndex) //Save current trend log before change to another
        {
            // Builds a fresh entry from the controls and replaces the slot at selectedTLIndex.
            // Fields with no control are not carried over from the previous entry.
            BacTrendLog tlTemp = new BacTrendLog();

            tlTemp.Name = tb_trendLogName.Text;
            tlTemp.BacInstance = (int)nb_trendLogInstance.Value;
            tlTemp.ObjectIdList = new List<int>();
            foreach (DataGridViewRow row in dgv_BACObjects.Rows)
            {
                // The first cell holds ConfigID + 1, so subtracting one gives a position in
                // _bacObjectsArray. This relies on each object's ConfigID matching its position in
                // that list.
                int index_obj = Convert.ToInt32(row.Cells[0].Value.ToString()) - 1;
                tlTemp.ObjectIdList.Add(_bacObjectsArray[index_obj].ObjectID);
            }
            // The type follows the object count: more than one object gives TL_M, and one or none
            // gives TL_S.
            if (tlTemp.ObjectIdList.Count > 1)
            {
                tlTemp.TypeIndex = BacnetType.TL_M;
            }
            else
            {
                tlTemp.TypeIndex = BacnetType.TL_S;
            }
            // Appending 22 zero bits to the binary type value shifts the type left by 22 bits. For
            // a type value of 3 and instance 7, the result is 3 × 4194304 + 7 = 12582919. The
            // instance must fit in 22 bits (at most 0x3FFFFF), which the instance validator
            // enforces.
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

            _trendLogsArray[selectedTLIndex] = tlTemp;
        }

        /// <summary>
        /// Copies the stored entry into the controls. Setting cb_trendMode fires its handler, which
        /// enables the interval or the COV box, and the grid is rebuilt from the entry's object
        /// list with replace set.
        /// </summary>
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
            // Appends a default entry, rebuilds the list box from names, and selects the new last
            // item. That selection fires SelectedIndexChanged, which flushes the previous entry
            // and loads the new one.
            if (!CreateTrendLog()) return;

            lb_trendLogs.Items.Clear();
            foreach (BacTrendLog o in _trendLogsArray)
            {
                lb_trendLogs.Items.Add(o.Name);
            }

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
            // The default name uses the count before adding. With two entries the new one is
            // "Trend Log 2".
            tlTemp.Name = "Trend Log " + _trendLogsArray.Count.ToString();
            int counter = 0;
            // The instance comes from GetNextBACInstance, which is given the current list.
            tlTemp.BacInstance = JalvirixBACnet.GetNextBACInstance(counter, _trendLogsArray);
            tlTemp.TypeIndex = BacnetType.TL_S;
            //calculate object id
            string temp = Convert.ToString((int)tlTemp.TypeIndex, 2);
            temp = temp + "0000000000000000000000";

            tlTemp.ObjectId = Convert.ToInt32(temp, 2) + tlTemp.BacInstance;
            tlTemp.Enabled = true;

            // Defaults: always valid, a window from now until one day later, mode 0 (interval
            // sampling, enabled by the mode handler), a 300-unit interval, zero COV increment,
            // stop when full. The object list starts empty, so Save is refused until an object is
            // added.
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
                // The index is captured first because clearing and refilling the list box resets
                // its selection.
                int index = lb_trendLogs.SelectedIndex;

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

                // Selects the previous neighbour: removing index 2 selects 1. Removing index 0
                // selects the new first entry, if any remains.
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
                // Swaps to the placeholder panel when the last trend log has been removed.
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

        /// <summary>
        /// Flushes and reloads the entry, then refills the list box so a renamed entry shows its
        /// new name, and reselects the same index.
        /// </summary>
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

            lb_trendLogs.SelectedIndex = selectedTLIndex;
            needSaveTL = false;
        }

        /// <summary>
        /// Shared by the name box, the numeric boxes and both check boxes. It only marks pending
        /// edits.
        /// </summary>
        private void TextBoxChanged(object sender, EventArgs e)
        {
            needSaveTL = true;
        }

        /// <summary>
        /// Saves at once after the instance passes validation, so the recomputed ObjectId and the
        /// new instance are in the list for later duplicate checks.
        /// </summary>
        private void nb_trendLogInstance_Validated(object sender, EventArgs e)
        {
            saveCurrentTLSelection(selectedTLIndex);
        }

        private void cb_trendMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            needSaveTL = true;

            // Mode 0 uses the interval, mode 1 uses the COV increment, and the remaining item
            // disables both boxes.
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
            // The picker gets the current entry's object IDs, the TL_S type and the ten-object
            // limit. On OK the chosen IDs are added to the grid without clearing it, and the entry
            // is saved straight away.
            using (frmTrendLogObjectSelect frm = new frmTrendLogObjectSelect(_bacObjectsArray, _trendLogsArray[selectedTLIndex].ObjectIdList, BacnetType.TL_S, MAX_OBJECTS, new List<int>()))
            {
                frm.ShowDialog();
                if (frm.DialogResult == DialogResult.OK && frm.SelectedPoints != null)
                {
                    AddPointsToTable(frm.SelectedPoints, false, cb_trendMode.SelectedIndex);
                    saveCurrentTLSelection(selectedTLIndex);
                }
            }
        }

        /// <summary>
        /// With replace false, rows are appended to the existing grid. In mode 1 (COV), the loop
        /// returns as soon as one row exists, so a COV trend log keeps a single object and that
        /// path skips the sort below.
        /// </summary>
        private void AddPointsToTable(List<int> _selectedPoints, bool replace, int trendMode)
        {
            if (replace)
            {
                dgv_BACObjects.Rows.Clear();
            }

            foreach (int objectID in _selectedPoints)
            {
                if (trendMode == 1 && dgv_BACObjects.Rows.Count >= 1)
                {
                    //if trend mode is COV only can add one point
                    return;
                }

                DataGridViewRow row = new DataGridViewRow();
                DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

                // IDs with no matching object in _bacObjectsArray are skipped and add no row.
                if (_bacObjectsArray.Exists(x => x.ObjectID == objectID))
                {
                    BACNetSrvObject bo = new BACNetSrvObject(_bacObjectsArray.Find(x => x.ObjectID == objectID));

                    cell.Value = bo.ConfigID + 1;
                    row.Cells.Add(cell);

                    cell = new DataGridViewTextBoxCell();
                    cell.Value = bo.Name;
                    row.Cells.Add(cell);

                    cell = new DataGridViewTextBoxCell();
                    // The type column shows the numeric type, a hyphen, and its name from
                    // GetStringFromBacType.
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
                // Maps a row back to its object in the same way the save path does: cell value
                // minus one gives the list position. The ID is removed from the current entry and
                // the row from the grid.
                int idArray = Convert.ToInt32(_selectedRow.Cells[0].Value) - 1;

                _trendLogsArray[selectedTLIndex].ObjectIdList.Remove(_bacObjectsArray[idArray].ObjectID);
                dgv_BACObjects.Rows.Remove(_selectedRow);
            }
        }

        private void nb_trendLogInstance_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int newInstance = (int)((NumericUpDown)sender).Value;

            // Instances must fit in 22 bits, from 0 to 4194303, the same bound as the designer's
            // maximum.
            if (newInstance < 0 || newInstance > 0x3FFFFF)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }

            // Every other entry with the same instance cancels validation, and a message is shown
            // for each match. The entry being edited is skipped by its list-box index.
            for (int i = 0; i < _trendLogsArray.Count; i++)
            {
                if (_trendLogsArray[i].BacInstance == nb_trendLogInstance.Value && i != lb_trendLogs.SelectedIndex)
                {
                    e.Cancel = true;
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_instanceDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void cb_trendMode_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // COV mode is refused while the grid holds more than one object, matching the
            // one-object rule in AddPointsToTable.
            if (cb_trendMode.SelectedIndex == 1 && dgv_BACObjects.Rows.Count > 1)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_trendModeCOVInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only the Always button is wired. Checking the Range button unchecks Always, so this
        /// handler fires for both choices.
        /// </summary>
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
            // Names are compared exactly, so names that differ only in case are not treated as
            // duplicates.
            for (int i = 0; i < _trendLogsArray.Count; i++)
            {
                if (_trendLogsArray[i].Name == tb_trendLogName.Text && i != lb_trendLogs.SelectedIndex)
                {
                    e.Cancel = true;
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_TLDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Wired to both pickers. A start equal to the stop is accepted, and only a start after the
        /// stop cancels.
        /// </summary>
        private void dtp_startTime_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (dtp_startTime.Value > dtp_stopTime.Value)
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_bac_TLInvalidTime, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        private void frmTrendLogs_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Esc before child controls. Esc with any modifier is
            // ignored, and the confirmation appears only when formModified is set.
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
