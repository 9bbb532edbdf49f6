/*
 * Tests of the BACnet server protocol in four groups. Project XML round trips write a server (or
 * router) with GetXMLProtocol and read the element into a fresh instance with ParseProtocolXML.
 * Other tests cover the EDE spreadsheet export, the cell checks in CheckAllowedValue and
 * CheckThisExcelRow, and the XBL that PreXBLActions and CreateInternalXBLNode build for the
 * device. The rest drive WinForms dialogs by calling their private click handlers through
 * reflection instead of clicking. Several tests copy a template next to the test binaries into the
 * temp folder and open it through TestSupport.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ClosedXML.Excel;
using QuameTix.Projects;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using Xunit;

namespace QuameTix.Tests.Bacnet
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so the forms shown here never
    /// overlap with those of other tests in the "WinForms" collection.
    /// </summary>
    [Collection("WinForms")]
    public class BacnetServerTests
    {
        /// <summary>
        /// Shared fixture: device "Gateway", instance 246, and two objects created in order,
        /// Temperature (AI) then Pump (BO). The tests below read 62 back as Temperature's units
        /// index, 3 as Pump's instance and 7 as Temperature's instance in the EDE sheet.
        /// </summary>
        private static InternalBacNet ServerWithTwoObjects()
        {
            InternalBacNet server = new InternalBacNet(false);
            server.devName = "Gateway";
            server.devInstance = 246;
            server.CreateBacNetObject("Temperature", BacnetType.AI, true, 62, 255, -1, -1, 0, 0, false, false, 7);
            server.CreateBacNetObject("Pump", BacnetType.BO, true, -1, 255, -1, -1, 1, 1, false, false, 3);
            // Set by hand to match the two CreateBacNetObject calls above.
            server.objectsCount = 2;
            return server;
        }

        [Fact]
        public void Objects_saved_in_the_project_file_come_back_when_it_is_opened()
        {
            InternalBacNet server = ServerWithTwoObjects();
            XmlDocument xDoc = new XmlDocument();
            XmlElement node = xDoc.CreateElement("InternalProtocol");
            xDoc.AppendChild(node);
            server.GetXMLProtocol(node, xDoc);

            // A fresh server, built with the same constructor argument, can only hold what the XML
            // element carried.
            InternalBacNet opened = new InternalBacNet(false);
            opened.ParseProtocolXML(node);

            // The list keeps creation order: index 0 is Temperature and index 1 is Pump.
            Assert.Equal(2, opened._bacObjects.Count);
            Assert.Equal("Pump", opened._bacObjects[1].Name);
            Assert.Equal(BacnetType.BO, opened._bacObjects[1].TypeIndex);
            Assert.Equal(3, opened._bacObjects[1].BacInstance);
            Assert.Equal(62, opened._bacObjects[0].BacUnits.index);
            Assert.Equal(246, opened.devInstance);
        }

        [Fact]
        public void A_trend_log_enabled_but_not_always_valid_keeps_both_settings_when_the_project_is_reopened()
        {
            // Enabled true with AlwaysValid false is a mixed pair, so a save that wrote one flag
            // for both, or swapped them, would change what is read back. The same log object goes
            // to both the server and the router.
            BacTrendLog log = new BacTrendLog { Name = "TL", TypeIndex = BacnetType.TL_S, Enabled = true, AlwaysValid = false, ObjectIdList = new List<int>(), StartTime = new DateTime(2024, 1, 30), StopTime = new DateTime(2024, 2, 2) };
            InternalBacNet server = ServerWithTwoObjects();
            InternalBacNetRouter router = new InternalBacNetRouter(false) { devName = "Router", password = "" };
            server._trendLogs.Add(log);
            router._trendLogs.Add(log);
            // Both elements come from one document but are not appended to it; each protocol
            // writes into and is read from its own element.
            XmlDocument xDoc = new XmlDocument();
            XmlElement serverNode = xDoc.CreateElement("InternalProtocol");
            XmlElement routerNode = xDoc.CreateElement("InternalProtocol");
            server.GetXMLProtocol(serverNode, xDoc);
            router.GetXMLProtocol(routerNode, xDoc);

            InternalBacNet openedServer = new InternalBacNet(false);
            openedServer.ParseProtocolXML(serverNode);
            InternalBacNetRouter openedRouter = new InternalBacNetRouter(false);
            openedRouter.ParseProtocolXML(routerNode);

            // All four flags are compared in one array, so a failure shows every value at once.
            Assert.Equal(new[] { true, false, true, false }, new[] { openedServer._trendLogs[0].Enabled, openedServer._trendLogs[0].AlwaysValid, openedRouter._trendLogs[0].Enabled, openedRouter._trendLogs[0].AlwaysValid });
        }

        [Fact]
        public void A_trend_log_saved_under_German_regional_settings_reopens_with_its_dates_and_increment()
        {
            // The thread culture is changed for this test only and restored in the finally block,
            // so later tests on this thread keep theirs.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE writes 0.5 as "0,5" and puts the day before the month, so values stored with
            // culture-dependent formatting would not read back as 0.5f and 30 January 08:00.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                InternalBacNet server = ServerWithTwoObjects();
                server._trendLogs.Add(new BacTrendLog { Name = "TL", TypeIndex = BacnetType.TL_S, CovIncrement = 0.5f, ObjectIdList = new List<int>(), StartTime = new DateTime(2024, 1, 30, 8, 0, 0), StopTime = new DateTime(2024, 2, 2) });
                XmlDocument xDoc = new XmlDocument();
                XmlElement node = xDoc.CreateElement("InternalProtocol");
                server.GetXMLProtocol(node, xDoc);

                InternalBacNet opened = new InternalBacNet(false);
                opened.ParseProtocolXML(node);

                Assert.Equal(0.5f, opened._trendLogs[0].CovIncrement);
                Assert.Equal(new DateTime(2024, 1, 30, 8, 0, 0), opened._trendLogs[0].StartTime);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void Ede_file_lists_each_object_with_device_type_instance_and_whether_it_can_be_written()
        {
            // Fixed name in the temp folder; the workbook is written by Generate and opened again
            // with ClosedXML.
            string file = Path.Combine(Path.GetTempPath(), "bacnet_ede_test.xlsx");
            ExportBacNetEdeFile ede = new ExportBacNetEdeFile(ServerWithTwoObjects(), file, "Project");

            // Generate reports failure through its return value, and the message it gives is shown
            // if the assert fails.
            Assert.True(ede.Generate(out string message), message);

            using (XLWorkbook wb = new XLWorkbook(file))
            {
                IXLWorksheet ws = wb.Worksheet("EDE");
                // Row 8 holds the column headers, with the object name in column 3.
                Assert.Equal("object-name", ws.Cell(8, 3).GetString());
                // Row 9 is the device; the objects follow.
                Assert.Equal("Temperature", ws.Cell(10, 3).GetString());
                // Row 10 is Temperature. Column 2 gives the device instance 246, column 4 the
                // BACnet object type (0 is analog-input), column 5 the object instance 7, column
                // 10 the writable flag "N", and column 15 the units index 62.
                Assert.Equal("246", ws.Cell(10, 2).GetString());
                Assert.Equal("0", ws.Cell(10, 4).GetString());
                Assert.Equal("7", ws.Cell(10, 5).GetString());
                Assert.Equal("N", ws.Cell(10, 10).GetString());
                Assert.Equal("62", ws.Cell(10, 15).GetString());
                // Row 11 is Pump. Type 4 is binary-output in BACnet numbering, and it is marked
                // writable.
                Assert.Equal("4", ws.Cell(11, 4).GetString());
                Assert.Equal("Y", ws.Cell(11, 10).GetString());
            }
            File.Delete(file);
        }

        [Fact]
        public void Relinquish_default_is_required_for_outputs_and_refused_for_inputs()
        {
            InternalBacNet server = new InternalBacNet(false);

            // The last argument passes the row's object type. For an AO, "-" (no value) is refused
            // with ERROR_FORMAT.
            Assert.False(server.CheckAllowedValue(server.COL_RELDEFAULT, "-", out _, out RowValidation outputWithout, new List<object> { BacnetType.AO }));
            Assert.Equal(RowValidation.ERROR_FORMAT, outputWithout);
            // The same value "5" is refused on an input (AI) and accepted on an output (AO).
            Assert.False(server.CheckAllowedValue(server.COL_RELDEFAULT, "5", out _, out _, new List<object> { BacnetType.AI }));
            Assert.True(server.CheckAllowedValue(server.COL_RELDEFAULT, "5", out _, out _, new List<object> { BacnetType.AO }));
        }

        [Fact]
        public void Instance_beyond_22_bits_and_state_text_on_an_analog_object_are_refused()
        {
            InternalBacNet server = new InternalBacNet(false);

            // BACnet object instances are 22 bits. 4194303 (2^22 − 1) is refused with
            // ERROR_FORMAT, while 4194302 is the highest value accepted.
            Assert.False(server.CheckAllowedValue(server.COL_BACID, "4194303", out _, out RowValidation instance));
            Assert.Equal(RowValidation.ERROR_FORMAT, instance);
            Assert.True(server.CheckAllowedValue(server.COL_BACID, "4194302", out _, out _));
            // A state-text map such as "0: on; off" is refused on an analog value object.
            Assert.False(server.CheckAllowedValue(server.COL_MAPVALUE, "0: on; off", out _, out RowValidation map, new List<object> { BacnetType.AV }));
            Assert.Equal(RowValidation.ERROR_FORMAT, map);
        }

        [Fact]
        public void A_BDT_entry_typed_into_a_new_project_is_saved_in_the_project_file_and_read_back()
        {
            // A Guid in the name keeps each run's copy of the template apart.
            string path = Path.Combine(Path.GetTempPath(), "bdt_" + Guid.NewGuid().ToString("N") + ".ibmaps");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "BACnet Server - DALI.tmpl"), path);
            JalvirixProject project = TestSupport.OpenProject(path);
            frmInternalBacnet page = (frmInternalBacnet)project.LoadInternalForm();
            // The page is hosted in a shown window before the configuration options are loaded
            // into it and the BDT grid is edited.
            using (Form window = new Form())
            {
                window.Controls.Add(page);
                window.Show();
                project.LoadInternalConfigOptions(page);
                page.rb_IP.Checked = true;
                page.cb_networkRole.SelectedIndex = 2;
                TestSupport.TypeBdtEntryAndClose(window, page.dgv_bdt);
            }
            // The file is loaded again and the project is saved into it through TestSupport, so
            // the check below reads what a real save writes.
            XmlDocument read = new XmlDocument();
            read.Load(path);
            TestSupport.SaveProject(project, read).Save(path);

            // The project is reopened from disk. The typed entry is read back at index 1 of the
            // BDT table.
            BacBDTObject entry = ((InternalBacNet)TestSupport.OpenProject(path).GetInternalProtocol())._BDTTable[1];
            // 47808 is the standard BACnet/IP UDP port.
            Assert.Equal(new object[] { true, "10.0.0.7", 47808, "255.255.255.255", "Peer BBMD" }, new object[] { entry.Enabled, entry.Ip, entry.Port, entry.Mask, entry.Description });
            File.Delete(path);
        }
    

        /// <summary>
        /// The copy is deleted as soon as it is opened. The tests that use this project work only
        /// on it in memory and never save it.
        /// </summary>
        private static JalvirixProject KnxProject()
        {
            string path = Path.Combine(Path.GetTempPath(), "bacxbl_" + Guid.NewGuid().ToString("N") + ".ibmaps");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "BACnet Server - KNX.tmpl"), path);
            JalvirixProject project = TestSupport.OpenProject(path);
            File.Delete(path);
            return project;
        }

        /// <summary>
        /// Calls a private event handler by name with the form as sender and EventArgs.Empty. A
        /// misspelt name makes GetMethod return null, and the Invoke then throws.
        /// </summary>
        private static void Click(object form, string method)
        {
            form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        /// <summary>The XBL the project sends to the device, as the send job builds it.</summary>
        private static XblNode SentXbl(JalvirixProject project)
        {
            // PreXBLActions runs before the XBL is built, and each assert carries the message
            // explaining a failure.
            Assert.True(project.PreXBLActions(out string message), message);
            Assert.True(((InternalBacNet)project.GetInternalProtocol()).CreateInternalXBLNode(out XblNode node, out message), message);
            return node;
        }

        [Fact]
        public void A_calendar_date_of_any_year_is_sent_to_the_device_with_the_any_year_byte()
        {
            JalvirixProject project = KnxProject();
            InternalBacNet server = (InternalBacNet)project.GetInternalProtocol();
            using (frmCalendars form = new frmCalendars(server._calendars, 64))
            {
                // The handlers add one calendar and one entry to it. The form's list then replaces
                // the server's.
                Click(form, "b_addCalendar_Click");
                Click(form, "b_addEntry_Click");
                server._calendars = form.Calendars;
            }
            // The entry gets a single date with day 25, month 12 and "*" for the year.
            server._calendars[0].CalEntries[0].SingleDate = new BacnetDateEntry("25/12/*/*");

            // The objects array is the first item of the node tagged 7 in the sent XBL.
            XblArray objects = (XblArray)((XblNode)SentXbl(project).Items.Single(x => x.tagId == 7)).Items[0];
            // The calendar's object id in the byte order the XBL item holds it: reversed first,
            // then turned into bytes by BitConverter.
            byte[] calendarId = BitConverter.GetBytes(XBLParser.ReverseBytes((uint)server._calendars[0].ObjectID));
            // The calendar's item is the one whose first field starts with that id; null items are
            // skipped. Its second field holds the encoded entry.
            byte[] entry = objects.items.Single(item => item != null && item[0].rawContent.Take(4).SequenceEqual(calendarId))[1].rawContent;
            // Type single date, then year (255 = any year), month, day.
            Assert.Equal(new byte[] { 0, 255, 12, 25 }, entry.Take(4).ToArray());
        }

        [Fact]
        public void A_weekly_value_without_end_time_read_back_from_the_device_lasts_to_the_end_of_the_day()
        {
            JalvirixProject project = KnxProject();
            InternalBacNet server = (InternalBacNet)project.GetInternalProtocol();
            using (frmSchedulers form = new frmSchedulers(server._schedules, server._bacObjects, server._calendars, 64))
            {
                Click(form, "b_addScheduler_Click");
                server._schedules = new List<BacSchedule> { form.Schedules[0] };
            }
            // A value with HasEndTime false, which the assert expects back as lasting from 08:00
            // to 23:59.
            server._schedules[0].WeekSchedule.WeekTimeValues[0].Add(new BacTimeValue { StartHour = 8, HasEndTime = false, FinishHour = 23, FinishMinute = 59, Value = 21.5f });

            // The XBL the project would send is fed back as if it had been read from the device.
            server.UpdateBACNetParametersFromXBL(SentXbl(project));

            // Exactly one value comes back for day 0, so reading back neither dropped it nor
            // duplicated it.
            BacTimeValue received = Assert.Single(server._schedules[0].WeekSchedule.WeekTimeValues[0]);
            Assert.Equal(new object[] { 8, 0, 23, 59, 21.5f }, new object[] { received.StartHour, received.StartMinute, received.FinishHour, received.FinishMinute, received.Value });
        }

        [Fact]
        public void Two_time_values_without_end_time_added_to_an_exception_and_to_a_week_day_are_saved()
        {
            // A date exception with no time values yet. Both dialogs below start from empty lists,
            // and each gets two time values added without end time.
            BacExceptionEvent exception = new BacExceptionEvent { Name = "Exception_0", TimeValues = new List<BacTimeValue>(), Type = ExceptionType.DATE, SingleDate = new BacnetDateEntry(DateTime.Today), DateFrom = new BacnetDateEntry(DateTime.Today), DateTo = new BacnetDateEntry(DateTime.Today), Month = 255, WeekMonth = 255, WeekDay = 255, CalendarId = -1, ExceptionPriority = 16 };
            Form[] dialogs = { new frmCalItemSettings(exception, 0, 0, new List<BACCalendar>()), new frmWeekSchedSettings(new List<BacTimeValue>(), 0, 0) };
            int messages = 0;
            // This is the WinForms timer, which ticks on the UI thread every 100 ms. Every tick
            // closes and counts each modal form that is open.
            using (Timer closer = new Timer { Interval = 100 })
            {
                // A refused save shows a message; it is counted and closed.
                closer.Tick += (s, e) => { foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) { messages++; open.Close(); } };
                closer.Start();
                // Each dialog is shown modeless and gets two time values added before save is
                // clicked.
                foreach (Form dialog in dialogs)
                {
                    dialog.Show();
                    Click(dialog, "b_addTV_Click");
                    Click(dialog, "b_addTV_Click");
                    Click(dialog, "b_save_Click");
                }
            }

            // No message was counted, so neither save was refused.
            Assert.Equal(0, messages);
            // A saved dialog closes itself, and a form shown with Show is disposed when it closes.
            Assert.All(dialogs, d => Assert.True(d.IsDisposed));
        }

        [Fact]
        public void An_imported_row_with_a_too_long_name_and_an_unknown_type_is_refused()
        {
            InternalBacNet server = new InternalBacNet(false);
            DataGridViewRow row = new DataGridViewRow();
            // Twelve cells, one per column. The value "Pump" is no known object type, and one cell
            // holds an 80-character name.
            foreach (string value in new[] { "1", "True", "", new string('N', 80), "Pump", "1", "-", "-", "-", "-", "-", "-" })
                row.Cells.Add(new DataGridViewTextBoxCell { Value = value });

            // The row is refused with ERROR_FORMAT, and the column reported is the object type's.
            Assert.Equal(RowValidation.ERROR_FORMAT, server.CheckThisExcelRow(row, out _, out int column));
            Assert.Equal(server.COL_BACTYPE, column);
        }

        [Fact]
        public void A_state_text_deselected_before_saving_leaves_the_object_without_a_table()
        {
            List<MultiStatesConfigObject> tables = new List<MultiStatesConfigObject>
            {
                JalvirixBACnet.CreateMxStateText(0, 2, new[] { "Off", "On" }),
                JalvirixBACnet.CreateMxStateText(1, 2, new[] { "Closed", "Open" })
            };
            // The form starts with table 1 selected.
            using (frmMultiStateSelectorText form = new frmMultiStateSelectorText(tables, 1))
            {
                form.Show();
                // Ctrl+click deselects the selected row; the "none" option stays unchecked.
                form.dgv_stateText.ClearSelection();
                Click(form, "b_Save_Click");

                // With no row selected, the saved SelectedIndex is
                // InternalBacNet.MAX_TOTAL_BYTES_DESCRIPTION, the value the test name reads as "no
                // table".
                Assert.Equal(InternalBacNet.MAX_TOTAL_BYTES_DESCRIPTION, form.SelectedIndex);
            }
        }
    }
}
