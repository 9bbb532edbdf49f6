/*
 * Runs a modal editor for a list of schedule objects. Each schedule holds a seven-day table of
 * time values, a list of exception events, an effective period, a default value and a list of
 * referenced objects. List boxes, tabs and panels load one schedule, exception or time value into
 * the controls. Pairs of currentSelected* indexes and needSave* flags decide when control contents
 * are written back, usually just before the selection moves or on Leave/Validated. On tab index 4,
 * ReloadCalendarItems starts a worker thread that, under a mutex, turns the weekly table and the
 * exceptions into CalendarItem objects cached in _calendarItems, while a second thread shows a
 * spinner and reaches the controls through the Invoke-based Set* helpers. Save flushes pending
 * edits and closes with OK so the caller can read Schedules; Cancel and Escape close with Cancel.
 */
using QuameTix.JalvirixUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Calendar;
using System.Threading;
using System.Drawing;
using System.Globalization;
using QuameTix.Properties;
using Calendar = System.Windows.Forms.Calendar.Calendar;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class frmSchedulers : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Caps checked before adding. MAX_SCHEDULES is checked in CreateSchedule and
        /// MAX_EXCEPTIONS in b_addException_Click_1 and mi_createEvent_Click. MAX_TIMEVALUES
        /// applies per weekday list or per exception in the two add-time-value handlers.
        /// MAX_OBJECTS is handed to the object picker and shown in the count label. A list that
        /// arrives longer than a cap is not trimmed; the checks only block further additions.
        /// </summary>
        const int MAX_SCHEDULES = 10;
        const int MAX_EXCEPTIONS = 16;
        const int MAX_TIMEVALUES = 6;
        const int MAX_OBJECTS = 100;

        /// <summary>
        /// Set by InputControls_OnChange after a user edit; frmSchedulers_KeyDown asks for
        /// confirmation before an Escape close only when it is true.
        /// </summary>
        bool formModified = false;
        /// <summary>
        /// Toggled by calendar1_DayHeaderClick: false means the calendar shows monthView1's
        /// selected range, true means it shows the single day whose header was clicked.
        /// </summary>
        bool isDayView = false;
        /// <summary>
        /// Held by ReloadCalendarItemsThread for the whole rebuild, so two reload threads do not
        /// rebuild _calendarItems at once; it is taken and released on the same worker thread.
        /// </summary>
        Mutex _reloadCalItemsMutex;

        /// <summary>
        /// Working list edited by the form. Its positions match the rows of lb_schedulers, which is
        /// rebuilt from it in the same order after each add, remove or rename. Schedules hands it
        /// to the caller after the dialog closes.
        /// </summary>
        List<BacSchedule> _schedules;
        public List<BacSchedule> Schedules
        {
            get { return _schedules; }
        }

        /// <summary>
        /// Object list passed in by the caller. Grid rows store ConfigID + 1, and the code maps
        /// them back with _allObjects[value - 1], so it relies on each object's ConfigID being its
        /// position in this list.
        /// </summary>
        List<BACNetSrvObject> _allObjects;
        /// <summary>
        /// Cache of items generated for the calendar's current view. PlaceItems copies the ones
        /// that intersect the view into cal_weekSchedule. Weekly items carry Id 255; exception
        /// items carry their exception's Index.
        /// </summary>
        List<CalendarItem> _calendarItems = new List<CalendarItem>();
        /// <summary>
        /// The position in this list is the CalendarId stored in exceptions and also the
        /// cb_calendarID index, because FillCalendarCombo adds the names in list order.
        /// </summary>
        List<BACCalendar> _calendars;
        /// <summary>
        /// Applied to tb_schName.MaxLength in frmSchedulers_Load, replacing the 32 set in the
        /// designer.
        /// </summary>
        int _maxNameLength;

        private delegate void ClearItemsFromWeekSchedulerCallback(Calendar cal);
        /// <summary>
        /// Clears the calendar's items. When called from the reload worker thread it re-enters
        /// itself through Invoke, so the control is touched only on its own thread.
        /// </summary>
        public void ClearItemsFromWeekScheduler(Calendar cal)
        {
            if (cal.InvokeRequired)
            {
                ClearItemsFromWeekSchedulerCallback d = new ClearItemsFromWeekSchedulerCallback(ClearItemsFromWeekScheduler);
                // Invoke blocks the worker until the UI thread has run the call, so the items are
                // gone before PlaceItems starts adding new ones.
                this.Invoke(d, new object[] { cal });
            }
            else
            {
                cal.Items.Clear();
            }
        }

        private delegate void AddItemInWeekSchedulerCallback(Calendar cal, CalendarItem item);
        /// <summary>
        /// Uses the same Invoke pattern to add one item; PlaceItems calls it from both the UI
        /// thread and the reload worker.
        /// </summary>
        public void AddItemInWeekScheduler(Calendar cal, CalendarItem item)
        {
            if (cal.InvokeRequired)
            {
                AddItemInWeekSchedulerCallback d = new AddItemInWeekSchedulerCallback(AddItemInWeekScheduler);
                this.Invoke(d, new object[] { cal, item});
            }
            else
            {
                cal.Items.Add(item);
            }
        }

        private delegate void AddRowInDataGridViewCallback(DataGridView dgv,DataGridViewRow dgvRow);
        private delegate void ClearRowsCallback(DataGridView dgv);

        private delegate void ResumeLayoutCallback(Control ctrl);
        /// <summary>
        /// Re-enables drawing of a control through DrawingControlNativeMethods on the UI thread;
        /// ShowLoadingForm pairs it with SetSuspendLayout around a rebuild.
        /// </summary>
        public void SetResumeLayout(Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                ResumeLayoutCallback d = new ResumeLayoutCallback(SetResumeLayout);
                this.Invoke(d, new object[] { ctrl });
            }
            else
            {
                DrawingControlNativeMethods.ResumeDrawing(ctrl);
            }
        }

        private delegate void SuspendLayoutCallback(Control ctrl);
        /// <summary>
        /// Stops a control from redrawing while the worker refills it; ShowLoadingForm calls it
        /// before the spinner loop and calls SetResumeLayout afterwards.
        /// </summary>
        public void SetSuspendLayout(Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                SuspendLayoutCallback d = new SuspendLayoutCallback(SetSuspendLayout);
                this.Invoke(d, new object[] { ctrl });
            }
            else
            {
                DrawingControlNativeMethods.SuspendDrawing(ctrl);
            }
        }

        private delegate void SetControlVisibleCallback(Control ctrl, bool visible);
        /// <summary>
        /// Shows or hides a control from any thread; ShowLoadingForm uses it for the calendar and
        /// the spinner.
        /// </summary>
        public void SetControlVisible(Control ctrl, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlVisibleCallback d = new SetControlVisibleCallback(SetControlVisible);
                this.Invoke(d, new object[] { ctrl, visible });
            }
            else
            {
                ctrl.Visible = visible;
            }
        }


        /// <summary>
        /// The incoming list is not kept. A new list is built with new BacSchedule(sch) for each
        /// entry, so adding, removing and replacing entries in _schedules leaves the caller's list
        /// object unchanged. The other arguments are stored as given.
        /// </summary>
        public frmSchedulers(List<BacSchedule> schedulers, List<BACNetSrvObject> bacObjects,
                             List<BACCalendar> calendars, int maxNameLength)
        {
            Owner = Program.GetMainForm();

            _reloadCalItemsMutex = new Mutex();

            _schedules = new List<BacSchedule>();
            foreach(var sch in schedulers)
            {
                _schedules.Add(new BacSchedule(sch));
            }

            this._allObjects = bacObjects;
            this._calendars = calendars;
            this._maxNameLength = maxNameLength;
            InitializeComponent();

            // Name is assigned inside InitializeComponent, so the screen is tracked only after it
            // has run.
            JalvirixAnalytics.TrackScreen(Name);
        }

        /// <summary>
        /// Adds calendar names in _calendars order, so a combo index equals the CalendarId used by
        /// CalendarIDMatch and written by SavecurrentException.
        /// </summary>
        private void FillCalendarCombo()
        {
            foreach (BACCalendar bacCalendar in _calendars)
            {
                this.cb_calendarID.Items.Add(bacCalendar.Name);
            }
        }

        /// <summary>
        /// Fills the exception drop-downs in code. cb_month gets '*' at index 0, the month names at
        /// 1 to 12, then odd months at 13 and even months at 14, so an index equals the month value
        /// WeekNDayMatch understands. cb_weekDay gets '*' first and the day numbered 0 last.
        /// cb_week already holds six designer items, so the appended last-7-days entry lands at
        /// index 6, the week value for the last seven days.
        /// </summary>
        private void FillWeekComboBoxes()
        {
            //Months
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

            //Days
            cb_weekDay.Items.Add("*");
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(1));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(2));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(3));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(4));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(5));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(6));
            cb_weekDay.Items.Add(JalvirixCalendar.GetDayName(0));

            //Weeks
            cb_week.Items.Add("6 - Last 7 days");
        }

        /// <summary>
        /// Attaches resource tooltips to the controls of each tab; called once from
        /// frmSchedulers_Load.
        /// </summary>
        private void SetCustomTooltips()
        {
            //Configuration tab
            tt_schedulers.SetToolTip(b_addScheduler, Properties.Resources.tooltip_sched_addSched);
            tt_schedulers.SetToolTip(b_removeScheduler, Properties.Resources.tooltip_sched_removeSched);
            tt_schedulers.SetToolTip(tb_schName, Properties.Resources.tooltip_tb_deviceName);
            tt_schedulers.SetToolTip(nb_schInstance, Properties.Resources.tooltip_tb_devInstance);
            tt_schedulers.SetToolTip(cb_schType, Properties.Resources.tooltip_cb_schType);
            tt_schedulers.SetToolTip(nb_schedPriority, Properties.Resources.tooltip_nb_schedPriority);
            tt_schedulers.SetToolTip(nb_defValue, Properties.Resources.tooltip_tb_defValue);
            tt_schedulers.SetToolTip(dtp_effPeriodFrom, Properties.Resources.tooltip_dtp_effPeriodFrom);
            tt_schedulers.SetToolTip(dtp_effPeriodTo, Properties.Resources.tooltip_dtp_effPeriodTo);

            //Objects
            tt_schedulers.SetToolTip(b_addObjects, Properties.Resources.tooltip_sched_b_addObjects);
            tt_schedulers.SetToolTip(b_deleteObject, Properties.Resources.tooltip_sched_b_deleteObject);

            //Weekly schedule
            tt_schedulers.SetToolTip(cb_weekSchedDay, Properties.Resources.tooltip_sched_cb_weekSchedDay);
            tt_schedulers.SetToolTip(b_addWeekTV, Properties.Resources.tooltip_sched_b_addWeekTV);
            tt_schedulers.SetToolTip(b_deleteWeekTV, Properties.Resources.tooltip_sched_b_deleteWeekTV);
            tt_schedulers.SetToolTip(dtp_weekFromTime, Properties.Resources.tooltip_timeValue_fromTime);
            tt_schedulers.SetToolTip(dtp_weekToTime, Properties.Resources.tooltip_timeValue_ToTime);
            tt_schedulers.SetToolTip(cb_weekSchedEndOfday, Properties.Resources.tooltip_timeValue_endOfDay);
            tt_schedulers.SetToolTip(nb_weekTVValue, Properties.Resources.tooltip_timeValue_value);

            //Exceptions
            tt_schedulers.SetToolTip(b_addException, Properties.Resources.tooltip_sched_b_addException);
            tt_schedulers.SetToolTip(b_removeException, Properties.Resources.tooltip_sched_b_removeException);
            tt_schedulers.SetToolTip(tb_excName, Properties.Resources.tooltip_sched_tb_excName);
            tt_schedulers.SetToolTip(cb_priority, Properties.Resources.tooltip_sched_cb_priority);
            //TimeValues
            tt_schedulers.SetToolTip(b_addExcTV, Properties.Resources.tooltip_sched_b_addExcTV);
            tt_schedulers.SetToolTip(b_removeExcTV, Properties.Resources.tooltip_sched_b_removeExcTV);
            tt_schedulers.SetToolTip(dtp_excTimeFrom, Properties.Resources.tooltip_timeValue_fromTime);
            tt_schedulers.SetToolTip(dtp_excTimeTo, Properties.Resources.tooltip_timeValue_ToTime);
            tt_schedulers.SetToolTip(cb_excEndOfDay, Properties.Resources.tooltip_timeValue_endOfDay);
            tt_schedulers.SetToolTip(nb_excTVValue, Properties.Resources.tooltip_timeValue_value);

            //Detailed drop-downs
            //DateRange
            tt_schedulers.SetToolTip(dtp_rangeTo, Properties.Resources.tooltip_sch_dateRangeTo);
            tt_schedulers.SetToolTip(dtp_rangeFrom, Properties.Resources.tooltip_sch_dateRangeFrom);
            //Date
            tt_schedulers.SetToolTip(dtp_excDate, Properties.Resources.tooltip_sch_date);
            //Calendar ID
            tt_schedulers.SetToolTip(cb_calendarID, Properties.Resources.tooltip_sch_calendarID);
            //Exception Type
            tt_schedulers.SetToolTip(rb_excDate, Properties.Resources.tooltip_sched_rb_date);
            tt_schedulers.SetToolTip(rb_excDateRange, Properties.Resources.tooltip_sched_rb_date);
            tt_schedulers.SetToolTip(rb_excCalendarID, Properties.Resources.tooltip_sched_rb_date);
            tt_schedulers.SetToolTip(rb_excWeekNDay, Properties.Resources.tooltip_sched_rb_date);
            tt_schedulers.SetToolTip(cb_month, Properties.Resources.tooltip_cb_month);
            tt_schedulers.SetToolTip(cb_week, Properties.Resources.tooltip_cb_week);
            tt_schedulers.SetToolTip(cb_weekDay, Properties.Resources.tooltip_cb_weekDay);

            //General
            tt_schedulers.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_schedulers.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        /// <summary>
        /// Hooked to the inputs by CommonUtils.EventsChangedOnForm in frmSchedulers_Load.
        /// LoadScheduleInformation raises formModifiedSkip, so filling the controls from a schedule
        /// does not count as a user edit.
        /// </summary>
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            if (!formModifiedSkip)
            {
                formModified = true;
            }
        }

        bool formModifiedSkip = false;

        /// <summary>
        /// Clicking a day header switches between a one-day view of that date and the range
        /// selected in monthView1. This handler does not regenerate _calendarItems.
        /// </summary>
        private void calendar1_DayHeaderClick(object sender,
                        System.Windows.Forms.Calendar.CalendarDayEventArgs e)
        {
            if (isDayView)
            {
                cal_weekSchedule.SetViewRange(monthView1.SelectionStart, monthView1.SelectionEnd);

                isDayView = false;
            }
            else
            {
                cal_weekSchedule.SetViewRange(e.CalendarDay.Date, e.CalendarDay.Date);

                isDayView = true;
            }
        }

        /// <summary>
        /// The designer sets monthView1 to select whole weeks. Exception items are generated only
        /// for days inside the calendar's view, so after the view moves a full reload is needed to
        /// produce items for the new days.
        /// </summary>
        private void monthView1_SelectionChanged(object sender, EventArgs e)
        {
            cal_weekSchedule.SetViewRange(monthView1.SelectionStart, monthView1.SelectionEnd);

            ReloadCalendarItems();
        }

        /// <summary>
        /// On success the list box is rebuilt from _schedules and the new last entry is selected.
        /// That selection raises lb_schedulers_SelectedIndexChanged, which saves the previous
        /// schedule and loads the new one.
        /// </summary>
        private void b_addScheduler_Click(object sender, EventArgs e)
        {
            bool result = CreateSchedule();
            if (result)
            {
                lb_schedulers.Items.Clear();
                foreach (BacSchedule sch in _schedules)
                {
                    lb_schedulers.Items.Add(sch.Name);
                }
                lb_schedulers.SelectedIndex = _schedules.Count - 1;
                p_schedulersEmpty.Visible = false;
            }
        }

        /// <summary>
        /// Indexes of what the controls currently show, -1 when nothing is shown. Handlers save to
        /// the old index first and only then copy in the new SelectedIndex, so pending edits land
        /// on the item they were made for.
        /// </summary>
        int currentSelectedSchedule = -1;
        int currentSelectedException = -1;
        int currentSelectedExcTimeValue = -1;
        int currentSelectedWeekTimeValue = -1;
        /// <summary>
        /// Dirty flags set by change events. A true flag makes the next selection change, delete or
        /// Save write the controls back before moving on.
        /// </summary>
        bool needSaveSchedule = false;
        bool needSaveException = false;
        bool needSaveExcTimeValue = false;
        bool needSaveWeekTimeValue = false;
        /// <summary>
        /// Flags shared with the reload threads. isLoading is true while ReloadCalendarItemsThread
        /// runs. stopReloadCalendar asks that thread and PlaceItems to stop adding items. isClosing
        /// keeps ShowLoadingForm's final control updates from running after Save or Cancel.
        /// </summary>
        bool isLoading = false;
        bool stopReloadCalendar = false;
        bool isClosing = false;

        /// <summary>
        /// Order matters. First a running reload is told to stop and the calendar tab is left; that
        /// tab's handler also sets stopReloadCalendar. Next, pending edits are saved to the
        /// schedule still in currentSelectedSchedule. Only then is the new index stored and loaded.
        /// needSaveException is cleared without calling SavecurrentException.
        /// </summary>
        private void lb_schedulers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isLoading)
            {
                stopReloadCalendar = true;
            }

            // Index 4 is the calendar tab, because tabPage2 is added to tc_scheduler last.
            // Switching to tab 0 keeps the calendar from being rebuilt while another schedule is
            // loaded.
            if (tc_scheduler.SelectedIndex==4)
            {
                tc_scheduler.SelectedIndex = 0;
            }

            if (needSaveSchedule)
            {
                SaveCurrentSchedule(currentSelectedSchedule);
            }
            needSaveException = false;

            currentSelectedSchedule = lb_schedulers.SelectedIndex;
            LoadScheduleInformation(lb_schedulers.SelectedIndex);

            // Loading the controls raises change events that set needSaveSchedule, so the flag is
            // reset after the load.
            needSaveSchedule = false;

            if (lb_schedulers.SelectedIndex != -1)
            {
                tc_scheduler.Visible = true;
            }

            if (lb_exceptions.SelectedIndex!=-1)
            {
                tc_scheduler.Visible = true;
            }
            // ReloadCalendarItemsThread skips the rebuild unless tab 4 is selected.
            ReloadCalendarItems();
        }

        /// <summary>
        /// Raised when the calendar control needs its items; they come from the _calendarItems
        /// cache rather than being regenerated.
        /// </summary>
        private void cal_weekScheduler_LoadItems(object sender, CalendarLoadEventArgs e)
        {
            PlaceItems();
        }

        /// <summary>
        /// Removes by list position. Callers pass lb_schedulers.SelectedIndex and
        /// lb_exceptions.SelectedIndex, which line up with _schedules and ExceptionEventList
        /// because both list boxes are rebuilt from those lists.
        /// </summary>
        private void DeleteException(int selectedSchedulerIndex,int selectedExceptionIndex)
        {
            _schedules[selectedSchedulerIndex].ExceptionEventList.RemoveAt(selectedExceptionIndex);
        }

        /// <summary>
        /// The designer sets AllowNew, AllowItemEdit and AllowItemResize to false; this handler and
        /// the dates-changed handler below only mark the schedule dirty.
        /// </summary>
        private void cal_weekScheduler_ItemCreated(object sender, CalendarItemCancelEventArgs e)
        {
            needSaveSchedule = true;
        }

        private void cal_weekScheduler_ItemDeleted(object sender, CalendarItemEventArgs e)
        {
            // Dropping the item from the cache keeps PlaceItems from adding it back on the next
            // LoadItems.
            _calendarItems.Remove(e.Item);

            needSaveSchedule = true;
        }

        private void cal_weekScheduler_ItemDatesChanged(object sender, CalendarItemEventArgs e)
        {
            needSaveSchedule = true;
        }

        /// <summary>
        /// Scrolling brings other months into view, and their days need their HasEvent marks
        /// recomputed.
        /// </summary>
        private void monthView1_Scroll(object sender, ScrollEventArgs e)
        {
            UpdateMonthView();
        }

        /// <summary>
        /// Pending edits are saved before the removal, so SaveCurrentSchedule still writes to the
        /// right position. Afterwards the previous entry is selected: removing index 2 selects
        /// index 1, and removing index 0 selects the new first entry if one is left.
        /// </summary>
        private void b_removeScheduler_Click(object sender, EventArgs e)
        {
            if (lb_schedulers.SelectedItem != null)
            {
                int index = lb_schedulers.SelectedIndex;

                if (needSaveSchedule)
                {
                    SaveCurrentSchedule(currentSelectedSchedule);
                }
                needSaveSchedule = false;

                DeleteSchedule(lb_schedulers.SelectedIndex);

                lb_schedulers.Items.Clear();
                foreach (BacSchedule sch in _schedules)
                {
                    lb_schedulers.Items.Add(sch.Name);
                }
                if (index > 0)
                {
                    lb_schedulers.SelectedIndex = index - 1;
                }
                else if (lb_schedulers.Items.Count > 0)
                {
                    lb_schedulers.SelectedIndex = 0;
                }

                // With no schedules left, the tab control is hidden and the empty-state panel
                // shown, the same state FillSchedulerListBox sets up.
                if (_schedules.Count == 0)
                {
                    p_schedulersEmpty.Visible = true;
                    tc_scheduler.Visible = false;
                }
            }
        }

        /// <summary>
        /// Creates a one-day exception from the calendar's selected cell range.
        /// cm_scheduler_Opening disables this menu entry when items are selected, and the loop
        /// repeats that check.
        /// </summary>
        private void mi_createEvent_Click(object sender, EventArgs e)
        {
            foreach (CalendarItem item in cal_weekSchedule.Items)
            {
                if (item.Selected)
                    return;
            }

            if (_schedules[currentSelectedSchedule].ExceptionEventList.Count >= MAX_EXCEPTIONS)
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxExceptions, "", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                return;
            }

            //We get the start-end time
            DateTime startTime = cal_weekSchedule.SelectedElementStart.Date;
            // Start and end are cut to their dates. The time value therefore runs from 00:00 to
            // 00:30 of the selected day, whatever cells were picked, while DateTo keeps the end's
            // date.
            DateTime endTime = cal_weekSchedule.SelectedElementEnd.Date;
            endTime = endTime.AddMinutes(30);

            //We create the new object exception
            BacExceptionEvent exc = new BacExceptionEvent();
            // The default name is 'Exception_' plus the current count, e.g. 'Exception_3' when
            // three exist. The name is not checked against existing names.
            exc.Name = "Exception_" + _schedules[currentSelectedSchedule].ExceptionEventList.Count.ToString();
            // Index is the lowest value not used by another exception of this schedule. Calendar
            // items use it to find the exception again.
            exc.Index = GetFreeExceptionIndex();
            exc.TimeValues = new List<BacTimeValue>();
            // Defaults match CreateException: type DATE, 255 in Month, WeekMonth and WeekDay
            // (matched as any value), no calendar (-1) and priority 16.
            exc.Type = ExceptionType.DATE;
            exc.SingleDate = new BacnetDateEntry(startTime);
            exc.DateFrom = new BacnetDateEntry(startTime);
            exc.DateTo = new BacnetDateEntry(endTime);
            exc.Month = 255;
            exc.WeekMonth = 255;
            exc.WeekDay = 255;
            exc.CalendarId = -1;
            exc.ExceptionPriority = 16;
            exc.TimeValues = new List<BacTimeValue>();
            // One time value from 00:00 to 00:30 with value 1, named after the exception; the
            // dialog opens on it as time value 0.
            BacTimeValue timeVal = CreateTimeValueFromTimes(startTime, endTime, exc.Name);
            exc.TimeValues.Add(timeVal);

            //Calendar Item settings dialog
            var frmCalendarSettings = new frmCalItemSettings(exc, 0,
                                                        _schedules[currentSelectedSchedule].ValueType, this._calendars);
            frmCalendarSettings.StartPosition = FormStartPosition.CenterParent;
            frmCalendarSettings.ShowDialog();
            // The dialog's _exception is read back whether or not it was discarded, but it joins
            // the schedule only when discard is false.
            exc = frmCalendarSettings._exception;

            if (!frmCalendarSettings.discard)
                _schedules[currentSelectedSchedule].ExceptionEventList.Add(exc);

            // The calendar and both list tabs are reloaded so they show the new exception.
            ReloadCalendarItems();
            LoadWeeklyScheduleList(lb_schedulers.SelectedIndex);
            LoadExceptionList(lb_schedulers.SelectedIndex);
        }

        /// <summary>
        /// Creates weekly time values for the weekday of the selected cell. startDay numbers days 1
        /// (Monday) to 7 (Sunday); DayOfWeek gives Sunday as 0, which is remapped to 7.
        /// </summary>
        private void mi_createWeekSched_Click(object sender, EventArgs e)
        {
            foreach (CalendarItem item in cal_weekSchedule.Items)
            {
                if (item.Selected)
                    return;
            }

            //We get the start-end time
            DateTime startTime = cal_weekSchedule.SelectedElementStart.Date;
            DateTime endTime = cal_weekSchedule.SelectedElementEnd.Date;
            endTime = endTime.AddMinutes(30);
            int startDay = (int)startTime.DayOfWeek;
            if (startDay == 0)
                startDay = 7;

            //Weekly Scheduler settings form
            using (var frmWeekSchedSettings = new frmWeekSchedSettings(new List<BacTimeValue>(), _schedules[currentSelectedSchedule].ValueType,
                                                    startTime, endTime, startDay))
            {
                frmWeekSchedSettings.StartPosition = FormStartPosition.CenterParent;
                frmWeekSchedSettings.ShowDialog();

                if (!frmWeekSchedSettings.discard)
                {
                    // Passing _selectedDay as both the new and the previous day means no other
                    // weekday gets cleared.
                    SaveWeeklyScheduler(frmWeekSchedSettings._timeValues,
                                        frmWeekSchedSettings._selectedDay, frmWeekSchedSettings._selectedDay);
                }
            }

            ReloadCalendarItems();
            LoadWeeklyScheduleList(lb_schedulers.SelectedIndex);
            LoadExceptionList(lb_schedulers.SelectedIndex);
        }


        /// <summary>
        /// Stores a day's time values by overwriting that day's list with a new list built from
        /// _timeValues. When previousDay differs, that day is emptied, so the values move from the
        /// day they were edited on to the chosen one. The week schedule is then put into a new
        /// BacSchedule that replaces the entry in _schedules.
        /// </summary>
        private void SaveWeeklyScheduler(List<BacTimeValue> _timeValues, int _selectedDay, int previousDay)
        {
            BacWeeklySchedule wkSched = _schedules[currentSelectedSchedule].WeekSchedule;

            wkSched.WeekTimeValues[_selectedDay] = new List<BacTimeValue>(_timeValues);

            BacSchedule sch = new BacSchedule(_schedules[currentSelectedSchedule]);
            if (previousDay != _selectedDay)
                wkSched.WeekTimeValues[previousDay].Clear();
            sch.WeekSchedule = wkSched;
            _schedules[currentSelectedSchedule] = sch;
        }

        /// <summary>
        /// Copies the hour, minute and second of each DateTime; the date parts are discarded.
        /// HasEndTime is true and the value is 1.
        /// </summary>
        private BacTimeValue CreateTimeValueFromTimes(DateTime startTime, DateTime endTime, string name)
        {
            BacTimeValue timeVal = new BacTimeValue()
            {
                StartHour = startTime.Hour,
                StartMinute = startTime.Minute,
                StartSecond = startTime.Second,
                FinishHour = endTime.Hour,
                FinishMinute = endTime.Minute,
                FinishSecond = endTime.Second,
                Name = name,
                HasEndTime = true,
                Value = 1f
            };
            return timeVal;
        }
        
        /// <summary>
        /// Opens settings for each selected calendar item in turn through OpenItemSettings, then
        /// rebuilds the calendar and lists once.
        /// </summary>
        private void mi_itemSettings_Click(object sender, EventArgs e)
        {
            foreach(CalendarItem item in cal_weekSchedule.Items)
            {
                if (item.Selected)
                {
                    OpenItemSettings(item);
                }
            }

            ReloadCalendarItems();
            LoadWeeklyScheduleList(lb_schedulers.SelectedIndex);
            LoadExceptionList(lb_schedulers.SelectedIndex);
        }

        private void mi_deleteEvent_Click(object sender, EventArgs e)
        {
            DeleteSelectedEvents();
        }

        /// <summary>
        /// Deletion changes the schedule data, not the calendar items, so the views are rebuilt
        /// afterwards, and only when at least one deletion happened.
        /// </summary>
        private void DeleteSelectedEvents()
        {
            bool needsRefresh = false;
            foreach (CalendarItem item in cal_weekSchedule.Items)
            {
                if (item.Selected)
                {
                    if (DeleteEvent(item))
                        needsRefresh = true;
                }
            }

            if (needsRefresh)
            {
                ReloadCalendarItems();
                LoadWeeklyScheduleList(lb_schedulers.SelectedIndex);
                LoadExceptionList(lb_schedulers.SelectedIndex);
            }
        }

        /// <summary>
        /// Returns true if something was removed. An item whose Id equals an exception's Index
        /// removes that whole exception, not just one of its time values. Otherwise the item counts
        /// as weekly: its start weekday selects a list (index 0 Monday to 6 Sunday), and a
        /// non-empty list is replaced with an empty one. Example: deleting a Wednesday 08:00 block
        /// removes every Wednesday time value.
        /// </summary>
        private bool DeleteEvent(CalendarItem item)
        {
            //We check if the item is an exception Item
            for (int exceptionIndex = 0; exceptionIndex < _schedules[currentSelectedSchedule].ExceptionEventList.Count; exceptionIndex++)
            {
                if (_schedules[currentSelectedSchedule].ExceptionEventList[exceptionIndex].Index == item.Id)
                {
                    _schedules[currentSelectedSchedule].ExceptionEventList.RemoveAt(exceptionIndex);
                    return true;
                }
            }

            //We check if the item is a weekly schedule Item
            for (int intDay = 0; intDay < 7; intDay++)
            {
                // currentDay runs 1 to 7 for list indexes 0 to 6 and is compared with the start
                // weekday on the same 1 (Monday) to 7 (Sunday) scale.
                int currentDay = intDay;
                currentDay++;
                if (currentDay == 0)
                    currentDay = 7;
                int startDay = (int)item.StartDate.DayOfWeek;
                if (startDay == 0)
                    startDay = 7;

                if (currentDay == startDay)
                {
                    if (_schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[intDay].Count > 0)
                    {
                        _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[intDay] = new List<BacTimeValue>();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// isClosing is set first so ShowLoadingForm skips its final control updates on a closing
        /// form, and a running reload is asked to stop.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            isClosing = true;

            {
                DialogResult = DialogResult.Cancel;

                if (isLoading)
                {
                    stopReloadCalendar = true;
                    isLoading = false;
                }

                Close();
            }
        }

        /// <summary>
        /// Pending exception edits are written first, then the schedule fields. The caller reads
        /// Schedules after DialogResult.OK.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            isClosing = true;

            {
                if (needSaveException)
                    SavecurrentException(currentSelectedException);
                if (needSaveSchedule)
                    SaveCurrentSchedule(currentSelectedSchedule);

                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Recomputes the HasEvent mark of each day in monthView1's months on every paint, so the
        /// marks follow the schedule without a separate refresh.
        /// </summary>
        private void monthView1_Paint(object sender, PaintEventArgs e)
        {
            foreach (MonthViewMonth month in monthView1.Months)
            {
                foreach (MonthViewDay day in month.Days)
                {
                    if (CheckDayHasEvent(day))
                        day.HasEvent = true;
                    else
                        day.HasEvent = false;
                }
            }
        }

        /// <summary>
        /// Uses the same marking as monthView1_Paint. It then refreshes on the UI thread, through
        /// Invoke when called from the reload worker.
        /// </summary>
        private void UpdateMonthView()
        {
            foreach (MonthViewMonth month in monthView1.Months)
            {
                foreach (MonthViewDay day in month.Days)
                {
                    if (CheckDayHasEvent(day))
                        day.HasEvent = true;
                    else
                        day.HasEvent = false;
                }
            }

            if (monthView1.InvokeRequired)
            {
                // Invoke waits for the refresh, so the worker continues only after the month view
                // has been redrawn.
                monthView1.Invoke(new MethodInvoker(() => {
                    updateMonthViewInvoked();
                }));
            }
            else
            {
                monthView1.Refresh();
            }

            // DoEvents runs queued window messages before returning.
            Application.DoEvents();
        }

        private void updateMonthViewInvoked()
        {
            monthView1.Refresh();
        }

        /// <summary>
        /// Returns true when the day's weekday has weekly time values or an exception matches the
        /// date. List index maps to DayOfWeek as 0 to 1 (Monday) through 5 to 6 (Saturday), and 6
        /// to 7 to 0 (Sunday). currentSelectedSchedule must be a valid index.
        /// </summary>
        private bool CheckDayHasEvent(MonthViewDay day)
        {
            for (int currentDay = 0; currentDay < 7; currentDay++)
            {
                int dayIndex = currentDay;
                dayIndex++;
                if (dayIndex == 7)
                    dayIndex = 0;
                if (_schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[currentDay].Count != 0)
                {
                    if (dayIndex == (int)day.Date.DayOfWeek)
                    {
                        return true;
                    }
                }
            }

            // Exceptions are tested with the same matchers LoadExceptionItemInCalendarView uses,
            // chosen by type; an exception with no time values still marks its days.
            foreach (BacExceptionEvent ev in _schedules[currentSelectedSchedule].ExceptionEventList)
            {
                switch(ev.Type)
                {
                    case ExceptionType.DATE:
                        if (DateTimeMatch(day.Date, ev.SingleDate))
                            return true;
                        break;
                    case ExceptionType.DATERANGE:
                        if (DateTimeRangeMatch(day.Date, ev.DateFrom, ev.DateTo))
                            return true;
                        break;
                    case ExceptionType.WEEKNDAYS:
                        if (WeekNDayMatch(day.Date, ev.Month, ev.WeekMonth, ev.WeekDay))
                            return true;
                        break;
                    case ExceptionType.CALENDARREF:
                        if (CalendarIDMatch(day.Date, ev.CalendarId))
                            return true;
                        break;
                }
            }

            return false;
        }


        /// <summary>
        /// Creates a weekly scheduler
        /// </summary>
        /// <returns>A weekly scheduler object</returns>
        private BacWeeklySchedule CreateWeekScheduler()
        {
            BacWeeklySchedule wkSched = new BacWeeklySchedule();
            wkSched.WeekTimeValues = new List<List<BacTimeValue>>();
            // Seven empty lists; the display code indexes them 0 (Monday) to 6 (Sunday).
            for (int currentDay = 0; currentDay < 7; currentDay++)
            {
                wkSched.WeekTimeValues.Add(new List<BacTimeValue>());
            }

            return wkSched;
        }

        /// <summary>
        /// Save a time value in a weekly scheduler
        /// </summary>
        /// <param name="newWeekSch">The weekly scheduler where save the time value</param>
        /// <param name="timeVal">The time value to be saved</param>
        private void AddThisTimeValue(BacWeeklySchedule newWeekSch, BacTimeValue timeVal)
        {
            //Parse the timeVal.WeekDay to int index
            int dayIndex = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), timeVal.WeekDay.ToString());

            //Save it
            newWeekSch.WeekTimeValues[dayIndex].Add(timeVal);
        }

        /// <summary>
        /// Rebuilds the weekly part of the cache. When called from the reload worker it re-invokes
        /// itself on the UI thread and returns. Existing items are detached with ClearPassings and
        /// removed from the control before the cache is cleared. Each time value then becomes one
        /// item, and PlaceItems shows the visible ones.
        /// </summary>
        private void LoadWeeklySchedulerItems(int selectedIndex)
        {
            if (cal_weekSchedule.InvokeRequired)
            {
                cal_weekSchedule.Invoke(new MethodInvoker(() => LoadWeeklySchedulerItems(selectedIndex)));
                return;
            }
            foreach (CalendarItem item in cal_weekSchedule.Items)
            {
                item.ClearPassings();
            }
            cal_weekSchedule.ClearAllItems();
            _calendarItems.Clear();
            //Load the temporal world (scheduler info)
            for (int choosenDay = 0; choosenDay < 7; choosenDay++)
            {
                foreach (BacTimeValue timeVal in _schedules[selectedIndex].WeekSchedule.WeekTimeValues[choosenDay])
                {
                    // List index to DayOfWeek: 0 to 5 give Monday to Saturday, and 6 becomes 7,
                    // then 0 (Sunday).
                    int realDay = choosenDay;
                    realDay++;
                    if (realDay == 7)
                        realDay = 0;
                    LoadThisTimeValue(timeVal, (DayOfWeek)realDay, true);
                }
                
            }

            PlaceItems();
        }
        
        /// <summary>
        /// Selecting entry 0 raises lb_exceptions_SelectedIndexChanged, which loads that exception
        /// into the panel. With no exceptions the panel is hidden and currentSelectedException
        /// reset to -1.
        /// </summary>
        private void LoadExceptionList(int selectedIndex)
        {
            lb_exceptions.Items.Clear();
            foreach (BacExceptionEvent exc in _schedules[selectedIndex].ExceptionEventList)
            {
                lb_exceptions.Items.Add(exc.Name);
            }
            if (lb_exceptions.Items.Count > 0)
            {
                lb_exceptions.SelectedIndex = 0;
            }
            else
            {
                p_exception.Visible = false;
                currentSelectedException = -1;
            }
        }

        /// <summary>
        /// The day shown comes from cb_weekSchedDay and the schedule from currentSelectedSchedule.
        /// The handler is called directly so the list is refreshed even when the day index is
        /// already 0.
        /// </summary>
        private void LoadWeeklyScheduleList(int selectedIndex)
        {
            p_weekSchedTimeValue.Visible = false;
            cb_weekSchedDay.SelectedIndex = 0;
            cb_weekSchedDay_SelectedIndexChanged("", new EventArgs());
        }

        /// <summary>
        /// Puts a weekly time value on the next date (today included) with the given weekday, so
        /// weekly items fall within today and the following six days. Example: if today is Friday
        /// and weekDay is Monday, three days are added. Id 255 makes DeleteEvent and
        /// OpenItemSettings fall through to their weekday lookup unless an exception uses that
        /// Index.
        /// </summary>
        private void LoadThisTimeValue(BacTimeValue timeValue, DayOfWeek weekDay,bool periodic)
        {
            DateTime timeStamp = DateTime.Now;

            DateTime newTimeStamp = new DateTime(timeStamp.Year,
                                                 timeStamp.Month,
                                                 timeStamp.Day,
                                                 timeValue.StartHour,
                                                 timeValue.StartMinute,
                                                 timeValue.StartSecond);

            DateTime newEndTimeStamp = new DateTime(timeStamp.Year,
                                                     timeStamp.Month,
                                                     timeStamp.Day,
                                                     timeValue.FinishHour,
                                                     timeValue.FinishMinute,
                                                     timeValue.FinishSecond);

            while (newTimeStamp.DayOfWeek != weekDay)
            {
                newTimeStamp = newTimeStamp.AddDays(1);
                newEndTimeStamp = newEndTimeStamp.AddDays(1);
            }

            CalendarItem itemTest = new CalendarItem(cal_weekSchedule, newTimeStamp, newEndTimeStamp, timeValue.Name);
            itemTest.Periodic = periodic;
            itemTest.Id = 255;
            itemTest.BackgroundColor = Color.FromArgb(2, 204, 113);
            itemTest.Value = timeValue.Value;

            _calendarItems.Add(itemTest);
        }

        /// <summary>
        /// Empties the control and re-adds the cached items that intersect the current view. While
        /// stopReloadCalendar is set no item is added, which leaves the calendar empty.
        /// </summary>
        void PlaceItems()
        { 
            ClearItemsFromWeekScheduler(cal_weekSchedule);
            for (int i = 0; i < _calendarItems.Count; i++)
            {
                var item = _calendarItems[i];
                if (item != null && cal_weekSchedule.ViewIntersects(item) && !stopReloadCalendar)
                {
                    AddItemInWeekScheduler(cal_weekSchedule, item);
                }
            }
        }

        /// <summary>
        /// Rebuilds the schedule at the given index from the General tab controls and the object
        /// grid; the parameter hides the field of the same name. ObjectID is recomputed from the
        /// instance. Each grid row's first cell holds ConfigID + 1, and subtracting 1 gives the
        /// _allObjects index: a row showing 5 maps to _allObjects[4].
        /// </summary>
        private void SaveCurrentSchedule(int currentSelectedSchedule)
        {
            BacSchedule sch = new BacSchedule(_schedules[currentSelectedSchedule]);
            sch.Name = tb_schName.Text;
            sch.BacInstance = (int)nb_schInstance.Value;
            sch.ObjectID = JalvirixBACnet.GetObjectID(BacnetType.SCH, sch.BacInstance);
            sch.ValueType = cb_schType.SelectedIndex;

            sch.ScheduleDefault = Convert.ToSingle(nb_defValue.Value, CultureInfo.InvariantCulture);
            sch.Priority = Convert.ToInt32(nb_schedPriority.Value);

            // The effective period is parsed back by BacnetDateEntry from the text of the date
            // pickers.
            sch.EffectiveFrom = new BacnetDateEntry(dtp_effPeriodFrom.Text);
            sch.EffectiveTo = new BacnetDateEntry(dtp_effPeriodTo.Text);

            sch.ObjIds.Clear();
            //read objects from datagridview
            foreach (DataGridViewRow rw in dgv_BACObjects.Rows)
            {
                int index = Convert.ToInt32((rw.Cells[0].Value.ToString())) - 1;
                sch.ObjIds.Add(_allObjects[index].ObjectID);
            }

            _schedules[currentSelectedSchedule] = sch;
        }

        private void DeleteSchedule(int selectedIndex)
        {
            _schedules.RemoveAt(selectedIndex);
        }

        /// <summary>
        /// Returns false with a message once MAX_SCHEDULES exist. The default name uses the current
        /// count, e.g. 'Schedule_2' when two exist. The instance comes from
        /// JalvirixBACnet.GetNextBACInstance over the existing schedules.
        /// </summary>
        private bool CreateSchedule()
        {
            if (_schedules.Count >= MAX_SCHEDULES)
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxSchedulers, "", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                return false;
            }

            BacSchedule newSched = new BacSchedule();

            //Insert name
            newSched.Name = "Schedule_" + _schedules.Count.ToString();
            //Search for available instance
            int objType = 0;
            newSched.BacInstance = JalvirixBACnet.GetNextBACInstance(objType, _schedules);
            newSched.TypeIndex = BacnetType.SCH;
            newSched.ObjectID = JalvirixBACnet.GetObjectID(BacnetType.SCH, newSched.BacInstance);
            newSched.ValueType = 0;
            newSched.EffectiveFrom = new BacnetDateEntry();
            newSched.EffectiveTo = new BacnetDateEntry();
            newSched.Priority = 16;

            //Create empty weekly scheduler
            newSched.WeekSchedule = new BacWeeklySchedule();
            // Seven empty weekday lists, the shape the day code indexes 0 to 6.
            newSched.WeekSchedule.WeekTimeValues = new List<List<BacTimeValue>>();
            for (int i = 0; i < 7; i++)
            {
                newSched.WeekSchedule.WeekTimeValues.Add(new List<BacTimeValue>());
            }

            newSched.ExceptionEventList = new List<BacExceptionEvent>();

            newSched.ObjIds = new List<int>();

            _schedules.Add(newSched);
            return true;
        }
        
        /// <summary>
        /// Fills every tab from one schedule. Setting cb_schType raises
        /// cb_schType_SelectedIndexChanged. Coming from lb_schedulers_SelectedIndexChanged,
        /// currentSelectedSchedule already points here and the value equals its ValueType, so no
        /// delete prompt appears. Exception items are added here only when the calendar tab is
        /// showing. Otherwise the ReloadCalendarItems call that follows in
        /// lb_schedulers_SelectedIndexChanged deals with them.
        /// </summary>
        private void LoadScheduleInformation(int selectedIndex)
        {
            Cursor.Current = Cursors.WaitCursor;
            formModifiedSkip = true;
            tb_schName.Text = _schedules[selectedIndex].Name;
            nb_schInstance.Value = _schedules[selectedIndex].BacInstance;
            cb_schType.SelectedIndex = _schedules[selectedIndex].ValueType;
            SetScheduleTypeLabels(cb_schType.SelectedIndex);

            nb_defValue.Value = (decimal)_schedules[selectedIndex].ScheduleDefault;
            nb_schedPriority.Value = _schedules[selectedIndex].Priority;

            // BacnetDateEntry produces the text shown here, and SaveCurrentSchedule parses the
            // effective period back from this same text.
            dtp_effPeriodFrom.Text = _schedules[selectedIndex].EffectiveFrom.ToDateTimeString();
            dtp_effPeriodTo.Text = _schedules[selectedIndex].EffectiveTo.ToDateTimeString();

            LoadWeeklyScheduleList(selectedIndex);
            LoadExceptionList(selectedIndex);

            // replace = true clears the grid before this schedule's objects are added.
            AddPointsToTable(_schedules[selectedIndex].ObjIds, true);

            LoadWeeklySchedulerItems(selectedIndex);
            //Additional exceptions (holidays, specific dates)
            foreach (BacExceptionEvent ev in _schedules[selectedIndex].ExceptionEventList)
            {
                if (tc_scheduler.SelectedIndex == 4)
                {
                    if (!stopReloadCalendar)
                        LoadExceptionItemInCalendarView(ev);
                }
            }

            formModifiedSkip = false;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Writes the type name into the type labels of the Objects tab, the weekly panel and the
        /// exception time-value panel.
        /// </summary>
        private void SetScheduleTypeLabels(int selectedIndex)
        {
            l_schedType.Text = GetValueTypeFromIndex(selectedIndex);
            l_valueSchedType.Text = GetValueTypeFromIndex(selectedIndex);
            l_excTVType.Text = GetValueTypeFromIndex(selectedIndex);
        }
        /// <summary>
        /// Uses the remainder, so negative odd numbers also count: 7 % 2 = 1 and -3 % 2 = -1, both
        /// non-zero.
        /// </summary>
        public static bool IsOdd(int value)
        {
            return value % 2 != 0;
        }
        
        /// <summary>
        /// Walks the calendar view day by day, from ViewStart up to but not including ViewEnd. For
        /// each matching day it adds one item per time value, using that day's date with the
        /// value's start and finish times. Colour shows the type: single date BlanchedAlmond, date
        /// range Red with IsRange, week-and-day and calendar reference LightGreen. Id carries the
        /// exception's Index for edits and deletes.
        /// </summary>
        private void LoadExceptionItemInCalendarView(BacExceptionEvent ev)
        {
            if (ev.Type == ExceptionType.DATE)
            {
                DateTime iterationDate = cal_weekSchedule.ViewStart;
                DateTime endIteration = cal_weekSchedule.ViewEnd;

                while (iterationDate<endIteration)
                {
                    if (DateTimeMatch(iterationDate, ev.SingleDate))
                    {
                        foreach (BacTimeValue timeVal in ev.TimeValues)
                        {
                            DateTime timeStamp = new DateTime(iterationDate.Year,
                                                              iterationDate.Month,
                                                              iterationDate.Day,
                                                              timeVal.StartHour,
                                                              timeVal.StartMinute,
                                                              timeVal.StartSecond);

                            DateTime newEndTimeStamp = new DateTime(iterationDate.Year,
                                                                      iterationDate.Month,
                                                                      iterationDate.Day,
                                                                      timeVal.FinishHour,
                                                                      timeVal.FinishMinute,
                                                                      timeVal.FinishSecond);
                            CalendarItem item = new CalendarItem(cal_weekSchedule, timeStamp, newEndTimeStamp, ev.Name);
                            item.Periodic = false;
                            item.IsRange = false;
                            item.BackgroundColor = Color.BlanchedAlmond;
                            item.Id = ev.Index;
                            item.Value = timeVal.Value;
                            _calendarItems.Add(item);
                        }
                    }

                    iterationDate = iterationDate.AddDays(1);
                }
            }
            else if (ev.Type == ExceptionType.DATERANGE)
            {
                DateTime iterationDate = cal_weekSchedule.ViewStart;
                DateTime endIteration = cal_weekSchedule.ViewEnd;

                while (iterationDate < endIteration)
                {
                    if (DateTimeRangeMatch(iterationDate, ev.DateFrom, ev.DateTo))
                    {
                        foreach (BacTimeValue timeVal in ev.TimeValues)
                        {
                            DateTime timeStamp = new DateTime(iterationDate.Year,
                                                              iterationDate.Month,
                                                              iterationDate.Day,
                                                              timeVal.StartHour,
                                                              timeVal.StartMinute,
                                                              timeVal.StartSecond);

                            DateTime newEndTimeStamp = new DateTime(iterationDate.Year,
                                                                      iterationDate.Month,
                                                                      iterationDate.Day,
                                                                      timeVal.FinishHour,
                                                                      timeVal.FinishMinute,
                                                                      timeVal.FinishSecond);
                            CalendarItem item = new CalendarItem(cal_weekSchedule, timeStamp, newEndTimeStamp, ev.Name);
                            item.Periodic = false;
                            item.IsRange = true;
                            item.BackgroundColor = Color.Red;
                            item.Id = ev.Index;
                            item.Value = timeVal.Value;
                            _calendarItems.Add(item);
                        }
                    }

                    iterationDate = iterationDate.AddDays(1);
                }
            }
            else if (ev.Type == ExceptionType.WEEKNDAYS)
            {
                DateTime iterationDate = cal_weekSchedule.ViewStart;
                DateTime endIteration = cal_weekSchedule.ViewEnd;

                while (iterationDate < endIteration)
                {
                    if (WeekNDayMatch(iterationDate, ev.Month, ev.WeekMonth, ev.WeekDay))
                    {
                        foreach (BacTimeValue timeVal in ev.TimeValues)
                        {
                            DateTime timeStamp = new DateTime(iterationDate.Year,
                                                              iterationDate.Month,
                                                              iterationDate.Day,
                                                              timeVal.StartHour,
                                                              timeVal.StartMinute,
                                                              timeVal.StartSecond);

                            DateTime newEndTimeStamp = new DateTime(iterationDate.Year,
                                                                      iterationDate.Month,
                                                                      iterationDate.Day,
                                                                      timeVal.FinishHour,
                                                                      timeVal.FinishMinute,
                                                                      timeVal.FinishSecond);
                            CalendarItem item = new CalendarItem(cal_weekSchedule, timeStamp, newEndTimeStamp, ev.Name);
                            item.Periodic = false;
                            item.IsRange = false;
                            item.BackgroundColor = Color.LightGreen;
                            item.Id = ev.Index;
                            item.Value = timeVal.Value;
                            _calendarItems.Add(item);
                        }
                    }

                    iterationDate = iterationDate.AddDays(1);
                }
            }
            else if (ev.Type == ExceptionType.CALENDARREF)
            {
                DateTime iterationDate = cal_weekSchedule.ViewStart;
                DateTime endIteration = cal_weekSchedule.ViewEnd;

                while (iterationDate < endIteration)
                {
                    if (CalendarIDMatch(iterationDate, ev.CalendarId))
                    {
                        foreach (BacTimeValue timeVal in ev.TimeValues)
                        {
                            DateTime timeStamp = new DateTime(iterationDate.Year,
                                                              iterationDate.Month,
                                                              iterationDate.Day,
                                                              timeVal.StartHour,
                                                              timeVal.StartMinute,
                                                              timeVal.StartSecond);

                            DateTime newEndTimeStamp = new DateTime(iterationDate.Year,
                                                                      iterationDate.Month,
                                                                      iterationDate.Day,
                                                                      timeVal.FinishHour,
                                                                      timeVal.FinishMinute,
                                                                      timeVal.FinishSecond);
                            CalendarItem item = new CalendarItem(cal_weekSchedule, timeStamp, newEndTimeStamp, ev.Name);
                            item.Periodic = false;
                            item.IsRange = false;
                            item.BackgroundColor = Color.LightGreen;
                            item.Id = ev.Index;
                            item.Value = timeVal.Value;
                            _calendarItems.Add(item);
                        }
                    }

                    iterationDate = iterationDate.AddDays(1);
                }
            }

            // Placement happens per exception, so the calendar fills in stages while the reload
            // loop runs.
            PlaceItems();
        }

        /// <summary>
        /// Matches a date against a single date entry field by field; 255 in day, month, year or
        /// weekday matches any value. Weekdays run from 1 (Monday) to 7 (Sunday). Example: day 255,
        /// month 2, year 255, weekday 255 matches every day of February in any year; setting
        /// weekday 1 narrows it to Mondays of February.
        /// </summary>
        private bool DateTimeMatch(DateTime iterationDate, BacnetDateEntry date)
        {
            int day = date.Day;
            if (day == 255)
                day = iterationDate.Day;
            if (iterationDate.Day != day)
                return false;

            int month = date.Month;
            if (month == 255)
                month = iterationDate.Month;
            if (iterationDate.Month != month)
                return false;

            int year = date.Year;
            if (year == 255)
                year = iterationDate.Year;
            if (iterationDate.Year != year)
                return false;

            int date_WeekDay = date.WeekDay;
            // The invariant calendar gives Sunday as 0; remapping it to 7 matches the 1 to 7 scale
            // the entry uses.
            int iterationDate_WeekDay = (int)System.Globalization.CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(iterationDate);
            if (iterationDate_WeekDay == 0)
                iterationDate_WeekDay = 7;
            if (date_WeekDay == 255)
                date_WeekDay = iterationDate_WeekDay;
            if (iterationDate_WeekDay != date_WeekDay)
                return false;

            return true;
        }

        /// <summary>
        /// Checks day, month and year separately rather than as one combined date. The day must lie
        /// in dayFrom..dayTo, the month in monthFrom..monthTo and the year in yearFrom..yearTo. 255
        /// in a From field lowers that bound to 0, 255 in yearTo becomes 3000, and 255 in dayTo or
        /// monthTo stays 255, above any real day or month. Example: day 1 month 3 to day 31 month
        /// 3, years 255, matches every day of March.
        /// </summary>
        private bool DateTimeRangeMatch(DateTime iterationDate, BacnetDateEntry dateFrom, BacnetDateEntry dateTo)
        {
            int dayFrom = dateFrom.Day;
            int dayTo = dateTo.Day;
            if (dayFrom == 255)
                dayFrom = 0;
            if (iterationDate.Day < dayFrom || iterationDate.Day > dayTo)
                return false;

            int monthFrom = dateFrom.Month;
            int monthTo = dateTo.Month;
            if (monthFrom == 255)
                monthFrom = 0;
            if (iterationDate.Month < monthFrom || iterationDate.Month > monthTo)
                return false;

            int yearFrom = dateFrom.Year;
            int yearTo = dateTo.Year;
            if (yearFrom == 255)
                yearFrom = 0;
            if (yearTo == 255)
                yearTo = 3000;
            if (iterationDate.Year < yearFrom || iterationDate.Year > yearTo)
                return false;

            return true;
        }
        
        /// <summary>
        /// Month: 255 matches any, 13 odd months, 14 even months, otherwise the month must be
        /// equal. With 13, a May date skips the test, while an April date compares 4 with 13 and
        /// fails. Week: 255 matches any; 6 accepts dates in the month's last seven days and
        /// otherwise falls back to comparing GetWeekOfMonth, as other values do. Weekday: 255
        /// matches any, otherwise 1 (Monday) to 7 (Sunday). Example: month 255, week 6, weekday 1
        /// matches the last Monday of every month.
        /// </summary>
        private bool WeekNDayMatch(DateTime iterationDate, int monthIndex, int weekInMonth, int weekDay)
        {
            int month = monthIndex;
            if (month == 255)
                month = iterationDate.Month;
            //Checks if calculated month is odd and if current month is real odd number
            if (month != 13 || !IsOdd(iterationDate.Month))
            {
                if (month != 14 || IsOdd(iterationDate.Month))
                {
                    if (iterationDate.Month != month)
                        return false;
                }
            }

            int week = weekInMonth;
            if (week == 255)
                week = GetWeekOfMonth(iterationDate);
            //Checks if week is last 7 days and if current date is in the 7 last days of the month
            if(week != 6 || GetWeekOfMonth(iterationDate, true) != 6)
            {
                if (GetWeekOfMonth(iterationDate) != week)
                {
                    return false;
                }
            }

            int weekD = weekDay;
            int iterationDate_WeekDay = (int)System.Globalization.CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(iterationDate);
            if (iterationDate_WeekDay == 0)
                iterationDate_WeekDay = 7;
            if (weekD == 255)
                weekD = iterationDate_WeekDay;
            if (iterationDate_WeekDay != weekD)
                return false;

            return true;
        }

        /// <summary>
        /// Looks up the calendar by list position; out-of-range ids, including -1, give false.
        /// Returns true as soon as one entry matches. Each case starts badMatch at true and clears
        /// it on a failing field, so true at the end of a case means the entry matched, by the
        /// rules of DateTimeMatch, DateTimeRangeMatch and WeekNDayMatch. A calendar with no entries
        /// matches nothing.
        /// </summary>
        private bool CalendarIDMatch(DateTime iterationDate, int calendarID)
        {
            if (calendarID < 0 || calendarID >= _calendars.Count)
                return false;

            BACCalendar bacCalendar = new BACCalendar(_calendars[calendarID]);
            bool badMatch = false;

            foreach (var entry in bacCalendar.CalEntries)
            {
                switch (entry.Type)
                {
                    case CalendarEntry.DATE:
                        badMatch = true;
                        int day = entry.SingleDate.Day;
                        if (day == 255)
                            day = iterationDate.Day;
                        if (iterationDate.Day != day)
                            badMatch = false;

                        int month = entry.SingleDate.Month;
                        if (month == 255)
                            month = iterationDate.Month;
                        if (iterationDate.Month != month)
                            badMatch = false;

                        int year = entry.SingleDate.Year;
                        if (year == 255)
                            year = iterationDate.Year;
                        if (iterationDate.Year != year)
                            badMatch = false;

                        int date_WeekDay = entry.SingleDate.WeekDay;
                        int iterationDate_WeekDay = (int)System.Globalization.CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(iterationDate);
                        if (iterationDate_WeekDay == 0)
                            iterationDate_WeekDay = 7;
                        if (date_WeekDay == 255)
                            date_WeekDay = iterationDate_WeekDay;
                        if (iterationDate_WeekDay != date_WeekDay)
                            badMatch = false;

                        if (badMatch)
                            return true; //If after go out all combinations a bad match is not found, it means that is a valid match
                        break;
                    case CalendarEntry.DATERANGE:
                        badMatch = true;
                        int dayFrom = entry.DateFrom.Day;
                        int dayTo = entry.DateTo.Day;
                        if (dayFrom == 255)
                            dayFrom = 0;
                        if (iterationDate.Day < dayFrom || iterationDate.Day > dayTo)
                            badMatch = false;

                        int monthFrom = entry.DateFrom.Month;
                        int monthTo = entry.DateTo.Month;
                        if (monthFrom == 255)
                            monthFrom = 0;
                        if (iterationDate.Month < monthFrom || iterationDate.Month > monthTo)
                            badMatch = false;

                        int yearFrom = entry.DateFrom.Year;
                        int yearTo = entry.DateTo.Year;
                        if (yearFrom == 255)
                            yearFrom = 0;
                        if (yearTo == 255)
                            yearTo = 3000;
                        if (iterationDate.Year < yearFrom || iterationDate.Year > yearTo)
                            badMatch = false;

                        if (badMatch)
                            return true;//If after go out all combinations a bad match is not found, it means that is a valid match
                        break;
                    case CalendarEntry.WEEKNDAYS:
                        badMatch = true;
                        badMatch = WeekNDayMatch(iterationDate, entry.Month, entry.WeekMonth, entry.DayOfWeek);
                        if (badMatch)
                            return true;//If after go out all combinations a bad match is not found, it means that is a valid match
                        break;
                }
            }

            return false;
        }
        /// <summary>
        /// Gets the week number in a month
        /// </summary>
        /// <param name="date"></param>
        /// <param name="isLastDays">uses last 7 calendar days in a month</param>
        /// <returns></returns>
        public static int GetWeekOfMonth(DateTime date, bool isLastDays = false)
        {
            // With isLastDays, dates after the final day minus 7, up to the final day, return 6.
            // In a 31-day month that is the 25th to the 31st.
            if(isLastDays)
            {
                var finalDayOfMonth = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
                var last7Days = finalDayOfMonth.AddDays(-7);

                if (date > last7Days && date <= finalDayOfMonth)
                    return 6;               
            }

            // Otherwise the date moves forward to the next first day of the week of the current
            // culture, or stays if it already is one. The days since the 1st are divided by 7,
            // truncated, plus 1. Example with Monday first and a month starting on a Wednesday:
            // the 3rd moves to the 6th, 5 / 7 = 0, week 1; the 7th moves to the 13th, 12 / 7 = 1,
            // week 2.
            DateTime beginningOfMonth = new DateTime(date.Year, date.Month, 1);

            while (date.Date.DayOfWeek != CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
                date = date.AddDays(1);

            return (int)Math.Truncate((double)date.Subtract(beginningOfMonth).TotalDays / 7f) + 1;
        }

        /// <summary>
        /// Puts the empty-state panel over the tab control, fills the list and either selects the
        /// first schedule, which loads it through lb_schedulers_SelectedIndexChanged, or shows the
        /// empty state.
        /// </summary>
        private void FillSchedulerListBox()
        {
            p_schedulersEmpty.Location = tc_scheduler.Location;

            foreach (BacSchedule sch in _schedules)
            {
                lb_schedulers.Items.Add(sch.Name);
            }
            if (lb_schedulers.Items.Count > 0)
            {
                p_schedulersEmpty.Visible = false;
                lb_schedulers.SelectedIndex = 0;
            }
            else
            {
                p_schedulersEmpty.Visible = true;
                tc_scheduler.Visible = false;
            }
        }
        
        /// <summary>
        /// Exception items: a new BacExceptionEvent with a new TimeValues list is edited, opened at
        /// item.TimeValueID, and replaces the stored exception unless discarded. Weekly items: the
        /// start weekday selects a day list. session keeps a new list (ToList) of its entries
        /// before the dialog gets the stored list, and is put back on discard. Otherwise
        /// SaveWeeklyScheduler stores the result and empties intDay if the dialog chose another
        /// day.
        /// </summary>
        private void OpenItemSettings(CalendarItem item)
        {
            //We check for exception event item
            for (int exceptionIndex = 0; exceptionIndex < _schedules[currentSelectedSchedule].ExceptionEventList.Count; exceptionIndex++)
            {
                if (_schedules[currentSelectedSchedule].ExceptionEventList[exceptionIndex].Index == item.Id)
                {
                    BacExceptionEvent holder = new BacExceptionEvent(_schedules[currentSelectedSchedule].ExceptionEventList[exceptionIndex]);
                    holder.TimeValues = new List<BacTimeValue>(_schedules[currentSelectedSchedule].ExceptionEventList[exceptionIndex].TimeValues.ToList());
                    int timeValueId = item.TimeValueID;
                    var frmSchedulerSettings = new frmCalItemSettings(holder, timeValueId,
                                                                      _schedules[currentSelectedSchedule].ValueType, this._calendars);
                    frmSchedulerSettings.StartPosition = FormStartPosition.CenterParent;
                    frmSchedulerSettings.ShowDialog();
                    if (!frmSchedulerSettings.discard)
                        _schedules[currentSelectedSchedule].ExceptionEventList[exceptionIndex] = frmSchedulerSettings._exception;
                    return;
                }
            }

            //We check for weekly scheduler item
            for (int intDay = 0; intDay < 7; intDay++)
            {
                int currentDay = intDay;
                currentDay++;
                if (currentDay == 0)
                    currentDay = 7;

                int startDay = (int)item.StartDate.DayOfWeek;
                if (startDay == 0)
                    startDay = 7;

                if (currentDay == startDay)
                {
                    if (_schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[intDay].Count > 0)
                    {
                        List<BacTimeValue> session = _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[intDay].ToList();
                        using (var frmWeekSchedSettings = new frmWeekSchedSettings(_schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[intDay],
                                                            _schedules[currentSelectedSchedule].ValueType, intDay))
                        {
                            frmWeekSchedSettings.StartPosition = FormStartPosition.CenterParent;
                            frmWeekSchedSettings.ShowDialog();
                            if (!frmWeekSchedSettings.discard)
                            {
                                SaveWeeklyScheduler(frmWeekSchedSettings._timeValues, frmWeekSchedSettings._selectedDay, intDay);
                            }
                            else
                                _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[intDay] = session;
                        }
                        // Only the first matching weekday is handled; break leaves the day loop.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Leaving the name box saves the schedule, reloads it and rebuilds the schedule list so
        /// the new name shows. Setting SelectedIndex on the rebuilt list raises
        /// lb_schedulers_SelectedIndexChanged for the same schedule; the dirty flag is cleared
        /// afterwards.
        /// </summary>
        private void tb_schName_Leave(object sender, EventArgs e)
        {
            SaveCurrentSchedule(currentSelectedSchedule);
            LoadScheduleInformation(lb_schedulers.SelectedIndex);
            currentSelectedSchedule = lb_schedulers.SelectedIndex;

            lb_schedulers.Items.Clear();
            foreach (BacSchedule sch in _schedules)
            {
                lb_schedulers.Items.Add(sch.Name);
            }
            lb_schedulers.SelectedIndex = currentSelectedSchedule;

            needSaveSchedule = false;
        }

        /// <summary>
        /// Shared change handler for the General tab inputs; it only marks the schedule dirty.
        /// </summary>
        private void TextChangedScheduler(object sender, EventArgs e)
        {
            needSaveSchedule = true;
        }
        
        /// <summary>
        /// Double-clicking edits the selected items the same way as the item-settings menu entry.
        /// </summary>
        private void cal_weekScheduler_ItemDoubleClick(object sender, CalendarItemEventArgs e)
        {
            foreach (CalendarItem item in cal_weekSchedule.Items)
            {
                if (item.Selected)
                {
                    OpenItemSettings(item);
                }
            }

            ReloadCalendarItems();
            LoadWeeklyScheduleList(lb_schedulers.SelectedIndex);
            LoadExceptionList(lb_schedulers.SelectedIndex);
        }

        /// <summary>
        /// The Delete key removes the selected items when the calendar has focus.
        /// </summary>
        private void cal_weekScheduler_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Delete)
            {
                DeleteSelectedEvents();
            }
        }

        /// <summary>
        /// Maps indexes 0 to 5, 13, 14 and 19 to two-letter codes and returns null for any other
        /// index.
        /// </summary>
        private object GetObjectTypeFromIndex(int index)
        {
            switch (index)
            {
                case (0):
                    return "AI";
                case (1):
                    return "AO";
                case (2):
                    return "AV";
                case (3):
                    return "BI";
                case (4):
                    return "BO";
                case (5):
                    return "BV";
                case (13):
                    return "MI";
                case (14):
                    return "MO";
                case (19):
                    return "MV";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Cancels validation, keeping focus in the box, when another schedule already uses the
        /// text; the position check skips the selected schedule itself. A message is shown for each
        /// clash found.
        /// </summary>
        private void tb_schName_Validating(object sender, CancelEventArgs e)
        {
            for (int i = 0; i < _schedules.Count; i++)
            {
                if ((_schedules[i].Name == tb_schName.Text) && (i != lb_schedulers.SelectedIndex))
                {
                    e.Cancel = true;
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_schDuplicated, "",
                                                     MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Changing the type of a schedule with objects asks before clearing them. On No the combo
        /// is set back, which re-enters this handler with the stored type and passes straight to
        /// the label and limit updates; the outer call then returns. The stored ValueType changes
        /// later in SaveCurrentSchedule, which the combo's TextChanged marks as needed.
        /// </summary>
        private void cb_schType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_schType.SelectedIndex != _schedules[currentSelectedSchedule].ValueType)
            {
                if (_schedules[currentSelectedSchedule].ObjIds.Count > 0)
                {

                    if (MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_schedEDeleteDataPoints, "", 
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        cb_schType.SelectedIndex = _schedules[currentSelectedSchedule].ValueType;
                        return;
                    }
                    else
                    {
                        _schedules[currentSelectedSchedule].ObjIds.Clear();
                        AddPointsToTable(_schedules[currentSelectedSchedule].ObjIds, true);
                    }
                }
            }
            SetScheduleTypeLabels(cb_schType.SelectedIndex);
            
            // Each box is reconfigured and assigned back to its own field; SetNumericBoxLimits
            // returns the box it was given.
            nb_defValue = SetNumericBoxLimits(nb_defValue,cb_schType.SelectedIndex);
            nb_excTVValue = SetNumericBoxLimits(nb_excTVValue, cb_schType.SelectedIndex);
            nb_weekTVValue = SetNumericBoxLimits(nb_weekTVValue, cb_schType.SelectedIndex);

            // Stored time values are coerced to the new type, then both lists are reloaded so
            // their text shows the coerced values.
            ChangeTimeValuesValue(cb_schType.SelectedIndex);
            LoadWeeklyScheduleList(currentSelectedSchedule);
            LoadExceptionList(currentSelectedSchedule);
            
        }
        
        /// <summary>
        /// Coerces the default value and each stored weekly and exception time value to the type.
        /// Multistate (2) needs a positive whole number, else 1: 2.5 prints as '2.5', fails ^\d+$
        /// and becomes 1, and 0 or -3 fail the &gt; 0 test. Binary (1) needs 0 or 1, else 0, so 0.5
        /// becomes 0. Analog (0) leaves values unchanged. The default value is checked against
        /// cb_schType.SelectedIndex and the lists against typeIndex, which this file's only caller
        /// passes as the same value.
        /// </summary>
        private void ChangeTimeValuesValue(int typeIndex)
        {
            if (cb_schType.SelectedIndex == 2)
            {
                if (nb_defValue.Value <= 0 || !Regex.IsMatch(nb_defValue.Value.ToString(), @"^\d+$"))
                {
                    nb_defValue.Value = 1;
                }
            }
            if (cb_schType.SelectedIndex == 1)
            {
                if (nb_defValue.Value != 0 && nb_defValue.Value != 1)
                {
                    nb_defValue.Value = 0;
                }
            }

            for (int weekday = 0; weekday < _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues.Count; weekday++)
            {
                for (int timevalue = 0; timevalue < _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[weekday].Count; timevalue++)
                {
                    // Each entry is replaced with a new BacTimeValue built from it rather than
                    // edited in place.
                    BacTimeValue tval = new BacTimeValue(_schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[weekday][timevalue]);
                    if (typeIndex == 2)
                    {
                        if (tval.Value <= 0 || !Regex.IsMatch(tval.Value.ToString(), @"^\d+$"))
                        {
                            tval.Value = 1;
                        }                        
                    }
                    if (typeIndex == 1)
                    {
                        if(tval.Value != 0 && tval.Value != 1)
                        {
                            tval.Value = 0;
                        }
                    }
                    _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[weekday][timevalue] = tval;
                }
            }

            for (int exc = 0; exc < _schedules[currentSelectedSchedule].ExceptionEventList.Count;exc++)
            {
                for (int tval = 0; tval < _schedules[currentSelectedSchedule].ExceptionEventList[exc].TimeValues.Count; tval++)
                {
                    BacTimeValue tim = new BacTimeValue((_schedules[currentSelectedSchedule].ExceptionEventList[exc].TimeValues[tval]));
                    if (typeIndex == 2)
                    {
                        if (tim.Value <= 0 || !Regex.IsMatch(tim.Value.ToString(), @"^\d+$"))
                        {
                            tim.Value = 1;
                        }
                    }
                    if (typeIndex == 1)
                    {
                        if (tim.Value != 0 && tim.Value != 1)
                        {
                            tim.Value = 0;
                        }
                    }

                    _schedules[currentSelectedSchedule].ExceptionEventList[exc].TimeValues[tval] = tim;
                }
            }
        }

        /// <summary>
        /// Limits are first widened to ±65535, so the coercing assignments below fit whatever the
        /// previous type had set, and then narrowed. Analog gets ±65535 with 2 decimals, binary 0
        /// to 1 with none, multistate 1 to 65535 with none, and any other index the analog limits.
        /// cb_schType.SelectedIndex decides the type.
        /// </summary>
        private NumericBoxEx SetNumericBoxLimits(NumericBoxEx numericBox,int selectedIndex)
        {
            numericBox.Maximum = 65535;
            numericBox.Minimum = -65535;

            if (cb_schType.SelectedIndex == 2)
            {
                if (numericBox.Value <= 0 || !Regex.IsMatch(numericBox.Value.ToString(), @"^\d+$"))
                {
                    numericBox.Value = 1;
                }
            }
            if (cb_schType.SelectedIndex == 1)
            {
                if (numericBox.Value != 0 && numericBox.Value != 1)
                {
                    numericBox.Value = 0;
                }
            }

            switch (cb_schType.SelectedIndex)
            {
                case (0):
                    numericBox.Maximum = 65535;
                    numericBox.Minimum = -65535;
                    numericBox.DecimalPlaces = 2;
                    break;
                case (1):
                    numericBox.Maximum = 1;
                    numericBox.Minimum = 0;
                    numericBox.DecimalPlaces = 0;
                    break;
                case (2):
                    numericBox.Maximum = 65535;
                    numericBox.Minimum = 1;
                    numericBox.DecimalPlaces = 0;
                    break;
                default:
                    numericBox.Maximum = 65535;
                    numericBox.Minimum = -65535;
                    numericBox.DecimalPlaces = 2;
                    break;
            }

            return numericBox;
        }

        /// <summary>
        /// The four detail panels share p_date's location, and only the panel for the checked radio
        /// button is visible.
        /// </summary>
        private void ExceptionTypeChanged(object sender, EventArgs e)
        {
            p_dateRange.Location = p_date.Location;
            p_weekNDays.Location = p_date.Location;
            p_calendarID.Location = p_date.Location;

            p_date.Visible = rb_excDate.Checked;
            p_dateRange.Visible = rb_excDateRange.Checked;
            p_weekNDays.Visible = rb_excWeekNDay.Checked;
            p_calendarID.Visible = rb_excCalendarID.Checked;
        }

        /// <summary>
        /// Saves the loaded exception after a type radio button has been validated.
        /// </summary>
        private void ExceptionTypeValidated(object sender, EventArgs e)
        {
            if (currentSelectedException == -1) return;
            SavecurrentException(currentSelectedException);
        }

        /// <summary>
        /// Switching an exception without a calendar (-1) to calendar reference selects the first
        /// calendar. LoadExceptionConfiguration disables this radio button when _calendars is
        /// empty.
        /// </summary>
        private void rb_excCalendarID_Validating(object sender, CancelEventArgs e)
        {
            if (currentSelectedException == -1 || !rb_excCalendarID.Checked) return;
            if (_schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException].CalendarId == -1)
            {
                cb_calendarID.SelectedIndex = 0;
            }
        }
        
        /// <summary>
        /// The day combo's index is used directly as the WeekTimeValues index, 0 to 6. The panel
        /// shows with the first time value selected, or hides when the day has none.
        /// </summary>
        private void cb_weekSchedDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (currentSelectedSchedule != -1)
            {
                LoadWeeklyScheduleInformation(cb_weekSchedDay.SelectedIndex);
            }

            if (lb_weekSchedTimeValues.Items.Count == 0)
            {
                p_weekSchedTimeValue.Visible = false;
            }
            else
            {
                p_weekSchedTimeValue.Visible = true;
                lb_weekSchedTimeValues.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Refills the list for one weekday of the selected schedule. Selecting entry 0 raises
        /// lb_weekSchedTimeValues_SelectedIndexChanged, which loads that entry into the panel.
        /// </summary>
        private void LoadWeeklyScheduleInformation(int selectedIndex)
        {
            lb_weekSchedTimeValues.Items.Clear();
            foreach (BacTimeValue tv in _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[selectedIndex])
            {
                AddTimeValueToListBox(tv, lb_weekSchedTimeValues);
            }
            if (lb_weekSchedTimeValues.Items.Count > 0)
            {
                p_weekSchedTimeValue.Visible = true;
                lb_weekSchedTimeValues.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Writes the exception panel over the entry at the given index, starting from new
        /// BacExceptionEvent(stored entry); Index and TimeValues are not assigned here. The type
        /// comes from the radio buttons, with calendar reference when none of the first three is
        /// checked. Every detail field is written whatever the type. Priority is the combo index
        /// plus 1, giving 1 to 16.
        /// </summary>
        private void SavecurrentException(int currentSelectedException)
        {
            BacExceptionEvent exc = new BacExceptionEvent(_schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException]);
            exc.Name = tb_excName.Text;
            if (rb_excDate.Checked)
            {
                exc.Type = ExceptionType.DATE;
            }
            else if (rb_excDateRange.Checked)
            {
                exc.Type = ExceptionType.DATERANGE;
            }
            else if (rb_excWeekNDay.Checked)
            {
                exc.Type = ExceptionType.WEEKNDAYS;
            }
            else
            {
                exc.Type = ExceptionType.CALENDARREF;
            }

            exc.ExceptionPriority = (cb_priority.SelectedIndex + 1);
            exc.SingleDate = new BacnetDateEntry(dtp_excDate.Text);
            exc.DateFrom = new BacnetDateEntry(dtp_rangeFrom.Text);
            exc.DateTo = new BacnetDateEntry(dtp_rangeTo.Text);
            // The month, week and weekday numbers are derived from the combo text by the
            // JalvirixCalendar helpers.
            exc.Month = JalvirixCalendar.GetMonthIndex(cb_month.Text, cb_month.SelectedIndex);
            exc.WeekMonth = JalvirixCalendar.GetWeekMonthIndex(cb_week.Text);
            exc.WeekDay = JalvirixCalendar.GetWeekDayIndex(cb_weekDay.Text);
            // -1 when no calendar is selected, which CalendarIDMatch treats as no match.
            exc.CalendarId = cb_calendarID.SelectedIndex;

            _schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException] = exc;
        }

        /// <summary>
        /// Fills the exception panel from the entry at the given index. Setting the controls raises
        /// change events that set needSaveException, so it is cleared at the end.
        /// </summary>
        private void LoadExceptionConfiguration(int currentSelectedException)
        {
            BacExceptionEvent exc = new BacExceptionEvent(_schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException]);
            tb_excName.Text = exc.Name;
            l_valueSchedType.Text = GetValueTypeFromIndex(cb_schType.SelectedIndex);
            // Priority 1 to 16 maps to combo index 0 to 15.
            cb_priority.SelectedIndex = exc.ExceptionPriority - 1;


            if (exc.Type == ExceptionType.DATE) { rb_excDate.Checked = true; }
            else if (exc.Type == ExceptionType.DATERANGE) { rb_excDateRange.Checked = true; }
            else if (exc.Type == ExceptionType.WEEKNDAYS) { rb_excWeekNDay.Checked = true; }
            else { rb_excCalendarID.Checked = true; }
            // Calendar reference can't be chosen when no calendars exist.
            rb_excCalendarID.Enabled = _calendars.Any();

            dtp_excDate.Text = exc.SingleDate.ToDateTimeString();
            dtp_rangeFrom.Text = exc.DateFrom.ToDateTimeString();
            dtp_rangeTo.Text = exc.DateTo.ToDateTimeString();
            // Months 13 and 14 select the odd- and even-month entries at indexes 13 and 14 (see
            // FillWeekComboBoxes); other months are found by name.
            if (exc.Month == 13)
                cb_month.SelectedIndex = 13;
            else if (exc.Month == 14)
                cb_month.SelectedIndex = 14;
            else
                cb_month.SelectedItem = JalvirixCalendar.GetMonthName(exc.Month);

            // Week 255 selects '*' and week 6 the appended last-7-days entry at index 6; other
            // values are matched by their number as item text.
            if (exc.WeekMonth == 255)
                cb_week.SelectedItem = "*";
            else if (exc.WeekMonth == 6)
                cb_week.SelectedIndex = 6;
            else
                cb_week.SelectedItem = exc.WeekMonth.ToString();

            cb_weekDay.SelectedItem = JalvirixCalendar.GetDayName(exc.WeekDay);

            // With no calendars the combo is disabled; otherwise the stored id is selected, and -1
            // leaves the combo without a selection.
            if (cb_calendarID.Items.Count == 0)
            {
                cb_calendarID.Enabled = false;
            }
            else
            {
                cb_calendarID.SelectedIndex = exc.CalendarId;
            }

            lb_excTimeValues.Items.Clear();
            foreach (var tv in exc.TimeValues)
            {
                AddTimeValueToListBox(tv, lb_excTimeValues);
            }
            // Selecting the first time value raises lb_excTimeValues_SelectedIndexChanged, which
            // loads and shows the time-value panel; with no time values the panel is hidden.
            if (lb_excTimeValues.Items.Count > 0)
            {
                lb_excTimeValues.SelectedIndex = 0;
            }
            else
            {
                p_excTimeValue.Visible = false;
            }
            needSaveException = false;
        }

        /// <summary>
        /// The text is the start time, the finish time when there is an end time, then the value.
        /// Minutes are zero-padded, hours are not. Example: 8:05 to 17:30 with value 1 gives '8:05
        /// - 17:30 -&gt; 1', and without an end time '8:05 -&gt; 1'.
        /// </summary>
        private void AddTimeValueToListBox(BacTimeValue newTV, ListBox lb)
        {
            if (newTV.HasEndTime)
                lb.Items.Add(newTV.StartHour.ToString() + ":" + newTV.StartMinute.ToString("00") + " - " + newTV.FinishHour.ToString() + ":" + newTV.FinishMinute.ToString("00") + " -> " + newTV.Value.ToString());
            else
                lb.Items.Add(newTV.StartHour.ToString() + ":" + newTV.StartMinute.ToString("00") + " -> " + newTV.Value.ToString());
        }

        /// <summary>
        /// Index order used across the form: 0 analog, 1 binary, 2 multistate; other indexes give
        /// null.
        /// </summary>
        private string GetValueTypeFromIndex(int index)
        {
            switch (index)
            {
                case (0):
                    return "Analog";
                case (1):
                    return "Binary";
                case (2):
                    return "Multistate";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Pending edits go to the previously selected time value before the new index is stored
        /// and loaded.
        /// </summary>
        private void lb_excTimeValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (needSaveExcTimeValue)
            {
                SaveExceptionTimeValue(currentSelectedExcTimeValue);
            }

            currentSelectedExcTimeValue = lb_excTimeValues.SelectedIndex;
            LoadExceptionTimeValue(currentSelectedExcTimeValue);

            if (lb_excTimeValues.SelectedIndex != -1)
            {
                p_excTimeValue.Visible = true;
            }

            needSaveExcTimeValue = false;
        }

        /// <summary>
        /// The pickers show only the time, so the values are placed on a fixed date. An entry
        /// without an end time checks end-of-day and disables the end picker.
        /// currentSelectedException and the index must both be valid.
        /// </summary>
        private void LoadExceptionTimeValue(int currentSelectedExcTimeValue)
        {
            BacTimeValue tv = new BacTimeValue(_schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException].TimeValues[currentSelectedExcTimeValue]);

            dtp_excTimeFrom.Value = new DateTime(2016, 5, 5, tv.StartHour, tv.StartMinute, tv.StartSecond);
            dtp_excTimeTo.Value = new DateTime(2016, 5, 5, tv.FinishHour, tv.FinishMinute, tv.FinishSecond);
            if (!tv.HasEndTime)
            {
                cb_excEndOfDay.Checked = true;
                dtp_excTimeTo.Enabled = false;
            }
            else
            {
                cb_excEndOfDay.Checked = false;
                dtp_excTimeTo.Enabled = true;
            }

            l_excTVType.Text = GetValueTypeFromIndex(cb_schType.SelectedIndex);
            nb_excTVValue.Value = (decimal)tv.Value;
        }

        /// <summary>
        /// Reads the time-value panel into a new BacTimeValue that replaces the entry at the given
        /// index of the current exception. With end-of-day checked, HasEndTime is false and the
        /// finish is stored as 23:59:59. The value is the box's decimal converted to float; Name is
        /// not assigned here.
        /// </summary>
        private void SaveExceptionTimeValue(int currentSelectedExcTimeValue)
        {
            BacTimeValue tVal = new BacTimeValue();
            tVal.StartHour = dtp_excTimeFrom.Value.Hour;
            tVal.StartMinute = dtp_excTimeFrom.Value.Minute;
            tVal.StartSecond = dtp_excTimeFrom.Value.Second;
            tVal.HasEndTime = !cb_excEndOfDay.Checked;
            if (tVal.HasEndTime)
            {
                tVal.FinishHour = dtp_excTimeTo.Value.Hour;
                tVal.FinishMinute = dtp_excTimeTo.Value.Minute;
                tVal.FinishSecond = dtp_excTimeTo.Value.Second;
            }
            else
            {
                tVal.FinishHour = 23;
                tVal.FinishMinute = 59;
                tVal.FinishSecond = 59;
            }
            tVal.Value = Convert.ToSingle(nb_excTVValue.Value,CultureInfo.InvariantCulture);

            _schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException].TimeValues[currentSelectedExcTimeValue] = tVal;
        }

        /// <summary>
        /// Marks the current exception time value dirty; hooked to the value box and both time
        /// pickers.
        /// </summary>
        private void ValueChangedExcTV(object sender, EventArgs e)
        {
            needSaveExcTimeValue = true;
        }

        /// <summary>
        /// Refuses a new time value once the exception has MAX_TIMEVALUES. Otherwise it adds one,
        /// rebuilds the list and selects the new last entry, which loads it into the panel.
        /// </summary>
        private void b_addExcTV_Click(object sender, EventArgs e)
        {
            if (_schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException].TimeValues.Count >= MAX_TIMEVALUES)
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxTimeValues, "", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                return;
            }

            CreateExcTimeValue();

            lb_excTimeValues.Items.Clear();
            foreach (var tv in _schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException].TimeValues)
            {
                AddTimeValueToListBox(tv, lb_excTimeValues);
            }
            lb_excTimeValues.SelectedIndex = _schedules[currentSelectedSchedule].ExceptionEventList[
                currentSelectedException].TimeValues.Count - 1;
            p_excTimeValue.Enabled = true;
            p_excTimeValue.Visible = true;
        }

        /// <summary>
        /// New exception time values start at the current time with no end time (finish 23:59:59),
        /// value 1 and an empty name.
        /// </summary>
        private void CreateExcTimeValue()
        {
            BacTimeValue newTimeVal = new BacTimeValue();
            newTimeVal.StartHour = DateTime.Now.Hour;
            newTimeVal.StartMinute = DateTime.Now.Minute;
            newTimeVal.StartSecond = DateTime.Now.Second;
            newTimeVal.HasEndTime = false;
            newTimeVal.FinishHour = 23;
            newTimeVal.FinishMinute = 59;
            newTimeVal.FinishSecond = 59;
            newTimeVal.Value = 1;
            newTimeVal.Name = "";

            _schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException].TimeValues.Add(newTimeVal);
        }

        /// <summary>
        /// Removes by position within the given exception of the current schedule.
        /// </summary>
        private void DeleteExcTimeValue(int excSelectedIndex,int tvSelectedIndex)
        {
            _schedules[currentSelectedSchedule].ExceptionEventList[excSelectedIndex].TimeValues.RemoveAt(tvSelectedIndex);
        }

        /// <summary>
        /// Follows the same pattern for exceptions: cap check, add, rebuild lb_exceptions, then
        /// select the new last entry so lb_exceptions_SelectedIndexChanged loads it.
        /// </summary>
        private void b_addException_Click_1(object sender, EventArgs e)
        {
            if (_schedules[currentSelectedSchedule].ExceptionEventList.Count >= MAX_EXCEPTIONS)
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxExceptions, "", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                return;
            }

            CreateException();

            lb_excTimeValues.Items.Clear();
            lb_exceptions.Items.Clear();
            foreach (BacExceptionEvent v in _schedules[currentSelectedSchedule].ExceptionEventList)
            {
                lb_exceptions.Items.Add(v.Name);
            }
            lb_exceptions.SelectedIndex = _schedules[currentSelectedSchedule].ExceptionEventList.Count - 1;
            p_exception.Enabled = true;
            p_exception.Visible = true;
        }

        /// <summary>
        /// New exceptions default to a single date of today. Month, week and weekday are set to the
        /// 255 wildcard, there is no calendar (-1), and the priority is 16.
        /// </summary>
        private void CreateException()
        {
            BacExceptionEvent newException = new BacExceptionEvent();
            newException.Name = "Exception_" + _schedules[currentSelectedSchedule].ExceptionEventList.Count.ToString();
            newException.Index = GetFreeExceptionIndex();
            newException.TimeValues = new List<BacTimeValue>();
            newException.Type = ExceptionType.DATE;
            newException.SingleDate = new BacnetDateEntry();
            newException.SingleDate.Day = DateTime.Now.Day;
            newException.SingleDate.Month = DateTime.Now.Month;
            newException.SingleDate.Year = DateTime.Now.Year;
            newException.DateFrom = new BacnetDateEntry();
            newException.DateFrom.Day = DateTime.Now.Day;
            newException.DateFrom.Month = DateTime.Now.Month;
            newException.DateFrom.Year = DateTime.Now.Year;
            newException.DateTo = new BacnetDateEntry();
            newException.DateTo.Day = DateTime.Now.Day;
            newException.DateTo.Month = DateTime.Now.Month;
            newException.DateTo.Year = DateTime.Now.Year;
            newException.Month = 255;
            newException.WeekMonth = 255;
            newException.WeekDay = 255;
            newException.CalendarId = -1;
            newException.ExceptionPriority = 16;

            _schedules[currentSelectedSchedule].ExceptionEventList.Add(newException);
        }

        /// <summary>
        /// Returns the lowest non-negative number that no exception of the current schedule uses as
        /// Index. Indexes 0, 1 and 3 give 2; an empty list gives 0.
        /// </summary>
        private int GetFreeExceptionIndex()
        {
            int index = 0;
            while (_schedules[currentSelectedSchedule].ExceptionEventList.Any(x => x.Index == index))
                index++;
            return index;
        }

        /// <summary>
        /// Marks the exception dirty; hooked to the name box and to the date pickers and drop-downs
        /// of the exception panel.
        /// </summary>
        private void ValueChangedException(object sender, EventArgs e)
        {
            needSaveException = true;
        }

        /// <summary>
        /// Runs on the name box's Leave event. It saves and reloads the exception, rebuilds
        /// lb_exceptions so a changed name shows, then reselects the same entry.
        /// </summary>
        private void tb_excName_MouseLeave(object sender, EventArgs e)
        {
            SavecurrentException(currentSelectedException);
            LoadExceptionConfiguration(lb_exceptions.SelectedIndex);

            needSaveException = false;
            currentSelectedException = lb_exceptions.SelectedIndex;

            lb_exceptions.Items.Clear();
            foreach (BacExceptionEvent v in _schedules[currentSelectedSchedule].ExceptionEventList)
            {
                lb_exceptions.Items.Add(v.Name);
            }
            lb_exceptions.SelectedIndex = currentSelectedException;

            needSaveException = false;
        }

        /// <summary>
        /// End-of-day means no end time, so the end picker is disabled while the box is checked.
        /// </summary>
        private void cb_excEndOfDay_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_excEndOfDay.Checked)
            {
                dtp_excTimeTo.Enabled = false;
            }
            else
            {
                dtp_excTimeTo.Enabled = true;
            }
        }
        
        /// <summary>
        /// No save happens on this selection change; weekly edits are written by WeekSchedValidated
        /// and by b_deleteWeekTV_Click.
        /// </summary>
        private void lb_weekSchedTimeValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            currentSelectedWeekTimeValue = lb_weekSchedTimeValues.SelectedIndex;
            LoadWeekDayTimeValueInfo(lb_weekSchedTimeValues.SelectedIndex, cb_weekSchedDay.SelectedIndex);
        }

        /// <summary>
        /// Pending edits are saved to the previously selected exception before the new one is
        /// stored and loaded.
        /// </summary>
        private void lb_exceptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (needSaveException)
            {
                SavecurrentException(currentSelectedException);
            }

            currentSelectedException = lb_exceptions.SelectedIndex;
            LoadExceptionConfiguration(currentSelectedException);
            
            if (lb_exceptions.SelectedIndex != -1)
            {
                p_exception.Visible = true;
            }

            needSaveException = false;
        }

        /// <summary>
        /// Loads one weekly time value, position timeValueIndex in day dayIndex, into the panel;
        /// the pickers get a fixed date because they show only the time.
        /// </summary>
        private void LoadWeekDayTimeValueInfo(int timeValueIndex, int dayIndex)
        {
            BacTimeValue tv = new BacTimeValue(_schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[dayIndex][timeValueIndex]);
            dtp_weekFromTime.Value = new DateTime(2016, 5, 5, tv.StartHour, tv.StartMinute, tv.StartSecond);
            dtp_weekToTime.Value = new DateTime(2016, 5, 5, tv.FinishHour, tv.FinishMinute, tv.FinishSecond);
            cb_weekSchedEndOfday.Checked = !tv.HasEndTime;
            dtp_weekToTime.Enabled = !tv.HasEndTime;
            nb_weekTVValue.Value = (decimal)tv.Value;
        }

        /// <summary>
        /// Builds a weekly time value from the panel and replaces entry selectedIndex of day
        /// selectedDay. The value is parsed from the box's text with the invariant culture. A
        /// failure, such as text that does not parse or an index out of range, is logged and leaves
        /// the stored entry unchanged.
        /// </summary>
        private void SaveWeekTimeValue(int selectedDay, int selectedIndex)
        {
            try
            {
                BacTimeValue tv = new BacTimeValue();
                tv.StartHour = dtp_weekFromTime.Value.Hour;
                tv.StartMinute = dtp_weekFromTime.Value.Minute;
                tv.StartSecond = dtp_weekFromTime.Value.Second;
                tv.HasEndTime = !cb_weekSchedEndOfday.Checked;
                if (tv.HasEndTime)
                {
                    tv.FinishHour = dtp_weekToTime.Value.Hour;
                    tv.FinishMinute = dtp_weekToTime.Value.Minute;
                    tv.FinishSecond = dtp_weekToTime.Value.Second;
                }
                else
                {
                    tv.FinishHour = 23;
                    tv.FinishMinute = 59;
                    tv.FinishSecond = 59;
                }
                tv.Value = Convert.ToSingle(nb_weekTVValue.Text, CultureInfo.InvariantCulture);

                _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[selectedDay][selectedIndex] = tv;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to SaveWeekTimeValue: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Adds a time value to the selected weekday unless it already has MAX_TIMEVALUES, then
        /// rebuilds the list and selects the new entry.
        /// </summary>
        private void b_addWeekTV_Click(object sender, EventArgs e)
        {
            if (_schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[cb_weekSchedDay.SelectedIndex].Count >= MAX_TIMEVALUES)
            {
                MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxTimeValues, "", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                return;
            }

            CreateWeekSchedTimeValue(cb_weekSchedDay.SelectedIndex);

            lb_weekSchedTimeValues.Items.Clear();
            foreach (var tv in _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[cb_weekSchedDay.SelectedIndex])
            {
                AddTimeValueToListBox(tv, lb_weekSchedTimeValues);
            }
            lb_weekSchedTimeValues.SelectedIndex = _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[cb_weekSchedDay.SelectedIndex].Count - 1;
            p_weekSchedTimeValue.Visible = true;
        }

        /// <summary>
        /// Uses the same defaults as CreateExcTimeValue: the current time, no end time, value 1.
        /// </summary>
        private void CreateWeekSchedTimeValue(int selectedIndex)
        {
            BacTimeValue newWeekTimeVal = new BacTimeValue();
            newWeekTimeVal.StartHour = DateTime.Now.Hour;
            newWeekTimeVal.StartMinute = DateTime.Now.Minute;
            newWeekTimeVal.StartSecond = DateTime.Now.Second;
            newWeekTimeVal.HasEndTime = false;
            newWeekTimeVal.FinishHour = 23;
            newWeekTimeVal.FinishMinute = 59;
            newWeekTimeVal.FinishSecond = 59;
            newWeekTimeVal.Value = 1;
            newWeekTimeVal.Name = "";
            _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[selectedIndex].Add(newWeekTimeVal);
        }

        /// <summary>
        /// Pending weekly edits are saved, the selected entry is removed, and the previous one is
        /// selected. Removing entry 2 selects 1, and removing entry 0 selects the new first entry
        /// if one is left. The panel hides once the day is empty.
        /// </summary>
        private void b_deleteWeekTV_Click(object sender, EventArgs e)
        {
            if (lb_schedulers.SelectedItem != null)
            {
                int tvSelected = lb_weekSchedTimeValues.SelectedIndex;
                int dayselected = cb_weekSchedDay.SelectedIndex;
                if (tvSelected == -1)
                    return;

                if (needSaveWeekTimeValue)
                {
                    SaveWeekTimeValue(dayselected, currentSelectedWeekTimeValue);
                }
                needSaveWeekTimeValue = false;

                DeleteWeekTimeValue(lb_weekSchedTimeValues.SelectedIndex, dayselected);

                lb_weekSchedTimeValues.Items.Clear();
                foreach (BacTimeValue v in _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[dayselected])
                {
                    AddTimeValueToListBox(v, lb_weekSchedTimeValues);
                }
                if (tvSelected > 0)
                {
                    lb_weekSchedTimeValues.SelectedIndex = tvSelected - 1;
                }
                else if (lb_weekSchedTimeValues.Items.Count > 0)
                {
                    lb_weekSchedTimeValues.SelectedIndex = 0;
                }

                if (_schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[dayselected].Count == 0)
                    p_weekSchedTimeValue.Visible = false;
            }
        }

        /// <summary>
        /// Does for the current exception's time values what b_deleteWeekTV_Click does for a
        /// weekday. DeleteExcTimeValue gets lb_exceptions.SelectedIndex, which equals
        /// currentSelectedException after the selection handler has run.
        /// </summary>
        private void b_removeExcTV_Click(object sender, EventArgs e)
        {
            if (lb_exceptions.SelectedItem != null)
            {
                int tvSelected = lb_excTimeValues.SelectedIndex;
                if (tvSelected == -1)
                    return;

                if (needSaveExcTimeValue)
                {
                    SaveExceptionTimeValue(currentSelectedExcTimeValue);
                }
                needSaveExcTimeValue = false;

                DeleteExcTimeValue(lb_exceptions.SelectedIndex, lb_excTimeValues.SelectedIndex);

                lb_excTimeValues.Items.Clear();
                foreach (BacTimeValue v in _schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException].TimeValues)
                {
                    AddTimeValueToListBox(v, lb_excTimeValues);
                }
                if (tvSelected > 0)
                {
                    lb_excTimeValues.SelectedIndex = tvSelected - 1;
                }
                else if (lb_excTimeValues.Items.Count > 0)
                {
                    lb_excTimeValues.SelectedIndex = 0;
                }

                if (_schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException].TimeValues.Count == 0)
                    p_excTimeValue.Visible = false;
            }
        }

        /// <summary>
        /// Flushes pending time-value and exception edits, removes the selected exception and
        /// selects the previous one, hiding the panel when none remain.
        /// </summary>
        private void b_removeException_Click_1(object sender, EventArgs e)
        {
            if (lb_exceptions.SelectedItem != null)
            {
                int excSelected = lb_exceptions.SelectedIndex;

                if (needSaveExcTimeValue)
                {
                    SaveExceptionTimeValue(currentSelectedExcTimeValue);
                }
                if (needSaveException)
                    SavecurrentException(currentSelectedException);
                needSaveExcTimeValue = false;
                needSaveException = false;

                DeleteException(lb_schedulers.SelectedIndex, lb_exceptions.SelectedIndex);

                lb_exceptions.Items.Clear();
                foreach (BacExceptionEvent v in _schedules[currentSelectedSchedule].ExceptionEventList)
                {
                    lb_exceptions.Items.Add(v.Name);
                }
                if (excSelected > 0)
                {
                    lb_exceptions.SelectedIndex = excSelected - 1;
                }
                else if (lb_exceptions.Items.Count > 0)
                {
                    lb_exceptions.SelectedIndex = 0;
                }

                if (_schedules[currentSelectedSchedule].ExceptionEventList.Count == 0)
                    p_exception.Visible = false;
            }
        }

        /// <summary>
        /// The time value index comes first and the day second, the reverse of SaveWeekTimeValue's
        /// order.
        /// </summary>
        private void DeleteWeekTimeValue(int selectedTV, int selectedDay)
        {
            _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[selectedDay].RemoveAt(selectedTV);
        }

        /// <summary>
        /// Runs after the value box, the end-of-day box or a time picker has been validated. It
        /// saves the selected time value, reloads it, rebuilds the list so its text shows the new
        /// times and value, and reselects currentSelectedWeekTimeValue. needSaveWeekTimeValue is
        /// set at the end, so b_deleteWeekTV_Click saves again before it deletes.
        /// </summary>
        private void WeekSchedValidated(object sender, EventArgs e)
        {
            if (lb_weekSchedTimeValues.SelectedIndex == -1) return;
            SaveWeekTimeValue(cb_weekSchedDay.SelectedIndex,lb_weekSchedTimeValues.SelectedIndex);
            LoadWeekDayTimeValueInfo(lb_weekSchedTimeValues.SelectedIndex, cb_weekSchedDay.SelectedIndex);
            lb_weekSchedTimeValues.Items.Clear();
            foreach (var tv in _schedules[currentSelectedSchedule].WeekSchedule.WeekTimeValues[cb_weekSchedDay.SelectedIndex])
            {
                AddTimeValueToListBox(tv, lb_weekSchedTimeValues);
            }
            lb_weekSchedTimeValues.SelectedIndex = currentSelectedWeekTimeValue;

            needSaveWeekTimeValue = true;
        }

        /// <summary>
        /// Leave handler for the exception time-value controls. It saves, reloads, rebuilds the
        /// list text and reselects, then clears both dirty flags because everything is already
        /// stored.
        /// </summary>
        private void UpdateExcTVName(object sender, EventArgs e)
        {
            SaveExceptionTimeValue(currentSelectedExcTimeValue);
            LoadExceptionTimeValue(lb_excTimeValues.SelectedIndex);

            lb_excTimeValues.Items.Clear();
            foreach (var tv in _schedules[currentSelectedSchedule].ExceptionEventList[currentSelectedException].TimeValues)
            {
                AddTimeValueToListBox(tv, lb_excTimeValues);
            }
            lb_excTimeValues.SelectedIndex = currentSelectedExcTimeValue;

            needSaveException = false;
            needSaveExcTimeValue = false;
        }

        /// <summary>
        /// Cancels leaving the default value box when the value breaks the type's rule. Binary
        /// needs 0 or 1; multistate needs a positive value whose text is all digits, so 0, negative
        /// values and fractions fail. Analog accepts anything in the box's range.
        /// </summary>
        private void nb_defValue_Validating(object sender, CancelEventArgs e)
        {
            switch (cb_schType.SelectedIndex)
            {
                case (1):
                    {
                        if (nb_defValue.Value != 0 && nb_defValue.Value != 1)
                        {
                            MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK,
                                                         MessageBoxIcon.Information);
                            e.Cancel = true;
                        }
                    };
                    break;
                case (2):
                    {
                        if (nb_defValue.Value <= 0 || !Regex.IsMatch(nb_defValue.Value.ToString(), @"^\d+$"))
                        {
                            MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK,
                                                         MessageBoxIcon.Information);
                            e.Cancel = true;
                        }
                    }; break;
            }
        }

        /// <summary>
        /// Enables the edit and delete entries when calendar items are selected and the create
        /// entries when none are, so creation starts only from empty cells. Errors are logged, not
        /// thrown.
        /// </summary>
        private void cm_scheduler_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (cal_weekSchedule.GetSelectedItems().Any() == false)
                {
                    mi_itemSettings.Enabled = false;
                    mi_deleteEvent.Enabled = false;
                    mi_createException.Enabled = true;
                    mi_createWeekSched.Enabled = true;
                }
                else
                {
                    mi_itemSettings.Enabled = true;
                    mi_deleteEvent.Enabled = true;
                    mi_createException.Enabled = false;
                    mi_createWeekSched.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        private void label16_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the object picker filtered by the schedule's value type. The returned ids are
        /// appended to the grid (replace false), and the schedule is saved so ObjIds is rebuilt
        /// from the grid.
        /// </summary>
        private void b_addObjects_Click(object sender, EventArgs e)
        {
            //Convert scheduler index to object mask
            List<int> typeFilter = MountBacTypeFilter(cb_schType.SelectedIndex);

            using (var objList = new frmTrendLogObjectSelect(_allObjects,_schedules[currentSelectedSchedule].ObjIds,BacnetType.SCH, MAX_OBJECTS, typeFilter))
            {
                objList.ShowDialog();

                if (objList.SelectedPoints != null)
                {
                    AddPointsToTable(objList.SelectedPoints, false);
                    //Save the new list
                    SaveCurrentSchedule(currentSelectedSchedule);
                }
            }
        }

        /// <summary>
        /// Builds the type filter handed to frmTrendLogObjectSelect for value types 0, 1 and 2; any
        /// other index gives an empty list.
        /// </summary>
        private List<int> MountBacTypeFilter(int selectedIndex)
        {
            List<int> filter = new List<int>();
            switch (selectedIndex)
            {
                case (0): //analog
                    filter.Add(0);
                    filter.Add(3);
                    filter.Add(4);
                    filter.Add(5);
                    filter.Add(13);
                    filter.Add(14);
                    filter.Add(19);
                    break;
                case (1): //Binary
                    filter.Add(0);
                    filter.Add(1);
                    filter.Add(2);
                    filter.Add(3);
                    filter.Add(13);
                    filter.Add(14);
                    filter.Add(19);
                    break;
                case (2): //Multistate
                    filter.Add(0);
                    filter.Add(1);
                    filter.Add(2);
                    filter.Add(3);
                    filter.Add(4);
                    filter.Add(5);
                    filter.Add(13);
                    break;
            }

            return filter;
        }

        /// <summary>
        /// Adds one row per id found in _allObjects: ConfigID + 1, name, type, instance. Ids not in
        /// _allObjects get no row, so the next SaveCurrentSchedule, which rebuilds ObjIds from the
        /// grid, drops them. The grid is sorted by the first column, and the label shows rows
        /// against MAX_OBJECTS, e.g. '12 / 100'.
        /// </summary>
        private void AddPointsToTable(List<int> _selectedPoints,bool replace)
        {
            if (replace)
            {
                dgv_BACObjects.Rows.Clear();
            }
            
            //Add new points
            foreach (int objectID in _selectedPoints)
            {
                DataGridViewRow row = new DataGridViewRow();
                DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
                if (_allObjects.Exists(x => x.ObjectID == objectID))
                {
                    BACNetSrvObject obj = _allObjects.Find(x => x.ObjectID == objectID);
                    cell.Value = obj.ConfigID + 1; 
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = obj.Name;
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    // The type cell is the numeric type index, a dash, and JalvirixBACnet's text
                    // for that type.
                    cell.Value = ((int)obj.TypeIndex).ToString() + "-" + JalvirixBACnet.GetStringFromBacType(obj.TypeIndex);
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = obj.BacInstance.ToString();
                    row.Cells.Add(cell);
                    dgv_BACObjects.Rows.Add(row);
                    
                }
                else
                    needSaveSchedule = true;
            }
            
            l_selectedObjectsCount.Text = dgv_BACObjects.Rows.Count.ToString() + " / " + MAX_OBJECTS.ToString();
            dgv_BACObjects.Sort(dgv_BACObjects.Columns[0], ListSortDirection.Ascending);
            needSaveSchedule = true;
        }

        private void b_deleteObject_Click(object sender, EventArgs e)
        {
            DeleteSelectedObjects(dgv_BACObjects.SelectedRows);
        }

        /// <summary>
        /// Maps each selected row back to an object through its ConfigID + 1 cell, removes that
        /// object's id from ObjIds and removes the row.
        /// </summary>
        private void DeleteSelectedObjects(DataGridViewSelectedRowCollection selectedRows)
        {
            foreach (DataGridViewRow row in selectedRows)
            {
                int index = Convert.ToInt32((row.Cells[0].Value)) - 1;
                _schedules[currentSelectedSchedule].ObjIds.Remove(_allObjects[index].ObjectID);
                dgv_BACObjects.Rows.Remove(row);
            }

            l_selectedObjectsCount.Text = dgv_BACObjects.Rows.Count.ToString() + " / " + MAX_OBJECTS.ToString();
        }

        /// <summary>
        /// Marks the weekly time value dirty so b_deleteWeekTV_Click saves it first.
        /// </summary>
        private void nb_weekTVValue_ValueChanged(object sender, EventArgs e)
        {
            needSaveWeekTimeValue = true;
        }

        private void cb_weekSchedEndOfday_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_weekSchedEndOfday.Checked)
            {
                dtp_weekToTime.Enabled = false;
            }
            else
            {
                dtp_weekToTime.Enabled = true;
            }
        }

        private void cb_schType_Validating(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Saves the schedule once the instance has passed validation and a schedule is loaded.
        /// </summary>
        private void nb_schInstance_Validated(object sender, EventArgs e)
        {
            if (currentSelectedSchedule == -1) return;
            SaveCurrentSchedule(currentSelectedSchedule);
        }

        /// <summary>
        /// Runs the same duplicate check as tb_schName_Validating, on the instance number.
        /// </summary>
        private void nb_schInstance_Validating(object sender, CancelEventArgs e)
        {
            for (int i = 0; i < _schedules.Count; i++)
            {
                if ((_schedules[i].BacInstance == nb_schInstance.Value) && (i != lb_schedulers.SelectedIndex))
                {
                    e.Cancel = true;
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_instanceDuplicated, "",
                                                     MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Entering tab 4, the calendar, rebuilds its items; leaving it asks a running rebuild to
        /// stop.
        /// </summary>
        private void tc_scheduler_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tc_scheduler.SelectedIndex==4)
            {
                ReloadCalendarItems();
            }
            else
            {
                stopReloadCalendar = true;
            }
        }

        /// <summary>
        /// A running rebuild is asked to stop and given 50 ms to notice. The flag is then cleared
        /// and a new worker thread started at highest priority. The mutex in
        /// ReloadCalendarItemsThread makes the new worker wait until the old one has finished.
        /// </summary>
        private void ReloadCalendarItems()
        {
            if (isLoading)
            {
                stopReloadCalendar = true;
                Thread.Sleep(50);
            }

            stopReloadCalendar = false;

            var mtThread = new Thread(() =>
            {
                ReloadCalendarItemsThread();
            }){Priority = ThreadPriority.Highest};
            mtThread.Start();
        }

        /// <summary>
        /// Runs on its own thread during a rebuild. It hides the calendar and suspends its drawing,
        /// then waits 600 ms in total. Next it keeps the spinner visible while isLoading is true
        /// and no stop is requested. Afterwards, unless the form is closing, it hides the spinner,
        /// resumes drawing and shows the calendar. Each control change goes through the
        /// Invoke-based Set* helpers.
        /// </summary>
        private void ShowLoadingForm()
        {
            SetControlVisible(cal_weekSchedule, false);

            Thread.Sleep(100);
                
            SetSuspendLayout(cal_weekSchedule);

            Thread.Sleep(500);

            while (isLoading && !stopReloadCalendar)
            {
                SetControlVisible(mps_loading, true);
                Thread.Sleep(100);
            }

            if (!isClosing)
                SetControlVisible(mps_loading, false);

            if (!isClosing)
                SetResumeLayout(cal_weekSchedule);
            // Redraw on shows the calendar hidden above (WM_SETREDRAW does so on Windows, not on Mono).
            if (!isClosing)
                SetControlVisible(cal_weekSchedule, true);
        }

        /// <summary>
        /// Worker body; holding the mutex serialises rebuilds. The spinner thread starts first,
        /// then isLoading marks the rebuild as running. Only when tab 4 is selected (read through
        /// Invoke) are the cache and weekly items rebuilt and the exceptions added one at a time,
        /// checking stopReloadCalendar between them. The month marks are updated unless a stop was
        /// requested. Setting stopReloadCalendar at the end lets the spinner loop exit; errors are
        /// logged and the flags reset.
        /// </summary>
        private void ReloadCalendarItemsThread()
        {
            _reloadCalItemsMutex.WaitOne();

            var sdThread = new Thread(() =>
            {
                ShowLoadingForm();
            }){Priority = ThreadPriority.Highest};
            sdThread.Start();

            isLoading = true;
            stopReloadCalendar = false;
            try
            {
                if (GetTabSelectedIndex() == 4)
                {
                    _calendarItems.Clear();

                    LoadWeeklySchedulerItems(currentSelectedSchedule);

                    foreach (var ev in _schedules[currentSelectedSchedule].ExceptionEventList)
                    {
                        if (stopReloadCalendar)
                        {
                            break;
                        }
                       LoadExceptionItemInCalendarView(ev);
                    }

                    if (!stopReloadCalendar)
                    {
                       UpdateMonthView();
                    }


                    Cursor.Current = Cursors.Default;

                    stopReloadCalendar = true;
                }

            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                stopReloadCalendar = true;
                isLoading = false;
            }

            isLoading = false;

            _reloadCalItemsMutex.ReleaseMutex();
        }

        /// <summary>
        /// Reads the selected tab on the UI thread, re-invoking itself when called from a worker.
        /// </summary>
        private int GetTabSelectedIndex()
        {
            if (tc_scheduler.InvokeRequired)
            {
                return (int)(tc_scheduler.Invoke(new Func<int>(this.GetTabSelectedIndex)));
            }
            else
            {
                return (tc_scheduler.SelectedIndex);
            }
        }


        /// <summary>
        /// Startup order: tab order, tooltips, then combo contents, which must exist before an
        /// exception is loaded into them. The schedule list comes next, and selecting its first
        /// entry loads a schedule. Change tracking is hooked last and formModified reset, so the
        /// load does not count as an edit.
        /// </summary>
        private void frmSchedulers_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            SetCustomTooltips();
            FillCalendarCombo();
            FillWeekComboBoxes();
            FillSchedulerListBox();

            tb_schName.MaxLength = _maxNameLength;
            QuameTix.JalvirixUtils.CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            formModified = false;
        }

        /// <summary>
        /// The designer sets KeyPreview, so the form sees Escape first. Escape without modifiers
        /// closes as Cancel. If something was edited the user is asked first, and declining leaves
        /// the form open.
        /// </summary>
        private void frmSchedulers_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0
                && formModified)
            {
                if (MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, "",
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Information) == DialogResult.OK)
                {
                    b_cancel_Click(null, null);
                    return;
                }
            }
            else if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                b_cancel_Click(null, null);
            }

        }
    }
}
