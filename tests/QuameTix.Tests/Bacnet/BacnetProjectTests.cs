/*
 * Checks that BACnet server and router settings, made through the BACnet dialogs or set directly
 * on protocol objects, come back unchanged after a save and reopen. Open parses a project file
 * with ProjectParser and gives the project's update events empty handlers. SaveAndOpen writes the
 * current protocol nodes into a copy of the template, saves it to a temp file, reopens it and
 * deletes the file. Call invokes private dialog handlers by reflection, and Control reads private
 * or public fields. Each test opens its own project from a template, so the tests share no project
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Projects;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.External;
using QuameTix.Protocols.BAC.Internal;
using Xunit;

namespace QuameTix.Tests.Bacnet
{
    /// <summary>
    /// The BACnet server and router projects from their templates, edited in the BACnet dialogs,
    /// saved as the main form saves a project file and opened again.
    /// </summary>
    [Collection("WinForms")]
    public class BacnetProjectTests
    {
        /// <summary>
        /// Templates are looked up under the test output folder as templates/&lt;name&gt;.tmpl.
        /// </summary>
        private static string Template(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", name + ".tmpl");
        }

        private static JalvirixProject Open(string file)
        {
            ProjectParser parser = new ProjectParser();
            // A template that fails to parse fails the test here; the error value is not
            // inspected.
            Assert.True(parser.InitializeProject(file, out Project_Error error, false));
            parser.Project.UpdateSignalsGridView += (s, e) => { };
            parser.Project.UpdateNeedSave += (s, e) => { };
            return parser.Project;
        }

        /// <summary>Saves the protocols into the template's file, as frmMain writes them, and opens the file again.</summary>
        private static JalvirixProject SaveAndOpen(JalvirixProject project, string template)
        {
            // Everything except the two protocol elements comes from the template as it is on
            // disk.
            XmlDocument doc = new XmlDocument();
            doc.Load(template);
            XmlNode root = doc.SelectSingleNode("/Project");
            XmlElement internalNode = doc.CreateElement("InternalProtocol");
            internalNode.SetAttribute("ProtocolType", project.GetInternalTabName());
            // The internal node comes back from GetInternalXMLNode and replaces the template's
            // InternalProtocol element.
            root.ReplaceChild(project.GetInternalXMLNode(ref internalNode, doc), root.SelectSingleNode("InternalProtocol"));
            XmlElement externalNode = doc.CreateElement("ExternalProtocol");
            externalNode.SetAttribute("ProtocolType", project.GetExternalTabName());
            // The external node is filled in place and then replaces the template's
            // ExternalProtocol element.
            project.GetExternalXMLNode(ref externalNode, doc);
            root.ReplaceChild(externalNode, root.SelectSingleNode("ExternalProtocol"));
            string file = Path.Combine(Path.GetTempPath(), "bacproj-" + Guid.NewGuid().ToString("N") + ".ibmaps");
            // The project is parsed before finally runs, so deleting the file does not affect the
            // returned project, and the file is removed even when parsing fails.
            try
            {
                doc.Save(file);
                return Open(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static object Call(object form, string method)
        {
            // The handler gets the form as sender and EventArgs.Empty, the usual event signature.
            // A name that is not a non-public instance method makes GetMethod return null and the
            // call throw.
            return form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        private static T Control<T>(object form, string field)
        {
            // Reads a control or other field by name, whether it is public or not.
            return (T)form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        private static InternalBacNet Server(JalvirixProject project)
        {
            // Fails the test when the project's internal protocol is not a BACnet server.
            return Assert.IsType<InternalBacNet>(project.GetInternalProtocol());
        }

        [Fact]
        public void Calendar_renamed_with_a_date_range_entry_is_kept_through_save_and_open()
        {
            string template = Template("BACnet Server - KNX");
            JalvirixProject project = Open(template);
            // The dialog edits the server's calendar list; the result is read back from
            // form.Calendars before disposal.
            using (frmCalendars form = new frmCalendars(Server(project)._calendars, 64))
            {
                Call(form, "b_addCalendar_Click");
                Call(form, "b_addEntry_Click");
                // The new entry becomes a date-range entry.
                Control<MetroFramework.Controls.MetroRadioButton>(form, "rb_dateRange").Checked = true;
                // Leaving the name box after the entry was edited keeps the entry edit.
                Control<MetroFramework.Controls.MetroTextBox>(form, "tb_deviceName").Text = "Holidays";
                Call(form, "tb_NCName_Leave");
                // The edited list is handed back to the server, as frmMain would take it from the
                // dialog.
                Server(project)._calendars = form.Calendars;
            }

            BACCalendar calendar = Assert.Single(Server(SaveAndOpen(project, template))._calendars);
            Assert.Equal("Holidays", calendar.Name);
            Assert.Equal((int)BACCalendar.CalendarEntryType.DateRange, Assert.Single(calendar.CalEntries).Type);
            // The date-range entry's WeekMonth comes back as 255 after the dialog edit and the
            // round trip.
            Assert.Equal(255, calendar.CalEntries[0].WeekMonth);
        }

        [Fact]
        public void Schedule_with_a_weekly_value_and_a_calendar_exception_is_kept_through_save_and_open()
        {
            string template = Template("BACnet Server - KNX");
            JalvirixProject project = Open(template);
            BacSchedule schedule;
            using (frmSchedulers form = new frmSchedulers(Server(project)._schedules, Server(project)._bacObjects, Server(project)._calendars, 64))
            {
                Call(form, "b_addScheduler_Click");
                // The dialog only creates the schedule; its values are set on the object after the
                // form is gone.
                schedule = form.Schedules[0];
            }
            schedule.Name = "Heating";
            // One value of 21.5 for the first list of the week, running from 8:00:00 to 23:59:59.
            schedule.WeekSchedule.WeekTimeValues[0].Add(new BacTimeValue { StartHour = 8, FinishHour = 23, FinishMinute = 59, FinishSecond = 59, Value = 21.5f });
            // A calendar-reference exception pointing at calendar 0, with empty date entries and
            // 255 in the month, week and weekday fields, holding one value of 18.
            schedule.ExceptionEventList.Add(new BacExceptionEvent
            {
                Name = "Holidays", Type = ExceptionType.CALENDARREF, CalendarId = 0, ExceptionPriority = 16,
                SingleDate = new BacnetDateEntry(), DateFrom = new BacnetDateEntry(), DateTo = new BacnetDateEntry(),
                Month = 255, WeekMonth = 255, WeekDay = 255,
                TimeValues = new List<BacTimeValue> { new BacTimeValue { StartHour = 0, FinishHour = 23, Value = 18 } }
            });
            // Only this schedule is kept, so Assert.Single holds after reopening.
            Server(project)._schedules = new List<BacSchedule> { schedule };

            BacSchedule opened = Assert.Single(Server(SaveAndOpen(project, template))._schedules);
            Assert.Equal("Heating", opened.Name);
            Assert.Equal(21.5f, Assert.Single(opened.WeekSchedule.WeekTimeValues[0]).Value);
            Assert.Equal(8, opened.WeekSchedule.WeekTimeValues[0][0].StartHour);
            BacExceptionEvent exception = Assert.Single(opened.ExceptionEventList);
            Assert.Equal(ExceptionType.CALENDARREF, exception.Type);
            Assert.Equal(18f, Assert.Single(exception.TimeValues).Value);
        }

        [Fact]
        public void Trend_log_of_two_objects_is_kept_through_save_and_open()
        {
            string template = Template("BACnet Server - KNX");
            JalvirixProject project = Open(template);
            InternalBacNet server = Server(project);
            // A BI and an AV object; the expected IDs at the end are those of BI 0 and AV 1.
            server.CreateBacNetObject("Boiler", BacnetType.BI, true, -1, 255, -1, -1, 0, 0, false, false, 0);
            server.CreateBacNetObject("Setpoint", BacnetType.AV, true, -1, 255, -1, -1, 1, 1, false, false, 1);
            using (frmTrendLogs form = new frmTrendLogs(server._trendLogs, server._bacObjects, 64))
            {
                Call(form, "b_addTrendLog_Click");
                // The dialog's array, now holding the new trend log, replaces the server's list.
                server._trendLogs = form._trendLogsArray;
            }
            server._trendLogs[0].Interval = 600;
            // The log refers to both objects by their ObjectID values, which are compared after
            // reopening with GetObjectID for BI 0 and AV 1.
            server._trendLogs[0].ObjectIdList.AddRange(new[] { server._bacObjects[0].ObjectID, server._bacObjects[1].ObjectID });

            BacTrendLog opened = Assert.Single(Server(SaveAndOpen(project, template))._trendLogs);
            Assert.Equal(600, opened.Interval);
            Assert.Equal(new[] { JalvirixBACnet.GetObjectID(BacnetType.BI, 0), JalvirixBACnet.GetObjectID(BacnetType.AV, 1) }, opened.ObjectIdList);
        }

        [Fact]
        public void Notification_class_with_a_destination_is_kept_through_save_and_open()
        {
            string template = Template("BACnet Server - KNX");
            JalvirixProject project = Open(template);
            using (frmNC form = new frmNC(Server(project)._NCList, 64))
            {
                // A new class, then one destination in it.
                Call(form, "b_Add_Click");
                Call(form, "b_addDestListItem_Click");
                Server(project)._NCList = form._ncList;
            }
            NotificationClassObject nc = Server(project)._NCList[0];
            nc.name = "Alarms";
            // Only the first priority is set; the other two keep the values the dialog gave them,
            // 140 each, as the later check of [100, 140, 140] shows.
            nc.priority[0] = 100;
            nc.ackRequired = 64;
            // The destination's recipient instance, compared after reopening.
            nc.bacDestinationArray[0].RecipientInstance = 77;

            NotificationClassObject opened = Assert.Single(Server(SaveAndOpen(project, template))._NCList);
            Assert.Equal("Alarms", opened.name);
            Assert.Equal(new[] { 100, 140, 140 }, opened.priority);
            Assert.Equal(64, opened.ackRequired);
            Assert.Equal(77, Assert.Single(opened.bacDestinationArray).RecipientInstance);
        }

        [Fact]
        public void Router_project_networks_and_name_are_kept_through_save_and_open()
        {
            string template = Template("BACnet Router");
            JalvirixProject project = Open(template);
            // The router template gives a router as the internal protocol.
            InternalBacNetRouter router = Assert.IsType<InternalBacNetRouter>(project.GetInternalProtocol());
            router.devName = "Router1";
            router.ipNetNumber = 5;
            router.mstpNetNumber = 6;

            InternalBacNetRouter opened = Assert.IsType<InternalBacNetRouter>(SaveAndOpen(project, template).GetInternalProtocol());
            Assert.Equal("Router1", opened.devName);
            Assert.Equal(5, opened.ipNetNumber);
            Assert.Equal(6, opened.mstpNetNumber);
        }

        [Fact]
        public void Exception_for_any_week_of_the_month_is_saved_from_its_dialog_unchanged()
        {
            // All three dates use the same string ending in "*", and month, week of the month and
            // weekday are all 255.
            BacExceptionEvent exception = new BacExceptionEvent
            {
                Name = "Exception_1", Type = ExceptionType.DATE, ExceptionPriority = 16,
                SingleDate = new BacnetDateEntry("12/12/2026/*"), DateFrom = new BacnetDateEntry("12/12/2026/*"), DateTo = new BacnetDateEntry("12/12/2026/*"),
                Month = 255, WeekMonth = 255, WeekDay = 255, CalendarId = -1,
                TimeValues = new List<BacTimeValue> { new BacTimeValue { StartHour = 10, FinishHour = 10, FinishMinute = 30, HasEndTime = true, Value = 5 } }
            };
            using (frmCalItemSettings form = new frmCalItemSettings(exception, 0, 0, new List<BACCalendar>()))
            {
                // Load fills the dialog's controls from the exception and save writes them back,
                // so the check is that the 255 values survive the trip through the controls.
                Call(form, "frmCalItemSettings_Load");
                Call(form, "b_save_Click");
                Assert.Equal(255, form._exception.WeekMonth);
                Assert.Equal(255, form._exception.Month);
            }
        }

        [Theory]
        [InlineData("KNX - BACnet Client")]
        [InlineData("Modbus Slave - BACnet Client")]
        public void Client_row_inserted_takes_its_type_and_instance_from_the_grid_and_keeps_them_through_save_and_open(string name)
        {
            // Runs once for each of the two client templates.
            string template = Template(name);
            JalvirixProject project = Open(template);
            // The external form is built, configured and given a device through its add button
            // before it is disposed.
            using (Form form = project.LoadExternalForm())
            {
                project.LoadExternalConfigOptions(form);
                Call(form, "b_addDevice_Click");
            }
            // A new signal row; its external cells follow the internal columns, so each external
            // column index is shifted by offset.
            project.CreateNewRow();
            ExternalBacNet client = Control<ExternalBacNet>(project, "mExternal");
            int offset = project.GetInternalColumnHeaders().Count;
            List<DataGridViewRow> rows;
            string message;
            Assert.True(project.PopulateSignalsGridView(out rows, out message), message);
            // The row just created is the last one in the grid.
            DataGridViewRow row = rows[rows.Count - 1];

            // Each cell is typed only where the grid lets it, and then checked and kept as frmMain does.
            foreach (var typed in new[] { new { Col = client.COL_DEVINDEX, Text = "0" }, new { Col = client.COL_INSTANCE, Text = "5" },
                new { Col = client.COL_TYPE, Text = JalvirixBACnet.ParseBacTypeString(BacnetType.BO) } })
            {
                // A cell the grid keeps read-only would not be typed by a user, so the test fails
                // there.
                Assert.False(row.Cells[offset + typed.Col].ReadOnly);
                row.Cells[offset + typed.Col].Value = typed.Text;
                bool isCorrect = true;
                // The cell is checked as frmMain does, and the row's values are then written into
                // the objects.
                Assert.NotNull(project.CheckThisRow(row, ref isCorrect, offset + typed.Col));
                project.UpdateObjectsFromRowInfo(row, rows.Count - 1);
            }

            Assert.True(SaveAndOpen(project, template).PopulateSignalsGridView(out rows, out message), message);
            DataGridViewCellCollection cells = rows[rows.Count - 1].Cells;
            // The type cell shows "4: BO" after reopening; values are converted to strings so the
            // cell value types do not matter.
            Assert.Equal(new[] { "0", "4: BO", "5" }, new[] { cells[offset + client.COL_DEVINDEX].Value, cells[offset + client.COL_TYPE].Value, cells[offset + client.COL_INSTANCE].Value }.Select(Convert.ToString));
        }

        [Fact]
        public void Exception_date_opened_in_its_picker_and_saved_keeps_the_stored_date()
        {
            BacExceptionEvent exception = new BacExceptionEvent
            {
                Name = "Exception_1", Type = ExceptionType.DATE, ExceptionPriority = 16,
                SingleDate = new BacnetDateEntry("15/12/2024/Sunday"), DateFrom = new BacnetDateEntry("15/12/2024/*"), DateTo = new BacnetDateEntry("15/12/2024/*"),
                Month = 255, WeekMonth = 255, WeekDay = 255, CalendarId = -1,
                TimeValues = new List<BacTimeValue> { new BacTimeValue { StartHour = 10, FinishHour = 11, HasEndTime = true, Value = 5 } }
            };
            using (frmCalItemSettings form = new frmCalItemSettings(exception, 0, 0, new List<BACCalendar>()))
            {
                // Shown so the picker's popup opens as one of the form's owned forms, which is how
                // the popup is found below.
                form.Show();
                QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker picker = Control<QuameTix.Forms.Controls.DatePicker.AdvancedDatePicker>(form, "dtp_excDate");
                // The picker's only button opens the popup.
                picker.Controls.OfType<Button>().Single().PerformClick();
                global::DatePicker.frmDatePicker popup = form.OwnedForms.OfType<global::DatePicker.frmDatePicker>().Single();
                // The popup starts on the stored single date.
                Assert.Equal(new DateTime(2024, 12, 15), popup.cmb_Cal.Value.Date);
                popup.AcceptButton.PerformClick();
                Call(form, "b_save_Click");
                // Accepting the unchanged date keeps the stored weekday name instead of "*".
                Assert.Equal("15/12/2024/Sunday", form._exception.SingleDate.ToDateTimeString());
            }
        }
    }
}
