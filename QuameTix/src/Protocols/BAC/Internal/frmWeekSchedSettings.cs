/*
 * Edits, for one weekday, a list of BacTimeValue entries, each holding a start time, an optional
 * finish time and a numeric value. The list passed to a constructor is kept by reference, so every
 * add, replace and remove made here changes the caller's list directly. lb_timeValues always shows
 * one summary line per entry, in list order, and p_tv edits the selected entry. Changes in p_tv
 * are written back through SaveTimeValue when the selection moves, before a delete, and when a
 * field loses focus. Save checks ordering and overlap before closing, while Cancel or Escape close
 * with discard set.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using MetroFramework;

#endregion

namespace QuameTix.Protocols.BAC.Internal
{
    /// <summary>
    /// BAC Internal NetPoint Weekly Schedule properties form
    /// </summary>
    public partial class frmWeekSchedSettings : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Set by every input change hooked in the Load handler, and reset at the end of Load so
        /// that filling the form does not count as a change; Escape reads it to decide whether to
        /// ask before closing.
        /// </summary>
        private bool formModified;

        /// <summary>
        /// Index i here matches item i of lb_timeValues, because the list box is always rebuilt
        /// from this list in order.
        /// </summary>
        public List<BacTimeValue> _timeValues;
        /// <summary>
        /// Enforced only when the add button is pressed.
        /// </summary>
        private const int MAX_TIMEVALUES = 6;

        /// <summary>
        /// 0, 1 and 2 choose the Analog, Binary and Multistate label and the rule applied in
        /// tb_Value_Validating.
        /// </summary>
        private int valueType;
        /// <summary>
        /// Zero-based index into the seven cb_weekDay items, and kept in step with the combo box by
        /// its change handler.
        /// </summary>
        public int _selectedDay;

        /// <summary>
        /// Read only by CreateInitialTimeValue.
        /// </summary>
        private DateTime selectedStartTime;
        private DateTime selectedEndTime;

        /// <summary>
        /// Set by ValueChanged on the editor controls, and cleared only in b_deleteTV_Click.
        /// </summary>
        private bool needSaveTV;
        /// <summary>
        /// Holds the index of the entry p_tv is showing. When lb_timeValues.SelectedIndex has
        /// already moved to a new entry, this still points at the old one, so pending edits are
        /// saved to the right entry.
        /// </summary>
        private int currentSelectedTV;
        /// <summary>
        /// Set only on the cancel path; b_save_Click closes with it still false.
        /// </summary>
        public bool discard;

        /// <summary>
        /// Leaves the list as it is, and stores selectedDay unchanged as the combo index.
        /// </summary>
        public frmWeekSchedSettings(List<BacTimeValue> tv, int type, int selectedDay)
        {
            // Owner is set before InitializeComponent, and only in this constructor.
            Owner = Program.GetMainForm();

            _timeValues = tv;
            valueType = type;
            InitializeComponent();

            JalvirixAnalytics.TrackScreen(Name);

            _selectedDay = selectedDay;
        }

        /// <summary>
        /// Takes a one-based day, so 1 becomes combo index 0. It also appends one entry built from
        /// the given start and end times.
        /// </summary>
        public frmWeekSchedSettings(List<BacTimeValue> timeValues, int type, DateTime startDateTime, DateTime endDateTime,
            int selectedDay)
        {
            _timeValues = timeValues;
            _selectedDay = selectedDay - 1;
            valueType = type;
            InitializeComponent();
            selectedStartTime = startDateTime;
            selectedEndTime = endDateTime;

            // Must run after InitializeComponent because it adds a line to lb_timeValues; Load
            // later clears and rebuilds that list box from _timeValues anyway.
            CreateInitialTimeValue();
        }

        private void SetCustomTooltips()
        {
            tt_weekSched.SetToolTip(cb_weekDay, Properties.Resources.tooltip_sched_cb_weekSchedDay);
            tt_weekSched.SetToolTip(b_addTV, Properties.Resources.tooltip_sched_b_addWeekTV);
            tt_weekSched.SetToolTip(b_deleteTV, Properties.Resources.tooltip_sched_b_deleteWeekTV);
            tt_weekSched.SetToolTip(dtp_fromTime, Properties.Resources.tooltip_timeValue_fromTime);
            tt_weekSched.SetToolTip(dtp_toTime, Properties.Resources.tooltip_timeValue_ToTime);
            tt_weekSched.SetToolTip(cb_isEndOfDay, Properties.Resources.tooltip_timeValue_endOfDay);
            tt_weekSched.SetToolTip(nb_value, Properties.Resources.tooltip_timeValue_value);
            tt_weekSched.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_weekSched.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        /// <summary>
        /// The order of steps matters. The list box is filled before entry 0 is selected, and that
        /// selection fires lb_timeValues_SelectedIndexChanged, which loads the entry into p_tv.
        /// Change tracking is hooked only afterwards, and formModified is cleared last.
        /// </summary>
        private void frmCalItemSettings_Load(object sender, EventArgs e)
        {
            var tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            SetCustomTooltips();

            // A time-only string parses to that time on the current date, while LoadTimeValueInfo
            // sets times on a fixed earlier date, so those values stay below this maximum.
            dtp_toTime.MaxDate = DateTime.Parse("23:59:59");

            LoadDayTimeValues();
            // Throws ArgumentOutOfRangeException unless _selectedDay is between 0 and 6.
            cb_weekDay.SelectedIndex = _selectedDay;

            l_valueType.Text = GetValueTypeFromIndex(valueType);

            if (lb_timeValues.Items.Count > 0)
                lb_timeValues.SelectedIndex = 0;

            // Stays -1 when there are no entries.
            currentSelectedTV = lb_timeValues.SelectedIndex;

            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            formModified = false;
        }

        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        /// <summary>
        /// The entry spans the given start and finish times, seconds included, with value 1.
        /// </summary>
        private void CreateInitialTimeValue()
        {
            var newTimeValue = new BacTimeValue
            {
                StartHour = selectedStartTime.Hour,
                StartMinute = selectedStartTime.Minute,
                StartSecond = selectedStartTime.Second,
                HasEndTime = true
            };

            if (newTimeValue.HasEndTime)
            {
                newTimeValue.FinishHour = selectedEndTime.Hour;
                newTimeValue.FinishMinute = selectedEndTime.Minute;
                newTimeValue.FinishSecond = selectedEndTime.Second;
            }
            else
            {
                newTimeValue.FinishHour = 23;
                newTimeValue.FinishMinute = 59;
                newTimeValue.FinishSecond = 59;
            }

            newTimeValue.Value = 1;

            _timeValues.Add(newTimeValue);
            AddTimeValueToListBox(newTimeValue);
        }

        /// <summary>
        /// Gets the type of point value according to the index
        /// </summary>
        private string GetValueTypeFromIndex(int index)
        {
            switch (index)
            {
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
            if (!CheckTimeValues())
                return;

            Close();
        }

        /// <summary>
        /// Sorts a copy by start hour and then start minute, so seconds are ignored. Each entry is
        /// first checked on its own, then against the entry that follows it. Example: 8:00-10:30
        /// followed by 10:15 starts in the same hour, and 30 &gt; 15 gives the overlap message.
        /// 8:00-10:15 followed by 10:15 passes, because equal minutes are allowed.
        /// </summary>
        private bool CheckTimeValues()
        {
            var orderedTimeValues = new List<BacTimeValue>(_timeValues.ToList());
            orderedTimeValues = orderedTimeValues.OrderBy(x => x.StartHour).ThenBy(x => x.StartMinute).ToList();

            for (var i = 0; i < orderedTimeValues.Count; i++)
            {
                if (
                    !CheckItemParameters(orderedTimeValues[i].StartHour, orderedTimeValues[i].StartMinute,
                        orderedTimeValues[i].FinishHour,
                        orderedTimeValues[i].FinishMinute))
                {
                    MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_errorTimeValue1,
                        "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                // Only neighbours in sorted order are compared. The last slot has no successor,
                // and a slot without end time lasts until the next one, so it overlaps none.
                if (i + 1 >= orderedTimeValues.Count || !orderedTimeValues[i].HasEndTime)
                    continue;

                // Minutes are compared only when the finish hour equals the next start hour.
                if (orderedTimeValues[i].FinishHour > orderedTimeValues[i + 1].StartHour)
                {
                    MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_errorTimeValue2,
                        "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (orderedTimeValues[i].FinishHour != orderedTimeValues[i + 1].StartHour)
                    continue;

                if (orderedTimeValues[i].FinishMinute > orderedTimeValues[i + 1].StartMinute)
                {
                    MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_errorTimeValue2,
                        "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Works at minute precision, and a start equal to the finish passes. Example: 9:45 to 9:30
        /// fails on the second test.
        /// </summary>
        private bool CheckItemParameters(int startHour, int startMinute, int endHour, int endMinute)
        {
            if (startHour > endHour)
            {
                return false;
            }
            if (startHour == endHour && startMinute > endMinute)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Changes already written into _timeValues are not undone here; discard is the only sign
        /// that the dialog was cancelled.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            discard = true;
            Close();
        }

        /// <summary>
        /// Validates if the value inserted in the input textbox is correct on binary or multistate type
        /// </summary>
        private void tb_Value_Validating(object sender, CancelEventArgs e)
        {
            // For valueType 1 only 0 or 1 is accepted, and for valueType 2 zero is rejected.
            // Cancelling keeps focus in the box.
            switch (valueType)
            {
                case 1:
                    if ((nb_value.Value != 0) && (nb_value.Value != 1))
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_numericValue,
                            "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                    break;
                case 2:
                    if (nb_value.Value == 0)
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_numericValue,
                            "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                    break;
            }
        }

        private void rb_Exception_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void rb_weeklScheduler_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The new entry goes at the end, so currentSelectedTV still points at the entry being
        /// edited. Selecting the last line runs the selection handler, which saves pending edits
        /// and loads the new entry.
        /// </summary>
        private void b_addTV_Click(object sender, EventArgs e)
        {
            if (_timeValues.Count >= MAX_TIMEVALUES)
            {
                MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxTimeValues,
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            CreateTimeValue();

            lb_timeValues.Items.Clear();
            foreach (var timeList in _timeValues)
            {
                AddTimeValueToListBox(timeList);
            }
            p_tv.Visible = true;
            lb_timeValues.SelectedIndex = _timeValues.Count - 1;
        }

        /// <summary>
        /// Starts at the current clock time with no finish time. The 23:59:59 finish is what
        /// entries without an end always carry.
        /// </summary>
        private void CreateTimeValue()
        {
            var newTimeValue = new BacTimeValue
            {
                StartHour = DateTime.Now.Hour,
                StartMinute = DateTime.Now.Minute,
                StartSecond = DateTime.Now.Second,
                HasEndTime = false,
                FinishHour = 23,
                FinishMinute = 59,
                FinishSecond = 59,
                Value = 1,
                Name = ""
            };

            _timeValues.Add(newTimeValue);
        }

        /// <summary>
        /// Hours are unpadded, minutes have two digits and seconds are not shown. Example: 8:05 to
        /// 17:30 with value 1 gives "8:05 - 17:30 -&gt; 1", and an entry with no end time gives
        /// "8:05 -&gt; 1".
        /// </summary>
        private void AddTimeValueToListBox(BacTimeValue newTV)
        {
            if (newTV.HasEndTime)
                lb_timeValues.Items.Add(newTV.StartHour + ":" + newTV.StartMinute.ToString("00") + " - " +
                                        newTV.FinishHour + ":" +
                                        newTV.FinishMinute.ToString("00") + " -> " + newTV.Value);
            else
                lb_timeValues.Items.Add(newTV.StartHour + ":" + newTV.StartMinute.ToString("00") + " -> " + newTV.Value);
        }

        private void b_deleteTV_Click(object sender, EventArgs e)
        {
            var selectedIndex = lb_timeValues.SelectedIndex;

            if (selectedIndex == -1)
                return;

            if (needSaveTV)
                SaveTimeValue(currentSelectedTV);

            // Cleared so that the selection change below does not write p_tv over an entry whose
            // index has shifted.
            needSaveTV = false;

            DeleteTimeValue(lb_timeValues.SelectedIndex);

            lb_timeValues.Items.Clear();
            foreach (var timeList in _timeValues)
            {
                AddTimeValueToListBox(timeList);
            }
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

        /// <summary>
        /// Checked means the entry has no finish time. SaveTimeValue then ignores dtp_toTime and
        /// stores 23:59:59.
        /// </summary>
        private void cb_excHasEndTV_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_isEndOfDay.Checked)
            {
                dtp_toTime.Enabled = false;
            }
            else
            {
                dtp_toTime.Enabled = true;
            }
        }

        private void cb_weekDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedDay = cb_weekDay.SelectedIndex;
        }

        /// <summary>
        /// Shows p_tv when there are entries but never hides it; only b_deleteTV_Click hides it.
        /// </summary>
        private void LoadDayTimeValues()
        {
            lb_timeValues.Items.Clear();
            foreach (var timeList in _timeValues)
            {
                AddTimeValueToListBox(timeList);
            }

            if (lb_timeValues.Items.Count <= 0)
                return;

            p_tv.Visible = true;
        }

        /// <summary>
        /// The previous entry must be saved before currentSelectedTV moves on. Loading an entry can
        /// raise the pickers' ValueChanged and set needSaveTV, so the next switch may write back
        /// values that were only loaded.
        /// </summary>
        private void lb_timeValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (needSaveTV)
                SaveTimeValue(currentSelectedTV);

            currentSelectedTV = lb_timeValues.SelectedIndex;
            LoadTimeValueInfo(lb_timeValues.SelectedIndex);
        }

        private void LoadTimeValueInfo(int selectedIndex)
        {
            var actualTimeValue = new BacTimeValue(_timeValues[selectedIndex]);

            // The date part is a placeholder; only hour, minute and second are read back in
            // SaveTimeValue.
            dtp_fromTime.Value = new DateTime(2016, 5, 5, actualTimeValue.StartHour, actualTimeValue.StartMinute,
                actualTimeValue.StartSecond);
            dtp_toTime.Value = new DateTime(2016, 5, 5, actualTimeValue.FinishHour, actualTimeValue.FinishMinute,
                actualTimeValue.FinishSecond);

            if (!actualTimeValue.HasEndTime)
            {
                cb_isEndOfDay.Checked = true;
                dtp_toTime.Enabled = false;
            }
            else
            {
                cb_isEndOfDay.Checked = false;
                dtp_toTime.Enabled = true;
            }

            nb_value.Value = (decimal) actualTimeValue.Value;
        }

        /// <summary>
        /// Builds a new entry from the editor controls and puts it at the given index, replacing
        /// the entry that was there. The value is parsed from the box text with the invariant
        /// culture.
        /// </summary>
        private void SaveTimeValue(int selectedTimeValue)
        {
            var newTimeValue = new BacTimeValue
            {
                StartHour = dtp_fromTime.Value.Hour,
                StartMinute = dtp_fromTime.Value.Minute,
                StartSecond = dtp_fromTime.Value.Second,
                HasEndTime = !cb_isEndOfDay.Checked
            };


            if (newTimeValue.HasEndTime)
            {
                newTimeValue.FinishHour = dtp_toTime.Value.Hour;
                newTimeValue.FinishMinute = dtp_toTime.Value.Minute;
                newTimeValue.FinishSecond = dtp_toTime.Value.Second;
            }
            else
            {
                newTimeValue.FinishHour = 23;
                newTimeValue.FinishMinute = 59;
                newTimeValue.FinishSecond = 59;
            }

            newTimeValue.Value = Convert.ToSingle(nb_value.Text, CultureInfo.InvariantCulture);

            _timeValues[selectedTimeValue] = newTimeValue;
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            needSaveTV = true;
        }

        /// <summary>
        /// Runs when any editor field loses focus. It saves the entry without checking needSaveTV
        /// and rebuilds the list so the summary shows the new times and value. Reselecting
        /// currentSelectedTV can trigger the selection handler, which saves and reloads the same
        /// entry.
        /// </summary>
        private void UpdateTVName(object sender, EventArgs e)
        {
            SaveTimeValue(currentSelectedTV);

            LoadDayTimeValues();

            lb_timeValues.Items.Clear();
            foreach (var timeList in _timeValues)
            {
                AddTimeValueToListBox(timeList);
            }

            if (lb_timeValues.Items.Count > 0)
                p_tv.Visible = true;

            lb_timeValues.SelectedIndex = currentSelectedTV;
        }

        #region Key Bindings & Modify Check

        /// <summary>
        /// KeyPreview lets the form see Escape before the focused control does. Escape with a
        /// modifier is ignored. When changes exist, OK in the prompt takes the same path as the
        /// cancel button.
        /// </summary>
        private void frmWeekSchedSettings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (e.Modifiers == 0)
                {
                    if (formModified)
                    {
                        if (MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm,
                                "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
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

        #endregion
    }
}
