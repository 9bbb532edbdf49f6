/*
 * Edits a list of calendars in a two-level form: the calendar list drives the calendar fields, and
 * the entry list drives the entry fields. Calendars have a name and a numeric instance, and
 * entries are capped at 32 when adding. Edits stay in the controls until one of two dirty flags,
 * set by change events, causes a save back into the list. That save happens at the next selection
 * change, focus leave, removal or Save click. The indexes currentSelectedCalendar and
 * currentSelectedEntry record which list items the on-screen fields belong to, so each save must
 * run before they move to the new selection. Cancel sets the public list field to null so the
 * caller can tell the edits were discarded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Forms;
using CSharpAnalytics;
using QuameTix.Properties;

namespace QuameTix
{
    public partial class frmCalendars : MetroForm
    {
        /// <summary>
        /// List received from the caller and edited in place. The caller reads it back through this
        /// public field after the form closes, and Cancel sets it to null.
        /// </summary>
        public List<BACCalendar> _calendars;
        /// <summary>
        /// Set by the name text and instance value change events, including ones raised while a
        /// calendar is being loaded, which is why handlers reset it right after loading.
        /// </summary>
        private bool needSaveCalendar;
        /// <summary>
        /// Set by any entry field change or entry type switch. While true, the next entry selection
        /// change or calendar action writes the on-screen entry into the list at
        /// currentSelectedEntry.
        /// </summary>
        private bool needSaveEntry;
        /// <summary>
        /// Index in _calendars of the calendar whose values are on screen. It stays -1 until the
        /// first selection and is updated only after the old calendar has been saved.
        /// </summary>
        private int currentSelectedCalendar = -1;
        private int currentSelectedEntry = -1;
        /// <summary>
        /// Checked by CreateCalendar before adding; once the list holds 10 calendars, the add
        /// button only shows a message.
        /// </summary>
        private const int MAX_CALENDARS = 10;
        
        public frmCalendars(List<BACCalendar> calendars, int maxNameLength)
        {
            // Assigned before the list box is filled below, since FillCalendarListBox and the
            // selection handler it triggers both read this list.
            _calendars = calendars;
            InitializeComponent();
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            SetCustomTooltips();
            // Runs after InitializeComponent because that call sets Name, the screen name reported
            // here.
            JalvirixAnalytics.TrackScreen(Name);
            // The combo boxes are filled before the calendar list, because selecting the first
            // calendar loads its first entry, which selects combo items by text or by index.
            FillWeekComboBoxes();
            FillCalendarListBox();
            // Set last so the caller's limit replaces the 32 set in the designer.
            tb_deviceName.MaxLength = maxNameLength;
        }

        // Sets the tooltips of the fields with the menssages written in the Languages Resources
        private void SetCustomTooltips()
        {
            tt_calendars.SetToolTip(tb_deviceName, Resources.tooltip_tb_deviceName);
            tt_calendars.SetToolTip(nb_devInstance, Resources.tooltip_tb_devInstance);
            tt_calendars.SetToolTip(b_addCalendar, Resources.tooltip_b_addCalendar);
            tt_calendars.SetToolTip(b_removeCalendar, Resources.tooltip_b_removeCalendar);
            tt_calendars.SetToolTip(b_addEntry, Resources.tooltip_b_addEntry);
            tt_calendars.SetToolTip(b_removeEntry, Resources.tooltip_b_removeEntry);
            tt_calendars.SetToolTip(rb_date, Resources.tooltip_rb_date);
            tt_calendars.SetToolTip(rb_dateRange, Resources.tooltip_rb_date);
            tt_calendars.SetToolTip(rb_weekNDays, Resources.tooltip_rb_date);
            tt_calendars.SetToolTip(cb_month, Resources.tooltip_cb_month);
            tt_calendars.SetToolTip(cb_week, Resources.tooltip_cb_week);
            tt_calendars.SetToolTip(cb_weekDay, Resources.tooltip_cb_weekDay);
            tt_calendars.SetToolTip(b_save, Resources.tooltip_b_save);
            tt_calendars.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
        }

        private void frmCalendars_Load(object sender, EventArgs e)
        {
        }

        // Fills in the comboboxes of the calendars entries related with months, weeks and week days
        private void FillWeekComboBoxes()
        {
            // Index 0 is the wildcard "*", indexes 1 to 12 are month names 1 to 12, and indexes 13
            // and 14 are the odd and even month options. LoadCalEntryInformation selects those
            // last two by index.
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
            cb_month.Items.Add(Resources.calendar_oddMonths);
            cb_month.Items.Add(Resources.calendar_evenMonths);

            // Index 0 is "*", indexes 1 to 6 hold day names 1 to 6, and day 0 is added last, at
            // index 7.
            cb_weekDay.Items.Add("*");
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(1));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(2));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(3));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(4));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(5));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(6));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(0));

            // The week list already holds six items from resources, so this one lands at index 6.
            // LoadCalEntryInformation picks that index for weekMonth 6, and
            // cb_week_SelectedIndexChanged treats it as the case above 5.
            cb_week.Items.Add("6 - Last 7 days");
        }

        // Fills in the calendar listbox with the calendar list taken as a reference in the constructor
        private void FillCalendarListBox()
        {
            // The placeholder panel takes the calendar panel's position, so whichever of the two
            // is visible appears in the same place.
            p_calendarsEmpty.Location = p_calendar.Location;
            foreach (BACCalendar cal in _calendars)
                lb_calendars.Items.Add(cal.name);
            if (lb_calendars.Items.Count > 0)
            {
                p_calendarsEmpty.Visible = false;
                // Setting the index raises lb_calendars_SelectedIndexChanged, which loads the
                // first calendar and its first entry.
                lb_calendars.SelectedIndex = 0;
            }
            else
            {
                p_calendar.Visible = false;
                p_calendarsEmpty.Visible = true;
            }
        }

        // Changes the calendar entry interface depending on the type of the entry selected (radiobuttons)
        private void CalEntryTypeChanged(object sender, EventArgs e)
        {
            // Both the radio button being unchecked and the one being checked can raise this
            // handler. Each run reads the final Checked states, so repeated runs give the same
            // result.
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
                // The three detail panels share p_date's position, so the panel being shown is
                // moved onto it.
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

        // When the selected calendar is changed the current information on the screen is saved and the information of the new calendar is loaded
        private void lb_calendars_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves go first, while currentSelectedCalendar and currentSelectedEntry still point
            // at the items whose values are on screen. Those indexes move only after the new
            // calendar has loaded.
            if (needSaveCalendar)
                SaveCurrentCalendar(currentSelectedCalendar);
            if (needSaveEntry)
                SaveCurrentEntry(currentSelectedEntry);
            // Cleared before loading so the entry fields already saved are not written again while
            // the entry list is refilled for the new calendar.
            needSaveEntry = false;
            // An index of -1 occurs while the list is cleared during a rebuild, and nothing is
            // loaded then.
            if (lb_calendars.SelectedIndex == -1)
                return;
            LoadCalendarInformation(lb_calendars.SelectedIndex);
            currentSelectedCalendar = lb_calendars.SelectedIndex;
            // Loading set the calendar fields, which raised their change events. The flag is reset
            // so a fresh load does not count as an edit.
            needSaveCalendar = false;
            if (lb_calendars.SelectedIndex != -1)
                p_calendar.Visible = true;
            // Selecting entry 0 raises lb_calEntries_SelectedIndexChanged, which loads that entry
            // and shows the entry panel. A calendar with no entries hides the panel instead.
            if (lb_calEntries.Items.Count > 0)
                lb_calEntries.SelectedIndex = 0;
            else
                p_calEntry.Visible = false;
        }

        // Loads the information of the selected calendar
        private void LoadCalendarInformation(int selectedIndex)
        {
            tb_deviceName.Text = _calendars[selectedIndex].name;
            nb_devInstance.Value = _calendars[selectedIndex].bacInstance;
            lb_calEntries.Items.Clear();
            foreach (CalendarEntry calEntry in _calendars[selectedIndex].calEntries)
                lb_calEntries.Items.Add(calEntry.description);
        }

        // Save the information of the current selected calendar in the list
        private void SaveCurrentCalendar(int currentSelectedCalendar)
        {
            // The element is copied out, changed and assigned back, which keeps the change whether
            // BACCalendar is a class or a struct.
            BACCalendar temp = _calendars[currentSelectedCalendar];
            temp.name = tb_deviceName.Text;
            temp.bacInstance = (int)nb_devInstance.Value;
            _calendars[currentSelectedCalendar] = temp;
        }

        // Load the information of the selected calendar entry
        private void LoadCalEntryInformation(int currentSelectedEntry)
        {
            tb_entryName.Text = _calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].description;
            int redioButtuonSelected = _calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].type;
            // Type 0 maps to the single date panel, type 1 to the date range panel, and any other
            // value to the week-and-day panel. These are the same codes SaveCurrentEntry writes.
            if (redioButtuonSelected == 0)
                rb_date.Checked = true;
            else if (redioButtuonSelected == 1)
                rb_dateRange.Checked = true;
            else
                rb_weekNDays.Checked = true;

            // All three dates are loaded whatever the type, so switching the type radio shows the
            // values stored for the other panels.
            dtp_date.Text = _calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].date.ToDateTimeString();

            dtp_dateRangeFrom.Text = _calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].dateFrom.ToDateTimeString();
            dtp_dateRangeTo.Text = _calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].dateTo.ToDateTimeString();

            // Months 13 and 14 are the odd and even options and are chosen by index, since their
            // items are resource strings rather than month names. Other values are matched by
            // month name.
            if (_calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].month == 13)
                cb_month.SelectedIndex = 13;
            else if(_calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].month == 14)
                cb_month.SelectedIndex = 14;
            else
                cb_month.SelectedItem = JalvirixCalendar.GetMonthName(_calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].month);

            // Week 6 is chosen by index, matching the item added in FillWeekComboBoxes. Week 255
            // is looked up as "*", and other numbers by their text.
            if (_calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].weekMonth == 255)
                cb_week.SelectedItem = "*";
            else if (_calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].weekMonth == 6)
                cb_week.SelectedIndex = 6;
            else
                cb_week.SelectedItem = _calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].weekMonth.ToString();

            cb_weekDay.SelectedItem = JalvirixCalendar.GetDayName(_calendars[currentSelectedCalendar].calEntries[currentSelectedEntry].weekDay);
        }

        // Save the current selected calendar entry information in the list
        private void SaveCurrentEntry(int currentSelectedEntry)
        {
            // A new entry is built from every field on screen, not only those of the chosen type,
            // and it replaces the element at the given index in the current calendar.
            CalendarEntry temp = new CalendarEntry();
            temp.date = new DateEntry();
            temp.dateFrom = new DateEntry();
            temp.dateTo = new DateEntry();

            temp.description = tb_entryName.Text;

            if (rb_date.Checked)
                temp.type = 0;
            else if (rb_dateRange.Checked)
                temp.type = 1;
            else
                temp.type = 2;

            temp.date = new DateEntry(dtp_date.Text);

            temp.dateFrom = new DateEntry(dtp_dateRangeFrom.Text);
            temp.dateTo = new DateEntry(dtp_dateRangeTo.Text);

            temp.month = JalvirixCalendar.GetMonthIndex(cb_month.Text, cb_month.SelectedIndex);
            temp.weekMonth = JalvirixCalendar.GetWeekMonthIndex(cb_week.Text);
            temp.weekDay = JalvirixCalendar.GetWeekDayIndex(cb_weekDay.Text);

            // The index is whatever currentSelectedEntry held when the caller ran, so this must be
            // called before the entry selection moves.
            _calendars[currentSelectedCalendar].calEntries[currentSelectedEntry] = temp;
        }

        // When the selected calendar entry is changed the current information saved and new entry information loaded
        private void lb_calEntries_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves the previous entry at its old index before currentSelectedEntry is overwritten
            // below.
            if (needSaveEntry)
                SaveCurrentEntry(currentSelectedEntry);
            if (lb_calEntries.SelectedIndex == -1)
                return;
            currentSelectedEntry = lb_calEntries.SelectedIndex;
            LoadCalEntryInformation(currentSelectedEntry);
            if (lb_calEntries.SelectedIndex != -1)
                p_calEntry.Visible = true;
        }

        // On buttons click,add a new calendar and reloads the list of calendars
        private void b_addCalendar_Click(object sender, EventArgs e)
        {
            // CreateCalendar returns false only at the limit, after it has shown its message.
            if(!CreateCalendar())
                return;

            // Rebuilding the names and selecting the last one raises the selection handler, which
            // saves pending edits and loads the new calendar.
            lb_calendars.Items.Clear();
            foreach (BACCalendar cal in _calendars)
                lb_calendars.Items.Add(cal.name);
            lb_calendars.SelectedIndex = _calendars.Count - 1;
            p_calendarsEmpty.Visible = false;
        }

        // Creates a new calendar
        private bool CreateCalendar()
        {
            if (_calendars.Count >= MAX_CALENDARS)
            {
                MetroMessageBox.Show(TopLevelControl, Resources.message_maxCalendars, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            BACCalendar temp = new BACCalendar();
            
            // Names are numbered by the count before the add, so with two calendars already
            // present the new one is Calendar_2.
            temp.name = "Calendar_" + _calendars.Count;

            // Searching from 0 gives the new calendar a number that no other calendar in the list
            // uses.
            int bacInstance = 0;
            temp.bacInstance = GetNextBacInstance(bacInstance);

            temp.typeIndex = BACNetType.CAL;

            // The object ID holds the type above the lowest 22 bits and the instance in those 22
            // bits. Appending 22 zeros to the type's binary digits multiplies it by 4194304. For
            // example, a type value of 2 gives 10 followed by 22 zeros, which is 8388608, and
            // instance 3 then makes the ID 8388611. The designer caps the instance box at 4194303,
            // the largest value that fits in 22 bits.
            String binaryString = Convert.ToString((Int32)temp.typeIndex, 2);
            binaryString += "0000000000000000000000";
            temp.objectID = Convert.ToInt32(binaryString, 2) + temp.bacInstance;

            temp.calEntries = new List<CalendarEntry>();

            _calendars.Add(temp);
            return true;
        }

        // Gets the first valid number of Instance
        private int GetNextBacInstance(int bacInstance)
        {
            // Each pass over the list bumps the candidate whenever a calendar holds it, and any
            // bump triggers a fresh pass, since a calendar earlier in the list may hold the new
            // value. With instances 1 and 0 in that order, the first pass matches 0 and moves to
            // 1. The second pass matches 1 and moves to 2, and the third finds no match and
            // returns 2.
            bool valid = true;
            foreach (BACCalendar schedule in _calendars)
            {
                if (schedule.bacInstance == bacInstance)
                {
                    bacInstance += 1;
                    valid = false;
                }
            }
            if (!valid)
                bacInstance = GetNextBacInstance(bacInstance);
            return bacInstance;
        }

        // On button selects the currenct selected calendar and removes it from the list. This change can be canceled at anytime
        private void b_removeCalendar_Click(object sender, EventArgs e)
        {
            // Nothing happens when no calendar is selected.
            if (lb_calendars.SelectedItem != null)
            {
                int calIndex = lb_calendars.SelectedIndex;
                // Pending edits are saved while the indexes still match. Both flags are then
                // cleared, because after RemoveAt the stored indexes can refer to a different
                // calendar or to none.
                if (needSaveEntry)
                    SaveCurrentEntry(currentSelectedEntry);
                if (needSaveCalendar)
                    SaveCurrentCalendar(currentSelectedCalendar);
                needSaveCalendar = false;
                needSaveEntry = false;
                DeleteCalendar(lb_calendars.SelectedIndex);
                lb_calendars.Items.Clear();
                foreach (BACCalendar cal in _calendars)
                    lb_calendars.Items.Add(cal.name);
                // Selects the calendar above the removed one, or the first when the top one was
                // removed; removing index 3 selects 2. Setting the index loads that calendar
                // through the selection handler.
                if (calIndex > 0)
                    lb_calendars.SelectedIndex = calIndex - 1;
                else if (lb_calendars.Items.Count > 0)
                    lb_calendars.SelectedIndex = 0;
                // With no calendars left, the placeholder replaces the calendar panel.
                if (_calendars.Count == 0)
                {
                    p_calendar.Visible = false;
                    p_calendarsEmpty.Visible = true;
                }
            }
        }

        // Remove the selected calendar from the list of calendars
        private void DeleteCalendar(int selectedIndex)
        {
            _calendars.RemoveAt(selectedIndex);
        }

        // Remove the selected calendar entry from the list of calendar entries
        private void DeleteEntry(int calSelectedIndex, int entrySelectedIndex)
        {
            _calendars[calSelectedIndex].calEntries.RemoveAt(entrySelectedIndex);
        }
        
        // The calendar name was changed, so a change of information was made. 
        private void tb_NCName_Leave(object sender, EventArgs e)
        {
            // Saves the calendar without checking the flag, then rebuilds the list so a renamed
            // calendar shows its new name, and reselects the same index.
            SaveCurrentCalendar(currentSelectedCalendar);
            if(needSaveEntry)
                SaveCurrentEntry(currentSelectedEntry);
            needSaveEntry = false;
            LoadCalendarInformation(lb_calendars.SelectedIndex);
            currentSelectedCalendar = lb_calendars.SelectedIndex;
            lb_calendars.Items.Clear();
            foreach (BACCalendar cal in _calendars)
                lb_calendars.Items.Add(cal.name);
            lb_calendars.SelectedIndex = currentSelectedCalendar;
            needSaveCalendar = false;
        }

        // Notify that a change was made on screen
        private void ControlTextChanged(object sender, EventArgs e)
        {
            needSaveCalendar = true; // Se necesita guardar la información del calendario seleccionado
        }

        // On button click add a new calendar entry and shows it on the list of calendar entries
        private void b_addEntry_Click(object sender, EventArgs e)
        {
            // Each calendar takes at most 32 entries through this button.
            if (_calendars[currentSelectedCalendar].calEntries.Count >= 32)
            {
                MetroMessageBox.Show(this, Resources.message_maxCalEntries, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            CreateEntry();
            lb_calEntries.Items.Clear();
            foreach (CalendarEntry entry in _calendars[currentSelectedCalendar].calEntries)
                lb_calEntries.Items.Add(entry.description);
            // Selecting the new last entry saves any pending entry and loads the new one through
            // lb_calEntries_SelectedIndexChanged.
            lb_calEntries.SelectedIndex = _calendars[currentSelectedCalendar].calEntries.Count - 1;
        }

        // Creates a new calendar entry 
        private void CreateEntry()
        {
            CalendarEntry temp = new CalendarEntry();

            // Named by the entry count before the add, so the first entry of a calendar is
            // Entry_0.
            temp.description = "Entry_" + _calendars[currentSelectedCalendar].calEntries.Count;

            temp.type = 0;

            temp.date = new DateEntry();
            temp.dateFrom = new DateEntry();
            temp.dateTo = new DateEntry();

            // Month, week and day all start at 255. LoadCalEntryInformation turns a week of 255
            // into the "*" item.
            temp.month = 255;
            temp.weekMonth = 255;
            temp.weekDay = 255;

            _calendars[currentSelectedCalendar].calEntries.Add(temp);
        }

        // On button click removes the selected calendar entry and reloads the list of calendar entries
        private void b_removeEntry_Click(object sender, EventArgs e)
        {
            // Works only when an entry is selected.
            if (lb_calEntries.SelectedItem != null)
            {
                int entryIndex = lb_calEntries.SelectedIndex;
                // The pending entry is saved first, since removal shifts the indexes of later
                // entries.
                if (needSaveEntry)
                    SaveCurrentEntry(currentSelectedEntry);
                needSaveEntry = false;
                // The calendar index comes from the calendar list's selection and the entry index
                // from the entry list's selection.
                DeleteEntry(lb_calendars.SelectedIndex, lb_calEntries.SelectedIndex);
                lb_calEntries.Items.Clear();
                foreach (CalendarEntry entry in _calendars[currentSelectedCalendar].calEntries)
                    lb_calEntries.Items.Add(entry.description);
                // Selects the entry above the removed one, or the first remaining one. When no
                // entries remain, the entry panel is hidden below.
                if (entryIndex > 0)
                    lb_calEntries.SelectedIndex = entryIndex - 1;
                else if (lb_calEntries.Items.Count > 0)
                    lb_calEntries.SelectedIndex = 0;
                if (_calendars[currentSelectedCalendar].calEntries.Count == 0)
                    p_calEntry.Visible = false;
            }
        }

        // Notify the user that a new change was detected, on calendar entry data
        private void TextChangedEntry(object sender, EventArgs e)
        {
            needSaveEntry = true; // Se necesita guardar la información de la entrada seleccionada
        }
        
        // On button click, save current changes so that they can be stored into the memory
        private void b_save_Click(object sender, EventArgs e)
        {
            // Pending entry and calendar edits are written into the list before closing, so the
            // caller reads the final values.
            if (needSaveEntry)
                SaveCurrentEntry(currentSelectedEntry);
            if (needSaveCalendar)
                SaveCurrentCalendar(currentSelectedCalendar);
            Close();
        }

        // On button click, discard current changes by clearing the reference to the list of calendars
        private void b_cancel_Click(object sender, EventArgs e)
        {
            // Dropping the reference leaves the public field null, which is how a caller reading
            // _calendars can tell the form was cancelled.
            _calendars = null;
            Close();
        }

        // Numeric box validating 
        private void tb_calInstance_Validating(object sender, CancelEventArgs e)
        {
            // Another calendar with the same instance cancels validation, which keeps focus in the
            // box; the selected calendar's own index is skipped. A message is shown for each match
            // found.
            for (int i = 0; i < _calendars.Count; i++)
                if (_calendars[i].bacInstance == nb_devInstance.Value && i != lb_calendars.SelectedIndex)
                {
                    e.Cancel = true;
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_bac_instanceDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
        }

        // Textbox Device name validating
        private void tb_deviceName_Validating(object sender, CancelEventArgs e)
        {
            // Applies the same rule to names: another calendar with the same name cancels
            // validation and keeps focus in the text box.
            for (int i = 0; i < _calendars.Count; i++)
                if (_calendars[i].name == tb_deviceName.Text && i != lb_calendars.SelectedIndex)
                {
                    e.Cancel = true;
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_bac_calDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
        }

        // Disables the week day combobox when the last 7 days option is selected
        private void cb_week_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 6 is the last-7-days item added in code. For that item, the weekday is forced
            // to "*" at index 0 and the box is disabled.
            if (cb_week.SelectedIndex > 5)
            {
                cb_weekDay.Enabled = false;
                cb_weekDay.SelectedIndex = 0;
            }
            else
                cb_weekDay.Enabled = true;
        }

        // Notifies that the user selected another value
        private void nb_devInstance_ValueChanged(object sender, EventArgs e)
        {
            needSaveCalendar = true; // Se necesita guardar la información del calendario seleccionado
        }

        // Saves the current entry and reloads the list of calendar entries
        private void tb_entryName_Leave(object sender, EventArgs e)
        {
            // Saves whatever is on screen without checking the flag, then rebuilds the entry names
            // so a renamed entry shows at once.
            SaveCurrentEntry(currentSelectedEntry);
            lb_calEntries.Items.Clear();
            foreach (CalendarEntry entry in _calendars[currentSelectedCalendar].calEntries)
                lb_calEntries.Items.Add(entry.description);
        }
    }
}
