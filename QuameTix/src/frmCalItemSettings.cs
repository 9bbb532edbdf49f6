/*
 * Edits one schedule exception: its name, its priority, the rule that says which days it applies
 * to, and up to six time periods, each holding a value. On load, the combo boxes are filled and
 * then the exception's fields are copied into the controls. The four radio buttons pick which of
 * four panels is shown. Periods are edited in the private list _timeValues, and the list box is
 * always rebuilt from it in the same order, so a row index is also a list index. currentSelectedTV
 * and needSaveTV record which period the fields show and whether they changed, and the fields are
 * written back when the selection changes, on delete, or when a field loses focus. Save checks the
 * periods and then copies every control back into the exception; Cancel only sets discard.
 */
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmCalItemSettings : MetroForm
    {
        /// <summary>
        /// The exception being edited. Its fields are overwritten in place when the dialog is
        /// saved, so the caller sees the result through its own reference.
        /// </summary>
        public ExceptionEvent _exception;
        private int timeValueId;
        /// <summary>
        /// Selects the rule in nb_value_Validating: 0 analog (no check), 1 binary, 2 multistate,
        /// the same mapping GetValueTypeFromIndex uses for the label.
        /// </summary>
        private int valueType;

        /// <summary>
        /// Stays false unless Cancel is pressed, so after the dialog closes a caller can tell
        /// Cancel apart from Save.
        /// </summary>
        public bool discard;

        /// <summary>
        /// Its order fixes the combo box indices, and those indices are what is stored as
        /// calendarID.
        /// </summary>
        private List<BACCalendar> _calendars;

        /// <summary>
        /// Upper limit on periods per exception, checked only when a period is added.
        /// </summary>
        private const int MAX_TIMEVALUES = 6;

        /// <summary>
        /// ev and ev.timeValues must not be null, because ToList below throws on a null source.
        /// </summary>
        public frmCalItemSettings(ExceptionEvent ev, int id, int type, List<BACCalendar> calendars)
        {
            _exception = ev;
            timeValueId = id;
            valueType = type;
            _calendars = calendars;


            InitializeComponent();
            // Runs after InitializeComponent because the tab order is built from controls that
            // must already exist.
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);


            SetCustomTooltips();

            JalvirixAnalytics.TrackScreen(this.Name);

            // Parsing a time-only string yields today's date at that time, so the end picker
            // cannot go past 23:59:59.
            dtp_toTime.MaxDate = DateTime.Parse("23:59:59");

            // The list of periods is copied from the exception, so adding, editing and removing
            // here only reaches the caller's data when the dialog is saved.
            _timeValues = ev.timeValues.ToList();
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

        private void frmCalItemSettings_Load(object sender, EventArgs e)
        {
            FillWeekComboBoxes();
            FillCalendarCombo();

            //Exception settings
            tb_calItemName.Text = _exception.name;
            l_valueType.Text = GetValueTypeFromIndex(valueType);

            //Exception priority
            cb_priority.SelectedIndex = _exception.exceptionPriority - 1;

            //Exception radiobuttons
            if (_exception.type == ExceptionType.DATE)
            {
                rb_excDate.Checked = true;

            }
            else if (_exception.type == ExceptionType.DATERANGE)
            {
                rb_excDateRange.Checked = true;
            }
            else if (_exception.type == ExceptionType.WEEKNDAYS)
            {
                rb_excWeekNDay.Checked = true;
            }
            else
            {
                rb_excCalendarID.Checked = true;
            }


            dtp_excDate.Text = _exception.date.ToDateTimeString();
            dtp_rangeFrom.Text = _exception.dateFrom.ToDateTimeString();
            dtp_rangeTo.Text = _exception.dateTo.ToDateTimeString();

            // Month values 13 and 14 select the items appended after the twelve month names in
            // FillWeekComboBoxes, which are the odd-month and even-month entries at indices 13 and
            // 14.
            if (_exception.month == 13)
            {
                cb_month.SelectedIndex = 13;
            }
            else if (_exception.month == 14)
            {
                cb_month.SelectedIndex = 14;
            }
            else
            {
                cb_month.SelectedItem = JalvirixCalendar.GetMonthName(_exception.month);
            }

            if (_exception.weekMonth == 255)
            {
                cb_week.SelectedItem = "*";
            }
            else if (_exception.weekMonth == 6)
            {
                cb_week.SelectedIndex = 6;
            }
            cb_week.SelectedItem = _exception.weekMonth.ToString();

            cb_weekDay.SelectedItem = JalvirixCalendar.GetDayName(_exception.weekDay);

            // With no calendars the box is disabled and left without a selection, so saving stores
            // calendarID as -1.
            if (cb_calendarID.Items.Count == 0)
            {
                cb_calendarID.Enabled = false;
            }
            else
            {
                // calendarID is used directly as a position in _calendars, e.g. 2 selects the
                // third calendar added by FillCalendarCombo.
                cb_calendarID.SelectedIndex = _exception.calendarID;
            }

            //Exception Time values
            LoadDayTimeValues();

            // Selecting the first row raises SelectedIndexChanged, which loads that period into
            // the fields. needSaveTV is still false at this point, so nothing is written back.
            if (lb_timeValues.Items.Count > 0)
            {
                lb_timeValues.SelectedIndex = 0;
            }

            // Stays -1 when there are no periods, which keeps the selection handler from saving
            // into a missing index.
            currentSelectedTV = lb_timeValues.SelectedIndex;
        }

        private string GetValueTypeFromIndex(int index)
        {
            switch (index)
            {
                case 0: return "Analog";
                case 1: return "Binary";
                case 2: return "Multistate";
                default: return null;
            }
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // On failure the method returns before any field is written, so the exception is left
            // exactly as it was.
            if (!CheckTimeValues())
            {
                return;
            }
            //Save cal settings
            _exception.name = tb_calItemName.Text;

            //Save exception settings
            if (rb_excDate.Checked)
            {
                _exception.type = ExceptionType.DATE;
            }
            else if (rb_excDateRange.Checked)
            {
                _exception.type = ExceptionType.DATERANGE;
            }
            else if (rb_excWeekNDay.Checked)
            {
                _exception.type = ExceptionType.WEEKNDAYS;
            }
            else
            {
                _exception.type = ExceptionType.CALENDARREF;
            }

            // Converts the zero-based combo box index back to the stored priority, e.g. index 3
            // becomes priority 4.
            _exception.exceptionPriority = cb_priority.SelectedIndex + 1;
            _exception.date = new DateEntry(dtp_excDate.Text);
            _exception.dateFrom = new DateEntry(dtp_rangeFrom.Text);
            _exception.dateTo = new DateEntry(dtp_rangeTo.Text);
            _exception.month = JalvirixCalendar.GetMonthIndex(cb_month.Text, cb_month.SelectedIndex);
            _exception.weekMonth = JalvirixCalendar.GetWeekMonthIndex(cb_week.Text);
            _exception.weekDay = JalvirixCalendar.GetWeekDayIndex(cb_weekDay.Text);
            _exception.calendarID = cb_calendarID.SelectedIndex;
            // The exception's own list object is kept and refilled, not replaced, so any other
            // holder of that list sees the new periods.
            _exception.timeValues.Clear();
            foreach (TimeValue tv in _timeValues)
            {
                _exception.timeValues.Add(tv);
            }

            // discard keeps its default false on this path, whereas the cancel button sets it to
            // true.
            Close();
        }

        //******Check values******//
        private bool CheckTimeValues()
        {
            //Order time values by hour and min
            List<TimeValue> localTimeValues = new List<TimeValue>(_timeValues.ToList<TimeValue>());
            // Sorting works on a copy, so the order of _timeValues and of the list box rows is
            // unchanged. Example: periods 08:00–09:30 and 09:15–10:00 share hour 9 at the
            // boundary, and 30 > 15 rejects them, while an end of 09:15 would pass.
            localTimeValues = localTimeValues.OrderBy(x => x.startHour).ThenBy(x => x.startMinute).ToList<TimeValue>();

            //Check start < end for each TV
            for (int i = 0; i < localTimeValues.Count; i++)
            {
                // Rejects a period whose end comes before its start. A period with no end time
                // always holds 23:59:59 as its end, so it passes whatever its start.
                if (!CheckItemParameters(localTimeValues[i].startHour, localTimeValues[i].startMinute,
                    localTimeValues[i].endHour, localTimeValues[i].endMinute))
                {
                    MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_errorTimeValue1, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                else if (i + 1 < localTimeValues.Count && localTimeValues[i].hasEndTime)
                {
                    // Overlap test against the next period in start order. A period may end at the
                    // very minute the next one starts, since only a strictly later end is
                    // rejected. Seconds are not compared, so 08:30:59 ending against 08:30:00
                    // starting still passes. A period without end time lasts until the next one.
                    if (localTimeValues[i].endHour > localTimeValues[i + 1].startHour)
                    {
                        MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_errorTimeValue2, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    else if (localTimeValues[i].endHour == localTimeValues[i + 1].startHour)
                    {
                        if (localTimeValues[i].endMinute > localTimeValues[i + 1].startMinute)
                        {
                            MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_errorTimeValue2, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Compares hours first and minutes only on equal hours, and ignores seconds. For example,
        /// 10:05 to 10:05 returns true, and 10:06 to 10:05 returns false.
        /// </summary>
        private bool CheckItemParameters(int startHour, int startMinute, int endHour, int endMinute)
        {
            if (startHour > endHour)
            {
                return false;
            }
            else if (startHour == endHour)
            {
                if (startMinute > endMinute)
                {
                    return false;
                }
            }
            return true;
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            discard = true;
            Close();
        }

        /// <summary>
        /// Each of the four radio buttons raises this handler, so it reads the current checked
        /// state instead of relying on the sender. The shown panel is moved to p_date's position so
        /// that all four use the same spot.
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
                // This branch also runs when no radio button is checked, so the calendar panel is
                // the fallback.
                p_date.Visible = false;
                p_dateRange.Visible = false;
                p_weekNDays.Visible = false;
                p_calendarID.Location = p_date.Location;
                p_calendarID.Visible = true;

            }
        }

        private void FillWeekComboBoxes()
        {
            //Month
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

            //WeekDay
            cb_weekDay.Items.Add("*");
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(1));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(2));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(3));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(4));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(5));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(6));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(0));

            //Week
            cb_week.Items.Add("6 - Last 7 days");
        }

        private void FillCalendarCombo()
        {
            foreach (BACCalendar c in _calendars)
            {
                // Names are added in list order, so a selected index maps straight back to a
                // position in _calendars.
                cb_calendarID.Items.Add(c.name);
            }
        }

        //******Time Values******//
        private void b_addTV_Click(object sender, EventArgs e)
        {
            // With six periods already present, the seventh is refused and nothing changes.
            if (_timeValues.Count >= MAX_TIMEVALUES)
            {
                MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxTimeValues, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (dtp_toTime.Value.ToString("HH:mm:ss") == "00:00:00")
            {
                // Uses today's date so that the value stays within the MaxDate set in the
                // constructor.
                dtp_toTime.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 0);
            }

            CreateTimeValue();

            // The list box is rebuilt from scratch so that row indices match the list positions
            // again.
            lb_timeValues.Items.Clear();

            foreach (TimeValue tv in _timeValues)
            {
                AddTimeValueToListBox(tv);
            }

            p_tv.Visible = true;
            // Selecting the new last row raises SelectedIndexChanged, which loads the new period
            // into the fields.
            lb_timeValues.SelectedIndex = _timeValues.Count - 1;
        }

        private void CreateTimeValue()
        {
            TimeValue newTV = new TimeValue();
            // A new period starts at the current clock time, has no end time, and has value 0. It
            // is appended, so its index is Count - 1.
            newTV.startHour = DateTime.Now.Hour;
            newTV.startMinute = DateTime.Now.Minute;
            newTV.startSecond = DateTime.Now.Second;
            newTV.hasEndTime = false;
            newTV.endHour = 23;
            newTV.endMinute = 59;
            newTV.endSecond = 59;
            newTV.value = 0f;
            newTV.name = "";

            _timeValues.Add(newTV);
        }

        private void AddTimeValueToListBox(TimeValue newTV)
        {
            if(newTV.hasEndTime)
            {
                // Hours are not padded and minutes are padded to two digits. For example, start
                // 8:05, end 17:30 and value 1.5 give "8:05 - 17:30 -> 1.5"; without an end time
                // the row reads "8:05 -> 1.5".
                lb_timeValues.Items.Add(newTV.startHour.ToString() + ":" + newTV.startMinute.ToString("00") + " - " +
                                         newTV.endHour.ToString() + ":" + newTV.endMinute.ToString("00") + " -> " + newTV.value.ToString());
            }
            else
            {
                lb_timeValues.Items.Add(newTV.startHour.ToString() + ":" + newTV.startMinute.ToString("00") + " -> " + newTV.value.ToString());
            }
        }

        private void b_deleteTV_Click(object sender, EventArgs e)
        {
            int selectedIndex = lb_timeValues.SelectedIndex;

            if (selectedIndex == -1)
            {
                return;
            }
            else
            {
                // Pending field edits are written to the shown period before the removal shifts
                // later indices.
                if (needSaveTV)
                {
                    SaveTimeValue(currentSelectedTV);
                }
                // Cleared before the list is rebuilt, so any selection change raised during the
                // rebuild has nothing pending to write into an index that now holds a different
                // period.
                needSaveTV = false;
                DeleteTimeValue(lb_timeValues.SelectedIndex);

                lb_timeValues.Items.Clear();
                foreach (TimeValue tv in _timeValues)
                {
                    AddTimeValueToListBox(tv);
                }
                // Selection moves to the row above the removed one, e.g. deleting row 2 of 4
                // selects row 1. Deleting row 0 selects the new row 0, which was formerly row 1.
                if (selectedIndex > 0)
                {
                    lb_timeValues.SelectedIndex = selectedIndex - 1;
                }
                else if (lb_timeValues.Items.Count > 0)
                {
                    lb_timeValues.SelectedIndex = 0;
                }
                // Hiding the period panel happens only here; LoadDayTimeValues only ever shows it.
                if (lb_timeValues.Items.Count == 0)
                {
                    p_tv.Visible = false;
                }
            }
        }

        private void DeleteTimeValue(int selectedIndex)
        {
            _timeValues.RemoveAt(selectedIndex);
        }

        private void cb_excHasEndTV_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling does not set needSaveTV. The new state is stored when the check box loses
            // focus, because its Leave event runs UpdateTVName.
            if (cb_isEndOfDay.Checked)
            {
                dtp_toTime.Enabled = false;
            }
            else
            {
                dtp_toTime.Enabled = true;
            }
        }

        private void lb_timeValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Edits go to the period that was shown before the change, which currentSelectedTV
            // still holds at this point. The check for 0 or more skips the -1 left after the list
            // is cleared.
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
            TimeValue tv = _timeValues[selectedIndex];

            // Only the time part of the pickers is read back, so the date part is fixed.
            dtp_fromTime.Value = new DateTime(2016, 5, 5, tv.startHour, tv.startMinute, tv.startSecond);
            dtp_toTime.Value = new DateTime(2016, 5, 5, tv.endHour, tv.endMinute, tv.endSecond);

            if (!tv.hasEndTime)
            {
                // A period without end time shows as "end of day", and the end picker is disabled
                // just as the check box handler would do.
                cb_isEndOfDay.Checked = true;
                dtp_toTime.Enabled = false;
            }
            else
            {
                cb_isEndOfDay.Checked = false;
                dtp_toTime.Enabled = true;
            }

            nb_value.Value = (Decimal)tv.value;
        }

        private void SaveTimeValue(int selectedTV)
        {
            // A fresh TimeValue replaces the one at selectedTV, so only the fields set below carry
            // over.
            TimeValue tv = new TimeValue();
            tv.startHour = dtp_fromTime.Value.Hour;
            tv.startMinute = dtp_fromTime.Value.Minute;
            tv.startSecond = dtp_fromTime.Value.Second;
            tv.hasEndTime = !cb_isEndOfDay.Checked;

            if (tv.hasEndTime)
            {
                tv.endHour = dtp_toTime.Value.Hour;
                tv.endMinute = dtp_toTime.Value.Minute;
                tv.endSecond = dtp_toTime.Value.Second;
            }
            else
            {
                // Storing 23:59:59 as the end, the same value CreateTimeValue uses, makes
                // CheckItemParameters accept the period for any start time.
                tv.endHour = 23;
                tv.endMinute = 59;
                tv.endSecond = 59;
            }

            // The value box text is parsed with invariant culture, e.g. "2.50" gives 2.5.
            tv.value = Convert.ToSingle(nb_value.Text, System.Globalization.CultureInfo.InvariantCulture);

            _timeValues[selectedTV] = tv;
        }

        /// <summary>
        /// Index in _timeValues of the period whose values the fields show, or -1 when none is
        /// shown.
        /// </summary>
        int currentSelectedTV;

        /// <summary>
        /// Runs when a picker, the value box or the end-of-day box loses focus. It stores the
        /// fields unconditionally, whether or not needSaveTV is set, and then rebuilds the rows so
        /// the text reflects the edit.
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
            {
                p_tv.Visible = true;
            }

            // Reselects the edited period so its row stays highlighted and its fields stay loaded.
            lb_timeValues.SelectedIndex = currentSelectedTV;
        }

        private void LoadDayTimeValues()
        {
            // Rebuilds the rows in list order, which keeps a row index equal to a _timeValues
            // index.
            lb_timeValues.Items.Clear();
            foreach (TimeValue tv in _timeValues)
            {
                AddTimeValueToListBox(tv);
            }

            if (lb_timeValues.Items.Count > 0)
            {
                p_tv.Visible = true;
            }

        }

        private void ValueChanged(object sender, EventArgs e)
        {
            // Shared by both time pickers and the value box. The flag marks the shown period as
            // edited so the next selection change or delete writes it back first.
            needSaveTV = true;
        }

        //***** Check values *****//

        private bool needSaveTV;

        private void nb_value_Validating(object sender, CancelEventArgs e)
        {
            switch (valueType)
            {
                //Binary
                case 1:
                    // For binary, only 0 and 1 are allowed, e.g. 0.50 is refused. Setting Cancel
                    // keeps focus in the box until a valid value is entered.
                    if (nb_value.Value != 0 && nb_value.Value != 1)
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", 
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.Cancel = true;
                    }
                    break;
                //Multistate
                case 2:
                    // Multistate periods may not hold 0, matching GetValueTypeFromIndex which
                    // maps multistate to 2.
                    if (nb_value.Value == 0)
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", 
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.Cancel = true;
                    }
                    break;
            }
        }
    }
}
