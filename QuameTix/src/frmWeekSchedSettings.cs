/*
 * A dialog for the time slots of one weekday schedule: up to six slots, each with a start time, an
 * optional end time and a numeric value. The caller's list is edited in place, and the list box is
 * always rebuilt from it in the same order, so a list box index is also a list index. Selecting an
 * item loads that slot into the editor panel. Edits are written back into the slot that was
 * selected when the selection changes, a slot is deleted, or an editor loses focus. Save closes
 * only after every slot passes the order and overlap checks.
 */
using QuameTix.Properties;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmWeekSchedSettings : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Holds the caller's own list object, not a copy, so every add, delete and save here is
        /// visible to the caller even after Cancel.
        /// </summary>
        public List<TimeValue> _timeValues;
        int valueType;
        /// <summary>
        /// Zero-based index into cb_weekDay; kept in step with the combo box by
        /// cb_weekDay_SelectedIndexChanged.
        /// </summary>
        public int _selectedDay;
        DateTime selectedStartTime = new DateTime();
        DateTime selectedEndTime = new DateTime();
        /// <summary>
        /// Dirty flag set by ValueChanged; it tells the selection and delete handlers that the
        /// editors hold changes not yet written to the slot at currentSelectedTV.
        /// </summary>
        bool needSaveTV = false;
        /// <summary>
        /// Index of the slot whose values the editors currently show, which is where pending edits
        /// are saved.
        /// </summary>
        int currentSelectedTV = 0;
        /// <summary>
        /// Set only by Cancel, so the caller can tell a cancelled dialog from a saved one.
        /// </summary>
        public bool discard = false;


        private const int MAX_TIMEVALUES = 6;

        public frmWeekSchedSettings(List<TimeValue> tv, int type, int selectedDay)
        {
            _timeValues = tv;
            valueType = type;
            InitializeComponent();
            TabOrderManager manager = new TabOrderManager(this as Control);
            manager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            // This overload takes the day index as given and adds no initial slot or tooltips.
            _selectedDay = selectedDay;
            dtp_toTime.MaxDate = DateTime.Parse("23:59:59");
        }

        public frmWeekSchedSettings(List<TimeValue> timeValues, int type, DateTime startDateTime, DateTime endDateTime, int selectedDay)
        {
            _timeValues = timeValues;
            // The day arrives one-based here, so 1 selects the first combo box item.
            _selectedDay = selectedDay - 1;
            valueType = type;
            InitializeComponent();
            TabOrderManager manager = new TabOrderManager(this as Control);
            manager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(this.Name);
            selectedStartTime = startDateTime;
            selectedEndTime = endDateTime;
            // Runs before the form loads, so the new slot is already in _timeValues when Load
            // rebuilds the list box.
            CreateInitialTimeValue();
            // Parse fills in the current date, so the picker's upper bound is the last second of a
            // day.
            dtp_toTime.MaxDate = DateTime.Parse("23:59:59");
        }

        private void SetCustomTooltips()
        {
            tt_weekSched.SetToolTip(cb_weekDay, Resources.tooltip_sched_cb_weekSchedDay);
            tt_weekSched.SetToolTip(b_addTV, Resources.tooltip_sched_b_addWeekTV);
            tt_weekSched.SetToolTip(b_deleteTV, Resources.tooltip_sched_b_deleteWeekTV);
            tt_weekSched.SetToolTip(dtp_fromTime, Resources.tooltip_timeValue_fromTime);
            tt_weekSched.SetToolTip(dtp_toTime, Resources.tooltip_timeValue_ToTime);
            tt_weekSched.SetToolTip(cb_isEndOfDay, Resources.tooltip_timeValue_endOfDay);
            tt_weekSched.SetToolTip(nb_value, Resources.tooltip_timeValue_value);
            tt_weekSched.SetToolTip(b_save, Resources.tooltip_b_save);
            tt_weekSched.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
        }

        private void frmCalItemSettings_Load(object sender, EventArgs e)
        {
            LoadDayTimeValues();
            // Assigning the index raises SelectedIndexChanged, which writes the same value back to
            // _selectedDay.
            cb_weekDay.SelectedIndex = _selectedDay;
            l_valueType.Text = GetValueTypeFromIndex(valueType);
            // Selecting the first item raises lb_timeValues_SelectedIndexChanged, which loads that
            // slot into the editors.
            if (lb_timeValues.Items.Count > 0)
                lb_timeValues.SelectedIndex = 0;
            currentSelectedTV = lb_timeValues.SelectedIndex;
        }

        /// <summary>
        /// Builds one slot from the start and end times given to the second constructor, with value
        /// 1, and appends it to both the list and the list box.
        /// </summary>
        private void CreateInitialTimeValue()
        {
            TimeValue tv = new TimeValue();
            tv.startHour = selectedStartTime.Hour;
            tv.startMinute = selectedStartTime.Minute;
            tv.startSecond = selectedStartTime.Second;
            tv.hasEndTime = true;
            if (tv.hasEndTime)
            {
                tv.endHour = selectedEndTime.Hour;
                tv.endMinute = selectedEndTime.Minute;
                tv.endSecond = selectedEndTime.Second;
            }
                
            else
            {
                tv.endHour = 23;
                tv.endMinute = 59;
                tv.endSecond = 59;
            }
            tv.value = 1;
            _timeValues.Add(tv);
            AddTimeValueToListBox(tv);
        }

        /// <summary>
        /// Text for the value type label; any index outside 0 to 2 gives null, so the label is left
        /// empty.
        /// </summary>
        private string GetValueTypeFromIndex(int index)
        {
            switch (index) {
                case 0:
                    return "Analog";
                case 1:
                    return "Binary";
                case 2:
                    return "Multistate";
                default:
                    return null;
            }
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // On failure a message has already been shown and the dialog stays open with discard
            // still false.
            if (!CheckTimeValues())
                return;                    
            this.Close();
        }

        private bool CheckTimeValues()
        {
            // The check works on a sorted copy, so the order of _timeValues and of the list box is
            // not changed.
            List<TimeValue> tvOrdered = new List<TimeValue>(_timeValues.ToList());
            // Slots are ordered by start hour and then start minute, and then each slot is
            // compared with the next one in that order.
            tvOrdered = tvOrdered.OrderBy(x => x.startHour).ThenBy(x => x.startMinute).ToList();
            for (int i = 0; i < tvOrdered.Count; i++)
            {
                if (!CheckItemParameters(tvOrdered[i].startHour, tvOrdered[i].startMinute, tvOrdered[i].endHour, tvOrdered[i].endMinute))
                {
                    // The first slot that fails stops the check, so only one message is shown per
                    // save.
                    MetroMessageBox.Show(this.TopLevelControl, Resources.message_errorTimeValue1, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                if (i + 1 < tvOrdered.Count && tvOrdered[i].hasEndTime)
                {
                    // Two slots are accepted if one ends at the same minute the next begins. For
                    // example, 08:00-10:30 followed by 10:30-12:00 passes. Seconds are never
                    // compared. A slot without end time lasts until the next one.
                    if (tvOrdered[i].endHour > tvOrdered[i + 1].startHour)
                    {
                        MetroMessageBox.Show(this.TopLevelControl, Resources.message_errorTimeValue2, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    else
                    {
                        if (tvOrdered[i].endHour == tvOrdered[i + 1].startHour)
                        {
                            if (tvOrdered[i].endMinute > tvOrdered[i + 1].startMinute)
                            {
                                MetroMessageBox.Show(this.TopLevelControl, Resources.message_errorTimeValue2, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only hours and minutes count: a slot ending before it starts fails, while equal times
        /// such as 09:15-09:15 pass. A slot without end time is stored as ending at 23:59, so it
        /// always passes.
        /// </summary>
        private bool CheckItemParameters(int startHour, int startMinute, int endHour, int endMinute)
        {
            if (startHour > endHour)
                return false;
            else
            {
                if (startHour == endHour && startMinute > endMinute)
                    return false;
            }
            return true;
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            discard = true;
            Close();
        }

        /// <summary>
        /// Setting e.Cancel keeps focus in the value box until the value is valid. Binary points
        /// accept only 0 or 1, multistate points anything except 0, and every other type any value.
        /// </summary>
        private void tb_Value_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            switch (valueType)
            {
                case (int)GeneralHelpers.PointType.BINARY:
                    if ((nb_value.Value != 0 ) && (nb_value.Value != 1))
                    {
                        MetroMessageBox.Show(this, Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                    break;
                case (int)GeneralHelpers.PointType.MULTISTATE:
                    if (nb_value.Value == 0)
                    {
                        MetroMessageBox.Show(this, Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                    break;
                default:
                    break;
            }
        }

        private void rb_Exception_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        private void rb_weeklScheduler_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        private void b_addTV_Click(object sender, EventArgs e)
        {
            // Checked against the stored slots, not the list box, before anything is added.
            if (_timeValues.Count >= MAX_TIMEVALUES)
            {
                MetroMessageBox.Show(this.TopLevelControl, Resources.message_maxTimeValues, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            CreateTimeValue();
            lb_timeValues.Items.Clear();
            foreach (TimeValue tv in _timeValues)
            {
                AddTimeValueToListBox(tv);
            }
            p_tv.Visible = true;
            // The new slot was appended last, so it sits at Count-1. Selecting it first saves any
            // pending edits into the old slot and then loads the new one.
            lb_timeValues.SelectedIndex = _timeValues.Count-1;
        }

        /// <summary>
        /// A new slot starts at the current clock time, has no end time and value 1. Its stored end
        /// of 23:59:59 lets the range check pass.
        /// </summary>
        private void CreateTimeValue()
        {
            TimeValue tv = new TimeValue();
            tv.startHour = DateTime.Now.Hour;
            tv.startMinute = DateTime.Now.Minute;
            tv.startSecond = DateTime.Now.Second;
            tv.hasEndTime = false;
            tv.endHour = 23;
            tv.endMinute = 59;
            tv.endSecond = 59;
            tv.value = 1;
            tv.name = "";
            _timeValues.Add(tv);
        }

        /// <summary>
        /// Hours are not padded but minutes are. For example, 8:05 with no end and value 1 shows
        /// "8:05 -&gt; 1", and with an end of 17:30 it shows "8:05 - 17:30 -&gt; 1".
        /// </summary>
        private void AddTimeValueToListBox(TimeValue newTV)
        {
            if (!newTV.hasEndTime)
                lb_timeValues.Items.Add(newTV.startHour + ":" + newTV.startMinute.ToString("00") + " -> " + newTV.value);
            else
                lb_timeValues.Items.Add(newTV.startHour + ":" + newTV.startMinute.ToString("00") + " - " + newTV.endHour + ":" + newTV.endMinute.ToString("00") + " -> " + newTV.value);

        }

        private void b_deleteTV_Click(object sender, EventArgs e)
        {
            int selectedIndex = lb_timeValues.SelectedIndex;
            if (selectedIndex == -1)
                return;
            // Pending edits are saved before the removal, because removing shifts the indexes that
            // currentSelectedTV refers to.
            if (needSaveTV)
            {
                SaveTimeValue(currentSelectedTV);
            }
            needSaveTV = false;
            DeleteTimeValue(lb_timeValues.SelectedIndex);
            lb_timeValues.Items.Clear();
            foreach (TimeValue tv in _timeValues) {
                AddTimeValueToListBox(tv);
            }
            // Moves the selection to the item above. Deleting index 2 selects 1, and deleting
            // index 0 selects the new first item if one is left.
            if (selectedIndex > 0)
                lb_timeValues.SelectedIndex = selectedIndex - 1;
            else if (lb_timeValues.Items.Count > 0)
                lb_timeValues.SelectedIndex = 0;
            if (lb_timeValues.Items.Count == 0)
                p_tv.Visible = false;
        }

        private void DeleteTimeValue(int selectedIndex)
        {
            _timeValues.RemoveAt(selectedIndex);
        }

        private void cb_excHasEndTV_CheckedChanged(object sender, EventArgs e)
        {
            // A checked box means the slot has no end time, so the end picker cannot be used.
            if (cb_isEndOfDay.Checked)
                dtp_toTime.Enabled = false;
            else
                dtp_toTime.Enabled = true;
        }

        private void cb_weekDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedDay = cb_weekDay.SelectedIndex;
        }

        /// <summary>
        /// Rebuilds the list box from _timeValues and shows the editor panel when there is a slot.
        /// It never hides the panel.
        /// </summary>
        private void LoadDayTimeValues()
        {
            lb_timeValues.Items.Clear();
            foreach (TimeValue tv in _timeValues)
            {
                AddTimeValueToListBox(tv);
            }
            if (lb_timeValues.Items.Count > 0)
                p_tv.Visible = true;
        }

        private void lb_timeValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The save must come before currentSelectedTV is overwritten, or the edits would land
            // on the newly selected slot.
            if (needSaveTV)
            {
                SaveTimeValue(currentSelectedTV);
            }
            currentSelectedTV = lb_timeValues.SelectedIndex;
            LoadTimeValueInfo(lb_timeValues.SelectedIndex);
        }

        /// <summary>
        /// Filling the editors can raise their ValueChanged events and so set needSaveTV.
        /// </summary>
        private void LoadTimeValueInfo(int selectedIndex) {
            TimeValue tv = _timeValues[selectedIndex];
            // The date part is fixed; only hour, minute and second are read back by SaveTimeValue.
            dtp_fromTime.Value = new DateTime(2016, 5, 5, tv.startHour, tv.startMinute, tv.startSecond);
            dtp_toTime.Value = new DateTime(2016, 5, 5, tv.endHour, tv.endMinute, tv.endSecond);
            if (!tv.hasEndTime) {
                cb_isEndOfDay.Checked = true;
                dtp_toTime.Enabled = false;
            } else {
                cb_isEndOfDay.Checked = false;
                dtp_toTime.Enabled = true;
            }
            nb_value.Value = (decimal)tv.value;
        }

        /// <summary>
        /// Replaces the slot with a new object built from the editors. A slot without end time gets
        /// 23:59:59 whatever the end picker shows.
        /// </summary>
        private void SaveTimeValue(int selectedTimeValue)
        {
            TimeValue newTV = new TimeValue();
            newTV.startHour = dtp_fromTime.Value.Hour;
            newTV.startMinute = dtp_fromTime.Value.Minute;
            newTV.startSecond = dtp_fromTime.Value.Second;
            newTV.hasEndTime = !cb_isEndOfDay.Checked;
            if (newTV.hasEndTime) {
                newTV.endHour = dtp_toTime.Value.Hour;
                newTV.endMinute = dtp_toTime.Value.Minute;
                newTV.endSecond = dtp_toTime.Value.Second;
            } else {
                newTV.endHour = 23;
                newTV.endMinute = 59;
                newTV.endSecond = 59;
            }
            // The value is parsed from the box's text with the invariant culture, so "12.5"
            // becomes 12.5.
            newTV.value = Convert.ToSingle(nb_value.Text,CultureInfo.InvariantCulture);
            _timeValues[selectedTimeValue] = newTV;
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            needSaveTV = true;
        }

        /// <summary>
        /// Runs when any editor loses focus. It always writes the editors into the current slot and
        /// rebuilds the list so the item text shows the new times and value.
        /// </summary>
        private void UpdateTVName(object sender, EventArgs e)
        {
            SaveTimeValue(currentSelectedTV);
            LoadDayTimeValues();
            lb_timeValues.Items.Clear();
            foreach (TimeValue tv in _timeValues)
            {
                AddTimeValueToListBox(tv);
            }
            if (lb_timeValues.Items.Count > 0)
                p_tv.Visible = true;
            // The rebuild clears the selection, so it is set again here. That raises the selection
            // handler, which reloads the same slot into the editors.
            lb_timeValues.SelectedIndex = currentSelectedTV;
        }

    }
}
