/*
 * Drives frmMain in-process as the program runs it. Open copies a dock layout, starts the window
 * with a project path as its command line, shows it and pumps messages until the project loads and
 * its worker reloads end. Tests read and call private members by reflection, wait with Pump and
 * WaitSignals, and answer modal dialogs with Dialogs, whose timer ticks inside each dialog's
 * message loop. Each test instance owns a temporary folder; Dispose waits for every window still
 * listed, disposes it, clears Program.mainForm and deletes the folder and the copied layouts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Enums;
using QuameTix.Projects;
using SelroTor;
using SelroTor.Enums;
using Xunit;

namespace QuameTix.Tests.Start
{
    /// <summary>
    /// frmMain's own jobs, each run as the program runs it: the project opened from the command
    /// line, the buttons' handlers, and the dialogs they show answered by <see cref="Dialogs"/>.
    /// </summary>
    [Collection("WinForms")]
    public class MainJobsTests : IDisposable
    {
        /// <summary>
        /// Reaches public and private instance members for every lookup by name; static members
        /// need their own flags, as mainForm gets below.
        /// </summary>
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly string Templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates");
        /// <summary>
        /// A folder unique to this test instance ("N" gives the GUID without dashes); Dispose
        /// deletes it with all it holds.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mainjobs_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every main window opened, waited for and disposed in Dispose; a test that closes its
        /// window itself takes it out of this list.
        /// </summary>
        private readonly List<Form> _forms = new List<Form>();
        /// <summary>
        /// Dock layouts copied into the user's application data folder, outside _dir, so Dispose
        /// deletes them one by one.
        /// </summary>
        private readonly List<string> _layouts = new List<string>();

        public MainJobsTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            foreach (Form form in _forms)
            {
                // Pending reloads finish before the window is disposed.
                WaitSignals((frmMain)form);
                form.Dispose();
            }
            // Clears the owner that Open set for the program's dialogs, so a later test does not
            // find a disposed window there.
            typeof(Program).GetField("mainForm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Directory.Delete(_dir, true);
            _layouts.ForEach(File.Delete);
        }

        private static object Get(object o, string name)
        {
            // Reads an instance field of any visibility by its exact name.
            return o.GetType().GetField(name, All).GetValue(o);
        }

        private static object Call(object o, string name, params object[] args)
        {
            // Takes the first method with the name and the argument count, so overloads with the
            // same count are not told apart; out and ref values come back in the args array.
            return o.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        internal static void Click(object o, string handler)
        {
            // Runs an event handler as if the control raised it, with the object itself as sender.
            Call(o, handler, o, EventArgs.Empty);
        }

        /// <summary>
        /// Checks the condition first, so one already true returns at once; otherwise it processes
        /// pending messages every 10 ms and fails after 15 s.
        /// </summary>
        internal static void Pump(Func<bool> until)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until())
            {
                Assert.True(watch.ElapsedMilliseconds < 15000, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Lets the reloads the grid runs on worker threads finish.</summary>
        internal static void WaitSignals(frmMain main)
        {
            // Both conditions must hold at once: no reload waiting and the window ready for
            // updates.
            Pump(() => (int)Get(main, "_threadsWaiting") == 0 && (bool)Get(main, "isReadyForUpdate"));
            // Past the 500 ms the loading indicator's thread sleeps before it invokes on the window.
            for (int i = 0; i < 60; i++) { Application.DoEvents(); Thread.Sleep(10); }
        }

        internal static DataGridView Grid(frmMain main)
        {
            return (DataGridView)Get(main, "dgv_signals");
        }

        internal static JalvirixProject Project(frmMain main)
        {
            return (JalvirixProject)Get(main, "mProject");
        }

        /// <summary>A Modbus slave to KNX project with signals at the given Modbus addresses, all enabled.</summary>
        private string MbsKnxProject(params int[] addresses)
        {
            // For each address i, a Modbus slave signal "Signal i+1" and a KNX object with sending
            // address 0/0/(i+1) are added, both at index i; e.g. (10, 11) gives Signal 1 at 10 and
            // Signal 2 at 11.
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Templates, "Modbus Slave - KNX.tmpl"));
            XmlNode signals = doc.SelectSingleNode("/Project/InternalProtocol/Signals");
            XmlNode external = doc.SelectSingleNode("/Project/ExternalProtocol");
            for (int i = 0; i < addresses.Length; i++)
            {
                XmlDocumentFragment signal = doc.CreateDocumentFragment();
                signal.InnerXml = $"<Signal ID=\"{i}\"><isEnabled>True</isEnabled><idxConfig>{i}</idxConfig><idxExternal>{i}</idxExternal><IdxOperations></IdxOperations><IdxFilters></IdxFilters>" +
                    $"<Description>Signal {i + 1}</Description><LenBits>16</LenBits><Format>0</Format><Bit>-1</Bit><Address>{addresses[i]}</Address><ReadWrite>2</ReadWrite><Virtual Status=\"False\" Fixed=\"False\" General=\"False\" /></Signal>";
                signals.AppendChild(signal);
                XmlDocumentFragment knx = doc.CreateDocumentFragment();
                knx.InnerXml = $"<KNXObject ID=\"{i}\"><Description></Description><Active>True</Active><DPT Value=\"2047\" /><SendingAddress Value=\"{i + 1}\" String=\"0/0/{i + 1}\" /><ListeningAddresses />" +
                    $"<Flags U=\"True\" T=\"True\" Ri=\"False\" W=\"True\" R=\"True\" /><Priority>3</Priority><UpdateGA>0</UpdateGA><IdxExternal>{i}</IdxExternal><IdxConfig>{i}</IdxConfig><IdxOperations></IdxOperations><IdxFilters></IdxFilters><Virtual Status=\"False\" Fixed=\"False\" General=\"False\" /></KNXObject>";
                external.AppendChild(knx);
            }
            // The name carries the count and the addresses, e.g. "plant2_10_11.ibmaps", so two
            // projects with different addresses in one test get different files.
            string path = Path.Combine(_dir, "plant" + addresses.Length + "_" + string.Join("_", addresses) + ".ibmaps");
            doc.Save(path);
            return path;
        }

        internal string FromTemplate(string template)
        {
            // Spaces are dropped from the name, e.g. "BACnet Server - KNX" becomes
            // "BACnetServer-KNX.ibmaps"; File.Copy throws if that file already exists.
            string path = Path.Combine(_dir, template.Replace(" ", "") + ".ibmaps");
            File.Copy(Path.Combine(Templates, template + ".tmpl"), path);
            return path;
        }

        /// <summary>
        /// The project's saved dock layout, which an open reads first. The default layout is found
        /// beside the entry assembly, which xunit's application domain does not have.
        /// </summary>
        private string Layout(string path)
        {
            // The layout file is named after the project file, e.g.
            // "DockConfig.plant1_10.ibmaps.xml", and the shipped layout overwrites any older copy.
            string layout = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalvirixOem.ApplicationName, "DockConfig." + Path.GetFileName(path) + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(layout));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "layouts", "layout.xml"), layout, true);
            _layouts.Add(layout);
            // The path is returned unchanged, so the call can wrap FromTemplate.
            return path;
        }

        /// <summary>The program started with a project file on its command line, and shown.</summary>
        internal frmMain Open(string path)
        {
            // The layout must be in place before the window opens the project.
            Layout(path);
            frmMain main = new frmMain(new[] { path });
            _forms.Add(main);
            // The dialogs take the main form as their owner.
            typeof(Program).GetField("mainForm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, main);
            using (Dialogs dialogs = new Dialogs())
            {
                main.Show();
                // Stops waiting as soon as a message box shows, so a failed open ends here and the
                // assert below reports its text.
                Pump(() => ((Control)Get(main, "ct_mainControlTab")).Visible || dialogs.Messages.Count > 0);
                WaitSignals(main);
                Assert.Empty(dialogs.Messages);
            }
            return main;
        }

        /// <summary>Exports the grid to Excel, then opens the project at path and imports that file through its Import button.</summary>
        internal frmMain ImportExported(DataGridView grid, JalvirixProject project, string path, int rows)
        {
            string excel = Path.Combine(_dir, "exported.xlsx");
            Common_classes.Enums.Errors.ExcelExportError error;
            // The export writes the grid as it stands; the file is then read by the import dialog.
            new JalvirixExcel(excel, grid, project).Generate(out error);
            frmMain imported = Open(path);
            using (new Dialogs().On<frmImport>(f =>
            {
                string message;
                // The import dialog reads the exported file first, and fails the test with its
                // message if it cannot.
                Assert.True(f.ReadExcelFile(excel, out message), message);
                Click(f, "b_ok_Click");
            }))
            {
                Click(imported, "b_import_Click");
                // The import is done once the imported window shows the expected number of rows.
                Pump(() => Grid(imported).Rows.Count == rows);
            }
            return imported;
        }

        /// <summary>
        /// Answers the modal dialogs shown while it lives: a message box gets Answer and its text is
        /// kept; any other dialog goes to the handler given for its type.
        /// </summary>
        internal sealed class Dialogs : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread through the message loop, so it also
            /// ticks while a modal dialog runs its own loop.
            /// </summary>
            private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 50 };
            /// <summary>
            /// Keyed by exact type: a handler for one form type is not used for a form derived from
            /// it.
            /// </summary>
            private readonly Dictionary<Type, Action<Form>> _handlers = new Dictionary<Type, Action<Form>>();
            /// <summary>
            /// The text of each dialog with no handler of its own, built from its string fields.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// Every modal form seen, handled or not, so each one is acted on only once.
            /// </summary>
            public readonly List<Form> Shown = new List<Form>();
            public DialogResult Answer = DialogResult.OK;

            public Dialogs()
            {
                _timer.Tick += (s, e) =>
                {
                    List<Form> modal;
                    // A worker thread of the program may open or close a form meanwhile; the next tick looks again.
                    try { modal = Application.OpenForms.Cast<Form>().Where(f => f.Modal && !Shown.Contains(f)).ToList(); }
                    catch (InvalidOperationException) { return; }
                    foreach (Form form in modal)
                    {
                        // The form is listed before its handler runs, so a handler still waiting
                        // on its form is not started again on the next tick.
                        Shown.Add(form);
                        Action<Form> handler;
                        if (_handlers.TryGetValue(form.GetType(), out handler))
                        {
                            handler(form);
                            continue;
                        }
                        // All the form's string fields joined with spaces; a null field joins as
                        // an empty string.
                        Messages.Add(string.Join(" ", form.GetType().GetFields(All).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form))));
                        // Setting DialogResult on a modal form closes it with that result.
                        form.DialogResult = Answer;
                    }
                };
                _timer.Start();
            }

            public Dialogs On<T>(Action<T> handler) where T : Form
            {
                // A later handler for the same type replaces the earlier one; returning this lets
                // On calls chain.
                _handlers[typeof(T)] = f => handler((T)f);
                return this;
            }

            public void Dispose()
            {
                // Once the timer is disposed, dialogs shown afterwards are no longer answered.
                _timer.Dispose();
            }
        }

        [Fact]
        public void A_project_on_the_command_line_opens_once_the_window_is_shown()
        {
            // BACnet server to Panasonic reloads its signals on worker threads while it opens.
            string path = Layout(FromTemplate("BACnet Server - Panasonic"));
            // Built without Open so that the state before Show can be checked: the tab is hidden
            // and no project exists until the window is shown.
            frmMain main = new frmMain(new[] { path });
            _forms.Add(main);
            Assert.False(((Control)Get(main, "ct_mainControlTab")).Visible);
            Assert.Null(Get(main, "mProject"));

            main.Show();
            Pump(() => ((Control)Get(main, "ct_mainControlTab")).Visible);
            WaitSignals(main);

            // The command-line file becomes the path the project saves to.
            Assert.Equal(path, Get(main, "saveProjectPath"));
            Assert.Equal(External_Protocol.PA, Project(main)._externalProtocol);
            Assert.True(Grid(main).Columns.Count > 0);
        }

        [Fact]
        public void The_signals_table_inserts_moves_deletes_and_sizes_its_font()
        {
            frmMain main = Open(MbsKnxProject(10, 11));
            DataGridView grid = Grid(main);
            // MbsKnxProject(10, 11) gives the two rows Signal 1 and Signal 2.
            Assert.Equal(2, grid.Rows.Count);

            grid.ClearSelection();
            // With nothing selected, one row is inserted: 2 rows become 3.
            Click(main, "b_insertRow_Click");
            Pump(() => grid.Rows.Count == 3);
            ((NumericUpDown)Get(main, "n_rowsAdd")).Value = 2;
            // With the count box at 2, two more rows come in: 3 become 5.
            Click(main, "b_insertMultipleRows_Click");
            Pump(() => grid.Rows.Count == 5);
            WaitSignals(main);

            // Signal 1 goes down one place.
            grid.ClearSelection();
            grid.Rows[0].Selected = true;
            // Row 0, Signal 1, moves down one place and trades places with Signal 2.
            Click(main, "b_moveDown_Click");
            WaitSignals(main);
            Assert.Equal("Signal 2", Convert.ToString(grid.Rows[0].Cells[2].Value));
            Assert.Equal("Signal 1", Convert.ToString(grid.Rows[1].Cells[2].Value));

            grid.ClearSelection();
            grid.Rows[1].Selected = true;
            // Row 1 now holds Signal 1, so this delete removes it: 5 rows become 4.
            Click(main, "b_deleteRow_Click");
            Pump(() => grid.Rows.Count == 4);
            WaitSignals(main);
            Assert.DoesNotContain(grid.Rows.Cast<DataGridViewRow>(), r => Convert.ToString(r.Cells[2].Value) == "Signal 1");

            // The first click sets the grid and its cells to 8 pt with 18-pixel rows; the second
            // sets the cells to 9 pt.
            Click(main, "b_signalsFontSize_Click");
            Assert.Equal(8f, grid.Font.Size);
            Assert.Equal(8f, grid.DefaultCellStyle.Font.Size);
            Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(18, r.Height));
            Click(main, "b_signalsFontSize_Click");
            Assert.Equal(9f, grid.DefaultCellStyle.Font.Size);
        }

        /// <summary>Answers the numbering dialogs: the first numbers from 10 by 1, any later one is cancelled.</summary>
        private static Dialogs NumberFromTen()
        {
            // Counts the numbering dialogs shown, so only the first is saved and any later one is
            // cancelled.
            int shown = 0;
            return new Dialogs().On<frmAutoEnum>(f =>
            {
                ((NumericUpDown)f.Controls.Find("nb_startValue", true)[0]).Value = 10;
                ((Button)f.Controls.Find(shown++ == 0 ? "b_save" : "b_cancel", true)[0]).PerformClick();
            });
        }

        /// <summary>Selects the cells of a column in every row and clicks the Signals tab's Enum button, or, editing the
        /// second cell, the cell's own button; returns how many dialogs showed.</summary>
        private static int Enumerate(frmMain main, int column, bool cellButton = false)
        {
            ((NumericUpDown)Get(main, "n_rowsAdd")).Value = 2;
            // Two new rows are added; the wait for exactly 2 needs a grid that starts empty.
            Click(main, "b_insertMultipleRows_Click");
            Pump(() => Grid(main).Rows.Count == 2);
            WaitSignals(main);
            if (cellButton)
            {
                // With cellButton, the second row's cell is put in edit mode before its own button
                // is clicked.
                Grid(main).CurrentCell = Grid(main).Rows[1].Cells[column];
                Grid(main).BeginEdit(true);
            }
            Grid(main).ClearSelection();
            // Every row's cell in the column is selected, so the numbering covers both rows.
            foreach (DataGridViewRow row in Grid(main).Rows)
                row.Cells[column].Selected = true;
            using (Dialogs dialogs = NumberFromTen())
            {
                if (cellButton)
                    ((DataGridViewOptionsButtonCell)Grid(main).Rows[1].Cells[column]).ButtonClickHandler(null, null);
                else
                    Click(((Control)Get(main, "fl_specific_controls")).Controls[0], "b_enum_Click");
                WaitSignals(main);
                // Counts every modal form seen, message boxes included.
                return dialogs.Shown.Count;
            }
        }

        [Theory]
        [InlineData("BACnet Server - KNX")]
        [InlineData("BACnet Server - PROFINET")]
        public void The_Enum_button_numbers_the_selected_BACnet_server_instances(string template)
        {
            frmMain main = Open(FromTemplate(template));
            Protocols.BAC.Internal.InternalBacNet server = (Protocols.BAC.Internal.InternalBacNet)Project(main).GetInternalProtocol();
            // Two BACnet objects numbered from 10 by 1 get instances 10 and 11, and the second row
            // shows 11.
            Enumerate(main, server.COL_BACID);
            Assert.Equal(new[] { 10, 11 }, server._bacObjects.Select(o => o.BacInstance));
            Assert.Equal("11", Convert.ToString(Grid(main).Rows[1].Cells[server.COL_BACID].Value));
        }

        [Fact]
        public void The_BACnet_client_numbering_reaches_the_main_form()
        {
            frmMain main = Open(FromTemplate("KNX - BACnet Client"));
            Protocols.BAC.External.ExternalBacNet client = (Protocols.BAC.External.ExternalBacNet)Get(Project(main), "mExternal");
            // The external columns follow the internal ones in the grid, so the client's instance
            // column is the KNX column count plus the client's own index; exactly one dialog must
            // show.
            Assert.Equal(1, Enumerate(main, ((Protocols.KNX.Internal.InternalKnx)Project(main).GetInternalProtocol()).columnsCount + client.COL_INSTANCE, true));
            Assert.Equal(new[] { 10, 11 }, client._bacObjects.Select(o => o.bacInstance));
            // The cell still being edited shows the new instance, and ending the edit must
            // succeed.
            Assert.Equal("11", Grid(main).EditingControl.Text);
            Assert.True(Grid(main).EndEdit());
        }

        [Fact]
        public void Signals_configuration_hides_the_columns_unticked()
        {
            frmMain main = Open(MbsKnxProject(10));
            DataGridView grid = Grid(main);
            using (new Dialogs().On<frmSignalsConfiguration>(f =>
            {
                // Unticking Description and clicking OK hides grid column 2, while column 1 stays
                // visible.
                AllControls(f).OfType<CheckBox>().Single(c => c.Text == "Description").Checked = false;
                Click(f, "b_ok_Click");
            }))
            {
                Click(main, "b_signalsConfig_Click");
            }
            Assert.False(grid.Columns[2].Visible);
            Assert.True(grid.Columns[1].Visible);
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            // Depth first: each control, then all its children, at any depth.
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in AllControls(c)) yield return d;
            }
        }

        [Fact]
        public void Check_refuses_two_enabled_signals_at_one_address()
        {
            // Two files, plant2_10_10 and plant2_10_12: one repeats address 10, the other does
            // not.
            frmMain repeated = Open(MbsKnxProject(10, 10));
            frmMain unique = Open(MbsKnxProject(10, 12));
            using (Dialogs dialogs = new Dialogs())
            {
                Click(repeated, "b_Check_Click");
                Click(unique, "b_Check_Click");
                // Each Check click gives one message: the first from the repeated project, the
                // second from the unique one.
                Assert.Equal(2, dialogs.Messages.Count);
                // The second signal at the address is the one reported.
                Assert.Contains(Properties.Resources.message_projectNOK, dialogs.Messages[0]);
                Assert.Contains(Properties.Resources.message_CheckObject + " 2", dialogs.Messages[0]);
                Assert.Contains(Properties.Resources.message_ProjectOK, dialogs.Messages[1]);
            }
        }

        [Fact]
        public void A_usb_host_file_holds_the_project_and_gives_it_back()
        {
            string path = MbsKnxProject(10, 11);
            frmMain main = Open(path);
            // A one-slot array into which the method writes the bytes of the USB host file.
            object[] export = { new byte[0] };
            // The method is private, so Call passes the array and the bytes come back in its slot.
            Assert.True((bool)Call(main, "GenerateProjectFileBytes", export));
            string usb = Path.Combine(_dir, "plant.expmaps");
            File.WriteAllBytes(usb, (byte[])export[0]);

            // The import takes the project back out of it, as LoadProjectFromUSBHost does.
            object[] import = { usb, new byte[100] };
            // The second slot is replaced by the project bytes taken out of the file.
            Assert.True((bool)Call(main, "GetProjectDataBytes", import));
            string imported = "";
            // The bytes are written to a new file whose path comes back through the ref argument.
            Assert.True(JalvirixUtils.ProjectUtils.SaveProjectFileData((byte[])import[1], ref imported));
            // The project written back matches the opened project file, text for text.
            Assert.Equal(File.ReadAllText(path), File.ReadAllText(imported));
        }

        [Fact]
        public void Receive_XBL_ends_without_a_reconnect_and_keeps_the_connection_password()
        {
            string data = Path.Combine(_dir, "gateway");
            // The gateway's password is admin; the configuration password below is set to
            // something else.
            GatewayDevice.DeviceSettings settings = TestSupport.GatewaySettings("admin", data);
            settings["APPNAME"] = "IBOX-BAC-KNX";
            GatewayDevice.Device device = TestSupport.StartGateway(settings);
            frmMain main = Open(FromTemplate("BACnet Server - KNX"));
            V6CommObject comm = (V6CommObject)Get(main, "_mComm");
            try
            {
                // The gateway is given an XBL built from the open project, so it has something to
                // send.
                File.WriteAllBytes(Path.Combine(data, "config.xbl"), JalvirixXBL.GenerateXBLFile(Project(main)));
                ((Control)Get(main, "tb_configPwd")).Text = "other1";
                ((Control)Get(main, "tb_connectionDevice")).Text = "127.0.0.1:" + device.Port;
                // ConnectToDevice is private; the wait ends once the window knows the connected
                // device.
                Call(main, "ConnectToDevice", ConnMode.TCP);
                Pump(() => Get(main, "connectedDevice") != null);
                ((RadioButton)Get(main, "rb_receiveXBL")).Checked = true;
                using (Dialogs dialogs = new Dialogs())
                {
                    Click(main, "b_receive_Click");
                    // The receive ends the connection by itself; the test waits for that.
                    Pump(() => !comm.Connected);
                    // A message after the disconnect would show within this time.
                    for (int i = 0; i < 200; i++) { Application.DoEvents(); Thread.Sleep(10); }
                    Assert.Empty(dialogs.Messages);
                }
                // The connection password keeps the gateway's admin, and is not replaced by the
                // configuration password typed above.
                Assert.Equal("admin", ((Control)Get(main, "tb_connectionPwd")).Text);
            }
            finally
            {
                // Stops the gateway and the connection even when an assertion fails.
                TestSupport.StopGateway(comm, device, data);
            }
        }

        /// <summary>A gateway stand-in that fits a BACnet server to DALI project, keeping its files in data.</summary>
        private static GatewayDevice.Device BacDaliGateway(string data, string compatibilityId = "0")
        {
            GatewayDevice.DeviceSettings settings = TestSupport.GatewaySettings("admin", data);
            settings["APPNAME"] = "IBOX-BAC-DALI";
            settings["APPLIC"] = "64";
            settings["APPVERSION"] = "1.2.0.0";
            // COMPID defaults to "0"; one test passes "300" to the gateway through it.
            settings["COMPID"] = compatibilityId;
            return TestSupport.StartGateway(settings);
        }

        /// <summary>Connects the window to the stand-in and waits for the device's information.</summary>
        private static void ConnectTo(frmMain main, GatewayDevice.Device device)
        {
            ((Control)Get(main, "tb_connectionDevice")).Text = "127.0.0.1:" + device.Port;
            Call(main, "ConnectToDevice", ConnMode.TCP);
            // Waits for the window to know the connected device before returning.
            Pump(() => Get(main, "connectedDevice") != null);
        }

        /// <summary>Answers the save file dialog: the file typed, then Save; with no file, Cancel.</summary>
        private static Dialogs OnSaveDialog(Dialogs dialogs, string file)
        {
            Action<Form> save = f =>
            {
                // With no file, the save dialog is cancelled.
                if (file == null)
                {
                    f.DialogResult = DialogResult.Cancel;
                    return;
                }
                // The dialog form's private owner is the FileDialog, whose file name box receives
                // the name.
                object dialog = f.GetType().GetField("owner", All).GetValue(f);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(dialog)).Text = file;
                // Posted with BeginInvoke so the Save click runs after this tick returns; later
                // ticks then answer any message box it raises.
                f.BeginInvoke((Action)((Button)typeof(FileDialog).GetField("openSaveButton", All).GetValue(dialog)).PerformClick);
            };
            // The common dialogs show this non-public nested form type, so On is made generic for
            // it by reflection.
            Type form = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic);
            typeof(Dialogs).GetMethod("On").MakeGenericMethod(form).Invoke(dialogs, new object[] { save });
            return dialogs;
        }

        [Fact]
        public void A_project_send_cancelled_at_its_save_dialog_gives_the_buttons_back()
        {
            string data = Path.Combine(_dir, "gateway");
            GatewayDevice.Device device = BacDaliGateway(data);
            frmMain main = Open(FromTemplate("BACnet Server - DALI"));
            // A new project has no file yet, so its send asks for one. (The test host opens no new
            // project: its default layout is read beside the entry assembly, which the host lacks.)
            typeof(frmMain).GetField("saveProjectPath", All).SetValue(main, null);
            // Each gateway test stops this same connection object in its finally block.
            V6CommObject comm = (V6CommObject)Get(main, "_mComm");
            try
            {
                ConnectTo(main, device);
                ((RadioButton)Get(main, "rb_sendProject")).Checked = true;
                // The save dialog is cancelled; no other dialog should show.
                using (Dialogs dialogs = OnSaveDialog(new Dialogs(), null))
                {
                    Click(main, "b_send_Click");
                    Assert.Empty(dialogs.Messages);
                    // Exactly one modal form was seen, the save dialog.
                    Assert.Single(dialogs.Shown);
                }
                // After the cancel, both buttons are enabled again and the status panel is hidden.
                Assert.True(((Control)Get(main, "b_send")).Enabled);
                Assert.True(((Control)Get(main, "b_Receive")).Enabled);
                Assert.False(((Control)Get(main, "p_status")).Visible);
            }
            finally
            {
                TestSupport.StopGateway(comm, device, data);
            }
        }

        [Fact]
        public void An_XBL_send_that_cannot_build_its_XBL_gives_the_buttons_back()
        {
            // The XBL header holds the device's compatibility ID in one byte.
            string data = Path.Combine(_dir, "gateway");
            // "300" is larger than one byte holds (at most 255), so the XBL cannot be built.
            GatewayDevice.Device device = BacDaliGateway(data, "300");
            frmMain main = Open(FromTemplate("BACnet Server - DALI"));
            V6CommObject comm = (V6CommObject)Get(main, "_mComm");
            try
            {
                ConnectTo(main, device);
                ((RadioButton)Get(main, "rb_sendXBL")).Checked = true;
                using (Dialogs dialogs = new Dialogs())
                {
                    Click(main, "b_send_Click");
                    // The send reports that the XBL could not be built, and both buttons below are
                    // enabled again.
                    Assert.Contains(dialogs.Messages, m => m.Contains(Properties.Resources.message_unableGenerateXBL));
                }
                Assert.True(((Control)Get(main, "b_send")).Enabled);
                Assert.True(((Control)Get(main, "b_Receive")).Enabled);
            }
            finally
            {
                TestSupport.StopGateway(comm, device, data);
            }
        }

        [Fact]
        public void A_receive_of_the_project_the_device_already_holds_is_up_to_date()
        {
            // The project's folder is not the working folder.
            string data = Path.Combine(_dir, "gateway");
            GatewayDevice.Device device = BacDaliGateway(data);
            string path = FromTemplate("BACnet Server - DALI");
            frmMain main = Open(path);
            V6CommObject comm = (V6CommObject)Get(main, "_mComm");
            try
            {
                string config = Path.Combine(data, "config.xbl");
                // The gateway holds an XBL built from the very project that is open.
                File.WriteAllBytes(config, JalvirixXBL.GenerateXBLFile(Project(main)));
                // Its time is set to the project file's, so the two match in date as well as in
                // content.
                File.SetLastWriteTime(config, File.GetLastWriteTime(path));
                ConnectTo(main, device);
                ((RadioButton)Get(main, "rb_receiveXBL")).Checked = true;
                using (Dialogs dialogs = new Dialogs())
                {
                    Click(main, "b_receive_Click");
                    Assert.Contains(dialogs.Messages, m => m.Contains(Properties.Resources.message_upToDate));
                }
                // The connection stays up after this receive.
                Assert.True(comm.Connected);
            }
            finally
            {
                TestSupport.StopGateway(comm, device, data);
            }
        }

        [Fact]
        public void A_receive_saved_as_a_new_file_offers_to_save_the_edits_of_the_open_project()
        {
            string data = Path.Combine(_dir, "gateway");
            GatewayDevice.Device device = BacDaliGateway(data);
            string path = FromTemplate("BACnet Server - DALI");
            frmMain main = Open(path);
            V6CommObject comm = (V6CommObject)Get(main, "_mComm");
            try
            {
                File.WriteAllBytes(Path.Combine(data, "config.xbl"), JalvirixXBL.GenerateXBLFile(Project(main)));
                // The gateway also holds the project file, zipped under its own name.
                using (var zip = new System.IO.Compression.ZipArchive(File.Create(Path.Combine(data, "project.zip")), System.IO.Compression.ZipArchiveMode.Create))
                using (Stream entry = zip.CreateEntry(Path.GetFileName(path)).Open())
                using (Stream file = File.OpenRead(path))
                    file.CopyTo(entry);
                ConnectTo(main, device);
                ((Control)Get(main, "tb_configName")).Text = "Edited";
                ((RadioButton)Get(main, "rb_receiveComplete")).Checked = true;
                // The receive runs from its tab, where the status panel shows while it lasts.
                for (Control c = (Control)Get(main, "p_status"); c != null; c = c.Parent)
                    if (c is TabPage) ((TabControl)c.Parent).SelectedTab = (TabPage)c;
                // Opening the received file will read its layout, so one is copied for it first.
                string received = Layout(Path.Combine(_dir, "received.ibmaps"));
                // Yes answers the question on saving the edits; the save dialog is given the
                // received file's path.
                using (Dialogs dialogs = OnSaveDialog(new Dialogs { Answer = DialogResult.Yes }, received))
                {
                    Click(main, "b_receive_Click");
                    // The receive is over once the status panel hides again.
                    Pump(() => !((Control)Get(main, "p_status")).Visible);
                }
                WaitSignals(main);
                // The received project is written to the new file, yet the window keeps its old
                // path and the edited name.
                Assert.True(File.Exists(received));
                Assert.Equal(path, Get(main, "saveProjectPath"));
                Assert.Equal("Edited", ((Control)Get(main, "tb_configName")).Text);
            }
            finally
            {
                TestSupport.StopGateway(comm, device, data);
            }
        }

        [Fact]
        public void Signals_exported_to_Excel_come_back_through_the_import()
        {
            frmMain main = Open(MbsKnxProject(10, 11));
            string excel = Path.Combine(_dir, "signals.xlsx");
            Common_classes.Enums.Errors.ExcelExportError error;
            new JalvirixExcel(excel, Grid(main), Project(main)).Generate(out error);
            Assert.True(File.Exists(excel));

            using (new Dialogs().On<frmImport>(f =>
            {
                object[] read = { excel, null };
                // ReadExcelFile is called by reflection; its out message lands in read[1] and
                // becomes the failure text.
                Assert.True((bool)f.GetType().GetMethod("ReadExcelFile", All).Invoke(f, read), (string)read[1]);
                Click(f, "b_ok_Click");
            }))
            {
                Click(main, "b_import_Click");
                // The two imported signals follow the two already present: 2 rows become 4, the
                // last being Signal 2.
                Pump(() => Grid(main).Rows.Count == 4);
            }
            Assert.Equal("Signal 2", Convert.ToString(Grid(main).Rows[3].Cells[2].Value));
        }

        [Fact]
        public void An_Excel_export_that_cannot_write_its_file_reports_the_error()
        {
            frmMain main = Open(MbsKnxProject(10));
            // A folder that exists but takes no new files, so the file cannot be written.
            string excel = "/proc/signals.xlsx";
            using (frmExport export = new frmExport(Grid(main), Project(main), "plant"))
            {
                // Created outside the using so its messages can still be read after the timer is
                // disposed.
                Dialogs dialogs = new Dialogs();
                // The save dialog: the file name typed, then Save.
                Action<Form> save = f =>
                {
                    object dialog = f.GetType().GetField("owner", All).GetValue(f);
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", All).GetValue(dialog)).Text = excel;
                    // Clicked after the tick, so the question on overwriting is answered too.
                    f.BeginInvoke((Action)((Button)typeof(FileDialog).GetField("openSaveButton", All).GetValue(dialog)).PerformClick);
                };
                Type form = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic);
                using (dialogs)
                {
                    typeof(Dialogs).GetMethod("On").MakeGenericMethod(form).Invoke(dialogs, new object[] { save });
                    Click(export, "b_export_Click");
                }
                // The last message shown reports the failed export.
                Assert.Contains(Properties.Resources.message_errorXLSExport, dialogs.Messages.Last());
            }
        }

        [Fact]
        public void A_BACnet_server_exports_its_objects_to_an_EDE_file()
        {
            frmMain main = Open(FromTemplate("BACnet Server - KNX"));
            ((NumericUpDown)Get(main, "n_rowsAdd")).Value = 2;
            Click(main, "b_insertMultipleRows_Click");
            Pump(() => Grid(main).Rows.Count == 2);
            WaitSignals(main);

            string ede = Path.Combine(_dir, "objects.xlsx");
            string error;
            Assert.True(new Protocols.BAC.Internal.ExportBacNetEdeFile((Protocols.BAC.Internal.InternalBacNet)Project(main).GetInternalProtocol(), ede, "plant").Generate(out error), error);
            // The EDE export of the two new BACnet objects writes a file that is not empty.
            Assert.True(new FileInfo(ede).Length > 0);
        }

        /// <summary>A V4 project folder (KNX to Modbus master, one signal) read as frmImportV4 reads it.</summary>
        private V4Project V4Folder()
        {
            string folder = Path.Combine(_dir, "v4");
            Directory.CreateDirectory(folder);
            // Project.ini names the project and its Modbus protocol, and Modbus.ini one enabled
            // device.
            File.WriteAllText(Path.Combine(folder, "Project.ini"), "[Project]\r\nDesc=Boiler room\r\nModified=2015-03-20 10:11:12\r\nSent=-\r\nModifiedVersion=4.2\r\nProt=Modbus\r\n[EIB]\r\nIP=127.0.0.1\r\nNetMask=255.255.255.0\r\nGateway=0.0.0.0\r\n");
            File.WriteAllText(Path.Combine(folder, "Modbus.ini"), "[Modbus]\r\nBaudios=Baud (9600)\r\nMSB_LSB=1\r\nAddModBus=0\r\nMaquinas=1\r\nM1-Activada=1\r\nM1-Num=5\r\nM1-Nom=Boiler\r\n[EIB]\r\nPhyAdd=1.1.20\r\n");
            // One signal, "Boiler temperature", at register 10.
            File.WriteAllText(Path.Combine(folder, "Modbus.dat"), "LinkBox signals\r\n\r\nObjetos=1\r\n\r\n1\t1\t3-Read holding registers\t-\t10\t-\tBoiler temperature\t5-Float 2 bytes\t1/1/1\t\tR\tW\tT\t\t0\r\n");
            V4Project v4 = new V4Project();
            // Fails the test unless the folder loads as a V4 project.
            Assert.True(JalvirixV4.LoadV4ProjectFromPath(ref v4, folder));
            return v4;
        }

        [Fact]
        public void A_V4_folder_opens_as_a_project_whose_disabled_device_rows_hide()
        {
            frmMain main = Open(MbsKnxProject(1));
            V4Project v4 = V4Folder();

            // As LoadProjectFromV4 does once the folder is chosen.
            Grid(main).Rows.Clear();
            // Rows and columns are cleared before the V4 project opens.
            Grid(main).Columns.Clear();
            // OpenProjectFromV4 is private, so Call runs it.
            Assert.True((bool)Call(main, "OpenProjectFromV4", v4));
            WaitSignals(main);

            Assert.Equal(External_Protocol.MBM, Project(main)._externalProtocol);
            Assert.Contains(Grid(main).Rows.Cast<DataGridViewRow>(), r => r.Cells.Cast<DataGridViewCell>().Any(c => Convert.ToString(c.Value) == "Boiler temperature"));

            // Hide disabled: the rows of a disabled device go out of sight, and rows cannot move then.
            ((Protocols.MB.External.ExternalMbm)Get(Project(main), "mExternal"))._rtuDevices[0].Enabled = false;
            ((CheckBox)Get(main, "cb_signalsHideDisabled")).Checked = true;
            // With device 0 disabled and hidden rows enabled, no row stays visible.
            Assert.DoesNotContain(Grid(main).Rows.Cast<DataGridViewRow>(), r => r.Visible);
            using (Dialogs dialogs = new Dialogs())
            {
                Grid(main).Rows[0].Selected = true;
                Click(main, "b_moveDown_Click");
                // Moving a row while rows are hidden gives a single message that this is not
                // available.
                Assert.Contains(Properties.Resources.message_hiddenNotAvailable, dialogs.Messages.Single());
            }
            ((CheckBox)Get(main, "cb_signalsHideDisabled")).Checked = false;
            // Unticking the box shows every row again.
            Assert.All(Grid(main).Rows.Cast<DataGridViewRow>(), r => Assert.True(r.Visible));
        }

        [Fact]
        public void A_V4_import_leaves_no_save_path()
        {
            // The file of the project open before is not where the imported one saves. (The test
            // host has no entry assembly, beside which a new project's default dock layout is read:
            // the import reads the project, then reports that layout and stops.)
            frmMain main = Open(MbsKnxProject(1));
            using (new Dialogs().On<frmImportV4>(f =>
            {
                // The private field receives the V4 project read above, and save is clicked.
                typeof(frmImportV4).GetField("_v4Proj", All).SetValue(f, V4Folder());
                Click(f, "b_save_Click");
            }))
            {
                // LoadProjectFromV4 shows the import dialog answered above.
                Call(main, "LoadProjectFromV4", "");
            }
            WaitSignals(main);
            Assert.Equal(External_Protocol.MBM, Project(main)._externalProtocol);
            // The imported project opens with no save path, so the previous project's file is not
            // overwritten.
            Assert.Null(Get(main, "saveProjectPath"));
        }

        [Fact]
        public void The_extra_protocol_adds_its_tab_and_its_summary_which_leaves_the_main_grid_its_header_cells()
        {
            frmMain main = Open(FromTemplate("BACnet Server - KNX"));
            TabControl config = (TabControl)Get(main, "ct_configControlTab");
            int pages = config.TabPages.Count;
            using (Dialogs dialogs = new Dialogs().On<frmExtraProtocol>(f =>
            {
                ((ComboBox)Get(f, "cb_extraType")).SelectedIndex = (int)Extra_Protocol.MBS;
                // Modbus slave is chosen as the extra protocol in the choice dialog.
                f.DialogResult = DialogResult.OK;
            }).On<frmExtraSummary>(f => f.DialogResult = DialogResult.Cancel))
            {
                Click(main, "b_internalExtra_Click");
                Assert.Equal(Extra_Protocol.MBS, Project(main).ExtraProtocol);
                // The extra protocol adds one configuration tab.
                Assert.Equal(pages + 1, config.TabPages.Count);

                // Captures, for each main grid column, the grid its header cell belongs to, before
                // the summary opens.
                List<DataGridView> owners = Grid(main).Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderCell.DataGridView).ToList();
                Click(main, "b_internalExtraSummary_Click");
                // The summary dialog showed and was cancelled.
                Assert.Contains(dialogs.Shown, f => f is frmExtraSummary);
                // The summary's columns have header cells of their own: the main grid's stay where they were.
                Assert.Equal(owners, Grid(main).Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderCell.DataGridView));
            }
        }

        [Fact]
        public void Conversions_added_in_their_dialog_reach_the_project()
        {
            frmMain main = Open(MbsKnxProject(10));
            // The operation count before the dialog, so one new conversion shows as one more.
            int operations = Project(main).mOperations.Count;
            using (new Dialogs().On<frmConversions>(f =>
            {
                Click(f, "b_addOperation_Click");
                Click(f, "b_ok_Click");
            }))
            {
                Click(main, "b_configConversions_Click");
            }
            WaitSignals(main);
            Assert.Equal(operations + 1, Project(main).mOperations.Count);
            // The added conversion also marks the window as needing a save.
            Assert.True(main.NeedSave);
        }

        [Fact]
        public void The_language_chosen_is_kept_for_the_next_start_which_reads_in_it_and_About_names_the_tool()
        {
            string config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalvirixOem.ApplicationName, "config.ini");
            // The user's config.ini is kept so it can be restored; null means it did not exist and
            // is deleted at the end.
            string before = File.Exists(config) ? File.ReadAllText(config) : null;
            // The cultures are kept so the finally block can bring this thread back to them.
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture, culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                frmMain main = Open(MbsKnxProject(1));
                using (Dialogs dialogs = new Dialogs())
                {
                    Click(main, "españolToolStripMenuItem_Click");
                    // Choosing Spanish gives one message saying that a restart is needed.
                    Assert.Contains(Properties.Resources.message_restartRequired, dialogs.Messages.Single());
                }

                // A new window reads the kept language: the thread's UI culture becomes es and the
                // Project menu reads "Proyecto".
                using (frmMain restarted = new frmMain(new string[0]))
                {
                    Assert.Equal("es", Thread.CurrentThread.CurrentUICulture.Name);
                    Assert.Equal("Proyecto", ((ToolStripMenuItem)Get(restarted, "projectToolStripMenuItem")).Text);
                    // Only the language kept gets the check mark.
                    Assert.NotNull(((ToolStripMenuItem)Get(restarted, "españolToolStripMenuItem")).Image);
                    // The check mark is an image: only the Spanish item has one.
                    Assert.Null(((ToolStripMenuItem)Get(restarted, "englishToolStripMenuItem")).Image);
                }

                using (Dialogs dialogs = new Dialogs().On<frmAbout_IBOX>(f => f.DialogResult = DialogResult.OK))
                {
                    Click(main, "aboutToolStripMenuItem_Click");
                    frmAbout_IBOX about = dialogs.Shown.OfType<frmAbout_IBOX>().Single();
                    // One of the About dialog's controls reads "Version " followed by the
                    // program's version.
                    Assert.Contains(VersioningUtilsVersion(), AllControls(about).Select(c => c.Text));
                }
            }
            finally
            {
                // Restores the file as it was, or deletes it if there was none.
                if (before == null) File.Delete(config); else File.WriteAllText(config, before, Encoding.UTF8);
                Thread.CurrentThread.CurrentUICulture = ui;
                Thread.CurrentThread.CurrentCulture = culture;
                // The process-wide default cultures are cleared too, so later tests do not start
                // in Spanish.
                CultureInfo.DefaultThreadCurrentUICulture = null;
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        private static string VersioningUtilsVersion()
        {
            return "Version " + JalvirixUtils.VersioningUtils.GetSWVersion();
        }

        [Theory]
        [InlineData("KNX - Modbus Master")]
        [InlineData("Modbus Slave - DALI")]
        public void A_project_closes(string template)
        {
            // Mono validates every control on close: the Modbus master form's TCP node fields, and
            // the DALI form's device fields while the channel node is selected.
            frmMain main = Open(FromTemplate(template));
            Exception unhandled = null;
            // Collects any exception raised while the window's handlers run during the close.
            ThreadExceptionEventHandler handler = (s, e) => unhandled = e.Exception;
            Application.ThreadException += handler;
            try
            {
                // Any question asked while closing is answered No.
                using (new Dialogs { Answer = DialogResult.No })
                    main.Close();
            }
            finally
            {
                Application.ThreadException -= handler;
            }
            Assert.Null(unhandled);
            // A shown window that is closed ends up disposed.
            Assert.True(main.IsDisposed);
            // Already disposed, so Dispose must not handle it again.
            _forms.Remove(main);
        }

        [Fact]
        public void Closing_offers_to_save_and_Cancel_keeps_the_window()
        {
            // A new BACnet server: Mono validates every control on close, its BBMD address too, and the
            // General page's IP first: left unedited, it must not reload the DALI page before its edit is stored.
            string path = FromTemplate("BACnet Server - DALI");
            // Saving puts the project on the user's recent list.
            string recent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalvirixOem.ApplicationName, JalvirixOem.RecentFilesCode + ".recent.xml");
            // The recent list is kept, since saving adds to it, and restored at the end.
            string before = File.Exists(recent) ? File.ReadAllText(recent) : null;
            frmMain main = Open(path);
            // Marking the window as changed makes closing ask about saving.
            main.NeedSave = true;
            ((CheckBox)Get(((Control)Get(main, "p_configExternal")).Controls[0], "cb_powerBus")).Checked = false;
            // Cancel answers the question, which names the project file, and the window stays
            // open.
            using (Dialogs dialogs = new Dialogs { Answer = DialogResult.Cancel })
            {
                main.Close();
                Assert.Contains(path, dialogs.Messages.Single());
                Assert.False(main.IsDisposed);

                dialogs.Answer = DialogResult.Yes;
                // The file is deleted, so the one read below can only come from this save.
                File.Delete(path);
                main.Close();
            }
            Assert.True(main.IsDisposed);
            // Yes saved the project, with the edit, before the window closed.
            XmlDocument saved = new XmlDocument();
            saved.Load(path);
            // The saved file holds the PowerBus edit made above.
            Assert.Equal("False", saved.SelectSingleNode("//PowerBus").InnerText);
            _forms.Remove(main);
            if (before == null) File.Delete(recent); else File.WriteAllText(recent, before);
        }

        [Fact]
        public void Schedulers_Save_after_switching_to_a_schedule_without_exceptions_keeps_the_edit()
        {
            // Mono validates every control on close, the exception fields of the schedule left too.
            frmMain main = Open(FromTemplate("BACnet Server - KNX"));
            Exception unhandled = null;
            ThreadExceptionEventHandler handler = (s, e) => unhandled = e.Exception;
            Application.ThreadException += handler;
            try
            {
                using (new Dialogs().On<Protocols.BAC.Internal.frmSchedulers>(f =>
                {
                    // The first schedule gets two exceptions.
                    Click(f, "b_addScheduler_Click");
                    Click(f, "b_addException_Click_1");
                    Click(f, "b_addException_Click_1");
                    // The new schedule, without exceptions, is selected.
                    Click(f, "b_addScheduler_Click");
                    ((Control)Get(f, "tb_schName")).Text = "Lobby";
                    // Saved with the second schedule, which has no exceptions, selected and
                    // renamed.
                    Click(f, "b_save_Click");
                }))
                    Click(((Control)Get(main, "p_configInternal")).Controls[0], "b_schedulers_Click");
            }
            finally
            {
                Application.ThreadException -= handler;
            }
            Assert.Null(unhandled);
            List<Protocols.BAC.BacSchedule> schedules = ((Protocols.BAC.Internal.InternalBacNet)Project(main).GetInternalProtocol())._schedules;
            // The first schedule keeps its 2 exceptions, the second has none and is named Lobby.
            Assert.Equal(new[] { 2, 0 }, schedules.Select(s => s.ExceptionEventList.Count));
            Assert.Equal("Lobby", schedules[1].Name);
        }

        [Fact]
        public void Two_log_captures_on_one_connection_each_receive_the_project_and_the_XBL()
        {
            string data = Path.Combine(_dir, "gateway");
            GatewayDevice.DeviceSettings settings = TestSupport.GatewaySettings("admin", data);
            settings["APPNAME"] = "IBOX-BAC-KNX";
            GatewayDevice.Device device = TestSupport.StartGateway(settings);
            string path = FromTemplate("BACnet Server - KNX");
            frmMain main = Open(path);
            V6CommObject comm = (V6CommObject)Get(main, "_mComm");
            try
            {
                File.WriteAllBytes(Path.Combine(data, "config.xbl"), JalvirixXBL.GenerateXBLFile(Project(main)));
                using (var zip = new System.IO.Compression.ZipArchive(File.Create(Path.Combine(data, "project.zip")), System.IO.Compression.ZipArchiveMode.Create))
                using (Stream entry = zip.CreateEntry(Path.GetFileName(path)).Open())
                using (Stream file = File.OpenRead(path))
                    file.CopyTo(entry);
                ((Control)Get(main, "tb_connectionDevice")).Text = "127.0.0.1:" + device.Port;
                Call(main, "ConnectToDevice", ConnMode.TCP);
                Pump(() => Get(main, "connectedDevice") != null);
                SelroTorLog log = (SelroTorLog)Get(main, "mLog");
                // The log files are prepared once; each pass only changes the zip the capture
                // writes to.
                log.InitializeLogFiles();
                for (int i = 1; i <= 2; i++)
                {
                    // One zip per pass: capture1.zip, then capture2.zip.
                    log.zipFilePath = Path.Combine(_dir, "capture" + i + ".zip");
                    // The receive dialog ends by itself, or is ended after 15 s; any other dialog is an error message.
                    using (Dialogs dialogs = new Dialogs().On<frmReceive>(f =>
                    {
                        // The timer fires once, disposing itself; the dialog may have closed by
                        // then, so it checks IsDisposed before aborting.
                        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 15000 };
                        timer.Tick += (s, e) => { timer.Dispose(); if (!f.IsDisposed) f.DialogResult = DialogResult.Abort; };
                        timer.Start();
                    }))
                    {
                        // Called with false and empty event arguments, which starts a capture that
                        // shows the receive dialog.
                        Call(main, "DisableConsoleLogs", false, EventArgs.Empty);
                        Assert.Empty(dialogs.Messages);
                    }
                    // The capture's zip must hold the project file and xblConfig.xbl, among any
                    // other entries.
                    using (var zip = new System.IO.Compression.ZipArchive(File.OpenRead(log.zipFilePath)))
                        Assert.Subset(new HashSet<string>(zip.Entries.Select(e => e.Name)), new HashSet<string> { Path.GetFileName(path), "xblConfig.xbl" });
                }
            }
            finally
            {
                TestSupport.StopGateway(comm, device, data);
            }
        }

        [Theory]
        [InlineData("BACnet Server - KNX")]
        [InlineData("Modbus Slave - KNX")]
        [InlineData("ASCII - KNX")]
        [InlineData("KNX - Hitachi")]
        [InlineData("KNX - DALI")]
        [InlineData("KNX - BACnet Client")]
        [InlineData("BACnet Server - Fujitsu VRF")]
        [InlineData("KNX - Fujitsu VRF")]
        [InlineData("Modbus Slave - Fujitsu VRF")]
        public void A_project_just_saved_closes_without_the_save_question(string template)
        {
            // Mono validates every control on close: the BDT grids, the data type preset, the HVAC DPT
            // boxes, the DALI fail signal mode and the Fujitsu temperature mode, left unedited, must not
            // mark the project changed or reload its signals.
            string recent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalvirixOem.ApplicationName, JalvirixOem.RecentFilesCode + ".recent.xml");
            // The recent list is kept, since saving adds to it, and restored at the end.
            string before = File.Exists(recent) ? File.ReadAllText(recent) : null;
            frmMain main = Open(FromTemplate(template));
            Click(main, "ts_save_Click");
            // Cancel would keep the window, so no message must show at all.
            using (Dialogs dialogs = new Dialogs { Answer = DialogResult.Cancel })
            {
                main.Close();
                Assert.Empty(dialogs.Messages);
            }
            Assert.True(main.IsDisposed);
            // Nor is a signals reload left behind, on a thread that outlives the window.
            WaitSignals(main);
            Assert.Equal(0, (int)Get(main, "_threadsWaiting"));
            _forms.Remove(main);
            if (before == null) File.Delete(recent); else File.WriteAllText(recent, before);
        }

        [Fact]
        public void The_window_with_no_project_open_closes()
        {
            // Mono validates every control on close: the empty IP box, never edited, must not cancel it.
            frmMain main = new frmMain(new string[0]);
            _forms.Add(main);
            main.Show();
            using (Dialogs dialogs = new Dialogs())
            {
                main.Close();
                Assert.Empty(dialogs.Messages);
            }
            Assert.True(main.IsDisposed);
            _forms.Remove(main);
        }

        /// <summary>The descriptions the grid shows, and those the project's objects give.</summary>
        private static void AssertGridIsProject(DataGridView grid, JalvirixProject project, params string[] descriptions)
        {
            List<DataGridViewRow> rows;
            string error;
            // The rows the project would build now from its objects.
            Assert.True(project.PopulateSignalsGridView(out rows, out error), error);
            Assert.Equal(descriptions, grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[2].Value)));
            // Both the grid and the rows built from the project must match the expected
            // descriptions in order.
            Assert.Equal(descriptions, rows.Select(r => Convert.ToString(r.Cells[2].Value)));
        }

        [Fact]
        public void Rows_selected_apart_move_down_and_up_with_their_objects()
        {
            frmMain main = Open(MbsKnxProject(10, 11, 12, 13));
            DataGridView grid = Grid(main);

            grid.ClearSelection();
            grid.Rows[0].Selected = true;
            grid.Rows[2].Selected = true;
            // Rows 0 and 2 move down one place each: 1,2,3,4 becomes 2,1,4,3.
            Click(main, "b_moveDown_Click");
            AssertGridIsProject(grid, Project(main), "Signal 2", "Signal 1", "Signal 4", "Signal 3");
            // The selection follows the moved rows; the descriptions are sorted because selected
            // rows do not come in row order.
            Assert.Equal(new[] { "Signal 1", "Signal 3" }, grid.SelectedRows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[2].Value)).OrderBy(d => d));

            Click(main, "b_moveUp_Click");
            // Moving the same two rows up restores 1,2,3,4.
            AssertGridIsProject(grid, Project(main), "Signal 1", "Signal 2", "Signal 3", "Signal 4");

            // Rows side by side keep moving together.
            grid.ClearSelection();
            grid.Rows[1].Selected = true;
            grid.Rows[2].Selected = true;
            // Adjacent rows 1 and 2 move down together: 1,2,3,4 becomes 1,4,2,3.
            Click(main, "b_moveDown_Click");
            AssertGridIsProject(grid, Project(main), "Signal 1", "Signal 4", "Signal 2", "Signal 3");
        }

        [Fact]
        public void A_checkbox_ticked_in_a_grid_sorted_by_description_checks_and_changes_its_own_signal()
        {
            // Signal 2's address is out of range, so its row fails the check.
            frmMain main = Open(MbsKnxProject(10, 30000, 12, 13));
            DataGridView grid = Grid(main);
            // Sorted by description, descending: Signal 4, 3, 2, 1, so row 1 holds Signal 3 and
            // row 2 holds Signal 2.
            grid.Sort(grid.Columns[2], System.ComponentModel.ListSortDirection.Descending);
            Assert.Equal("Signal 3", Convert.ToString(grid.Rows[1].Cells[2].Value));

            // Signal 3's Enabled box is unticked, alone in the selection.
            grid.CurrentCell = grid.Rows[1].Cells[1];
            grid.ClearSelection();
            grid.Rows[1].Cells[1].Selected = true;
            // The mouse down and the content click run as the grid would raise them for row 1,
            // column 1.
            Call(main, "dgv_signals_CellMouseDown", grid, new DataGridViewCellMouseEventArgs(1, 1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            ((IDataGridViewEditingCell)grid.Rows[1].Cells[1]).EditingCellFormattedValue = false;
            Call(main, "dgv_signals_CellContentClick", grid, new DataGridViewCellEventArgs(1, 1));

            // The edited row is Signal 3, which does not fail the check, so its description cell
            // is not given the fail colour.
            Assert.NotEqual(System.Drawing.Color.FromArgb(255, 163, 110), grid.Rows[1].Cells[2].Style.BackColor);
            List<DataGridViewRow> rows;
            string error;
            Project(main).PopulateSignalsGridView(out rows, out error);
            // The project has its objects in creation order, so Signal 3's flag, the third, is the
            // one cleared.
            Assert.Equal(new[] { true, true, false, true }, rows.Select(r => Convert.ToBoolean(r.Cells[1].Value)));
        }

        [Fact]
        public void A_description_typed_over_rows_of_a_sorted_grid_marks_the_row_that_fails_its_check()
        {
            // Signal 2's address is out of range, so its row fails the check.
            frmMain main = Open(MbsKnxProject(10, 30000, 12, 13));
            DataGridView grid = Grid(main);
            grid.Sort(grid.Columns[2], System.ComponentModel.ListSortDirection.Descending);

            // Signal 3 and Signal 2 get one description, typed in Signal 2's cell.
            grid.CurrentCell = grid.Rows[2].Cells[2];
            // Row 1 holds Signal 3 and row 2 Signal 2; both description cells are selected and
            // edited from row 2.
            grid.ClearSelection();
            grid.Rows[1].Cells[2].Selected = true;
            grid.Rows[2].Cells[2].Selected = true;
            grid.BeginEdit(true);
            grid.EditingControl.Text = "Lamp";
            grid.EndEdit();

            System.Drawing.Color failed = System.Drawing.Color.FromArgb(255, 163, 110);
            // Only Signal 2's row, with its out-of-range address, gets the fail colour; Signal 3's
            // does not.
            Assert.Equal(failed, grid.Rows[2].Cells[2].Style.BackColor);
            Assert.NotEqual(failed, grid.Rows[1].Cells[2].Style.BackColor);
        }
    }
}
