/*
 * Edits one schedule exception: its name, priority, which date rule applies (single date, date
 * range, month/week/weekday pattern or a calendar reference) and a list of up to six time-value
 * entries. The constructor stores the exception, value type and calendar list, and the Load
 * handler fills the combos and copies each exception field into the controls. Time values are
 * edited through a list box and one shared editor panel: selecting an entry loads it into the
 * pickers, edits set needSaveTV, and the entry is written back when the selection moves, an editor
 * loses focus or an entry is deleted. Saving checks the times and then writes every control back
 * into the exception; cancelling only sets discard.
 */
using QuameTix.Forms.Controls;
using QuameTix.JalvirixUtils;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class frmCalItemSettings : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Becomes true on any change to a hooked input control once loading is done; Escape uses
        /// it to decide whether to ask before closing.
        /// </summary>
        private bool formModified = false;
        /// <summary>
        /// Working list of time values; Load replaces it with the exception's TimeValues, and add,
        /// delete and save all act on it by list-box index.
        /// </summary>
        private List<BacTimeValue> _timeValues = new List<BacTimeValue>();
        /// <summary>
        /// The exception being edited; b_save_Click writes the control values back into it.
        /// </summary>
        public BacExceptionEvent _exception;
        private int timeValueId;
        private int valueType;
        /// <summary>
        /// Set only by b_cancel_Click, so outside code can tell a cancel from a save after the form
        /// closes.
        /// </summary>
        public bool discard = false;
        /// <summary>
        /// Calendars offered in cb_calendarID, in list order, so a combo index equals the position
        /// in this list.
        /// </summary>
        private List<BACCalendar> _calendars = new List<BACCalendar>();

        /// <summary>
        /// Fields are set before InitializeComponent, and frmCalItemSettings_Load reads them later,
        /// so they must be ready before the form is shown.
        /// </summary>
        public frmCalItemSettings(BacExceptionEvent ev, int id, int type, List<BACCalendar> calendars)
        {
            Owner = Program.GetMainForm(null);

            _exception = ev;
            timeValueId = id;
            valueType = type;
            _calendars = calendars;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void SetCustomTooltips()
        {
            tt_exception.SetToolTip(tb_calItemName, Properties.Resources.tooltip_sched_tb_excName);
            tt_exception.SetToolTip(b_addTV, Properties.Resources.tooltip_sched_b_addExcTV);
            tt_exception.SetToolTip(b_deleteTV, Properties.Resources.tooltip_sched_b_removeExcTV);
            tt_exception.SetToolTip(dtp_fromTime, Properties.Resources.tooltip_timeValue_fromTime);
            tt_exception.SetToolTip(dtp_toTime, Properties.Resources.tooltip_timeValue_ToTime);
            tt_exception.SetToolTip(cb_isEndOfDay, Properties.Resources.tooltip_timeValue_endOfDay);
            tt_exception.SetToolTip(nb_value, Properties.Resources.tooltip_timeValue_value);
            tt_exception.SetToolTip(rb_excCalendarID, Properties.Resources.tooltip_sched_rb_date);
            tt_exception.SetToolTip(rb_excDate, Properties.Resources.tooltip_sched_rb_date);
            tt_exception.SetToolTip(rb_excDateRange, Properties.Resources.tooltip_sched_rb_date);
            tt_exception.SetToolTip(rb_excWeekNDay, Properties.Resources.tooltip_sched_rb_date);
            tt_exception.SetToolTip(cb_priority, Properties.Resources.tooltip_sched_cb_priority);
            tt_exception.SetToolTip(cb_month, Properties.Resources.tooltip_cb_month);
            tt_exception.SetToolTip(cb_week, Properties.Resources.tooltip_cb_week);
            tt_exception.SetToolTip(cb_weekDay, Properties.Resources.tooltip_cb_weekDay);
            tt_exception.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_exception.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        /// <summary>
        /// Attached to input controls by CommonUtils.EventsChangedOnForm at the end of Load, so
        /// values set while loading do not count.
        /// </summary>
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        /// <summary>
        /// Order matters here: the combos must be filled before items are selected by text or
        /// index, and the change handlers are hooked last.
        /// </summary>
        private void frmCalItemSettings_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            SetCustomTooltips();

            // DateTime.Parse with only a time gives today's date at 23:59:59, which caps the
            // end-time picker at the last second of the day.
            dtp_toTime.MaxDate = DateTime.Parse("23:59:59");
            _timeValues = _exception.TimeValues;

            FillWeekComboBoxes();
            FillCalendarCombo();

            tb_calItemName.Text = _exception.Name;

            l_valueType.Text = GetValueTypeFromIndex(valueType);

            // Priority is stored 1-based and the combo 0-based: priority 3 selects index 2, and
            // b_save_Click adds 1 back.
            cb_priority.SelectedIndex = _exception.ExceptionPriority - 1;

            if (_exception.Type == ExceptionType.DATE)
                rb_excDate.Checked = true;
            else if (_exception.Type == ExceptionType.DATERANGE)
                rb_excDateRange.Checked = true;
            else if (_exception.Type == ExceptionType.WEEKNDAYS)
                rb_excWeekNDay.Checked = true;
            else
                rb_excCalendarID.Checked = true;


            dtp_excDate.Text = _exception.SingleDate.ToDateTimeString();
            dtp_rangeFrom.Text = _exception.DateFrom.ToDateTimeString();
            dtp_rangeTo.Text = _exception.DateTo.ToDateTimeString();

            // Month 13 and 14 select the entries at indexes 13 and 14, which FillWeekComboBoxes
            // adds after "*" and the twelve month names; other months are matched by name.
            if (_exception.Month == 13)
                cb_month.SelectedIndex = 13;
            else if (_exception.Month == 14)
                cb_month.SelectedIndex = 14;
            else
                cb_month.SelectedItem = JalvirixCalendar.GetMonthName(_exception.Month);

            // WeekMonth 255 is matched to "*", 6 to index 6 (the item added by FillWeekComboBoxes
            // after the six designer items), any other by its number as text.
            if (_exception.WeekMonth == 255)
                cb_week.SelectedItem = "*";
            else if (_exception.WeekMonth == 6)
                cb_week.SelectedIndex = 6;
            else
                cb_week.SelectedItem = _exception.WeekMonth.ToString();


            cb_weekDay.SelectedItem = JalvirixCalendar.GetDayName(_exception.WeekDay);

            // With no calendars the combo stays disabled and unselected, so saving stores index -1
            // as CalendarId.
            if (cb_calendarID.Items.Count == 0)
                cb_calendarID.Enabled = false;
            else
                cb_calendarID.SelectedIndex = _exception.CalendarId;

            LoadDayTimeValues();

            if (lb_timeValues.Items.Count > 0)
            {
                lb_timeValues.SelectedIndex = 0;
            }
            // Setting SelectedIndex to 0 already updates this through the selection handler; this
            // line covers the empty list, where it becomes -1 instead of staying 0.
            currentSelectedTV = lb_timeValues.SelectedIndex;

            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            // Cleared after hooking the handlers so the form starts as unmodified.
            formModified = false;
        }

        /// <summary>
        /// Indexes match valueType and the cases in nb_value_Validating; any other index gives
        /// null, leaving the label without text.
        /// </summary>
        private string GetValueTypeFromIndex(int index)
        {
            switch (index)
            {
                case 0: //Analog
                    return "Analog";
                case 1: //Binary
                    return "Binary";
                case 2: //Multistate
                    return "Multistate";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Nothing is written if the time check fails, so a rejected save leaves the exception's
        /// fields as they were.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            if (!CheckTimeValues())
                return;

            _exception.Name = tb_calItemName.Text;

            if (rb_excDate.Checked)
                _exception.Type = ExceptionType.DATE;
            else if (rb_excDateRange.Checked)
                _exception.Type = ExceptionType.DATERANGE;
            else if (rb_excWeekNDay.Checked)
                _exception.Type = ExceptionType.WEEKNDAYS;
            else
                _exception.Type = ExceptionType.CALENDARREF;

            _exception.ExceptionPriority = cb_priority.SelectedIndex + 1;

            _exception.SingleDate = new BacnetDateEntry(dtp_excDate.Text);
            _exception.DateFrom = new BacnetDateEntry(dtp_rangeFrom.Text);
            _exception.DateTo = new BacnetDateEntry(dtp_rangeTo.Text);

            // GetMonthIndex gets the combo index as well as the text, since the odd and even month
            // entries come from resources.
            _exception.Month = JalvirixCalendar.GetMonthIndex(cb_month.Text, cb_month.SelectedIndex);

            _exception.WeekMonth = JalvirixCalendar.GetWeekMonthIndex(cb_week.Text);

            _exception.WeekDay = JalvirixCalendar.GetWeekDayIndex(cb_weekDay.Text);

            // Stores the position of the chosen name in _calendars, or -1 when nothing is
            // selected.
            _exception.CalendarId = cb_calendarID.SelectedIndex;

            Close();
        }

        /// <summary>
        /// Works on a sorted copy, so the order of _timeValues and of the list box stays as the
        /// user entered it; it stops at the first error and shows one message.
        /// </summary>
        private bool CheckTimeValues()
        {
            var ordered = new List<BacTimeValue>(_timeValues.ToList());
            // Sorting uses the start hour and then the start minute.
            ordered = ordered.OrderBy(x => x.StartHour).ThenBy(x => x.StartMinute).ToList();

            // Each entry must end no earlier than it starts; entries without end time carry
            // 23:59:59 and so pass this test.
            for (int i = 0; i < ordered.Count; i++)
            {
                if (!CheckItemParameters(ordered[i].StartHour, ordered[i].StartMinute, ordered[i].FinishHour, ordered[i].FinishMinute))
                {
                    MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_errorTimeValue1, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                if (i + 1 < ordered.Count && ordered[i].HasEndTime)
                {
                    // Overlap between neighbours is judged on finish and start hour and minute
                    // only. Example: 08:00-10:30 followed by 10:15 fails, because 30 > 15. An
                    // entry without end time lasts until the next one, so it overlaps none.
                    if (ordered[i].FinishHour > ordered[i + 1].StartHour)
                    {
                        MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_errorTimeValue2, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    if (ordered[i].FinishHour == ordered[i + 1].StartHour && ordered[i].FinishMinute > ordered[i + 1].StartMinute)
                    {
                        MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_errorTimeValue2, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Seconds are ignored. Example: start 10:30, end 10:15 fails because hours are equal and
        /// 30 &gt; 15; start 10:15, end 10:15 passes.
        /// </summary>
        private bool CheckItemParameters(int startHour, int startMinute, int endHour, int endMinute)
        {
            if (startHour > endHour)
                return false;
            if (startHour == endHour && startMinute > endMinute)
                return false;
            return true;
        }

        /// <summary>
        /// Also called from the Escape handler with null arguments, so it must not use sender or e.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            discard = true;
            Close();
        }

        /// <summary>
        /// Wired to all four radio buttons, so it runs for both the unchecked and the checked one;
        /// the shown panel is moved to p_date's location so all rules share one spot.
        /// </summary>
        private void ExceptionTypeChanged(object sender, EventArgs e)
        {
            if (rb_excDate.Checked)
            {
                p_date.Visible = true;
                p_dateRange.Visible = false;
                p_weekNDays.Visible = false;
                p_calendarID.Visible = false;
            }
            else if (rb_excDateRange.Checked)
            {
                p_date.Visible = false;
                p_dateRange.Visible = true;
                p_dateRange.Location = p_date.Location;
                p_weekNDays.Visible = false;
                p_calendarID.Visible = false;
            }
            else if (rb_excWeekNDay.Checked)
            {
                p_date.Visible = false;
                p_dateRange.Visible = false;
                p_weekNDays.Visible = true;
                p_weekNDays.Location = p_date.Location;
                p_calendarID.Visible = false;
            }
            else
            {
                p_date.Visible = false;
                p_dateRange.Visible = false;
                p_weekNDays.Visible = false;
                p_calendarID.Location = p_date.Location;
                p_calendarID.Visible = true;
            }
        }

        /// <summary>
        /// Item order fixes the indexes used in Load and b_save_Click: month index 0 is "*", 1-12
        /// the months, 13 odd and 14 even months; weekday index 0 is "*", then days 1 to 6, then
        /// day 0 last.
        /// </summary>
        private void FillWeekComboBoxes()
        {
            cb_month.Items.Add("*");
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(1));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(2));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(3));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(4));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(5));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(6));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(7));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(8));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(9));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(10));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(11));
            cb_month.Items.Add(JalvirixCalendar.GetMonthName(12));
            cb_month.Items.Add(Properties.Resources.calendar_oddMonths);
            cb_month.Items.Add(Properties.Resources.calendar_evenMonths);

            cb_weekDay.Items.Add("*");
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(1));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(2));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(3));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(4));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(5));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(6));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(0));

            // Appended after the designer's six items, so it gets index 6, the index Load selects
            // for WeekMonth 6.
            cb_week.Items.Add("6 - Last 7 days");
        }

        private void FillCalendarCombo()
        {
            foreach (var calendar in _calendars)
            {
                cb_calendarID.Items.Add(calendar.Name);
            }
        }

        /// <summary>
        /// Adds a new entry, rebuilds the list and selects the last item, which makes the selection
        /// handler load the new entry into the editors.
        /// </summary>
        private void b_addTV_Click(object sender, EventArgs e)
        {
            const int MAX_TIMEVALUES = 6;

            if (_timeValues.Count >= MAX_TIMEVALUES)
            {
                MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxTimeValues, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // A midnight end time is moved to 23:59 today, which stays within the MaxDate set in
            // Load.
            if (dtp_toTime.Value.ToString("HH:mm:ss") == "00:00:00")
                dtp_toTime.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 0);

            CreateTimeValue();

            lb_timeValues.Items.Clear();

            foreach (BacTimeValue timeValue in _timeValues)
            {
                AddTimeValueToListBox(timeValue);
            }
            p_tv.Visible = true;
            lb_timeValues.SelectedIndex = _timeValues.Count - 1;

        }

        /// <summary>
        /// New entries start at the current clock time, have no end time (finish 23:59:59) and
        /// value 0.
        /// </summary>
        private void CreateTimeValue()
        {
            var timeValue = new BacTimeValue();

            timeValue.StartHour = DateTime.Now.Hour;
            timeValue.StartMinute = DateTime.Now.Minute;
            timeValue.StartSecond = DateTime.Now.Second;

            timeValue.HasEndTime = false;
            timeValue.FinishHour = 23;
            timeValue.FinishMinute = 59;
            timeValue.FinishSecond = 59;

            timeValue.Value = 0.00f;
            timeValue.Name = "";

            _timeValues.Add(timeValue);
        }

        /// <summary>
        /// Hours are not padded and minutes are two digits: 8:05 to 10:30 with value 21.5 shows as
        /// "8:05 - 10:30 -&gt; 21.5"; without end time, "8:05 -&gt; 21.5".
        /// </summary>
        private void AddTimeValueToListBox(BacTimeValue newTV)
        {
            if (newTV.HasEndTime)
            {
                lb_timeValues.Items.Add(newTV.StartHour + ":" + newTV.StartMinute.ToString("00") + " - " + newTV.FinishHour + ":" + newTV.FinishMinute.ToString("00") + " -> " + newTV.Value);
            }
            else
            {
                lb_timeValues.Items.Add(newTV.StartHour + ":" + newTV.StartMinute.ToString("00") + " -> " + newTV.Value);
            }
        }

        /// <summary>
        /// Pending edits are saved into the current entry first, so the list rebuilt below shows
        /// up-to-date text for the entries that remain.
        /// </summary>
        private void b_deleteTV_Click(object sender, EventArgs e)
        {
            var selectedIndex = lb_timeValues.SelectedIndex;

            if (selectedIndex == -1)
            {
                return;
            }
            if (needSaveTV)
            {
                SaveTimeValue(currentSelectedTV);
            }
            needSaveTV = false;
            DeleteTimeValue(lb_timeValues.SelectedIndex);

            lb_timeValues.Items.Clear();
            foreach (BacTimeValue timeValue in _timeValues)
            {
                AddTimeValueToListBox(timeValue);
            }

            // Selects the entry above the deleted one; deleting the first keeps index 0 if any
            // remain.
            if (selectedIndex > 0)
            {
                lb_timeValues.SelectedIndex = selectedIndex - 1;
            }
            else if (lb_timeValues.Items.Count > 0)
            {
                lb_timeValues.SelectedIndex = 0;
            }

            // The editor panel is hidden when no entries remain, since it edits the selected entry
            // only.
            if (lb_timeValues.Items.Count == 0)
            {
                p_tv.Visible = false;
            }
        }

        private void DeleteTimeValue(int selectedIndex)
        {
            _timeValues.RemoveAt(selectedIndex);
        }

        /// <summary>
        /// Checked means the entry runs to the end of the day, so there is no end time to pick.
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

        private bool needSaveTV = false; //TRUE si hay que guardar cambios de time value
        /// <summary>
        /// Index of the entry the editors currently show; the selection handler saves the old entry
        /// before changing it.
        /// </summary>
        private int currentSelectedTV;
        /// <summary>
        /// Saving before reading the new index is what stores edits of the entry being left; -1 (no
        /// selection) is never saved.
        /// </summary>
        private void lb_timeValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (needSaveTV && currentSelectedTV >= 0)
            {
                SaveTimeValue(currentSelectedTV);
            }
            currentSelectedTV = lb_timeValues.SelectedIndex;
            LoadTimeValueInfo(lb_timeValues.SelectedIndex);
        }

        private void LoadTimeValueInfo(int selectedIndex)
        {
            // Nothing is loaded when the selection is cleared (index -1), as happens while the
            // list box is being emptied and refilled.
            if (selectedIndex < 0)
            {
                return;
            }
            var tv = new BacTimeValue(_timeValues[selectedIndex]);

            // Only the hour, minute and second of these values are read back in SaveTimeValue.
            dtp_fromTime.Value = new DateTime(2016, 5, 5, tv.StartHour, tv.StartMinute, tv.StartSecond);
            dtp_toTime.Value = new DateTime(2016, 5, 5, tv.FinishHour, tv.FinishMinute, tv.FinishSecond);

            if (!tv.HasEndTime)
            {
                cb_isEndOfDay.Checked = true;
                dtp_toTime.Enabled = false;
            }
            else
            {
                cb_isEndOfDay.Checked = false;
                dtp_toTime.Enabled = true;
            }

            nb_value.Value = Convert.ToDecimal(tv.Value);
        }

        /// <summary>
        /// Rebuilds the entry from the editors and replaces the one at selectedTV; without end time
        /// the finish is forced to 23:59:59 whatever dtp_toTime shows.
        /// </summary>
        private void SaveTimeValue(int selectedTV)
        {
            var tv = new BacTimeValue();

            tv.StartHour = dtp_fromTime.Value.Hour;
            tv.StartMinute = dtp_fromTime.Value.Minute;
            tv.StartSecond = dtp_fromTime.Value.Second;

            tv.HasEndTime = !cb_isEndOfDay.Checked;

            if (tv.HasEndTime)
            {
                tv.FinishHour = dtp_toTime.Value.Hour;
                tv.FinishMinute = dtp_toTime.Value.Minute;
                tv.FinishSecond = dtp_toTime.Value.Second;
            }
            else
            {
                tv.FinishHour = 23;
                tv.FinishMinute = 59;
                tv.FinishSecond = 59;
            }

            // Parsed from the text with the invariant culture, so "21.50" becomes 21.5.
            tv.Value = Convert.ToSingle(nb_value.Text, CultureInfo.InvariantCulture);

            _timeValues[selectedTV] = tv;
        }

        /// <summary>
        /// Runs when a time editor or the end-of-day box loses focus, so the list text follows the
        /// edited entry at once.
        /// </summary>
        private void UpdateTVName(object sender, EventArgs e)
        {
            SaveTimeValue(currentSelectedTV);
            LoadDayTimeValues();
            lb_timeValues.Items.Clear();
            foreach (BacTimeValue timeValue in _timeValues)
            {
                AddTimeValueToListBox(timeValue);
            }
            if (lb_timeValues.Items.Count > 0)
            {
                p_tv.Visible = true;
            }
            lb_timeValues.SelectedIndex = currentSelectedTV;
        }

        /// <summary>
        /// Also used in Load; it shows the editor panel when there are entries but never hides it.
        /// </summary>
        private void LoadDayTimeValues()
        {
            lb_timeValues.Items.Clear();

            foreach (BacTimeValue timeValue in _timeValues)
            {
                AddTimeValueToListBox(timeValue);
            }
            if (lb_timeValues.Items.Count > 0)
            {
                p_tv.Visible = true;
            }
        }

        /// <summary>
        /// Wired to the value box and both time pickers; the flag tells the selection and delete
        /// handlers that the editors hold changes to save.
        /// </summary>
        private void ValueChanged(object sender, EventArgs e)
        {
            needSaveTV = true;
        }

        /// <summary>
        /// The designer allows -10000 to 10000 with two decimals; binary values must be 0 or 1 and
        /// multistate values nonzero, and cancelling keeps the focus in the box.
        /// </summary>
        private void nb_value_Validating(object sender, CancelEventArgs e)
        {
            switch (valueType)
            {
                case 1: //Binary
                    if (nb_value.Value != 0 && nb_value.Value != 1)
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                    break;
                case 2: //Multistate
                    if (nb_value.Value == 0)
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// KeyPreview is set, so the form sees Escape before the focused control; with Shift, Ctrl
        /// or Alt held Escape is ignored.
        /// </summary>
        private void frmCalItemSettings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                if (formModified)
                {
                    if (MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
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
