/*
 * Edits a list of calendars, each holding dated entries, in a modal dialog and hands the edited
 * list back through Calendars when Save closes it with OK. The constructor deep-copies the
 * caller's calendars into _calendars, and every edit lands there. Selecting a calendar in
 * lb_calendars loads its name, instance and entry list. Selecting an entry in lb_calEntries then
 * loads its type, dates and week fields. Control edits only set needSaveCalendar or needSaveEntry,
 * and the actual writes happen on selection changes, removal, leaving a name box, or Save.
 * currentSelectedCalendar and currentSelectedEntry name the targets of those writes, so pending
 * saves must run before either index moves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameTix.Properties;
using QuameTix.Forms.Controls.DatePicker;
using MetroFramework.Forms;
using MetroFramework.Components;
using MetroFramework.Controls;
using MetroFramework;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC.Internal
{
    public class frmCalendars : MetroForm
    {
        /// <summary>
        /// Set by InputControls_OnChange and read only by frmCalendars_KeyDown, to decide whether
        /// Escape asks before cancelling.
        /// </summary>
        private bool formModified;
        /// <summary>
        /// Checked by CreateCalendar before a calendar is appended.
        /// </summary>
        private const int MAX_CALENDARS = 10;
        /// <summary>
        /// Checked per calendar by b_addEntry_Click before CreateEntry runs.
        /// </summary>
        private const int MAX_CALENDAR_ENTRIES = 32;
        /// <summary>
        /// Working copy. Every rebuild of lb_calendars walks this list in order, so a list-box
        /// index is also an index into this list.
        /// </summary>
        private List<BACCalendar> _calendars;
        /// <summary>
        /// Applied only to tb_deviceName; tb_entryName keeps the 32 set in InitializeComponent.
        /// </summary>
        private int _maxNameLength;
        /// <summary>
        /// Set by ControlTextChanged when tb_deviceName changes. It means the name field holds a
        /// value not yet written to _calendars[currentSelectedCalendar].
        /// </summary>
        private bool needSaveCalendar;
        /// <summary>
        /// Set by TextChangedEntry and CalEntryTypeChanged. It means the entry controls hold values
        /// not yet written to the current entry.
        /// </summary>
        private bool needSaveEntry;

        /// <summary>
        /// Returns the working list itself, which the caller reads after the dialog returns OK.
        /// </summary>
        public List<BACCalendar> Calendars => this._calendars;

        /// <summary>
        /// Index into _calendars of the calendar whose fields are loaded; -1 until the first
        /// calendar is selected.
        /// </summary>
        private int currentSelectedCalendar = -1;
        /// <summary>
        /// Index into that calendar's CalEntries of the loaded entry; -1 until an entry is
        /// selected.
        /// </summary>
        private int currentSelectedEntry = -1;

        public frmCalendars(List<BACCalendar> calendars, int maxNameLength)
        {
            // Every change below goes into these new objects. The caller's list is never touched;
            // adding or removing calendars only changes _calendars, which Calendars returns after
            // Save.
            Owner = Program.GetMainForm();

            _calendars = new List<BACCalendar>();
            foreach (BACCalendar cal in calendars) {
                _calendars.Add(new BACCalendar(cal));
            }
            _maxNameLength = maxNameLength;

            // Must run first, because every control used below is created here.
            InitializeComponent();

            // Built after InitializeComponent so the controls it orders already exist.
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            SetCustomTooltips();
            // Passes the form's Name, which InitializeComponent sets to "frmCalendars", so this
            // call depends on running after it.
            JalvirixAnalytics.TrackScreen(Name);

            // Must come before FillCalendarListBox. Selecting the first calendar loads its first
            // entry, and that sets cb_month, cb_week and cb_weekDay by item, so their items must
            // already exist.
            FillWeekComboBoxes();

            FillCalendarListBox();

            // Replaces the fixed 32 set in InitializeComponent with the limit the caller passed
            // in.
            tb_deviceName.MaxLength = _maxNameLength;

            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);

            // Cleared last so the loading done above never counts as a user edit for the Escape
            // prompt.
            formModified = false;
        }

        /// <summary>
        /// Attaches resource strings as tooltips through tt_calendars, one call per control. It
        /// reads and writes no form state.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_calendars.SetToolTip(tb_deviceName, Properties.Resources.tooltip_tb_deviceName);
            tt_calendars.SetToolTip(nb_devInstance, Properties.Resources.tooltip_tb_devInstance);
            tt_calendars.SetToolTip(b_addCalendar, Properties.Resources.tooltip_b_addCalendar);
            tt_calendars.SetToolTip(b_removeCalendar, Properties.Resources.tooltip_b_removeCalendar);
            tt_calendars.SetToolTip(tb_entryName, Properties.Resources.tooltip_tb_entryName);
            tt_calendars.SetToolTip(b_addEntry, Properties.Resources.tooltip_b_addEntry);
            tt_calendars.SetToolTip(b_removeEntry, Properties.Resources.tooltip_b_removeEntry);
            tt_calendars.SetToolTip(rb_date, Properties.Resources.tooltip_rb_date);
            tt_calendars.SetToolTip(rb_dateRange, Properties.Resources.tooltip_rb_date);
            tt_calendars.SetToolTip(rb_weekNDays, Properties.Resources.tooltip_rb_date);
            tt_calendars.SetToolTip(cb_month, Properties.Resources.tooltip_cb_month);
            tt_calendars.SetToolTip(cb_week, Properties.Resources.tooltip_cb_week);
            tt_calendars.SetToolTip(cb_weekDay, Properties.Resources.tooltip_cb_weekDay);
            tt_calendars.SetToolTip(dtp_dateRangeTo, Properties.Resources.tooltip_cal_dateRangeTo);
            tt_calendars.SetToolTip(dtp_dateRangeFrom, Properties.Resources.tooltip_cal_dateRangeFrom);
            tt_calendars.SetToolTip(dtp_date, Properties.Resources.tooltip_cal_date);
            tt_calendars.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_calendars.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        private void frmCalendars_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Item positions are relied on elsewhere. cb_month: 0 is "*", 1 to 12 are the months, 13
        /// is odd months, 14 is even months. cb_weekDay: 0 is "*", 1 to 6 are days 1 to 6, and 7 is
        /// day 0.
        /// </summary>
        private void FillWeekComboBoxes()
        {
            // "*" comes first, so each month's index equals its number; for example, index 3 holds
            // GetMonthName(3).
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

            // LoadCalEntryInformation selects weekdays by item text, so these names must come from
            // the same GetDayName it calls there.
            cb_weekDay.Items.Add("*");
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(1));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(2));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(3));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(4));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(5));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(6));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(0));

            // The designer adds six items first, so this lands at index 6, the index that
            // cb_week_SelectedIndexChanged and LoadCalEntryInformation test for.
            cb_week.Items.Add("6 - Last 7 days");
        }

        private void FillCalendarListBox()
        {
            // The empty-state panel sits exactly where p_calendar sits, so the two swap in place.
            p_calendarsEmpty.Location = p_calendar.Location;

            // Names are added in _calendars order, so list item i is _calendars[i].
            foreach (BACCalendar cal in _calendars) {
                lb_calendars.Items.Add(cal.Name);
            }
            if (lb_calendars.Items.Count > 0) {
                p_calendarsEmpty.Visible = false;
                // This raises lb_calendars_SelectedIndexChanged, which loads the first calendar
                // and its first entry.
                lb_calendars.SelectedIndex = 0;
            } else {
                // With no calendars, the empty-state panel replaces the editor;
                // b_addCalendar_Click hides it again.
                p_calendar.Visible = false;
                p_calendarsEmpty.Visible = true;
            }
        }

        /// <summary>
        /// Only flags the form; it writes no data.
        /// </summary>
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        /// <summary>
        /// All three panels are moved onto p_date's spot so only one shows at a time. This also
        /// fires when LoadCalEntryInformation checks a radio button, so loading an entry sets
        /// needSaveEntry too.
        /// </summary>
        private void CalEntryTypeChanged(object sender, EventArgs e)
        {
            // Runs on CheckedChanged of all three radio buttons and ignores the sender, so it acts
            // on whichever button is checked at that moment.
            if (rb_date.Checked)
            {
                p_date.Visible = true;
                p_dateRange.Visible = false;
                p_weekNDays.Visible = false;
                needSaveEntry = true;
            }
            else if (rb_dateRange.Checked)
            {
                p_date.Visible = false;
                p_dateRange.Visible = true;
                // p_dateRange and p_weekNDays are moved each time, while p_date keeps its designer
                // position as the anchor.
                p_dateRange.Location = p_date.Location;
                p_weekNDays.Visible = false;
                needSaveEntry = true;
            }
            else
            {
                p_date.Visible = false;
                p_dateRange.Visible = false;
                p_weekNDays.Visible = true;
                p_weekNDays.Location = p_date.Location;
                needSaveEntry = true;
            }
        }

        /// <summary>
        /// The order matters here. Pending edits are saved under the old indices, because
        /// SaveCurrentEntry writes into currentSelectedCalendar, and that field only moves to the
        /// new calendar further down.
        /// </summary>
        private void lb_calendars_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (needSaveCalendar) {
                SaveCurrentCalendar(currentSelectedCalendar);
            }

            if (needSaveEntry) {
                SaveCurrentEntry(currentSelectedEntry);
            }

            // Cleared before the new calendar loads, so entry selection changes during the load do
            // not write the old entry into the new calendar.
            needSaveEntry = false;
            // SelectedIndex is -1 when nothing is selected, for example after
            // lb_calendars.Items.Clear() in the add, remove and rename handlers. Then only the
            // pending saves above run, and nothing loads.
            if (lb_calendars.SelectedIndex == -1)
            {
                return;
            }
            LoadCalendarInformation(lb_calendars.SelectedIndex);
            // Must be set before selecting an entry below, because LoadCalEntryInformation reads
            // this field.
            currentSelectedCalendar = lb_calendars.SelectedIndex;
            // Setting tb_deviceName.Text during the load raised ControlTextChanged. Clearing the
            // flag here stops that load from counting as an edit.
            needSaveCalendar = false;

            if (lb_calendars.SelectedIndex != -1)
            {
                p_calendar.Visible = true;
            }

            // Selecting entry 0 raises lb_calEntries_SelectedIndexChanged, which loads it.
            // needSaveEntry was cleared above, so nothing is written during that.
            if (lb_calEntries.Items.Count > 0)
            {
                lb_calEntries.SelectedIndex = 0;
            }
            else
            {
                // p_calEntry is shown again by lb_calEntries_SelectedIndexChanged once an entry is
                // selected.
                p_calEntry.Visible = false;
            }
        }

        /// <summary>
        /// Setting tb_deviceName.Text raises ControlTextChanged, and clearing lb_calEntries can
        /// raise lb_calEntries_SelectedIndexChanged at -1. Callers clear needSaveEntry before this
        /// call and needSaveCalendar after it, so neither event writes stale data.
        /// </summary>
        private void LoadCalendarInformation(int selectedIndex)
        {
            tb_deviceName.Text = _calendars[selectedIndex].Name;
            nb_devInstance.Value = _calendars[selectedIndex].BacInstance;

            lb_calEntries.Items.Clear();
            foreach (CalendarEntry cal in _calendars[selectedIndex].CalEntries)
            {
                lb_calEntries.Items.Add(cal.Description);
            }
        }

        /// <summary>
        /// Replaces the stored object instead of changing it. ObjectID is rebuilt from the new
        /// instance number so the two always agree.
        /// </summary>
        private void SaveCurrentCalendar(int currentSelectedCalendar)
        {
            // The parameter hides the field of the same name, and this method uses the parameter.
            // The copy starts from the stored calendar, then takes name and instance from the
            // controls.
            BACCalendar cal = new BACCalendar(_calendars[currentSelectedCalendar]);
            cal.Name = tb_deviceName.Text;
            cal.BacInstance = (int)nb_devInstance.Value;

            cal.ObjectID = JalvirixBACnet.GetObjectID(BacnetType.CAL, cal.BacInstance);

            _calendars[currentSelectedCalendar] = cal;
        }

        /// <summary>
        /// Takes the calendar index from the field currentSelectedCalendar and the entry index from
        /// its parameter, which hides the field of the same name. Every control it sets is wired to
        /// TextChangedEntry or CalEntryTypeChanged, so loading can leave needSaveEntry true. The
        /// next selection change then writes the loaded values back.
        /// </summary>
        private void LoadCalEntryInformation(int currentSelectedEntry)
        {
            tb_entryName.Text = _calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].Description;
            int calEntryType = _calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].Type;
            // Checking a radio button raises CalEntryTypeChanged, which shows the matching panel.
            if (calEntryType == (int)BACCalendar.CalendarEntryType.SingleDate)
            {
                rb_date.Checked = true;
            }
            else if (calEntryType == (int)BACCalendar.CalendarEntryType.DateRange)
            {
                rb_dateRange.Checked = true;
            }
            else
            {
                rb_weekNDays.Checked = true;
            }

            // All three pickers are filled whatever the type, so switching the type shows the
            // stored values instead of blanks.
            dtp_date.Text = _calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].SingleDate.ToDateTimeString();
            dtp_dateRangeFrom.Text = _calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].DateFrom.ToDateTimeString();
            dtp_dateRangeTo.Text = _calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].DateTo.ToDateTimeString();

            // 13 and 14 are the odd and even entries, which have no month name, so they are chosen
            // by index.
            if (_calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].Month == 13)
            {
                cb_month.SelectedIndex = 13;
            }
            else if (_calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].Month == 14)
            {
                cb_month.SelectedIndex = 14;
            }
            else
            {
                cb_month.SelectedItem = JalvirixCalendar.GetMonthName(_calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].Month);
            }

            // 255 is the wildcard that CreateEntry stores. Index 6 is the "Last 7 days" item.
            if (_calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].WeekMonth == 255)
            {
                cb_week.SelectedItem = "*";
            }
            else if (_calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].WeekMonth == 6)
            {
                cb_week.SelectedIndex = 6;
            }
            else
            {
                // Other week numbers are looked up by their decimal text; for example, WeekMonth 3
                // selects the item "3".
                cb_week.SelectedItem = _calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].WeekMonth.ToString();
            }


            // DayOfWeek is matched through its name, so day 0 lands on index 7 as laid out in
            // FillWeekComboBoxes.
            cb_weekDay.SelectedItem = JalvirixCalendar.GetDayName(_calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry].DayOfWeek);
        }

        /// <summary>
        /// The entry goes into currentSelectedCalendar, the field, not a parameter. Every field is
        /// read from the controls whatever the type, so values from the other types are kept.
        /// </summary>
        private void SaveCurrentEntry(int currentSelectedEntry)
        {
            // A fresh object on every save, so fields the controls do not cover start from
            // CalendarEntry's defaults.
            CalendarEntry calEntry = new CalendarEntry();
            calEntry.SingleDate = new BacnetDateEntry();
            calEntry.DateFrom = new BacnetDateEntry();
            calEntry.DateTo = new BacnetDateEntry();

            calEntry.Description = tb_entryName.Text;

            // If neither rb_date nor rb_dateRange is checked, the entry is stored as WeekNDay.
            if (rb_date.Checked)
            {
                calEntry.Type = (int)BACCalendar.CalendarEntryType.SingleDate;
            }
            else if (rb_dateRange.Checked)
            {
                calEntry.Type = (int)BACCalendar.CalendarEntryType.DateRange;
            }
            else
            {
                calEntry.Type = (int)BACCalendar.CalendarEntryType.WeekNDay;
            }

            calEntry.SingleDate = new BacnetDateEntry(dtp_date.Text);
            calEntry.DateFrom = new BacnetDateEntry(dtp_dateRangeFrom.Text);
            calEntry.DateTo = new BacnetDateEntry(dtp_dateRangeTo.Text);
            // GetMonthIndex gets the selected index along with the text. LoadCalEntryInformation
            // maps stored 13 and 14 back to those same two indices.
            calEntry.Month = JalvirixCalendar.GetMonthIndex(cb_month.Text, cb_month.SelectedIndex);
            // Week and weekday are turned back into numbers from the displayed text only.
            calEntry.WeekMonth = JalvirixCalendar.GetWeekMonthIndex(cb_week.Text);
            calEntry.DayOfWeek = JalvirixCalendar.GetWeekDayIndex(cb_weekDay.Text);

            // The whole entry is replaced, so nothing from the previous object is carried over.
            _calendars[currentSelectedCalendar].CalEntries[currentSelectedEntry] = calEntry;
        }

        /// <summary>
        /// Pending edits belong to the previous entry, so they are saved before
        /// currentSelectedEntry moves.
        /// </summary>
        private void lb_calEntries_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (needSaveEntry)
            {
                SaveCurrentEntry(currentSelectedEntry);
            }

            // -1 occurs when lb_calEntries.Items.Clear() runs. The pending save above has already
            // used the old entry index.
            if (lb_calEntries.SelectedIndex == -1)
            {
                return;
            }

            currentSelectedEntry = lb_calEntries.SelectedIndex;

            LoadCalEntryInformation(currentSelectedEntry);

            if (lb_calEntries.SelectedIndex != -1)
            {
                // Re-shows the entry editor that lb_calendars_SelectedIndexChanged or
                // b_removeEntry_Click hid when a calendar had no entries.
                p_calEntry.Visible = true;
            }
        }

        private void b_addCalendar_Click(object sender, EventArgs e)
        {
            if (!CreateCalendar()) {
                return;
            }
            // Clearing can raise lb_calendars_SelectedIndexChanged at -1. That writes pending
            // edits to the old calendar, whose index is unchanged by the append, and loads
            // nothing.
            lb_calendars.Items.Clear();
            foreach (BACCalendar cal in _calendars)
            {
                lb_calendars.Items.Add(cal.Name);
            }
            // Selecting the new last item raises SelectedIndexChanged, which first saves the
            // previous calendar's pending edits.
            lb_calendars.SelectedIndex = _calendars.Count - 1;
            // p_calendar itself is made visible by lb_calendars_SelectedIndexChanged when the new
            // item is selected.
            p_calendarsEmpty.Visible = false;
        }

        /// <summary>
        /// Returns false and changes nothing when the cap is reached. Otherwise it appends one
        /// calendar to the end of _calendars and returns true.
        /// </summary>
        private bool CreateCalendar()
        {
            BACCalendar cal;

            // Hard cap of MAX_CALENDARS. The caller's count counts as well, so an oversized list
            // passed in also blocks adding.
            if (_calendars.Count >= MAX_CALENDARS)
            {
                MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_maxCalendars, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            cal = new BACCalendar();

            // The suffix is the current count. For example, with three calendars the new one is
            // named Calendar_3.
            cal.Name = "Calendar_" + _calendars.Count.ToString();
            int auxBacInstance = 0;
            cal.BacInstance = JalvirixBACnet.GetNextBACInstance(auxBacInstance, _calendars);
            cal.TypeIndex = BacnetType.CAL;
            cal.ObjectID = JalvirixBACnet.GetObjectID(BacnetType.CAL, cal.BacInstance);
            // An empty list, so LoadCalendarInformation and b_addEntry_Click can enumerate and
            // count it straight away.
            cal.CalEntries = new List<CalendarEntry>();

            _calendars.Add(cal);
            return true;
        }

        private void b_removeCalendar_Click(object sender, EventArgs e)
        {
            // Does nothing when no calendar is selected.
            if (lb_calendars.SelectedItem != null)
            {
                // Captured before deletion, so the neighbour to select can be worked out
                // afterwards.
                int selectedIndex = lb_calendars.SelectedIndex;

                // Saved while the indices still point at the right objects. After RemoveAt, later
                // calendars shift down by one.
                if (needSaveEntry)
                {
                    SaveCurrentEntry(currentSelectedEntry);
                }

                if (needSaveCalendar)
                {
                    SaveCurrentCalendar(currentSelectedCalendar);
                }

                // Cleared so reselecting below does not save a second time into the shifted
                // indices.
                needSaveCalendar = false;
                needSaveEntry = false;

                // The list-box index still equals selectedIndex here, since nothing has changed
                // the selection since it was captured.
                DeleteCalendar(lb_calendars.SelectedIndex);

                // Clearing can raise lb_calendars_SelectedIndexChanged at -1. With both flags
                // cleared, it neither saves nor loads.
                lb_calendars.Items.Clear();

                foreach (BACCalendar cal in _calendars)
                {
                    lb_calendars.Items.Add(cal.Name);
                }

                // Selects the calendar just above the removed one, or the new first one. When the
                // list is empty nothing is selected.
                if (selectedIndex > 0)
                {
                    // For example, removing index 2 of four calendars selects index 1, and
                    // removing index 0 selects the new index 0.
                    lb_calendars.SelectedIndex = selectedIndex - 1;
                }
                else
                {
                    if (lb_calendars.Items.Count > 0)
                    {
                        lb_calendars.SelectedIndex = 0;
                    }
                }

                // Matches the empty state set by FillCalendarListBox when the dialog opens with no
                // calendars.
                if (_calendars.Count == 0)
                {
                    p_calendar.Visible = false;
                    p_calendarsEmpty.Visible = true;
                }
            }
        }

        /// <summary>
        /// Later calendars shift down by one, so callers rebuild lb_calendars right after.
        /// </summary>
        private void DeleteCalendar(int selectedIndex)
        {
            _calendars.RemoveAt(selectedIndex);
        }

        /// <summary>
        /// Callers pass list-box positions, which line up with _calendars and CalEntries because
        /// each list box is rebuilt from them.
        /// </summary>
        private void DeleteEntry(int calSelectedIndex, int entrySelectedIndex)
        {
            _calendars[calSelectedIndex].CalEntries.RemoveAt(entrySelectedIndex);
        }

        /// <summary>
        /// Saves on leaving the name box, then rebuilds the list so the new name shows in it, and
        /// reselects the same calendar.
        /// </summary>
        private void tb_NCName_Leave(object sender, EventArgs e)
        {
            // Writes whether or not needSaveCalendar is set, so leaving the box always commits the
            // name and instance.
            SaveCurrentCalendar(currentSelectedCalendar);

            if (needSaveEntry)
            {
                SaveCurrentEntry(currentSelectedEntry);
            }

            needSaveEntry = false;
            // needSaveEntry is cleared just before this, so the lb_calEntries clear inside the
            // reload cannot write entry values back.
            LoadCalendarInformation(lb_calendars.SelectedIndex);
            currentSelectedCalendar = lb_calendars.SelectedIndex;

            // Clearing drops the selection, so the assignment below raises
            // lb_calendars_SelectedIndexChanged again. That reloads this calendar and selects its
            // first entry.
            lb_calendars.Items.Clear();

            foreach (BACCalendar cal in _calendars)
            {
                lb_calendars.Items.Add(cal.Name);
            }

            lb_calendars.SelectedIndex = currentSelectedCalendar;
            // Reloading and reselecting changed tb_deviceName.Text, so the flag is cleared only
            // after that.
            needSaveCalendar = false;
        }

        /// <summary>
        /// Wired only to tb_deviceName.TextChanged. Instance edits reach _calendars through
        /// nb_devInstance_Validated instead.
        /// </summary>
        private void ControlTextChanged(object sender, EventArgs e)
        {
            needSaveCalendar = true;
        }

        /// <summary>
        /// The button sits inside p_calendar, which is hidden while there are no calendars. So
        /// currentSelectedCalendar refers to a loaded calendar when the button is clicked.
        /// </summary>
        private void b_addEntry_Click(object sender, EventArgs e)
        {
            // Each calendar holds at most MAX_CALENDAR_ENTRIES entries.
            if (_calendars[currentSelectedCalendar].CalEntries.Count >= MAX_CALENDAR_ENTRIES) {
                MetroMessageBox.Show(this, Properties.Resources.message_maxCalEntries, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            CreateEntry();
            // Clearing can raise lb_calEntries_SelectedIndexChanged at -1, which writes pending
            // edits to the old entry. That index is still valid, because CreateEntry only
            // appended.
            lb_calEntries.Items.Clear();

            foreach (CalendarEntry cal in _calendars[currentSelectedCalendar].CalEntries)
            {
                lb_calEntries.Items.Add(cal.Description);
            }
            // Selecting the new entry raises lb_calEntries_SelectedIndexChanged, which saves the
            // previous entry's pending edits before loading it.
            lb_calEntries.SelectedIndex = _calendars[currentSelectedCalendar].CalEntries.Count - 1;
        }

        /// <summary>
        /// Appends to the current calendar's entries. It is called only after b_addEntry_Click has
        /// checked the entry cap.
        /// </summary>
        private void CreateEntry()
        {
            CalendarEntry calEntry = new CalendarEntry();

            // The suffix is the entry count before adding; for example, a calendar with two
            // entries gets Entry_2.
            calEntry.Description = "Entry_" + _calendars[currentSelectedCalendar].CalEntries.Count.ToString();
            calEntry.Type = (int)BACCalendar.CalendarEntryType.SingleDate;
            calEntry.SingleDate = new BacnetDateEntry();
            calEntry.DateFrom = new BacnetDateEntry();
            calEntry.DateTo = new BacnetDateEntry();
            // 0xFF marks these fields as unset. For WeekMonth, LoadCalEntryInformation shows 255
            // as "*".
            calEntry.Month = 0xFF;
            calEntry.WeekMonth = 0xFF;
            calEntry.DayOfWeek = 0xFF;

            _calendars[currentSelectedCalendar].CalEntries.Add(calEntry);
        }

        private void b_removeEntry_Click(object sender, EventArgs e)
        {
            if (lb_calEntries.SelectedItem != null)
            {
                // Same pattern as removing a calendar: save pending edits, clear the flag, delete,
                // then select the entry above the removed one or the first one.
                int selectedIndex = lb_calEntries.SelectedIndex;

                if (needSaveEntry)
                {
                    SaveCurrentEntry(currentSelectedEntry);
                }

                needSaveEntry = false;

                DeleteEntry(lb_calendars.SelectedIndex, lb_calEntries.SelectedIndex);

                lb_calEntries.Items.Clear();

                foreach (CalendarEntry cal in _calendars[currentSelectedCalendar].CalEntries)
                {
                    lb_calEntries.Items.Add(cal.Description);
                }

                if (selectedIndex > 0)
                {
                    lb_calEntries.SelectedIndex = selectedIndex - 1;
                }
                else
                {
                    if (lb_calEntries.Items.Count > 0)
                    {
                        lb_calEntries.SelectedIndex = 0;
                    }
                }

                if (_calendars[currentSelectedCalendar].CalEntries.Count == 0)
                {
                    p_calEntry.Visible = false;
                }
            }
        }

        /// <summary>
        /// Shared by tb_entryName, the three date pickers and the three combo boxes. It only flags;
        /// SaveCurrentEntry does the write.
        /// </summary>
        private void TextChangedEntry(object sender, EventArgs e)
        {
            needSaveEntry = true;
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // The entry is saved before the calendar, and each save only writes to _calendars. OK
            // tells the caller to read Calendars.
            if (needSaveEntry)
            {
                SaveCurrentEntry(currentSelectedEntry);
            }

            if (needSaveCalendar)
            {
                SaveCurrentCalendar(currentSelectedCalendar);
            }

            // The DialogResult is set before Close, so a caller using ShowDialog receives OK.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Writes nothing. Also called from frmCalendars_KeyDown with null arguments, which this
        /// handler does not use.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void tb_calInstance_Validating(object sender, CancelEventArgs e)
        {
            // Checks against the instances already stored in _calendars, skipping the current
            // calendar by list index, so keeping its own number passes.
            for (int i = 0; i < _calendars.Count; i++)
            {
                // Cancelling Validating keeps focus in the box until the instance number differs
                // from every other calendar's. The calendar being edited is left out of the check.
                if (_calendars[i].BacInstance == nb_devInstance.Value && i != lb_calendars.SelectedIndex)
                {
                    e.Cancel = true;
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_instanceDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        private void tb_deviceName_Validating(object sender, CancelEventArgs e)
        {
            for (int i = 0; i < _calendars.Count; i++)
            {
                // Same rule for names. The comparison is exact, so names that differ only in case
                // are accepted.
                if (_calendars[i].Name == tb_deviceName.Text && i != lb_calendars.SelectedIndex)
                {
                    e.Cancel = true;
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_calDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        private void cb_week_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 6, "Last 7 days", already spans a set of days, so the weekday is forced to "*"
            // and locked.
            if (cb_week.SelectedIndex > 5)
            {
                // Index 0 is the first item in cb_weekDay, the "*" added in FillWeekComboBoxes.
                cb_weekDay.Enabled = false;
                cb_weekDay.SelectedIndex = 0;
            }
            else
            {
                // Re-enables the box but keeps whatever weekday was forced while it was locked.
                cb_weekDay.Enabled = true;
            }

        }

        /// <summary>
        /// Validated fires only after tb_calInstance_Validating accepts the value, so a duplicate
        /// instance number is never stored through this path.
        /// </summary>
        private void nb_devInstance_Validated(object sender, EventArgs e)
        {
            SaveCurrentCalendar(currentSelectedCalendar);
        }

        private void tb_entryName_Leave(object sender, EventArgs e)
        {
            // Saves on leaving the entry name box and rebuilds the entry list so the new
            // description shows in it.
            SaveCurrentEntry(currentSelectedEntry);
            // The list is rebuilt from CalEntries so the new description shows. Unlike
            // tb_NCName_Leave, no item is reselected afterwards.
            lb_calEntries.Items.Clear();
            foreach (CalendarEntry cal in _calendars[currentSelectedCalendar].CalEntries)
            {
                lb_calEntries.Items.Add(cal.Description);
            }
        }

        private void frmCalendars_KeyDown(object sender, KeyEventArgs e)
        {
            // Relies on KeyPreview so the form sees Escape before the focused control. The user is
            // only asked to confirm after an edit.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None) {
                // formModified is false only when no change has been seen since the constructor
                // finished.
                if (formModified)
                {
                    if (MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                        b_cancel_Click(null, null);
                }
                else
                    b_cancel_Click(null, null);
            }
        }

        protected internal IContainer components;
        protected internal Panel p_main;
        protected internal ListBox lb_calendars;
        protected internal ListBox lb_calEntries;
        protected internal Panel p_date;
        private AdvancedDatePicker dtp_date;
        protected internal Panel p_dateRange;
        private AdvancedDatePicker dtp_dateRangeFrom;
        private AdvancedDatePicker dtp_dateRangeTo;
        protected internal Panel p_weekNDays;
        protected internal Panel p_calendar;
        protected internal Panel p_calEntry;
        private ComboBoxEx cb_weekDay;
        private ComboBoxEx cb_week;
        private ComboBoxEx cb_month;
        protected internal MetroToolTip tt_calendars;
        private CustomPanel p_calendarsEmpty;
        public NumericBoxEx nb_devInstance;
        protected internal Panel panel1;
        private MetroRadioButton rb_weekNDays;
        private MetroRadioButton rb_dateRange;
        private MetroRadioButton rb_date;
        private MetroTextBox tb_deviceName;
        private MetroButton b_removeCalendar;
        private MetroButton b_addCalendar;
        private MetroButton b_removeEntry;
        private MetroButton b_addEntry;
        private MetroButton b_cancel;
        private MetroButton b_save;
        private MetroLabel label35;
        private MetroLabel label8;
        private MetroLabel label12;
        private MetroLabel label2;
        private MetroLabel label1;
        private MetroLabel label5;
        private MetroLabel label4;
        private MetroLabel label3;
        private MetroLabel label6;
        private MetroLabel label7;
        private MetroLabel label11;
        private MetroLabel label10;
        private MetroLabel label9;
        private MetroLabel metroLabel1;
        private MetroTextBox tb_entryName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, nests the panels and wires every handler in this class, including
        /// KeyPreview for frmCalendars_KeyDown. Positions, sizes and texts come from the form's
        /// resources through ApplyResources. nb_devInstance is given a maximum of 4194303 and a
        /// starting value of 2, and both name boxes a MaxLength of 32. cb_week gets six resource
        /// items here, before FillWeekComboBoxes adds the seventh.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmCalendars));
            this.p_main = new Panel();
            this.label12 = new MetroLabel();
            this.panel1 = new Panel();
            this.p_calendarsEmpty = new CustomPanel();
            this.label8 = new MetroLabel();
            this.label35 = new MetroLabel();
            this.b_cancel = new MetroButton();
            this.b_save = new MetroButton();
            this.b_removeCalendar = new MetroButton();
            this.b_addCalendar = new MetroButton();
            this.p_calendar = new Panel();
            this.nb_devInstance = new NumericBoxEx();
            this.label7 = new MetroLabel();
            this.label6 = new MetroLabel();
            this.label3 = new MetroLabel();
            this.tb_deviceName = new MetroTextBox();
            this.lb_calEntries = new ListBox();
            this.p_calEntry = new Panel();
            this.metroLabel1 = new MetroLabel();
            this.label4 = new MetroLabel();
            this.tb_entryName = new MetroTextBox();
            this.p_dateRange = new Panel();
            this.label2 = new MetroLabel();
            this.label1 = new MetroLabel();
            this.dtp_dateRangeTo = new AdvancedDatePicker();
            this.dtp_dateRangeFrom = new AdvancedDatePicker();
            this.p_weekNDays = new Panel();
            this.label11 = new MetroLabel();
            this.label10 = new MetroLabel();
            this.cb_weekDay = new ComboBoxEx();
            this.cb_week = new ComboBoxEx();
            this.cb_month = new ComboBoxEx();
            this.label9 = new MetroLabel();
            this.rb_date = new MetroRadioButton();
            this.p_date = new Panel();
            this.label5 = new MetroLabel();
            this.dtp_date = new AdvancedDatePicker();
            this.rb_weekNDays = new MetroRadioButton();
            this.rb_dateRange = new MetroRadioButton();
            this.b_removeEntry = new MetroButton();
            this.b_addEntry = new MetroButton();
            this.lb_calendars = new ListBox();
            this.tt_calendars = new MetroToolTip();
            this.p_main.SuspendLayout();
            this.p_calendarsEmpty.SuspendLayout();
            this.p_calendar.SuspendLayout();
            ((ISupportInitialize)this.nb_devInstance).BeginInit();
            this.p_calEntry.SuspendLayout();
            this.p_dateRange.SuspendLayout();
            this.p_weekNDays.SuspendLayout();
            this.p_date.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_main
            // 
            resources.ApplyResources(this.p_main, "p_main");
            this.p_main.Controls.Add(this.label12);
            this.p_main.Controls.Add(this.panel1);
            this.p_main.Controls.Add(this.p_calendarsEmpty);
            this.p_main.Controls.Add(this.b_cancel);
            this.p_main.Controls.Add(this.b_save);
            this.p_main.Controls.Add(this.b_removeCalendar);
            this.p_main.Controls.Add(this.b_addCalendar);
            this.p_main.Controls.Add(this.p_calendar);
            this.p_main.Controls.Add(this.lb_calendars);
            this.p_main.Name = "p_main";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.FontSize = MetroLabelSize.Tall;
            this.label12.FontWeight = MetroLabelWeight.Light;
            this.label12.ForeColor = Color.DimGray;
            this.label12.Name = "label12";
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // p_calendarsEmpty
            // 
            this.p_calendarsEmpty.BorderColor = Color.Transparent;
            this.p_calendarsEmpty.Controls.Add(this.label8);
            this.p_calendarsEmpty.Controls.Add(this.label35);
            resources.ApplyResources(this.p_calendarsEmpty, "p_calendarsEmpty");
            this.p_calendarsEmpty.Name = "p_calendarsEmpty";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroLabelSize.Medium;
            this.label8.FontWeight = MetroLabelWeight.Light;
            this.label8.ForeColor = Color.DimGray;
            this.label8.Name = "label8";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.FontSize = MetroLabelSize.Medium;
            this.label35.FontWeight = MetroLabelWeight.Light;
            this.label35.ForeColor = Color.DarkGray;
            this.label35.Name = "label35";
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new EventHandler(this.b_cancel_Click);
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new EventHandler(this.b_save_Click);
            // 
            // b_removeCalendar
            // 
            resources.ApplyResources(this.b_removeCalendar, "b_removeCalendar");
            this.b_removeCalendar.Name = "b_removeCalendar";
            this.b_removeCalendar.UseSelectable = true;
            this.b_removeCalendar.Click += new EventHandler(this.b_removeCalendar_Click);
            // 
            // b_addCalendar
            // 
            resources.ApplyResources(this.b_addCalendar, "b_addCalendar");
            this.b_addCalendar.Name = "b_addCalendar";
            this.b_addCalendar.UseSelectable = true;
            this.b_addCalendar.Click += new EventHandler(this.b_addCalendar_Click);
            // 
            // p_calendar
            // 
            this.p_calendar.Controls.Add(this.nb_devInstance);
            this.p_calendar.Controls.Add(this.label7);
            this.p_calendar.Controls.Add(this.label6);
            this.p_calendar.Controls.Add(this.label3);
            this.p_calendar.Controls.Add(this.tb_deviceName);
            this.p_calendar.Controls.Add(this.lb_calEntries);
            this.p_calendar.Controls.Add(this.p_calEntry);
            this.p_calendar.Controls.Add(this.b_removeEntry);
            this.p_calendar.Controls.Add(this.b_addEntry);
            resources.ApplyResources(this.p_calendar, "p_calendar");
            this.p_calendar.Name = "p_calendar";
            // 
            // nb_devInstance
            // 
            resources.ApplyResources(this.nb_devInstance, "nb_devInstance");
            this.nb_devInstance.Maximum = new decimal(new int[] { 4194303, 0, 0, 0 });
            this.nb_devInstance.Name = "nb_devInstance";
            this.nb_devInstance.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nb_devInstance.Validating += new CancelEventHandler(this.tb_calInstance_Validating);
            this.nb_devInstance.Validated += new EventHandler(this.nb_devInstance_Validated);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroLabelSize.Medium;
            this.label7.FontWeight = MetroLabelWeight.Light;
            this.label7.ForeColor = Color.Black;
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroLabelSize.Medium;
            this.label6.FontWeight = MetroLabelWeight.Light;
            this.label6.ForeColor = Color.Black;
            this.label6.Name = "label6";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroLabelSize.Medium;
            this.label3.FontWeight = MetroLabelWeight.Light;
            this.label3.ForeColor = Color.Black;
            this.label3.Name = "label3";
            // 
            // tb_deviceName
            // 
            this.tb_deviceName.CustomButton.Image = (Image)resources.GetObject("resource.Image");
            this.tb_deviceName.CustomButton.ImeMode = (ImeMode)resources.GetObject("resource.ImeMode");
            this.tb_deviceName.CustomButton.Location = (Point)resources.GetObject("resource.Location");
            this.tb_deviceName.CustomButton.Name = "";
            this.tb_deviceName.CustomButton.Size = (Size)resources.GetObject("resource.Size");
            this.tb_deviceName.CustomButton.Style = MetroColorStyle.Blue;
            this.tb_deviceName.CustomButton.TabIndex = (int)resources.GetObject("resource.TabIndex");
            this.tb_deviceName.CustomButton.UseSelectable = true;
            this.tb_deviceName.CustomButton.Visible = (bool)resources.GetObject("resource.Visible");
            this.tb_deviceName.ForeColor = Color.DimGray;
            this.tb_deviceName.Lines = new string[0];
            resources.ApplyResources(this.tb_deviceName, "tb_deviceName");
            this.tb_deviceName.MaxLength = 32;
            this.tb_deviceName.Name = "tb_deviceName";
            this.tb_deviceName.PasswordChar = '\0';
            this.tb_deviceName.ScrollBars = ScrollBars.None;
            this.tb_deviceName.SelectedText = "";
            this.tb_deviceName.SelectionLength = 0;
            this.tb_deviceName.SelectionStart = 0;
            this.tb_deviceName.ShortcutsEnabled = true;
            this.tb_deviceName.Style = MetroColorStyle.Teal;
            this.tb_deviceName.UseSelectable = true;
            this.tb_deviceName.WaterMarkColor = Color.FromArgb(109, 109, 109);
            this.tb_deviceName.WaterMarkFont = new Font("Segoe UI", 12F, FontStyle.Italic, GraphicsUnit.Pixel);
            this.tb_deviceName.TextChanged += new EventHandler(this.ControlTextChanged);
            this.tb_deviceName.Leave += new EventHandler(this.tb_NCName_Leave);
            this.tb_deviceName.Validating += new CancelEventHandler(this.tb_deviceName_Validating);
            // 
            // lb_calEntries
            // 
            resources.ApplyResources(this.lb_calEntries, "lb_calEntries");
            this.lb_calEntries.FormattingEnabled = true;
            this.lb_calEntries.Name = "lb_calEntries";
            this.lb_calEntries.SelectedIndexChanged += new EventHandler(this.lb_calEntries_SelectedIndexChanged);
            // 
            // p_calEntry
            // 
            this.p_calEntry.Controls.Add(this.metroLabel1);
            this.p_calEntry.Controls.Add(this.label4);
            this.p_calEntry.Controls.Add(this.tb_entryName);
            this.p_calEntry.Controls.Add(this.p_dateRange);
            this.p_calEntry.Controls.Add(this.p_weekNDays);
            this.p_calEntry.Controls.Add(this.rb_date);
            this.p_calEntry.Controls.Add(this.p_date);
            this.p_calEntry.Controls.Add(this.rb_weekNDays);
            this.p_calEntry.Controls.Add(this.rb_dateRange);
            resources.ApplyResources(this.p_calEntry, "p_calEntry");
            this.p_calEntry.Name = "p_calEntry";
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroLabelSize.Medium;
            this.metroLabel1.FontWeight = MetroLabelWeight.Light;
            this.metroLabel1.ForeColor = Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroLabelSize.Medium;
            this.label4.FontWeight = MetroLabelWeight.Light;
            this.label4.ForeColor = Color.Black;
            this.label4.Name = "label4";
            // 
            // tb_entryName
            // 
            this.tb_entryName.CustomButton.Image = (Image)resources.GetObject("resource.Image1");
            this.tb_entryName.CustomButton.ImeMode = (ImeMode)resources.GetObject("resource.ImeMode1");
            this.tb_entryName.CustomButton.Location = (Point)resources.GetObject("resource.Location1");
            this.tb_entryName.CustomButton.Name = "";
            this.tb_entryName.CustomButton.Size = (Size)resources.GetObject("resource.Size1");
            this.tb_entryName.CustomButton.Style = MetroColorStyle.Blue;
            this.tb_entryName.CustomButton.TabIndex = (int)resources.GetObject("resource.TabIndex1");
            this.tb_entryName.CustomButton.UseSelectable = true;
            this.tb_entryName.CustomButton.Visible = (bool)resources.GetObject("resource.Visible1");
            this.tb_entryName.ForeColor = Color.DimGray;
            this.tb_entryName.Lines = new string[0];
            resources.ApplyResources(this.tb_entryName, "tb_entryName");
            this.tb_entryName.MaxLength = 32;
            this.tb_entryName.Name = "tb_entryName";
            this.tb_entryName.PasswordChar = '\0';
            this.tb_entryName.ScrollBars = ScrollBars.None;
            this.tb_entryName.SelectedText = "";
            this.tb_entryName.SelectionLength = 0;
            this.tb_entryName.SelectionStart = 0;
            this.tb_entryName.ShortcutsEnabled = true;
            this.tb_entryName.Style = MetroColorStyle.Teal;
            this.tb_entryName.UseSelectable = true;
            this.tb_entryName.WaterMarkColor = Color.FromArgb(109, 109, 109);
            this.tb_entryName.WaterMarkFont = new Font("Segoe UI", 12F, FontStyle.Italic, GraphicsUnit.Pixel);
            this.tb_entryName.TextChanged += new EventHandler(this.TextChangedEntry);
            this.tb_entryName.Leave += new EventHandler(this.tb_entryName_Leave);
            // 
            // p_dateRange
            // 
            this.p_dateRange.Controls.Add(this.label2);
            this.p_dateRange.Controls.Add(this.label1);
            this.p_dateRange.Controls.Add(this.dtp_dateRangeTo);
            this.p_dateRange.Controls.Add(this.dtp_dateRangeFrom);
            resources.ApplyResources(this.p_dateRange, "p_dateRange");
            this.p_dateRange.Name = "p_dateRange";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroLabelSize.Medium;
            this.label2.FontWeight = MetroLabelWeight.Light;
            this.label2.ForeColor = Color.Black;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroLabelSize.Medium;
            this.label1.FontWeight = MetroLabelWeight.Light;
            this.label1.ForeColor = Color.Black;
            this.label1.Name = "label1";
            // 
            // dtp_dateRangeTo
            // 
            this.dtp_dateRangeTo.AllowCheckboxes = false;
            resources.ApplyResources(this.dtp_dateRangeTo, "dtp_dateRangeTo");
            this.dtp_dateRangeTo.HeaderColor = Color.Empty;
            this.dtp_dateRangeTo.Name = "dtp_dateRangeTo";
            this.dtp_dateRangeTo.ReadOnly = true;
            this.dtp_dateRangeTo.TextChanged += new EventHandler(this.TextChangedEntry);
            // 
            // dtp_dateRangeFrom
            // 
            this.dtp_dateRangeFrom.AllowCheckboxes = false;
            resources.ApplyResources(this.dtp_dateRangeFrom, "dtp_dateRangeFrom");
            this.dtp_dateRangeFrom.HeaderColor = Color.Empty;
            this.dtp_dateRangeFrom.Name = "dtp_dateRangeFrom";
            this.dtp_dateRangeFrom.ReadOnly = true;
            this.dtp_dateRangeFrom.TextChanged += new EventHandler(this.TextChangedEntry);
            // 
            // p_weekNDays
            // 
            this.p_weekNDays.Controls.Add(this.label11);
            this.p_weekNDays.Controls.Add(this.label10);
            this.p_weekNDays.Controls.Add(this.cb_weekDay);
            this.p_weekNDays.Controls.Add(this.cb_week);
            this.p_weekNDays.Controls.Add(this.cb_month);
            this.p_weekNDays.Controls.Add(this.label9);
            resources.ApplyResources(this.p_weekNDays, "p_weekNDays");
            this.p_weekNDays.Name = "p_weekNDays";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroLabelSize.Medium;
            this.label11.FontWeight = MetroLabelWeight.Light;
            this.label11.ForeColor = Color.Black;
            this.label11.Name = "label11";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.FontSize = MetroLabelSize.Medium;
            this.label10.FontWeight = MetroLabelWeight.Light;
            this.label10.ForeColor = Color.Black;
            this.label10.Name = "label10";
            // 
            // cb_weekDay
            // 
            this.cb_weekDay.DrawMode = DrawMode.OwnerDrawFixed;
            this.cb_weekDay.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_weekDay, "cb_weekDay");
            this.cb_weekDay.FormattingEnabled = true;
            this.cb_weekDay.Name = "cb_weekDay";
            this.cb_weekDay.TextChanged += new EventHandler(this.TextChangedEntry);
            // 
            // cb_week
            // 
            this.cb_week.DrawMode = DrawMode.OwnerDrawFixed;
            this.cb_week.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_week, "cb_week");
            this.cb_week.FormattingEnabled = true;
            this.cb_week.Items.AddRange(new object[] {
                resources.GetString("cb_week.Items"),
                resources.GetString("cb_week.Items1"),
                resources.GetString("cb_week.Items2"),
                resources.GetString("cb_week.Items3"),
                resources.GetString("cb_week.Items4"),
                resources.GetString("cb_week.Items5")});
            this.cb_week.Name = "cb_week";
            this.cb_week.SelectedIndexChanged += new EventHandler(this.cb_week_SelectedIndexChanged);
            this.cb_week.TextChanged += new EventHandler(this.TextChangedEntry);
            // 
            // cb_month
            // 
            this.cb_month.DrawMode = DrawMode.OwnerDrawFixed;
            this.cb_month.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_month, "cb_month");
            this.cb_month.FormattingEnabled = true;
            this.cb_month.Name = "cb_month";
            this.cb_month.TextChanged += new EventHandler(this.TextChangedEntry);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.FontSize = MetroLabelSize.Medium;
            this.label9.FontWeight = MetroLabelWeight.Light;
            this.label9.ForeColor = Color.Black;
            this.label9.Name = "label9";
            // 
            // rb_date
            // 
            resources.ApplyResources(this.rb_date, "rb_date");
            this.rb_date.ForeColor = Color.Black;
            this.rb_date.Name = "rb_date";
            this.rb_date.UseSelectable = true;
            this.rb_date.CheckedChanged += new EventHandler(this.CalEntryTypeChanged);
            // 
            // p_date
            // 
            this.p_date.Controls.Add(this.label5);
            this.p_date.Controls.Add(this.dtp_date);
            resources.ApplyResources(this.p_date, "p_date");
            this.p_date.Name = "p_date";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroLabelSize.Medium;
            this.label5.FontWeight = MetroLabelWeight.Light;
            this.label5.ForeColor = Color.Black;
            this.label5.Name = "label5";
            // 
            // dtp_date
            // 
            this.dtp_date.AllowCheckboxes = true;
            resources.ApplyResources(this.dtp_date, "dtp_date");
            this.dtp_date.HeaderColor = Color.Empty;
            this.dtp_date.Name = "dtp_date";
            this.dtp_date.ReadOnly = true;
            this.dtp_date.TextChanged += new EventHandler(this.TextChangedEntry);
            // 
            // rb_weekNDays
            // 
            resources.ApplyResources(this.rb_weekNDays, "rb_weekNDays");
            this.rb_weekNDays.ForeColor = Color.Black;
            this.rb_weekNDays.Name = "rb_weekNDays";
            this.rb_weekNDays.UseSelectable = true;
            this.rb_weekNDays.CheckedChanged += new EventHandler(this.CalEntryTypeChanged);
            // 
            // rb_dateRange
            // 
            resources.ApplyResources(this.rb_dateRange, "rb_dateRange");
            this.rb_dateRange.ForeColor = Color.Black;
            this.rb_dateRange.Name = "rb_dateRange";
            this.rb_dateRange.UseSelectable = true;
            this.rb_dateRange.CheckedChanged += new EventHandler(this.CalEntryTypeChanged);
            // 
            // b_removeEntry
            // 
            resources.ApplyResources(this.b_removeEntry, "b_removeEntry");
            this.b_removeEntry.Name = "b_removeEntry";
            this.b_removeEntry.UseSelectable = true;
            this.b_removeEntry.Click += new EventHandler(this.b_removeEntry_Click);
            // 
            // b_addEntry
            // 
            resources.ApplyResources(this.b_addEntry, "b_addEntry");
            this.b_addEntry.Name = "b_addEntry";
            this.b_addEntry.UseSelectable = true;
            this.b_addEntry.Click += new EventHandler(this.b_addEntry_Click);
            // 
            // lb_calendars
            // 
            resources.ApplyResources(this.lb_calendars, "lb_calendars");
            this.lb_calendars.FormattingEnabled = true;
            this.lb_calendars.Name = "lb_calendars";
            this.lb_calendars.SelectedIndexChanged += new EventHandler(this.lb_calendars_SelectedIndexChanged);
            // 
            // tt_calendars
            // 
            this.tt_calendars.StyleManager = null;
            // 
            // frmCalendars
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_main);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCalendars";
            this.Resizable = false;
            this.ShadowType = MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Load += new EventHandler(this.frmCalendars_Load);
            this.KeyDown += new KeyEventHandler(this.frmCalendars_KeyDown);
            this.p_main.ResumeLayout(false);
            this.p_main.PerformLayout();
            this.p_calendarsEmpty.ResumeLayout(false);
            this.p_calendarsEmpty.PerformLayout();
            this.p_calendar.ResumeLayout(false);
            this.p_calendar.PerformLayout();
            ((ISupportInitialize)this.nb_devInstance).EndInit();
            this.p_calEntry.ResumeLayout(false);
            this.p_calEntry.PerformLayout();
            this.p_dateRange.ResumeLayout(false);
            this.p_dateRange.PerformLayout();
            this.p_weekNDays.ResumeLayout(false);
            this.p_weekNDays.PerformLayout();
            this.p_date.ResumeLayout(false);
            this.p_date.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
