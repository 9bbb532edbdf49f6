/*
 * Lets the user edit a list of BACnet trend logs and each log's settings and monitored objects.
 * The constructor keeps the caller's list by reference, so edits change that same list. Choosing a
 * log in the list box loads its values into the controls. Changes to the controls set needSaveTL,
 * and the next save builds a new BACTrendLog from the controls and puts it at selectedTLIndex.
 * Save closes the form only when every log has at least one object. Cancel sets the public list
 * field to null before closing.
 */
using QuameTix.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
	public class frmTrendLogs : MetroFramework.Forms.MetroForm {
		/// <summary>
		/// The lists are stored before InitializeComponent runs, because handlers wired there read
		/// them. MaxLength is set afterwards, so it replaces the fixed 32 set in
		/// InitializeComponent.
		/// </summary>
		public frmTrendLogs(List<BACTrendLog> tlArray, List<BACNetSrvObject> objects, int maxNameLength) {
			_trendLogsArray = tlArray;
			_bacObjectsArray = objects;
			InitializeComponent();
			var tabOrderManager = new TabOrderManager(this);
			tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
			SetCustomTooltips();
			tb_trendLogName.MaxLength = maxNameLength;
			JalvirixAnalytics.TrackScreen(Name);
		}

    void SetCustomTooltips() {
      tt_trendLogs.SetToolTip(b_addTrendLog, Resources.tooltip_trendLog_b_addTrendLog);
      tt_trendLogs.SetToolTip(b_removeTrendLog, Resources.tooltip_trendLog_b_removeTrendLog);
      tt_trendLogs.SetToolTip(tb_trendLogName, Resources.tooltip_trendLog_name);
      tt_trendLogs.SetToolTip(nb_trendLogInstance, Resources.tooltip_trendLog_instance);
      tt_trendLogs.SetToolTip(cb_trendMode, Resources.tooltip_trendLog_mode);
      tt_trendLogs.SetToolTip(nb_trendLogInterval, Resources.tooltip_trendLog_interval);
      tt_trendLogs.SetToolTip(nb_COVIncrement, Resources.tooltip_trendLog_cov);
      tt_trendLogs.SetToolTip(cb_trendLogEnabled, Resources.tooltip_trendLog_enabled);
      tt_trendLogs.SetToolTip(cb_trendLogStopFull, Resources.tooltip_trendLog_stopFull);
      tt_trendLogs.SetToolTip(rb_trendLogAlways, Resources.tooltip_trendLog_timeRange);
      tt_trendLogs.SetToolTip(rb_trendLogRange, Resources.tooltip_trendLog_timeRange);
      tt_trendLogs.SetToolTip(b_addObjects, Resources.tooltip_trendLog_b_addObjects);
      tt_trendLogs.SetToolTip(b_deleteObject, Resources.tooltip_trendLog_b_deleteObject);
      tt_trendLogs.SetToolTip(b_save, Resources.tooltip_b_save);
      tt_trendLogs.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
    }

    /// <summary>
    /// Trend log array to hold the configured Trend Logs.
    /// </summary>
    public List<BACTrendLog> _trendLogsArray;

    /// <summary>
    /// Objects that can be added to a log. The grid's first column shows an object's configID plus
    /// one, and that value minus one is used as an index into this list, so configID has to match
    /// the object's position here.
    /// </summary>
    List<BACNetSrvObject> _bacObjectsArray;

    /// <summary>
    /// Set by edit handlers and cleared after a load or save. While it is true, switching, removing
    /// or saving writes the controls back into the log at selectedTLIndex first.
    /// </summary>
    bool needSaveTL = false;
    /// <summary>
    /// Index of the log whose values the controls show. It is updated after the list box selection
    /// changes, so it still points to the previous log while that log's edits are saved.
    /// </summary>
    int selectedTLIndex;
    /// <summary>
    /// Adding a log fails with a message once the list already holds this many.
    /// </summary>
    const int MAX_TL = 5;
    /// <summary>
    /// Passed to the object picker together with the log's current object IDs.
    /// </summary>
    const int MAX_OBJECTS = 10;

		#region Form
    private void frmCalendars_Load(object sender, EventArgs e) {
      //location adjust
      p_TrendLogEmpty.Location = p_trendLog.Location;

      lb_trendLogs.Items.Clear();
      foreach (BACTrendLog tl in _trendLogsArray) {
        lb_trendLogs.Items.Add(tl.name);
      }
      if (lb_trendLogs.Items.Count > 0) {
        p_trendLog.Visible = true;
        p_TrendLogEmpty.Visible = false;
        // Selecting index 0 raises SelectedIndexChanged, and that handler loads the first log into
        // the controls.
        lb_trendLogs.SelectedIndex = 0;
      }
      else {
        p_trendLog.Visible = false;
        p_TrendLogEmpty.Visible = true;
      }
    }

    private void b_cancel_Click(object sender, EventArgs e) {
			_trendLogsArray = null;
			Close();
		}

    private void b_save_Click(object sender, EventArgs e) {
      // Pending edits are written first, so a log whose last objects were just removed is checked
      // with its current object list.
      if (needSaveTL) {
        saveCurrentTLSelection(selectedTLIndex);
      }
      foreach (BACTrendLog tl in _trendLogsArray) {
        if (tl.objIds.Count == 0) {
          MetroFramework.MetroMessageBox.Show(TopLevelControl, Resources.message_bacTLAddObj, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          return;
        }
      }
			Close();
		}

    private void lb_trendLogs_SelectedIndexChanged(object sender, EventArgs e) {
      if (needSaveTL) {
        saveCurrentTLSelection(selectedTLIndex);
      }
      // The old log is saved before the new one loads, because loading overwrites every control.
      LoadTLConfiguration(lb_trendLogs.SelectedIndex);
      selectedTLIndex = lb_trendLogs.SelectedIndex;
      needSaveTL = false;
    }
    #endregion

    #region Logs
    /// <summary>
    /// Saves the selection for the selected TL.
    /// </summary>
    /// <param name="saveIndex">Index of the TL to save</param>
    private void saveCurrentTLSelection(int saveIndex) {
      // A fresh object is built from the controls rather than changing the stored one.
      BACTrendLog tempTL = new BACTrendLog();
      tempTL.name = tb_trendLogName.Text;
      tempTL.bacInstance = (int)nb_trendLogInstance.Value;

      tempTL.objIds = new List<int>();
      foreach (DataGridViewRow row in dgv_BACObjects.Rows) {
        // The first cell holds configID + 1, so subtracting one gives the object's position in
        // _bacObjectsArray. For example, a cell value of 3 reads the object at index 2.
        int dgvId = Convert.ToInt32(row.Cells[0].Value.ToString()) - 1;
        tempTL.objIds.Add(_bacObjectsArray[dgvId].objectID);
      }

      //type
      if (tempTL.objIds.Count > 1) {
        tempTL.typeIndex = BACNetType.TL_M;
      }
      else {
        tempTL.typeIndex = BACNetType.TL_S;
      }
      // The type value in binary, followed by 22 zeros, is the type shifted left 22 bits, and the
      // instance fills the low 22 bits. For example, a type value of 2 gives "10" plus 22 zeros,
      // which is 8388608, and instance 5 then gives 8388613.
      string objTypeStr = Convert.ToString((int)tempTL.typeIndex, 2);
      objTypeStr += "0000000000000000000000";
      tempTL.objectID = Convert.ToInt32(objTypeStr, 2) + tempTL.bacInstance;

      tempTL.enabled = cb_trendLogEnabled.Checked;
      tempTL.validAlways = rb_trendLogAlways.Checked;
      tempTL.startTime = dtp_startTime.Value;
      tempTL.stopTime = dtp_stopTime.Value;
      tempTL.trendMode = cb_trendMode.SelectedIndex;
      tempTL.interval = (int)nb_trendLogInterval.Value;
      tempTL.COVIncrement = (float)nb_COVIncrement.Value;
      tempTL.stopFull = cb_trendLogStopFull.Checked;


      // The entry at the currently selected index is replaced with the new object.
      _trendLogsArray[selectedTLIndex] = tempTL;
    }

    /// <summary>
    /// Load the selections to form.
    /// </summary>
    /// <param name="selectedIndex">Index of the TL.</param>
    private void LoadTLConfiguration(int selectedIndex) {
      tb_trendLogName.Text = _trendLogsArray[selectedIndex].name;
      nb_trendLogInstance.Value = _trendLogsArray[selectedIndex].bacInstance;

      cb_trendLogEnabled.Checked = _trendLogsArray[selectedIndex].enabled;
      if (_trendLogsArray[selectedIndex].validAlways) {
        rb_trendLogAlways.Checked = true;
      }
      else {
        rb_trendLogRange.Checked = true;
      }
      dtp_startTime.Value = _trendLogsArray[selectedIndex].startTime;
      dtp_stopTime.Value = _trendLogsArray[selectedIndex].stopTime;
      cb_trendMode.SelectedIndex = _trendLogsArray[selectedIndex].trendMode;
      nb_trendLogInterval.Value = _trendLogsArray[selectedIndex].interval;
      nb_COVIncrement.Value = (decimal)_trendLogsArray[selectedIndex].COVIncrement;
      cb_trendLogStopFull.Checked = _trendLogsArray[selectedIndex].stopFull;

      // Passing replace true clears the grid first. Passing the stored trend mode means a log in
      // mode 1 shows only its first object.
      AddPointsToTable(_trendLogsArray[selectedIndex].objIds, true, _trendLogsArray[selectedIndex].trendMode);
    }

    private void b_addTrendLog_Click(object sender, EventArgs e) {
      if (!CreateTrendLog()) {
        return;
      }
      lb_trendLogs.Items.Clear();
      foreach (BACTrendLog tl in _trendLogsArray) {
        lb_trendLogs.Items.Add(tl.name);
      }
      // The new log is last in the list. Selecting it saves any pending edits and loads the new
      // defaults.
      lb_trendLogs.SelectedIndex = _trendLogsArray.Count - 1;
      p_trendLog.Visible = true;
      p_TrendLogEmpty.Visible = false;
    }

    /// <summary>
    /// Creates the default Trend Log.
    /// </summary>
    private bool CreateTrendLog() {
      if (_trendLogsArray.Count >= MAX_TL) {
        MetroFramework.MetroMessageBox.Show(TopLevelControl, Resources.message_maxTL, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return false;
      }

      BACTrendLog tempLog = new BACTrendLog();
      // The name uses the count before adding. With two logs, the new one is named "Trend Log 2".
      tempLog.name = "Trend Log " + _trendLogsArray.Count.ToString();
      int tempInstance = 0;
      // The search starts at 0, so the new log gets the lowest instance number that no other log
      // uses.
      tempLog.bacInstance = GetNextBacInstance(tempInstance);    
      tempLog.typeIndex = BACNetType.TL_S;

      string objTypeStr = Convert.ToString((int)tempLog.typeIndex, 2);
      objTypeStr += "0000000000000000000000";
      // Same type-and-instance packing as in saveCurrentTLSelection, here using the single-object
      // type.
      tempLog.objectID = Convert.ToInt32(objTypeStr, 2) + tempLog.bacInstance;

      tempLog.enabled = true;

      tempLog.validAlways = true;
      tempLog.startTime = DateTime.Now;
      tempLog.stopTime = DateTime.Now.AddDays(1);

      tempLog.trendMode = 0;
      // Mode 0 with a 300 interval is the default. Mode 0 is the only mode that enables the
      // interval box.
      tempLog.interval = 300;
      tempLog.COVIncrement = 0.0f;
      tempLog.stopFull = true;
      tempLog.objIds = new List<int>();

      _trendLogsArray.Add(tempLog);
      return true;
    }


    /// <summary>
    /// Each pass over the list adds one whenever a log uses the current value. If any pass finds a
    /// match, the method calls itself until a pass finds none. For example, with instances {1, 0}
    /// and a start of 0, the first pass reaches 1, the next pass reaches 2, and the third pass
    /// confirms 2.
    /// </summary>
    private int GetNextBacInstance(int bacInstance) {
      bool valid = true;
      foreach (BACTrendLog tl in _trendLogsArray) {
        if (tl.bacInstance == bacInstance) {
          bacInstance += 1;
          valid = false;
        }
      }
      if (!valid) {
        bacInstance = GetNextBacInstance(bacInstance);
      }
      return bacInstance;
    }

    private void b_removeTrendLog_Click(object sender, EventArgs e) {
      if (lb_trendLogs.SelectedItem != null) {
        int saveIndex = lb_trendLogs.SelectedIndex;
        if (needSaveTL) {
          saveCurrentTLSelection(selectedTLIndex);
        }
        // The flag is cleared before deleting. Otherwise the selection change below would write
        // the controls into the log that moves into the deleted log's position.
        needSaveTL = false;
        DeleteTrendLog(lb_trendLogs.SelectedIndex);
        lb_trendLogs.Items.Clear();
        foreach (BACTrendLog tl in _trendLogsArray) {
          lb_trendLogs.Items.Add(tl.name);
        }
        // The log above the removed one is selected. For example, removing index 2 selects index
        // 1, and removing index 0 selects the new first log if one is left.
        if (saveIndex > 0) {
          lb_trendLogs.SelectedIndex = saveIndex - 1;
        }
        else if (lb_trendLogs.Items.Count > 0) {
          lb_trendLogs.SelectedIndex = 0;
        }

        if (_trendLogsArray.Count == 0)
        {
          p_trendLog.Visible = false;
          p_TrendLogEmpty.Visible = true;
          return;
        }
        p_trendLog.Visible = true;
        p_TrendLogEmpty.Visible = false;
      }
    }

    private void DeleteTrendLog(int tlIndex) {
      _trendLogsArray.RemoveAt(tlIndex);
    }

    #endregion

    #region Validation
    /// <summary>
    /// Leaving the name box saves at once and rebuilds the list box, so a renamed log shows its new
    /// name. The selection is then restored to the same index.
    /// </summary>
    private void tb_trendLogName_Leave(object sender, EventArgs e) {
      saveCurrentTLSelection(selectedTLIndex);
      LoadTLConfiguration(lb_trendLogs.SelectedIndex);
      selectedTLIndex = lb_trendLogs.SelectedIndex;
      lb_trendLogs.Items.Clear();
      foreach (BACTrendLog tl in _trendLogsArray) {
        lb_trendLogs.Items.Add(tl.name);
      }
      lb_trendLogs.SelectedIndex = selectedTLIndex;
      needSaveTL = false;
    }

    /// <summary>
    /// Shared handler for plain edits. InitializeComponent wires it to the name box's TextChanged,
    /// the numeric boxes' Validated and both checkboxes' CheckedChanged.
    /// </summary>
    private void TextBoxChanged(object sender, System.EventArgs e) {
      needSaveTL = true;
    }

    private void cb_trendMode_SelectedIndexChanged(object sender, EventArgs e) {
      needSaveTL = true;
      // Mode 0 uses only the interval and mode 1 uses only the COV increment. Any other mode
      // disables both boxes.
      if (cb_trendMode.SelectedIndex == 0) {
        nb_trendLogInterval.Enabled = true;
        nb_COVIncrement.Enabled = false;
      }
      else if (cb_trendMode.SelectedIndex == 1) {
        nb_trendLogInterval.Enabled = false;
        nb_COVIncrement.Enabled = true;
      }
      else {
        nb_trendLogInterval.Enabled = false;
        nb_COVIncrement.Enabled = false;
      }
    }

    private void dtp_startTime_ValueChanged(object sender, EventArgs e) {
      needSaveTL = true;
    }

    private void dtp_stopTime_ValueChanged(object sender, EventArgs e) {
      needSaveTL = true;
    }

    private void b_addObjects_Click(object sender, EventArgs e) {
      // The picker gets the current log's object IDs and the MAX_OBJECTS limit. Its
      // _selectedPoints is null when nothing is to be added.
      using (frmTrendLogObjectSelect fobjs = new frmTrendLogObjectSelect(_bacObjectsArray, _trendLogsArray[selectedTLIndex].objIds, 1, MAX_OBJECTS, new List<int>())) {
        fobjs.ShowDialog();
        if (fobjs._selectedPoints != null) {
          AddPointsToTable(fobjs._selectedPoints, false, cb_trendMode.SelectedIndex);
          // The picked objects are added to the grid, and the log is saved at once so its objIds
          // match the grid.
          saveCurrentTLSelection(selectedTLIndex);
        }
      }
    }

    /// <summary>
    /// With replace set to false, new rows are added after the existing ones. In trend mode 1,
    /// adding stops once the grid holds one row.
    /// </summary>
    private void AddPointsToTable(List<int> _selectedPoints, bool replace, int trendMode) {
      if (replace) {
        dgv_BACObjects.Rows.Clear();
      }
      foreach (int objectID in _selectedPoints) {
        if (trendMode == 1 && dgv_BACObjects.Rows.Count >= 1) {
          return;
        }
        DataGridViewRow row = new DataGridViewRow();
        DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
        // An ID with no matching object adds no row, but needSaveTL is still set.
        if (_bacObjectsArray.Exists(x => x.objectID == objectID)) {
          BACNetSrvObject fobj = _bacObjectsArray.Find(x => x.objectID == objectID);
          cell.Value = fobj.configID + 1;
          row.Cells.Add(cell);

          cell = new DataGridViewTextBoxCell();
          cell.Value = fobj.name;
          row.Cells.Add(cell);

          cell = new DataGridViewTextBoxCell();
          cell.Value = ((int)fobj.typeIndex).ToString() + "-" + JalvirixBACnet.GetStringFromBacType(fobj.typeIndex);
          row.Cells.Add(cell);

          cell = new DataGridViewTextBoxCell();
          cell.Value = fobj.bacInstance.ToString();
          row.Cells.Add(cell);

          dgv_BACObjects.Rows.Add(row);
        }
        needSaveTL = true;
      }
      // The first column holds integers, so rows are sorted by configID order.
      dgv_BACObjects.Sort(dgv_BACObjects.Columns[0], ListSortDirection.Ascending);
      needSaveTL = true;
    }

    private void b_deleteObject_Click(object sender, EventArgs e) {
      DeleteSelectedObjects(dgv_BACObjects.SelectedRows);
    }

    /// <summary>
    /// Each removed row's object ID is also removed from the stored log. This keeps the grid and
    /// objIds matched without a full save.
    /// </summary>
    private void DeleteSelectedObjects(DataGridViewSelectedRowCollection selectedRows) {
      foreach (DataGridViewRow row in selectedRows) {
        int dgvId = Convert.ToInt32(row.Cells[0].Value) - 1;
        _trendLogsArray[selectedTLIndex].objIds.Remove(_bacObjectsArray[dgvId].objectID);
        dgv_BACObjects.Rows.Remove(row);
      }
    }
    #endregion


    private void nb_trendLogInstance_Validating(object sender, CancelEventArgs e) {
      int bacInstance = (int)((NumericUpDown)sender).Value;
      // The limit 4194303 is 2^22 − 1, the largest value that fits in the 22 low bits used for the
      // instance in objectID.
      if (bacInstance < 0 || bacInstance > 4194303) {
        MetroFramework.MetroMessageBox.Show(this, Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        e.Cancel = true;
        return;
      }
      for (int i = 0; i < _trendLogsArray.Count; i++) {
        // The log being edited is skipped, so keeping its own instance is allowed. A message
        // appears for each other log that uses the same instance.
        if (_trendLogsArray[i].bacInstance == nb_trendLogInstance.Value && i != lb_trendLogs.SelectedIndex) {
          e.Cancel = true;
          MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_bac_instanceDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
      }
    }

    private void cb_trendMode_Validating(object sender, CancelEventArgs e) {
      // Mode 1 is rejected while the grid lists more than one object, which matches the one-row
      // limit in AddPointsToTable.
      if (cb_trendMode.SelectedIndex == 1 && dgv_BACObjects.Rows.Count > 1) {
        MetroFramework.MetroMessageBox.Show(this, Resources.message_trendModeCOVInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        e.Cancel = true;
      }
    }

    private void rb_trendLogAlways_CheckedChanged(object sender, EventArgs e) {
      if (rb_trendLogAlways.Checked) {
        // The start and stop pickers are shown only when the range option is chosen.
        p_validTimeRange.Visible = false;
      }
      else {
        p_validTimeRange.Visible = true;
      }
      needSaveTL = true;
    }

    private void tb_trendLogName_Validating(object sender, CancelEventArgs e) {
      for (int i = 0; i < _trendLogsArray.Count; i++) {
        // A name is a duplicate only when it exactly equals another log's name. Validation is
        // cancelled if it is.
        if (_trendLogsArray[i].name == tb_trendLogName.Text && i != lb_trendLogs.SelectedIndex) {
          e.Cancel = true;
          MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_bac_TLDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
      }
    }

    /// <summary>
    /// Both pickers use this handler, so the start time must not be after the stop time whichever
    /// of the two is changed.
    /// </summary>
    private void dtp_startTime_Validating(object sender, CancelEventArgs e) {
      if (dtp_startTime.Value > dtp_stopTime.Value) {
        MetroFramework.MetroMessageBox.Show(TopLevelControl, Resources.message_bac_TLInvalidTime, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        e.Cancel = true;
      }
    }

    #region Designer
    private IContainer components;
    private Panel p_main;
    private ListBox lb_trendLogs;
    public MetroFramework.Controls.MetroTextBox tb_trendLogName;
    private Panel p_trendLog;
    private MetroFramework.Controls.MetroButton b_removeTrendLog;
    private MetroFramework.Controls.MetroButton b_addTrendLog;
    private MetroFramework.Controls.MetroButton b_cancel;
    private MetroFramework.Controls.MetroButton b_save;
    private MetroFramework.Components.MetroToolTip tt_trendLogs;
    private NumericBoxEx nb_trendLogInstance;
    public ComboBoxEx cb_trendMode;
    private DateTimePicker dtp_startTime;
    private MetroFramework.Controls.MetroCheckBox cb_trendLogEnabled;
    public DataGridView dgv_BACObjects;
    private DateTimePicker dtp_stopTime;
    private NumericBoxEx nb_trendLogInterval;
    private MetroFramework.Controls.MetroCheckBox cb_trendLogStopFull;
    private MetroFramework.Controls.MetroLabel lGenConfig;
    private MetroFramework.Controls.MetroButton b_deleteObject;
    private MetroFramework.Controls.MetroButton b_addObjects;
    private Panel p_validTimeRange;
    public MetroFramework.Controls.MetroRadioButton rb_trendLogRange;
    public MetroFramework.Controls.MetroRadioButton rb_trendLogAlways;
    private MetroFramework.Controls.MetroLabel l_datetime;
    private NumericBoxEx nb_COVIncrement;
    private CustomPanel p_TrendLogEmpty;
    private MetroFramework.Controls.MetroLabel label35;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
    private DataGridViewTextBoxColumn Column1;
    private Panel panel2;
    private Panel panel1;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
    public MetroFramework.Controls.MetroLabel lname;
    public MetroFramework.Controls.MetroLabel label8;
    public MetroFramework.Controls.MetroLabel lInstsance;
    public MetroFramework.Controls.MetroLabel label1;
    public MetroFramework.Controls.MetroLabel lStart;
    public MetroFramework.Controls.MetroLabel lSelObjects;
    public MetroFramework.Controls.MetroLabel lStop;
    public MetroFramework.Controls.MetroLabel lInterval;
    public MetroFramework.Controls.MetroLabel lSec;
    public MetroFramework.Controls.MetroLabel lValidTimeRange;
    public MetroFramework.Controls.MetroLabel lCOV;

    /// <summary>
    /// The tooltip and other designer components in components are disposed with the form.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls and applies layout resources. It also wires every handler, including the
    /// Validating checks on the instance, mode, name and time controls. The trend-mode list gets
    /// three items from resources, which line up with the mode indexes 0 to 2 used above.
    /// </summary>
    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(frmTrendLogs));
      DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
      p_main = new Panel();
      b_cancel = new MetroFramework.Controls.MetroButton();
      b_save = new MetroFramework.Controls.MetroButton();
      label8 = new MetroFramework.Controls.MetroLabel();
      b_removeTrendLog = new MetroFramework.Controls.MetroButton();
      b_addTrendLog = new MetroFramework.Controls.MetroButton();
      p_trendLog = new Panel();
      panel2 = new Panel();
      panel1 = new Panel();
      nb_COVIncrement = new NumericBoxEx();
      lCOV = new MetroFramework.Controls.MetroLabel();
      l_datetime = new MetroFramework.Controls.MetroLabel();
      p_validTimeRange = new Panel();
      lStop = new MetroFramework.Controls.MetroLabel();
      dtp_stopTime = new DateTimePicker();
      lStart = new MetroFramework.Controls.MetroLabel();
      dtp_startTime = new DateTimePicker();
      rb_trendLogRange = new MetroFramework.Controls.MetroRadioButton();
      rb_trendLogAlways = new MetroFramework.Controls.MetroRadioButton();
      lValidTimeRange = new MetroFramework.Controls.MetroLabel();
      lSec = new MetroFramework.Controls.MetroLabel();
      b_deleteObject = new MetroFramework.Controls.MetroButton();
      b_addObjects = new MetroFramework.Controls.MetroButton();
      cb_trendLogStopFull = new MetroFramework.Controls.MetroCheckBox();
      lGenConfig = new MetroFramework.Controls.MetroLabel();
      nb_trendLogInterval = new NumericBoxEx();
      lInterval = new MetroFramework.Controls.MetroLabel();
      lSelObjects = new MetroFramework.Controls.MetroLabel();
      dgv_BACObjects = new DataGridView();
      dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
      dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
      dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
      Column1 = new DataGridViewTextBoxColumn();
      cb_trendLogEnabled = new MetroFramework.Controls.MetroCheckBox();
      label1 = new MetroFramework.Controls.MetroLabel();
      cb_trendMode = new ComboBoxEx();
      nb_trendLogInstance = new NumericBoxEx();
      lInstsance = new MetroFramework.Controls.MetroLabel();
      lname = new MetroFramework.Controls.MetroLabel();
      tb_trendLogName = new MetroFramework.Controls.MetroTextBox();
      lb_trendLogs = new ListBox();
      p_TrendLogEmpty = new CustomPanel();
      label35 = new MetroFramework.Controls.MetroLabel();
      tt_trendLogs = new MetroFramework.Components.MetroToolTip();
      dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
      p_main.SuspendLayout();
      p_trendLog.SuspendLayout();
      ((ISupportInitialize)nb_COVIncrement).BeginInit();
      p_validTimeRange.SuspendLayout();
      ((ISupportInitialize)nb_trendLogInterval).BeginInit();
      ((ISupportInitialize)dgv_BACObjects).BeginInit();
      ((ISupportInitialize)nb_trendLogInstance).BeginInit();
      p_TrendLogEmpty.SuspendLayout();
      SuspendLayout();
      // 
      // p_main
      // 
      resources.ApplyResources(p_main, "p_main");
      p_main.Controls.Add(b_cancel);
      p_main.Controls.Add(b_save);
      p_main.Controls.Add(label8);
      p_main.Controls.Add(b_removeTrendLog);
      p_main.Controls.Add(b_addTrendLog);
      p_main.Controls.Add(p_trendLog);
      p_main.Controls.Add(lb_trendLogs);
      p_main.Controls.Add(p_TrendLogEmpty);
      p_main.Name = "p_main";
      // 
      // b_cancel
      // 
      resources.ApplyResources(b_cancel, "b_cancel");
      b_cancel.Name = "b_cancel";
      b_cancel.UseSelectable = true;
      b_cancel.Click += new EventHandler(b_cancel_Click);
      // 
      // b_save
      // 
      resources.ApplyResources(b_save, "b_save");
      b_save.Name = "b_save";
      b_save.UseSelectable = true;
      b_save.Click += new EventHandler(b_save_Click);
      // 
      // label8
      // 
      resources.ApplyResources(label8, "label8");
      label8.ForeColor = Color.Black;
      label8.Name = "label8";
      // 
      // b_removeTrendLog
      // 
      resources.ApplyResources(b_removeTrendLog, "b_removeTrendLog");
      b_removeTrendLog.Name = "b_removeTrendLog";
      b_removeTrendLog.UseSelectable = true;
      b_removeTrendLog.Click += new EventHandler(b_removeTrendLog_Click);
      // 
      // b_addTrendLog
      // 
      resources.ApplyResources(b_addTrendLog, "b_addTrendLog");
      b_addTrendLog.Name = "b_addTrendLog";
      b_addTrendLog.UseSelectable = true;
      b_addTrendLog.Click += new EventHandler(b_addTrendLog_Click);
      // 
      // p_trendLog
      // 
      p_trendLog.Controls.Add(l_datetime);
      p_trendLog.Controls.Add(lGenConfig);
      p_trendLog.Controls.Add(panel2);
      p_trendLog.Controls.Add(panel1);
      p_trendLog.Controls.Add(nb_COVIncrement);
      p_trendLog.Controls.Add(lCOV);
      p_trendLog.Controls.Add(p_validTimeRange);
      p_trendLog.Controls.Add(rb_trendLogRange);
      p_trendLog.Controls.Add(rb_trendLogAlways);
      p_trendLog.Controls.Add(lValidTimeRange);
      p_trendLog.Controls.Add(lSec);
      p_trendLog.Controls.Add(b_deleteObject);
      p_trendLog.Controls.Add(b_addObjects);
      p_trendLog.Controls.Add(cb_trendLogStopFull);
      p_trendLog.Controls.Add(nb_trendLogInterval);
      p_trendLog.Controls.Add(lInterval);
      p_trendLog.Controls.Add(lSelObjects);
      p_trendLog.Controls.Add(dgv_BACObjects);
      p_trendLog.Controls.Add(cb_trendLogEnabled);
      p_trendLog.Controls.Add(label1);
      p_trendLog.Controls.Add(cb_trendMode);
      p_trendLog.Controls.Add(nb_trendLogInstance);
      p_trendLog.Controls.Add(lInstsance);
      p_trendLog.Controls.Add(lname);
      p_trendLog.Controls.Add(tb_trendLogName);
      resources.ApplyResources(p_trendLog, "p_trendLog");
      p_trendLog.Name = "p_trendLog";
      // 
      // panel2
      // 
      resources.ApplyResources(panel2, "panel2");
      panel2.BackColor = Color.LightGray;
      panel2.Name = "panel2";
      // 
      // panel1
      // 
      resources.ApplyResources(panel1, "panel1");
      panel1.BackColor = Color.LightGray;
      panel1.Name = "panel1";
      // 
      // nb_COVIncrement
      // 
      nb_COVIncrement.DecimalPlaces = 2;
      resources.ApplyResources(nb_COVIncrement, "nb_COVIncrement");
      nb_COVIncrement.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      nb_COVIncrement.Name = "nb_COVIncrement";
      nb_COVIncrement.Value = new decimal(new int[] { 1, 0, 0, 0 });
      nb_COVIncrement.Validated += new EventHandler(TextBoxChanged);
      // 
      // lCOV
      // 
      resources.ApplyResources(lCOV, "lCOV");
      lCOV.ForeColor = Color.Black;
      lCOV.Name = "lCOV";
      // 
      // l_datetime
      // 
      resources.ApplyResources(l_datetime, "l_datetime");
      l_datetime.FontSize = MetroFramework.MetroLabelSize.Tall;
      l_datetime.ForeColor = Color.DimGray;
      l_datetime.Name = "l_datetime";
      // 
      // p_validTimeRange
      // 
      p_validTimeRange.Controls.Add(lStop);
      p_validTimeRange.Controls.Add(dtp_stopTime);
      p_validTimeRange.Controls.Add(lStart);
      p_validTimeRange.Controls.Add(dtp_startTime);
      resources.ApplyResources(p_validTimeRange, "p_validTimeRange");
      p_validTimeRange.Name = "p_validTimeRange";
      // 
      // lStop
      // 
      resources.ApplyResources(lStop, "lStop");
      lStop.ForeColor = Color.Black;
      lStop.Name = "lStop";
      // 
      // dtp_stopTime
      // 
      resources.ApplyResources(dtp_stopTime, "dtp_stopTime");
      dtp_stopTime.Format = DateTimePickerFormat.Custom;
      dtp_stopTime.Name = "dtp_stopTime";
      dtp_stopTime.ValueChanged += new EventHandler(dtp_stopTime_ValueChanged);
      dtp_stopTime.Validating += new CancelEventHandler(dtp_startTime_Validating);
      // 
      // lStart
      // 
      resources.ApplyResources(lStart, "lStart");
      lStart.ForeColor = Color.Black;
      lStart.Name = "lStart";
      // 
      // dtp_startTime
      // 
      resources.ApplyResources(dtp_startTime, "dtp_startTime");
      dtp_startTime.Format = DateTimePickerFormat.Custom;
      dtp_startTime.Name = "dtp_startTime";
      dtp_startTime.ValueChanged += new EventHandler(dtp_startTime_ValueChanged);
      dtp_startTime.Validating += new CancelEventHandler(dtp_startTime_Validating);
      // 
      // rb_trendLogRange
      // 
      resources.ApplyResources(rb_trendLogRange, "rb_trendLogRange");
      rb_trendLogRange.ForeColor = Color.Black;
      rb_trendLogRange.Name = "rb_trendLogRange";
      rb_trendLogRange.Style = MetroFramework.MetroColorStyle.Teal;
      rb_trendLogRange.UseSelectable = true;
      // 
      // rb_trendLogAlways
      // 
      resources.ApplyResources(rb_trendLogAlways, "rb_trendLogAlways");
      rb_trendLogAlways.Checked = true;
      rb_trendLogAlways.ForeColor = Color.Black;
      rb_trendLogAlways.Name = "rb_trendLogAlways";
      rb_trendLogAlways.Style = MetroFramework.MetroColorStyle.Teal;
      rb_trendLogAlways.TabStop = true;
      rb_trendLogAlways.UseSelectable = true;
      rb_trendLogAlways.CheckedChanged += new EventHandler(rb_trendLogAlways_CheckedChanged);
      // 
      // lValidTimeRange
      // 
      resources.ApplyResources(lValidTimeRange, "lValidTimeRange");
      lValidTimeRange.ForeColor = Color.Black;
      lValidTimeRange.Name = "lValidTimeRange";
      // 
      // lSec
      // 
      resources.ApplyResources(lSec, "lSec");
      lSec.ForeColor = Color.Black;
      lSec.Name = "lSec";
      // 
      // b_deleteObject
      // 
      resources.ApplyResources(b_deleteObject, "b_deleteObject");
      b_deleteObject.Name = "b_deleteObject";
      b_deleteObject.UseSelectable = true;
      b_deleteObject.Click += new EventHandler(b_deleteObject_Click);
      // 
      // b_addObjects
      // 
      resources.ApplyResources(b_addObjects, "b_addObjects");
      b_addObjects.Name = "b_addObjects";
      b_addObjects.UseSelectable = true;
      b_addObjects.Click += new EventHandler(b_addObjects_Click);
      // 
      // cb_trendLogStopFull
      // 
      resources.ApplyResources(cb_trendLogStopFull, "cb_trendLogStopFull");
      cb_trendLogStopFull.Name = "cb_trendLogStopFull";
      cb_trendLogStopFull.Style = MetroFramework.MetroColorStyle.Teal;
      cb_trendLogStopFull.UseSelectable = true;
      cb_trendLogStopFull.CheckedChanged += new EventHandler(TextBoxChanged);
      // 
      // lGenConfig
      // 
      resources.ApplyResources(lGenConfig, "lGenConfig");
      lGenConfig.FontSize = MetroFramework.MetroLabelSize.Tall;
      lGenConfig.ForeColor = Color.DimGray;
      lGenConfig.Name = "lGenConfig";
      // 
      // nb_trendLogInterval
      // 
      resources.ApplyResources(nb_trendLogInterval, "nb_trendLogInterval");
      nb_trendLogInterval.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
      nb_trendLogInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      nb_trendLogInterval.Name = "nb_trendLogInterval";
      nb_trendLogInterval.Value = new decimal(new int[] { 1, 0, 0, 0 });
      nb_trendLogInterval.Validated += new EventHandler(TextBoxChanged);
      // 
      // lInterval
      // 
      resources.ApplyResources(lInterval, "lInterval");
      lInterval.ForeColor = Color.Black;
      lInterval.Name = "lInterval";
      // 
      // lSelObjects
      // 
      resources.ApplyResources(lSelObjects, "lSelObjects");
      lSelObjects.ForeColor = Color.Black;
      lSelObjects.Name = "lSelObjects";
      // 
      // dgv_BACObjects
      // 
      dgv_BACObjects.AllowUserToAddRows = false;
      dgv_BACObjects.AllowUserToDeleteRows = false;
      dgv_BACObjects.AllowUserToResizeRows = false;
      dgv_BACObjects.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
      dgv_BACObjects.BackgroundColor = Color.White;
      dgv_BACObjects.BorderStyle = BorderStyle.Fixed3D;
      dgv_BACObjects.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
      resources.ApplyResources(dgv_BACObjects, "dgv_BACObjects");
      dgv_BACObjects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      dgv_BACObjects.Columns.AddRange(new DataGridViewColumn[] {
        dataGridViewTextBoxColumn1,
        dataGridViewTextBoxColumn2,
        dataGridViewTextBoxColumn3,
        Column1});
      dgv_BACObjects.EditMode = DataGridViewEditMode.EditOnEnter;
      dgv_BACObjects.EnableHeadersVisualStyles = false;
      dgv_BACObjects.GridColor = SystemColors.ControlLight;
      dgv_BACObjects.Name = "dgv_BACObjects";
      dgv_BACObjects.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
      dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle1.BackColor = Color.White;
      dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F);
      dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
      dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
      dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
      dgv_BACObjects.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
      dgv_BACObjects.RowHeadersVisible = false;
      dgv_BACObjects.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      dgv_BACObjects.RowTemplate.Height = 25;
      dgv_BACObjects.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      // 
      // dataGridViewTextBoxColumn1
      // 
      dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
      resources.ApplyResources(dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
      dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      dataGridViewTextBoxColumn1.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn2
      // 
      dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
      resources.ApplyResources(dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
      dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
      dataGridViewTextBoxColumn2.ReadOnly = true;
      // 
      // dataGridViewTextBoxColumn3
      // 
      dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
      resources.ApplyResources(dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
      dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
      dataGridViewTextBoxColumn3.ReadOnly = true;
      // 
      // Column1
      // 
      resources.ApplyResources(Column1, "Column1");
      Column1.Name = "Column1";
      Column1.ReadOnly = true;
      // 
      // cb_trendLogEnabled
      // 
      resources.ApplyResources(cb_trendLogEnabled, "cb_trendLogEnabled");
      cb_trendLogEnabled.Name = "cb_trendLogEnabled";
      cb_trendLogEnabled.Style = MetroFramework.MetroColorStyle.Teal;
      cb_trendLogEnabled.UseSelectable = true;
      cb_trendLogEnabled.CheckedChanged += new EventHandler(TextBoxChanged);
      // 
      // label1
      // 
      resources.ApplyResources(label1, "label1");
      label1.ForeColor = Color.Black;
      label1.Name = "label1";
      // 
      // cb_trendMode
      // 
      cb_trendMode.BackColor = SystemColors.Window;
      cb_trendMode.DrawMode = DrawMode.OwnerDrawFixed;
      cb_trendMode.DropDownStyle = ComboBoxStyle.DropDownList;
      cb_trendMode.DropDownWidth = 181;
      resources.ApplyResources(cb_trendMode, "cb_trendMode");
      cb_trendMode.FormattingEnabled = true;
      cb_trendMode.Items.AddRange(new object[] {
        resources.GetString("cb_trendMode.Items"),
        resources.GetString("cb_trendMode.Items1"),
        resources.GetString("cb_trendMode.Items2")});
      cb_trendMode.Name = "cb_trendMode";
      cb_trendMode.SelectedIndexChanged += new EventHandler(cb_trendMode_SelectedIndexChanged);
      cb_trendMode.Validating += new CancelEventHandler(cb_trendMode_Validating);
      // 
      // nb_trendLogInstance
      // 
      resources.ApplyResources(nb_trendLogInstance, "nb_trendLogInstance");
      nb_trendLogInstance.Maximum = new decimal(new int[] { 4194303, 0, 0, 0 });
      nb_trendLogInstance.Name = "nb_trendLogInstance";
      nb_trendLogInstance.Validating += new CancelEventHandler(nb_trendLogInstance_Validating);
      nb_trendLogInstance.Validated += new EventHandler(TextBoxChanged);
      // 
      // lInstsance
      // 
      resources.ApplyResources(lInstsance, "lInstsance");
      lInstsance.ForeColor = Color.Black;
      lInstsance.Name = "lInstsance";
      // 
      // lname
      // 
      resources.ApplyResources(lname, "lname");
      lname.ForeColor = Color.Black;
      lname.Name = "lname";
      // 
      // tb_trendLogName
      // 
      tb_trendLogName.CustomButton.Image = (Image)resources.GetObject("resource.Image");
      tb_trendLogName.CustomButton.ImeMode = (ImeMode)resources.GetObject("resource.ImeMode");
      tb_trendLogName.CustomButton.Location = (Point)resources.GetObject("resource.Location");
      tb_trendLogName.CustomButton.Name = "";
      tb_trendLogName.CustomButton.Size = (Size)resources.GetObject("resource.Size");
      tb_trendLogName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
      tb_trendLogName.CustomButton.TabIndex = (int)resources.GetObject("resource.TabIndex");
      tb_trendLogName.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
      tb_trendLogName.CustomButton.UseSelectable = true;
      tb_trendLogName.CustomButton.Visible = (bool)resources.GetObject("resource.Visible");
      tb_trendLogName.ForeColor = Color.DimGray;
      tb_trendLogName.Lines = new string[0];
      resources.ApplyResources(tb_trendLogName, "tb_trendLogName");
      tb_trendLogName.MaxLength = 32;
      tb_trendLogName.Name = "tb_trendLogName";
      tb_trendLogName.PasswordChar = '\0';
      tb_trendLogName.ScrollBars = ScrollBars.None;
      tb_trendLogName.SelectedText = "";
      tb_trendLogName.SelectionLength = 0;
      tb_trendLogName.SelectionStart = 0;
      tb_trendLogName.ShortcutsEnabled = true;
      tb_trendLogName.Style = MetroFramework.MetroColorStyle.Teal;
      tb_trendLogName.UseSelectable = true;
      tb_trendLogName.WaterMarkColor = Color.FromArgb(109, 109, 109);
      tb_trendLogName.WaterMarkFont = new Font("Segoe UI", 12F, FontStyle.Italic, GraphicsUnit.Pixel);
      tb_trendLogName.TextChanged += new EventHandler(TextBoxChanged);
      tb_trendLogName.Leave += new EventHandler(tb_trendLogName_Leave);
      tb_trendLogName.Validating += new CancelEventHandler(tb_trendLogName_Validating);
      // 
      // lb_trendLogs
      // 
      lb_trendLogs.FormattingEnabled = true;
      resources.ApplyResources(lb_trendLogs, "lb_trendLogs");
      lb_trendLogs.Name = "lb_trendLogs";
      lb_trendLogs.SelectedIndexChanged += new EventHandler(lb_trendLogs_SelectedIndexChanged);
      // 
      // p_TrendLogEmpty
      // 
      p_TrendLogEmpty.BorderColor = Color.Transparent;
      p_TrendLogEmpty.Controls.Add(label35);
      resources.ApplyResources(p_TrendLogEmpty, "p_TrendLogEmpty");
      p_TrendLogEmpty.Name = "p_TrendLogEmpty";
      // 
      // label35
      // 
      resources.ApplyResources(label35, "label35");
      label35.ForeColor = Color.DarkGray;
      label35.Name = "label35";
      // 
      // tt_trendLogs
      // 
      tt_trendLogs.Style = MetroFramework.MetroColorStyle.Blue;
      tt_trendLogs.StyleManager = null;
      tt_trendLogs.Theme = MetroFramework.MetroThemeStyle.Light;
      // 
      // dataGridViewTextBoxColumn4
      // 
      resources.ApplyResources(dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
      dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
      dataGridViewTextBoxColumn4.ReadOnly = true;
      // 
      // frmTrendLogs
      // 
      AutoScaleMode = AutoScaleMode.None;
      resources.ApplyResources(this, "$this");
      ControlBox = false;
      Controls.Add(p_main);
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "frmTrendLogs";
      Resizable = false;
      ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
      ShowInTaskbar = false;
      SizeGripStyle = SizeGripStyle.Hide;
      Load += new EventHandler(frmCalendars_Load);
      p_main.ResumeLayout(false);
      p_main.PerformLayout();
      p_trendLog.ResumeLayout(false);
      p_trendLog.PerformLayout();
      ((ISupportInitialize)nb_COVIncrement).EndInit();
      p_validTimeRange.ResumeLayout(false);
      p_validTimeRange.PerformLayout();
      ((ISupportInitialize)nb_trendLogInterval).EndInit();
      ((ISupportInitialize)dgv_BACObjects).EndInit();
      ((ISupportInitialize)nb_trendLogInstance).EndInit();
      p_TrendLogEmpty.ResumeLayout(false);
      p_TrendLogEmpty.PerformLayout();
      ResumeLayout(false);
    }
    #endregion
  }
}
